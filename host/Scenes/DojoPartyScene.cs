using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using uTools;

namespace Sentai.Host.Scenes
{
	// The dojo's party: the five party cards (each a frame whose empty slot opens the card choice), the legendia
	// slot, the boss icon and its detail dialog over the boss model, the card and legendia choice dialogs, and
	// the battle start and cancel buttons.
	public static class DojoPartyScene
	{
		public static void Build()
		{
			DojoPartyManager manager = SceneBuilder.Add<DojoPartyManager>("DojoPartyManager");
			DojoPartyUi ui = SceneBuilder.Add<DojoPartyUi>("DojoPartyUi");
			CardSpriteLoader sprites = SceneBuilder.Add<CardSpriteLoader>("CardSpriteLoader");
			SceneRoot root = SceneBuilder.Root("DojoParty", manager, ui, sprites);
			Transform t = root.SsOverlayUiRoot;
			ui.transform.SetParent(t, false);
			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "cardSpriteLoader", sprites);

			SceneBuilder.Set(manager, "cardList", PartyCards(t, manager, PartyManager.DOJO_PARTY_COUNT, ui.OnClickEmptyCard));

			LegendiaIcon legendia = SceneBuilder.Add<LegendiaIcon>("SelectedLegendia", t, false);
			SceneBuilder.Set(ui, "selectedLegendia", legendia);
			SceneBuilder.Button(t, "EmptyLegendiaButton", () => ui.OnClickEmptyLegendia(0));
			SceneBuilder.Button(t, "BossIconButton", ui.OnClickBossIcon);
			SceneBuilder.Button(t, "DojoBattleStartButton", ui.OnClickBattleStart);
			SceneBuilder.Button(t, "DojoCancelButton", ui.OnClickCancel);

			SelectDialogs(t, manager);

			BossDetailDialogUi boss = SceneBuilder.Add<BossDetailDialogUi>("BossDetailDialog", t, false);
			SceneBuilder.Set(boss, "tweenScale", SceneBuilder.Tween<WindowAnimation>("Window", boss.transform, 0.2f));
			SceneBuilder.Set(boss, "tweenAlpha", SceneBuilder.Tween<uTweenAlpha>("Back", boss.transform, 0.2f));
			SceneBuilder.Set(boss, "closeButton", SceneBuilder.Button(boss.transform, "BossDetailCloseButton", boss.OnClickBack));
			SceneBuilder.Set(manager, "bossDialogUi", boss);

			StageDetailBossModel model = SceneBuilder.Add<StageDetailBossModel>("BossModel", root.GameRoot);
			SceneBuilder.Set(model, "modelRoot", SceneBuilder.Object("BossModelRoot", model.transform).transform);
			SceneBuilder.Set(model, "baseController", new RuntimeAnimatorController(new[] { SceneBuilder.Clip("Idle", 1f) }));
			SceneBuilder.Set(model, "anim", model.gameObject.AddComponent<Animator>());
			SceneBuilder.Set(manager, "bossModel", model);
		}

		// The party's cards (each a frame whose empty slot's button calls onEmpty with its place, its card's pointer
		// down and up the swap's) under CardList, which swaps them by drag; set as the manager's cardDragSwapUi.
		public static GameObject PartyCards(Transform parent, Component manager, int count, UnityEngine.Events.UnityAction<int> onEmpty)
		{
			GameObject list = SceneBuilder.Object("CardList", parent);
			CardDragSwap swap = list.AddComponent<CardDragSwap>();
			SceneBuilder.Set(swap, "canvasScaler", list.AddComponent<CanvasScaler>());
			var cards = new CardData[count];
			for (int i = 0; i < cards.Length; i++)
			{
				int no = i;
				GameObject frame = SceneBuilder.Object("PartyFrame" + i, list.transform);
				SceneBuilder.Button(frame.transform, "EmptyCardButton" + i, () => onEmpty(no));
				cards[i] = Card(frame.transform, "PartyCard" + i);
				EventTrigger trigger = cards[i].gameObject.AddComponent<EventTrigger>();
				Pointer(trigger, EventTriggerType.PointerDown, swap.OnCardPointerDown);
				Pointer(trigger, EventTriggerType.PointerUp, swap.OnCardPointerUp);
			}
			SceneBuilder.Set(swap, "cardData", cards);
			SceneBuilder.Set(manager, "cardDragSwapUi", swap);
			return list;
		}

		// The card and legendia choice dialogs (each choice pressable), set as the manager's selectCardDialog and selectDiaDialog.
		public static void SelectDialogs(Transform parent, Component manager)
		{
			SelectCardDialog cardDialog = SceneBuilder.Add<SelectCardDialog>("SelectCardDialog", parent);
			CardData select = SceneBuilder.CardButton(Card(cardDialog.transform, "SelectCard"));
			select.gameObject.SetActive(false);
			SceneBuilder.Set(cardDialog, "selectPrefab", select);
			SceneBuilder.Set(cardDialog, "selectContentArea", SceneBuilder.Object("SelectCardContent", cardDialog.transform));
			SceneBuilder.Button(cardDialog.transform, "SelectCardSeekButton", cardDialog.OnClickSeek);
			SceneBuilder.Button(cardDialog.transform, "SelectCardCloseButton", cardDialog.OnClickClose);
			SceneBuilder.Set(manager, "selectCardDialog", cardDialog);

			SelectDiaDialog diaDialog = SceneBuilder.Add<SelectDiaDialog>("SelectDiaDialog", parent);
			GameObject dia = SceneBuilder.Object("SelectDia", diaDialog.transform);
			LegendiaIcon choice = SceneBuilder.Add<LegendiaIcon>("LegendiaIcon", dia.transform);
			SceneBuilder.OnClick(choice.gameObject.AddComponent<Button>(), choice.OnClick);
			SceneBuilder.Set(diaDialog, "selectPrefab", dia);
			SceneBuilder.Set(diaDialog, "selectContentArea", SceneBuilder.Object("SelectDiaContent", diaDialog.transform));
			SceneBuilder.Button(diaDialog.transform, "SelectDiaCloseButton", diaDialog.OnClickClose);
			SceneBuilder.Set(manager, "selectDiaDialog", diaDialog);
		}

		// A pointer event of the trigger's card, as the card's prefab wires it: the call is given the card.
		static void Pointer(EventTrigger trigger, EventTriggerType id, UnityEngine.Events.UnityAction<GameObject> call)
		{
			var entry = new EventTrigger.Entry { eventID = id };
			UnityEditor.Events.UnityEventTools.AddObjectPersistentListener(entry.callback, call, trigger.gameObject);
			trigger.triggers.Add(entry);
		}

		static CardData Card(Transform parent, string name)
		{
			CardData card = SceneBuilder.Add<CardData>(name, parent);
			SceneBuilder.Set(card, "cardModel", SceneBuilder.Add<CardModel>("CardModel", card.transform));
			return card;
		}
	}
}
