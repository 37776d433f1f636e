/*
 * Drives one card in the battle hand. Init caches the card's action costs, fills the cost texts
 * and the optional card model, and resets every animator. UpdateNavigation then picks which
 * navigation effects to show from the up-flick action type, the current cost, the chain count and
 * the sequence, and it redraws only when one of these changes. Pointer and drag events form a
 * flick: the press hides the card and shows a detail card through HandsUi, dragging moves that
 * card, and release either runs CommandAction or puts everything back. The static prevDir and
 * chargeCountCoroutine are shared by every card instance.
 */
using uTools;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Sentai
{
	/// <summary>
	/// The EventSystem only sends these pointer and drag callbacks while cardImage is a raycast
	/// target, which EnableRaycast switches on and off.
	/// </summary>
	public class BattleCardUi : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IPointerUpHandler, IDragHandler, IPointerClickHandler, IInitializePotentialDragHandler, IEndDragHandler {
		// カードのアニメーション名
		public static readonly string SentaiChangeSlideStateName = "BattleCardSentaiChange";  // 戦隊チェンジ
		/// <summary>
		/// These names go to Animator.Play and must match state names in the animator controllers.
		/// </summary>
		private static readonly string EntryAnimationStateName = "Entry";                     // 出撃
		private static readonly string RapidEntryAnimationStateName = "RapidEntry";           // 速攻出撃
		private static readonly string ChangeAnimationStateName = "Change";                   // 戦隊チェンジ
		private static readonly string LogoAnimationStateName = "Logo";                       // 戦隊ロゴ

		/// <summary>
		/// The serialized model can be null, so the code below checks it before use.
		/// </summary>
		public CardModel cardModel { get{ return _cardModel; } }

		public static readonly string SentaiChangeNavigationStateName = "NavigationSentaiChange";
		public static readonly string SentaiChangeChargeNavigationStateName = "NavigationSentaiChangeCharge";
		public static readonly string DrawCardGetFlashName = "DrawCardGetFlash";

		private static readonly float SentaiChangeChargeCount = 1f;

		[SerializeField]
		private CanvasGroup group = null;
		[SerializeField]
		private Image cardImage = null;
		[SerializeField]
		private CardModel _cardModel = null;
		[SerializeField]
		private SentaiEmblem sentaiEmblem = null;

		[SerializeField]
		private Animator sentaiChangeSlideAnimator = null;				// 選択時の戦隊チェンジアニメ
		[SerializeField]
		private Animator entryAttackAnimator = null;                    // 出撃＆アタック
		[SerializeField]
		private Animator nonEntryAttackAnimator = null;                 // 出撃なしアタック
		[SerializeField]
		private Animator changeAnimator = null;                         // 戦隊チェンジ
		[SerializeField]
		private EnableSenatiChangeNaviAnimControl enableSentaiChange = null;  // 戦隊チェンジ可能
		[SerializeField]
		private NavigationAnimation navigationArrowEntry = null;		// 出撃
		[SerializeField]
		private NavigationAnimation navigationArrowEntryRed = null;     // 出撃
		[SerializeField]
		private NavigationAnimation navigationArrowChange = null;       // 戦隊チェンジ
		[SerializeField]
		private NavigationAnimation navigationSentaiChange = null;		// 戦隊チェンジ
		[SerializeField]
		private NavigationAnimation navigationSentaiChangeCharge = null; // 戦隊チェンジチャージ
		[SerializeField]
		private NavigationAttack navigationAttack = null;				// アタック
		[SerializeField]
		private Animator ssUseAnimator = null;                          // SSアラート

		[SerializeField]
		private Animator drawCardGetAnim = null;                        // アニメーション再生

		[SerializeField]
		private Text textCostUp = null;                                 // 出撃cost
		[SerializeField]
		private Text textCostRight = null;                              // 右ss cost
		[SerializeField]
		private Text textCostLeft = null;                               // 左ss　cost

		[SerializeField]
		private Image sentaiIconFlash = null;							// 戦隊アイコンフラッシュ

		[SerializeField]
		private Image sentaiFrameFlash = null;							// 戦隊アイコン枠フラッシュ
		[SerializeField]
		private uTools.uTweenAlpha sentaiFrameTweenAlpha = null;		// 戦隊アイコン枠フラッシュアニメーション
		[SerializeField]
		private uTools.uTweenScale sentaiFrameTweenScale = null;		// 戦隊アイコン枠フラッシュアニメーション

		[SerializeField]
		private Image ssEffectImage = null;                             // ssエフェクト
		[SerializeField]
		private Sprite entrySprite = null;								// 出撃ナビゲーションのスプライト
		[SerializeField]
		private Sprite[] frameEdgeOrangeSprites = null;					// 戦隊アイコン枠フラッシュの色(赤)
		[SerializeField]
		private Sprite[] ssEffectSprites = null;						// ssエフェクトのスプライト

		[SerializeField]
		private Image cardDisable = null;                               // カード制限
		[SerializeField]
		private Image jewelTopDisable = null;                           // 白石制限
		[SerializeField]
		private Image jewelLeftDisable = null;							// 赤石制限
		[SerializeField]
		private Image jewelRightDisable = null;							// 青石制限
		[SerializeField]
		private Image flash = null;                                     // フラッシュ演出
		
		/// <summary>
		/// Set by Init and cleared by Finalaize. Most members read it without a null check, so they
		/// assume Init has already run.
		/// </summary>
		private BattleCard battleCard;
		public BattleCard BattleCard { get{ return battleCard; } }
		private bool initialized = false;
		public bool Initialized { get{ return initialized; } }

		/// <summary>
		/// Overwritten with the up-flick action on every UpdateNavigation call that passes the
		/// early returns.
		/// </summary>
		public BattleCard.ActionType CurrentType = BattleCard.ActionType.DISCARD;       // 現在の行動種別
		/// <summary>
		/// Changes only when UpdateNavigation actually redraws, so it can lag behind CurrentType.
		/// </summary>
		public BattleCard.ActionType NaviType = BattleCard.ActionType.DISCARD;			// 表示されているナビゲーションの種別

		/// <summary>
		/// Together with prevChainCount, prevSequence and prevNavigationType, this is the snapshot
		/// UpdateNavigation compares against to decide whether to redraw. −1 differs from any
		/// non-negative cost.
		/// </summary>
		private int prevCost = -1;                                      // 直前のアニメーション制御コスト
		private int prevChainCount = -1;								// 直前のアニメーション制御チェイン数
		/// <summary>
		/// Set by EnableDeal. While it is false, the drag handlers ignore input and
		/// UpdateNavigation hides the attack effects.
		/// </summary>
		private bool deal = true;                                       // 操作
		private bool playingSentaiChengeSlide = false;		// 戦隊チェンジスライドアニメーションを再生中か
		public bool PlayingSentaiChengeSlide { get { return playingSentaiChengeSlide; } }
		public int Index{ get; set; }
		public uTools.uTweenAlpha FrameTweenAlpha { get{ return sentaiFrameTweenAlpha; } }
		/// <summary>
		/// The five costs come from GetUseActionCost. A negative value means the action has no cost
		/// shown; for example, OnDrag treats costRight &lt; 0 as "no right skill".
		/// </summary>
		private int costUp = -1;
		private int costRight = -1;
		private int costLeft = -1;
		private int costSentaiChange = -1;
		private int costAttack = -1;
		/// <summary>
		/// Static, so it is shared by all cards. OnInitializePotentialDrag resets it to Neutral,
		/// and OnDrag compares against it to detect a change of direction.
		/// </summary>
		private static FlickDirection prevDir = FlickDirection.Up;
		/// <summary>
		/// Cost at the moment of the press. OnDrag checks skill costs against this snapshot, not
		/// against the live cost.
		/// </summary>
		private int costStartDrug = -1;      // ドラッグ開始時の所持コスト
		private int badgeStartDrug = -1;	// ドラッグ開始時の所持バッジ数
		private bool isPlayed = false;       // 使用済みフラグ
		public bool IsPlayed { get{ return isPlayed; } }
		private bool isStandBy = false;      // スタンバイ中かどうか(主に、連鎖で使用)
		public bool IsStandBy { get{ return isStandBy; } }
		private int chainCount = 1;			// 連鎖の場合の数値
		
		/// <summary>
		/// Static and shared by all cards. It is stopped and cleared when a press starts and when
		/// the pointer returns near the detail card.
		/// </summary>
		private static Coroutine chargeCountCoroutine = null;

		/// <summary>
		/// Kept in step with group.alpha by ShowCard and HideCard.
		/// </summary>
		private bool visibility = true;			// フリップ判定がある状態かどうか

		private bool displayNavigation = false;
		public bool DisplayNavigation
		{ 
			get
			{
				return displayNavigation;
			}
			set
			{
				displayNavigation = value;
			}
		}

		private bool finishedCahrge = false;

		private Vector2 startPosition;

		private SequenceManager.SequenceType prevSequence = SequenceManager.SequenceType.NONE;
		private BattleCard.ActionType prevNavigationType;
		
		/// <summary>
		/// Fetched from this GameObject in Init, where any running tween is stopped.
		/// </summary>
		private uTools.uTweener tweenAnchoredPos = null;
		private uTools.uTweener tweenAlpha = null;
		
		/// <summary>
		/// Set in OnBeginDrag and cleared in OnEndDrag. OnPointerUp reads it to tell a tap from the
		/// end of a drag.
		/// </summary>
		private bool isDrag = false;             // ドラッグしているかどうか
		
		private RectTransform cardRectTrans;
		public RectTransform CardRectTrans{ get{ return cardRectTrans; } }
		public bool Visibility{ get{ return visibility; } }
		
		#region Unity base methods
		
		void Awake()
		{
			cardRectTrans = GetComponent<RectTransform>();
		}
		
		/// <summary>
		/// Keeps the navigation animators in step with the battle time scale, so they slow down or
		/// stop along with the battle.
		/// </summary>
		void Update()
		{
			if (navigationArrowEntry.gameObject.activeSelf)
			{
				navigationArrowEntry.NavigationAnimator.speed = BattleTimeControl.WorldTotalTimeScale;
			}
			if (navigationArrowEntryRed.gameObject.activeSelf)
			{
				navigationArrowEntryRed.NavigationAnimator.speed = BattleTimeControl.WorldTotalTimeScale;
			}
			if (enableSentaiChange.MyAnimator != null && enableSentaiChange.MyAnimator.gameObject.activeSelf)
			{
				// While a detail card is held or the pause scale is zero, the sentai-change effect
				// follows the world scale; otherwise it plays at normal speed.
				if (HandsUi.HandleDetailCard || BattleTimeControl.pauseTimeScale == 0f)
				{
					enableSentaiChange.MyAnimator.speed = BattleTimeControl.WorldTotalTimeScale;
				}
				else
				{
					enableSentaiChange.MyAnimator.speed = 1f;
				}
			}
			if (drawCardGetAnim.gameObject.activeSelf)
			{
				drawCardGetAnim.speed = BattleTimeControl.WorldTotalTimeScale;
			}
		}
		
		#endregion
		
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="card">Card.</param>
		public void Init(BattleCard card)
		{
			// Resetting both action types to DISCARD makes the next UpdateNavigation see a change
			// in action type.
			battleCard = card;
			NaviType = BattleCard.ActionType.DISCARD;
			CurrentType = BattleCard.ActionType.DISCARD;

			// Costs are read once here; UpdateCost reads them again later.
			costUp = battleCard.GetUseActionCost(BattleCard.ActionType.APPEARANCE).cost;
			costRight = card.GetUseActionCost(BattleCard.ActionType.SUPPORT_SKILL1).cost;
			costLeft = card.GetUseActionCost(BattleCard.ActionType.SUPPORT_SKILL2).cost;
			costSentaiChange = card.GetUseActionCost(BattleCard.ActionType.SENTAI_CHANGE).cost;
			costAttack = battleCard.GetUseActionCost(BattleCard.ActionType.ATTACK).cost;

			// Texts are cleared first, so a negative cost leaves its text empty and the attack
			// navigation gets cost −1.
			textCostUp.text = string.Empty;
			textCostRight.text = string.Empty;
			textCostLeft.text = string.Empty;
			navigationAttack.SetCost(-1);

			// isChain is true only when this card continues the current chain and at least one
			// chain step has already happened.
			int chain = BattleChainManager.GetCurrentChainCount();
			bool isChain = false;
			if(BattleChainManager.isChainSuccess(battleCard) && chain > 0)
			{
				isChain = true;
			}
			
			if (costUp >= 0 )
				textCostUp.text = costUp.ToString();
			if(costRight >= 0)
				textCostRight.text = costRight.ToString();
			if(costLeft >= 0)
				textCostLeft.text = costLeft.ToString();
			if (costAttack >= 0)
				navigationAttack.SetCost(costAttack);

			if(cardModel != null)
			{
				bool isEffect = this.BattleCard.IsSkillAddEffect();
				// On low image quality the small card art is loaded instead of the full one.
				if (OptionManager.ImageQualityOption == OptionManager.ImageQuality.Low)
					cardModel.SetCardSmall(battleCard.card.mCard,true);
				else
					cardModel.SetCard(battleCard.card.mCard,true);

				cardModel.SetUpCost(costUp,isChain);
				cardModel.SetRightCost(costRight, isEffect);
				cardModel.UpdateCost(BattleCardManager.Cost,isChain);
			}
			Debug.Log(battleCard.card.mCard.name + costRight);
			// Only a card with a positive right-skill cost gets an SS effect icon.
			if(costRight > 0)
			{
				// スーパースキルの効果アイコンを設定
				MSkill ssParam = MasterDataSkill.GetSKillData(card.card.mCard.ssid1);
				// The skill type is 1-based. Type 1 selects element 0, so the type must lie
				// between 1 and the length of ssEffectSprites.
				ssEffectImage.sprite = ssEffectSprites[ssParam.type-1];

			}

			// A snapshot that cannot match the current state forces the next UpdateNavigation to
			// redraw.
			prevNavigationType = BattleCard.ActionType.NONE;
			prevCost = -1;
			
			SetInvisibleAnimation();
			
			// These are plain assignments, so a second Init replaces the handlers instead of
			// adding more.
			navigationArrowChange.OnFinishedNavigationArrowAnimationEvent = OnFinishedNavigationArrowChange;
			navigationArrowEntry.OnFinishedNavigationArrowAnimationEvent = OnFinishedNavigationArrowEntry;

			// シルエット変更
			int sid = card.card.mSentai.sid;
			navigationSentaiChange.ChanageLogoSprite(HandsUi.GetSmallLogo(sid));
			
			// Every card starts white, and in debug-model mode it also starts as a raycast target.
			UpdateEnableCardColor(true);

			// 戦隊変更可能コマンドは、バトル開始演出までは表示しない
			enableSentaiChange.gameObject.SetActive(false);
			
			// The tweens are optional components. Stopping them keeps motion left over from an
			// earlier use from carrying into this card.
			tweenAnchoredPos = GetComponent<uTools.uTweenAnchoredPosition>();
			tweenAlpha = GetComponent<uTools.uTweenAlpha>();
			if (tweenAnchoredPos != null)
			{
				tweenAnchoredPos.Stop();
			}
			if (tweenAlpha != null)
			{
				tweenAlpha.Stop();
			}
			
			SetStandByChain(false);
			
			isPlayed = false;
			
			ShowCard();
			
			// Set before the debug branch. UpdateNavigation returns early until this flag is true.
			initialized = true;

			// In debug-model mode the 3D card model is drawn and the flat image and cost texts are
			// hidden. Otherwise the model is turned off and the disable overlays are destroyed.
			if (SingletonMonoBehaviour<BattleManager>.Instance.debugCardModel)
			{
				cardImage.color = Color.clear;
				textCostUp.gameObject.SetActive(false);
				textCostRight.gameObject.SetActive(false);
				textCostLeft.gameObject.SetActive(false);
			}
			else
			{
				cardModel.gameObject.SetActive(false);
				
				// After Destroy, Unity's null comparison on these fields turns true, so the null
				// checks in UpdateCostColor skip them from then on.
				if(cardDisable != null)
					Destroy(cardDisable.gameObject);

				if(jewelTopDisable != null)
					Destroy(jewelTopDisable.gameObject);
				
				if(jewelLeftDisable != null)
					Destroy(jewelLeftDisable.gameObject);
				
				if(jewelRightDisable != null)
					Destroy(jewelRightDisable.gameObject);
			}
		}
		
		/// <summary>
		/// 解放
		/// </summary>
		public void Finalaize()
		{
			// After this, UpdateNavigation returns early until Init runs again.
			battleCard = null;
			initialized = false;
			
			SetInvisibleAnimation();
		}
		
		/// <summary>
		/// カードの見た目を表示しないアニメーションの設定（表示しないアニメーションがあるアニメーターを非アクティブにするで代用）
		/// </summary>
		public void SetInvisibleAnimation()
		{
			// Hiding is done by deactivating each animator's GameObject; the animators are not
			// switched to an empty state.
			entryAttackAnimator.gameObject.SetActive(false);
			nonEntryAttackAnimator.gameObject.SetActive(false);
			changeAnimator.gameObject.SetActive(false);
			navigationSentaiChange.gameObject.SetActive(false);
			navigationSentaiChangeCharge.gameObject.SetActive(false);
			navigationAttack.gameObject.SetActive(false);
			sentaiFrameFlash.gameObject.SetActive(false);
			ssUseAnimator.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// デッキの回転開始時のカード操作などの有効設定
		/// </summary>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		public void EnableDeal(bool enable, bool changeCardColor = true)
		{
			// Turns input, card tint and navigation on or off together. changeCardColor lets a
			// caller keep a tint it set itself.
			deal = enable;
			EnableRaycast(enable);
			if (changeCardColor)
			{
				// DealManagerの中で色を変えて上書きしてしまうため新規処理が止まらないように
				UpdateEnableCardColor(enable);
			}
			UpdateNavigation();
		}

		/// <summary>
		/// カードの操作に対する有効設定
		/// </summary>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		public void EnableRaycast(bool enable)
		{
			cardImage.raycastTarget = enable;
		}

		/// <summary>
		/// カードの画像の色設定
		/// </summary>
		/// <param name="col">Col.</param>
		public void UpdateCardColor(Color col)
		{
			// The cost texts take their colour from the card image, so they have to be updated
			// after it.
			cardImage.color = col;
			UpdateCostColor();
		}

		/// <summary>
		/// コストテキストの色更新
		/// </summary>
		public void UpdateCostColor()
		{
			Color col = (cardImage.color);
			
			BattleCard.ActionType up = BattleManager.GetUpActionType(battleCard);
			// The up cost is grayed when the up action is ATTACK or NONE and the card is not a
			// sentai-change target; the other costs follow the card colour.
			bool upGray = (up == BattleCard.ActionType.ATTACK || up == BattleCard.ActionType.NONE) && !BattleManager.JudgeSentaiChange(battleCard);
			textCostUp.color = upGray ? Color.gray : col;
			textCostLeft.color = col;
			textCostRight.color = col;
			navigationAttack.SetColor(col);
			
			// Each overlay shows while the current cost is below that action's cost. For example,
			// cost 3 with costUp 5 shows jewelTopDisable. A negative action cost never shows its
			// overlay.
			if(jewelTopDisable != null)
				jewelTopDisable.gameObject.SetActive(BattleCardManager.Cost < costUp);
			
			if(jewelLeftDisable != null)
				jewelLeftDisable.gameObject.SetActive(BattleCardManager.Cost < costLeft);
			
			if(jewelRightDisable != null)
				jewelRightDisable.gameObject.SetActive(BattleCardManager.Cost < costRight);
		}
		
		/// <summary>
		/// In debug-model mode this tints the model and also switches the raycast. In normal mode
		/// it changes only the image colour and leaves input as it is.
		/// </summary>
		public void UpdateEnableCardColor(bool enable)
		{
			if (SingletonMonoBehaviour<BattleManager>.Instance.debugCardModel)
			{
				if (enable)
				{
					cardModel.color = Color.white;
					EnableRaycast(true);
				}
				else
				{
					cardModel.color = Color.gray;
					EnableRaycast(false);
				}
				UpdateCostColor();
			}
			else
			{
				if (enable)
				{
					UpdateCardColor(Color.white);
				}
				else
				{
					UpdateCardColor(Color.gray);
				}
			}	
		}
		
		/// <summary>
		/// 戦隊アイコンフラッシュ有効状態更新
		/// </summary>
		public void UpdateSentaiIconFlash()
		{
			sentaiIconFlash.gameObject.SetActive(BattleManager.CheckFieldSentai(battleCard));
		}
		
		/// <summary>
		/// force redraws even when nothing in the snapshot has changed.
		/// </summary>
		public void UpdateNavigation(bool force = false)
		{
			if (!initialized)
			{
				return;
			}
			
			UpdateSentaiIconFlash();
			
			// With navigation switched off, every effect is hidden, but the snapshot is kept as it
			// is.
			if (!displayNavigation)
			{
				SetInvisibleAnimation();
				return;
			}
			
			UpdateCostColor();
			
			// canOnlySentaiChange is worked out again inside the redraw branch; this value is used
			// only for the stage check just below.
			bool canOnlySentaiChange = BattleManager.CanOnlySentaiChange();

			// 戦隊・戦術変更可能演出は、戦隊・戦術変更出来ない場合は表示しない
			if(!BattleStageManager.CanSentaiChange())
			{
				// 戦隊チェンジ不可
				canOnlySentaiChange = false;
				// When the stage forbids sentai change, the enable effect is hidden right away,
				// even if no redraw follows.
				enableSentaiChange.gameObject.SetActive(canOnlySentaiChange);
			}

			// These four values form the snapshot compared with the prev* fields below.
			BattleCard.ActionType upActionType = BattleManager.GetUpActionType(battleCard);
			int cost = BattleCardManager.Cost;
			int chain = BattleChainManager.GetCurrentChainCount();
			SequenceManager.SequenceType sequence = SequenceManager.GetCurrentSequenceType();
			
			// 戦隊チェンジトレーの状態を保持
			CurrentType = upActionType;

						
			// While dealing is off, the attack effects are hidden. Setting the previous type to
			// DISCARD makes the next call with another up action redraw.
			if (!deal)
			{
				entryAttackAnimator.gameObject.SetActive(false);
				nonEntryAttackAnimator.gameObject.SetActive(false);
				sentaiFrameFlash.gameObject.SetActive(false);
				ssUseAnimator.gameObject.SetActive(false);
				
				prevNavigationType = BattleCard.ActionType.DISCARD;
			}
			else if (upActionType != prevNavigationType || cost != prevCost || chain != prevChainCount || sequence != prevSequence || force)
			{
				// 状態に変化があった場合、一度けす
				SetInvisibleAnimation();
				
				// Every case checks whether the card is usable against costAttack. For example,
				// cost 4 with costAttack 5 hides the arrow and grays the card.
				bool enableUseCard = BattleCardManager.Cost >= costAttack;
				canOnlySentaiChange = BattleManager.CanOnlySentaiChange();
				string nextAnimate = EntryAnimationStateName;
				
				// The enable effect appears only after the battle start sequence, and only when
				// sentai change is the one allowed move.
				enableSentaiChange.gameObject.SetActive(canOnlySentaiChange && SequenceManager.IsBattleStart);

				switch (upActionType)
				{
					case BattleCard.ActionType.SENTAI_CHANGE:
						// Before the battle start sequence, a sentai-change card shows the entry
						// arrow instead of the change effect.
						if(!SequenceManager.IsBattleStart)
						{
							// バトル開始演出まで入れ替え不可演出
							navigationArrowEntry.gameObject.SetActive(true);
							entryAttackAnimator.Play(EntryAnimationStateName, -1, 0f);
							UpdateEnableCardColor(true);
						}
						else // バトル開始演出後にフィールドが空 or 戦隊チェイン状態の時
						{
							MCharacter c = battleCard.card.mCharacter;
							// The logo comes from the character's sentai id.
							enableSentaiChange.ChanageLogoSprite(sentaiEmblem.GetSmallLogo(c.sid));
							// 戦隊チェンジ可能演出は、戦隊チェンジ不可能な場合は表示しない
							enableSentaiChange.gameObject.SetActive(canOnlySentaiChange);
						}
						break;
					
					case BattleCard.ActionType.SENTAI_CHANGE_APPEARANCE:
					case BattleCard.ActionType.APPEARANCE:
						navigationArrowEntry.gameObject.SetActive(enableUseCard);
						
						if (enableUseCard)
						{
							entryAttackAnimator.Play(EntryAnimationStateName, -1, 0f);
							UpdateEnableCardColor(true);
                        }
						else
						{
							UpdateEnableCardColor(false);
						}
						// The frame flash always restarts here. Its sprite depends on rarity, not
						// on the index passed in.
						UpdateFrameEdgeColor(0);
						// The SS alert appears only when CanUseRightSS passes for this action
						// type.
						if (CanUseRightSS(upActionType))
						{
							ssUseAnimator.gameObject.SetActive(true);
						}
						break;
					
					case BattleCard.ActionType.SENTAI_CHANGE_CHAIN:
					case BattleCard.ActionType.ATTACK:
						nonEntryAttackAnimator.gameObject.SetActive(enableUseCard);
						
						if (enableUseCard)
						{
							// nextAnimate is still the Entry state name; here it plays on the
							// non-entry animator.
							nonEntryAttackAnimator.Play(nextAnimate, -1, 0f);
							UpdateEnableCardColor(true);
                        }
						else
						{
							UpdateEnableCardColor(false);
						}
						
						if (CanUseRightSS(upActionType))
						{
							ssUseAnimator.gameObject.SetActive(true);
						}
						break;
					
					case BattleCard.ActionType.NONE:
						enableSentaiChange.gameObject.SetActive(false);
						UpdateEnableCardColor(false);
						break;
				}
				
				// The snapshot is stored only after a redraw, so the next call redraws only when
				// something has changed.
				NaviType = upActionType;
				prevNavigationType = upActionType;
				prevCost = cost;
				prevChainCount = chain;
				prevSequence = sequence;
			}
		}
		
		/// <summary>
		/// 戦隊アイコン枠フラッシュの色を更新
		/// </summary>
		public void UpdateFrameEdgeColor(int index)
		{
			// Colour and scale are reset before the tweens replay, so each flash starts from full
			// white at unit scale.
			sentaiFrameFlash.color = Color.white;
			sentaiFrameFlash.transform.localScale = Vector3.one;
			sentaiFrameFlash.gameObject.SetActive(true);
			sentaiFrameTweenAlpha.RePlay();
			sentaiFrameTweenScale.RePlay();
			sentaiFrameFlash.sprite = GetFrameEdgeColor(index);
		}

		private Sprite GetFrameEdgeColor(int index)
		{
			CardModel.Rarity rarity = CardModelManager.GetRarity(battleCard.card.mCard);
			// Normal has no sprite of its own and uses NPlus's.
			if(rarity == CardModel.Rarity.Normal){
				rarity = CardModel.Rarity.NPlus;
			}
			// The rarity enum value minus one is the index, so element k−1 holds the sprite for
			// the rarity whose value is k.
			return frameEdgeOrangeSprites[(int)rarity-1];
		}
		
		public void SetFrameEdgeAnimation(bool enable)
		{
			// Does nothing while the frame flash is inactive; otherwise it pauses or resumes its
			// alpha tween.
			if (!sentaiFrameFlash.IsActive()) return;
			
			uTools.uTweenAlpha tween = sentaiFrameFlash.GetComponent<uTools.uTweenAlpha>();
			if (enable)
			{
				tween.Resume();
			}
			else
			{
				tween.Pause();
			}
		}
		
		public void UpdateCost()
		{
			// Costs are left unchanged until a master sentai is on the field.
			if (BattleManager.FieldMasterSentai == null)
			{
				return;
			}
			
			// Same cost refresh as in Init, but the card art is not reloaded.
			costUp = battleCard.GetUseActionCost(BattleCard.ActionType.APPEARANCE).cost;
			costRight = battleCard.GetUseActionCost(BattleCard.ActionType.SUPPORT_SKILL1).cost;
			costLeft = battleCard.GetUseActionCost(BattleCard.ActionType.SUPPORT_SKILL2).cost;
			costSentaiChange = battleCard.GetUseActionCost(BattleCard.ActionType.SENTAI_CHANGE).cost;
			costAttack = battleCard.GetUseActionCost(BattleCard.ActionType.ATTACK).cost;

			textCostUp.text = string.Empty;
			textCostUp.text = string.Empty;
			textCostRight.text = string.Empty;
			textCostLeft.text = string.Empty;
			navigationAttack.SetCost(-1);

			int chain = BattleChainManager.GetCurrentChainCount();
			bool isChain = false;
			if(BattleChainManager.isChainSuccess(battleCard) && chain > 0)
			{
				isChain = true;
			}
			
			if (costUp >= 0 )
				textCostUp.text = costUp.ToString();
			if(costRight >= 0)
				textCostRight.text = costRight.ToString();
			if(costLeft >= 0)
				textCostLeft.text = costLeft.ToString();
			if (costAttack >= 0)
				navigationAttack.SetCost(costAttack);

			if(cardModel != null)
			{
				bool isEffect = this.BattleCard.IsSkillAddEffect();
				cardModel.SetUpCost(costUp,isChain);
				cardModel.SetRightCost(costRight,isEffect);
				cardModel.UpdateCost(BattleCardManager.Cost,isChain);
			}
		}

		#region Drag Events

		public void OnBeginDrag(PointerEventData eventData)
		{
			// All drag handlers share this guard, so a drag that starts while dealing is off never
			// sets isDrag.
			if (!deal || !HandsUi.Visible || !HandsUi.EnableDeal || !gameObject.activeInHierarchy)
			{
				return;
			}
			
			isDrag = true;
		}
				
		public void OnDrag(PointerEventData eventData)
		{
			if (!deal || !HandsUi.Visible || !HandsUi.EnableDeal || !gameObject.activeInHierarchy)
			{
				return;
			}

			Vector2 pos = HandsUi.ShowPosition;
			// The pointer's offset from the detail card's anchor; it is used only for the
			// "returned to centre" check.
			Vector2 currentPos = eventData.position - HandsUi.DetailCardAnchoredPos;

			FlickDirection direction = CheckFlickDirection(startPosition, eventData.position);
			
			// Comparing squared lengths avoids a square root. Within 10 units of the anchor, the
			// drag counts as pulled back.
			float drugAreaRadius = 10.0f;	// 拡張時に影響を受けないのでサイズを直で保持

			// A change of direction stops HandsUi's flick flash.
			if (prevDir != direction)
			{
				HandsUi.StopFlickFlashBase();
			}

			// The cancel sound plays on every drag event while the pointer stays inside the
			// radius.
			if (currentPos.sqrMagnitude < Mathf.Pow(drugAreaRadius, 2))
			{
				if (chargeCountCoroutine != null)
				{
					StopCoroutine(chargeCountCoroutine);
				}
				chargeCountCoroutine = null;
				finishedCahrge = false;
				
				// ドラッグ戻し
				AtomSoundManager.PlaySe(SeCue.button_cancel);
			}
			else
			{
				BattleCard.ActionType upActionType = BattleManager.GetUpActionType(battleCard);

				// The offset is capped at 170 units. For example, diff (300,400) has length 500,
				// so it becomes (0.6,0.8)×170 = (102,136).
				int flickLengthLimit = 170;
				Vector2 diff = eventData.position - startPosition;
				Vector2 normal = diff.normalized;
				if (diff.sqrMagnitude > Mathf.Pow(flickLengthLimit, 2))
				{
					diff = normal * flickLengthLimit;
				}
				
				int beforeCost = costStartDrug;
				// Set to false when the action for this direction is not available at all.
				bool changeTypeAndCheck = true;
				// A bitmask of met conditions: 1 means the cost is affordable, 2 means the V cost
				// is available, 4 means the SS condition is met. A short cost plus an unmet
				// condition gives 7 & ~1 & ~4 = 2.
				int freeButton = 7;
				bool sentaiChangeTarget = BattleManager.JudgeSentaiChange(battleCard);
				bool canOnlySentaiChange = BattleManager.CanOnlySentaiChange();
				
				switch (direction)
				{
					case FlickDirection.Right:
						
						if (costRight < 0 || !CanFlickRight())
						{
							// 右スキルではない
							changeTypeAndCheck = false;
						}
						// The cost is checked against the snapshot from the press. A negative
						// costRight never clears bit 1.
						if (costRight > beforeCost)
						{
							// 発動コストが足りない
							freeButton &= ~1;
						}
						if (!BattleCardManager.IsSSUseVCost(battleCard.card.mCard))
						{
							// Vコストがない
							freeButton &= ~2;
						}
						if (!SsUseCondition.Check(battleCard.card, battleCard.card.mCard.ssid1))
						{
							// SS発動コンディションを満たしていない
							freeButton &= ~4;
						}
						
						// Horizontal flicks move the detail card only along x.
						HandsUi.MoveDetailCard(new Vector2(diff.x, 0), direction, changeTypeAndCheck, freeButton, false);
						break;
						
					case FlickDirection.Left:
						// The left skill is also unavailable while sentai change is the only
						// allowed move. Its SS condition uses ssid2.
						if (costLeft < 0 || canOnlySentaiChange)
						{
							// 左スキルではない
							changeTypeAndCheck = false;
						}
						if (costLeft > beforeCost)
						{
							// 発動コストが足りない
							freeButton &= ~1;
						}
						if (!BattleCardManager.IsSSUseVCost(battleCard.card.mCard))
						{
							// Vコストがない
							freeButton &= ~2;
						}
						if (!SsUseCondition.Check(battleCard.card, battleCard.card.mCard.ssid2))
						{
							// SS発動コンディションを満たしていない
							freeButton &= ~4;
						}
						
						HandsUi.MoveDetailCard(new Vector2(diff.x, 0), direction, changeTypeAndCheck, freeButton, false);
						break;
						
					case FlickDirection.Up:
						// prevDir is Neutral after a press, so the first move into Up also plays
						// the sound.
						if (prevDir != FlickDirection.Up)
						{
							AtomSoundManager.PlaySe(SeCue.battle_flick);
						}

						// チュートリアルと共闘ミッションバトルのチュートリアルでSSのフリックを禁止
						if(BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_3
						&& (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageFirstSSCardGet) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageFirstSS_Red)))
						{
							changeTypeAndCheck = false;
						}

						// For sentai change, MoveDetailCard gets true as its last argument, unlike
						// the other up actions.
						if (upActionType == BattleCard.ActionType.SENTAI_CHANGE)
						{
							if (!sentaiChangeTarget || !BattleStageManager.CanSentaiChange())
							{
								// 戦隊チェンジ対象外、または戦隊チェンジできない
								changeTypeAndCheck = false;
							}
							if (costSentaiChange > beforeCost)
							{
								// 発動コストが足りない
								freeButton &= ~1;
							}
							HandsUi.MoveDetailCard(new Vector2(0, diff.y), direction, changeTypeAndCheck, freeButton, true);
							// フリックしたら戦隊チェンジ
							if (chargeCountCoroutine == null && sentaiChangeTarget && HandsUi.ValidSentaiChangeFlickLength <= diff.sqrMagnitude && battleCard.GetUseActionCost(BattleCard.ActionType.SENTAI_CHANGE).cost <= BattleCardManager.Cost && BattleStageManager.CanSentaiChange())
							{
								HandsUi.MoveDetailCard(new Vector2(0, diff.y), direction, changeTypeAndCheck, freeButton, true);
							}
						}
						else if (upActionType == BattleCard.ActionType.SENTAI_CHANGE_APPEARANCE)
						{
							// Entry into a sentai change is priced with the attack cost.
							if (costAttack > beforeCost)
							{
								// 発動コストが足りない
								freeButton &= ~1;
							}
							
							HandsUi.MoveDetailCard(new Vector2(0, diff.y), direction, changeTypeAndCheck, freeButton, false);
						}
						else if (upActionType == BattleCard.ActionType.ATTACK || upActionType == BattleCard.ActionType.APPEARANCE)
						{
							// チュートリアル後はアタック可能な場合にチェインアタック演出が出るように
							if(canOnlySentaiChange || !BattleStageManager.CanChain())
							{
								changeTypeAndCheck = false;
							}
							// チェインアタック可能か
							else if (BattleChainManager.isChainSuccess(battleCard) || BattleChainManager.GetCurrentChainCount() == 0)
							{
								if (costAttack > beforeCost)
								{
									// 発動コストが足りない
									freeButton &= ~1;
								}
								
								HandsUi.MoveDetailCard(new Vector2(0, diff.y), direction, changeTypeAndCheck, freeButton, false);
							}
						}
						else if (upActionType == BattleCard.ActionType.SENTAI_CHANGE_CHAIN)
						{
							if(!BattleStageManager.CanChain())
							{
								changeTypeAndCheck = false;
							}
							else
							{
								if (costAttack > beforeCost)
								{
									// 発動コストが足りない
									freeButton &= ~1;
								}
								
								HandsUi.MoveDetailCard(new Vector2(0, diff.y), direction, changeTypeAndCheck, freeButton, false);
							}
						}
						break;
						
					case FlickDirection.Down:
						// A downward flick is never marked as a valid action; the card only
						// follows vertically.
						changeTypeAndCheck = false;
						
						HandsUi.MoveDetailCard(new Vector2(0, diff.y), direction, changeTypeAndCheck, freeButton, false);
						break;
				}
				
				// The HP bar pre-damage animation stops for every direction except Down.
				if (direction != FlickDirection.Down)
				{
					BattleManager.PreDamageFixingHpBarAnimStop();
				}
				
				// Updated only outside the return radius, so going back to the centre keeps the
				// last direction.
				prevDir = direction;
			}
		}
		
		/// <summary>
		/// チャージカウント時
		/// </summary>
		private IEnumerator CountCharge()
		{
			yield break;
		}

		public void DrawFlash()
		{
			// The coroutine runs on this card, so deactivating the card also stops it.
			StartCoroutine(newFlashAnimationStart());
		}

		public bool isDrawFlash()
		{
			// True while the draw flash is playing; the coroutine turns the object off when it
			// ends.
			return drawCardGetAnim.gameObject.activeSelf;
		}

		private IEnumerator newFlashAnimationStart()
		{
			// The animator is activated, played on the next frame, and checked one frame after
			// that, so its state info reports the new state.
			drawCardGetAnim.gameObject.SetActive(true);

			yield return new WaitForEndOfFrame();
			drawCardGetAnim.Play(DrawCardGetFlashName, -1, 0f);

			yield return new WaitForEndOfFrame();

			// Polls every 0.1 s until one full pass of the state is done (normalizedTime above 1).
			// WaitForSeconds uses scaled time.
			while (drawCardGetAnim.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1.0f)
			{
				yield return new WaitForSeconds(0.1f);
			}
			drawCardGetAnim.gameObject.SetActive(false);

			yield break;
		}

		private IEnumerator flashAnimation()
		{
			// Uses the longest tween on the flash object as its clock. If no tween has a positive
			// duration, it turns the flash off and stops.
			float count = 0f;
			finishedCahrge = false;
			float maxDuration = 0;
			uTools.uTweener maxDurationTween = null;
			flash.gameObject.SetActive (true);

			uTools.uTweener[] tweenerList = flash.GetComponents < uTools.uTweener > ();

			int max = tweenerList.Length;
			for (int i = 0; i < max; i++) {
				if (maxDuration < tweenerList[i].duration) {
					maxDuration = tweenerList[i].duration;
					maxDurationTween = tweenerList[i];
				}
				tweenerList[i].RePlay();
			}
			if (null == maxDurationTween) {
				flash.gameObject.SetActive(false);
				yield break;
			}

			while (maxDurationTween.isActiveAndEnabled) {

				// PingPong with length 0.5 rises and then falls across the tween: factor 0.3 gives
				// 0.3 and factor 0.7 gives 0.3, peaking at 0.5 halfway.
				float emission = Mathf.PingPong(maxDurationTween.factor, 0.5f);
				if(cardModel != null)
				{
					cardModel.emission = new Color ( emission, emission, emission, 1f );
				}
				

				yield return 0;
			}

			if(cardModel != null)
			{
				// Emission is reset to black after the tween ends, so the model does not stay lit.
				cardModel.emission = new Color ( 0f, 0f, 0f, 1f );
			}
			flash.gameObject.SetActive(false);

			yield break;
		}


		
		public void OnEndDrag(PointerEventData eventData)
		{
			if (!deal || !HandsUi.Visible || !HandsUi.EnableDeal || !gameObject.activeInHierarchy)
			{
				return;
			}
			
			Vector2 diff = eventData.position - startPosition;
			FlickDirection direction = CheckFlickDirection(startPosition, eventData.position);
			
			// && binds tighter than ||. Down needs the sentai-change distance and every other
			// direction needs ValidFlickLength; both are compared with the squared length.
			if (direction != FlickDirection.Down && diff.sqrMagnitude >= HandsUi.ValidFlickLength ||
			    direction == FlickDirection.Down && diff.sqrMagnitude >= HandsUi.ValidSentaiChangeFlickLength)
			{
				CommandAction(direction);
			}
			else 
			{
				// A flick that is too short puts the card back the same way a tap does.
				ShowCard();
				
				// カードアイテム描画物リセット
				HandsUi.HideDetailCard();						// 詳細カードの非アクティブ化
				HandsUi.ShowSameSentaiGuide();					// 同じ戦隊のカードがあるならば、ガイドを表示する
				HandsUi.ResetStandBy(this);							// フリック中止時に、戦隊カードを通常状態にする
			}
			
			isDrag = false;
		}

		public void CommandAction(FlickDirection dir)
		{
			// Stays NOT unless a command succeeds. NOT makes the tail below restore the card;
			// anything else commits the flick.
			BattleCard.UseCardType  usableCard = BattleCard.UseCardType.NOT;
			BattleCard.ActionType upActionType = BattleManager.GetUpActionType(battleCard);
			bool sentaiChangeTarget = BattleManager.JudgeSentaiChange(battleCard);

			// master is needed only for the voice line and is skipped when the card has no data.
			MCharacter master = null;
			if (battleCard.card != null)
			{
				master = battleCard.card.mCharacter;
			}
			
			switch (dir )
			{
				// 右スキルは右スキルアクションかどうかを判定し、アクションが行えない場合は、カードを元にもどす
				case FlickDirection.Right:
					
					// スーパースキルを使用可能判定
					if (CanUseRightSS(upActionType))
					{
						Debug.Log(" ---- サポート1");
						usableCard = battleCard.CommandSupportSkill(0);
						
						if (usableCard != BattleCard.UseCardType.NOT)
						{
							HandsUi.EnableSkill();
						}
						
						ShowCard();
						
						if (usableCard != BattleCard.UseCardType.NOT)
						{
							// フラッシュステータスを待機状態に戻す
							HandsUi.ResetStandByAll();
						}
					}
					break;
				
				// 左スキルは今のところ仕様不可なので、使用不可を判定し、アクションが行えない場合は、カードを元にもどす
				case FlickDirection.Left:
					
					break;
				
				// 戦隊チェンジか、アタックアクションの判定を行う
				case FlickDirection.Up:

					// 共闘ミッションチュートリアルで退却後に戦隊カードを出してしまうのを回避
					if(BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_3
					   && (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageFirstSSCardGet) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageFirstSS_Red)))
					{
						break;
					}
					
					if (upActionType == BattleCard.ActionType.SENTAI_CHANGE && BattleStageManager.CanSentaiChange())
					{
						// 未出撃カードもしくは、カード戦隊が一致している場合変身可能
						usableCard = battleCard.CommandUp();
						
						if (usableCard != BattleCard.UseCardType.NOT)
						{
							HandsUi.StartSentaiChangeCardsSlide(this);
						}
						
						HandsUi.VisibleNavigationSentaiChange(false);
						HandsUi.VisibleNavigationSentaiChangeArrow(false);
						
						if (usableCard != BattleCard.UseCardType.NOT)
						{
							if (master != null)
							{
								SoundUtility.PlayColorVoice((Character.Color)master.color, (Character.SexType)master.sex);
							}
                            
                            // コマンド処理終了までは、デッキの回転を停止
							HandsUi.SetDealingCard(false, "sentaiChange");
							HandsUi.EnableSentaiChain();
							
							// フラッシュステータスを待機状態に戻す
							HandsUi.ResetStandByAll();
						}
					}
					else
					{
						// エントリー演出アタックが出来る場合は、アタック演出に切り替える
						
						// アタックかエントリーが出来る場合
						if (upActionType == BattleCard.ActionType.ATTACK || upActionType == BattleCard.ActionType.APPEARANCE || upActionType == BattleCard.ActionType.SENTAI_CHANGE_APPEARANCE)
						{
							// The break exits the switch whenever chaining is allowed, so the
							// chain-attack block below is reached only for other action types or
							// when chaining is not allowed.
							if(BattleStageManager.CanChain())
							{
								if (BattleChainManager.isChainSuccess(battleCard) || BattleChainManager.GetCurrentChainCount() == 0)
								{
									Debug.Log(" ---- アタック");
									// スタンバイ中のカードに追加
									HandsUi.AddStandByCard(this);
									
									usableCard = battleCard.CommandAttack();
									if (usableCard != BattleCard.UseCardType.NOT)
									{
										if (master != null)
										{
											SoundUtility.PlayColorVoice((Character.Color)master.color, (Character.SexType)master.sex);
										}
										HandsUi.StartAttackCardsSlide();
									}
								}
								break;
							}
						}
						
						// 戦隊チェイン状態の場合は、戦隊チェインアタック演出を再生する
						if(BattleStageManager.CanChain() && upActionType == BattleCard.ActionType.SENTAI_CHANGE_CHAIN)
						{
							Debug.Log(" ---- 戦隊チェインアタック");
							// スタンバイ中のカードに追加
							HandsUi.AddStandByCard(this);
							
							usableCard = battleCard.CommandAttack();
							if (usableCard != BattleCard.UseCardType.NOT)
							{
								if (master != null)
								{
									SoundUtility.PlayColorVoice((Character.Color)master.color, (Character.SexType)master.sex);
								}
								HandsUi.StartAttackCardsSlide();
								HandsUi.EnableChain();
							}
						}
					}
					break;
				
				// 下にフリックした場合は何もしない
				case FlickDirection.Down:
					
					break;
			}
			
			// 同じ戦隊のカードがあるならば、ガイドを表示する
			HandsUi.ShowSameSentaiGuide();
			// フリック判定後に、デッキのナビゲーションを更新
			HandsUi.UpdateCardNavigation();
			
			// Restore path: show the card again, hide the detail card, and clear stand-by.
			if (usableCard == BattleCard.UseCardType.NOT)
			{
				// カードを元の位置にもどす
				ShowCard();
				HandsUi.HideDetailCard();						// 詳細カードの非アクティブ化
				HandsUi.ShowSameSentaiGuide();					// 同じ戦隊のカードがあるならば、ガイドを表示する
				HandsUi.ResetStandBy(this);						// フリック中止時に、戦隊カードを通常状態にする
			}
			else
			{
				// カードアイテム描画物リセット
				HandsUi.SetDealingCard(false, "drag");			// デッキを回転禁止に設定
				
				HandsUi.SlideDetailCard(dir);					// 詳細カードのスライド開始
				
				isPlayed = true;	// 使用状態に設定（エフェクトの制御に必要）
				BattleManager.UIControl.SetEnableSentaiChangeButton(false);

				// In tutorial stages each successful command moves on one step: the first step
				// that has been reached but not yet ended gets its end flag set.
				if(BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1)
				{
					if(TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageCombo2)
						&& !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageCombo3))
					{
						BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageCombo3);
					}
					else if(TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageCombo5)
						&& !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageCombo6))
					{
						BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageCombo6);
					}
					else if(TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Combo2)
						&& !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Combo2End))
					{
						BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageBattle2Combo2End);
					}
					else if(TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Combo4)
						&& !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Combo4End))
					{
						BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageBattle2Combo4End);
					}
				}
				else if(BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2)
				{
					// Same step-by-step advance for the second tutorial stage, checked in order.
					if(TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo2)
					   && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo2End))
					{
						BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo2End);
					}
					else if(TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo4)
						&& !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo4End))
					{
						BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo4End);
					}
					else if(TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo7)
						&& !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo7End))
					{
						BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo7End);
					}
					else if(TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2SentaiChange)
						&& !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2SentaiChange2))
					{
						BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2SentaiChange2);
					}
					else if(TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo12)
						&& !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo12End))
					{
						BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo12End);
					}
				}
			}
		}
		
		public void OnInitializePotentialDrag(PointerEventData eventData)
		{
			// Runs on press, before any drag starts, and only when the hit object is the card
			// image itself.
			if (!deal || !HandsUi.Visible || !HandsUi.EnableDeal || !gameObject.activeInHierarchy || eventData.pointerCurrentRaycast.gameObject != cardImage.gameObject)
			{
				return;
			}
			
			// Start position, cost and badge count are saved here so OnDrag and OnEndDrag measure
			// against the press.
			startPosition = eventData.pressPosition;
			costStartDrug = BattleCardManager.Cost;
			int sentaiId = battleCard.card.mSentai.sid;
			badgeStartDrug = BadgeManager.GetBadge(sentaiId);
			
			// Neutral ensures the first Up move plays the flick sound and any direction counts as
			// a change.
			prevDir = FlickDirection.Neutral;
			if (chargeCountCoroutine != null)
			{
				StopCoroutine(chargeCountCoroutine);
			}
			chargeCountCoroutine = null;
			finishedCahrge = false;
			
			// The hand card is hidden while the detail card stands in for it at the same screen
			// position.
			HideCard();

			// 詳細カードの表示
			HandsUi.ShowDetailCard(battleCard, cardImage.sprite, textCostUp.text, textCostRight.text, textCostLeft.text, gameObject.transform.position);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// A click outside the card image is ignored. A click on it restores the card and hides
			// the detail card.
			if (eventData.pointerCurrentRaycast.gameObject != cardImage.gameObject)
			{
				return;
			}

			ShowCard();
			
			// カードアイテム描画物リセット
			HandsUi.HideDetailCard();						// 詳細カードの非アクティブ化
			HandsUi.ShowSameSentaiGuide();					// 同じ戦隊のカードがあるならば、ガイドを表示する
			HandsUi.ResetStandBy(this);						// フリック中止時に、戦隊カードを通常状態にする
		}
		
		public void OnPointerDown(PointerEventData eventData)
		{
			if (!deal || !HandsUi.Visible || !HandsUi.EnableDeal || !gameObject.activeInHierarchy || eventData.pointerCurrentRaycast.gameObject != cardImage.gameObject)
			{
				return;
			}
			// Plays only the tap sound; the detail card is shown by OnInitializePotentialDrag.
			AtomSoundManager.PlaySe(SeCue.battle_tap);
		}
		
		public void OnPointerUp(PointerEventData eventData)
		{
			// Returns only when the release is off the card image during a drag; OnEndDrag handles
			// that case.
			if (eventData.pointerCurrentRaycast.gameObject != cardImage.gameObject && isDrag)
			{
				return;
			}

			BattleManager.PreDamageFixingHpBarAnimStop();

			// 条件を満たしていない注意メッセージ達を再度非表示
			HandsUi.VisibleCantUseCardText(false, string.Empty);
			// A release without a drag is a tap, so the detail card is hidden and the card comes
			// back.
			if (!isDrag)
			{
				ShowCard();
				
				// カードアイテム描画物リセット
				HandsUi.HideDetailCard();						// 詳細カードの非アクティブ化
				HandsUi.ShowSameSentaiGuide();					// 同じ戦隊のカードがあるならば、ガイドを表示する
				HandsUi.ResetStandBy(this);						// フリック中止時に、戦隊カードを通常状態にする
			}
		}
		
		#endregion
		
		#region 詳細カード利用
		
		/// <summary>
		/// 表面を再度見せれるようにする
		/// </summary>
		public void ShowCard()
		{
			group.alpha = 1f;
			visibility = true;
		}
		
		/// <summary>
		/// 表面を見えなくする
		/// </summary>
		public void HideCard()
		{
			group.alpha = 0f;
			visibility = false;
		}
		
		
		
		#endregion
		
		/// <summary>
		/// Splits the angle into uneven sectors: Right covers [−45°,22°), Up [22°,135°), Left 135°
		/// and above or below −135°, Down [−135°,−45°). For example, (10,3) is about 16.7° and
		/// gives Right; (10,10) is 45° and gives Up.
		/// </summary>
		private FlickDirection CheckFlickDirection(Vector3 start, Vector3 dest)
		{
			Vector3 diff = dest - start;
			
			FlickDirection direction = FlickDirection.Up;
			float rad = 0.0f;
			
			// X方向の移動がないとき
			if (diff.x == 0)
			{
				if (diff.y > 0)
				{
					direction = FlickDirection.Up;
				}
				else
				{
					direction = FlickDirection.Down;
				}
				
				return direction;
			}
			
			// 移動方向の角度
			rad = Mathf.Atan2(diff.y, diff.x);
			
			float deg = rad * Mathf.Rad2Deg;
			if (-45f <= deg && deg < 22f)		// 右スキル
			{
				direction = FlickDirection.Right;
			}
			else if (22f <= deg && deg < 135f)	// アタック/戦隊チェンジ
			{
				direction = FlickDirection.Up;
			}
			else if (135f <= deg || deg < -135f)	// 左スキル
			{
				direction = FlickDirection.Left;
			}
			else if (-135f <= deg && deg < -45f)	// 退却
			{
				direction = FlickDirection.Down;
			}
			return direction;
		}
		
		
		/// <summary>
		/// 右にフリックできるか判定
		/// </summary>
		private bool CanFlickRight()
		{
			// 右スキルが使用できる状態か判定します
			if (!BattleStageManager.CanSuperSkill())
			{
				// 禁止されている
				return false;
			}
			
			if (BattleManager.CanOnlySentaiChange())
			{
				// 禁止されている
				return false;
			}
			
			if (HandsUi.ChainMode)
			{
				// チェインモード中
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Stricter than CanFlickRight: it also rejects NONE, an active SUPERSKILL_INVALID field
		/// effect, a missing V cost, and an unmet ssid1 condition.
		/// </summary>
		private bool CanUseRightSS(BattleCard.ActionType upActionType)
		{
			if (!CanFlickRight())
			{
				return false;
			}
			
			if (upActionType == BattleCard.ActionType.NONE)
			{
				return false;
			}
			
			if (FieldEffectManager.GetFieldEffect(FieldEffect.Type.SUPERSKILL_INVALID).Count > 0)
			{
				return false;
			}
			if (!BattleCardManager.IsSSUseVCost(battleCard.card.mCard))
			{
				// Vコストがない
				return false;
			}
			if (!SsUseCondition.Check(battleCard.card, battleCard.card.mCard.ssid1))
			{
				// SS発動コンディションを満たしていない
				return false;
			}
			
			return true;
		}
		
		private void OnStartNavigationArrowEntry()
		{
		}
		
		/// <summary>
		/// Each time the arrow animation ends, the isLogo parameter flips. If it was true before
		/// the flip, the sentai logo is set; otherwise the entry sprite is restored.
		/// </summary>
		private void OnFinishedNavigationArrowEntry()
		{
			bool isLogo = navigationArrowEntry.NavigationAnimator.GetBool("isLogo");
			navigationArrowEntry.NavigationAnimator.SetBool("isLogo", !isLogo);
			
			if (isLogo)
			{
				int sentaiId = battleCard.card.mSentai.sid;
				navigationArrowEntry.ChanageLogoSprite(HandsUi.GetSmallLogo(sentaiId));
			}
			else
			{
				navigationArrowEntry.ChanageLogoSprite(entrySprite);
			}
		}
		
		private void OnStartNavigationArrowChange()
		{
			
		}
		
		/// <summary>
		/// When the change arrow finishes, the change animator is hidden and the entry animator
		/// plays its logo state from the start.
		/// </summary>
		private void OnFinishedNavigationArrowChange()
		{
			changeAnimator.gameObject.SetActive(false);
			entryAttackAnimator.gameObject.SetActive(true);
			entryAttackAnimator.Play(LogoAnimationStateName, -1, 0f);
		}
		
		private void OnStartNavigationArrowLogo()
		{
			
		}
		
		private void OnFinishedNavigationArrowLogo()
		{
			entryAttackAnimator.Play(LogoAnimationStateName, -1, 0f);
		}
		
		public void ShowNavigationSentaiChange()
		{
			navigationSentaiChange.gameObject.SetActive(true);
			navigationSentaiChange.NavigationAnimator.Play(SentaiChangeNavigationStateName, -1, 0f);
		}
		
		public void HideNavigationSentaiChange()
		{
			navigationSentaiChange.gameObject.SetActive(false);
		}
		
		public void ShowNavigationSentaiChangeCahrge()
		{
			navigationSentaiChangeCharge.gameObject.SetActive(true);
			navigationSentaiChangeCharge.NavigationAnimator.Play(SentaiChangeChargeNavigationStateName, -1, 0f);
		}
		
		public void HideNavigationSentaiChangeCahrge()
		{
			navigationSentaiChangeCharge.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Chain 1, 2 and 3 select the three attack animations; every other value, including 0,
		/// uses the first.
		/// </summary>
		public void StartAttackNavigationAnimation(int chain)
		{
			switch (chain)
			{
				case 1:
					navigationAttack.PlayNavigationAttack00Animation();
					break;
				
				case 2:
					navigationAttack.PlayNavigationAttack01Animation();
					break;
				
				case 3:
					navigationAttack.PlayNavigationAttack02Animation();
					break;
				default:
					navigationAttack.PlayNavigationAttack00Animation();
					break;
			}
		}
		/// <summary>
		/// Same mapping, using chainCount, which starts at 1 and is set by SetChainCount.
		/// </summary>
		public void StartAttackNavigationAnimation()
		{
			switch (chainCount)
			{
				case 1:
					navigationAttack.PlayNavigationAttack00Animation();
					break;
				
				case 2:
					navigationAttack.PlayNavigationAttack01Animation();
					break;
				
				case 3:
					navigationAttack.PlayNavigationAttack02Animation();
					break;
				default:
					navigationAttack.PlayNavigationAttack00Animation();
					break;
			}
		}
		public void SetChainCount(int chain)
		{
			chainCount = chain;
		}
		/// <summary>
		/// Restarts the slide from frame 0 and puts the card back at y 0 of its anchored position
		/// first.
		/// </summary>
		public void StartSentaiChangeAnimation()
		{
			sentaiChangeSlideAnimator.enabled = true;
			playingSentaiChengeSlide = true;
			sentaiChangeSlideAnimator.Play(SentaiChangeSlideStateName, -1, 0f);
			Vector2 pos = cardRectTrans.anchoredPosition;
			pos.y = 0f;
			cardRectTrans.anchoredPosition = pos;
		}
		
		/// <summary>
		/// Hides the card through alpha only; visibility is left as it was, and the slide animator
		/// is turned off again.
		/// </summary>
		public void OnFinishedSentaiChangeAnimation()
		{
			playingSentaiChengeSlide = false;
			group.alpha = 0f;
			sentaiChangeSlideAnimator.enabled = false;
		}
		
		/// <summary>
		/// Only stores the flag that IsStandBy reports; Init clears it.
		/// </summary>
		public void SetStandByChain(bool standBy)
		{
			isStandBy = standBy;
		}
	}
}
