using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// A story event (the cut scene CutSceneEventManager.SetEvent named), the stage's clear bonus in a dialog (its
	// ResumeButton closes it), then the scene set after it.
	public static class CutSceneEventScene
	{
		public static void Build()
		{
			CutSceneEventManager manager = SceneBuilder.Add<CutSceneEventManager>("CutSceneEventManager");
			SceneRoot root = SceneBuilder.Root("CutSceneEvent", manager, manager);
			SceneBuilder.Add<CutSceneEventUi>("CutSceneEventUi", root.SsOverlayUiRoot);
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
	}
}
