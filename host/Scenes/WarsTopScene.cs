using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The wars top: one button per kind of war (its argument the Stage.Type), shown while a chapter of that kind is open; the survival button.
	public static class WarsTopScene
	{
		public static void Build()
		{
			WarsTopManager manager = SceneBuilder.Add<WarsTopManager>("WarsTopManager");
			SceneRoot root = SceneBuilder.Root("WarsTop", manager);
			UnityEngine.Transform t = root.SsOverlayUiRoot;
			SceneBuilder.Set(manager, "storyButton", Mode(t, "StoryButton", manager, Stage.Type.STORY));
			SceneBuilder.Set(manager, "eventButton", Mode(t, "EventButton", manager, Stage.Type.EVENT));
			SceneBuilder.Set(manager, "kirisakuButton", Mode(t, "KirisakuButton", manager, Stage.Type.KIRISAKU));
			SceneBuilder.Set(manager, "dojoButton", Mode(t, "DojoButton", manager, Stage.Type.DOJO));
			SceneBuilder.Button(t, "SurvivalButton", manager.OnClickSurvival);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("WarsTopBackButton", t), manager.OnClickBack);
		}

		static UnityEngine.GameObject Mode(UnityEngine.Transform parent, string name, WarsTopManager manager, Stage.Type mode)
		{
			return SceneBuilder.OnClick(SceneBuilder.Add<Button>(name, parent), () => manager.OnClickMode((int)mode)).gameObject;
		}
	}
}
