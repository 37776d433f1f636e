using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The card list: every held card (or, adding to a deck, a sentai's cards to check), the card's status dialog.
	public static class CardListSelectScene
	{
		public static void Build()
		{
			CardListSelectManager manager = SceneBuilder.Add<CardListSelectManager>("CardListSelectManager");
			SceneRoot root = SceneBuilder.Root("CardListSelect", manager);
			CardListSelectUi ui = SceneBuilder.Add<CardListSelectUi>("CardListSelectUi", root.SsOverlayUiRoot);
			CardIconManager icons;
			ItemControllerLimited list = CardList(ui.transform, out icons);
			SceneBuilder.Set(ui, "scrollRect", list.GetComponent<ScrollRect>());
			SceneBuilder.Set(ui, "closeButton", SceneBuilder.Button(ui.transform, "CardListCloseButton", ui.OnClickClose));
			SceneBuilder.Set(ui, "cancelButton", SceneBuilder.Button(ui.transform, "CancelButton", ui.OnClickClose));
			SceneBuilder.Set(ui, "addDeckButton", SceneBuilder.Button(ui.transform, "AddDeckButton", ui.OnClickAddDeck));
			SceneBuilder.Set(ui, "filterButton", SceneBuilder.Button(ui.transform, "FilterButton", ui.OnClickFilter));
			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "itemControllerLimited", list);
			SceneBuilder.Set(manager, "cardIconManager", icons);
			SceneBuilder.Set(manager, "cardStatus", CardStatus(root.SsOverlayUiRoot));
		}

		// A scroll view of card icons, each a copy of the card icon prefab.
		public static ItemControllerLimited CardList(Transform parent, out CardIconManager icons)
		{
			ItemControllerLimited list = SceneBuilder.Add<ItemControllerLimited>("CardScrollView", parent);
			ScrollRect scroll = list.gameObject.AddComponent<ScrollRect>();
			scroll.content = SceneBuilder.Object("Content", list.transform).GetComponent<RectTransform>();
			SceneBuilder.Set(list, "scrollRect", scroll);
			icons = SceneBuilder.Add<CardIconManager>("CardIconManager", parent);
			CardData icon = SceneBuilder.CardButton(SceneBuilder.Add<CardData>("CardIcon", icons.transform, false));
			SceneBuilder.Set(icon, "cardModel", SceneBuilder.Add<CardModel>("CardModel", icon.transform));
			SceneBuilder.Set(icons, "cardIconPrefab", icon.gameObject);
			SceneBuilder.Set(icons, "poolRoot", SceneBuilder.Object("Pool", icons.transform, false).transform);
			SceneBuilder.Set(list, "cardIconManager", icons);
			return list;
		}

		// The card's status dialog: its info view with a strengthen button per badge kind.
		public static CardStatusDialogUi CardStatus(Transform parent)
		{
			CardStatusDialogUi status = SceneBuilder.Add<CardStatusDialogUi>("CardStatusDialog", parent);
			Button deck = SceneBuilder.OnClick(SceneBuilder.Add<Button>("DeckButton", status.transform), status.OnClickDeckButton);
			SceneBuilder.Add<Text>("Label", deck.transform);
			SceneBuilder.Set(status, "deckButton", deck);
			SceneBuilder.Set(status, "swapButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("SwapButton", status.transform), status.OnClickSwapButton));
			SceneBuilder.Set(status, "closeButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("CloseButton", status.transform), status.OnClickClose));
			InfoViewUi info = SceneBuilder.Add<InfoViewUi>("InfoView", status.transform, false);
			const int slots = 3;
			var emblems = new EmblemModel[slots];
			var counts = new Text[slots];
			var badges = new UpgradeBadgeButton[slots];
			var manaIcons = new Image[slots];
			var manaTexts = new Text[slots];
			var manaBacks = new Image[slots];
			for (int i = 0; i < slots; i++)
			{
				badges[i] = SceneBuilder.Add<UpgradeBadgeButton>("BadgeButton" + i, info.transform);
				badges[i].gameObject.AddComponent<Button>();
				emblems[i] = SceneBuilder.Add<EmblemModel>("Emblem", badges[i].transform);
				counts[i] = SceneBuilder.Add<Text>("Count", badges[i].transform);
				manaIcons[i] = SceneBuilder.Add<Image>("ManaIcon", badges[i].transform, false);
				manaTexts[i] = SceneBuilder.Add<Text>("ManaText", badges[i].transform, false);
				manaBacks[i] = SceneBuilder.Add<Image>("ManaBack", badges[i].transform, false);
			}
			SceneBuilder.Set(info, "sentaiIconModels", emblems);
			SceneBuilder.Set(info, "useBadgeCountText", counts);
			SceneBuilder.Set(info, "useBadgeRoot", badges);
			SceneBuilder.Set(info, "useManaIcons", manaIcons);
			SceneBuilder.Set(info, "useManaText", manaTexts);
			SceneBuilder.Set(info, "useManaBacks", manaBacks);
			GameObject effects = SceneBuilder.Object("Effects", info.transform);
			SceneBuilder.Set(info, "levelUpEffectBase", SceneBuilder.Add<EffectPlayer>("LevelUpEffect", SceneBuilder.Object("LevelUp", effects.transform).transform));
			SceneBuilder.Set(status, "infoView", info);
			SceneBuilder.Set(status, "skillView", SceneBuilder.Add<SkillViewUi>("SkillView", status.transform, false));
			SceneBuilder.Set(status, "evolutionView", SceneBuilder.Add<EvolutionViewUi>("EvolutionView", status.transform, false));
			return status;
		}
	}
}
