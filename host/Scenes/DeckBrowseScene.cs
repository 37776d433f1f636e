/*
 * Builds the deck browse scene: a DeckBrowseManager and its UI, reusing the card list, sort
 * dropdown and card status dialog builders of CardListSelectScene. Each component is created under
 * its parent, then handed to the fields of the manager, UI or deck detail with SceneBuilder.Set,
 * and buttons are bound to their handlers as the scene is built. The card list has to exist before
 * its ScrollRect is given to the UI, and the status dialog before its SkillLevelUpDialog is looked
 * up.
 */
namespace Sentai.Host.Scenes
{
	// The deck: its cards and their sort, the sentai emblems (each place's empty slot a button to add a sentai) and the
	// legendia frame of the deck (its button opens the legendia list), the card's status dialog, a sentai's edit dialog.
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
			CardListSelectScene.SortDropdown(ui.transform, ui.ChangeDropdown);
			DeckDetailUi detail = SceneBuilder.Add<DeckDetailUi>("DeckDetail", ui.transform);
			SceneBuilder.Set(ui, "deckDetail", detail);
			// Four sentai places, each with an emblem and an empty-slot button; the two arrays are
			// filled in the same order, so index i names one place in both.
			var emblems = new EmblemModel[4];
			var empties = new UnityEngine.GameObject[emblems.Length];
			for (int i = 0; i < emblems.Length; i++)
			{
				// The lambda needs its own copy, because a for loop's variable is shared by all
				// iterations; capturing i directly would make every emblem call OnClickEmblem(4).
				int index = i;
				emblems[i] = SceneBuilder.Add<EmblemModel>("SentaiEmblem", detail.transform);
				SceneBuilder.OnClick(emblems[i].gameObject.AddComponent<UnityEngine.UI.Button>(), () => detail.OnClickEmblem(index));
				// Every empty-slot button calls the same handler, which is not given the place.
				empties[i] = SceneBuilder.Button(detail.transform, "EmptyEmblemButton", detail.OnClickEmblemEmptyIcon).gameObject;
			}
			SceneBuilder.Set(detail, "emblems", emblems);
			SceneBuilder.Set(detail, "emptyIcons", empties);
			UnityEngine.UI.Button frame = SceneBuilder.Button(detail.transform, "LegendiaFrame", detail.OnClickLegendiaFrame);
			// Three legendia icons are children of the frame's button, handed to the detail in
			// creation order.
			var legendias = new LegendiaIcon[3];
			for (int i = 0; i < legendias.Length; i++)
				legendias[i] = SceneBuilder.Add<LegendiaIcon>("DeckLegendia", frame.transform);
			SceneBuilder.Set(detail, "legendiaIcons", legendias);
			SceneBuilder.Set(ui, "backButton", SceneBuilder.Button(ui.transform, "BackButton", ui.OnClickBack));
			SceneBuilder.Set(ui, "battleStartButton", Common(ui.transform, "BattleStartButton", ui.OnClickBattleStart));
			SceneBuilder.Set(ui, "cancelButton", Common(ui.transform, "CancelButton", ui.OnClickCancel));
			// Both starter buttons call the same handler.
			SceneBuilder.Set(ui, "starterButtonLeft", SceneBuilder.Button(ui.transform, "StarterButtonLeft", ui.OnClickStarterSetting));
			SceneBuilder.Set(ui, "starterButtonRight", SceneBuilder.Button(ui.transform, "StarterButtonRight", ui.OnClickStarterSetting));
			SceneBuilder.Set(ui, "deckButton", Common(ui.transform, "OtherDeckButton", ui.OnClickOtherDeck));
			SceneBuilder.Set(ui, "homeButton", Common(ui.transform, "HomeButton", ui.OnClickHome));
			SceneBuilder.Set(manager, "deckdetailUi", detail);
			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "itemControllerLimited", list);
			SceneBuilder.Set(manager, "cardIconManager", icons);
			CardStatusDialogUi status = CardListSelectScene.CardStatus(root.SsOverlayUiRoot);
			SceneBuilder.Set(manager, "cardStatus", status);
			// Passing true also searches inactive children, so the lookup works whether or not the
			// closed dialog is active.
			SceneBuilder.Set(manager, "skillLevelUpDialog", status.GetComponentInChildren<SkillLevelUpDialog>(true));
			SentaiEditDialog sentaiEdit = SceneBuilder.Dialog<SentaiEditDialog>("SentaiEditDialog", root.SsOverlayUiRoot);
			SceneBuilder.Set(sentaiEdit, "sentaiLogo", SceneBuilder.Add<UnityEngine.UI.Image>("SentaiLogo", sentaiEdit.transform));
			SceneBuilder.Button(sentaiEdit.transform, "SentaiCardButton", sentaiEdit.OnClickSentaiCard);
			SceneBuilder.Button(sentaiEdit.transform, "SentaiRemoveButton", sentaiEdit.OnClickSentaiRemove);
			SceneBuilder.Set(manager, "sentaiEditDialog", sentaiEdit);
		}

		// A button that dims while it can't be pressed.
		static CommonButton Common(UnityEngine.Transform parent, string name, UnityEngine.Events.UnityAction handler)
		{
			UnityEngine.UI.Button button = SceneBuilder.Button(parent, name, handler);
			// CommonButton goes on the button's own object and is given that button.
			CommonButton common = button.gameObject.AddComponent<CommonButton>();
			SceneBuilder.Set(common, "button", button);
			return common;
		}
	}
}
