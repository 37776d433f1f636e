/*
 * Builds the stage select scene. A StageSelectUI under the overlay UI root gets the level buttons,
 * the stage scroll with stage and movie button templates, the command buttons, the chapter window
 * and an inactive sub-text template. The manager receives the same chapter frame the UI holds,
 * plus a boss model built under the game root and the stage detail, reward, movie and deck
 * dialogs. The static helpers each build one part and return the object Build stores, so each must
 * finish before the Set that uses its result.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai.Host.Scenes
{
	// The stage select: the chapters open in the chosen kind of war, the chapter's stages (a stage button and a movie
	// button to copy), the level tabs, the stage detail with its boss, the first-clear reward dialog and the movie dialog.
	public static class StageSelectScene
	{
		public static void Build()
		{
			StageSelectManager manager = SceneBuilder.Add<StageSelectManager>("StageSelectManager");
			SceneRoot root = SceneBuilder.Root("StageSelect", manager);
			StageSelectUI ui = SceneBuilder.Add<StageSelectUI>("StageSelectUi", root.SsOverlayUiRoot);
			Transform t = ui.transform;

			// The three difficulty buttons share the LevelButton parent, so hiding levelButton
			// hides all three.
			GameObject levels = SceneBuilder.Object("LevelButton", t);
			SceneBuilder.Set(ui, "levelButton", levels);
			SceneBuilder.Set(ui, "levelNormalButton", Level(levels.transform, "ButtonNormal", ui));
			SceneBuilder.Set(ui, "levelHardButton", Level(levels.transform, "ButtonHard", ui));
			SceneBuilder.Set(ui, "levelHellButton", Level(levels.transform, "ButtonHell", ui));

			ScrollRect scroll = SceneBuilder.Add<ScrollRect>("StageScroll", t);
			SceneBuilder.Set(ui, "scrollRect", scroll);
			SceneBuilder.Set(ui, "stageButtonArea", SceneBuilder.Object("StageButtonArea", scroll.transform));
			// Both templates sit directly under the UI, not inside StageButtonArea.
			SceneBuilder.Set(ui, "stageButtonPrefab", StageButton(t));
			SceneBuilder.Set(ui, "movieButtonPrefab", MovieButton(t));
			// NoneSelectStage starts inactive.
			SceneBuilder.Set(ui, "noneSelectStageText", SceneBuilder.Add<Text>("NoneSelectStage", t, false));

			// Object names differ from field names for several of these: cardButton is
			// DeckEditButton, shopButton is EventShopButton, missionButton is EventMissionButton.
			SceneBuilder.Set(ui, "backButton", SceneBuilder.Button(t, "StageSelectBackButton", ui.OnClickBack));
			SceneBuilder.Set(ui, "okButton", SceneBuilder.Button(t, "OkButton", ui.OnClickOk));
			SceneBuilder.Set(ui, "cardButton", SceneBuilder.Button(t, "DeckEditButton", ui.OnClickDeckEdit));
			SceneBuilder.Set(ui, "shopButton", SceneBuilder.Button(t, "EventShopButton", ui.OnClickEventShop));
			SceneBuilder.Set(ui, "missionButton", SceneBuilder.Button(t, "EventMissionButton", ui.OnClickEventMission));
			SceneBuilder.Set(ui, "descriptionButton", SceneBuilder.Button(t, "DescriptionButton", ui.OnClickDescription));

			GameObject window = SceneBuilder.Object("StoryTopMainWindow", t);
			SceneBuilder.Set(ui, "storyTopMainWindow", window);
			// image1 holds the banner's GameObject, not its Image component.
			SceneBuilder.Set(ui, "image1", SceneBuilder.Add<Image>("ChapterBanner", window.transform).gameObject);
			SceneBuilder.Set(ui, "stageExplain", SceneBuilder.Object("StageExplain", window.transform));
			SceneBuilder.Set(ui, "stageExplainText", SceneBuilder.Add<Text>("StageExplainText", window.transform));
			SceneBuilder.Set(ui, "closeTime", SceneBuilder.Add<Text>("CloseTime", window.transform));
			// SubText is created inactive with an icon and a description under it; its GameObject
			// is what subTextPrefab stores.
			SubTextData sub = SceneBuilder.Add<SubTextData>("SubText", t, false);
			SceneBuilder.Set(sub, "itemIcon", SceneBuilder.Add<Image>("Icon", sub.transform));
			SceneBuilder.Set(sub, "descriptionText", SceneBuilder.Add<Text>("Description", sub.transform));
			SceneBuilder.Set(ui, "subTextPrefab", sub.gameObject);

			// One ChapterSelectFrame goes into both the UI's and the manager's chapterSelectFrame
			// fields, so both refer to the same object.
			ChapterSelectFrame chapters = Chapters(t);
			SceneBuilder.Set(ui, "chapterSelectFrame", chapters);
			SceneBuilder.Set(manager, "chapterSelectFrame", chapters);
			SceneBuilder.Set(manager, "ui", ui);
			// The manager's window tween is built on StoryTopMainWindow, not on the whole UI.
			SceneBuilder.Set(manager, "windowTweenUi", SceneBuilder.WindowTween(window.transform));

			// The boss model goes under the game root, outside the overlay UI, with BossModelRoot
			// as its child.
			StageDetailBossModel boss = SceneBuilder.Add<StageDetailBossModel>("BossModel", root.GameRoot);
			SceneBuilder.Set(boss, "modelRoot", SceneBuilder.Object("BossModelRoot", boss.transform).transform);
			// baseController holds a single one-second Idle clip. The Animator is added to the
			// boss object itself and stored separately as anim.
			SceneBuilder.Set(boss, "baseController", new RuntimeAnimatorController(new[] { SceneBuilder.Clip("Idle", 1f) }));
			SceneBuilder.Set(boss, "anim", boss.gameObject.AddComponent<Animator>());
			SceneBuilder.Set(manager, "bossModel", boss);
			SceneBuilder.Set(manager, "stageDialogUi", StageDetail(t));
			SceneBuilder.Set(manager, "remunerationUi", Remuneration(t));

			AskPlayMovieDialogUi movie = SceneBuilder.Dialog<AskPlayMovieDialogUi>("AskPlayMovieDialog", t);
			// Neither movie button is stored; they are linked to the dialog only through
			// onClickPlay and onClickCancel.
			SceneBuilder.Button(movie.transform, "PlayMovieButton", movie.onClickPlay);
			SceneBuilder.Button(movie.transform, "PlayMovieCancelButton", movie.onClickCancel);
			SceneBuilder.Set(manager, "askPlayMovieDialogUi", movie);
			SceneBuilder.Set(manager, "addDeckDialog", SceneBuilder.Dialog<AddDeckDialog>("AddDeckDialog", t));
			SceneBuilder.Set(manager, "NonAddDeckDialog", SceneBuilder.Dialog<NonAddDeckDialog>("NonAddDeckDialog", t));
		}

		/// <summary>
		/// The lambda passes the button itself, so OnClickLevel learns which of the three was
		/// pressed. The local is assigned before any click can run, so the closure always sees it.
		/// </summary>
		static Button Level(Transform parent, string name, StageSelectUI ui)
		{
			Button button = SceneBuilder.Add<Button>(name, parent);
			return SceneBuilder.OnClick(button, () => ui.OnClickLevel(button));
		}

		// A stage's button: its name, energy, best clear time, the new and clear marks and its reward button.
		static GameObject StageButton(Transform parent)
		{
			StageButtonData data = SceneBuilder.Add<StageButtonData>("StageButton", parent);
			Transform t = data.transform;
			// The object's own Button is added with no handler and not stored here.
			data.gameObject.AddComponent<Button>();
			SceneBuilder.Set(data, "stageTitleText", SceneBuilder.Add<Text>("StageTitle", t));
			SceneBuilder.Set(data, "Energy", SceneBuilder.Add<Text>("Energy", t));
			SceneBuilder.Set(data, "clearText", SceneBuilder.Add<Text>("ClearText", t));
			SceneBuilder.Set(data, "clearTime", SceneBuilder.Add<Text>("ClearTime", t));
			// The clear and new marks start inactive.
			SceneBuilder.Set(data, "clearIconObject", SceneBuilder.Object("ClearIcon", t, false));
			SceneBuilder.Set(data, "newIconObject", SceneBuilder.Object("NewIcon", t, false));
			SceneBuilder.Set(data, "rewardButton", SceneBuilder.Add<Button>("RewardButton", t));
			return data.gameObject;
		}

		/// <summary>
		/// Like StageButton but lighter: only the title and the two marks, with no energy, clear
		/// texts or reward button.
		/// </summary>
		static GameObject MovieButton(Transform parent)
		{
			MovieButtonData data = SceneBuilder.Add<MovieButtonData>("MovieButton", parent);
			Transform t = data.transform;
			data.gameObject.AddComponent<Button>();
			SceneBuilder.Set(data, "stageTitleText", SceneBuilder.Add<Text>("StageTitle", t));
			SceneBuilder.Set(data, "clearIconObject", SceneBuilder.Object("ClearIcon", t, false));
			SceneBuilder.Set(data, "newIconObject", SceneBuilder.Object("NewIcon", t, false));
			return data.gameObject;
		}

		// The chapter banners: a button to copy per open chapter.
		static ChapterSelectFrame Chapters(Transform parent)
		{
			ChapterSelectFrame frame = SceneBuilder.Add<ChapterSelectFrame>("ChapterSelectFrame", parent);
			ScrollRect scroll = SceneBuilder.Add<ScrollRect>("ChapterScroll", frame.transform);
			SceneBuilder.Set(frame, "scrollRect", scroll);
			SceneBuilder.Set(frame, "chapterArea", SceneBuilder.Object("ChapterArea", scroll.transform).transform);
			// The chapter template sits under the frame beside the scroll, not inside ChapterArea.
			ChapterButtonData chapter = SceneBuilder.Add<ChapterButtonData>("ChapterButton", frame.transform);
			chapter.gameObject.AddComponent<Button>();
			SceneBuilder.Set(chapter, "banner", SceneBuilder.Add<Image>("Banner", chapter.transform).gameObject);
			SceneBuilder.Set(chapter, "closeTime", SceneBuilder.Add<Text>("CloseTime", chapter.transform));
			// chapterObjectPrefab stores the template's GameObject.
			SceneBuilder.Set(frame, "chapterObjectPrefab", chapter.gameObject);
			return frame;
		}

		/// <summary>
		/// Builds the stage detail dialog: title, a ten-star difficulty row, explanation and
		/// special-buff fields, an inactive boss status window, an inactive warning with its
		/// button, close and OK buttons, and its own window tween.
		/// </summary>
		static StageDetailDialogUi StageDetail(Transform parent)
		{
			StageDetailDialogUi dialog = SceneBuilder.Dialog<StageDetailDialogUi>("StageDetailDialog", parent);
			Transform t = dialog.transform;
			SceneBuilder.Set(dialog, "titleText", SceneBuilder.Add<Text>("StageDetailTitle", t));
			GameObject stars = SceneBuilder.Object("DifficultyStar", t);
			// Only the DifficultyStar parent is stored; its ten children are named Star0 to Star9.
			for (int i = 0; i < 10; i++) SceneBuilder.Object("Star" + i, stars.transform);
			SceneBuilder.Set(dialog, "difficultyStar", stars);
			GameObject explain = SceneBuilder.Object("ExplainTextField", t);
			SceneBuilder.Set(dialog, "explainTextField", explain);
			SceneBuilder.Set(dialog, "explainText", SceneBuilder.Add<Text>("ExplainText", explain.transform));
			GameObject buff = SceneBuilder.Object("SpecialBuffTextField", t);
			SceneBuilder.Set(dialog, "specialBuffTextField", buff);
			SceneBuilder.Set(dialog, "specialBuffText", SceneBuilder.Add<Text>("SpecialBuffText", buff.transform));
			// The boss status window starts inactive, and its four texts and power number are its
			// children.
			GameObject boss = SceneBuilder.Object("BossStatusWindow", t, false);
			SceneBuilder.Set(dialog, "bossStatuswindow", boss);
			SceneBuilder.Set(dialog, "bossNameText", SceneBuilder.Add<Text>("BossName", boss.transform));
			SceneBuilder.Set(dialog, "bossLvText", SceneBuilder.Add<Text>("BossLv", boss.transform));
			SceneBuilder.Set(dialog, "bossSSNameText", SceneBuilder.Add<Text>("BossSSName", boss.transform));
			SceneBuilder.Set(dialog, "bossSSEffectText", SceneBuilder.Add<Text>("BossSSEffect", boss.transform));
			// BossPower's numberText is its own Number child.
			NumberSetting power = SceneBuilder.Add<NumberSetting>("BossPower", boss.transform);
			SceneBuilder.Set(power, "numberText", SceneBuilder.Add<Text>("Number", power.transform));
			SceneBuilder.Set(dialog, "bossPower", power);
			GameObject warning = SceneBuilder.Object("BossWarning", t, false);
			// The warning button itself is not stored; the warning object holding it is stored as
			// warningDialog.
			SceneBuilder.Button(warning.transform, "BossWarningButton", dialog.OnClickWarningDialog);
			SceneBuilder.Set(dialog, "warningDialog", warning);
			SceneBuilder.Set(dialog, "closeButton", SceneBuilder.Button(t, "StageDetailCloseButton", dialog.OnClickClose));
			SceneBuilder.Set(dialog, "okConfirmButton", SceneBuilder.Button(t, "StageDetailOkButton", dialog.OnClickConfirm));
			SceneBuilder.Set(dialog, "windowTweenUi", SceneBuilder.WindowTween(t));
			return dialog;
		}

		// The first-clear rewards: up to three, each an icon and its text.
		static StageRemunerationDialogUi Remuneration(Transform parent)
		{
			StageRemunerationDialogUi dialog = SceneBuilder.Dialog<StageRemunerationDialogUi>("StageRemunerationDialog", parent);
			Transform t = dialog.transform;
			// rewards and icons are parallel arrays: icons[i] is the Image object inside
			// FirstRemuneration i.
			var rewards = new GameObject[3];
			var icons = new GameObject[3];
			for (int i = 0; i < rewards.Length; i++)
			{
				rewards[i] = SceneBuilder.Object("FirstRemuneration" + i, t);
				icons[i] = SceneBuilder.Add<Image>("Image", rewards[i].transform).gameObject;
				// Each slot's Text is made but not stored; it exists only as a child named Text.
				SceneBuilder.Add<Text>("Text", rewards[i].transform);
			}
			SceneBuilder.Set(dialog, "FirstRemuneration", rewards);
			SceneBuilder.Set(dialog, "itemList", icons);
			SceneBuilder.Set(dialog, "BossDropText", SceneBuilder.Add<Text>("BossDropText", t));
			SceneBuilder.Set(dialog, "scroll", SceneBuilder.Add<ScrollRect>("RemunerationScroll", t));
			SceneBuilder.Set(dialog, "windowTweenUi", SceneBuilder.WindowTween(t));
			// The close button is wired but not stored.
			SceneBuilder.Button(t, "RemunerationCloseButton", dialog.OnClickClose);
			return dialog;
		}

	}
}
