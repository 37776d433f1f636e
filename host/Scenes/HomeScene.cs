/*
 * Builds the Home scene: the manager and scene root, then the HomeUi's header with its currency
 * texts and counters, the two side menus with their count badges, and the deck button. It goes on
 * with the card area and model roots, the banner pair, the item info popup, five login bonus
 * dialogs, the information dialog and the option menu. Small helpers make the repeated parts, and
 * InformationUi is public so another scene can reuse it. The manager receives the ui, the
 * information dialog and the option menu. The root lists the ui's GameObject for its pre-load
 * setting.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai.Host.Scenes
{
	// Home: the header, the side menus and the deck button sliding in, the deck's cards and models, the banner,
	// the login bonus dialogs, the information dialog it opens first and the option menu.
	public static class HomeScene
	{
		public static void Build()
		{
			HomeManager manager = SceneBuilder.Add<HomeManager>("HomeManager");
			SceneRoot root = SceneBuilder.Root("Home", manager);
			HomeUi ui = SceneBuilder.Add<HomeUi>("HomeUi", root.SsOverlayUiRoot);
			Transform t = ui.transform;

			// Parameter, LeftMenu and RightMenu are Slide parts, each with its own disabled
			// anchored-position tween.
			GameObject parameter = Slide("Parameter", t);
			SceneBuilder.Set(ui, "parameterObject", parameter);
			SceneBuilder.Set(ui, "userNameText", SceneBuilder.Add<Text>("UserName", parameter.transform));
			SceneBuilder.Set(ui, "vGemText", SceneBuilder.Add<Text>("VGem", parameter.transform));
			SceneBuilder.Set(ui, "manaText", SceneBuilder.Add<Text>("Mana", parameter.transform));
			SceneBuilder.Set(ui, "energyText", SceneBuilder.Add<Text>("VEnergy", parameter.transform));
			SceneBuilder.Set(ui, "maxEnergyText", SceneBuilder.Add<Text>("VEnergyMax", parameter.transform));
			// Among the header texts, only the recovery time is added with false.
			SceneBuilder.Set(ui, "recoverTime", SceneBuilder.Add<Text>("RecoverTime", parameter.transform, false));
			SceneBuilder.Button(parameter.transform, "VEnergyButton", ui.OnClickVEnergy);
			SceneBuilder.Button(parameter.transform, "VGemButton", ui.OnClickVGem);
			SceneBuilder.Button(parameter.transform, "ManaButton", ui.OnClickVMana);
			// The field name curdCount is used as it stands. All three counters are NumberSetting
			// parts with a child Number text.
			SceneBuilder.Set(ui, "curdCount", Number("CardCount", parameter.transform));
			SceneBuilder.Set(ui, "legendiaCount", Number("LegendiaCount", parameter.transform));
			SceneBuilder.Set(ui, "heroPower", Number("HeroPower", parameter.transform));

			GameObject left = Slide("LeftMenu", t);
			SceneBuilder.Set(ui, "leftMenuObject", left);
			SceneBuilder.Set(ui, "boxButton", SceneBuilder.Button(left.transform, "BoxButton", ui.OnClickBox));
			SceneBuilder.Set(ui, "missionButton", SceneBuilder.Button(left.transform, "MissionButton", ui.OnClickMission));
			SceneBuilder.Set(ui, "friendButton", SceneBuilder.Button(left.transform, "FriendButton", ui.OnClickFriend));
			SceneBuilder.Set(ui, "infomationButton", SceneBuilder.Button(left.transform, "InformationButton", ui.OnClickInfomation));
			SceneBuilder.Set(ui, "recordButton", SceneBuilder.Button(left.transform, "RecordButton", ui.OnClickRecord));
			// The option button is wired but not stored; its menu is built at the end by
			// OptionMenu.
			SceneBuilder.Button(left.transform, "OptionButton", ui.OnClickOption);
			// The badges are children of the HomeUi itself, not of the menus, so a menu's tween
			// does not move them.
			SceneBuilder.Set(ui, "ReceivablePresentCount", Badge("ReceivablePresentCount", t));
			SceneBuilder.Set(ui, "ReceivableMissionCount", Badge("ReceivableMissionCount", t));
			SceneBuilder.Set(ui, "FriendRequestCount", Badge("FriendRequestCount", t));

			GameObject right = Slide("RightMenu", t);
			SceneBuilder.Set(ui, "rightMenuObject", right);
			SceneBuilder.Set(ui, "warsButton", SceneBuilder.Button(right.transform, "WarsButton", ui.OnClickWars));
			SceneBuilder.Set(ui, "gashaButton", SceneBuilder.Button(right.transform, "GashaButton", ui.OnClickGasha));
			SceneBuilder.Set(ui, "shopButton", SceneBuilder.Button(right.transform, "ShopButton", ui.OnClickShop));
			SceneBuilder.Set(ui, "quizButton", SceneBuilder.Button(right.transform, "QuizButton", ui.OnClickQuiz));
			SceneBuilder.Button(right.transform, "MyCollectionButton", ui.OnMyCollection);
			SceneBuilder.Set(ui, "ChallengeQuizCount", Badge("ChallengeQuizCount", t));
			// The login mission shortage carries a count text, and the enough object sits beside
			// it under the right menu.
			GameObject shortage = SceneBuilder.Object("LoginMissionShortage", right.transform);
			SceneBuilder.Set(ui, "shortage", shortage);
			SceneBuilder.Set(ui, "bonusCount", SceneBuilder.Add<Text>("Count", shortage.transform));
			SceneBuilder.Set(ui, "enough", SceneBuilder.Object("LoginMissionEnough", right.transform, false));

			// The deck button gets its own disabled anchored-position tween, like the slide parts
			// but added here.
			Button deck = SceneBuilder.Button(t, "DeckButton", ui.OnClickStrengthening);
			deck.gameObject.AddComponent<uTweenAnchoredPosition>().enabled = false;
			SceneBuilder.Set(ui, "deckButton", deck);
			SceneBuilder.Set(ui, "cardArea", SceneBuilder.Add<LayoutGroup>("CardArea", t));
			// Unlike the card area, the card prefab sits directly under the ui, added with false,
			// with its CardModel as a child.
			CardData card = SceneBuilder.Add<CardData>("CardPrefab", t, false);
			SceneBuilder.Set(card, "cardModel", SceneBuilder.Add<CardModel>("CardModel", card.transform));
			SceneBuilder.Set(ui, "cardPrefab", card);
			// ModelRoot and BackgroundRoot are under GameRoot, outside the overlay ui. ModelRoot
			// also gets a disabled position tween.
			GameObject model = SceneBuilder.Object("ModelRoot", root.GameRoot);
			model.AddComponent<uTweenPosition>().enabled = false;
			SceneBuilder.Set(ui, "modelRoot", model.transform);
			SceneBuilder.Set(ui, "backgroundRoot", SceneBuilder.Object("BackgroundRoot", root.GameRoot).transform);
			SceneBuilder.Set(ui, "homeController", new RuntimeAnimatorController(new[] { SceneBuilder.Clip("Idle", 1f) }));
			// The speech bubble is a uTweenScale part from SceneBuilder.Tween, with its text as a
			// child.
			uTweenScale serif = SceneBuilder.Tween<uTweenScale>("Serif", t, 0.2f);
			SceneBuilder.Set(ui, "Serif", serif);
			SceneBuilder.Set(ui, "SerifText", SceneBuilder.Add<Text>("SerifText", serif.transform));

			GameObject banner = SceneBuilder.Object("Banner", t, false);
			SceneBuilder.Set(ui, "banner", banner);
			// Each image gets two tweens from its pairs. Image 1 goes from 0 to -292, then from
			// -292 back to 0. Image 2 goes from 292 to 0, then from 0 to 292. So as one leaves to
			// the left, the other comes in from the right.
			SceneBuilder.Set(ui, "bannerImage1", BannerImage("BannerImage1", banner.transform, 0f, -292f, -292f, 0f));
			SceneBuilder.Set(ui, "bannerImage2", BannerImage("BannerImage2", banner.transform, 292f, 0f, 0f, 292f));
			SceneBuilder.Button(banner.transform, "BannerButton", ui.OnClickBanner);
			// The left and right buttons are children of the ui, not the banner, and are stored;
			// the banner's own button is not.
			SceneBuilder.Set(ui, "bannerButtonLeft", SceneBuilder.Button(t, "BannerLeftButton", ui.OnClickBannerLeft));
			SceneBuilder.Set(ui, "bannerButtonRight", SceneBuilder.Button(t, "BannerRightButton", ui.OnClickBannerRight));

			ItemInfoUi itemInfo = SceneBuilder.Add<ItemInfoUi>("ItemInfo", t);
			// The item info starts at zero scale, so it cannot be seen until its scale tween,
			// disabled here, grows it. Its close button calls the ui's OnClickRemove.
			itemInfo.transform.localScale = Vector3.zero;
			itemInfo.gameObject.AddComponent<uTweenScale>().enabled = false;
			SceneBuilder.Button(itemInfo.transform, "ItemInfoCloseButton", ui.OnClickRemove);
			SceneBuilder.Set(ui, "iteminfo", itemInfo);

			// Four dialogs are LoginBonusUi. The awake one is AwakeLoginBonusUi, and it gets the
			// remaining text and close button only if it is or derives from LoginBonusUi.
			SceneBuilder.Set(ui, "special", LoginBonus<LoginBonusUi>("SpecialLoginBonus", t));
			SceneBuilder.Set(ui, "beginner", LoginBonus<LoginBonusUi>("BeginnerLoginBonus", t));
			SceneBuilder.Set(ui, "comeback", LoginBonus<LoginBonusUi>("ComebackLoginBonus", t));
			SceneBuilder.Set(ui, "awake", LoginBonus<AwakeLoginBonusUi>("AwakeLoginBonus", t));
			SceneBuilder.Set(ui, "monthly", LoginBonus<LoginBonusUi>("MonthlyLoginBonus", t));

			// The information dialog is a plain BaseDialogUi holding an InformationUi that starts
			// inactive. The ui and the manager both store the same dialog.
			BaseDialogUi informationDialog = SceneBuilder.Dialog<BaseDialogUi>("InformationDialog", t);
			InformationUi information = InformationUi(informationDialog.transform);
			information.gameObject.SetActive(false);
			SceneBuilder.Set(ui, "informationUi", information);
			SceneBuilder.Set(ui, "informationDialog", informationDialog);
			SceneBuilder.Set(manager, "informationDialog", informationDialog);
			SceneBuilder.Set(ui, "openFilter", SceneBuilder.Object("OpenFilter", t));

			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "optionMenu", OptionMenu(t));
			// The root's pre-load list holds only the ui's GameObject.
			SceneBuilder.Set(root, "preLoadAssetSettingEventObjects", new[] { ui.gameObject });
		}

		// The information list as the Home and Information scenes hold it: a tab and a window per tab, a web view.
		public static InformationUi InformationUi(Transform parent)
		{
			InformationUi info = SceneBuilder.Add<InformationUi>("InformationUi", parent);
			// The type is written in full because, in an expression inside this class, the bare
			// name InformationUi finds this method.
			int tabs = (int)Sentai.InformationUi.Tabs.Max;
			var tabObjects = new GameObject[tabs];
			var windows = new GameObject[tabs];
			for (int i = 0; i < tabs; i++)
			{
				// tab copies i for the lambda. A for loop's variable is shared across iterations,
				// so capturing i directly would make every tab call OnClickTab with the final
				// value, Tabs.Max.
				int tab = i;
				tabObjects[i] = SceneBuilder.Button(info.transform, "Tab" + i, () => info.OnClickTab(tab)).gameObject;
				// Each label shows its tab's enum name, and each tab has a WindowBG with the same
				// index.
				SceneBuilder.Add<Text>("Label", tabObjects[i].transform).text = ((Sentai.InformationUi.Tabs)i).ToString();
				windows[i] = SceneBuilder.Object("WindowBG" + i, info.transform);
			}
			SceneBuilder.Set(info, "tabObject", tabObjects);
			SceneBuilder.Set(info, "windowBG", windows);
			// Items are listed under InformationArea inside the scroll view. The prefab's click
			// goes to its own InformationData.OnClick.
			ScrollRect scroll = SceneBuilder.Add<ScrollRect>("ScrollView", info.transform);
			SceneBuilder.Set(info, "scrollRect", scroll);
			SceneBuilder.Set(info, "informationArea", SceneBuilder.Object("InformationArea", scroll.transform));
			InformationData item = SceneBuilder.Add<InformationData>("InformationPrefab", info.transform);
			SceneBuilder.Set(item, "titleText", SceneBuilder.Add<Text>("Title", item.transform));
			SceneBuilder.OnClick(item.gameObject.AddComponent<Button>(), item.OnClick);
			SceneBuilder.Set(info, "informationPrefab", item.gameObject);
			// A second InformationData, added with false, serves as the detail view that holds the
			// main text.
			InformationData detail = SceneBuilder.Add<InformationData>("InformationDetail", info.transform, false);
			SceneBuilder.Set(info, "informationDetailData", detail);
			SceneBuilder.Set(info, "informationMainText", SceneBuilder.Add<Text>("InformationMainText", detail.transform));
			SceneBuilder.Set(info, "nonePossessionText", SceneBuilder.Object("NoneInformation", info.transform, false));
			InformationWebView webView = SceneBuilder.Add<InformationWebView>("InformationWebView", info.transform);
			// The web view's GameObject also carries a WebViewObject.
			webView.gameObject.AddComponent<WebViewObject>();
			SceneBuilder.Set(info, "informationWebView", webView);
			SceneBuilder.Set(info, "closeButton", SceneBuilder.Button(info.transform, "InformationCloseButton", info.OnClickClose));
			return info;
		}

		// A part that slides in when Home opens (HomeUi.ObjectAnimation).
		static GameObject Slide(string name, Transform parent)
		{
			GameObject part = SceneBuilder.Object(name, parent);
			part.AddComponent<uTweenAnchoredPosition>().enabled = false;
			return part;
		}

		/// <summary>
		/// A counter: a NumberSetting with its Number text as a child.
		/// </summary>
		static NumberSetting Number(string name, Transform parent)
		{
			NumberSetting number = SceneBuilder.Add<NumberSetting>(name, parent);
			SceneBuilder.Set(number, "numberText", SceneBuilder.Add<Text>("Number", number.transform));
			return number;
		}

		// A count shown on a menu button.
		static GameObject Badge(string name, Transform parent)
		{
			GameObject badge = SceneBuilder.Object(name, parent, false);
			SceneBuilder.Add<Text>("Count", badge.transform);
			return badge;
		}

		// A banner image and its slides, to the left then to the right (HomeUi.BannerDir): x from and to of each.
		static Image BannerImage(string name, Transform parent, params float[] xs)
		{
			Image image = SceneBuilder.Add<Image>(name, parent);
			// xs is read in pairs, one tween per pair. Four values make two tweens, from xs[0] to
			// xs[1] and from xs[2] to xs[3]. An odd count sends xs[i + 1] past the end, which
			// throws IndexOutOfRangeException.
			for (int i = 0; i < xs.Length; i += 2)
			{
				uTweenPosition slide = image.gameObject.AddComponent<uTweenPosition>();
				slide.from = new Vector3(xs[i], 0, 0);
				slide.to = new Vector3(xs[i + 1], 0, 0);
				// Every slide lasts 0.5 and starts disabled, and y and z stay 0.
				slide.duration = 0.5f;
				slide.enabled = false;
			}
			return image;
		}

		// A login bonus dialog: a day's box to copy into the bonus area, its stamp pressed when the dialog opens.
		static T LoginBonus<T>(string name, Transform parent) where T : BaseDialogUi
		{
			T dialog = SceneBuilder.Dialog<T>(name, parent);
			// The day box is the dialog's prefab: day and quantity texts, a clear stamp scale
			// tween of 0.3 and a today frame.
			LoginBonusData day = SceneBuilder.Add<LoginBonusData>("LoginBonusDay", dialog.transform, false);
			SceneBuilder.Set(day, "dayText", SceneBuilder.Add<Text>("Day", day.transform));
			SceneBuilder.Set(day, "quantityText", SceneBuilder.Add<Text>("Quantity", day.transform));
			SceneBuilder.Set(day, "clearStamp", SceneBuilder.Tween<uTweenScale>("ClearStamp", day.transform, 0.3f).gameObject);
			SceneBuilder.Set(day, "todayFrame", SceneBuilder.Object("TodayFrame", day.transform));
			SceneBuilder.Set(dialog, "loginBonusPrefab", day.gameObject);
			SceneBuilder.Set(dialog, "title", SceneBuilder.Add<Text>("Title", dialog.transform));
			SceneBuilder.Set(dialog, "bonusArea", SceneBuilder.Object("BonusArea", dialog.transform));
			// The remaining text and the close button are added only when the dialog is a
			// LoginBonusUi; other BaseDialogUi types get neither.
			if (dialog is LoginBonusUi bonus)
			{
				SceneBuilder.Set(dialog, "remainingText", SceneBuilder.Add<Text>("Remaining", dialog.transform));
				SceneBuilder.Button(dialog.transform, "LoginBonusCloseButton", bonus.onClickClose);
			}
			return dialog;
		}

		// The option menu and the settings dialogs it opens over itself.
		static OptionMenu OptionMenu(Transform parent)
		{
			// Every settings button sits on the menu, and each sub-dialog is a child of the menu's
			// transform.
			OptionMenu menu = SceneBuilder.Dialog<OptionMenu>("OptionMenu", parent);
			Transform m = menu.transform;
			SceneBuilder.Button(m, "TosButton", menu.OnClickTos);
			SceneBuilder.Button(m, "SettlementButton", menu.OnClickSettlement);
			SceneBuilder.Button(m, "TransactionButton", menu.OnClickTransaction);
			SceneBuilder.Button(m, "ReferenceButton", menu.OnClickReference);
			SceneBuilder.Button(m, "CopyrightButton", menu.OnClickCopyright);
			SceneBuilder.Button(m, "TitleButton", menu.OnClickTitle);
			SceneBuilder.Button(m, "TakeoverButton", menu.OnClickTakeover);
			SceneBuilder.Button(m, "HelpButton", menu.OnClickHelp);
			SceneBuilder.Button(m, "ImageQualityButton", menu.OnClickImageQuality);
			SceneBuilder.Button(m, "SoundSettingButton", menu.OnClickSoundSetting);
			SceneBuilder.Button(m, "PushButton", menu.OnClickPush);
			SceneBuilder.Button(m, "OptionCloseButton", menu.OnClickClose);

			ImageQualityDialog quality = SceneBuilder.Dialog<ImageQualityDialog>("ImageQualityDialog", m);
			var qualities = new System.Collections.Generic.List<Button>();
			// There is one button per ImageQuality value, in the order Enum.GetValues gives, which
			// is by value. The stored list keeps that order. The foreach variable q is fresh on
			// each pass, so each lambda passes its own value.
			foreach (OptionManager.ImageQuality q in System.Enum.GetValues(typeof(OptionManager.ImageQuality)))
				qualities.Add(SceneBuilder.Button(quality.transform, "ImageQuality" + q, () => quality.OnClickButton((int)q)));
			SceneBuilder.Set(quality, "buttons", qualities);
			SceneBuilder.Button(quality.transform, "ImageQualityCloseButton", quality.OnClickClose);
			SceneBuilder.Set(menu, "imageQualityDialog", quality);

			SoundSettingDialog sound = SceneBuilder.Dialog<SoundSettingDialog>("SoundSettingDialog", m);
			Slider bgm = SceneBuilder.Add<Slider>("BgmSlider", sound.transform);
			// The sliders use AddListener, a run-time listener, unlike the persistent listener
			// given to FriendScene's dropdown.
			bgm.onValueChanged.AddListener(sound.OnValueChangedBGM);
			Slider se = SceneBuilder.Add<Slider>("SeSlider", sound.transform);
			se.onValueChanged.AddListener(sound.OnValueChangedSE);
			SceneBuilder.Set(sound, "bgmSlider", bgm);
			SceneBuilder.Set(sound, "seSlider", se);
			SceneBuilder.Button(sound.transform, "SoundSettingCloseButton", sound.OnClickClose);
			SceneBuilder.Set(menu, "soundSettingDialog", sound);

			PushDialog push = SceneBuilder.Dialog<PushDialog>("PushDialog", m);
			// The push dialog's buttonsOn and buttonsOff fields each take one Button.
			SceneBuilder.Set(push, "buttonsOn", SceneBuilder.Button(push.transform, "PushOnButton", push.OnClickButtonON));
			SceneBuilder.Set(push, "buttonsOff", SceneBuilder.Button(push.transform, "PushOffButton", push.OnClickButtonOFF));
			SceneBuilder.Button(push.transform, "PushCloseButton", push.OnClickClose);
			SceneBuilder.Set(menu, "pushDialog", push);

			HelpDialog help = SceneBuilder.Dialog<HelpDialog>("HelpDialog", m);
			// The help dialog gets a HelpButton object as its button prefab.
			SceneBuilder.Set(help, "buttonPrefab", SceneBuilder.Object("HelpButton", help.transform));
			SceneBuilder.Set(menu, "helpDialog", help);
			// The gem and take over dialogs are plain BaseDialogUi with no parts of their own.
			SceneBuilder.Set(menu, "gemDialog", SceneBuilder.Dialog<BaseDialogUi>("GemDialog", m));
			SceneBuilder.Set(menu, "takeOverDialog", SceneBuilder.Dialog<BaseDialogUi>("TakeOverDialog", m));
			return menu;
		}
	}
}
