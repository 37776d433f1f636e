using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The card list: every held card (or, adding to a deck, a sentai's cards to check), their sort, the card's
	// status dialog and the top bar, all in the screen's own layout.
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
			SortDropdown(ui.transform, ui.ChangeDropdown);
			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "topUi", TopWindow(root.SsOverlayUiRoot));
			SceneBuilder.Set(manager, "itemControllerLimited", list);
			SceneBuilder.Set(manager, "cardIconManager", icons);
			CardStatusDialogUi status = CardStatus(root.SsOverlayUiRoot);
			SceneBuilder.Set(manager, "cardStatus", status);
			SceneBuilder.Set(manager, "skillLevelUpDialog", status.GetComponentInChildren<SkillLevelUpDialog>(true));
		}

		// The sort of a card list: the orders of DeckManager.GetSortList (sentai, cost, rarity, level, newest), the
		// dropdown handed to its handler.
		public static Dropdown SortDropdown(Transform parent, UnityEngine.Events.UnityAction<Dropdown> handler)
		{
			Dropdown sort = SceneBuilder.Add<Dropdown>("SortDropdown", parent);
			foreach (string option in new[] { "戦隊順", "コスト順", "レア順", "レベル順", "入手順" }) sort.options.Add(new Dropdown.OptionData(option));
			UnityEventTools.AddObjectPersistentListener<Dropdown>(sort.onValueChanged, handler, sort);
			return sort;
		}

		// The top bar: the player's name, V energy, gems and mana.
		static TopWindowUi TopWindow(Transform parent)
		{
			TopWindowUi top = SceneBuilder.Add<TopWindowUi>("TopWindow", parent);
			SceneBuilder.Set(top, "userNameText", SceneBuilder.Add<Text>("UserName", top.transform));
			UserInfoDispUi info = SceneBuilder.Add<UserInfoDispUi>("UserInfo", top.transform);
			SceneBuilder.Set(info, "energyText", SceneBuilder.Add<Text>("VEnergy", info.transform));
			SceneBuilder.Set(info, "gemText", SceneBuilder.Add<Text>("VGem", info.transform));
			SceneBuilder.Set(info, "manaText", SceneBuilder.Add<Text>("Mana", info.transform));
			SceneBuilder.Set(top, "userInfo", info);
			return top;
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

		// The card's status dialog, closed: its info view with a strengthen button per badge kind, the skill and awaken
		// views, a tab for each, the skill level-up dialog, and its HOME button (shown outside a battle's preparation).
		public static CardStatusDialogUi CardStatus(Transform parent)
		{
			CardStatusDialogUi status = SceneBuilder.Dialog<CardStatusDialogUi>("CardStatusDialog", parent);
			Button deck = SceneBuilder.OnClick(SceneBuilder.Add<Button>("DeckButton", status.transform), status.OnClickDeckButton);
			SceneBuilder.Add<Text>("Label", deck.transform);
			SceneBuilder.Set(status, "deckButton", deck);
			SceneBuilder.Set(status, "swapButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("SwapButton", status.transform), status.OnClickSwapButton));
			SceneBuilder.Set(status, "closeButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("CloseButton", status.transform), status.OnClickClose));
			SceneBuilder.Set(status, "homeButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("HomeButton", status.transform), status.OnClickHomeButton));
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
			SceneBuilder.Set(status, "infoButton", SceneBuilder.Button(status.transform, "InfoTabButton", status.OnClickInfoView));
			SceneBuilder.Set(status, "skillButton", SceneBuilder.Button(status.transform, "SkillTabButton", status.OnClickSkillView));
			SceneBuilder.Set(status, "evolutionButton", SceneBuilder.Button(status.transform, "AwakenTabButton", status.OnClickEvolutionView));
			SceneBuilder.Set(status, "skillView", SkillView(status.transform));
			SceneBuilder.Set(status, "evolutionView", EvolutionView(status));
			return status;
		}

		// The skill view: a scroll of the card's skills, each copied from its template (skills, super skills) with its
		// level-up button, and the skill level-up dialog that button opens.
		static SkillViewUi SkillView(Transform parent)
		{
			SkillViewUi view = SceneBuilder.Add<SkillViewUi>("SkillView", parent, false);
			ScrollRect scroll = SceneBuilder.Add<ScrollRect>("SkillScrollView", view.transform);
			scroll.content = SceneBuilder.Object("DispArea", scroll.transform).GetComponent<RectTransform>();
			SceneBuilder.Set(view, "scrollRect", scroll);
			SceneBuilder.Set(view, "dispArea", scroll.content.gameObject);
			SceneBuilder.Set(view, "chargeTimePrefab", SkillData(view, "SkillData"));
			SceneBuilder.Set(view, "emblemPrefab", SkillData(view, "SuperSkillData"));
			SceneBuilder.Set(view, "skillLevelUpDialog", SkillLevelUp(parent));
			return view;
		}

		// A skill's row: its name, level, charge time and description, and its level-up button passing the row.
		static GameObject SkillData(SkillViewUi view, string name)
		{
			SkillViewDataUi data = SceneBuilder.Add<SkillViewDataUi>(name, view.transform, false);
			foreach (string text in new[] { "nameText", "levelText", "chargeTimeText", "descriptionText" })
				SceneBuilder.Set(data, text, SceneBuilder.Add<Text>(char.ToUpper(text[0]) + text.Substring(1), data.transform));
			Button levelUp = SceneBuilder.Add<Button>("SkillLevelUpButton", data.transform);
			UnityEventTools.AddObjectPersistentListener<SkillViewDataUi>(levelUp.onClick, view.OnClickSkillLevelUp, data);
			SceneBuilder.Set(data, "levelUpButton", levelUp);
			return data.gameObject;
		}

		// The skill level-up dialog, closed: the skill's name, its level effects, the V stars and mana it takes and
		// those held, the level-up and close buttons.
		static SkillLevelUpDialog SkillLevelUp(Transform parent)
		{
			SkillLevelUpDialog dialog = SceneBuilder.Dialog<SkillLevelUpDialog>("SkillLevelUpDialog", parent);
			foreach (string text in new[] { "nameText", "playerStarText", "useStarText", "playerManaText", "useManaText" })
				SceneBuilder.Set(dialog, text, SceneBuilder.Add<Text>(char.ToUpper(text[0]) + text.Substring(1), dialog.transform));
			var effects = new GameObject[4];
			for (int i = 0; i < effects.Length; i++)
			{
				effects[i] = SceneBuilder.Object("SkillEffect" + i, dialog.transform, false);
				SceneBuilder.Add<Text>("LvText", effects[i].transform);
				SceneBuilder.Add<Text>("EffectText", effects[i].transform);
			}
			SceneBuilder.Set(dialog, "SkillEffectObject", effects);
			SceneBuilder.Set(dialog, "skillDefaultColor", Color.white);
			SceneBuilder.Set(dialog, "levelUpButton", SceneBuilder.Button(dialog.transform, "SkillLevelUpExecButton", dialog.OnClickSkillLevelUpExec));
			SceneBuilder.Button(dialog.transform, "SkillLevelUpCloseButton", dialog.OnClickClose);
			return dialog;
		}

		// The awaken view: a slot per material it takes (its icon and held/needed), the text and, with the
		// materials, the awaken button.
		static EvolutionViewUi EvolutionView(CardStatusDialogUi status)
		{
			EvolutionViewUi view = SceneBuilder.Add<EvolutionViewUi>("EvolutionView", status.transform, false);
			SceneBuilder.Set(view, "cardStatusUi", status);
			SceneBuilder.Set(view, "awakeText", SceneBuilder.Add<Text>("AwakeText", view.transform));
			GameObject materials = SceneBuilder.Object("AwakeMaterials", view.transform);
			SceneBuilder.Set(view, "AwakeMaterials", materials);
			const int slots = 3;
			var roots = new GameObject[slots];
			var counts = new Text[slots];
			var icons = new List<Image>();
			for (int i = 0; i < slots; i++)
			{
				roots[i] = SceneBuilder.Object("Material" + i, materials.transform, false);
				icons.Add(SceneBuilder.Add<Image>("Icon", roots[i].transform));
				counts[i] = SceneBuilder.Add<Text>("Count", roots[i].transform);
			}
			SceneBuilder.Set(view, "useMaterialRoot", roots);
			SceneBuilder.Set(view, "useMaterialCountText", counts);
			SceneBuilder.Set(view, "useMaterialIcons", icons);
			SceneBuilder.Set(view, "awakinButton", SceneBuilder.Button(materials.transform, "AwakenButton", view.OnClickEvolution));
			return view;
		}
	}
}
