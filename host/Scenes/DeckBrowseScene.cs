namespace Sentai.Host.Scenes
{
	// The deck: its cards, the sentai emblems and legendia of the deck, the card's status dialog.
	public static class DeckBrowseScene
	{
		public static void Build()
		{
			DeckBrowseManager manager = SceneBuilder.Add<DeckBrowseManager>("DeckBrowseManager");
			SceneRoot root = SceneBuilder.Root("DeckBrowse", manager);
			DeckBrowseUI ui = SceneBuilder.Add<DeckBrowseUI>("DeckBrowseUI", root.SsOverlayUiRoot);
			CardIconManager icons;
			ItemControllerLimited list = CardListSelectScene.CardList(ui.transform, out icons);
			SceneBuilder.Set(ui, "scrollRect", list.GetComponent<UnityEngine.UI.ScrollRect>());
			DeckDetailUi detail = SceneBuilder.Add<DeckDetailUi>("DeckDetail", ui.transform);
			SceneBuilder.Set(ui, "deckDetail", detail);
			SceneBuilder.Set(manager, "deckdetailUi", detail);
			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "itemControllerLimited", list);
			SceneBuilder.Set(manager, "cardIconManager", icons);
			SceneBuilder.Set(manager, "cardStatus", CardListSelectScene.CardStatus(root.SsOverlayUiRoot));
		}
	}
}
