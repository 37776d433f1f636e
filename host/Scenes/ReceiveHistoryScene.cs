/*
 * Builds the history scene: a manager and root, then a ReceiveHistoryUi with a back button calling
 * OnClickClose, a title, a scroll list and an empty text. One HistoryData template under Prefabs
 * is given to the UI as presentPrefab. The manager gets the UI and a window tween over it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The presents received: a HistoryData per present under HistoryArea, back to the box (ReceiveHistoryUi.OnClickClose).
	public static class ReceiveHistoryScene
	{
		public static void Build()
		{
			ReceiveHistoryManager manager = SceneBuilder.Add<ReceiveHistoryManager>("ReceiveHistoryManager");
			SceneRoot root = SceneBuilder.Root("ReceiveHistory", manager);

			ReceiveHistoryUi ui = SceneBuilder.Add<ReceiveHistoryUi>("ReceiveHistoryUi", root.SsOverlayUiRoot);
			SceneBuilder.Set(ui, "backButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("BackButton", ui.transform), ui.OnClickClose));
			SceneBuilder.Set(ui, "titleText", SceneBuilder.Add<Text>("Title", ui.transform));
			ScrollRect scroll = SceneBuilder.Add<ScrollRect>("HistoryScroll", ui.transform);
			SceneBuilder.Set(ui, "scrollRect", scroll);
			// The HistoryArea object under the scroll is what the UI holds as scrollView.
			SceneBuilder.Set(ui, "scrollView", SceneBuilder.Object("HistoryArea", scroll.transform));
			SceneBuilder.Set(ui, "presentNodata", SceneBuilder.Add<Text>("HistoryNodata", ui.transform).gameObject);

			// The template has the same message, time, card, icon and icon text parts as
			// PresentData, but no receive button.
			HistoryData history = SceneBuilder.Add<HistoryData>("HistoryData", SceneBuilder.Object("Prefabs", ui.transform, false).transform);
			SceneBuilder.Set(history, "ui", ui);
			SceneBuilder.Set(history, "message", SceneBuilder.Add<Text>("Message", history.transform));
			SceneBuilder.Set(history, "time", SceneBuilder.Add<Text>("Time", history.transform));
			SceneBuilder.Set(history, "card", SceneBuilder.Add<Image>("Card", history.transform).gameObject);
			SceneBuilder.Set(history, "icon", SceneBuilder.Add<Image>("Icon", history.transform));
			SceneBuilder.Set(history, "iconText", SceneBuilder.Add<Text>("IconText", history.transform));
			SceneBuilder.Set(ui, "presentPrefab", history.gameObject);

			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "windowTweenUi", SceneBuilder.WindowTween(ui.transform));
		}
	}
}
