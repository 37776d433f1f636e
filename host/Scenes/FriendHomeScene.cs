using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai.Host.Scenes
{
	// A friend's home, laid out as Home: the deck's cards (FriendCardData clones of CardPrefab in CardArea) and their
	// models under ModelRoot, set up by FriendHomeUi as the scene's pre-load setting; DeckButton and BackButton.
	public static class FriendHomeScene
	{
		public static void Build()
		{
			FriendHomeUi ui = SceneBuilder.Add<FriendHomeUi>("FriendHomeUi");
			SceneRoot root = SceneBuilder.Root("FriendHome", null, ui);
			ui.transform.SetParent(root.SsOverlayUiRoot, false);
			FriendHomeManager manager = SceneBuilder.Add<FriendHomeManager>("FriendHomeManager");
			SceneBuilder.Set(manager, "ui", ui);

			Transform t = ui.transform;
			SceneBuilder.Set(ui, "deckButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("DeckButton", t), ui.OnClickDeck));
			SceneBuilder.Set(ui, "backButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("BackButton", t), ui.onClickClose));
			LayoutGroup area = SceneBuilder.Add<LayoutGroup>("CardArea", t);
			SceneBuilder.Set(ui, "cardArea", area);
			FriendCardData card = SceneBuilder.Add<FriendCardData>("CardPrefab", area.transform);
			SceneBuilder.Set(card, "cardModel", SceneBuilder.Add<CardModel>("CardModel", card.transform));
			SceneBuilder.Set(ui, "cardPrefab", card);
			GameObject model = SceneBuilder.Object("ModelRoot", root.GameRoot);
			model.AddComponent<uTweenPosition>().enabled = false;
			SceneBuilder.Set(ui, "modelRoot", model.transform);
			SceneBuilder.Set(ui, "homeController", new RuntimeAnimatorController(new[] { SceneBuilder.Clip("Idle", 1f) }));
		}
	}
}
