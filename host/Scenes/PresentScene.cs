/*
 * Builds the present box in code. A PresentUi under the overlay root gets a base root, a card-show
 * root that GashaScene.CardLoop fills, the receive and history buttons, three tab and window
 * pairs, the scroll list and two templates. The receive dialog and the gasha dialogs sit beside
 * the UI under the overlay root. The manager is wired with the UI, the card loop and a window
 * tween, with GashaScene.Dialogs given the manager in between.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The present box: the present, normal item and event item tabs (PresentTab0…, PresentUi.OnClickTab), a
	// PresentData per present under PresentArea with its ReceiveButton, receive all (PresentUi.OnClickAllReceive),
	// all but cards (PresentUi.OnClickReceiveNotCard), the history (PresentUi.OnClickReceiveHistory) and the
	// dialog telling how many were received (PresentReceiveDialog.OnClickClose); the box holds the gasha's card show and
	// its dialogs, built as the Gasha scene builds them.
	public static class PresentScene
	{
		public static void Build()
		{
			PresentManager manager = SceneBuilder.Add<PresentManager>("PresentManager");
			SceneRoot root = SceneBuilder.Root("Present", manager);
			Transform uiRoot = root.SsOverlayUiRoot;

			PresentUi ui = SceneBuilder.Add<PresentUi>("PresentUi", uiRoot);
			SceneBuilder.Set(ui, "baseUiRoot", SceneBuilder.Object("BaseUiRoot", ui.transform).GetComponent<RectTransform>());
			// The card show gets its own root, apart from BaseUiRoot, so the present list and the
			// card show sit in separate subtrees.
			RectTransform cardUiRoot = SceneBuilder.Object("NewCardGetUiRoot", ui.transform, false).GetComponent<RectTransform>();
			SceneBuilder.Set(ui, "newCardGetUiRoot", cardUiRoot);
			GetNewCardLoopUi cardLoop = GashaScene.CardLoop(root, cardUiRoot);
			// The screen button is added to the card-show root after CardLoop has built its parts
			// there, and it forwards clicks to the loop's OnClickScreen.
			SceneBuilder.Set(ui, "screenButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("ScreenButton", cardUiRoot), cardLoop.OnClickScreen));
			SceneBuilder.Set(ui, "closeButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("CloseButton", ui.transform), ui.OnClickClose));
			SceneBuilder.Set(ui, "allReceiveButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("AllReceiveButton", ui.transform), ui.OnClickAllReceive));
			SceneBuilder.Set(ui, "notCardReceiveButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("NotCardReceiveButton", ui.transform), ui.OnClickReceiveNotCard));
			SceneBuilder.Set(ui, "historyButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("HistoryButton", ui.transform), ui.OnClickReceiveHistory));

			// Three passes give WindowBG i and PresentTab i the same index. The tab copy keeps
			// each lambda on its own index, since a captured i would read 3 in every tab.
			int tabCount = 3;
			var windows = new GameObject[tabCount];
			var tabs = new GameObject[tabCount];
			for (int i = 0; i < tabCount; i++)
			{
				int tab = i;
				windows[i] = SceneBuilder.Object("WindowBG" + i, ui.transform);
				tabs[i] = SceneBuilder.OnClick(SceneBuilder.Add<Button>("PresentTab" + i, ui.transform), () => ui.OnClickTab(tab)).gameObject;
			}
			SceneBuilder.Set(ui, "windowBG", windows);
			SceneBuilder.Set(ui, "tabs", tabs);

			ScrollRect scroll = SceneBuilder.Add<ScrollRect>("PresentScroll", ui.transform);
			SceneBuilder.Set(ui, "scrollRect", scroll);
			SceneBuilder.Set(ui, "presentArea", SceneBuilder.Object("PresentArea", scroll.transform));
			SceneBuilder.Set(ui, "presentNodata", SceneBuilder.Add<Text>("PresentNodata", ui.transform).gameObject);

			// Both templates live under the Prefabs object, and each is given the UI so a row can
			// call back into it.
			Transform prefabs = SceneBuilder.Object("Prefabs", ui.transform, false).transform;
			SceneBuilder.Set(ui, "presentPrefab", Present(prefabs, ui).gameObject);
			// ItemData's Description object carries a Text child, and the object, not the text, is
			// what gets stored.
			ItemData item = SceneBuilder.Add<ItemData>("ItemData", prefabs);
			SceneBuilder.Set(item, "ui", ui);
			GameObject description = SceneBuilder.Object("Description", item.transform);
			SceneBuilder.Add<Text>("Text", description.transform);
			SceneBuilder.Set(item, "description", description);
			SceneBuilder.Set(ui, "itemPrefab", item.gameObject);

			PresentReceiveDialog receive = SceneBuilder.Dialog<PresentReceiveDialog>("PresentReceiveDialog", uiRoot);
			// The dialog's Message text is stored under the name recieveCount, spelled as it
			// stands.
			SceneBuilder.Set(receive, "recieveCount", SceneBuilder.Add<Text>("Message", receive.transform));
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("CloseButton", receive.transform), receive.OnClickClose);
			SceneBuilder.Set(ui, "receiveDialog", receive);

			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "getNewCardLoopUi", cardLoop);
			// Called after the card loop is set on the manager, with null as the third argument.
			GashaScene.Dialogs(manager, uiRoot, null);
			SceneBuilder.Set(manager, "windowTweenUi", SceneBuilder.WindowTween(ui.transform));
		}

		// One present of the list: its reason, time left, icon or card, quantity and receive button.
		static PresentData Present(Transform parent, PresentUi ui)
		{
			// PresentData gets the same five display parts as HistoryData in the history scene,
			// plus a ReceiveButton; no click listener is attached to that button here.
			PresentData present = SceneBuilder.Add<PresentData>("PresentData", parent);
			SceneBuilder.Set(present, "ui", ui);
			SceneBuilder.Set(present, "message", SceneBuilder.Add<Text>("Message", present.transform));
			SceneBuilder.Set(present, "time", SceneBuilder.Add<Text>("Time", present.transform));
			SceneBuilder.Set(present, "card", SceneBuilder.Add<Image>("Card", present.transform).gameObject);
			SceneBuilder.Set(present, "icon", SceneBuilder.Add<Image>("Icon", present.transform));
			SceneBuilder.Set(present, "iconText", SceneBuilder.Add<Text>("IconText", present.transform));
			SceneBuilder.Set(present, "ReceiveButton", SceneBuilder.Add<Button>("ReceiveButton", present.transform));
			return present;
		}
	}
}
