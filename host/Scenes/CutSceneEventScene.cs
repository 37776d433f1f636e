using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// A story event (the cut scene CutSceneEventManager.SetEvent named), the stage's clear bonus in a dialog (its
	// ResumeButton closes it), then the scene set after it. SkipButton skips the event (CutSceneEventManager.OnSkipButton);
	// a tap on the line's window writes the line out whole (CutSceneMessageUi.OnClickSkip).
	public static class CutSceneEventScene
	{
		public static void Build()
		{
			CutSceneEventManager manager = SceneBuilder.Add<CutSceneEventManager>("CutSceneEventManager");
			SceneRoot root = SceneBuilder.Root("CutSceneEvent", manager, manager);
			CutSceneEventUi ui = SceneBuilder.Add<CutSceneEventUi>("CutSceneEventUi", root.SsOverlayUiRoot);
			SceneBuilder.Set(ui, "_cutSceneMessageUi", Message(ui.transform));
			SceneBuilder.Button(ui.transform, "SkipButton", manager.OnSkipButton);
			RewardDialogUi result = SceneBuilder.Dialog<RewardDialogUi>("RewardDialog", root.SsOverlayUiRoot);
			var items = new GameObject[3];
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = SceneBuilder.Object("RewardItem" + i, result.transform);
				SceneBuilder.Add<Image>("Item", items[i].transform);
				SceneBuilder.Add<Text>("RemunerationText", items[i].transform);
			}
			SceneBuilder.Set(result, "ItemList", items);
			// active from the start, as the code fills its icons (GetComponentInChildren) before it opens it
			result.gameObject.SetActive(true);
			SceneBuilder.Set(manager, "resultDialogUi", result);
		}

		// The line's frame: a window for each MessageType (NormalWindow, NarrationWindow, ShoutWindow), shown while its
		// line is written, the speaker's name and the line.
		static CutSceneMessageUi Message(Transform parent)
		{
			CutSceneMessageUi message = SceneBuilder.Add<CutSceneMessageUi>("CutSceneMessageUi", parent);
			string[] types = System.Enum.GetNames(typeof(CutSceneMessageUi.MessageType));
			var windows = new GameObject[types.Length];
			for (int i = 0; i < windows.Length; i++)
			{
				Button window = SceneBuilder.Button(message.transform, types[i] + "Window", message.OnClickSkip);
				window.gameObject.SetActive(false);
				windows[i] = window.gameObject;
			}
			SceneBuilder.Set(message, "messageWindows", windows);
			SceneBuilder.Set(message, "nameText", SceneBuilder.Add<Text>("NameText", message.transform));
			SceneBuilder.Set(message, "messageText", SceneBuilder.Add<Text>("MessageText", message.transform));
			return message;
		}
	}
}
