/*
 * Builds the mission scene in code: the manager and root, then a MissionUi under the overlay root
 * with its close button, backgrounds, scroll area, per-kind images and badges. Two header variants
 * and a mission node are placed under a Prefabs object and handed to the UI by name. The node also
 * gets the UI itself, so each can reach the other. The reward dialog sits beside the UI, and the
 * manager is wired last with the UI and a window tween built over it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// Missions: a header tab per mission kind (named by its title, e.g. アチーブメント), a MissionNodeData per mission
	// under MissionArea with its ReceiveButton, and the reward dialog (MissionRewardDialog.onClickOk).
	public static class MissionScene
	{
		/// <summary>
		/// Sizes the background image and badge arrays; index i of each array belongs to the same
		/// kind.
		/// </summary>
		const int Kinds = 2;

		public static void Build()
		{
			MissionManager manager = SceneBuilder.Add<MissionManager>("MissionManager");
			SceneRoot root = SceneBuilder.Root("Mission", manager);
			Transform uiRoot = root.SsOverlayUiRoot;

			MissionUi ui = SceneBuilder.Add<MissionUi>("MissionUi", uiRoot);
			SceneBuilder.Set(ui, "closeButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("CloseButton", ui.transform), ui.OnClickClose));

			GameObject mainBG = SceneBuilder.Object("MainBG", ui.transform);
			SceneBuilder.Add<Text>("Title", mainBG.transform);
			SceneBuilder.Object("ClearCount", mainBG.transform);
			// The empty-list message is fixed here in the scene and is not stored in any field.
			SceneBuilder.Add<Text>("NoMission", mainBG.transform, false).text = "ミッションはありません";
			SceneBuilder.Set(ui, "mainBG", mainBG);
			GameObject missionBG = SceneBuilder.Object("MissionBG", ui.transform);
			ScrollRect scroll = SceneBuilder.Add<ScrollRect>("MissionScroll", missionBG.transform);
			SceneBuilder.Set(ui, "missionBG", missionBG);
			// MissionArea is a child of MissionScroll, which sits under MissionBG, so the mission
			// list area lives inside the scroll view.
			SceneBuilder.Set(ui, "missionArea", SceneBuilder.Object("MissionArea", scroll.transform));
			SceneBuilder.Set(ui, "headerArea", SceneBuilder.Object("HeaderArea", ui.transform));
			// the fixed header buttons the game hides: its tabs are made per mission kind under HeaderArea
			SceneBuilder.Set(ui, "dailyButton", SceneBuilder.Add<Button>("DailyButton", ui.transform, false));
			SceneBuilder.Set(ui, "DeadlineButton", SceneBuilder.Add<Button>("DeadlineButton", ui.transform, false));
			SceneBuilder.Set(ui, "AchievementButton", SceneBuilder.Add<Button>("AchievementButton", ui.transform, false));

			var images = new GameObject[Kinds];
			var badges = new GameObject[Kinds];
			// One pass per kind: MissionBGImg i goes under MainBG, and MissionBatch i with its Num
			// text goes under the UI, keeping both arrays in kind order.
			for (int i = 0; i < Kinds; i++)
			{
				images[i] = SceneBuilder.Object("MissionBGImg" + i, mainBG.transform);
				badges[i] = SceneBuilder.Object("MissionBatch" + i, ui.transform, false);
				SceneBuilder.Add<Text>("Num", badges[i].transform);
			}
			SceneBuilder.Set(ui, "missionBGImg", images);
			SceneBuilder.Set(ui, "MissionBatch", badges);

			Transform prefabs = SceneBuilder.Object("Prefabs", ui.transform, false).transform;
			// Header is called twice to make two separate objects of the same shape, HeaderLeft
			// and Header.
			SceneBuilder.Set(ui, "headerLeftPrefab", Header("HeaderLeft", prefabs));
			SceneBuilder.Set(ui, "headerPrefab", Header("Header", prefabs));
			// The node is given the UI as a back-reference, and the UI's missionPrefab field then
			// points back to the node.
			MissionNodeData node = SceneBuilder.Add<MissionNodeData>("MissionNode", prefabs);
			SceneBuilder.Set(node, "missionUi", ui);
			SceneBuilder.Set(node, "missionTitle", SceneBuilder.Add<Text>("Title", node.transform));
			SceneBuilder.Set(node, "rewardImage", SceneBuilder.Add<Image>("RewardImage", node.transform));
			SceneBuilder.Set(node, "quantity", SceneBuilder.Add<Text>("Quantity", node.transform));
			SceneBuilder.Set(node, "isReceive", SceneBuilder.Add<Text>("IsReceive", node.transform));
			SceneBuilder.Set(node, "receiveButton", SceneBuilder.Add<Button>("ReceiveButton", node.transform));
			SceneBuilder.Set(ui, "missionPrefab", node.gameObject);

			// The reward dialog goes under the overlay root, beside MissionUi rather than inside
			// it, and the UI reaches it through rewardDialog.
			MissionRewardDialog reward = SceneBuilder.Dialog<MissionRewardDialog>("MissionRewardDialog", uiRoot);
			SceneBuilder.Set(reward, "rewardImg", SceneBuilder.Add<Image>("RewardImage", reward.transform));
			SceneBuilder.Set(reward, "rewardText", SceneBuilder.Add<Text>("RewardText", reward.transform));
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("OkButton", reward.transform), reward.onClickOk);
			SceneBuilder.Set(ui, "rewardDialog", reward);

			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "windowTweenUi", SceneBuilder.WindowTween(ui.transform));
		}

		// A header tab: its label and its (hidden) clear count.
		static GameObject Header(string name, Transform parent)
		{
			// The Label and ClearCount children are not stored anywhere here; only the button's
			// GameObject is returned.
			Button header = SceneBuilder.Add<Button>(name, parent);
			SceneBuilder.Add<Text>("Label", header.transform);
			SceneBuilder.Object("ClearCount", header.transform);
			return header.gameObject;
		}
	}
}
