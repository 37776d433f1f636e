using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The survival party's card view: the eight party cards (each a frame whose empty slot opens the card choice),
	// the three legendia slots (an empty slot's button, the legendia set there, which taken out empties it) with their texts, the card and legendia choice dialogs (each choice a button), the decision and cancel buttons.
	public static class SurvivalCardViewScene
	{
		public static void Build()
		{
			SurvivalCardViewManager manager = SceneBuilder.Add<SurvivalCardViewManager>("SurvivalCardViewManager");
			SurvivalCardViewUi ui = SceneBuilder.Add<SurvivalCardViewUi>("SurvivalCardViewUi");
			SceneRoot root = SceneBuilder.Root("SurvivalCardView", manager, ui);
			Transform t = root.SsOverlayUiRoot;
			ui.transform.SetParent(t, false);
			SceneBuilder.Set(manager, "ui", ui);

			GameObject list = SceneBuilder.Object("CardList", t);
			CardDragSwap swap = list.AddComponent<CardDragSwap>();
			SceneBuilder.Set(swap, "canvasScaler", list.AddComponent<CanvasScaler>());
			var cards = new CardData[PartyManager.SURVIVAL_PARTY_COUNT];
			for (int i = 0; i < cards.Length; i++)
			{
				int no = i;
				GameObject frame = SceneBuilder.Object("PartyFrame" + i, list.transform);
				SceneBuilder.Button(frame.transform, "EmptyCardButton" + i, () => ui.OnClickEmptyCard(no));
				cards[i] = Card(frame.transform, "PartyCard" + i);
			}
			SceneBuilder.Set(swap, "cardData", cards);
			SceneBuilder.Set(manager, "cardDragSwapUi", swap);

			var icons = new LegendiaIcon[PartyManager.SURVIVAL_LEGENDIA_COUNT];
			var empties = new Button[icons.Length];
			var texts = new Text[icons.Length];
			for (int i = 0; i < icons.Length; i++)
			{
				int no = i;
				GameObject frame = SceneBuilder.Object("LegendiaFrame" + i, t);
				empties[i] = SceneBuilder.Button(frame.transform, "EmptyLegendiaButton" + i, () => ui.OnClickEmptyLegendia(no));
				icons[i] = SceneBuilder.Add<LegendiaIcon>("SelectedLegendia" + i, frame.transform, false);
				SceneBuilder.OnClick(icons[i].gameObject.AddComponent<Button>(), icons[i].OnClick);
				texts[i] = SceneBuilder.Add<Text>("LegendiaText" + i, frame.transform);
			}
			SceneBuilder.Set(ui, "selectedLegendia", icons);
			SceneBuilder.Set(ui, "legendiaEmptyButton", empties);
			SceneBuilder.Set(ui, "legendiaText", texts);
			SceneBuilder.Set(manager, "decisionButton", SceneBuilder.Button(t, "SurvivalDecisionButton", ui.OnClickDecision));
			SceneBuilder.Button(t, "SurvivalCancelButton", ui.OnClickCancel);

			SelectCardDialog cardDialog = SceneBuilder.Add<SelectCardDialog>("SelectCardDialog", t);
			SceneBuilder.Set(cardDialog, "selectPrefab", SceneBuilder.CardButton(Card(cardDialog.transform, "SelectCard")));
			SceneBuilder.Set(cardDialog, "selectContentArea", SceneBuilder.Object("SelectCardContent", cardDialog.transform));
			SceneBuilder.Button(cardDialog.transform, "SelectCardSeekButton", cardDialog.OnClickSeek);
			SceneBuilder.Button(cardDialog.transform, "SelectCardCloseButton", cardDialog.OnClickClose);
			SceneBuilder.Set(manager, "selectCardDialog", cardDialog);

			SelectDiaDialog diaDialog = SceneBuilder.Add<SelectDiaDialog>("SelectDiaDialog", t);
			GameObject dia = SceneBuilder.Object("SelectDia", diaDialog.transform);
			LegendiaIcon choice = SceneBuilder.Add<LegendiaIcon>("LegendiaIcon", dia.transform);
			SceneBuilder.OnClick(choice.gameObject.AddComponent<Button>(), choice.OnClick);
			SceneBuilder.Set(diaDialog, "selectPrefab", dia);
			SceneBuilder.Set(diaDialog, "selectContentArea", SceneBuilder.Object("SelectDiaContent", diaDialog.transform));
			SceneBuilder.Button(diaDialog.transform, "SelectDiaCloseButton", diaDialog.OnClickClose);
			SceneBuilder.Set(manager, "selectDiaDialog", diaDialog);
		}

		static CardData Card(Transform parent, string name)
		{
			CardData card = SceneBuilder.Add<CardData>(name, parent);
			SceneBuilder.Set(card, "cardModel", SceneBuilder.Add<CardModel>("CardModel", card.transform));
			return card;
		}
	}
}
