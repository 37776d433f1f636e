using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The test card list: the test deck's cards in the card list, its sort dropdown, the views and back
	// (TestCardList.OnClickBack, to the test card list's start).
	public static class TestCardListScene
	{
		public static void Build()
		{
			TestCardList list = SceneBuilder.Add<TestCardList>("TestCardList");
			Transform root = SceneBuilder.Root("TestCardList").SsOverlayUiRoot;
			DeckBrowseUI ui = SceneBuilder.Add<DeckBrowseUI>("DeckBrowseUI", root);
			CardIconManager icons;
			ItemControllerLimited items = CardListSelectScene.CardList(ui.transform, out icons);
			SceneBuilder.Set(ui, "scrollRect", items.GetComponent<ScrollRect>());
			SceneBuilder.Set(list, "ui", ui);
			SceneBuilder.Set(list, "itemControllerLimited", items);
			SceneBuilder.Set(list, "cardIconManager", icons);
			SceneBuilder.Set(list, "cardStatus", CardListSelectScene.CardStatus(root));
			GameObject menu = SceneBuilder.Object("MenuContents", root);
			SceneBuilder.Set(list, "menuContents", menu);
			SceneBuilder.Set(list, "otherDeckButton", SceneBuilder.Button(menu.transform, "OtherDeckButton", ui.OnClickOtherDeck).gameObject);
			SceneBuilder.Set(list, "starterSettingButton", SceneBuilder.Button(menu.transform, "StarterSettingButton", list.OnClickStarterSetting).gameObject);
			SceneBuilder.Button(menu.transform, "BackButton", list.OnClickBack);
			SceneBuilder.Button(menu.transform, "InfoViewButton", list.OnClickInfoView);
			SceneBuilder.Button(menu.transform, "SkillViewButton", list.OnClickSkillView);
			SceneBuilder.Button(menu.transform, "FusionViewButton", list.OnClickFusionView);
			SceneBuilder.Button(menu.transform, "EvolutionViewButton", list.OnClickEvolutionView);
			// The sort: the test deck in the chosen order (DeckManager.GetSortList: sentai, cost, rarity, level, newest)
			// handed to the list's sort handler, which takes the cards to show.
			Dropdown sort = SceneBuilder.Add<Dropdown>("SortDropdown", menu.transform);
			foreach (string option in new[] { "戦隊順", "コスト順", "レア順", "レベル順", "入手順" }) sort.options.Add(new Dropdown.OptionData(option));
			sort.onValueChanged.AddListener(mode => list.OnDropDownkSort1(DeckManager.GetSortList(TestCardListCreate.Instance.TestCardDeck, mode)));
			foreach (string text in new[] { "myCardNumText", "myCardObjPoolNumText", "myStopWatchText" })
				SceneBuilder.Set(list, text, SceneBuilder.Add<Text>(char.ToUpper(text[0]) + text.Substring(1), root));
		}
	}
}
