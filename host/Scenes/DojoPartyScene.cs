using UnityEngine;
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

			GameObject list = SceneBuilder.Object("CardList", t);
			CardDragSwap swap = list.AddComponent<CardDragSwap>();
			SceneBuilder.Set(swap, "canvasScaler", list.AddComponent<CanvasScaler>());
			var cards = new CardData[PartyManager.DOJO_PARTY_COUNT];
			for (int i = 0; i < cards.Length; i++)
			{
				int no = i;
				GameObject frame = SceneBuilder.Object("PartyFrame" + i, list.transform);
				SceneBuilder.Button(frame.transform, "EmptyCardButton" + i, () => ui.OnClickEmptyCard(no));
				cards[i] = Card(frame.transform, "PartyCard" + i);
			}
			SceneBuilder.Set(swap, "cardData", cards);
			SceneBuilder.Set(manager, "cardDragSwapUi", swap);
			SceneBuilder.Set(manager, "cardList", list);

			LegendiaIcon legendia = SceneBuilder.Add<LegendiaIcon>("SelectedLegendia", t, false);
			SceneBuilder.Set(ui, "selectedLegendia", legendia);
			SceneBuilder.Button(t, "EmptyLegendiaButton", () => ui.OnClickEmptyLegendia(0));
			SceneBuilder.Button(t, "BossIconButton", ui.OnClickBossIcon);
			SceneBuilder.Button(t, "DojoBattleStartButton", ui.OnClickBattleStart);
			SceneBuilder.Button(t, "DojoCancelButton", ui.OnClickCancel);

			SelectCardDialog cardDialog = SceneBuilder.Add<SelectCardDialog>("SelectCardDialog", t);
			SceneBuilder.Set(cardDialog, "selectPrefab", SceneBuilder.CardButton(Card(cardDialog.transform, "SelectCard")));
			SceneBuilder.Set(cardDialog, "selectContentArea", SceneBuilder.Object("SelectCardContent", cardDialog.transform));
			SceneBuilder.Button(cardDialog.transform, "SelectCardSeekButton", cardDialog.OnClickSeek);
			SceneBuilder.Button(cardDialog.transform, "SelectCardCloseButton", cardDialog.OnClickClose);
			SceneBuilder.Set(manager, "selectCardDialog", cardDialog);

			SelectDiaDialog diaDialog = SceneBuilder.Add<SelectDiaDialog>("SelectDiaDialog", t);
			GameObject dia = SceneBuilder.Object("SelectDia", diaDialog.transform);
			SceneBuilder.Add<LegendiaIcon>("LegendiaIcon", dia.transform);
			SceneBuilder.Set(diaDialog, "selectPrefab", dia);
			SceneBuilder.Set(diaDialog, "selectContentArea", SceneBuilder.Object("SelectDiaContent", diaDialog.transform));
			SceneBuilder.Button(diaDialog.transform, "SelectDiaCloseButton", diaDialog.OnClickClose);
			SceneBuilder.Set(manager, "selectDiaDialog", diaDialog);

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

		static CardData Card(Transform parent, string name)
		{
			CardData card = SceneBuilder.Add<CardData>(name, parent);
			SceneBuilder.Set(card, "cardModel", SceneBuilder.Add<CardModel>("CardModel", card.transform));
			return card;
		}
	}
}
