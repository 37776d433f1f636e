/*
 * Acts as the battle scene's UI hub: it holds panels assigned in the inspector and exposes them
 * through read-only properties, spawns floating action, damage and speech texts (at once or after
 * a coroutine delay), and toggles canvas groups for the main, popup and gauge layers. Button
 * handlers pass player input to static managers. Pause and resume set
 * BattleTimeControl.pauseTimeScale, auto mode and its speed drive DeckAutoManager,
 * fastFowardTimeScale and a saved preference, and the combo and sentai-change buttons call
 * BattleComboManager and BattleCardManager. isPause keeps the Escape handler and the pause buttons
 * in step, and medalCount links the combo-medal animation start to the later medal-get animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Sentai
{
	/// <summary>
	/// Its serialized fields are set in the inspector. The three popup creators check their group
	/// and prefab for null first, while the other members use their references directly.
	/// </summary>
	public class BattleUiControl : CustomMonoBehaviour
	{
		#region UiGroup

		/// <summary>
		/// Parent of every popup, damage and speech text. SetDisplayPopupUi fades it by alpha, and
		/// if it is null the three Create methods do nothing.
		/// </summary>
		[SerializeField]
		private CanvasGroup popupTextGroup;

		/// <summary>
		/// Parent canvas for the per-unit gauges built in SetUnitGauge. SetDisplayGaugeUi changes
		/// only its alpha and leaves blocksRaycasts as it is, unlike SetDisplayMainUi.
		/// </summary>
		[SerializeField]
		private CanvasGroup unitGaugeGroup;

		/// <summary>
		/// SetDisplayMainUi changes both alpha and blocksRaycasts here, so a hidden main UI also
		/// stops taking taps.
		/// </summary>
		[SerializeField]
		private CanvasGroup mainUiGroup;

		#endregion

		#region BattleUiClass

		/// <summary>
		/// Sub-panels set in the inspector. Each is exposed below through a get-only property, so
		/// callers can reach a panel but not replace it.
		/// </summary>
		[SerializeField]
		private CardSelectUi _cardSelectUi;

		[SerializeField]
		private HandsSelectUi _handsSelectUi;

		[SerializeField]
		private SkillSelectUi _skillSelectUi;

		[SerializeField]
		private EventMessageUi _eventMessageUi;

		[SerializeField]
		private LegendMemoryUi _legendMemoryUi;

		[SerializeField]
		private BaseSkillNameBoxUi _baseSkillNameBoxUi;

		[SerializeField]
		private GameOverUi _gameOverUi;

		[SerializeField]
		private BattleTimerUi _battleTimerUi;

		[SerializeField]
		private RewardUi _rewardUi;

		[SerializeField]
		private RetryUi _retryUi;

		[SerializeField]
		private CountDownUi _countDownUi;

		[SerializeField]
		private DealCardTimerUi _dealCardTimerUi;

		[SerializeField]
		private OrbDetailListUi _orbDetailListUi;

		[SerializeField]
		private DeviceConditionUi _deviceConditionUi;

		[SerializeField]
		private LegendiaIconListUi _legendiaIconListUi;

		[SerializeField]
		private LegendiaIconDetailUi _legendiaIconDetailUi;

		[SerializeField]
		private SkillTextUi _skillTextUi;

		[SerializeField]
		private ChainReactionTextUi _chainReactionTextUi;

		[SerializeField]
		private PinchModeUi _pinchModeUi;

		[SerializeField]
		private SentaiChangeUi _sentaiChangeUi;

		[SerializeField]
		private BattleScreenFlashUi _screenFlashUi;

		[SerializeField]
		private KillEnemyUi _killEnemyUi;

		[SerializeField]
		private FieldSentaiLogoUi _fieldSentaiLogoUi;

		public CardSelectUi cardSelectUi
		{
			get
			{
				return _cardSelectUi;
			}
		}
		public HandsSelectUi handsSelectUi
		{
			get
			{
				return _handsSelectUi;
			}
		}
		public SkillSelectUi skillSelectUi
		{
			get
			{
				return _skillSelectUi;
			}
		}
		public EventMessageUi eventMessageUi
		{
			get
			{
				return _eventMessageUi;
			}
		}
		public LegendMemoryUi legendMemoryUi
		{
			get
			{
				return _legendMemoryUi;
			}
		}
		public BaseSkillNameBoxUi baseSkillNameBoxUi
		{
			get
			{
				return _baseSkillNameBoxUi;
			}
		}
		public GameOverUi gameOverUi
		{
			get
			{
				return _gameOverUi;
			}
		}
		public BattleTimerUi battleTimerUi
		{
			get
			{
				return _battleTimerUi;
			}
		}
		public RewardUi rewardUi
		{
			get
			{
				return _rewardUi;
			}
		}
		public RetryUi retryUi
		{
			get
			{
				return _retryUi;
			}
		}
		public CountDownUi countDownUi
		{
			get
			{
				return _countDownUi;
			}
		}
		public DealCardTimerUi dealCardTimerUi
		{
			get
			{
				return _dealCardTimerUi;
			}
		}
		public OrbDetailListUi orbDetailListUi
		{
			get
			{
				return _orbDetailListUi;
			}
		}
		public DeviceConditionUi deviceConditionUi
		{
			get
			{
				return _deviceConditionUi;
			}
		}
		public LegendiaIconListUi legendiaIconListUi
		{
			get
			{
				return _legendiaIconListUi;
			}
		}
		public LegendiaIconDetailUi legendiaIconDetailUi
		{
			get
			{
				return _legendiaIconDetailUi;
			}
		}
		public SkillTextUi skillTextUi
		{
			get
			{
				return _skillTextUi;
			}
		}
		public ChainReactionTextUi chainReactionTextUi
		{
			get
			{
				return _chainReactionTextUi;
			}
		}
		public PinchModeUi pinchModeUi
		{
			get
			{
				return _pinchModeUi;
			}
		}
		public SentaiChangeUi sentaiChangeUi
		{
			get
			{
				return _sentaiChangeUi;
			}
		}
		public BattleScreenFlashUi screenFlashUi
		{
			get
			{
				return _screenFlashUi;
			}
		}
		public KillEnemyUi killEnemyUi
		{
			get
			{
				return _killEnemyUi;
			}
		}
		public FieldSentaiLogoUi fieldSentaiLogoUi
		{
			get
			{
				return _fieldSentaiLogoUi;
			}
		}

		#endregion

		#region PopupText

		/// <summary>
		/// The action text uses actionPopupTextPrefab, while effect and critical texts share
		/// popupTextPrefab, and damage and speech texts each have their own prefab. Every call
		/// instantiates a new copy under popupTextGroup.
		/// </summary>
		[SerializeField]
		private PopupText actionPopupTextPrefab;

		[SerializeField]
		private PopupText popupTextPrefab;

		[SerializeField]
		private PopupText damageTextPrefab;

		[SerializeField]
		private PopupText popupSerifPrefab;

		#endregion

		/// <summary>
		/// ポーズ画面にツールバーを非表示させる用の
		/// </summary>
		[SerializeField]
		private RectTransform menuRoot;

		/// <summary>
		/// ポーズ画面
		/// </summary>
		[SerializeField]
		private Image pauseScreen;

		// ポーズ中にLiveUi相当の情報が見れるようにする機能
		[SerializeField]
		private Text battlePhase;

		/// <summary>
		/// バトル中ポーズボタン
		/// </summary>
		[SerializeField]
		private Button pauseButton;

		/// <summary>
		/// バトル中自動進行
		/// </summary>
		[SerializeField]
		private Button deckAutoOnButton;

		/// <summary>
		/// バトル中自動進行
		/// </summary>
		[SerializeField]
		private Button deckAutoOffButton;

		/// <summary>
		/// バトル中自動進行
		/// </summary>
		[SerializeField]
		private GameObject deckAutoImage;

		/// <summary>
		/// バトル中自動進行倍速
		/// </summary>
		[SerializeField]
		private Button autoSpeedUpButton;

		/// <summary>
		/// バトル中自動進行倍速
		/// </summary>
		[SerializeField]
		private Button autoSpeedDownButton;

		/// <summary>
		/// バトル中手札在籍確認ボタン
		/// </summary>
		[SerializeField]
		private RetireDialog retireDialog;

		/// <summary>
		/// バトル演出スキップボタン
		/// </summary>
		[SerializeField]
		private Button animationSkipButton;

		/// <summary>
		/// レジェンディア詳細ボタン
		/// </summary>
		[SerializeField]
		private Button deckLegendiaDetailButton;

		/// <summary>
		/// SetUnitGauge picks between these by unit type, and every unit that isn't a player gets
		/// the enemy gauge.
		/// </summary>
		[SerializeField]
		private UnitGaugeUi playerUnitGaugeUiPrefab, enemyUnitGaugeUiPrefab;

		[SerializeField]
		private ComboButton _comboButton;

		[SerializeField]
		private SentaiComboUi _sentaiComboUi;

		public ComboButton comboButton
		{
			get
			{
				return _comboButton;
			}
		}

		public SentaiComboUi sentaiComboUi
		{
			get
			{
				return _sentaiComboUi;
			}
		}

		[SerializeField]
		private BattleMainUi battleMainUi;

		/// <summary>
		/// ボス演出用ゲージ
		/// </summary>
		[SerializeField]
		private BossGaugeUi bossGauge;

		/// <summary>
		/// 攻撃者表示用テキスト
		/// </summary>
		[SerializeField]
		private Text actionUserText;

		[SerializeField]
		private Animator medalAnimator;

		[SerializeField]
		private CircleMask circleMask;

		/// <summary>
		/// Animator state names for the combo medal effect. PlaySentaiComboMedalAnimation plays
		/// index 5 - 1 = 4, the last entry, so the array must keep at least five names.
		/// </summary>
		public readonly string[] SentaiComboMedalStateNames = new string[]
		{
			"SentaiComboMedal00",
			"SentaiComboMedal01",
			"SentaiComboMedal02",
			"SentaiComboMedal03",
			"SentaiComboMedal04",
		};
		private int medalIndex = -1;
		private List<int> medalSentaiIds = new List<int>();
		/// <summary>
		/// Holds the unit count from the last PlaySentaiComboMedalAnimation. PlayMedalGetAnimation
		/// ignores any count above it, and since it starts at 0, every positive count is ignored
		/// before the first medal animation.
		/// </summary>
		private int medalCount;
		private bool isExistMedal;

		public CanvasGroup UnitGaugeGroup
		{
			get
			{
				return unitGaugeGroup;
			}
		}

		/// <summary>
		/// Tracks whether the pause screen is open. Only OnPauseButton and OnPauseResumeButton set
		/// it, and BackKeyInput reads it to decide which of them Escape calls.
		/// </summary>
		private bool isPause;
		/// <summary>
		/// Remembers that Escape was already down at the previous check, so holding the key toggles
		/// pause once instead of on every check.
		/// </summary>
		private bool isPushBackKey;

		/// <summary>
		/// Each frame the medal animator takes BattleTimeControl.WorldTotalTimeScale as its speed,
		/// so the medal effect runs at the same rate as the rest of the battle.
		/// </summary>
		private void Update()
		{
			medalAnimator.speed = BattleTimeControl.WorldTotalTimeScale;
		}

		/// <summary>
		/// Handles Escape only in the battle sequence, and only while no tutorial, event message or
		/// loading is active. The early returns leave isPushBackKey unchanged.
		/// </summary>
		private void BackKeyInput()
		{
			if (SequenceManager.GetCurrentSequenceType() != SequenceManager.SequenceType.BATTLE)
			{
				return;
			}
			if (TutorialUi.IsActive())
			{
				return;
			}
			if (eventMessageUi.IsActive())
			{
				return;
			}
			if (ProgressManager.IsLoading)
			{
				return;
			}

			// GetKey stays true on every check while the key is held, and the isPushBackKey edge
			// test turns that into a single press. For example, a hold across three checks toggles
			// pause on the first check only.
			if (Input.GetKey(KeyCode.Escape))
			{
				if(isPushBackKey == false)
				{
					if (isPause)
					{
						OnPauseResumeButton();
					}
					else
					{
						OnPauseButton();
					}
				}

				isPushBackKey = true;
			}
			else
			{
				isPushBackKey = false;
			}
		}

		/// <summary>
		/// Returns true while any of the card, hand or skill selection, tutorial, event message or
		/// legend memory panels is active.
		/// </summary>
		public bool IsUIProceed()
		{
			return (skillSelectUi.IsActive() || cardSelectUi.IsActive() || handsSelectUi.IsActive() || TutorialUi.IsActive() || eventMessageUi.IsActive() || legendMemoryUi.IsActive());
		}

		public enum PopupTextType
		{
			Action,
			Effect,
			Critical,
		}

		/// <summary>
		/// Wraps the spawn in a closure so the same code can run now or later through CreatePopup.
		/// Both popupTextGroup and popupTextPrefab must be set, or nothing is created.
		/// </summary>
		public void CreatePopupText(Transform target, Vector3 offset, string text, Color color, float popupOffset = 0, float scale = 1.0f, float time = 1.0f, float waitTime = 0.0f, PopupTextType textType = PopupTextType.Action)
		{
			if (popupTextGroup != null && popupTextPrefab != null)
			{
				var action = new System.Action(() =>
				{
					PopupText popup;
					// The Action type uses its own prefab with a yellow-to-red gradient. Effect
					// plays a sound first and, like Critical in the default branch, uses the
					// shared prefab with a white-to-blue gradient.
					switch (textType)
					{
						case PopupTextType.Action:
							popup = Instantiate(actionPopupTextPrefab);
							popup.Init(target, offset, popupTextGroup.transform, text, color, popupOffset, scale, time);
							popup.SetGradientColor(Color.yellow, Color.red);
							break;
						case PopupTextType.Effect:
							AtomSoundManager.PlaySe(SeCue.Synthesis_light);
							popup = Instantiate(popupTextPrefab);
							popup.Init(target, offset, popupTextGroup.transform, text, color, popupOffset, scale, time);
							popup.SetGradientColor(Color.white, new Color(0.0f, 0.682352948f, 1.0f));
							break;
						default:
							popup = Instantiate(popupTextPrefab);
							popup.Init(target, offset, popupTextGroup.transform, text, color, popupOffset, scale, time);
							popup.SetGradientColor(Color.white, new Color(0.0f, 0.682352948f, 1.0f));
							break;

					}
				});

				// A zero or negative wait spawns the popup during this call, and any positive wait
				// starts a coroutine on this component.
				if (waitTime <= 0)
				{
					action();
				}
				else
				{
					StartCoroutine(CreatePopup(waitTime, action));
				}
			}
		}

		/// <summary>
		/// Uses the same now-or-delayed pattern as CreatePopupText, but with the damage prefab and
		/// no gradient or sound.
		/// </summary>
		public void CreateDamageText(Transform target, Vector3 offset, string text, Color color, float popupOffset = 0, float scale = 1.0f, float time = 1.0f, float waitTime = 0.0f)
		{
			if (popupTextGroup != null && damageTextPrefab != null)
			{
				var action = new System.Action(() =>
				{
					var popup = Instantiate(damageTextPrefab);
					popup.Init(target, offset, popupTextGroup.transform, text, color, popupOffset, scale, time);
				});

				if (waitTime <= 0)
				{
					action();
				}
				else
				{
					StartCoroutine(CreatePopup(waitTime, action));
				}
			}
		}

		/// <summary>
		/// Speech text follows its target and can be mirrored through isReverse. Its default
		/// lifetime is 1.5 instead of 1.0.
		/// </summary>
		public void CreateSerifText(Transform target, Vector3 offset, string text, Color color, float popupOffset = 0, float scale = 1.0f, float time = 1.5f, float waitTime = 0.0f, bool isReverse = false)
		{
			if (popupTextGroup != null && popupSerifPrefab != null)
			{
				var action = new System.Action(() =>
				{
					var popup = Instantiate(popupSerifPrefab);
					popup.Init(target, offset, popupTextGroup.transform, text, color, popupOffset, scale, time);
					popup.SetFollow(true);
					popup.SetReverse(isReverse);
				});

				if (waitTime <= 0)
				{
					action();
				}
				else
				{
					StartCoroutine(CreatePopup(waitTime, action));
				}
			}
		}

		/// <summary>
		/// WaitForSeconds counts Unity's scaled time. If this object is deactivated before the wait
		/// ends, the coroutine stops and the callback never runs.
		/// </summary>
		private IEnumerator CreatePopup(float waitTime, System.Action callback)
		{
			yield return new WaitForSeconds(waitTime);
			callback();
		}

		/// <summary>
		/// When hiding, the hand UI is reset first. Then, in both directions, dealing is switched
		/// under the "displayMainUi" key, the hand's visibility is set, and card navigation is
		/// refreshed.
		/// </summary>
		public void SetDisplayMainUi(bool isDisplay)
		{
			mainUiGroup.alpha = isDisplay ? 1 : 0;
			mainUiGroup.blocksRaycasts = isDisplay;

			if (!isDisplay)
			{
				HandsUi.ResetUi();
			}

			HandsUi.EnableDealCard(isDisplay, "displayMainUi");
			HandsUi.Visible = isDisplay;
			HandsUi.UpdateCardNavigation();
		}

		public void SetDisplayPopupUi(bool isDisplay)
		{
			popupTextGroup.alpha = isDisplay ? 1 : 0;
		}

		public void SetDisplayGaugeUi(bool isDisplay)
		{
			unitGaugeGroup.alpha = isDisplay ? 1 : 0;
		}

		public void SetSentaiComboLogoScrollMode(bool active)
		{
			battleMainUi.SetSentaiComboLogoScrollMode(active);
		}

		/// <summary>
		/// Creates one gauge per call, placed 2.1 units above its unit through offset. localScale
		/// is set back to one after SetParent, because reparenting with the default settings keeps
		/// world scale and would otherwise change the local scale.
		/// </summary>
		public void SetUnitGauge(BattleUnit unit)
		{
			var prefab = (unit.type == BattleUnit.UnitType.Player) ? playerUnitGaugeUiPrefab : enemyUnitGaugeUiPrefab;
			var gauge = Instantiate(prefab);

			gauge.offset = Vector3.up * 2.1f;
			gauge.transform.SetParent(unitGaugeGroup.transform);
			gauge.transform.localScale = new Vector3(1f, 1f, 1f);
			gauge.parentRectTrans = unitGaugeGroup.transform as RectTransform;

			unit.SetUnitGauge(gauge);
		}

		/// <summary>
		/// Maps each known combo state to one button look. Any other state value leaves the button
		/// as it is.
		/// </summary>
		public void UpdateEnableComboButton()
		{
			BattleComboManager.State comboState = BattleComboManager.GetSentaiComboState();

			switch (comboState)
			{
			case BattleComboManager.State.DISABLE:
				comboButton.HideComboButton();
				break;

			case BattleComboManager.State.DISPLAY_DISABLE:
				comboButton.ShowComboButtonDisable();
				break;

			case BattleComboManager.State.DISPLAY_DISABLE_CHRAGE:
				comboButton.ChargeComboButtonDisable();
				break;

			case BattleComboManager.State.ENABLE:
				comboButton.ShowComboButtonEnable();
				break;
			}
		}

		/// <summary>
		/// Blocks the button entirely while the first SS-card tutorial flag is set but the red SS
		/// step isn't yet, so the combo can't be fired out of tutorial order.
		/// </summary>
		public void OnComboButton()
		{
			if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageFirstSSCardGet) == true && TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageFirstSS_Red) == false)
			{
				return;
			}

			// Only a usable combo on an active button goes ahead. On tutorial stages 1 and 2 it
			// first starts the matching touch step, if its lead-in flag is set and its touch flag
			// is not.
			if (BattleComboManager.GetSentaiComboState() == BattleComboManager.State.ENABLE && comboButton.IsActive)
			{
				if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1)
				{
					if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageVCombo) == true && TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageVComboTouch) == false)
					{
						BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageVComboTouch, null);
					}
					else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2VCombo) == true && TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2VComboTouch) == false)
					{
						BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageBattle2VComboTouch, null);
					}
				}
				else if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2)
				{
					if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2VCombo) == true && TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2VComboTouch) == false)
					{
						BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2VComboTouch, null);
					}
				}

				// Once the combo is used, the sentai-change button is turned off and the waiting
				// loop sound is stopped before the touch sound plays.
				BattleComboManager.UseSentaiCombo();
				comboButton.PushComboButton();
				SetEnableSentaiChangeButton(false);
				AtomSoundManager.StopLoopSe(SeCue.battle_vspmaxwait);
				AtomSoundManager.PlaySe(SeCue.button_touch_principal);
			}
			else if (comboButton.IsActive)
			{
				// An active but unusable button plays a fail sound, and an inactive button does
				// nothing.
				AtomSoundManager.PlaySe(SeCue.button_fail);
			}
		}

		/// <summary>
		/// On the three tutorial stages the menu is always hidden, whatever isEnable says.
		/// </summary>
		public void SetEnableMenuButton(bool isEnable)
		{
			if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1 || 
				BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2 || 
				BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_3)
			{
				isEnable = false;
			}
			menuRoot.gameObject.SetActive(isEnable);
		}

		/// <summary>
		/// Builds a 1-based battle label with the number in red: currentBattleIndex 1 out of 3
		/// battles shows 2/3. It then sets pauseTimeScale to 0 and opens the pause screen.
		/// </summary>
		public void OnPauseButton()
		{
			battlePhase.text = "バトル <color=red>" + (BattleStageManager.currentBattleIndex+1) + "</color>/" + BattleStageManager.GetBattleNum();

			BattleTimeControl.pauseTimeScale = 0f;
			pauseScreen.gameObject.SetActive(true);
			isPause = true;

			AtomSoundManager.PlaySe(SeCue.button_touch);
		}

		/// <summary>
		/// Reverses OnPauseButton: pauseTimeScale goes back to 1, the pause screen closes and
		/// isPause is cleared.
		/// </summary>
		public void OnPauseResumeButton()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			BattleTimeControl.pauseTimeScale = 1f;
			pauseScreen.gameObject.SetActive(false);
			isPause = false;
		}

		/// <summary>
		/// Only plays a sound and opens the retire dialog.
		/// </summary>
		public void OnPauseReturnTitleButton()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			retireDialog.OpenDialog();
		}

		/// <summary>
		/// Stops all sound before switching from the battle scene to the terms-of-service scene.
		/// The battleForm argument isn't read.
		/// </summary>
		private void OnPauseReturnTitleButtonComplete(BattleForm battleForm)
		{
			AtomSoundManager.StopEverything();
			SceneChangeManager.SceneChange(SceneID.Battle, SceneID.TermsOfService);
		}

		/// <summary>
		/// Flips DeckAutoManager's auto mode. The auto button visuals are refreshed separately, by
		/// ChangeDeckAutoButtonText.
		/// </summary>
		public void OnDeckAutoButton()
		{
			if (!DeckAutoManager.IsAutoMode)
			{
				DeckAutoManager.SetAutoMode(true);
			}
			else
			{
				DeckAutoManager.SetAutoMode(false);
			}
		}

		/// <summary>
		/// When the server value AUTO_OK is false or missing, every auto control is hidden.
		/// Otherwise the on button shows while auto is on and the off button while it is off.
		/// </summary>
		public void ChangeDeckAutoButtonText()
		{
			if(ServerData.Get<bool>("AUTO_OK", false) == false)
			{
				deckAutoOnButton.gameObject.SetActive(false);
				deckAutoOffButton.gameObject.SetActive(false);
				deckAutoImage.SetActive(false);
			}
			else
			{
				deckAutoOnButton.gameObject.SetActive(DeckAutoManager.IsAutoMode);
				deckAutoOffButton.gameObject.SetActive(!DeckAutoManager.IsAutoMode);
				var tweenAlpha = deckAutoImage.GetComponentInChildren<uTools.uTweenAlpha>(true);

				// Turning auto on restores the saved speed, which defaults to fast. The saving
				// variants called here write that same value back.
				if (DeckAutoManager.IsAutoMode)
				{
					if (Data.Load<bool>(Data.Key.DECK_AUTO_SPEED, true))
					{
						OnDeckAutoSpeedUpButton();
					}
					else
					{
						OnDeckAutoSpeedDownButton();
					}

					deckAutoImage.SetActive(DeckAutoManager.IsAutoMode);
					// Clears any hide listener left by a fade-out still running, so switching back
					// on mid-fade doesn't hide the image once that fade ends.
					tweenAlpha.onFinished.RemoveAllListeners();
					tweenAlpha.RePlay(uTools.PlayDirection.Forward);
				}
				else
				{
					// Turning auto off drops to normal speed without overwriting the saved
					// preference. The image is deactivated only when the reverse fade ends, and
					// the listener removes itself so it runs once.
					OnDeckAutoSpeedDownButtonNoSave();

					tweenAlpha.onFinished.AddListener
					(
						delegate ()
						{
							tweenAlpha.onFinished.RemoveAllListeners();
							deckAutoImage.SetActive(DeckAutoManager.IsAutoMode);
						}
					);

					tweenAlpha.Play(uTools.PlayDirection.Reverse);
				}
			}
		}

		/// <summary>
		/// Stores the fast preference and then applies 2x. The NoSave variants only set
		/// fastFowardTimeScale and swap which speed button is visible, always showing the one that
		/// leads to the other speed.
		/// </summary>
		public void OnDeckAutoSpeedUpButton()
		{
			Data.Save<bool>(Data.Key.DECK_AUTO_SPEED, true);
			OnDeckAutoSpeedUpButtonNoSave();

		}

		public void OnDeckAutoSpeedUpButtonNoSave()
		{

			BattleTimeControl.fastFowardTimeScale = 2f;
			autoSpeedUpButton.gameObject.SetActive(false);
			autoSpeedDownButton.gameObject.SetActive(true);
		}

		public void OnDeckAutoSpeedDownButton()
		{
			Data.Save<bool>(Data.Key.DECK_AUTO_SPEED, false);
			OnDeckAutoSpeedDownButtonNoSave();
		}

		/// <summary>
		/// Sets fast-forward back to 1, the normal rate, and shows the speed-up button.
		/// </summary>
		public void OnDeckAutoSpeedDownButtonNoSave()
		{
			BattleTimeControl.fastFowardTimeScale = 1f;
			autoSpeedUpButton.gameObject.SetActive(true);
			autoSpeedDownButton.gameObject.SetActive(false);
		}

		public void SetEnableAnimationSkipButton(bool isEnable)
		{
			animationSkipButton.gameObject.SetActive(isEnable);
		}

		/// <summary>
		/// Stops the scene animation that is playing, through BattleManager.SceneAnimation.
		/// </summary>
		public void OnAnimationSkipButton()
		{
			BattleManager.SceneAnimation.Stop();
		}

		public void SetEnableDeckBattle(bool isEnable)
		{
		}

		
		public void StartSentaiChangeAnimation()
		{
			battleMainUi.PlaySentaiChangeAnimation();
		}

		/// <summary>
		/// レジェンディア詳細ボタン
		/// </summary>
		public void SetEnableLegendiaDetailButton(bool isEnable)
		{
			deckLegendiaDetailButton.gameObject.SetActive(isEnable);
		}

		/// <summary>
		/// Works as a press-and-hold pair with UpLegendiaDetailButton: pressing opens the orb
		/// detail list when the stage allows it, and releasing closes it.
		/// </summary>
		public void DownLegendiaDetailButton()
		{
			if (!BattleStageManager.CanLegendiaList())
			{
				return;
			}

			AtomSoundManager.PlaySe(SeCue.button_touch);
			orbDetailListUi.Init();
			SentaiMedalNumber();
		}

		public void UpLegendiaDetailButton()
		{
			orbDetailListUi.Close();
		}

		/// <summary>
		/// Disabling always goes through. Enabling is refused while the change countdown hasn't
		/// ended, when HandCost is true for a hand without a sentai-change card, when the hand
		/// holds fewer than five cards, or during change mode.
		/// </summary>
		public void SetEnableSentaiChangeButton(bool isEnable)
		{
			if (isEnable && !sentaiChangeUi.IsEndCount())
			{
				return;
			}

			if (isEnable && !BattleCardManager.IsSentaiChangeCard() && BattleCardManager.HandCost())
			{
				return;
			}

			int count = HandsUi.HandsCardCount;
			if (isEnable && count < 5)
			{
				// カードが1体でも欠けているかのどうか
				return;
			}

			if (isEnable && BattleComboManager.isChangeMode)
			{
				// チェンジモード時
				return;
			}

			sentaiChangeUi.SetEnableSentaiChange(isEnable);
		}

		/// <summary>
		/// With a sentai-change card, the full CostMax is added. Otherwise half of it is added
		/// (CostMax 10 adds 5) and a same-sentai change is recorded.
		/// </summary>
		public void OnSentaiChangeButton()
		{
			if (BattleCardManager.IsSentaiChangeCard())
			{
				// 青コス切替
				BattleCardManager.AddCost(BattleCardManager.CostMax, true);
			}
			else
			{
				// 半減コス切替
				BattleCardManager.AddCost(BattleCardManager.CostMax/2, true);
				BattleComboManager.SameSentaiChange();
			}

			// コマンド後に下段であることを解除するようにする
			FieldEffectManager.Delete();

			// コスト表示を更新 
			HandsUi.UpdateCardCost();

			// The button is turned off before the hand is dealt again, so the change can't be
			// started a second time while cards are redealt.
			SetEnableSentaiChangeButton(false);

			// カードを最初から引きなおす
			HandsUi.SetDealingCard(true, "sentaiChange");
			BattleManager.EnableDealCardCount(false);

			if (BattleComboManager.isStigmaMode)
			{
				// 苦渋の選択で変更されたカードなら途中で差し替わってしまうので先に本当のカードを削除する
				pinchModeUi.PlayPinchModeEndAnimation();
			}

			// Change mode starts last, and while it is on, SetEnableSentaiChangeButton refuses to
			// enable the button again.
			BattleComboManager.ChangeModeStart();
		}

		/// <summary>
		/// Labels the current attacker, with the player's text in blue and the enemy's in red.
		/// </summary>
		public void SetActionUser(bool isPlayer)
		{
			actionUserText.text = isPlayer ? "きみのこうげき" : "てきのこうげき";
			actionUserText.color = isPlayer ? Color.blue : Color.red;
		}

		public void ResetActionUser()
		{
			actionUserText.text = string.Empty;
		}

		/// <summary>
		/// Walks every sentai in the master data and appends a line for each one holding at least
		/// one badge. Sentai with zero badges are skipped.
		/// </summary>
		public void SentaiMedalNumber()
		{
			List<MSentai> m_sentai = MasterDataSentai.GetAllSentaiData();
			string MedalNumber_Test = "メダル枚数\n";

			for( int i = 0, num = m_sentai.Count; i < num; i ++ )
			{
				int medal_count = BadgeManager.GetBadge(m_sentai[i].sid);

				if( medal_count > 0 )
				{
					MedalNumber_Test = 
						MedalNumber_Test + 
						m_sentai[i].name + "のメダルを" + 
						medal_count.ToString() + "枚所持\n\n";
				}
			}
		}


		/// <summary>
		/// 戦隊コンボのメダルの演出
		/// </summary>
		public void PlaySentaiComboMedalAnimation(List<BattleUnit> units)
		{
			// Stores the unit count for PlayMedalGetAnimation, then restarts the last medal state
			// from time 0 with layer -1. The animator is enabled here because
			// OnFinishedSentaiComboMedalAnimation disables it.
			GadgetUi.SetMedal(units);
			medalCount = units.Count;
			medalAnimator.enabled = true;
			medalAnimator.Play(SentaiComboMedalStateNames[5 - 1], -1, 0f);
			AtomSoundManager.PlaySe(SeCue.battle_badge);
		}

		/// <summary>
		/// 戦隊コンボのメダルの演出終了
		/// </summary>
		public void OnFinishedSentaiComboMedalAnimation()
		{
			// Turns the medal animator off and hides the circle mask and the medals.
			medalAnimator.enabled = false;
			circleMask.gameObject.SetActive(false);
			GadgetUi.VisibleMedal(false);
		}

		/// <summary>
		/// Counts above medalCount are ignored. A count of 1 or less also plays the get animation
		/// and a single light for all medalCount medals, and every accepted count plays the deck
		/// animation. With medalCount 3: count 1 plays all three, count 2 plays only the deck
		/// animation, and count 4 plays nothing.
		/// </summary>
		public void PlayMedalGetAnimation(int count)
		{
			if (medalCount < count)
			{
				return;
			}

			if (count <= 1)
			{
				GadgetUi.PlayMedalGetAnimation(medalCount);
				StartCoroutine(comboButton.PlayComboButtonSingleLight(medalCount));
			}
			GadgetUi.PlayGadgetDeckAnimation();
		}

		/// <summary>
		/// Enables the combo charge button and plays one double light. The count parameter isn't
		/// read.
		/// </summary>
		public void PlayGetCorrectMemberPointAnimation(int count = 1)
		{
			GadgetUi.ComboChargeButtonEnable();
			StartCoroutine(comboButton.PlayComboButtonDoubleLight(1));
		}

		/// <summary>
		/// The baton-touch hint shows only until hideBatonTouch first runs. After that the flag
		/// stays false, so playBatonTouch does nothing for the rest of this component's life.
		/// </summary>
		private bool isFirstBatonTouch = true;
		public void playBatonTouch()
		{
			if (isFirstBatonTouch)
			{
				_sentaiChangeUi.setBatonTouchText("上フリックでメイン戦隊をえらべ！");
			}
		}

		public void hideBatonTouch()
		{
			if (isFirstBatonTouch)
			{
				isFirstBatonTouch = false;
				_sentaiChangeUi.hideBatonTouchText();
			}
		}
	}
}
