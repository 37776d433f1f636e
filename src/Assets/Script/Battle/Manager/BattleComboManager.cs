/*
 * Runs the sentai combo gauge and the battle modes that gate it. Static fields hold the gauge, a
 * pending pool, the current mode and a first-move flag, while the singleton instance owns the
 * timers, the corrected-member flag and the UI events. FixedUpdate fills the gauge once per
 * accumulated second and expires change mode. AddComboPoint clamps the changes it is given and
 * notifies listeners. GetSentaiComboState combines mode, stage, UI and gauge checks into one
 * State. VictoryModeStart empties the gauge and sets VICTORY, VictoryModeEnd sets STIGMA,
 * ChangeModeStart sets CHANGE, and ChangeModeEnd or the change timer return to NORMAL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
	public class BattleComboManager : SingletonMonoBehaviour<BattleComboManager>
	{
        public enum Mode
        {
            [Label("")]
            NORMAL = 1,

            [Label("ビクトリーモード")]
            VICTORY = 2,

            [Label("絶体絶命モード")]
            STIGMA = 3,

            [Label("戦隊チェンジモード")]
            CHANGE = 4
        }

        public enum State
        {
            /// <summary>
            /// 使用不可
            /// </summary>
            DISABLE = 0,

            /// <summary>
            /// 画面には出すが、使用不可
            /// </summary>
            DISPLAY_DISABLE = 1,

            /// <summary>
            /// 使用できないがゲージがたまっている状態（画面には出さない)
            /// </summary>
            DISPLAY_DISABLE_CHRAGE  = 2,
            
            /// <summary>
            /// 使用可能
            /// </summary>
            ENABLE = 3,
        }

		private static readonly float VICTORY_MODE_TIME_MAX = 5.0f;

		private static readonly float CHANGE_MODE_TIME_MAX = 3.0f;

		private static readonly float COMBO_POINT_UP_TIME = 1.0f;

		public static readonly float SOUL_AURA_UP_RATE = 0.25f;

		public static readonly float SOUL_AURA_SPDUP_RATE = 1.0f;

		public static readonly float STIGMA_DAMAGE_UP_RATE = 0.25f;

		public static readonly float CHANGE_DAMAGE_DOWN_RATE = -0.5f;

        /// <summary>
        /// Indexed by the effect count from LegendiaManager; GetComboMaxPoint clamps the index to
        /// the last entry.
        /// </summary>
        private static readonly int[] COMBO_MAX_POINT = new int[] { 1000, 1000, 1000, 1000 };
        

		[SerializeField]
		protected TimeControl _timeControl = new BattleTimeControl(true);

		public TimeControl timeControl
		{
			get { return _timeControl; }
		}

		public bool isCorrectedMember { get; protected set; }

		public float changeModeTime { get; protected set; }

		/// <summary>コンボが最大値になるまで使用しない加算用</summary>
		public float comboPointUpTime { get; protected set; }

        public static int comboPoint { get; protected set; }
		/// <summary>
		/// Points held back from the gauge. While the pool is above zero, GetSentaiComboState
		/// reports at best DISPLAY_DISABLE_CHRAGE, until ComboPointFlow moves the points in.
		/// </summary>
		private static int comboPoolPoint = 0;
		
		public static bool isComboPoolPoint { get { return (0 < comboPoolPoint); } }

		/// <summary>
		/// Static, so it outlives any single instance; AwakeSingleton sets it back to NORMAL.
		/// </summary>
		private static Mode mode = Mode.NORMAL;

		public static bool isVictoryMode
		{
			get { return (mode == Mode.VICTORY); }
		}

		public static bool isStigmaMode
		{
			get { return (mode == Mode.STIGMA); }
		}

		public static bool isChangeMode
		{
			get { return (mode == Mode.CHANGE); }
		}

        /// <summary>
        /// 同じ戦隊チェンジかどうか
        /// </summary>
        /// <value><c>true</c> if this instance is same sentai change; otherwise, <c>false</c>.</value>
        public static bool IsSameSentaiChange
        {
            get { return SingletonMonoBehaviour<BattleComboManager>.Instance.isSameSentaiChange; }
        }

        /// <summary>
        /// 初手かどうかのFlagです
        /// </summary>
        /// <value><c>true</c> if this instance is first; otherwise, <c>false</c>.</value>
        public static bool isFirst { get; protected set; }


        /// <summary>
        /// 同じ戦隊チェンジかのフラグ
        /// </summary>
        private bool isSameSentaiChange;

        private event Action onStartVictoryModeEvent;

        private event Action onFinishedVictoryModeEvent;

		private event Action<int, int> onChangeComboPointEvent;

		private BattleComboManager()
		{
		}

		private void AwakeSingleton()
		{
            mode = Mode.NORMAL;
            comboPoint = 0;
            isFirst = true;
		}

		/// <summary>
		/// Each handler added here is removed in OnDisable, so repeated enable cycles do not leave
		/// duplicate subscriptions.
		/// </summary>
		private void OnEnable()
		{
            this.onStartVictoryModeEvent += HandsUi.UpdateCardNavigation;
			this.onStartVictoryModeEvent += GadgetUi.UpdateComboEmblem;
            this.onFinishedVictoryModeEvent += HandsUi.UpdateCardNavigation;
            this.onFinishedVictoryModeEvent += HandsUi.UpdateCardCost;
            this.onChangeComboPointEvent += GadgetUi.UpdateComboPoint;
		}

		private void OnDisable()
		{
            this.onStartVictoryModeEvent -= HandsUi.UpdateCardNavigation;
            this.onStartVictoryModeEvent -= GadgetUi.UpdateComboEmblem;
            this.onFinishedVictoryModeEvent -= HandsUi.UpdateCardNavigation;
            this.onFinishedVictoryModeEvent -= HandsUi.UpdateCardCost;
            this.onChangeComboPointEvent -= GadgetUi.UpdateComboPoint;
		}


        private void FixedUpdate()
        {
            if (SequenceManager.GetCurrentSequenceType() != SequenceManager.SequenceType.BATTLE)
            {
                return;
            }

            // Both timers advance only while no battle event is active, so the change-mode clock
            // and the gauge refill pause during events.
            if (BattleManager.IsActiveBattleEvent(false) == false)
            {
                if (isChangeMode == true)
                {
                    // Change mode ends after 3 seconds of timeControl time by setting NORMAL
                    // directly, without the extra resets that ChangeModeEnd performs.
                    this.changeModeTime += this.timeControl.deltaTime;
                    if (CHANGE_MODE_TIME_MAX <= this.changeModeTime)
                    {
                        this.changeModeTime = 0.0f;
                        mode = Mode.NORMAL;
                    }
                }

                this.comboPointUpTime += this.timeControl.deltaTime;
                if (COMBO_POINT_UP_TIME <= this.comboPointUpTime)
                {
                    // The timer resets to zero instead of subtracting one second, so any overshoot
                    // is dropped. With a 0.02 step it takes 50 updates to add one tick of
                    // COMBOPOINTUP_PERSEC, which is passed with 10.
                    this.comboPointUpTime = 0.0f;
                    AddComboPoint(TextManager.GetExternalConstText("COMBOPOINTUP_PERSEC", 10));

                    if (GetSentaiComboState() == State.ENABLE && DeckAutoManager.IsAutoMode && DeckAutoManager.ExistAuto(Auto.Flag.COMBO) == false)
                    {
                        DeckAutoManager.AddCoroutine(Auto.Flag.COMBO, AutoCombo());
                    }
                }
            }
        }


        private IEnumerator AutoCombo()
        {
            // Polls every frame until the combo is usable and the unit-plus-gauge total reaches
            // 12.
            while (CanAutoModeCombo() == false)
            {
                yield return new WaitForEndOfFrame();
            }

            // Auto mode is checked again because it may have been turned off while waiting. The
            // COMBO flag is reset either way, so FixedUpdate can queue again.
            if (DeckAutoManager.IsAutoMode)
            {
                BattleManager.UIControl.OnComboButton();
            }
            DeckAutoManager.ResetAuto(Auto.Flag.COMBO);
            yield break;
        }

        private bool CanAutoModeCombo()
        {
            if (GetSentaiComboState() != State.ENABLE)
            {
                return false;
            }

            var performerNum = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player).Count;
            // Example: 5 player units with a gauge count of 7 give 12 and pass; with 6 they give
            // 11 and fail.
            if (performerNum + BattleManager.UIControl.sentaiChangeUi.GaugeCount < 12)
            {
                return false;
            }

            return true;
        }


        public static void VictoryModeStart()
		{
			// Mode is set before the unit loop, so UpdateModeState and the button refresh see
			// VICTORY.
			mode = Mode.VICTORY;
			var battleunits = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
            comboPoint = 0;

            // 勇士の勲章獲得
            BadgeManager.AddBadge(battleunits.Count, BattleManager.FieldMasterSentai.sid);

			SingletonMonoBehaviour<BattleComboManager>.Instance.OnChangeComboPoint();


			var maxunit = battleunits.Count;
			for (var i = 0; i < maxunit; i++)
			{
                // Dead units are resurrected with the argument 1.0f, and living ones are healed to
                // their max HP.
                if (battleunits[i].hp <= 0)
                {
                    battleunits[i].SetResurrection(1.0f);
                }
                else
                {
                    battleunits[i].SetHealImmediate(battleunits[i].GetMaxHp());
                }

				// ビクトリーモード中全回復回復演出
				EffectManager.CreateEffect(Effect.eff_heal, battleunits[i].transform.position, battleunits[i].transform.rotation);

				battleunits[i].UpdateModeState();
			}

            BattleManager.UIControl.UpdateEnableComboButton();
            SingletonMonoBehaviour<BattleComboManager>.Instance.OnStartVictoryMode();
		}

        /// <summary>
        /// ビクトリーモード終了
        /// </summary>
        /// <param name="text">文言</param>
        public static void VictoryModeEnd(string text = "")
        {
            // Ending victory goes to STIGMA, not NORMAL, so GetSentaiComboState stays DISABLE
            // until ChangeModeEnd restores NORMAL.
            mode = Mode.STIGMA;
            var battleunits = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);

            for (var i = 0; i < battleunits.Count; i++)
            {
                battleunits[i].UpdateModeState();
            }

            SingletonMonoBehaviour<BattleComboManager>.Instance.OnFinishedVictoryMode();
        }


        public static void ChangeModeStart()
		{
			// Resetting the timer lets FixedUpdate count the full 3 seconds from this call.
			SingletonMonoBehaviour<BattleComboManager>.Instance.changeModeTime = 0.0f;

			mode = Mode.CHANGE;

			BattleManager.IsSentaiChange = true;

            // 戦隊チェンジ時の音を再生
		    BattleManager.playBatonTouch();

		    HandsUi.UpdateCardNavigation();
            HandsUi.ShowSameSentaiGuide();
		}

        /// <summary>
        /// 戦隊チェンジ効果終了
        /// </summary>
        public static void ChangeModeEnd()
		{
			SingletonMonoBehaviour<BattleComboManager>.Instance.changeModeTime = 0.0f;

            // The pinch animation plays only when leaving STIGMA, so the mode has to be read
            // before it is overwritten.
            if (mode == Mode.STIGMA)
            {
                BattleManager.UIControl.pinchModeUi.PlayPinchModeEndAnimation();
            }

			mode = Mode.NORMAL;

			// Clearing this lets CheckCorrectMember succeed again, and so lets CorrectMember add
			// its bonus again.
			SingletonMonoBehaviour<BattleComboManager>.Instance.isCorrectedMember = false;
            BattleManager.UIControl.sentaiChangeUi.StartCount(-1f);
            isFirst = false;

            AtomSoundManager.StopLoopSe(SeCue.battle_startwait);
        }


        /// <summary>
        /// 同戦隊チェンジ可能な状態にする
        /// </summary>
        public static void SameSentaiChange()
        {
            SingletonMonoBehaviour<BattleComboManager>.Instance.isSameSentaiChange = true;
        }

        /// <summary>
        /// 戦隊チェンジを促し、モードを絶体絶命モードに切り替える.
        /// </summary>
        public static void SameSetaniChangeNextMode()
        {
            BattleManager.UIControl.pinchModeUi.SetActive(true, "力を使い果たした！\n戦隊チェンジだ！");
            mode = Mode.STIGMA;
            BattleManager.UIControl.SetEnableSentaiChangeButton(true);

            SingletonMonoBehaviour<BattleComboManager>.Instance.isSameSentaiChange = false;
        }


        /// <summary>
        /// Checks run in order and the first match wins. For example, a full gauge with points
        /// still in the pool gives DISPLAY_DISABLE_CHRAGE before chain or skill mode is even looked
        /// at.
        /// </summary>
        public static State GetSentaiComboState()
        {
            // 戦隊コンボが拒否している状態
            if (BattleStageManager.CanSentaiCombo() == false || BattleStageManager.IsDeckBattle() == false)
            {
                return State.DISABLE;
            }

			// Any mode other than NORMAL, whether VICTORY, STIGMA or CHANGE, blocks the combo.
			if (mode != Mode.NORMAL)
			{
				return State.DISABLE;
			}
            
            if (0 < FieldEffectManager.GetFieldEffect(FieldEffect.Type.V_SKILL_INVALID).Count)
            {
                return State.DISABLE;
            }
            
            if (SequenceManager.GetCurrentSequenceType() == SequenceManager.SequenceType.STAGE_START)
            {
                return State.DISABLE;
            }

            // ゲージ表示状態の場合は文字だけ暗くする
            if (GadgetUi.ComboCharge || isComboPoolPoint)
            {
                return State.DISPLAY_DISABLE_CHRAGE;
            }
            
            if (HandsUi.ChainMode || HandsUi.SkillMode)
            {
                return State.DISPLAY_DISABLE;
            }

            // 最大までゲージが貯まってない場合は、表示と送ることができない
            if (comboPoint < GetComboMaxPoint() || HandsUi.IsEnableDealCardKey("sentaiChange"))
            {
                return State.DISPLAY_DISABLE;
            }

            // A BattleSentaiComboEvent already on the stack means a combo is queued, so a second
            // one is refused.
            var stack = BattleManager.FindStackBattleEvent<BattleSentaiComboEvent>(0);
            if (SequenceManager.GetCurrentSequenceType() != SequenceManager.SequenceType.BATTLE
                || SingletonMonoBehaviour<BattleManager>.Instance.isExtinction
                || stack != null)
            {
                return State.DISABLE;
            }
            
            return State.ENABLE;
        }

        /// <summary>
        /// 現在のコンボポイントMAX値を返す
        /// </summary>
        /// <returns>コンボポイントMAX</returns>
        public static int GetComboMaxPoint()
        {
            var legendiaNum = LegendiaManager.GetEffectLegendiaNum();
            // An effect count past the end of the table uses the last entry; for example, 6
            // becomes index 3.
            if (COMBO_MAX_POINT.Length <= legendiaNum)
            {
                legendiaNum = COMBO_MAX_POINT.Length - 1;
            }

            return COMBO_MAX_POINT[legendiaNum];
        }

        /// <summary>
        /// コンボポイント加算
        /// </summary>
        /// <param name="addPoint">加算ポイント</param>
        public static void AddComboPoint(int addPoint)
		{
			var prepoint = comboPoint;
			comboPoint += addPoint;

			// The max-wait loop sound stops only when the gauge was exactly full and the change is
			// negative.
			if (prepoint == GetComboMaxPoint() && addPoint < 0)
			{
				AtomSoundManager.StopLoopSe(SeCue.battle_vspmaxwait);
			}

			// MAXを超えない
            if (GetComboMaxPoint() <= comboPoint)
			{
                comboPoint = GetComboMaxPoint();
			}
			else if (comboPoint < 0)
			{
				comboPoint = 0;
			}
			// Listeners, the combo button and card costs are refreshed after clamping, so they see
			// the stored value.
			SingletonMonoBehaviour<BattleComboManager>.Instance.OnChangeComboPoint();
            BattleManager.UIControl.UpdateEnableComboButton();
			
            HandsUi.UpdateCardCost();
		}

		public static void AddComboPointPool(int addPoint)
		{
			// No clamp and no notification here; the pool reaches the gauge only through
			// ComboPointFlow.
			comboPoolPoint += addPoint;
		}

        /// <summary>
        /// ゲージプール（プラス値をためる効果）のゲージを全て加算する
        /// </summary>
		public static void ComboPointFlow()
		{
			// Going through AddComboPoint applies the clamp, so pool points beyond the max are
			// lost. For example, a gauge of 900 with a pool of 350 ends at 1000, with the pool
			// emptied.
			AddComboPoint(comboPoolPoint);
			comboPoolPoint = 0;
		}


        /// <summary>
        /// デバッグ用にコンボポイントを設定する
        /// </summary>
        /// <param name="point">Point.</param>
		public static void DebugSetComboPoint(int point)
		{
			// Only the upper bound is enforced here, and the max-wait sound and card costs are not
			// touched.
			comboPoint = point;
			if (GetComboMaxPoint() <= comboPoint)
			{
				comboPoint = GetComboMaxPoint();
			}
			SingletonMonoBehaviour<BattleComboManager>.Instance.OnChangeComboPoint();
            BattleManager.UIControl.UpdateEnableComboButton();
		}


        /// <summary>
        /// Sentaiコンボを発動させる
        /// </summary>
        public static void UseSentaiCombo()
        {
            HandsUi.EnableDealCard(false, "SentaiCombo");

            BattleManager.AddBattleEvent(new BattleSentaiComboEvent(), false);
        }


        /// <summary>
        /// 必須メンバーがいるか確認する
        /// </summary>
        /// <returns><c>true</c>, if correct member was checked, <c>false</c> otherwise.</returns>
        public static bool CheckCorrectMember()
        {
            int scMemberCount = 0;
            var units = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
            for (var i = 0; i < units.Count; i++)
            {
                // scMemberFlag is summed over the player units. For example, a field master with
                // possibleQuantity 5 passes when the flags add up to 5 or more and no correction
                // has been applied since the last ChangeModeEnd.
                scMemberCount += units[i].card.mCharacter.scMemberFlag;
            }

            if (SingletonMonoBehaviour<BattleComboManager>.Instance.isCorrectedMember == false 
                && BattleManager.FieldMasterSentai.possibleQuantity <= scMemberCount)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 必須メンバー修正時の加算処理
        /// </summary>
        public static void CorrectMember()
		{
			var member = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player).Count;
            var nanori_key = 0;
            if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1)
            {
                nanori_key = 1000;
            }
            // Points go to the pool, not the gauge. For example, 5 members with the constant
            // resolving to 70 add 350, plus 1000 on the first tutorial stage.
            AddComboPointPool(member * TextManager.GetExternalConstText("CORRECT_MEMBER_COMBOPOINTUP", 70) + nanori_key);
            SingletonMonoBehaviour<BattleComboManager>.Instance.isCorrectedMember = true;

            // 時間が制限されている場合は、時間制限延長
            if (BattleStageManager.IsTimeLimit())
            {
                // The time limit grows by the member count times NANORI_TIME_INCREASE, which is
                // passed with 3f.
                BattleStageManager.AddTimeLimit(member * TextManager.GetExternalConstText("NANORI_TIME_INCREASE", 3f));
            }
		}

		private void OnStartVictoryMode()
		{
			// Invoking an event with no subscribers throws NullReferenceException, hence the null
			// check in each of the three raisers.
			if (this.onStartVictoryModeEvent != null)
			{
				this.onStartVictoryModeEvent();
			}
		}

		private void OnFinishedVictoryMode()
		{
			if (this.onFinishedVictoryModeEvent != null)
			{
				this.onFinishedVictoryModeEvent();
			}
		}

		private void OnChangeComboPoint()
		{
			if (this.onChangeComboPointEvent != null)
			{
                // Listeners receive the current gauge and the current max.
                this.onChangeComboPointEvent(comboPoint, GetComboMaxPoint());
			}
		}
	}
}
