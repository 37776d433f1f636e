using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The survival's top: the map select, edit (the survival party's card view), start, reward, detail, shop and back
	// buttons, and the reward/detail dialog (its window's title and attention, a scroll of reward or effect nodes).
	public static class SurvivalTopScene
	{
		public static void Build()
		{
			SurvivalTopManager manager = SceneBuilder.Add<SurvivalTopManager>("SurvivalTopManager");
			SceneRoot root = SceneBuilder.Root("SurvivalTop", manager);
			Transform t = root.SsOverlayUiRoot;
			SurvivalTopUi ui = SceneBuilder.Add<SurvivalTopUi>("SurvivalTopUi", t);
			SceneBuilder.Set(ui, "StartingMembers", new GameObject[0]);
			SceneBuilder.Set(ui, "mapSelectButton", SceneBuilder.Button(ui.transform, "MapSelectButton", ui.OnClickMapSelect));
			SceneBuilder.Set(ui, "editButton", SceneBuilder.Button(ui.transform, "SurvivalEditButton", ui.OnClickEdit));
			SceneBuilder.Set(ui, "startButton", SceneBuilder.Button(ui.transform, "SurvivalStartButton", ui.OnClickStart));
			SceneBuilder.Set(ui, "rewardButton", SceneBuilder.Button(ui.transform, "SurvivalRewardButton", ui.OnClickReward));
			SceneBuilder.Set(ui, "detailButton", SceneBuilder.Button(ui.transform, "SurvivalDetailButton", ui.OnClickDetail));
			SceneBuilder.Set(ui, "shopButton", SceneBuilder.Button(ui.transform, "SurvivalShopButton", ui.OnClickShop));
			SceneBuilder.Set(ui, "sssButton", SceneBuilder.Button(ui.transform, "SssButton", ui.OnClickSSS));
			SceneBuilder.Set(ui, "backButton", SceneBuilder.Button(ui.transform, "SurvivalTopBackButton", ui.OnClickBack));
			SceneBuilder.Set(manager, "ui", ui);

			SurvivalDialogUi dialog = SceneBuilder.Add<SurvivalDialogUi>("SurvivalDialog", t, false);
			GameObject window = SceneBuilder.Object("DialogWindow", dialog.transform);
			SceneBuilder.Add<Text>("Title", window.transform);
			SceneBuilder.Object("Attention", window.transform);
			ScrollRect scroll = SceneBuilder.Add<ScrollRect>("DialogScroll", window.transform);
			SceneBuilder.Set(dialog, "DialogWindow", window);
			SceneBuilder.Set(dialog, "scrollField", SceneBuilder.Object("ScrollField", scroll.transform));
			GameObject nodes = SceneBuilder.Object("NodePrefabs", dialog.transform, false);
			SceneBuilder.Set(dialog, "RewardNode", Node(nodes.transform, "RewardNode"));
			SceneBuilder.Set(dialog, "addEffectNode", Node(nodes.transform, "AddEffectNode"));
			SceneBuilder.Button(window.transform, "SurvivalDialogCloseButton", dialog.FastClose);
			SceneBuilder.Set(manager, "dialogUi", dialog);
		}

		// A node to copy into the dialog's scroll (as a prefab, kept out of sight): its icon and text.
		static GameObject Node(Transform parent, string name)
		{
			GameObject node = SceneBuilder.Object(name, parent);
			SceneBuilder.Add<Image>("Icon", node.transform);
			SceneBuilder.Add<Text>("Text", node.transform);
			return node;
		}
	}
}
