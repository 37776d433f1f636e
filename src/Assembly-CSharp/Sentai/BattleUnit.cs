/*
 * Runs one combatant, player or enemy, in a timed battle: it holds HP, an action timer, four skill
 * charge counters and a list of buffs. While the battle sequence is active, each frame UnitUpdate
 * adds BattleManager's delta time until CalcMaxActionTime is reached, then either picks a skill
 * itself or queues a selection event. Skills become BattleActionEvent objects queued on
 * BattleManager, and their parameters are built only when the event starts. Stats are the card's
 * base values plus additive buff and effect bonuses. Init must run before SetUnitGauge, and the
 * gauge must be set before damage or buff calls, which use it. A static pool of damage motions,
 * shared by all units, tracks how often each motion is in use.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using System;
using System.Collections.Generic;

namespace Sentai
{
	public class BattleUnit : CustomMonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		/// <summary>
		/// Thresholds in normalized animation time used by UpdateJumpMove: movement starts at the
		/// takeoff rate and ends at the up rate for lookout jumps or at the landing rate for normal
		/// jumps.
		/// </summary>
		public const float JUMP_TAKEOFF_ANIMATION_RATE = 0.25f;
		public const float JUMP_UP_ANIMATION_RATE = 0.45f;
		public const float JUMP_LANDING_ANIMATION_RATE = 0.75f;
		public const float JUMP_FALL_ANIMATION_RATE = 0.7f;

		public static readonly string[] DAMAGE_MOTIONS_M = new string[]{
			"ch00_ml_2230",
			"ch00_ml_2231",
			"ch00_ml_2233"};
		public static readonly string[] DAMAGE_MOTIONS_F = new string[]{
			"ch00_fl_2230",
			"ch00_fl_2233"};
		/// <summary>
		/// Shared by every unit. InitDamageMotion fills it, GetDamageMotion raises a motion's count
		/// when it is chosen, and DecDamageMotion lowers the count again after a short wait.
		/// </summary>
		public static List<DamageMotion> useDamageMotions = new List<DamageMotion>();

		/// <summary>
		/// ユニットタイプ
		/// </summary>
		public UnitType type { get; protected set; }

		/// <summary>
		/// モーデルアクセス
		/// </summary>
		public UnitModelAccessor modelAccessor { get; protected set; }

		/// <summary>
		/// タイムコントロール
		/// </summary>
		[SerializeField]
		protected BattleUnitTimeControl _timeControl = new BattleUnitTimeControl();

		/// <summary>
		/// タイムコントロール参照用
		/// </summary>
		public BattleUnitTimeControl timeControl
		{
			get { return _timeControl;}
		}

		/// <summary>
		/// 戦闘用カードデータ
		/// </summary>
		public BattleCard battleCard { get; private set;  }

		/// <summary>
		/// プレイヤー用カードデータ参照
		/// </summary>
		public UserCardDto card { get { return battleCard.card; } }

		/// <summary>
		/// 体力
		/// </summary>
		[System.NonSerialized] public int hp = 0;

		/// <summary>
		/// エネミー用
		/// </summary>
		public EnemyDto enemyDto { get; private set;  }

		/// <summary>
		/// 蘇生用ポイント
		/// </summary>
		[System.NonSerialized] public int recoverPoint;

		/// <summary>
		/// 蘇生用ポイントの最大値
		/// </summary>
		[System.NonSerialized] public int recoverPointMax;

		/// <summary>
		/// 技バフ蓄積
		/// </summary>
		[System.NonSerialized] private int[] bsChargeTime = new int[4];
		
		/// <summary>
		/// SetBuff merges by type, so this list holds at most one entry per BuffType. Entries whose
		/// turn count reached 0 stay here, inactive and ignored by GetBuff, until UpdateBuff finds
		/// both turn and point at 0.
		/// </summary>
		[System.NonSerialized] private List<Buff> buffs = new List<Buff>();

		/// <summary>
		/// ゲージUI
		/// </summary>
		public UnitGaugeUi unitGauge { get; protected set; }

		/// <summary>
		/// ベースの位置
		/// </summary>
		public Vector3 basePosition { get; protected set; }

		/// <summary>
		/// ベースの向き
		/// </summary>
		public float baseDirection { get; protected set; }

		private Transform _targetTransform;
		/// <summary>
		/// Falls back to this unit's own transform while no target is set or the assigned one has
		/// been destroyed, because Unity's object-to-bool conversion is false for destroyed
		/// objects.
		/// </summary>
		public Transform targetTransform
		{
			get
			{
				if(_targetTransform) { return _targetTransform; }
				return this.transform;
			}

			set
			{
				_targetTransform = value;
			}
		}

		/// <summary>
		/// 男性か
		/// </summary>
		public bool isMale { get; protected set; }

		/// <summary>
		/// 移動中か
		/// </summary>
		public bool isMove { get; protected set; }

		/// <summary>
		/// ハジケーロボか
		/// </summary>
		public bool isRobot { get; protected set; }

		/// <summary>
		/// 時間
		/// </summary>
		[System.NonSerialized] public float time = 0f;

		/// <summary>
		/// Handle of the last buff or debuff sound started by SetBuff.
		/// </summary>
		private CriAtomExPlayback criAtomExPlaybackBuffSe;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="type">ユニットタイプ</param>
		/// <param name="modelAccessor">モデルアクセス</param>
		/// <param name="battleCard">カードデータ参照</param>
		/// <param name="isMale">性別</param>
		public void Init(UnitType type, UnitModelAccessor modelAccessor, BattleCard battleCard, bool isMale, bool isRobot = false)
		{
			// modelAccessor and battleCard must be assigned before the HP and action-time calls
			// below, since both read the card.
			this.type = type;
			this.modelAccessor = modelAccessor;
			this.battleCard = battleCard;
			this.modelAccessor.SetTimeControl(this.timeControl);
			this.hp = this.GetMaxHp();
			// Start time is a random point in the first half of the gauge, so units do not all act
			// together. For example, a max of 2 seconds gives a start between 0 and 1 second.
			this.time = this.CalcMaxActionTime() * UnityEngine.Random.value * 0.5f;
			this.recoverPointMax = 100;

			this.isMale = isMale;
			this.isRobot = isRobot;

			// ロボは影を出さない
			if(isRobot == false && OptionManager.ImageQualityOption != OptionManager.ImageQuality.Low) {
				modelAccessor.AttachEffect("shadow", EffectManager.CreateEffect(Effect.eff_shadow, Vector3.zero, Quaternion.identity), "root");
			}

			this.ResetIdleMotion();

			// 敵のみ
			if(0 < this.card.mCard.bsid4 && type == UnitType.Enemy) {
				MSkill skill = MasterDataSkill.GetSKillData(this.card.mCard.bsid4);
				if(skill != null) {
					this.bsChargeTime[3] = Skill.getChargeTime(skill, GetSkillLevel(skill)) - 1;
				}
			}

			// チュートリアルは最初の敵の技を必ず発動させる
			if(BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1
			&& this.type == UnitType.Enemy && BattleStageManager.currentBattleIndex == 0) {
				// In the tutorial's first battle, enemies start at 90% of the gauge, so they act
				// almost at once.
				this.time = this.CalcMaxActionTime() * 0.9f;	// 最初は技ゲージの9割まで貯まった状態
			}
		}

		public void SetEnemyDto(EnemyDto enemyDto)
		{
			this.enemyDto = enemyDto;
		}

		/// <summary>
		/// For non-player units this reads enemyDto, so SetEnemyDto must have been called first.
		/// Robots always count as bosses.
		/// </summary>
		public bool IsBoss()
		{
			if(this.type == UnitType.Player) { return false; }

			return this.enemyDto.bossFlag == 1 || isRobot;
		}
	
		/// <summary>
		/// Swaps in a new card and restores the unit to full health. A downed unit is revived at
		/// 100%. A living one is healed by the new max HP, which SetHeal caps at max.
		/// </summary>
		public void ChangeInit(BattleCard battleCard)
		{
			this.battleCard = battleCard;
			if(this.hp <= 0) { this.SetResurrection(1f); }
			else { this.SetHeal(this.GetMaxHp()); }

			AtomSoundManager.PlaySe(SeCue.battle_recovery);
			EffectManager.CreateEffect(Effect.eff_heal, this.transform.position, this.transform.rotation);
		}
	
		// Update is called once per frame
		void Update()
		{
			// Outside the battle sequence, any pending long press is cancelled and the unit does
			// not advance.
			if(SequenceManager.GetCurrentSequenceType () != SequenceManager.SequenceType.BATTLE)
			{
				isLongPressCheck = false;
				return;
			}

			UnitUpdate();
		}

		/// <summary>
		/// 除去
		/// </summary>
		/// <param name="isSupportUnit">サポートユニットを排除しても良いか</param>
		public void Remove(bool isSupportUnit)
		{
			// A boss gauge only loses its buff icons and stays in place; any other gauge object is
			// destroyed.
			this.modelAccessor.RemoveAllEffect();
			if(this.unitGauge != null) {
				if(this.unitGauge is BossGaugeUi) {
					this.unitGauge.RemoveAllBuffIcon();
				} else {
					Destroy(this.unitGauge.gameObject);
				}
			}

			// Only a main player unit in a deck battle sends its card to the trash; support units
			// and enemies never do.
			if(isSupportUnit == false && this.type == UnitType.Player && BattleStageManager.IsDeckBattle() && this.battleCard != null) {
				BattleCardManager.ToTrash(this.battleCard);
			}
		}

		/// <summary>
		/// Time does not advance while a battle event or UI step is in progress, or when the unit
		/// is down or has no gauge. Once time reaches the max, the unit acts and time resets to 0,
		/// so any overshoot is dropped. For example, a max of 1.5 and a time of 1.52 resets to 0
		/// and the 0.02 is lost.
		/// </summary>
		protected virtual void UnitUpdate()
		{
			// 戦闘イベント中は戦闘が停止する
			if(BattleManager.IsActiveBattleEvent() == true) { return; }
			if(BattleManager.UIControl.IsUIProceed()) {  return; }

			if(this.unitGauge != null && 0 < this.hp) {

				time += BattleManager.TimeControl.deltaTime;
				float maxActionTime = this.CalcMaxActionTime();
				if(time >= maxActionTime) {
					// Enemies, deck battles and auto mode choose a skill at once; otherwise the
					// player is asked through a selection event.
					if(type == UnitType.Enemy || BattleStageManager.IsDeckBattle() || BattleManager.IsSelectBattleAutoMode)
					{
						this.UseBattleSkill(this.SelectBattleSkill());
					} else {
						BattleSkillSelectEvent battleEvent = new BattleSkillSelectEvent(this, (battleEvent2 =>
							{
								// The callback runs later, so it first checks whether the unit was
								// destroyed (Unity null) or died in the meantime; in either case
								// it returns false.
								if(this == null) { return false; }
								if (this.hp <= 0) { return false; }
								if(this.modelAccessor.IsAttachEffect("actionCursor") == false) {
									this.modelAccessor.AttachEffect("actionCursor", EffectManager.CreateEffect(Effect.eff_action_cursor, Vector3.zero, Quaternion.identity), string.Empty);
								}
								return true;
							}) );
						BattleManager.AddBattleEvent(battleEvent, false);
					}
					this.time = 0f;

					this.unitGauge.UpdateImmediateActionBar(0f);
					this.unitGauge.SetSkillTurnCount(this.GetHigiChargeTime(), this.card.mCard.bsid4);
					BattleManager.UIControl.sentaiChangeUi.SetCount(-1);
				} else {
					this.unitGauge.UpdateActionBar(time / maxActionTime);
				}
			}
		}
	
		/// <summary>
		/// Auto heal and auto damage are applied before UpdateBuff ticks the buffs, so they use
		/// each buff's state before its turn count changes.
		/// </summary>
		public void UnitActionEnd()
		{
			this.ExeAutoBuffEffect();
			this.UpdateBuff();
		}

		/// <summary>
		/// Lowers every slot by one and stops at 0. UseBattleSkill calls this right after storing
		/// the used slot's charge time, so that slot is lowered in the same turn.
		/// </summary>
		public void UpdateChargeTime()
		{
			for(int i=0; i<this.bsChargeTime.Length; i++) {

				this.bsChargeTime[i]--;
				if(this.bsChargeTime[i] < 0) {
					this.bsChargeTime[i] = 0;
				}
			} 
		}

		public void ResetIdleMotion(float blend = 0f)
		{
			// A living unit uses Idle00 and a downed unit uses Idle01. Nothing is replayed if that
			// state is already active. A blend of 0 switches instantly; any other value
			// cross-fades.
			AnimatorHash type = (0 < this.hp) ? AnimatorHash.Idle00 : AnimatorHash.Idle01;
			int stringHash = AnimatorUtility.GetHash(type);
			if(this.modelAccessor.CheckActiveAnimationType(stringHash) == false) {
				if(blend ==0f) {
					this.modelAccessor.PlayAnimation(stringHash, 0f);
				} else {
					this.modelAccessor.ClossFadeAnimation(stringHash, blend);
				}
			}
		}

		public void SetRandomDamageMotion()
		{
			// Robots have no swappable damage clip and skip this reaction.
			if(this.isRobot) { return; }
			string motionName = GetDamageMotion(this.isMale);
			// The least-used motion for the unit's sex is loaded and put into the animator's
			// "Damage" state, replacing the previous clip.
			AnimationClip animationClip = AssetBundleUtility.GetAsset<AnimationClip>(AssetBundleType.animationclip , SentaiUtility.GetClipName(motionName, this.isMale));
			this.modelAccessor.SetAnimation("Damage", animationClip);
			this.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Damage), 0.12f);

			// The motion's use count is lowered again after the same 0.12 seconds used for the
			// blend.
			base.StartCoroutine(DecDamageMotion(motionName, 0.12f));
		}

		public int SelectBattleSkill()
		{
			List<int> useBsIndexes = new List<int>();

			// An enemy whose fourth skill is ready always uses it. Otherwise the ready slots among
			// the first three are collected, and the fourth is added only for player units outside
			// deck battles.
			if(this.type == UnitType.Enemy && 0 < this.card.mCard.bsid4 && this.bsChargeTime[3] <= 0) {
				useBsIndexes.Add(3);
			} else {
				if(0 < this.card.mCard.bsid1 && this.bsChargeTime[0] <= 0) { useBsIndexes.Add(0); }
				if(0 < this.card.mCard.bsid2 && this.bsChargeTime[1] <= 0) { useBsIndexes.Add(1); }
				if(0 < this.card.mCard.bsid3 && this.bsChargeTime[2] <= 0) { useBsIndexes.Add(2); }
				if(0 < this.card.mCard.bsid4 && this.bsChargeTime[3] <= 0 && this.type == UnitType.Player && BattleStageManager.IsDeckBattle() == false) {
				Debug.Log("SelectBattleSkill");
					useBsIndexes.Add(3);
				}
			}

			int useBsIndex = -1;
			// Random.Range with ints excludes the upper bound, so each candidate is equally
			// likely. For example, if slots 0 and 2 are ready, Range(0,2) picks list index 0 or 1,
			// which means slot 0 or slot 2. An empty list returns -1.
			switch(useBsIndexes.Count) {
			case 0: useBsIndex = -1; break;
			case 1: useBsIndex = useBsIndexes[0]; break;
			case 2: useBsIndex = useBsIndexes[UnityEngine.Random.Range(0, 2)]; break;
			case 3: useBsIndex = useBsIndexes[UnityEngine.Random.Range(0, 3)]; break;
			case 4: useBsIndex = useBsIndexes[UnityEngine.Random.Range(0, 4)]; break;
			}
			return useBsIndex;
		}

		public int GetBattleSkillChargeTime(int bsIndex)
		{
			return this.bsChargeTime[bsIndex];
		}

		/// <summary>
		/// Returns -1 for players and for units without a fourth skill; the gauge treats -1 as a
		/// turn count.
		/// </summary>
		public int GetHigiChargeTime()
		{
			if(0 < this.card.mCard.bsid4 && this.type == UnitType.Enemy) {
				return this.GetBattleSkillChargeTime(3);
			}
			return -1;
		}

		public void UseBattleSkill(int bsIndex = 0, BattleUnit target = null, bool isCounter = false)
		{
			// A stunned unit loses its action: end-of-action processing still runs, but no event
			// is queued and charge times are left unchanged.
			Buff stun = this.GetBuff(Buff.BuffType.STUN);
			if(stun != null) {
				this.UnitActionEnd();
				return;
			}

			// A negative index, as SelectBattleSkill returns when nothing is ready, does nothing
			// at all.
			if(bsIndex < 0) { return; }

			int[] bsIds = new int[]{
				this.card.mCard.bsid1,
				this.card.mCard.bsid2,
				this.card.mCard.bsid3,
				this.card.mCard.bsid4};

			int[] bswmIds = new int[]{
				this.card.mCard.bswmId1,
				this.card.mCard.bswmId2,
				this.card.mCard.bswmId3,
				this.card.mCard.bswmId4};

			// Slots 2 and 3 share motion type 2.
			int moveType = Mathf.Min(bsIndex, 2);

			Weapon.Attribute[] wAttributes = new Weapon.Attribute[]{
				(Weapon.Attribute)this.card.mCard.bswAttribute1,
				(Weapon.Attribute)this.card.mCard.bswAttribute2,
				(Weapon.Attribute)this.card.mCard.bswAttribute3,
				(Weapon.Attribute)this.card.mCard.bswAttribute4};

			MSkill skill = MasterDataSkill.GetSKillData(bsIds[bsIndex]);
			if(skill == null) { Debug.LogError("マスタースキルデータを取得できなかった");}

			BattleActionEvent actionEvent = this.CreateActionBattleEvent(BattleActionEvent.ActionEventSkillType.BattleSkill, bsIds[bsIndex], bswmIds[bsIndex], moveType, wAttributes[bsIndex], isCounter, target);
			BattleManager.AddBattleEvent(actionEvent, false);
			// Stores the skill's charge time; for example, 3 becomes 2 after the UpdateChargeTime
			// call that follows.
			this.bsChargeTime[bsIndex] = Skill.getChargeTime(skill, this.GetSkillLevel(skill)) - 1 + 1;	// 1は実際の戦闘で自分のターンが回ってきてからカウント

			this.UpdateChargeTime();
		}

		public void UseSkill(BattleActionEvent.ActionEventSkillType eventType, int skillId, int weaponMotionId,
			int attackMotionType, Weapon.Attribute attribute, bool isCounter = false, BattleUnit target = null, List<BattleUnit> subUnits = null, List<MWeaponMotion> subWeaponMotions = null)
		{
			BattleActionEvent actionEvent = CreateActionBattleEvent(eventType, skillId, weaponMotionId, attackMotionType, attribute, isCounter, target, subUnits, subWeaponMotions);
			BattleManager.AddBattleEvent(actionEvent, false);
		}

		public BattleActionEvent CreateActionBattleEvent(BattleActionEvent.ActionEventSkillType eventType, 
			int skillId, int weaponMotionId, int attackMotionType, Weapon.Attribute attribute, bool isCounter = false, 
			BattleUnit target = null, List<BattleUnit> subUnits = null, List<MWeaponMotion> subWeaponMotions = null)
		{
			// Negative ids fall back to the card's first battle skill and weapon motion.
			if(skillId <= -1) { skillId = this.card.mCard.bsid1; }
			if(weaponMotionId <= -1) { weaponMotionId = this.card.mCard.bswmId1; }

			MSkill skill = MasterDataSkill.GetSKillData(skillId);
			MWeaponMotion weaponMotion = MasterDataWeaponMotion.GetWeaponMotionData(weaponMotionId);

			// Deck damage keeps the weapon models and name but uses a fixed attack motion. A new
			// MWeaponMotion is built, so the master record itself is not changed.
			if(eventType == BattleActionEvent.ActionEventSkillType.DeckDamage) {
				MWeaponMotion newWeaponMotion = new MWeaponMotion();
				newWeaponMotion.wModel1 = weaponMotion.wModel1;
				newWeaponMotion.wModel2 = weaponMotion.wModel2;
				newWeaponMotion.wName = weaponMotion.wName;
				newWeaponMotion.attackMotion = "ch00_!mf_1024_000";
				weaponMotion = newWeaponMotion;
			}

			// バトルイベント生成開始
			Func<BattleEvent, bool> startEvent = (battleEvent) => {

				// Runs when BattleManager starts the event. It returns false if the unit is gone
				// or down. Otherwise it attaches a cursor for battle, chain and support skills,
				// where support also plays a sound, and builds the event parameters from the
				// target and unit state at that moment.
				if(this == null || this.hp <= 0) { return false; }
				BattleActionEvent actionBattleEvent = battleEvent as BattleActionEvent;
				if(eventType == BattleActionEvent.ActionEventSkillType.BattleSkill) {
					if(this.modelAccessor.IsAttachEffect("actionCursor") == false) {
						this.modelAccessor.AttachEffect("actionCursor", EffectManager.CreateEffect(Effect.eff_action_cursor, Vector3.zero, Quaternion.identity), string.Empty);
					}
				} else if(eventType == BattleActionEvent.ActionEventSkillType.ChainAttack) {
					if(this.modelAccessor.IsAttachEffect("actionCursor") == false) {
						this.modelAccessor.AttachEffect("actionCursor", EffectManager.CreateEffect(Effect.eff_action_sub_cursor, Vector3.zero, Quaternion.identity), string.Empty);
					}
				} else if(eventType == BattleActionEvent.ActionEventSkillType.SupportSkill) {
					AtomSoundManager.PlaySe(SeCue.battle_ss);
					if(this.modelAccessor.IsAttachEffect("actionCursor") == false) {
						this.modelAccessor.AttachEffect("actionCursor", EffectManager.CreateEffect(Effect.eff_action_sub_cursor, Vector3.zero, Quaternion.identity), string.Empty);
					}
				}

				List<BattleActionEvent.EventParam> eventParam = BattleActionEvent.CreateEventParams(this, skill, weaponMotion,
																								attackMotionType, attribute, target, subUnits, subWeaponMotions);
				actionBattleEvent.Init(eventParam);
				return true;
			};

			BattleActionEvent result = null;
			// Each of the six listed types builds its own event class; any other type returns
			// null.
			switch(eventType) {
			case BattleActionEvent.ActionEventSkillType.BattleSkill:
				result = new BattleSkillEvent(this.card.mCard.chid, isCounter, startEvent);
				break;
			case BattleActionEvent.ActionEventSkillType.SupportSkill:
				result = new BattleSupportSkillEvent(this.card.mCard.chid, isCounter, startEvent);
				break;
			case BattleActionEvent.ActionEventSkillType.ChainAttack:
				result = new BattleChainAttackEvent(this.card.mCard.chid, isCounter, startEvent);
				break;
			case BattleActionEvent.ActionEventSkillType.ComboRengeki:
				result = new BattleComboRengekiEvent(this.card.mCard.chid, isCounter, startEvent);
				break;
			case BattleActionEvent.ActionEventSkillType.ComboSpecial:
				result = new BattleComboSpecialEvent(this.card.mCard.chid, isCounter, startEvent);
				break;
			case BattleActionEvent.ActionEventSkillType.DeckDamage:
				result = new BattleDeckDamageEvent(this.card.mCard.chid, isCounter, startEvent);
				break;
			}
			return result;
		}

		public static BattleActionEvent CreateSCRengekiBattleEvent(BattleUnit leader, List<BattleUnit> units)
		{
			// Works on a copy, so the caller's list order is kept. Members are ordered by
			// ascending action time, so the one with the least gauge strikes first. List.Sort is
			// not stable, so the order of equal times is not fixed.
			List<BattleUnit> sortUnits = new List<BattleUnit>(units);
			sortUnits.Sort((BattleUnit x, BattleUnit y) =>
			{
				return (x.time > y.time) ? 1 : ((x.time < y.time) ? -1 : 0);
			});
			
			List<MSkill> battleSkills = new List<MSkill>();
			List<MWeaponMotion> weaponMotions = new List<MWeaponMotion>();
			List<Weapon.Attribute> attributes = new List<Weapon.Attribute>();
			for(int i=0, num=sortUnits.Count; i<num; i++) {
				BattleUnit unit = sortUnits[i];
				battleSkills.Add(MasterDataSkill.GetSKillData(unit.card.mCard.bsid1));
				weaponMotions.Add(MasterDataWeaponMotion.GetWeaponMotionData(unit.card.mCard.bswmId1));
				attributes.Add((Weapon.Attribute)unit.card.mCard.bswAttribute1);
			}
			// The leader always comes last and uses a fixed skill id instead of its own first
			// skill, but keeps its own weapon motion and attribute.
			sortUnits.Add(leader);
			battleSkills.Add(MasterDataSkill.GetSKillData(90021));
			weaponMotions.Add(MasterDataWeaponMotion.GetWeaponMotionData(leader.card.mCard.bswmId1));
			attributes.Add((Weapon.Attribute)leader.card.mCard.bswAttribute1);

			Func<BattleEvent, bool> startEvent = delegate(BattleEvent battleEvent)
			{
				// Only the leader is checked when the event starts; the member list was fixed when
				// the event was created.
				if(leader == null) { return false; }
				BattleActionEvent actionBattleEvent = battleEvent as BattleActionEvent;
				List<BattleActionEvent.EventParam> eventParam = BattleActionEvent.CreateEventParams(sortUnits, battleSkills, weaponMotions, attributes);
				actionBattleEvent.Init(eventParam);
				return true;
			};
			return new BattleComboRengekiEvent(leader.card.mCard.chid, false, startEvent);
		}

		public int GetSkillLevel(MSkill skill)
		{
			// A missing skill logs an error and counts as level 1.
			if(skill == null) { Debug.LogError("マスタースキルデータがなくてスキルレベルを取得できない"); return 1; }

			int[] ids = new int[]{
				this.card.mCard.bsid1,
				this.card.mCard.bsid2,
				this.card.mCard.bsid3,
				this.card.mCard.bsid4,
				this.card.mCard.ssid1,
				this.card.mCard.ssid2 };
			int[] levels = new int[]{
				this.card.tUserCard.bsLevel1,
				this.card.tUserCard.bsLevel2,
				this.card.tUserCard.bsLevel3,
				this.card.tUserCard.bsLevel4,
				this.card.tUserCard.ssLevel1,
				this.card.tUserCard.ssLevel2 };

			// Battle slots 1 to 4 and support slots 1 to 2 are matched by position with the user
			// card's levels. The first matching slot wins, and a skill on none of the slots is
			// level 1.
			int length = ids.Length;
			for(int i=0; i<length; i++) {
				if(ids[i] == skill.skillId) { return levels[i]; }
			}
			return 1;
		}

		/// <summary>
		/// Returns only an active entry, meaning one with turns left; an inactive leftover of the
		/// same type gives null.
		/// </summary>
		public Buff GetBuff(Buff.BuffType type)
		{
			int num = this.buffs.Count;
			for(int i=0; i<num; i++) {
				Buff buff = this.buffs[i];
				if(buff.buffType == type
				&& 0 < buff.turn) {
					return buff;
				}
			}
			return null;
		}

		public List<Buff> GetAllBuff(int buffType)
		{
			return this.GetAllBuffIncludeNonActive(buffType).FindAll((x)=>{return 0 < x.turn;});
		}

		/// <summary>
		/// Filter code: 0 keeps everything, 1 only buffs, and 2 only debuffs, as IsBuff decides.
		/// Any other value returns an empty list.
		/// </summary>
		public List<Buff> GetAllBuffIncludeNonActive(int buffType)
		{
			List<Buff> targetBuffs = new List<Buff>();

			int num = this.buffs.Count;
			for(int i=0; i<num; i++) {
				Buff buff = this.buffs[i];
				if(buffType == 0 || (buffType == 1 && buff.IsBuff()) || (buffType == 2 && !buff.IsBuff())) { targetBuffs.Add(buff); }
			}
			return targetBuffs;
		}

		public void SetBuff(BattleUnit bufferUnit, Buff.BuffType type, int point)
		{
			// An existing entry of the same type, active or not, takes the new points instead of
			// being duplicated. The second AddPoint argument says whether the unit applied the
			// buff to itself.
			int num = this.buffs.Count;
			bool flag = true;
			for(int i=0; i<num && flag; i++) {

				Buff buff = this.buffs[i];
				if(buff.buffType == type) {
					buff.AddPoint(point, bufferUnit == this);
					this.unitGauge.UpdateBuffIcon(buff);
					flag = false;
				}
			}
			
			if(flag) {
				// A new entry gets an icon. Types below BUFF_DEBUFF_LINE also spawn an effect
				// tinted with the applying unit's character color, so bufferUnit must have a card.
				Buff newBuff = new Buff(type, bufferUnit);
				newBuff.AddPoint(point, (bufferUnit == this));
				this.buffs.Add(newBuff);
				this.unitGauge.AddBuffIcon(newBuff);

				if((int)type < Buff.BUFF_DEBUFF_LINE) {
					EffectPlayer eff = EffectManager.CreateEffect(Effect.eff_buff, this.transform.position, this.transform.rotation);
					eff.SetColor((Character.Color)bufferUnit.card.mCharacter.color);
				}

				// SEの再生
				if(this.criAtomExPlaybackBuffSe.GetStatus() != CriAtomExPlayback.Status.Removed) {
					if((int)type < 1000) {
						this.criAtomExPlaybackBuffSe = AtomSoundManager.PlaySe(SeCue.battle_buff);
					} else {
						this.criAtomExPlaybackBuffSe = AtomSoundManager.PlaySe(SeCue.battle_debuff);
					}
				}
			}
		}

		public void RemoveBuff(Buff buff)
		{
			// Removing a debuff shows the clear effect; removing a buff shows nothing.
			if(buff.IsBuff() == false) {
				EffectManager.CreateEffect(Effect.eff_debuff_clear, this.transform.position, this.transform.rotation);
			}
			this.buffs.Remove(buff);
			this.unitGauge.RemoveBuffIcon((int)buff.buffType);
		}

		/// <summary>
		/// Uses the same filter codes as GetAllBuffIncludeNonActive. Icons are removed first and
		/// the list is pruned afterwards. If at least one debuff was removed, the clear effect
		/// plays once.
		/// </summary>
		public void RemoveAllBuff(int type = 0)
		{
			bool b = false;
			bool d = false;
			int num = this.buffs.Count;
			for(int i=0; i<num; i++) {
				
				Buff buff = this.buffs[i];
				if(type == 0 || (type == 1 && buff.IsBuff()) || (type == 2 && !buff.IsBuff())) {
					this.unitGauge.RemoveBuffIcon((int)buff.buffType);
					if(buff.IsBuff()) { b = true; }
					if(!buff.IsBuff()) { d = true; }
				}
			}
			this.buffs.RemoveAll((x)=>{return type == 0 || (type == 1 && x.IsBuff()) || (type == 2 && !x.IsBuff());});

			if(d) {
				EffectManager.CreateEffect(Effect.eff_debuff_clear, this.transform.position, this.transform.rotation);
			}
		}

		public void RemoveRandombuff(int num)
		{
			RemoveRandomAllbuff(num, 1);
		}
		public void RemoveRandomDebuff(int num)
		{
			RemoveRandomAllbuff(num, 2);
		}

		private void RemoveRandomAllbuff(int num, int type)
		{
			// Counts inactive entries too. If the request covers all of them, for example 2
			// debuffs and num 3, everything of that kind is removed.
			List<Buff> targetBuffs = this.GetAllBuffIncludeNonActive(type);
			int targetNum = targetBuffs.Count;

			if(targetNum <= num) {
				this.RemoveAllBuff(type);
				return;
			}

			bool b = false;
			bool d = false;

			List<int> removeBuffs = new List<int>();
			// Draws from a shrinking copy, so the num picks are all different. For example, with
			// debuffs A, B and C and num 1, one of them is removed and the other two remain.
			for(int i=0; i<num; i++) {
				int index = UnityEngine.Random.Range(0, targetBuffs.Count);
				Buff buff = targetBuffs[index];
				targetBuffs.RemoveAt(index);
				this.unitGauge.RemoveBuffIcon((int)buff.buffType);
				removeBuffs.Add((int)buff.buffType);
				if(buff.IsBuff()) { b = true; }
				if(!buff.IsBuff()) { d = true; }
			}
			// Removes by type; since each type has at most one entry, this deletes exactly the
			// picked buffs.
			this.buffs.RemoveAll((x) => { return removeBuffs.Exists((y) => {return y == (int)x.buffType;}); });

			if(d) {
				EffectManager.CreateEffect(Effect.eff_debuff_clear, this.transform.position, this.transform.rotation);
			}
		}

		/// <summary>
		/// Ticks every entry and refreshes its icon. Entries are dropped only when both turns and
		/// points have run out; an entry with points left stays listed but inactive.
		/// </summary>
		public void UpdateBuff()
		{
			int num = this.buffs.Count;
			for(int i=0; i<num; i++) {
				Buff buff = this.buffs[i];
				buff.Update();
				unitGauge.UpdateBuffIcon(buff);
			}

			this.buffs.RemoveAll((b) =>
			{
				if(b.turn <= 0 && b.point <= 0) {
					unitGauge.RemoveBuffIcon((int) b.buffType);
					return true;
				}
				return false;
			});

		}
		
		public void ExeAutoBuffEffect()
		{
			if(this.GetBuff(Buff.BuffType.AUTO_HEAL) != null) {
				// Heals a fixed share of max HP, truncated. For example, a max of 1000 and a rate
				// of 0.05 give 50.
				int heal = (int)(this.GetMaxHp() * Buff.AUTO_HEAL_RATE);
				this.SetHeal(heal);
				AtomSoundManager.PlaySe(SeCue.battle_recovery);
				EffectManager.CreateEffect(Effect.eff_heal, this.transform.position + new Vector3(0,1,0), this.transform.rotation);
				BattleManager.UIControl.CreateDamageText(this.transform, new Vector3(0,1,0), "" + TextUtility.GetDamageText(heal), Color.green, 0f, 1f, 1f);
			}
			if(this.GetBuff(Buff.BuffType.AUTO_DAMAGE) != null) {
				int damage = (int)(this.GetMaxHp() * Buff.AUTO_DAMAGE_RATE);
				// Damage over time is non-lethal: SetDamage with isKillAttack false leaves at
				// least 1 HP.
				this.SetDamage(damage, false);
				EffectManager.CreateEffect(Effect.eff_poison_dot, this.transform.position + new Vector3(0,1,0), this.transform.rotation);
				BattleManager.UIControl.CreateDamageText(this.transform, new Vector3(0,1,0), "" + TextUtility.GetDamageText(damage), Color.white, 0f, 1f, 1f);
				AtomSoundManager.PlaySe(SeCue.battle_countdamage);
			}
		}

		public int GetMaxHp()
		{
			return BattleUnit.GetMaxHpFromTypeAndCharacter(this.type /*Player or Enemy*/, this.card, false);
		}

		/// <summary>
		/// Each effect adds baseHp times (factor - 1), truncated on its own, so factors add up
		/// instead of multiplying. For example, a base of 1000 with a gadget factor of 1.1 and a
		/// special factor of 1.2 gives 1000 + 100 + 200 = 1300. Special effects depend on the
		/// current stage.
		/// </summary>
		public static int GetMaxHpFromTypeAndCharacter(UnitType type, UserCardDto uCard, bool isDeckhp = false) {
			int baseHp = CardParam.hp(uCard);
			int hp = baseHp;

			if(type == UnitType.Player) {
				// レジェンディアのHP増減
				List<HvLegendia> legendiaEffects2 = LegendiaManager.GetEffects(HvLegendia.Effect.HP_UP, uCard);
				for(int i=0, num=legendiaEffects2.Count; i<num; ++i) {
					HvLegendia effect = legendiaEffects2[i];
					hp += (int)(baseHp * (float.Parse(effect.arg.value) - 1f));
				}
			}

			// 整備道具のHP増減
			List<MVGadgetEffect> cadgetEffects = VGadget.GetVGadgetEffect(uCard.mVGadget, VGadget.Effect.HP_UP);
			for(int i=0, num=cadgetEffects.Count; i<num; ++i) {
				MVGadgetEffect effect = cadgetEffects[i];
				hp += (int)(baseHp * (float.Parse(effect.effectArg1) - 1f));
			}

			// 特殊効果のHP増減
			List<MSpecialEffect> specialEffects = SpecialEffectManager.GetSpecialEffects(uCard.mCard.strCid, BattleStageManager.mStage, SpecialEffect.Type.HP_UP);
			for(int i=0, num=specialEffects.Count; i<num; ++i) {
				MSpecialEffect effect = specialEffects[i];
				hp += (int)(baseHp * (float.Parse(effect.effectArg1) - 1f));
			}

			// isDeckhp leaves out only this Legendia list; the HvLegendia, gadget and
			// special-effect bonuses still apply.
			if(!isDeckhp && type == UnitType.Player) {
			// レジェンディアのHP増減
			List<MLegendiaEffect> legendiaEffects = LegendiaManager.GetEffects(Legendia.Effect.HP_UP, uCard);
			for(int i=0, num=legendiaEffects.Count; i<num; ++i) {
				MLegendiaEffect effect = legendiaEffects[i];
				hp += (int)(baseHp * (float.Parse(effect.effectArg1) - 1f));
			}
			}

			return hp;
		}

		public int GetAttack()
		{
			// Uses the same additive scheme as max HP. The up and down buffs each add baseAtk
			// times their rate, and the soul aura adds a bonus to players while victory mode is
			// on.
			int baseAtk = CardParam.atk(this.card);
			int atk = baseAtk;
			Buff buff = this.GetBuff(Buff.BuffType.ATK_UP);
			if(buff != null) { atk += (int)(baseAtk * Buff.ATK_UP_RATE); }
			Buff buff2 = this.GetBuff(Buff.BuffType.ATK_DOWN);
			if(buff2 != null) { atk += (int)(baseAtk * Buff.ATK_DOWN_RATE); }

			// ソウルオーラ
			if(this.type == UnitType.Player && BattleComboManager.isVictoryMode) {
				atk += (int)(baseAtk * BattleComboManager.SOUL_AURA_UP_RATE);
			}

			if(this.type == UnitType.Player) {
				// レジェンディアの攻撃増減
				List<MLegendiaEffect> legendiaEffects = LegendiaManager.GetEffects(Legendia.Effect.ATK_UP, this.card);
				for(int i=0, num=legendiaEffects.Count; i<num; ++i) {
					MLegendiaEffect effect = legendiaEffects[i];
					atk += (int)(baseAtk * (float.Parse(effect.effectArg1) - 1f));
				}
			}

			// レジェンディアのATK増減
			if(this.type == UnitType.Player) {
				List<HvLegendia> legendiaEffects2 = LegendiaManager.GetEffects(HvLegendia.Effect.ATK_UP, this.card);
				for(int i=0, num=legendiaEffects2.Count; i<num; ++i) {
					HvLegendia effect = legendiaEffects2[i];
					atk += (int)(baseAtk * (float.Parse(effect.arg.value) - 1f));
				}
			}
			// 整備道具の効果
			List<MVGadgetEffect> cadgetEffects = VGadget.GetVGadgetEffect(this.card.mVGadget, VGadget.Effect.ATK_UP);
			for(int i=0, num=cadgetEffects.Count; i<num; ++i) {
				MVGadgetEffect effect = cadgetEffects[i];
				atk += (int)(baseAtk * (float.Parse(effect.effectArg1) - 1f));
			}
			// 特殊効果のATK増減
			List<MSpecialEffect> specialEffects = SpecialEffectManager.GetSpecialEffects(this.card.mCard.strCid, BattleStageManager.mStage, SpecialEffect.Type.ATK_UP);
			for(int i=0, num=specialEffects.Count; i<num; ++i) {
				MSpecialEffect effect = specialEffects[i];
				atk += (int)(baseAtk * (float.Parse(effect.effectArg1) - 1f));
			}

			return atk;
		}

		public int GetDeffence()
		{
			// Computed the same way as GetAttack, but with defense buffs and effects and without a
			// soul aura term.
			int baseDef = CardParam.def(this.card);
			int def = baseDef;
			Buff buff = this.GetBuff(Buff.BuffType.DEF_UP);
			if(buff != null) { def += (int)(baseDef * Buff.DEF_UP_RATE); }
			Buff buff2 = this.GetBuff(Buff.BuffType.DEF_DOWN);
			if(buff2 != null) { def += (int)(baseDef * Buff.DEF_DOWN_RATE); }

			if(this.type == UnitType.Player) {
				// レジェンディアのDEF増減
				List<MLegendiaEffect> legendiaEffects = LegendiaManager.GetEffects(Legendia.Effect.DEF_UP, this.card);
				for(int i=0, num=legendiaEffects.Count; i<num; ++i) {
					MLegendiaEffect effect = legendiaEffects[i];
					def += (int)(baseDef * (float.Parse(effect.effectArg1) - 1f));
				}
			}

			// レジェンディアのDEF増減
			if(this.type == UnitType.Player) {
				List<HvLegendia> legendiaEffects2 = LegendiaManager.GetEffects(HvLegendia.Effect.DEF_UP, this.card);
				for(int i=0, num=legendiaEffects2.Count; i<num; ++i) {
					HvLegendia effect = legendiaEffects2[i];
					def += (int)(baseDef * (float.Parse(effect.arg.value) - 1f));
				}
			}
			// 整備道具
			List<MVGadgetEffect> cadgetEffects = VGadget.GetVGadgetEffect(this.card.mVGadget, VGadget.Effect.DEF_UP);
			for(int i=0, num=cadgetEffects.Count; i<num; ++i) {
				MVGadgetEffect effect = cadgetEffects[i];
				def += (int)(baseDef * (float.Parse(effect.effectArg1) - 1f));
			}
			// 特殊効果のDEF増減
			List<MSpecialEffect> specialEffects = SpecialEffectManager.GetSpecialEffects(this.card.mCard.strCid, BattleStageManager.mStage, SpecialEffect.Type.DEF_UP);
			for(int i=0, num=specialEffects.Count; i<num; ++i) {
				MSpecialEffect effect = specialEffects[i];
				def += (int)(baseDef * (float.Parse(effect.effectArg1) - 1f));
			}
			
			return def;
		}

		public float CalcMaxActionTime()
		{
			int baseSpd = CardParam.spd(this.card);
			int spd = baseSpd;

			Buff buff = this.GetBuff(Buff.BuffType.SPD_UP);
			if(buff != null) { spd += (int)(baseSpd * Buff.SPD_UP_RATE); }
			Buff buff2 = this.GetBuff(Buff.BuffType.SPD_DOWN);
			if(buff2 != null) { spd += (int)(baseSpd * Buff.SPD_DOWN_RATE); }

			if(this.type == UnitType.Player) {
				// レジェンディアのSPD増減
				List<MLegendiaEffect> legendiaEffects = LegendiaManager.GetEffects(Legendia.Effect.SPD_UP, this.card);
				for(int i=0, num=legendiaEffects.Count; i<num; ++i) {
					MLegendiaEffect effect = legendiaEffects[i];
					spd += (int)(baseSpd * (float.Parse(effect.effectArg1) - 1f));
				}
			}

			if(this.type == UnitType.Player) {
				// レジェンディアのSPD増減
				List<HvLegendia> legendiaEffects2 = LegendiaManager.GetEffects(HvLegendia.Effect.SPD_UP, this.card);
				for(int i=0, num=legendiaEffects2.Count; i<num; ++i) {
					HvLegendia effect = legendiaEffects2[i];
					spd += (int)(baseSpd * (float.Parse(effect.arg.value) - 1f));
				}
			}
			// 整備道具
			List<MVGadgetEffect> cadgetEffects = VGadget.GetVGadgetEffect(this.card.mVGadget, VGadget.Effect.SPD_UP);
			for(int i=0, num=cadgetEffects.Count; i<num; ++i) {
				MVGadgetEffect effect = cadgetEffects[i];
				spd += (int)(baseSpd * (float.Parse(effect.effectArg1) - 1f));
			}
			// 特殊効果のSPD増減
			List<MSpecialEffect> specialEffects = SpecialEffectManager.GetSpecialEffects(this.card.mCard.strCid, BattleStageManager.mStage, SpecialEffect.Type.SPD_UP);
			for(int i=0, num=specialEffects.Count; i<num; ++i) {
				MSpecialEffect effect = specialEffects[i];
				spd += (int)(baseSpd * (float.Parse(effect.effectArg1) - 1f));
			}

			// Speed is compressed as 40 plus the square root of spd, truncated, then mapped to
			// seconds as 2 - 0.005 × (s - 100), with a floor of 1. For example, spd 3600 gives s =
			// 100 and 2.0 seconds, spd 10000 gives s = 140 and 1.8 seconds, and spd 0 gives 2.3
			// seconds. The local variable time hides the field of the same name.
			spd = (int)(40.0f + Mathf.Sqrt(spd));
			float maxTime = 2;
			float time = -(maxTime / 2 / 200) * (spd - 100) + maxTime;
			if(time < 1f) { time = 1f; }
			return time;
		}

		public bool judgeCritical(int addCriticalRate = 0)
		{
			bool b = false;

			Buff bufCrtUp = this.GetBuff(Buff.BuffType.CRITICAL_UP);
			if(bufCrtUp != null) { addCriticalRate += Buff.CRT_UP_RATE; }
			Buff bufCrtDown = this.GetBuff(Buff.BuffType.CRITICAL_DOWN);
			if(bufCrtDown != null) { addCriticalRate += Buff.CRT_DOWN_RATE; }

			if(this.type == UnitType.Player) {
				// レジェンディアの効果CRT増減
				List<MLegendiaEffect> legendiaEffects = LegendiaManager.GetEffects(Legendia.Effect.CRT_UP, this.card);
				for(int i=0, num=legendiaEffects.Count; i<num; ++i) {
					addCriticalRate += int.Parse(legendiaEffects[i].effectArg1);
				}
			}

			// The base chance is 3% plus the bonus. Range(0,100) returns 0 to 99, so a bonus of 10
			// gives random < 13, which is a 13% chance.
			int random = UnityEngine.Random.Range(0, 100);
			if(random < (3 + addCriticalRate)) {
				b = true;
			}
			return b;
		}

		public bool SetDamage(int damage, bool isKillAttack = true)
		{
			// A shield absorbs damage first. For example, a 50-point shield hit for 30 drops to 20
			// and no damage gets through; hit for 80, it is removed and 30 damage gets through.
			Buff shield = this.GetBuff(Buff.BuffType.SHIELD);
			if(shield != null) {
				shield.value -= damage;
				if(shield.value <= 0) {
					damage = -shield.value;
					shield.value = 0;
					RemoveBuff(shield);
				} else {
					damage = 0;
				}
			}
			// Records whether the unit was alive before the hit; only a living unit's death resets
			// its gauge and makes this method return true.
			bool b = 0 < this.hp;
			this.hp = this.hp - damage;
			this.unitGauge.UpdateHpBar(Mathf.Max(this.hp, 0), this.GetMaxHp());

			// エフェクト更新
			this.UpdateEffect();

			if(this.hp <= 0) {
				// A non-lethal hit leaves the unit at 1 HP and returns false.
				if(isKillAttack == false) { 
					hp = 1;
					this.unitGauge.UpdateHpBar(Mathf.Max(this.hp, 0), this.GetMaxHp());
					return false;
				}
				// Damage beyond 0 HP is recorded for enemies as overkill score.
				int overKillDamage = -this.hp;
				this.hp = 0;

				// ダメージ記録
				if(this.type == UnitType.Enemy) {
					BattleRecordManager.Save("OVER_DAMAGE_TO_ENEMY", overKillDamage, 0);
					BattleScoreManager.AddOverDamageScore(overKillDamage);
				}

				// 戦闘中のみ行動ゲージばの更新
				if(b) {
					this.time = 0f;
					unitGauge.UpdateImmediateActionBar(0f);
				}

				// バフ解除
				this.RemoveAllBuff(0);

				if(this.type == UnitType.Player) {
					this.modelAccessor.color.defaultColor = Color.gray;
					this.unitGauge.SetVisibility(false);
					BattleManager.UIControl.UpdateEnableComboButton();
				} else {
					if(this.enemyDto != null) {
						// Downed enemy indexes are kept as one comma-separated string under
						// DOWN_ENEMY_IDS; for example, "2" becomes "2,5".
						string killNumber = BattleRecordManager.Load("DOWN_ENEMY_IDS", string.Empty);
						if(string.IsNullOrEmpty(killNumber)) {
							killNumber = ""+this.enemyDto.idx;
						} else {
							killNumber += ","+this.enemyDto.idx;
						}
						BattleRecordManager.Save("DOWN_ENEMY_IDS", killNumber);
					}
				}

				// フィールドエフェクトの消去判定
				FieldEffectManager.CheckDelete();

				// 戦闘中だったら死亡判定
				if(b) {
					return true;
				}
			}
			return false;
		}

		public void SetHeal(int heal)
		{
			// Caps HP at max HP, so healing a full unit has no effect. The gauge may still be
			// unset here.
			this.hp = Mathf.Min(this.GetMaxHp(), this.hp+heal);
			if(this.unitGauge != null) {
				this.unitGauge.UpdateHpBar(this.hp, this.GetMaxHp());
			}
		}

		public void SetHealImmediate(int heal)
		{
			// Same cap as SetHeal, but the gauge jumps to the new value instead of animating.
			this.hp = Mathf.Min(this.GetMaxHp(), this.hp+heal);
			if(this.unitGauge != null) {
				this.unitGauge.UpdateImmediateHpBar(this.hp, this.GetMaxHp());
			}
		}
	
		public void SetResurrectionPoint(int point)
		{
			// Only downed units gather points. Reaching recoverPointMax (100 from Init) revives
			// the unit at 80% HP; for example, 60 + 50 = 110 revives it. Below that, the action
			// bar shows progress, such as 60/100 as 0.6.
			if(this.hp <= 0) {
				this.recoverPoint += point;
				if(recoverPointMax <= this.recoverPoint) {
					this.SetResurrection(0.8f);
					AtomSoundManager.PlaySe(SeCue.battle_recovery);
				} else {
					this.unitGauge.UpdateActionBar((float)this.recoverPoint/(float)this.recoverPointMax);
				}
			}
		}

		public void SetResurrection(float hpRate = 1f)
		{
			// New HP is truncated, and any points beyond the max are dropped, since the count is
			// reset to 0.
			this.hp = (int)(this.GetMaxHp() * hpRate);
			this.recoverPoint = 0;
			if(this.modelAccessor.CheckActiveAnimationType(AnimatorUtility.GetHash(AnimatorHash.Down))) {
				this.ResetIdleMotion();
			}
			this.modelAccessor.color.defaultColor = Color.white;
			this.time = 0f;

			// ゲージ更新
			this.unitGauge.SetVisibility(true);
			this.unitGauge.UpdateImmediateHpBar(hpRate);
			this.unitGauge.UpdateImmediateActionBar(0f);
			
			BattleManager.UIControl.UpdateEnableComboButton();

			EffectManager.CreateEffect(Effect.eff_resurrection, this.transform.position, this.transform.rotation);

			// エフェクト更新
			this.UpdateEffect();
		}

		public void ChangeActionGauge(int actionGaugeRate)
		{
			float maxTime = this.CalcMaxActionTime();
			// The rate is a percent of the full gauge and the result is kept within 0 to max. For
			// example, a max of 2 seconds and +25 adds 0.5 seconds. A full gauge acts on the next
			// UnitUpdate.
			this.time += maxTime * ((float)actionGaugeRate / 100f);
			if(this.time < 0f) { this.time = 0f; }
			else if(maxTime < this.time) { this.time = maxTime; }
			this.unitGauge.UpdateActionBar(this.time / maxTime);
		}
	
		public void SetBasePosition(Vector3 position, float direction)
		{
			this.basePosition = position;
			this.baseDirection = direction;
		}

		public void MoveBasePosition(float totalTime, bool isRunMotion = false)
		{
			this.MovePosition(this.basePosition, totalTime, isRunMotion);
		}

		public void MovePosition(Vector3 targetPosition, float totalTime, bool isRunMotion = false)
		{
			// A time of zero or less snaps to the stored base position and direction instead of
			// targetPosition.
			if(totalTime <= 0f) {
				this.ResetBasePosition();
			} else {
				StartCoroutine(this.UpdateMovePosition(targetPosition, totalTime, isRunMotion));
			}
		}

		public void JumpMovePosition(Vector3 targetPosition, bool isQuick = false, bool isLookout = false)
		{
			StartCoroutine(this.UpdateJumpMove(targetPosition, isQuick, isLookout));
		}

		private System.Collections.IEnumerator UpdateMovePosition(Vector3 position, float totalTime, bool isRunMotion = false)
		{
			if(isRunMotion) { modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Run), 0f); }
			this.isMove = true;
			float moveTime = 0f;
			Vector3 startPosition = this.transform.position;
			float startDirection = this.transform.eulerAngles.y;
			// The turn toward baseDirection is wrapped to the shorter way round. For example, a
			// start of 350° and a base of 10° gives -340, which becomes +20.
			Vector3 distance = position - startPosition;
			float diffDirection = this.baseDirection - startDirection;
			if(180f <= diffDirection) { diffDirection -= 360f; }
			else if(diffDirection <= -180f) { diffDirection += 360f; }

			while(true) {
				// Uses the unit's own timeControl delta, so the unit's time scale affects how fast
				// it moves.
				moveTime += this.timeControl.deltaTime;
				if(totalTime <= moveTime) {
					// On the last step, ResetBasePosition sets the final rotation, and then the
					// position is replaced with the move target.
					this.ResetBasePosition();
					this.transform.position = position;
					this.transform.eulerAngles = new Vector3(0f, this.baseDirection, 0f);
					break;
				}

				float val = moveTime / totalTime;
				this.transform.position = startPosition + (distance * val);
				this.transform.eulerAngles = new Vector3(0f, startDirection + (diffDirection * val), 0f);
				yield return 0;
			}
			this.isMove = false;
			if(isRunMotion) { ResetIdleMotion(0.2f); }
		}

		protected System.Collections.IEnumerator UpdateJumpMove(Vector3 targetPosition, bool isQuick = false, bool isLookout = false)
		{
			this.isMove = true;
			Vector3 currentPosition = this.transform.position;
			// A quick jump starts the clip at the takeoff point, so movement begins at once; a
			// normal jump cross-fades in first.
			if(isQuick) {
				modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Jump), JUMP_TAKEOFF_ANIMATION_RATE);
			} else {
				modelAccessor.ClossFadeAnimation(AnimatorUtility.GetHash(AnimatorHash.Jump), 0.1f);
			}
			this.transform.localEulerAngles = new Vector3(0f, this.baseDirection, 0f);
			// Waits one frame so the animator reports the jump state's time rather than the
			// previous clip's.
			yield return 0;

			float animationTime = 0f;
			float moveEndRate = (isLookout) ? JUMP_UP_ANIMATION_RATE : JUMP_LANDING_ANIMATION_RATE;
			do {
				animationTime = this.modelAccessor.GetActiveAnimationNormalizeTime();
				if(JUMP_TAKEOFF_ANIMATION_RATE <= animationTime) {
					// Progress from takeoff to the end rate is eased with a sine curve. For
					// example, a normal jump at time 0.5 gives (0.5 - 0.25) / 0.5 = 0.5, and
					// sin(π/4) ≈ 0.71 of the distance.
					float move = (animationTime - JUMP_TAKEOFF_ANIMATION_RATE) / (moveEndRate - JUMP_TAKEOFF_ANIMATION_RATE);
					move = Mathf.Sin(move * Mathf.PI * 0.5f);
					Vector3 newPosition = Vector3.Lerp(currentPosition, targetPosition, move);
					this.transform.position = newPosition;
				}
				yield return 0;
			} while(animationTime < moveEndRate);

			this.transform.position = targetPosition;
			// A lookout jump hides the model and skips both the landing sound and the return to
			// idle.
			if(isLookout) {
				this.modelAccessor.SetDisplay(false);
				this.isMove = false;
				yield break;
			} else {
				AtomSoundManager.PlaySe(SeCue.ranger_jump);
			}
			this.isMove = false;

			this.ResetIdleMotion(0.2f);
		}

		public void ResetBasePosition()
		{
			this.transform.position = this.basePosition;
			this.transform.eulerAngles = new Vector3(0, this.baseDirection, 0);
		}

		public void SetUnitGauge(UnitGaugeUi gauge)
		{
			// Non-boss gauges follow this unit's transform; a boss gauge is not linked to the
			// unit's position.
			if(!(gauge is BossGaugeUi)) gauge.targetTrans = this.transform;
			this.unitGauge = gauge;
			this.unitGauge.SetDeckMode(BattleStageManager.IsDeckBattle());
			this.unitGauge.SetUnitLevel(this.card.tUserCard.level);
			this.unitGauge.SetSkillTurnCount(this.GetHigiChargeTime(), this.card.mCard.bsid4);
			this.unitGauge.SetSkilName(this.card.mCard.bsid4);
			// The gauge is filled from the current hp and time, so Init must have run first.
			this.unitGauge.UpdateImmediateHpBar(this.hp, this.GetMaxHp());
			this.unitGauge.UpdateImmediateActionBar(this.time / this.CalcMaxActionTime());
			if(this.card.mCharacter != null) {
				this.unitGauge.SetEmblem(this.card.mCard);
			}
		}

		public void CalcTimeScale()
		{
			float ratio = 1f;

			this.timeControl.timeScale = ratio;
		}

		public void UpdateModeState()
		{
			this.CalcTimeScale();
			this.UpdateEffect();
		}

		/// <summary>
		/// During victory mode a player shows only the soul aura, and an existing crisis effect is
		/// left as it is. Otherwise the aura is removed, and the crisis effect appears while HP is
		/// 0 or less and is removed once HP is above 0.
		/// </summary>
		public void UpdateEffect()
		{
			// ソウルオーラ
			if(BattleComboManager.isVictoryMode && this.type == UnitType.Player) {
				if(this.modelAccessor.IsAttachEffect("soulaura") == false) {
					this.modelAccessor.AttachEffect("soulaura", EffectManager.CreateEffect(Effect.eff_soulaura, Vector3.zero, Quaternion.identity), string.Empty);
				}
			} else {
				this.modelAccessor.RemoveEffect("soulaura");

				// ピンチ
				if(hp <= 0) {
					if(this.modelAccessor.IsAttachEffect("crisis") == false) {
						this.modelAccessor.AttachEffect("crisis", EffectManager.CreateEffect(Effect.eff_crisis, Vector3.zero, Quaternion.identity), string.Empty);
					}
				} else {
					this.modelAccessor.RemoveEffect("crisis");
				}
			}
		}

		private bool isLongPressCheck = false;
		private float pointerDownTime = 0f;
		public void OnPointerDown(PointerEventData eventData)
		{
			this.isLongPressCheck = true;
			this.pointerDownTime = 0f;
		}

		/// <summary>
		/// Releasing a press on this unit makes it BattleManager's target.
		/// </summary>
		public void OnPointerUp(PointerEventData eventData)
		{
			this.isLongPressCheck = false;
			BattleManager.SetTargetUnit(this);
		}

		public static string GetDamageMotion(bool isMale)
		{
			string[] orgNames = (isMale) ? DAMAGE_MOTIONS_M : DAMAGE_MOTIONS_F;
			// Picks the least-used motion for the given sex and raises its count. Ties are broken
			// by a random comparer; for example, counts 0, 1 and 0 pick one of the two zero-count
			// motions.
			List<DamageMotion> damageMotions = useDamageMotions.FindAll((x)=>{return x.isMale == isMale;});
			damageMotions.Sort((x, y) =>
			{
				if(x.useCount == y.useCount) {
					return (UnityEngine.Random.Range(0,2)==0) ? -1 : 1;
				}
				return x.useCount - y.useCount;
			});
			if(0 < damageMotions.Count) {
				damageMotions[0].useCount++;
				return damageMotions[0].name;
			}

			// フォールバック
			if(isMale) {
				return DAMAGE_MOTIONS_M[UnityEngine.Random.Range(0, DAMAGE_MOTIONS_M.Length)];
			} else {
				return DAMAGE_MOTIONS_F[UnityEngine.Random.Range(0, DAMAGE_MOTIONS_F.Length)];
			}
		}

		public static void InitDamageMotion()
		{
			// Replaces the pool with fresh entries at count 0, one per motion name, for both male
			// and female sets.
			useDamageMotions = new List<DamageMotion>();
			int num = DAMAGE_MOTIONS_M.Length;
			for(int i=0; i<num; i++) {
				useDamageMotions.Add(new DamageMotion(DAMAGE_MOTIONS_M[i], true));
			}
			num = DAMAGE_MOTIONS_F.Length;
			for(int i=0; i<num; i++) {
				useDamageMotions.Add(new DamageMotion(DAMAGE_MOTIONS_F[i], false));
			}
		}

		public static System.Collections.IEnumerator DecDamageMotion(string damageMotionName, float wait)
		{
			// Runs as a coroutine on the unit that started it, after a wait in scaled game time.
			yield return new WaitForSeconds(wait);
			DamageMotion damageMotion = useDamageMotions.Find((x)=>{return x.name == damageMotionName;});
			if(damageMotion != null) { damageMotion.useCount--; }
		}

		public enum UnitType
		{
			Player = 0,
			Enemy = 1,
		}

		public class DamageMotion {
			/// <summary>
			/// The number of damage reactions currently using this motion; the chooser prefers the
			/// lowest count.
			/// </summary>
			public int useCount = 0;
			public bool isMale = false;
			public string name = string.Empty;
			public DamageMotion(string name, bool isMale)
			{
				this.name = name;
				this.isMale = isMale;
			}
		}
	}
}
