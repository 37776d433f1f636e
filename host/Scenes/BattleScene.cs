using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai.Host.Scenes
{
	// A stage's battle: the sequences, the field's units and cards, the hand, the gadget and the battle UI.
	public static class BattleScene
	{
		public static void Build()
		{
			SequenceManager sequence = SceneBuilder.Add<SequenceManager>("SequenceManager");
			BattleManager battle = SceneBuilder.Add<BattleManager>("BattleManager");
			// The combo manager wakes with the scene, so a battle starts out of the sentai change a given-up one was left in.
			SceneBuilder.Add<BattleComboManager>("BattleComboManager");
			SceneRoot root = SceneBuilder.Root("Battle", sequence, battle, sequence);
			BattleUiControl ui = SceneBuilder.Add<BattleUiControl>("BattleUiControl", root.SsOverlayUiRoot);
			SceneBuilder.Set(battle, "uiControl", ui);
			// The deal count stays off: its wait would hold the hand before the battle, where the first sentai is chosen.
			SceneBuilder.Set(battle, "enableDealCardCountSystem", false);
			CameraControl camera = SceneBuilder.Add<CameraControl>("CameraControl", root.GameRoot);
			Camera main = SceneBuilder.Add<Camera>("MainCamera", camera.transform);
			SceneBuilder.Set(camera, "mainCamera", main);
			SceneBuilder.Set(camera, "_postEffect", main.gameObject.AddComponent<PostEffectManager>());
			// The camera rig's animator plays one of the dungeon's camera clips in its state "Camera" (a party battle's camera).
			Animator rig = camera.gameObject.AddComponent<Animator>();
			rig.runtimeAnimatorController = new RuntimeAnimatorController(new[] { SceneBuilder.Clip("Camera", 6f) });
			SceneBuilder.Set(camera, "cameraAnimator", rig);
			SceneBuilder.Set(camera, "defaultCameraAnimations", new System.Collections.Generic.List<AnimationClip> { SceneBuilder.Clip("CameraFront", 6f), SceneBuilder.Clip("CameraSide", 6f), SceneBuilder.Clip("CameraBack", 6f) });
			SceneBuilder.Set(battle, "cameraControl", camera);
			Gadget(ui.transform);
			Hands(ui.transform);
			SentaiChange(ui.transform);
			SceneBuilder.Set(ui, "_pinchModeUi", PinchMode(ui.transform));
			SceneBuilder.Set(ui, "_sentaiComboUi", SentaiCombo(ui.transform));
			SceneBuilder.Set(ui, "_comboButton", Combo(ui));
			SceneBuilder.Set(ui, "medalAnimator", MedalAnimator(ui));
			SceneBuilder.Set(ui, "_skillSelectUi", SkillSelect(ui.transform));
			SceneBuilder.Set(ui, "_cardSelectUi", SceneBuilder.Add<CardSelectUi>("CardSelectUi", ui.transform, false));
			SceneBuilder.Set(ui, "_handsSelectUi", SceneBuilder.Add<HandsSelectUi>("HandsSelectUi", ui.transform, false));
			SceneBuilder.Set(ui, "_skillTextUi", SkillText(ui.transform));
			SceneBuilder.Set(ui, "_eventMessageUi", SceneBuilder.Add<EventMessageUi>("EventMessageUi", ui.transform, false));
			LegendMemoryUi legendMemory = SceneBuilder.Add<LegendMemoryUi>("LegendMemoryUi", ui.transform, false);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("LegendMemoryCloseButton", legendMemory.transform), legendMemory.OnClickClose);
			SceneBuilder.Set(ui, "_legendMemoryUi", legendMemory);
			SceneBuilder.Set(ui, "deckAutoOnButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("DeckAutoOnButton", ui.transform), ui.OnDeckAutoButton));
			SceneBuilder.Set(ui, "deckAutoOffButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("DeckAutoOffButton", ui.transform), ui.OnDeckAutoButton));
			SceneBuilder.Set(ui, "autoSpeedUpButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("AutoSpeedUpButton", ui.transform), ui.OnDeckAutoSpeedUpButton));
			SceneBuilder.Set(ui, "autoSpeedDownButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("AutoSpeedDownButton", ui.transform), ui.OnDeckAutoSpeedDownButton));
			GameObject autoImage = SceneBuilder.Object("DeckAutoImage", ui.transform);
			SceneBuilder.Tween<uTweenAlpha>("Blink", autoImage.transform, 0.5f);
			SceneBuilder.Set(ui, "deckAutoImage", autoImage);
			SceneBuilder.Set(ui, "_orbDetailListUi", OrbDetailList(ui.transform));
			SceneBuilder.Set(ui, "deckLegendiaDetailButton", LegendiaDetailButton(ui));
			SceneBuilder.Set(ui, "animationSkipButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("AnimationSkipButton", ui.transform, false), ui.OnAnimationSkipButton));
			SceneBuilder.Set(ui, "_rewardUi", Reward(ui.transform));
			SceneBuilder.Set(ui, "_retryUi", Retry(ui.transform));
			SceneBuilder.Set(ui, "_gameOverUi", GameOver(ui.transform));
			Pause(ui);
		}

		// The game over's band, its light and the time-up band, each played by its tween; then retry and back.
		static GameOverUi GameOver(Transform parent)
		{
			GameOverUi over = SceneBuilder.Add<GameOverUi>("GameOverUi", parent, false);
			over.gameObject.AddComponent<Image>();
			Part<Image, uTweenScale>(over, "gameOver").gameObject.SetActive(false);
			Part<Image, uTweenAlpha>(over, "light").gameObject.SetActive(false);
			Part<Image, uTweenScale>(over, "timeUp").gameObject.SetActive(false);
			GameObject buttons = SceneBuilder.Object("GameOverButtons", over.transform, false);
			SceneBuilder.Button(buttons.transform, "GameOverRetryButton", over.OnClickRetry);
			SceneBuilder.Button(buttons.transform, "GameOverBackButton", over.OnClickBack);
			SceneBuilder.Set(over, "buttons", buttons);
			return over;
		}

		// The menu's pause screen: resume, or retire through its dialog.
		static void Pause(BattleUiControl ui)
		{
			RectTransform menu = SceneBuilder.Object("MenuRoot", ui.transform).GetComponent<RectTransform>();
			SceneBuilder.Set(ui, "pauseButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("PauseButton", menu), ui.OnPauseButton));
			SceneBuilder.Set(ui, "menuRoot", menu);
			GameObject pause = SceneBuilder.Add<Image>("PauseScreen", ui.transform, false).gameObject;
			SceneBuilder.Set(ui, "pauseScreen", pause.GetComponent<Image>());
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("PauseResumeButton", pause.transform), ui.OnPauseResumeButton);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("PauseRetireButton", pause.transform), ui.OnPauseReturnTitleButton);
			RetireDialog retire = SceneBuilder.Dialog<RetireDialog>("RetireDialog", ui.transform);
			SceneBuilder.Set(retire, "uiControll", ui);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("RetireButton", retire.transform), retire.onClickRetire);
			SceneBuilder.Set(ui, "retireDialog", retire);
		}

		// A party battle's choice of the acting unit's four skills: each button selects as it is pressed, its
		// description shown while held.
		static SkillSelectUi SkillSelect(Transform parent)
		{
			SkillSelectUi select = SceneBuilder.Add<SkillSelectUi>("SkillSelectUi", parent, false);
			var skills = new CardSkillDescriptionUi[4];
			for (int i = 0; i < skills.Length; i++)
			{
				int index = i;
				skills[i] = SceneBuilder.Add<CardSkillDescriptionUi>("BattleSkillButton" + i, select.transform);
				skills[i].gameObject.AddComponent<Image>();
				SceneBuilder.Set(skills[i], "button", skills[i].gameObject.AddComponent<Button>());
				var trigger = skills[i].gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
				foreach (var id in new[] { UnityEngine.EventSystems.EventTriggerType.PointerDown, UnityEngine.EventSystems.EventTriggerType.PointerUp, UnityEngine.EventSystems.EventTriggerType.PointerExit })
				{
					var entry = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = id };
					entry.callback.AddListener(e => { if (id == UnityEngine.EventSystems.EventTriggerType.PointerDown) select.OnButtonDown(index); else if (id == UnityEngine.EventSystems.EventTriggerType.PointerUp) select.OnButtonUp(index); else select.OnButtonExit(index); });
					trigger.triggers.Add(entry);
				}
				foreach (string text in new[] { "nameText", "descriptionText", "chargeTimeText" }) SceneBuilder.Set(skills[i], text, SceneBuilder.Add<Text>(text, skills[i].transform));
				SceneBuilder.Set(skills[i], "selectFrame", SceneBuilder.Object("SelectFrame", skills[i].transform, false));
				SceneBuilder.Set(skills[i], "disableCover", SceneBuilder.Object("DisableCover", skills[i].transform, false));
			}
			SceneBuilder.Set(select, "battleSkillNameUi", skills);
			GameObject description = SceneBuilder.Object("SkillDescription", select.transform, false);
			description.AddComponent<CanvasGroup>();
			description.AddComponent<uTweenAlpha>().enabled = false;
			SceneBuilder.Set(select, "battleSkillDescriptionUi", description);
			SceneBuilder.Set(select, "discriptionTime", 0.5f);
			return select;
		}

		// The deck's legendia list, closed until the detail button is held: a line of name and effect for each legendia.
		static OrbDetailListUi OrbDetailList(Transform parent)
		{
			OrbDetailListUi list = SceneBuilder.Add<OrbDetailListUi>("OrbDetailListUi", parent, false);
			SceneBuilder.Set(list, "listRoot", SceneBuilder.Object("OrbDetailList", list.transform).transform);
			SceneBuilder.Set(list, "itemPrefab", SceneBuilder.Add<Text>("OrbDetailItem", list.transform, false));
			return list;
		}

		// The legendia detail button of a deck battle (shown by the battle): held down it opens the legendia list, let go it closes it.
		static Button LegendiaDetailButton(BattleUiControl ui)
		{
			Button button = SceneBuilder.Add<Button>("DeckLegendiaDetailButton", ui.transform, false);
			var trigger = button.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
			var down = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown };
			var up = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp };
			UnityEditor.Events.UnityEventTools.AddVoidPersistentListener(down.callback, ui.DownLegendiaDetailButton);
			UnityEditor.Events.UnityEventTools.AddVoidPersistentListener(up.callback, ui.UpLegendiaDetailButton);
			trigger.triggers.Add(down);
			trigger.triggers.Add(up);
			return button;
		}

		// The victory band and the reward window, closed by its button.
		static RewardUi Reward(Transform parent)
		{
			RewardUi reward = SceneBuilder.Add<RewardUi>("RewardUi", parent, false);
			GameObject band = SceneBuilder.Object("VictoryBand", reward.transform, false);
			Animator anim = band.AddComponent<Animator>();
			anim.runtimeAnimatorController = new RuntimeAnimatorController(new[] { SceneBuilder.Clip(reward.VictoryStateName, 1f) });
			SceneBuilder.Set(reward, "victoryBand", band);
			SceneBuilder.Set(reward, "victoryAnimator", anim);
			SceneBuilder.Set(reward, "flashImage", SceneBuilder.Add<Image>("Flash", reward.transform, false));
			GameObject window = SceneBuilder.Object("RewardWindow", reward.transform, false);
			SceneBuilder.Set(reward, "rewardWindow", window);
			SceneBuilder.Set(reward, "titleText", SceneBuilder.Add<Text>("TitleText", window.transform));
			SceneBuilder.Set(reward, "clearTimeText", SceneBuilder.Add<Text>("ClearTimeText", window.transform));
			SceneBuilder.Set(reward, "rewardRoot", SceneBuilder.Object("Rewards", window.transform).transform);
			Image icon = SceneBuilder.Add<Image>("RewardIcon", window.transform, false);
			SceneBuilder.Add<Text>("Quantity", icon.transform);
			SceneBuilder.Set(reward, "rewardPrefab", icon);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("RewardCloseButton", window.transform), reward.OnClickClose);
			return reward;
		}

		// The retry dialog after a stage: next stage, retry, return.
		static RetryUi Retry(Transform parent)
		{
			RetryUi retry = SceneBuilder.Dialog<RetryUi>("RetryUi", parent);
			SceneBuilder.Set(retry, "DialogTitle", SceneBuilder.Add<Text>("DialogTitle", retry.transform));
			SceneBuilder.Set(retry, "nextButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("NextButton", retry.transform, false), retry.OnClickNext));
			SceneBuilder.Set(retry, "retryButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("RetryButton", retry.transform), retry.OnClickRetry));
			SceneBuilder.Set(retry, "returnButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("ReturnButton", retry.transform), retry.OnClickReturn));
			return retry;
		}

		// The sentai change trigger: its gauge, arrow and hand icon, each with the tween that moves or flashes it.
		static SentaiChangeUi SentaiChange(Transform parent)
		{
			SentaiChangeUi change = SceneBuilder.Add<SentaiChangeUi>("SentaiChangeUi", parent);
			// It lies in the UI camera's view, so a finger dragged across the screen moves it (the drag reads its local point).
			change.transform.localPosition = new Vector3(0f, 0f, 300f);
			change.gameObject.AddComponent<Animator>();
			foreach (string field in new[] { "fullGauge", "gadgetFlash", "batonTouch" }) Part<Image, uTweenAlpha>(change, field);
			foreach (string field in new[] { "arrow", "handIcon" }) Part<Image, uTweenAnchoredPosition>(change, field);
			Part<Image, uTweenRotation>(change, "trigger");
			Part<Text, uTweenAlpha>(change, "errorText");
			Gauge(change, "changeBar");
			Gauge(change, "changeGauge");
			Part<Text, uTweenAnchoredPosition>(change, "popText");
			SceneBuilder.Add<Text>("Text", change.transform.Find("batonTouch"));
			return change;
		}

		// The super skill's name box, played by its animation, which ends in FinishAnimation and closes the box.
		static SkillTextUi SkillText(Transform parent)
		{
			SkillTextUi text = SceneBuilder.Add<SkillTextUi>("SkillTextUi", parent, false);
			text.gameObject.AddComponent<CanvasGroup>();
			Animator anim = text.gameObject.AddComponent<Animator>();
			AnimationClip clip = SceneBuilder.Clip("SuperSkill_Anim", 1.5f, "FinishAnimation");
			clip.AddEvent(new AnimationEvent { functionName = "CloseSkillTextBox", time = clip.length });
			anim.runtimeAnimatorController = new RuntimeAnimatorController(new[] { clip });
			SceneBuilder.Set(text, "anim", anim);
			SceneBuilder.Set(text, "textSprits", Sprites("SkillText", 2));
			SceneBuilder.Set(text, "flareColors", new[] { Color.yellow, Color.red });
			Image flare = SceneBuilder.Add<Image>("Flare", text.transform);
			flare.material = new Material(Shader.Find("UI/Default"));
			SceneBuilder.Set(text, "flareImage", flare);
			return text;
		}

		// The sentai's logo scrolled or zoomed up, the zoom on its own canvas and camera, and the V gauge's flash.
		static SentaiComboUi SentaiCombo(Transform parent)
		{
			SentaiComboUi combo = SceneBuilder.Add<SentaiComboUi>("SentaiComboUi", parent);
			Canvas canvas = SceneBuilder.Add<Canvas>("SentaiComboLogoCanvas", combo.transform, false);
			canvas.worldCamera = SceneBuilder.Add<Camera>("SentaiComboCamera", canvas.transform, false);
			SceneBuilder.Set(combo, "sentaiComboCanvas", canvas);
			Animator flash = SceneBuilder.Add<Animator>("ComboAnimation", combo.transform, false);
			flash.runtimeAnimatorController = new RuntimeAnimatorController(new[] { SceneBuilder.Clip("Vsp_Ef_Animation", 0.5f) });
			SceneBuilder.Set(combo, "comboAnimation", flash);
			SceneBuilder.Set(combo, "scrollLogoAnimation", SceneBuilder.Tween<uTweenAnchoredPosition>("ScrollLogo", combo.transform, 0.5f));
			SceneBuilder.Set(combo, "zoomUpLogoAnimation", SceneBuilder.Tween<uTweenScale>("ZoomUpLogo", combo.transform, 0.5f));
			return combo;
		}

		// The V button, hidden until the battle shows it; its light plays once for each medal a chain brings.
		static ComboButton Combo(BattleUiControl ui)
		{
			ComboButton combo = SceneBuilder.Add<ComboButton>("ComboButton", ui.transform);
			CanvasGroup group = combo.gameObject.AddComponent<CanvasGroup>();
			group.alpha = 0f;
			SceneBuilder.Set(combo, "group", group);
			SceneBuilder.OnClick(combo.gameObject.AddComponent<Button>(), ui.OnComboButton);
			Animator light = SceneBuilder.Add<Animator>("ComboLight", combo.transform);
			light.runtimeAnimatorController = new RuntimeAnimatorController(new[] { SceneBuilder.Clip("Empty", 1f), SceneBuilder.Clip(ComboButton.SingleLightStateName, 0.3f), SceneBuilder.Clip(ComboButton.DoubleLightStateName, 0.5f) });
			light.Play("Empty");
			SceneBuilder.Set(combo, "comboLightAnimator", light);
			return combo;
		}

		// The chain's medals flying to the gadget, one event as each lands (the last, 1, lights the V button), then the end.
		static Animator MedalAnimator(BattleUiControl ui)
		{
			Animator anim = ui.gameObject.AddComponent<Animator>();
			anim.enabled = false;
			int medals = ui.SentaiComboMedalStateNames.Length;
			AnimationClip clip = SceneBuilder.Clip(ui.SentaiComboMedalStateNames[medals - 1], 1.5f, "OnFinishedSentaiComboMedalAnimation");
			for (int count = medals; count >= 1; count--) clip.AddEvent(new AnimationEvent { functionName = "PlayMedalGetAnimation", intParameter = count, time = 0.2f * (medals + 1 - count) });
			anim.runtimeAnimatorController = new RuntimeAnimatorController(new[] { clip });
			return anim;
		}

		// The pinch banner: a siren, an arrow and a hand pointing at the sentai change; its animator's start clip
		// lights the siren as it ends, and its end clip ends the pinch.
		static PinchModeUi PinchMode(Transform parent)
		{
			PinchModeUi pinch = SceneBuilder.Add<PinchModeUi>("PinchModeUi", parent);
			foreach (string field in new[] { "titleBg", "sirenLight" }) Part<Image, uTweenScale>(pinch, field);
			foreach (string field in new[] { "arrow", "handIcon" }) Part<Image, uTweenAnchoredPosition>(pinch, field);
			Animator anim = pinch.gameObject.AddComponent<Animator>();
			anim.runtimeAnimatorController = new RuntimeAnimatorController(new[] { SceneBuilder.Clip(pinch.PinchModeStartStateName, 1f, "OnFinishedPinchModeStartAnimation"), SceneBuilder.Clip(pinch.PinchModeEndStateName, 0.5f, "OnFinishedPinchModeEndAnimation") });
			SceneBuilder.Set(pinch, "pinchModeAnimator", anim);
			return pinch;
		}

		// A gauge of owner's, held in field; only the deck HP's shows its number.
		static FilledGauge Gauge(Component owner, string field, bool number = false)
		{
			FilledGauge gauge = SceneBuilder.Add<FilledGauge>(field, owner.transform);
			if (!number) SceneBuilder.Set(gauge, "valueText", null);
			SceneBuilder.Set(owner, field, gauge);
			return gauge;
		}

		// A graphic of owner's, held in field, with the tween the code plays on it.
		static T Part<T, TTween>(Component owner, string field) where T : Component where TTween : uTweener
		{
			T part = SceneBuilder.Add<T>(field, owner.transform);
			part.gameObject.AddComponent<TTween>().enabled = false;
			SceneBuilder.Set(owner, field, part);
			return part;
		}

		// The gadget: deck HP, soul and combo gauges (shaken on damage), a medal for each unit on the field.
		static GadgetUi Gadget(Transform parent)
		{
			GadgetUi gadget = SceneBuilder.Add<GadgetUi>("GadgetUi", parent);
			gadget.gameObject.AddComponent<UiShake>();
			var medals = new EmblemModel[BattleManager.UNIT_NUM];
			var medalPos = new RectTransform[BattleManager.UNIT_NUM];
			for (int i = 0; i < medals.Length; i++)
			{
				medalPos[i] = SceneBuilder.Object("MedalPos" + i, gadget.transform).GetComponent<RectTransform>();
				medals[i] = SceneBuilder.Add<EmblemModel>("Medal" + i, medalPos[i]);
			}
			// Each gauge of the gadget is its own (the combo gauge's full fill is what lets the V button be pressed).
			Gauge(gadget, "deckHpGauge", true);
			Gauge(gadget, "deckTempHpGauge");
			Gauge(gadget, "sentaiComboPointGauge");
			Gauge(gadget, "soulRecoveryGauge").gameObject.AddComponent<uTweenAlpha>().enabled = false;
			SceneBuilder.Set(gadget, "medals", medals);
			SceneBuilder.Set(gadget, "medalPos", medalPos);
			SceneBuilder.Set(gadget, "soulFonts", new[] { new Font("Soul"), new Font("SoulMax") });
			SceneBuilder.Set(gadget, "soulHighlightFonts", new[] { new Font("SoulHighlight"), new Font("SoulHighlightMax") });
			return gadget;
		}

		// Placeholder art for an array of sprites the scene holds, one for each kind.
		static Sprite[] Sprites(string name, int count)
		{
			var sprites = new Sprite[count];
			for (int i = 0; i < count; i++)
			{
				sprites[i] = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
				sprites[i].name = name + i;
			}
			return sprites;
		}

		// A card of the hand as its prefab holds it: its face, its own navigation arrows and animations.
		static BattleCardUi CardUi(Transform parent)
		{
			GameObject go = SceneBuilder.Object("BattleCardUiPrefab", parent);
			CanvasGroup group = go.AddComponent<CanvasGroup>();
			go.AddComponent<uTweenAnchoredPosition>().enabled = false;
			go.AddComponent<uTweenAlpha>().enabled = false;
			BattleCardUi card = go.AddComponent<BattleCardUi>();
			SceneBuilder.Set(card, "group", group);
			// The card's face takes the finger (the arrows and marks drawn over it let touches through to it).
			SceneBuilder.Set(card, "cardImage", SceneBuilder.Add<Image>("cardImage", go.transform));
			EnableSenatiChangeNaviAnimControl change = SceneBuilder.Add<EnableSenatiChangeNaviAnimControl>("EnableSentaiChange", go.transform);
			change.gameObject.AddComponent<Animator>();
			SceneBuilder.Set(card, "enableSentaiChange", change);
			foreach (string arrow in new[] { "navigationArrowEntry", "navigationArrowEntryRed", "navigationArrowChange", "navigationSentaiChange", "navigationSentaiChangeCharge" })
				SceneBuilder.Set(card, arrow, SceneBuilder.Add<NavigationAnimation>(arrow, go.transform));
			SceneBuilder.Set(card, "navigationAttack", SceneBuilder.Add<NavigationAttack>("NavigationAttack", go.transform));
			SceneBuilder.Set(card, "frameEdgeOrangeSprites", Sprites("FrameEdgeOrange", System.Enum.GetValues(typeof(CARD_RARITY)).Length));
			SceneBuilder.Set(card, "ssEffectSprites", Sprites("SsEffect", 2));
			return card;
		}

		// The hand: the cards dealt from the deck (the others wait hidden in the pool), one draw animator for each card of a full hand.
		static HandsUi Hands(Transform parent)
		{
			GameObject go = SceneBuilder.Object("HandsUi", parent);
			go.AddComponent<Mask>();
			go.AddComponent<CanvasGroup>();
			HandsUi hands = go.AddComponent<HandsUi>();
			var animators = new DrawCardAnimator[BattleCardManager.HAND_NUM];
			for (int i = 0; i < animators.Length; i++) animators[i] = SceneBuilder.Add<DrawCardAnimator>("DrawCardAnimator" + i, go.transform, false);
			SceneBuilder.Set(hands, "animatorInstances", animators);
			SceneBuilder.Set(hands, "maskScrollAnimation", SceneBuilder.Tween<uTweenAnchoredPosition>("MaskScroll", go.transform, 0.3f));
			Image cantUse = SceneBuilder.Add<Image>("ImageCantUseCard", go.transform, false);
			cantUse.gameObject.AddComponent<uTweenScale>().enabled = false;
			SceneBuilder.Set(hands, "imageCantUseCard", cantUse);
			SceneBuilder.Set(hands, "textCantUseCard", SceneBuilder.Add<Text>("TextCantUseCard", cantUse.transform));
			GameObject prefabs = SceneBuilder.Object("Prefabs", go.transform, false);
			SceneBuilder.Set(hands, "cardUiPrefab", CardUi(prefabs.transform).gameObject);
			SceneBuilder.Set(hands, "cardPoolRoot", SceneBuilder.Object("CardPool", go.transform, false).transform);
			SentaiEmblem emblem = SceneBuilder.Add<SentaiEmblem>("SentaiEmblem", go.transform);
			int sentais = 1;
			foreach (MSentai sentai in MasterDataSentai.GetAllSentaiData()) sentais = Mathf.Max(sentais, sentai.sid + 1);
			SceneBuilder.Set(emblem, "smallLogoSprites", Sprites("SmallLogo", sentais));
			SceneBuilder.Set(emblem, "smallLogoLightSprites", Sprites("SmallLogoLight", sentais));
			SceneBuilder.Set(hands, "sentaiEmblem", emblem);
			return hands;
		}
	}
}
