/*
 * Builds the Gasha scene: the manager and scene root, then the GashaUi with its base controls, the
 * series and lineup parts, the card icons, the draw show, the dialogs and the card status dialog.
 * The lineup's limited item controller and the manager share one CardIconManager. CardLoop and
 * Dialogs are public so another scene can build the same parts against its own root and manager.
 * The other helpers serve Build only.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The gasha: the open gasha's series buttons, banner and lineup, the single and multiple draw buttons
	// (GashaUi.OnClickSingleGasha / OnClickMultipleGasha), the confirm dialog (GashaConfirmDialogUi.OnClickGashaStart),
	// the drawn card's show (GetNewCardLoopUi, skipped and closed by GashaUi.OnClickScreen) and back (GashaUi.OnClickClose);
	// the lineup page (LineupButton, GashaUi.OnClickAdventCard) and the review dialog after a first legend card.
	public static class GashaScene
	{
		public static void Build()
		{
			GashaManager manager = SceneBuilder.Add<GashaManager>("GashaManager");
			SceneRoot root = SceneBuilder.Root("Gasha", manager, manager);
			Transform uiRoot = root.SsOverlayUiRoot;

			GashaUi ui = SceneBuilder.Add<GashaUi>("GashaUi", uiRoot);
			// The ui keeps the manager under the field name Manager. The manager gets the ui back
			// only near the end of Build.
			SceneBuilder.Set(ui, "Manager", manager);
			Transform baseUi = SceneBuilder.Object("BaseUiRoot", ui.transform).transform;
			SceneBuilder.Set(ui, "baseUiRoot", baseUi);
			SceneBuilder.Set(ui, "gashaUiRoot", SceneBuilder.Object("GashaUiRoot", ui.transform, false).transform);
			SceneBuilder.Set(ui, "tapNaviRoot", SceneBuilder.Object("TapNavi", ui.transform, false).transform);
			SceneBuilder.Set(ui, "closeButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("CloseButton", baseUi), ui.OnClickClose));
			SceneBuilder.Set(ui, "cardListButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("CardListButton", baseUi), ui.OnClickCardList));
			SceneBuilder.Set(ui, "descriptionButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("DescriptionButton", baseUi), ui.OnClickDescription));
			// The lineup button is wired but kept in no field.
			SceneBuilder.Button(baseUi, "LineupButton", ui.OnClickAdventCard);
			// The banner's click is on the banner object itself, and its illustration and sale
			// images are its children.
			GameObject banner = SceneBuilder.OnClick(SceneBuilder.Add<Button>("Banner", baseUi), ui.OnClickBanner).gameObject;
			SceneBuilder.Set(ui, "bannerObject", banner);
			SceneBuilder.Set(ui, "bannerIllust", SceneBuilder.Add<Image>("BannerIllust", banner.transform));
			SceneBuilder.Set(ui, "bannerSale", SceneBuilder.Add<Image>("BannerSale", banner.transform));
			GameObject single = SceneBuilder.Object("SingleGasha", baseUi);
			GameObject multiple = SceneBuilder.Object("MultipleGasha", baseUi);
			SceneBuilder.Set(ui, "singleGasha", single);
			SceneBuilder.Set(ui, "multipleGasha", multiple);
			SceneBuilder.Set(ui, "singleGashaButton", PlayButton("SingleGashaButton", single.transform, ui.OnClickSingleGasha));
			SceneBuilder.Set(ui, "multiGashaButton", PlayButton("MultiGashaButton", multiple.transform, ui.OnClickMultipleGasha));
			SceneBuilder.Set(ui, "Attention", SceneBuilder.Add<Text>("Attention", baseUi));

			// the series buttons and the lineup
			Transform prefabs = SceneBuilder.Object("Prefabs", ui.transform, false).transform;
			SceneBuilder.Set(ui, "GashaSeriesButton", SeriesButton(prefabs));
			SceneBuilder.Set(ui, "GashaSeriesField", SceneBuilder.Object("GashaSeriesField", baseUi));
			// GashaLineupCardPrefab holds the lineup object under the base ui, not an object from
			// the Prefabs holder.
			SceneBuilder.Set(ui, "GashaLineupCardPrefab", SceneBuilder.Object("GashaLineup", baseUi));
			ScrollRect lineup = SceneBuilder.Add<ScrollRect>("CardLineup", baseUi);
			// ScrollRect.content takes a RectTransform, so the field object's RectTransform is
			// looked up and set as the scrolled content.
			lineup.content = SceneBuilder.Object("CardLineupField", lineup.transform).GetComponent<RectTransform>();
			SceneBuilder.Set(ui, "CardLineup", lineup);
			// CardLineupField is the same object as the scroll's content.
			SceneBuilder.Set(ui, "CardLineupField", lineup.content.gameObject);
			CardIconManager icons = SceneBuilder.Add<CardIconManager>("CardIconManager", baseUi);
			// The icon prefab lives under Prefabs, and the same Prefabs transform is given as the
			// pool root.
			SceneBuilder.Set(icons, "cardIconPrefab", SceneBuilder.Add<CardData>("CardIcon", prefabs).gameObject);
			SceneBuilder.Set(icons, "poolRoot", prefabs);
			// The limited item controller gets the lineup scroll and the same CardIconManager the
			// manager holds.
			ItemControllerLimited items = SceneBuilder.Add<ItemControllerLimited>("ItemControllerLimited", baseUi);
			SceneBuilder.Set(items, "scrollRect", lineup);
			SceneBuilder.Set(items, "cardIconManager", icons);
			SceneBuilder.Set(ui, "itemControllerLimited", items);
			SceneBuilder.Set(manager, "cardIconManager", icons);

			// the show: a tap anywhere skips or goes on
			SceneBuilder.Set(ui, "screenButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("ScreenButton", ui.transform), ui.OnClickScreen));
			// The result windows sit under the ui. CardLoop puts its result uis under the same
			// transform.
			SceneBuilder.Set(ui, "normalResultWindow", SceneBuilder.Object("NormalResultWindow", ui.transform, false).transform);
			SceneBuilder.Set(ui, "fusionResultWindow", SceneBuilder.Object("FusionResultWindow", ui.transform, false).transform);
			SceneBuilder.Set(ui, "messageWindow", SceneBuilder.Object("MessageWindow", ui.transform, false).transform);
			// The card show itself is parented to GameRoot, outside the overlay ui.
			SceneBuilder.Set(manager, "getNewCardLoopUi", CardLoop(root, ui.transform));
			SceneBuilder.Set(manager, "getCardBackEffecct", SceneBuilder.Object("GetCardBackEffect", root.GameRoot));

			// dialogs
			Dialogs(manager, uiRoot, ui);
			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(ui, "reviewDialog", ReviewDialog(uiRoot));
			// The status dialog carries its own CardModel, apart from the models of the show.
			GashaCardStatusDialogUi status = SceneBuilder.Dialog<GashaCardStatusDialogUi>("GashaCardStatusDialog", uiRoot);
			SceneBuilder.Set(status, "cardModel", SceneBuilder.Add<CardModel>("CardModel", status.transform));
			SceneBuilder.Set(ui, "cardInfoUi", status);
		}

		// The review request after a player's first legend card: consent opens the store's page, refusal closes it.
		static GashaReviewDialogUi ReviewDialog(Transform parent)
		{
			GashaReviewDialogUi review = SceneBuilder.Dialog<GashaReviewDialogUi>("GashaReviewDialog", parent);
			SceneBuilder.Button(review.transform, "ConsentButton", review.OnClickConsent);
			SceneBuilder.Button(review.transform, "RefusalButton", review.OnClickRefusal);
			return review;
		}

		/// <summary>
		/// A draw button whose clicks go to the given handler, with a GashaPlayButtonData added
		/// beside it.
		/// </summary>
		static Button PlayButton(string name, Transform parent, UnityEngine.Events.UnityAction handler)
		{
			Button button = SceneBuilder.OnClick(SceneBuilder.Add<Button>(name, parent), handler);
			button.gameObject.AddComponent<GashaPlayButtonData>();
			return button;
		}

		// One series button: its frame and icon, the count of draws the player can afford, and the new mark.
		static GameObject SeriesButton(Transform parent)
		{
			Button button = SceneBuilder.Add<Button>("GashaSeriesButton", parent);
			// The frame Image sits on the button's own object and the icon on a child. Only the
			// icon is handed to GashaButtonData.
			button.gameObject.AddComponent<Image>();
			Image icon = SceneBuilder.Add<Image>("GashaIcon", button.transform);
			GashaButtonData data = button.gameObject.AddComponent<GashaButtonData>();
			SceneBuilder.Set(data, "GashaImage", icon);
			// The GameObject is returned, and the ui stores it as its series button.
			return button.gameObject;
		}

		// The drawn card's show: the card models, the back's animations and the results of a new card or of one more
		// (the Present scene shows a card present with it too).
		public static GetNewCardLoopUi CardLoop(SceneRoot root, Transform parent)
		{
			// The show goes under root.GameRoot, while both result uis go under parent.
			GetNewCardLoopUi loop = SceneBuilder.Add<GetNewCardLoopUi>("GetNewCardLoopUi", root.GameRoot);
			Transform cardRoot = SceneBuilder.Object("NewCardRoot", loop.transform).transform;
			SceneBuilder.Set(loop, "newCardRoot", cardRoot);
			SceneBuilder.Set(loop, "newCardModel", SceneBuilder.Add<CardModel>("NewCardModel", cardRoot));
			SceneBuilder.Set(loop, "myCardModel", SceneBuilder.Add<CardModel>("MyCardModel", cardRoot));
			// There is one effect per rarity from 0 through Legend, indexed by the rarity's int
			// value. If Legend were 3, there would be four objects, each named CardGetEffect plus
			// that rarity's name, or its number where no name matches. A rarity below 0 or above
			// Legend has no slot.
			var effects = new GameObject[(int)CardModel.Rarity.Legend + 1];
			for (int i = 0; i < effects.Length; i++) effects[i] = SceneBuilder.Object("CardGetEffect" + (CardModel.Rarity)i, loop.transform, false);
			SceneBuilder.Set(loop, "cardGetEffects", effects);
			SceneBuilder.Set(loop, "cardSameEffect", SceneBuilder.Object("CardSameEffect", loop.transform, false));
			SceneBuilder.Set(loop, "getNewCardBackManager", SceneBuilder.Add<GetNewCardBackManager>("GetNewCardBack", loop.transform));
			SceneBuilder.Set(loop, "getCardUi", SceneBuilder.Add<GetCardUi>("GetCardUi", loop.transform));

			// The normal result holds two prefabs inside itself, the charge time and emblem views,
			// both added with false.
			GetCardNormalResultUi normal = SceneBuilder.Add<GetCardNormalResultUi>("NormalResultUi", parent, false);
			SceneBuilder.Set(normal, "chargeTimePrefab", SceneBuilder.Add<SkillViewDataUi>("ChargeTime", normal.transform, false).gameObject);
			SceneBuilder.Set(normal, "emblemPrefab", SceneBuilder.Add<SkillViewDataUi>("Emblem", normal.transform, false).gameObject);
			SceneBuilder.Set(loop, "normalResultUi", normal);
			SceneBuilder.Set(loop, "fusionResultUi", SceneBuilder.Add<GetCardFusionResultUi>("FusionResultUi", parent, false));
			return loop;
		}

		// The draw's confirm dialog and the explanation dialog, which the manager holds (the Present scene's box holds them
		// too, with no gasha screen behind them).
		public static void Dialogs(Component manager, Transform uiRoot, GashaUi ui)
		{
			GashaConfirmDialogUi confirm = SceneBuilder.Dialog<GashaConfirmDialogUi>("GashaConfirmDialog", uiRoot);
			SceneBuilder.Set(confirm, "ui", ui);
			// The confirm dialog is given ui, and only its run button is stored. The cancel button
			// is wired but not kept.
			SceneBuilder.Set(confirm, "runGashaButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("RunGashaButton", confirm.transform), confirm.OnClickGashaStart));
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("CancelButton", confirm.transform), confirm.OnClickCloseDialog);
			SceneBuilder.Set(manager, "dialogUi", confirm);
			// The explanation dialog is added as a plain part, not through SceneBuilder.Dialog.
			SceneBuilder.Set(manager, "expUi", SceneBuilder.Add<GashaExplanationDialogUi>("GashaExplanationDialog", uiRoot, false));
		}
	}
}
