using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The title: a tap anywhere (TitleManager.OnClickScreen) logs in and goes on.
	public static class TitleScene
	{
		public static void Build()
		{
			TitleManager title = SceneBuilder.Add<TitleManager>("TitleManager");
			SceneRoot root = SceneBuilder.Root("Title", title);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("ScreenButton", root.SsOverlayUiRoot), title.OnClickScreen);
		}
	}
}
