/*
 * Stages one combat action in a battle, from resolving a skill to showing its hits and cleaning
 * up. Each EventParam holds one acting unit; ExeResult runs its skill through BattleSkillManager,
 * collects which units were hit and picks how the action is staged: approach, fixed shot, in-place
 * party pose or a full scene animation. Init gathers the params and computes results before
 * anything is shown, then EventLoopOverride records usage stats, prepares animations and pumps the
 * subclass's BaseAction coroutine together with any queued sub-action coroutines. The protected
 * coroutines are building blocks that BaseAction overrides combine, EventResult applies a result
 * with popups and sounds, and EventEnd and ResetEvent restore units, camera and UI. State shared
 * between them is eventParams, the inherited units and targetUnits lists, subActions and isCancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uTools;

namespace Sentai
{
	/// <summary>
	/// バトルアクションイベント
	/// </summary>
	public class BattleActionEvent : BattleEvent
	{
		/// <summary>
		/// 結果タイプ
		/// </summary>
		public enum ActionEventType
		{
			/// <summary>
			/// Value a new EventParam starts with; ExeResult leaves it here when the param has
			/// neither a skill nor a weapon motion, and ActionFromEventType then returns null.
			/// </summary>
			None,
			/// <summary>
			/// アプローチ
			/// </summary>
			Approach,
			/// <summary>
			/// 固定
			/// </summary>
			Fixed,
			/// <summary>
			/// パーティ
			/// </summary>
			Party,
			/// <summary>
			/// シーンアニメーション
			/// </summary>
			SceneAnimation,
		}

		/// <summary>
		/// アクションスキルのタイプ
		/// </summary>
		public enum ActionEventSkillType
		{
			/// <summary>
			/// バトルスキル
			/// </summary>
			BattleSkill,
			/// <summary>
			/// 必殺(サポート)スキル
			/// </summary>
			SupportSkill,
			/// <summary>
			/// 連携攻撃
			/// </summary>
			ChainAttack,
			/// <summary>
			/// 連撃
			/// </summary>
			ComboRengeki,
			/// <summary>
			/// スペシャルはコンボスキル
			/// </summary>
			ComboSpecial ,
			/// <summary>
			/// デッキダメージ
			/// </summary>
			DeckDamage,
		}

		/// <summary>
		/// アクションの結果タイプ
		/// </summary>
		public enum ActionResultType
		{
			/// <summary>
			/// Tells ApproachAction and FixedAction what to do at the hit moment: None only
			/// animates.
			/// </summary>
			None,
			/// <summary>
			/// Calls EventResult, which applies the result and shows damage popups; ApproachAction
			/// also queues the jump back.
			/// </summary>
			Result,
			/// <summary>
			/// Only spawns hit effects on opposing hit units, without applying any result.
			/// </summary>
			Effect,
		}

		/// <summary>
		/// イベントのパラメータ
		/// </summary>
		public class EventParam
		{
			/// <summary>
			/// スキル実行ユニット
			/// </summary>
			public BattleUnit mainUnit;
			/// <summary>
			/// スキルデータ
			/// </summary>
			public MSkill skill;
			/// <summary>
			/// 武器モーションデータ
			/// </summary>
			public MWeaponMotion weaponMotion;
			/// <summary>
			/// 攻撃モーション種類
			/// </summary>
			public int attackMotionType;
			/// <summary>
			/// 属性
			/// </summary>
			public Weapon.Attribute attribute;
			/// <summary>
			/// ターゲット
			/// </summary>
			public BattleUnit target;
			/// <summary>
			/// 結果
			/// </summary>
			public BattleSkillResult result;
			/// <summary>
			/// 結果タイプ
			/// </summary>
			public ActionEventType eventType;
			/// <summary>
			/// ヒットしたターゲットユニット
			/// </summary>
			public List<BattleUnit> hitTargetUnits = new List<BattleUnit>();
    
			/// <summary>
			/// イベントをセットアップ
			/// </summary>
			/// <param name='mainUnit'>
			/// スキル実行ユニット
			/// </param>
			/// <param name='skill'>
			/// 実行スキル
			/// </param>
			/// <param name='weaponMotion'>
			/// 武器モーション
			/// </param>
			/// <param name='attackMotionType'>
			/// 攻撃モーションタイプ
			/// </param>
			/// <param name='attribute'>
			/// 属性
			/// </param>
			/// <param name='target'>
			/// ターゲット
			/// </param>
			public EventParam(BattleUnit mainUnit, MSkill skill, MWeaponMotion weaponMotion, int attackMotionType, Weapon.Attribute attribute, BattleUnit target = null)
			{
				// The target passed here is only a hint; ExeResult overwrites it with the skill
				// result's targetUnit, which is null for area attacks.
				this.mainUnit = mainUnit;
				this.skill = skill;
				this.weaponMotion = weaponMotion;
				this.attackMotionType = attackMotionType;
				this.attribute = attribute;
				this.target = target;
			}
    		
			/// <summary>
			/// Follower form with no skill, so result stays null after ExeResult and Init then
			/// copies the lead param's result in; attackMotionType is 0 and attribute keeps its
			/// default.
			/// </summary>
			public EventParam(BattleUnit mainUnit, MWeaponMotion weaponMotion = null)
			{
				this.mainUnit = mainUnit;
				this.weaponMotion = weaponMotion;
			}
    		
			/// <summary>
			/// Assigns references, so this param then shares the very same result object and
			/// hitTargetUnits list as the given param. param.result must be non-null because its
			/// targetUnit is read.
			/// </summary>
			public void CopyResult(EventParam param)
			{
				result = param.result;
				target = param.result.targetUnit;
				hitTargetUnits = param.hitTargetUnits;
			}

			/// <summary>
			/// With a skill, runs it once and derives target, hitTargetUnits and eventType from the
			/// result; without one, only picks Approach or Fixed from the weapon motion. otherUnits
			/// is the full list of acting units, which Init fills before any param calls this.
			/// </summary>
			public void ExeResult(ActionEventSkillType skillType, List<BattleUnit> otherUnits)
			{
				if (skill != null)
				{
					// Co-acting units are passed without this param's own unit; duplicates of
					// other units stay in the list.
					result = BattleSkillManager.ExeBattleSkill(mainUnit, skill, attribute, skillType, target, otherUnits.FindAll(x => x != mainUnit));
					target = result.targetUnit;

					// A sub-result counts as a hit when it has a target and is not a missed
					// damage; heals and buffs count too. Example: results [miss on A, damage on B,
					// heal on C, buff on B] give hitTargetUnits [B, C].
					for (int i = 0, length = result.results.Count; i < length; i++)
					{
						BSEffectResult subResult = result.results[i];
						BattleUnit targetUnit = subResult.targetUnit;
						if (targetUnit != null)
						{
							BSDamageResult damageResult = subResult as BSDamageResult;
							if (damageResult == null || !damageResult.isMiss)
							{
								if (!hitTargetUnits.Contains(targetUnit))
								{
									hitTargetUnits.Add(targetUnit);
								}
							}
						}
					}

					AnimationClip attackMotion = null;

					if (weaponMotion != null)
					{
						// Looks for the clip built for the character's sex first and falls back to
						// the other sex's clip if that one is not in the asset bundles.
						attackMotion = AssetBundleUtility.GetAsset<AnimationClip>(AssetBundleType.animationclip, SentaiUtility.GetClipName(weaponMotion.attackMotion, mainUnit.card.mCharacter.sex == MCharacter.CharacterSex.Male, attackMotionType));
						if (attackMotion == null)
						{
							attackMotion = AssetBundleUtility.GetAsset<AnimationClip>(AssetBundleType.animationclip, SentaiUtility.GetClipName(weaponMotion.attackMotion, mainUnit.card.mCharacter.sex != MCharacter.CharacterSex.Male, attackMotionType));
						}
						// Checked in this order: a clip carrying a SceneAnimation event wins; no
						// clip, or no hit unit of a different side than the attacker, gives Party;
						// a move motion gives Approach; anything else is Fixed. Example: a heal
						// that only hits allies with a clip lacking that event ends as Party.
						if (attackMotion != null && AnimatorUtility.ContainsEvent(attackMotion, "SceneAnimation"))
						{
							eventType = ActionEventType.SceneAnimation;
						}
						else if (attackMotion == null || !hitTargetUnits.Exists(x => x.type != mainUnit.type))
						{
							eventType = ActionEventType.Party;
						}
						else if (!string.IsNullOrEmpty(weaponMotion.moveMotion))
						{
							eventType = ActionEventType.Approach;
						}
						else
						{
							eventType = ActionEventType.Fixed;
						}
					}
					else
					{
						// A skill without a weapon motion is always staged in place.
						eventType = ActionEventType.Party;
					}
				}
				else if (weaponMotion != null)
				{
					// Follower params: their result and hit list come from CopyResult in Init, so
					// only the staging style is chosen here.
					if (!string.IsNullOrEmpty(weaponMotion.moveMotion))
					{
						eventType = ActionEventType.Approach;
					}
					else
					{
						eventType = ActionEventType.Fixed;
					}
				}
			}
    
			/// <summary>
			/// Scans every sub-result, so a single critical damage on this unit among several hits
			/// is enough. result must be set before calling; the parameter hides the target field.
			/// </summary>
			public bool IsCriticalHit(BattleUnit target)
			{
				for (int i = 0, length = result.results.Count; i < length; i++)
				{
					BSEffectResult subResult = result.results[i];
					BSDamageResult damageResult = subResult as BSDamageResult;
					if (damageResult != null && damageResult.isCritical && damageResult.targetUnit == target)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// The values named RATE are compared with the active animation's normalized time, where 0
		/// is its start and 1 its end; APPROACH_TIME and SHOT_TIME are durations handed to
		/// CreateTimer.
		/// </summary>
		public const float APPROACH_STANCE_END_ANIMATION_RATE = 0.65f; // 溜め終わり
		public const float APPROACH_START_ANIMATION_RATE = 0.8f; // 蹴り移動開始
		public const float APPROACH_TIME = 0.4f;
		public const float APPROACH_WAIT_TIME = 0.2f;
		public const float APPROACH_ATTACK_SHIFT_TIME = 0.2f;
		public const float APPROACH_MOTION_TIME = 1.75f;
		public const float CRITICAL_MESSAGE_TIME = 1;
		public const float SHOT_TIME = 0.15f;
		public const float SIMPLE_FIXED_MOTION_RATE = 0.2f;
		public const float FIXED_MOTION_TIME = 0.833f;
    
		/// <summary>
		/// eventUnitTimeScale used while a simple action plays its attack motion, making it run 1.2
		/// times as fast.
		/// </summary>
		public const float SIMPLE_ACTION_SPEED = 1.2f;
    
		/// <summary>
		/// ApproachAction waits until 0.25 of SkillAction before the hit, FixedAction until 0.4;
		/// ActionFromEventType also passes the fixed rate as FixedAction's waitTime.
		/// </summary>
		public const float APPROACH_ACTION_ANIMATION_RATE = 0.25f; // ダメージ発生
		public const float FIXED_ACTION_ANIMATION_RATE = 0.4f; // ダメージ発生
    
		/// <summary>
		/// JumpMove moves the unit only between takeoff (0.25) and the end rate: 0.45 when leaving
		/// the field, 0.75 when landing.
		/// </summary>
		public const float JUMP_TAKEOFF_ANIMATION_RATE = 0.25f;   // ジャンプモーションの離陸
		public const float JUMP_UP_ANIMATION_RATE = 0.45f;    // 上昇終わり
		public const float JUMP_LANDING_ANIMATION_RATE = 0.75f;   // 着地
		public const float JUMP_FALL_ANIMATION_RATE = 0.7f;    // 落下始まり
    
		/// <summary>
		/// Filled in Init from the lead param's skill and shown by NanoriAction.
		/// </summary>
		protected string	actionName; // スキル名
		/// <summary>
		/// EventEnd skips the main unit's auto buff when this is set.
		/// </summary>
		protected bool isCounter = false;
		/// <summary>
		/// Init clears it and EventResult sets it, so it shows whether a result has been applied
		/// during this event.
		/// </summary>
		protected bool isEndResult = false;
		/// <summary>
		/// 簡易行動かどうか
		/// </summary>
		protected bool isSimpleAction = false;
		/// <summary>
		/// バトルスキルを表示するか
		/// </summary>
		protected bool isDrawSkill = false;
 
		/// <summary>
		/// キャンセルされたか
		/// （Partyでしか使っていない）
		/// </summary>
		protected bool isCancel = false;

		/// <summary>
		/// スキルに参加しているキャラのID
		/// </summary>
		protected long chid;

		/// <summary>
		/// Set only by the constructor here; it decides priority, stack counting, the simple flag,
		/// the record keys and the combo or badge updates in EventResult.
		/// </summary>
		public ActionEventSkillType skillType { get; protected set; }

		/// <summary>
		/// Only meaningful after Init has run, since Init is where the flag is computed.
		/// </summary>
		public bool IsSimpleAction { get { return isSimpleAction; } }

		/// <summary>
		/// バトルイベントパラメーターリスト
		/// </summary>
		protected List<EventParam> eventParams = new List<EventParam>();

		/// <summary>
		/// サブアクション
		/// </summary>
		protected List<IEnumerator> subActions = new List<IEnumerator>();

		/// <summary>
		/// サブアクションが動作中かどうか
		/// </summary>
		protected bool isActiveSubActions { get { return subActions.Count > 0; } }

		/// <summary>
		/// バトルアクションイベント
		/// </summary>
		protected BattleActionEvent(ActionEventSkillType skillType, long chid, bool isCounter, Func<BattleEvent, bool> callback = null)
		{
			// Params are not taken here; they arrive through one of the Init overloads, which also
			// computes the results.
			this.chid = chid;
			this.skillType = skillType;
			this.isCounter = isCounter;
			this.initCallback = callback;
		}

		/// <summary>
		/// Builds a lead param that carries the skill, then one skill-less follower per sub unit.
		/// subWeaponMotions is read in step with subUnits, so when given it needs at least as many
		/// entries. Example: subUnits [B, C] with motions [mB, mC] give [A with skill, B with mB, C
		/// with mC].
		/// </summary>
		public static List<EventParam> CreateEventParams(BattleUnit mainUnit, MSkill skill, MWeaponMotion weaponMotion, int attackMotionType, Weapon.Attribute attribute, BattleUnit target = null, List<BattleUnit> subUnits = null, List<MWeaponMotion> subWeaponMotions = null)
		{
			List<EventParam> eventParams = new List<EventParam>();
			EventParam eventParam = new EventParam(mainUnit, skill, weaponMotion, attackMotionType, attribute, target);

			eventParams.Add(eventParam);

			if (subUnits != null)
			{
				int cnt = 0;
				for (int i = 0, length = subUnits.Count; i < length; i++)
				{
					BattleUnit subUnit = subUnits[i];
					MWeaponMotion subWeaponMotion = null;
					if (subWeaponMotions != null)
					{
						subWeaponMotion = subWeaponMotions[cnt++];
					}
					eventParam = new EventParam(subUnit, subWeaponMotion);
					eventParams.Add(eventParam);
				}
			}

			return eventParams;
		}

		/// <summary>
		/// Every unit gets a full param with its own skill, weapon motion and attribute and
		/// attackMotionType 0. If any list is null or the four counts differ, an empty list is
		/// returned.
		/// </summary>
		public static List<EventParam> CreateEventParams(List<BattleUnit> units, List<MSkill> skills, List<MWeaponMotion> weaponMotions, List<Weapon.Attribute> attributes, BattleUnit target = null)
		{
			List<EventParam> eventParams = new List<EventParam>();

			if (units != null && skills != null && weaponMotions != null && attributes != null
				&& units.Count == skills.Count && units.Count == weaponMotions.Count && units.Count == attributes.Count)
			{
				int index = 0;
				// index moves in step with i, so entry i of each list belongs to units[i].
				for (int i = 0, length = units.Count; i < length; i++)
				{
					BattleUnit unit = units[i];
					MSkill skill = skills[index];
					MWeaponMotion weaponMotion = weaponMotions[index];
					Weapon.Attribute attribute = attributes[index];

					EventParam eventParam = new EventParam(unit, skill, weaponMotion, 0, attribute, target);
					eventParams.Add(eventParam);

					index++;
				}
			}

			return eventParams;
		}

		/// <summary>
		/// Compares the lead param's skill id with three skill fields of the inherited mainUnit's
		/// card, not with the card of eventParams[0].mainUnit; an empty list or a lead with no
		/// skill gives false.
		/// </summary>
		public bool IsSuperSkill()
		{
			if (eventParams == null || eventParams.Count == 0)
			{
				return false;
			}

			EventParam eventParam = eventParams[0];
			if (eventParam != null)
			{
				if (eventParam.skill != null)
				{
					MSkill mSkill = eventParam.skill;
					if (mSkill.skillId == mainUnit.card.mCard.bsid4 || mSkill.skillId == mainUnit.card.mCard.ssid1 || mSkill.skillId == mainUnit.card.mCard.ssid2)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="eventParam">Event parameter.</param>
		public void Init(EventParam eventParam)
		{
			// Appends to any params already added, so each Init call adds to the list and then
			// recomputes over all of them.
			eventParams.Add(eventParam);
			Init();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="eventParams">Event parameters.</param>
		public void Init(List<EventParam> eventParams)
		{
			// The elements are copied into this event's own list; the list passed in is not kept.
			this.eventParams.AddRange(eventParams);

			Init();
		}

		/// <summary>
		/// Needs at least one param, since eventParams[0] is read without a check. units is filled
		/// in a first pass so each ExeResult sees every acting unit, and results are computed in
		/// list order so the lead param has its result before any follower copies it.
		/// </summary>
		protected virtual void Init()
		{
			int size = eventParams.Count;
			for (int i = 0; i < size; i++)
			{
				// Appends to the inherited units list without clearing it, so repeated Init calls
				// add each unit again.
				units.Add(eventParams[i].mainUnit);
			}

			size = eventParams.Count;
			for (int i = 0; i < size; i++)
			{
				EventParam eventParam = eventParams[i];

				eventParam.ExeResult(skillType, units);

				// A follower left without a result needs the lead param's result to be non-null
				// here, because CopyResult reads its targetUnit.
				if (eventParam != eventParams[0] && eventParam.result == null)
				{
					// エフェクト対象だった場合は、ダメージ処理等をの対象ではないようなので
					// メイン攻撃対象の結果をコピーして必要な情報を取得させる
					eventParam.CopyResult(eventParams[0]);
				}
			}
    		
			EventParam baseEventParam = eventParams[0];

			isEndResult = false;

			// EventLoopOverride ends the card action after the loop when this is true.
			isDrawSkill = BattleSkillManager.CheckDrawBattleSkill(baseEventParam.skill);

			if (baseEventParam.skill != null)
			{
				actionName = baseEventParam.skill.name;
			}
			else
			{
				actionName = string.Empty;
				Debug.LogError("マスタースキルデータがなくてスキル名を取得できない");
			}

			// Starts as simple; a BattleSkill whose lead skill differs from the card's bsid1, and
			// every SupportSkill, become non-simple. ChainAttack, both combo types and DeckDamage
			// stay simple. Example: a BattleSkill using bsid1 stays simple.
			isSimpleAction = true;
			if (skillType == ActionEventSkillType.BattleSkill)
			{
				if (eventParams[0] != null && eventParams[0].skill != null && eventParams[0].skill.skillId != mainUnit.card.mCard.bsid1)
				{
					isSimpleAction = false;
				}
			}
			else if (skillType == ActionEventSkillType.SupportSkill)
			{
				isSimpleAction = false;
			}

			// 基本スキル名を隠す
			BattleManager.UIControl.baseSkillNameBoxUi.HideBaseskillBox();

			if (mainUnit == null)
			{
				return;
			}
		}

		/// <summary>
		/// イベント優先度を返します.
		/// </summary>
		public override int EventPriority()
		{
			// Both combo types and DeckDamage share 250, the largest value here; SupportSkill 200,
			// ChainAttack 150, BattleSkill and anything else 100.
			switch (skillType)
			{
			case ActionEventSkillType.BattleSkill:
				return 100;
			case ActionEventSkillType.SupportSkill:
				return 200;
			case ActionEventSkillType.ChainAttack:
				return 150;
			case ActionEventSkillType.ComboRengeki:
			case ActionEventSkillType.ComboSpecial:
				return 250;
			case ActionEventSkillType.DeckDamage:
				return 250;
			default:
				return 100;
			}
		}

		/// <summary>
		/// スキル発動数カウントするか
		/// </summary>
		/// <returns>カウントする場合はtrue</returns>
		public override bool IsStackCountEvent()
		{
			// Only SupportSkill and ChainAttack report true; every other type falls to false.
			switch (skillType)
			{
				case ActionEventSkillType.SupportSkill:
				case ActionEventSkillType.ChainAttack:
					return true;
				default:
					break;
			}

			return false;
		}

		protected void AddSubAction(IEnumerator action)
		{
			// Coroutines queued here run beside BaseAction: EventLoopOverride advances each once
			// per frame and drops it when it ends or is null.
			subActions.Add(action);
		}

		/// <summary>
		/// キャンセル判定。キャンセル可能なタイミングでtrueを返す
		/// </summary>
		/// <returns><c>true</c>, if cancel was ised, <c>false</c> otherwise.</returns>
		public override bool IsCancel()
		{
			// The staging coroutines only ever set this to false, so nothing in this class turns
			// it on.
			return isCancel;
		}

		/// <summary>
		/// イベント終了処理
		/// </summary>
		protected void ResetEvent(bool isChain = false)
		{
			// With isChain the acting units keep their positions, cursors and camera so a
			// following event can carry on from them; target units are always reset. All lists are
			// cleared at the end, so the event needs Init again before it can run.
			if (mainUnit != null)
			{
				mainUnit.timeControl.eventUnitTimeScale = 1;

				if (!isChain)
				{
					// Removes the actionCursor effect from every acting unit.
					for (int i = 0; i <= units.Count - 1; i++) {
						units [i].modelAccessor.RemoveEffect ("actionCursor");
					}
				}
			}

			BattleTimeControl.eventTimeScale = 1;

			if (!isChain)
			{
				for (int i = 0; i < eventParams.Count; i++)
				{
					// ResetUnit indexes eventParams, so this must run before the lists are cleared
					// below.
					ResetUnit(i);
				}
				BattleManager.CameraControl.ResetDefaultCamera();
			}

			// targetUnits is filled by EventResult; dead enemies among them are removed here.
			for (int i = 0, length = targetUnits.Count; i < length; i++)
			{
				ResetUnitTarget(targetUnits[i]);
			}

			BattleEventCamera.StopCameraAnimation();
			BattleManager.UIControl.ResetActionUser();

			units.Clear();
			eventParams.Clear();
			targetUnits.Clear();
			subActions.Clear();
		}

		/// <summary>
		/// Support units brought in for the action leave the field again; every other unit goes
		/// back to its base position and idle motion and is shown, since a leaving jump may have
		/// hidden it.
		/// </summary>
		protected void ResetUnit(int cnt)
		{
			// 行動ユニット
			BattleUnit unit = eventParams[cnt].mainUnit;

			// 味方専用ゲストキャラ用のフィールド移動処理
			if (BattleManager.GetSupportUnits().Contains(unit))
			{
				BattleManager.RemoveUnit(unit);
			}
			else
			{
				unit.ResetBasePosition();
				unit.ResetIdleMotion();
				unit.modelAccessor.SetDisplay(true);
			}
		}

		/// <summary>
		/// Shows every target again; an enemy at hp 0 or below is removed with an explosion, while
		/// a player at 0 stays and goes back to idle.
		/// </summary>
		protected void ResetUnitTarget(BattleUnit unit)
		{
			unit.modelAccessor.SetDisplay(true);
			unit.ResetBasePosition();
			// Only enemies are removed; players at zero hp remain on the field.
			if (unit.hp <= 0 && unit.type == BattleUnit.UnitType.Enemy)
			{
				BattleManager.RemoveUnit(unit);
				EffectManager.CreateEffect(Effect.eff_explosion, unit.transform.position);
			}
			else
			{
				unit.ResetIdleMotion();
			}
		}

		/// <summary>
		/// Saves six counters of 1 each under keys built from the enum's name. Example: a
		/// ChainAttack adds to USE_SKILL, USE_SKILL_TYPE_ChainAttack and the same key followed by
		/// the character's sid, strChid, color name and card strCid.
		/// </summary>
		protected void RecordSkill()
		{
			MCharacter mCharacter = mainUnit.card.mCharacter;

			// スキルとして記録する
			BattleRecordManager.Save("USE_SKILL", 1);
			BattleRecordManager.Save("USE_SKILL_TYPE_" + skillType, 1);
			BattleRecordManager.Save("USE_SKILL_TYPE_" + skillType + "_SENTAI_" + mCharacter.sid, 1);
			BattleRecordManager.Save("USE_SKILL_TYPE_" + skillType + "_RANGER_" + mCharacter.strChid, 1);
			BattleRecordManager.Save("USE_SKILL_TYPE_" + skillType + "_COLOR_" + (Character.Color)mCharacter.color, 1);
			BattleRecordManager.Save("USE_SKILL_TYPE_" + skillType + "_CARD_" + mainUnit.card.mCard.strCid, 1);
		}

		/// <summary>
		/// アニメーションとスキル結果を初期化
		/// </summary>
		protected void InitAnimation()
		{
			// シーンアニメーションの場合はアニメの読み込みは必要ない
			if (eventParams[0].eventType != BattleActionEvent.ActionEventType.SceneAnimation)
			{
				// 先にセット
				int size = eventParams.Count;
				// Runs before BaseAction so every unit with a weapon motion has its skill
				// animation set up from that motion and its attackMotionType before the action
				// coroutines play animator states.
				for (int i = 0; i < size; i++)
				{
					EventParam eventParam = eventParams[i];
					BattleUnit unit = eventParam.mainUnit;
					MWeaponMotion weaponMotion = eventParam.weaponMotion;
					if (weaponMotion != null)
					{
						BattleManager.SetSkillAnimation(unit.card.mCard, unit.card.mCharacter, unit.modelAccessor, weaponMotion, eventParam.attackMotionType);
					}
				}
			}
		}

		/// <summary>
		/// Drives a whole action: nothing happens without a main unit; otherwise usage is recorded,
		/// animations prepared, and then BaseAction and the sub-actions are pumped until all have
		/// finished.
		/// </summary>
		protected override IEnumerator EventLoopOverride()
		{
			if (mainUnit == null)
			{
				yield break;
			}

			bool isSupport = skillType == ActionEventSkillType.SupportSkill;
			bool isRengeki = skillType == ActionEventSkillType.ComboRengeki;

			RecordSkill();

			InitAnimation();

			IEnumerator baseAction = BaseAction();
			// BaseAction is advanced first in each frame, so a sub-action it queues in that step
			// is advanced in the same frame. Once BaseAction is done the loop keeps going while
			// sub-actions remain. Example: BaseAction lasts 10 frames and queues a 12-frame jump
			// at frame 4, so the loop ends about frame 16.
			while (baseAction.MoveNext() || isActiveSubActions)
			{
				subActions.RemoveAll(x => x == null || x.MoveNext() == false);
				yield return 0;
			}

			// Pairs with the isDrawSkill flag set in Init.
			if (isDrawSkill)
			{
				BattleCardManager.EndCardAction();
			}
			yield return 0;
		}

		/// <summary>
		/// For each enemy robot at zero hp among targetUnits, plays a scene animation named after
		/// its model with the suffix _2200, one after another. The count is taken up front, so
		/// units added to targetUnits meanwhile are not visited.
		/// </summary>
		protected IEnumerator RobotDownAction()
		{
			int size = targetUnits.Count;
			int i = 0;
			while (i < size)
			{
				BattleUnit target = targetUnits[i];
				if (target.isRobot && target.hp <= 0 && target.type == BattleUnit.UnitType.Enemy)
				{
					MCharacter masterCharacter = target.card.mCharacter;
					if (masterCharacter != null)
					{
						IEnumerator sceneAnimation = SceneAnimation(masterCharacter.model + "_2200", new List<BattleUnit>() { target }, new List<BattleUnit>(), new List<string>());
						while (sceneAnimation.MoveNext())
						{
							yield return 0;
						}
					}
				}
				i++;
			}
		}

		/// <summary>
		/// Brings a support unit in with a jump from 10 units behind its new base position, flashes
		/// it and, when the skill has a heal or resurrection aimed at a unit, applies and stages
		/// it. The lead param's result decides which kind is used, but the effect object is read
		/// from this param's result, which is the same object when Init copied it.
		/// </summary>
		protected IEnumerator SupportEntryAction(BattleActionEvent.EventParam eventParam, float positionOffsetX = 0, float positionOffsetZ = 0)
		{
			BattleUnit unit = eventParam.mainUnit;

			BSEffectResult supportEffect = null;
			bool			isSupportDirection = false;

			EventParam baseEventParam = eventParams[0];
			if (baseEventParam.result.healResult != null)
			{
				supportEffect = eventParam.result.healResult;
			}
			else if (baseEventParam.result.resurectionResult != null)
			{
				supportEffect = eventParam.result.resurectionResult;
			}
				
			// The support effect is only staged when it has a target unit.
			if (supportEffect != null && supportEffect.targetUnit != null)
			{
				isSupportDirection = true;
			}

			// 演出としてのみ呼ぶのだからここで移動位置を変更しなくても良いのではないか
			Vector3 position = new Vector3(positionOffsetX, 0, -1.5f + positionOffsetZ);
			{
				// For a SupportSkill with an aimed effect, the unit lines up on the target's x;
				// the z offset stays 1.5 in front of the offsetZ.
				if (skillType == BattleActionEvent.ActionEventSkillType.SupportSkill && isSupportDirection)
				{
					position.x = supportEffect.targetUnit.transform.position.x;
				}
			}

			unit.SetBasePosition(position, unit.baseDirection);

			// Starts 10 units behind the base position on z so the jump below carries it in.
			unit.transform.position = unit.basePosition - new Vector3(0, 0, 10);
			unit.modelAccessor.SetDisplay(true);

			// Quick jump without hiding, entry effect or idle reset.
			IEnumerator jumpMove = JumpMove(eventParam, unit.transform.position, unit.basePosition, true, false, false, false);
			while (jumpMove.MoveNext())
			{
				yield return 0;
			}

			unit.modelAccessor.SetDisplay(true);

			unit.modelAccessor.emission.AddFlashEffect(0.5f, Color.white, ColorBlender.BlendType.Add);
			unit.modelAccessor.UpdateColor();

			yield return 0;

			BattleEvent.EventTimer	timer;

			// Half a time unit of pause after the flash before the effect is applied.
			timer = CreateTimer(0.5f);
			while (!timer.isEnd)
			{
				yield return 0;
			}

			if (isSupportDirection)
			{
				BSHealResult healResult = supportEffect as BSHealResult;
				BSResurrectionTimeResult revivalResult = supportEffect as BSResurrectionTimeResult;
				// The effect is applied before any visuals so the heal text below shows an amount
				// that has already been applied.
				BattleSkillManager.SetBattleSkillResult(supportEffect);
				BattleUnit supportTarget = supportEffect.targetUnit;

				// Resurrection runs a full scene: gauges and units hidden, skip button enabled,
				// fixed camera, the helper and the revived unit in the scene; a second scene plays
				// only when isResurrection is set, then UI, background and camera are restored
				// after a one-unit wait.
				if (revivalResult != null)
				{
					BattleManager.UIControl.SetDisplayGaugeUi(false);

					BattleManager.SetAllUnitsDisplay(false, units);

					BattleManager.UIControl.SetEnableAnimationSkipButton(true);

					BattleManager.CameraControl.SetFixedCamera();
					BattleManager.CameraControl.SetFixedCameraTransform (BattleEventCamera.CA_POS_RESURRECTION, BattleEventCamera.CA_ROT_RESURRECTION);

					BattleManager.SceneAnimation.Init("ch00_mlfl_encourage", BattleManager.CameraControl.GetCamera());
					// Scene playback follows the battle's overall time scale.
					BattleManager.SceneAnimation.timeControl.timeScale = BattleTimeControl.WorldTotalTimeScale;
					string mainModel = unit.card.mCharacter.model;
					string subModel = supportTarget.card.mCharacter.model;
					BattleManager.SceneAnimation.AddMainUnit(mainModel, unit.isMale, Character.Color.NONE);
					BattleManager.SceneAnimation.AddTargetUnit(subModel, supportTarget.isMale);

					BattleManager.SceneAnimation.Play(true);
					while (BattleManager.SceneAnimation.isPlaying)
					{
						yield return 0;
					}

					if (revivalResult.isResurrection)
					{
						BattleManager.SceneAnimation.Init("ch00_mlfl_high_touch_1_2", BattleManager.CameraControl.GetCamera());
						BattleManager.SceneAnimation.timeControl.timeScale = BattleTimeControl.WorldTotalTimeScale;
						BattleManager.SceneAnimation.Play(true);
						while (BattleManager.SceneAnimation.isPlaying)
						{
							yield return 0;
						}
					}

					timer = CreateTimer(1f);
					while (!timer.isEnd)
					{
						yield return 0;
					}

					BattleManager.UIControl.SetDisplayGaugeUi(true);

					BattleManager.SetAllUnitsDisplay(true, units);

					BattleManager.UIControl.SetEnableAnimationSkipButton(false);

					BattleManager.SceneAnimation.Clear();
					BattleManager.SetBackgroundType(BattleManager.BackgroundType.Reset);
					BattleManager.CameraControl.ResetDefaultCamera();
				}

				if (healResult != null)
				{
					// Heal amount shown in green 1.5 above the target's targetTransform.
					BattleManager.UIControl.CreateDamageText(supportEffect.targetUnit.targetTransform, Vector3.up * 1.5f, string.Empty + TextUtility.GetDamageText(healResult.heal), Color.green, 0, 1, 1, 0);
				}

				AtomSoundManager.PlaySe(SeCue.battle_recovery);

				EffectManager.CreateEffect(Effect.eff_heal, supportEffect.targetUnit.targetTransform.position);

				yield return 0;
			}
		}

		/// <summary>
		/// With isDirection, shows the skill text box and waits for its completion callback;
		/// eventParam.skill must then be set because its description is read. Otherwise only
		/// updates the small skill name box, and not for the card's bsid1 skill. Either way a
		/// nested BattleLegendMemoryEvent runs to its end.
		/// </summary>
		protected IEnumerator NanoriAction(BattleActionEvent.EventParam eventParam, bool isDirection = true)
		{
			// ふきだし演出を入れたい時だけ演出を入れて下さい
			if (isDirection)
			{
				bool isPlayer = eventParam.mainUnit.type == BattleUnit.UnitType.Player;
				bool finishedAnim = false;
				BattleManager.UIControl.skillTextUi.PlaySkillTextBox(mainUnit.battleCard.card.mCard, actionName, eventParam.skill.description, isPlayer, () =>
					{
						finishedAnim = true;
					});
				while (!finishedAnim)
				{
					yield return 0;
				}
			}
			else
			{
				if(eventParam.skill != null && eventParam.skill.skillId != mainUnit.card.mCard.bsid1)
				{
					BattleManager.UIControl.baseSkillNameBoxUi.UpdateBaseskillBox(actionName, eventParam.skill.description);
				}
			}

			// 伝説の記憶演出
			BattleLegendMemoryEvent legendMemoryEvent = new BattleLegendMemoryEvent();
			// Waits until the nested event's loop has ended, so the action only continues after
			// that sequence.
			NestEvent(legendMemoryEvent);
			while (!legendMemoryEvent.IsLoopEnd())
			{
				yield return 0;
			}
		}

		/// <summary>
		/// Not a coroutine itself: it picks and returns a camera coroutine at call time for the
		/// caller to drive. Approach and Fixed get a random entry from their camera tables when
		/// isDirection is set; anything else gets the return-to-default camera.
		/// </summary>
		protected IEnumerator DirectionCamera(BattleActionEvent.EventParam eventParam, bool isDirection = true)
		{
			if (isDirection && eventParam.eventType == BattleActionEvent.ActionEventType.Approach)
			{
				int cameraRandom = UnityEngine.Random.Range(0, BattleEventCamera.CA_APPROACH.Length);
				return BattleEventCamera.CameraAnimation(BattleEventCamera.CA_APPROACH[cameraRandom], eventParam.mainUnit, eventParam.target);
			}
			else if (isDirection && eventParam.eventType == BattleActionEvent.ActionEventType.Fixed)
			{
				int cameraRandom = UnityEngine.Random.Range(0, BattleEventCamera.CA_FIXED.Length);
				return BattleEventCamera.CameraAnimation(BattleEventCamera.CA_FIXED[cameraRandom], eventParam.mainUnit, eventParam.target);
			}
			else
			{
				return BattleEventCamera.CameraAnimation(BattleEventCamera.CA_RETURN_DEFAULT, eventParam.mainUnit, eventParam.target);
			}
		}

		// 蹴りをつけて凸スキル用
		protected IEnumerator ActionFromEventType(BattleActionEvent.EventParam eventParam, bool isSimple = false)
		{
			// Returns an unstarted coroutine for the param's event type, or null when the param is
			// missing, the type is None, or an Approach has no target or target transform.
			// resultType stays None, so the returned action never applies the result.
			if (eventParam == null)
			{
				Debug.LogError("イベントパラメーターがない");
				return null;
			}

			IEnumerator action = null;

			switch (eventParam.eventType)
			{
				case BattleActionEvent.ActionEventType.Approach:
					// 近接攻撃
					if (eventParam.target == null)
					{
						break;
					}
					if (eventParam.target.targetTransform == null)
					{
						break;
					}
					// Approach with no extra wait and a straight path.
					action = ApproachAction(eventParam, eventParam.target.targetTransform.position, 0, 0, isSimple);
					break;
				case BattleActionEvent.ActionEventType.Fixed:
					// 固定攻撃
					action = FixedAction(eventParam, FIXED_ACTION_ANIMATION_RATE, isSimple);
					// FIXED_ACTION_ANIMATION_RATE doubles as the pre-shot wait time here.
					break;
				case BattleActionEvent.ActionEventType.Party:
					// 待機
					action = PartyAction(eventParam);
					break;
				case BattleActionEvent.ActionEventType.SceneAnimation:
					// シーンアニメーション
					action = SceneAnimationAction(eventParam);
					break;
			}

			return action;
		}

		/// <summary>
		/// Subclasses override this with the actual staging; the default ends at once, which makes
		/// EventLoopOverride stop as soon as no sub-actions remain.
		/// </summary>
		protected virtual IEnumerator BaseAction()
		{
			yield break;
		}

		/// <summary>
		/// For each draw result, opens the card selector with its cards and waits until a card is
		/// picked, storing the choice on that result; several draw results are handled one after
		/// another.
		/// </summary>
		protected IEnumerator DrawCardSelect(BattleActionEvent.EventParam eventParam)
		{
			int size = eventParam.result.results.Count;
			int i = 0;
			while (i < size)
			{
				BSEffectResult effectResult = eventParam.result.results[i];
				BSDrawResult drawResult = effectResult as BSDrawResult;
				if (drawResult != null)
				{
					bool isSelectCard = false;
					BattleManager.UIControl.cardSelectUi.Init("手札にするVカードを１枚選択", drawResult.cards, (BattleCard selectCard) =>
					{
						isSelectCard = true;
						drawResult.SetSelectCard(selectCard);
					});
					// カードが選択されるまで待つ
					while (!isSelectCard)
					{
						yield return 0;
					}
				}
				i++;
			}
		}

		/// <summary>
		/// Support units that may join, meaning the field check passes and the player side is not
		/// full, enter for good and jump to their new base slot with an entry effect; all other
		/// acting units jump up and out of view. Idle units not in this action slide to their new
		/// base positions, and all jumps run together.
		/// </summary>
		protected IEnumerator ReturnOrEntryAction()
		{
			List<BattleActionEvent.EventParam> entryUnitParams = new List<BattleActionEvent.EventParam>();
			bool isApparance = false;
			List<IEnumerator> returnAction = new List<IEnumerator>();
			int size = eventParams.Count;
			for (int i = 0; i < size; i++)
			{
				BattleActionEvent.EventParam eventParam = eventParams[i];
				BattleUnit unit = eventParam.mainUnit;
				// The full check runs per unit after any earlier entry, so one entry can fill the
				// last slot and send the next unit away.
				if (BattleManager.GetSupportUnits().Contains(unit) && BattleManager.CheckFieldSentai(unit.battleCard) && !BattleManager.IsMaxUnits(BattleUnit.UnitType.Player))
				{
					BattleManager.EntrySupportUnit(unit);
					entryUnitParams.Add(eventParam);
					isApparance = true;
				}
				else
				{
					// Leaving jump 2 up and 1.5 back on z; JumpMove hides the unit when it ends.
					returnAction.Add(JumpMove(eventParam, unit.transform.position, unit.transform.position + new Vector3(0, 2f, 1.5f), true, true));
				}
			}
			if (isApparance)
			{
				// Base positions are recomputed before the entry jumps are built so each
				// unit.basePosition is already its new slot.
				BattleManager.UpdateBasePosition(BattleUnit.UnitType.Player, false);

				int entryUnitSize = entryUnitParams.Count;
				for (int i = 0; i < entryUnitSize; i++)
				{
					BattleActionEvent.EventParam eventParam = entryUnitParams[i];
					BattleUnit unit = eventParam.mainUnit;
					returnAction.Add(JumpMove(eventParam, unit.transform.position, unit.basePosition, false, false, true));
					// A unit entering for the first time gets its gauge UI here.
					if (unit.unitGauge == null)
					{
						BattleManager.UIControl.SetUnitGauge(unit);
					}
				}

				List<BattleUnit> baseUnits = BattleManager.GetBattleUnits(mainUnit.type);
				int unitSize = baseUnits.Count;
				for (int i = 0; i < unitSize; i++)
				{
					BattleUnit unit = baseUnits[i];
					if (!units.Contains(unit))
					{
						unit.MoveBasePosition(0.2f, false);
					}
				}
			}

			// Advances every jump once per frame and removes finished ones, so all of them move in
			// lockstep.
			while (returnAction.Count > 0)
			{
				returnAction.RemoveAll(x => x.MoveNext() == false);
				yield return 0;
			}
		}

		/// <summary>
		/// Two approach paths: with spMoveFlag set, the unit follows a curve driven by the approach
		/// animation's own progress; otherwise a wind-up is followed by a timed dash queued as a
		/// sub-action while the attack animation starts. The hit comes at 0.25 of SkillAction, then
		/// resultType decides what happens. weaponMotion and result must be non-null.
		/// </summary>
		protected IEnumerator ApproachAction(BattleActionEvent.EventParam eventParam, Vector3 approachPosition, float waitTime = 0f, float curve = 0, bool isSimple = false, ActionResultType resultType = ActionResultType.None)
		{
			float startTime = Time.time;

			BattleUnit unit = eventParam.mainUnit;

			bool isLongApproach = eventParam.weaponMotion.spMoveFlag != 0;
			bool isAreaAttack = eventParam.result.targetUnit == null;

			if (isLongApproach)
			{
				unit.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.SkillApproach), 0);
				yield return 0;
				float normalizeTime = unit.modelAccessor.GetActiveAnimationNormalizeTime();

				IEnumerator move = ApproachMoveMotion(unit, approachPosition, curve);
				while (move.MoveNext())
				{
					yield return 0;
				}
			}
			else
			{
				unit.transform.LookAt(approachPosition);

				// 攻撃モーションで、キックをつける前の頂点を0秒と考えた時のキックをつける時間
				float approachStartTime = 1.4f;
				if (isSimple)
				{
					unit.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.SkillApproach), approachStartTime);

					unit.timeControl.eventUnitTimeScale = 1;

					yield return 0;
				}
				else
				{
					unit.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.SkillApproach), 0);

					// The wind-up is sped up to fit the wait. Example: waitTime 0 gives 1.4 / 0.2
					// = 7; waitTime 0.5 gives 1.4 / 0.7 = 2.
					unit.timeControl.eventUnitTimeScale = approachStartTime / (APPROACH_WAIT_TIME + waitTime);

					// Holds until 0.8 of the approach animation, the point where the dash begins.
					while (unit.modelAccessor.GetActiveAnimationNormalizeTime() < APPROACH_START_ANIMATION_RATE)
					{
						yield return 0;
					}

					unit.timeControl.eventUnitTimeScale = 1;
				}

				isCancel = false;

				float approachTime = APPROACH_TIME;
				EventTimer  timer = CreateTimer(approachTime, 1);

				// Queued as a sub-action so the dash over APPROACH_TIME overlaps the attack
				// animation instead of delaying it.
				subActions.Add(ApproachMoveTimer(unit, timer, approachPosition, curve));
			}

			unit.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.SkillAction), 0);

			unit.transform.LookAt(approachPosition);

			yield return 0;

			unit.timeControl.eventUnitTimeScale = isSimple ? SIMPLE_ACTION_SPEED : 1;

			float time;
			// The normalized time is read before each frame yield, so the loop runs at least one
			// frame and leaves one frame after the threshold was seen.
			do
			{
				time = unit.modelAccessor.GetActiveAnimationNormalizeTime();
				yield return 0;
			}
			while (time < APPROACH_ACTION_ANIMATION_RATE);

			unit.timeControl.eventUnitTimeScale = 1;

			if (resultType == ActionResultType.Result)
			{
				EventResult(eventParam);
				// The jump back is queued so the calling BaseAction can continue while the unit
				// returns to its base position.
				subActions.Add(JumpMove(eventParam, unit.transform.position, unit.basePosition));
			}
			else if (resultType == ActionResultType.Effect)
			{
				// Hit effects only for hit units on a different side than the attacker.
				int size = eventParam.hitTargetUnits.Count;
				for (int i = 0; i < size; i++)
				{
					BattleUnit target = eventParam.hitTargetUnits[i];
					if (unit.type != target.type)
					{
						CreateHitEffect(eventParam, target);
					}
				}
			}

			yield return 0;
		}

		/// <summary>
		/// Moves from basePosition along a curve that ends 1.5 short of approachPosition, eased
		/// with easeOutQuad over the timer, and snaps to the end once the timer finishes. curve
		/// bends the path sideways using the unit's right axis.
		/// </summary>
		protected IEnumerator ApproachMoveTimer(BattleUnit unit, EventTimer timer, Vector3 approachPosition, float curve = 0)
		{
			Vector3 bezierControlPointA = unit.transform.forward * 2;
			Vector3 bezierControlPointB = -unit.transform.forward * 2;
			if (curve != 0)
			{
				bezierControlPointA += unit.transform.right * 0.5f * curve;
				bezierControlPointB += unit.transform.right * curve;
			}
			// With curve 0 and the unit facing +z toward (0,0,5), the end point is (0,0,3.5); with
			// curve 1 it shifts to about 1.34 in front and 0.67 to the right of the target.
			Vector3 targetPosition = approachPosition + bezierControlPointB.normalized * 1.5f;

			Bezier bezier = new Bezier(unit.basePosition, bezierControlPointA.normalized * 0.5f, bezierControlPointB.normalized * 0.5f, targetPosition); 

			while (!timer.isEnd)
			{
				float move = EaseManager.EasingFromType(0, 1, timer.rate, EaseType.easeOutQuad);
				Vector3 newPosition = bezier.GetPointAtTime(move);
				unit.transform.LookAt(newPosition);
				unit.transform.position = newPosition;
				yield return 0;
			}
			unit.transform.position = bezier.GetPointAtTime(1);
		}

		/// <summary>
		/// Same curve as ApproachMoveTimer, but progress follows the active animation's normalized
		/// time and the loop ends once that reaches 1.
		/// </summary>
		protected IEnumerator ApproachMoveMotion(BattleUnit unit, Vector3 approachPosition, float curve = 0)
		{
			Vector3 bezierControlPointA = unit.transform.forward * 2;
			Vector3 bezierControlPointB = -unit.transform.forward * 2;
			if (curve != 0)
			{
				bezierControlPointA += unit.transform.right * 0.5f * curve;
				bezierControlPointB += unit.transform.right * curve;
			}
			Vector3 targetPosition = approachPosition + bezierControlPointB.normalized * 1.5f;

			Bezier bezier = new Bezier(unit.basePosition, bezierControlPointA.normalized * 0.5f, bezierControlPointB.normalized * 0.5f, targetPosition);

			float time = unit.modelAccessor.GetActiveAnimationNormalizeTime();
			do
			{
				float move = EaseManager.EasingFromType(0, 1, time, EaseType.easeOutQuad);
				Vector3 newPosition = bezier.GetPointAtTime(move);
				unit.transform.LookAt(newPosition);
				unit.transform.position = newPosition;
				yield return 0;
				time = unit.modelAccessor.GetActiveAnimationNormalizeTime();
			}
			while (time < 1);

			unit.transform.position = bezier.GetPointAtTime(1);
		}

		/// <summary>
		/// 離脱・出撃ジャンプ(ジャンプ時間)
		/// </summary>
		protected IEnumerator JumpMove(BattleActionEvent.EventParam param, Vector3 currentPosition, Vector3 targetPosition, bool isQuick = false, bool isLookout = false, bool isEntry = false, bool isResetIdle = true)
		{
			BattleUnit unit = param.mainUnit;

			EventTimer timer = CreateTimer(0.25f, 1);
			while (!timer.isEnd)
			{
				yield return 0;
			}

			unit.timeControl.eventUnitTimeScale = 2;

			// A quick jump starts the jump animation at its takeoff rate; otherwise it cross-fades
			// in from the start.
			if (isQuick)
			{
				unit.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Jump), JUMP_TAKEOFF_ANIMATION_RATE);
			}
			else
			{
				unit.modelAccessor.ClossFadeAnimation(AnimatorUtility.GetHash(AnimatorHash.Jump));
			}
			// Faces the unit along its baseDirection before the jump.
			unit.transform.localEulerAngles = new Vector3(0, unit.baseDirection, 0);

			yield return 0;

			float time = 0;
			float moveEndRate = isLookout ? JUMP_UP_ANIMATION_RATE : JUMP_LANDING_ANIMATION_RATE;
			do
			{
				time = unit.modelAccessor.GetActiveAnimationNormalizeTime();
				if (time >= JUMP_TAKEOFF_ANIMATION_RATE)
				{
					float move = (time - JUMP_TAKEOFF_ANIMATION_RATE) / (moveEndRate - JUMP_TAKEOFF_ANIMATION_RATE);
					move = Mathf.Sin(move * Mathf.PI * 0.5f);
					Vector3 newPosition = Vector3.Lerp(currentPosition, targetPosition, move);
					unit.transform.position = newPosition;
				}

				yield return 0;
			}
			while (time < moveEndRate);

			// The extra jump sound for quick leaving jumps depends on the inherited mainUnit's
			// side, not on the jumping unit's side.
			if(isQuick && isLookout && mainUnit.type == BattleUnit.UnitType.Player)
			{
				AtomSoundManager.PlaySe(SeCue.ranger_jump);
			}

			if (isLookout)
			{
				unit.timeControl.eventUnitTimeScale = 1;

				unit.modelAccessor.SetDisplay(false);
				yield break;
			}

			// Landing path: sound, snap exactly to target, optional idle and, for an entry, an
			// effect tinted with the character's color.
			AtomSoundManager.PlaySe(SeCue.ranger_jump);

			unit.transform.position = targetPosition;
			if (isResetIdle)
			{
				unit.ResetIdleMotion(0.2f);
			}

			if (isEntry)
			{
				EffectPlayer effect = EffectManager.CreateEffect(Effect.eff_entry, unit.transform.position, unit.transform.rotation);
				effect.SetColor((Character.Color)unit.card.mCharacter.color);
			}

			// クイックの場合は着地後の減速は無い
			if (isQuick)
			{
				unit.timeControl.eventUnitTimeScale = 1;
				yield break;
			}

			// A non-quick landing holds at double speed for another 0.5 before the time scale goes
			// back to 1.
			timer = CreateTimer(0.5f);
			while (!timer.isEnd)
			{
				yield return 0;
			}

			unit.timeControl.eventUnitTimeScale = 1;
		}

		/// <summary>
		/// Faces the target, or the world origin for an area attack with no result target, plays
		/// the attack up to 0.4 of its length, then fires one shot per opposing hit unit from the
		/// weapon's effe1 bone or from 1.5 above the unit. All shots fly together; with Result the
		/// result is applied once they have all landed.
		/// </summary>
		protected IEnumerator FixedAction(BattleActionEvent.EventParam eventParam, float waitTime = 0, bool isSimple = false, ActionResultType resultType = ActionResultType.None)
		{
			bool isAreaAttack = eventParam.result.targetUnit == null;

			BattleUnit unit = eventParam.mainUnit;
			//null回避
			Vector3 approachPosition = isAreaAttack ? new Vector3(0, 0, 0) : eventParam.target.targetTransform.position;

			// A simple action starts its attack animation at 0.1666 instead of 0.
			if (isSimple)
			{
				unit.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.SkillAction), 0.1666f);
			}
			else
			{
				unit.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.SkillAction), 0);
			}

			unit.transform.LookAt(approachPosition);
			isCancel = false;

			if (!isSimple && waitTime > 0)
			{
				// Time scale 0 holds the attack pose for waitTime before the motion plays on.
				unit.timeControl.eventUnitTimeScale = 0;

				EventTimer timer = CreateTimer(waitTime);
				while (!timer.isEnd)
				{
					yield return 0;
				}
			}

			unit.timeControl.eventUnitTimeScale = isSimple ? SIMPLE_ACTION_SPEED : 1;

			yield return 0;

			float time;
			do
			{
				time = unit.modelAccessor.GetActiveAnimationNormalizeTime();
				yield return 0;
			}
			while (time < FIXED_ACTION_ANIMATION_RATE);

			unit.timeControl.eventUnitTimeScale = 1;

			Vector3 startPosition = unit.transform.position + new Vector3(0, 1.5f, 0);

			WeaponModelAccessor weapon = unit.modelAccessor.GetWeapon(eventParam.weaponMotion.wModel1);

			// Falls back to 1.5 above the unit when the weapon is missing, inactive or has no
			// effe1 bone.
			if (weapon != null && weapon.isActiveAndEnabled && weapon.ContainsBone("effe1"))
			{
				Transform muzzle = weapon.GetBone("effe1");
				startPosition = muzzle.position;
			}

			List<IEnumerator> shotEffects = new List<IEnumerator>();
			int size = eventParam.hitTargetUnits.Count;
			for (int i = 0; i < size; i++)
			{
				BattleUnit target = eventParam.hitTargetUnits[i];
				if (unit.type != target.type)
				{
					Vector3 endPosition = target.targetTransform.position;
					// The target point is flattened to the muzzle height so the shot flies level.
					endPosition.y = startPosition.y;

					EffectPlayer effect = EffectManager.CreateEffect(Effect.eff_shot00, startPosition, Quaternion.LookRotation(endPosition - startPosition, Vector3.up));
					effect.SetColor((Character.Color)eventParam.mainUnit.card.mCharacter.color);
					shotEffects.Add(ShotEffect(eventParam, effect, target, SHOT_TIME, resultType == ActionResultType.Effect));
				}
			}

			while (shotEffects.Count > 0)
			{
				shotEffects.RemoveAll(x => x.MoveNext() == false);
				yield return 0;
			}

			unit.timeControl.eventUnitTimeScale = 1;

			if (resultType == ActionResultType.Result)
			{
				EventResult(eventParam);
			}
			yield return 0;
		}

		/// <summary>
		/// Moves the shot from where it was spawned to the target at the same height over time,
		/// then stops its emission and, with isHitEffect, spawns the hit effect. The target point
		/// is taken once at the start and does not follow a moving target.
		/// </summary>
		protected IEnumerator ShotEffect(EventParam eventParam, EffectPlayer effect, BattleUnit target, float time, bool isHitEffect)
		{
			EventTimer timer = CreateTimer(time, 1);
			Vector3 startPosition = effect.transform.position;
			Vector3 endPosition = target.targetTransform.position;
			endPosition.y = startPosition.y;
			Vector3 distance = endPosition - startPosition;
    
			while (!timer.isEnd)
			{
				effect.transform.position = Vector3.Lerp(startPosition, endPosition, timer.rate);
				yield return 0;
			}

			effect.SetEnableEmission(false);

			if (isHitEffect)
			{
				CreateHitEffect(eventParam, target);
			}
		}

		/// <summary>
		/// Plays SkillAction when the weapon motion has an attack motion, otherwise the Nanori
		/// pose, waits until that animation's normalized time reaches 1, resets time scales and
		/// shows hit or heal effects. weaponMotion must be non-null; the result is applied only
		/// with isSetResult.
		/// </summary>
		protected IEnumerator PartyAction(BattleActionEvent.EventParam eventParam, bool isMainUnit = true, bool isSetResult = false)
		{
			BattleUnit unit = eventParam.mainUnit;

			isCancel = false;

			// 攻撃モーションが無い場合は名乗りモーションにする
			if (!string.IsNullOrEmpty(eventParam.weaponMotion.attackMotion))
			{
				unit.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.SkillAction));
			}
			else
			{
				unit.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Nanori));
			}

			yield return 0;

			unit.timeControl.eventUnitTimeScale = 1;

			float time;
			do
			{
				time = unit.modelAccessor.GetActiveAnimationNormalizeTime();
				yield return 0;
			}
			while (time < 1);

			unit.timeControl.eventUnitTimeScale = 1;
			BattleTimeControl.eventTimeScale = 1;

			CreateEffect(eventParam);

			if (isSetResult)
			{
				EventResult(eventParam);
			}

			yield return 0;
		}

		/// <summary>
		/// Gathers every opposing unit hit by any param, without duplicates, and both weapon models
		/// from each param, then plays the scene named by the base param's attack motion with all
		/// acting units, and ends with CreateEffect for the base param. Every param needs a result,
		/// which Init ensures through copying.
		/// </summary>
		protected IEnumerator SceneAnimationAction(EventParam baseEventParam)
		{
			List<string> weapons = new List<string>();
			List<BattleUnit> targets = new List<BattleUnit>();
			for (int i = 0, size = eventParams.Count; i < size; i++)
			{
				EventParam eventParam = eventParams[i];
				// シーンアニメーションで攻撃するハックなため攻撃対象をここで取得
				for (int j = 0, resultSize = eventParam.result.results.Count; j < resultSize; j++)
				{
					BSEffectResult result = eventParam.result.results[j];
					if (result.targetUnit != null && result.targetUnit.type != eventParam.mainUnit.type && !targets.Contains(result.targetUnit))
					{
						targets.Add(result.targetUnit);
					}
				}

				if (eventParam.weaponMotion != null)
				{
					if (!string.IsNullOrEmpty(eventParam.weaponMotion.wModel1))
					{
						weapons.Add(eventParam.weaponMotion.wModel1);
					}
					if (!string.IsNullOrEmpty(eventParam.weaponMotion.wModel2))
					{
						weapons.Add(eventParam.weaponMotion.wModel2);
					}
				}
			}

			IEnumerator sceneAnimation = SceneAnimation(baseEventParam.weaponMotion.attackMotion, units, targets, weapons);
			while (sceneAnimation.MoveNext())
			{
				yield return 0;
			}

			CreateEffect(baseEventParam);

			yield return 0;
		}

		/// <summary>
		/// Hides the main UI, gauges and menu, enables the skip button, loads the scene with the
		/// acting units, weapons and non-robot targets, waits for it to finish, then restores
		/// background, camera, unit display and UI. The units parameter hides the inherited field.
		/// </summary>
		protected IEnumerator SceneAnimation(string animation, List<BattleUnit> units, List<BattleUnit> targets, List<string> weapons)
		{
			BattleManager.UIControl.SetDisplayMainUi(false);
			BattleManager.UIControl.SetDisplayGaugeUi(false);
			BattleManager.UIControl.SetEnableMenuButton(false);

			BattleManager.UIControl.SetEnableAnimationSkipButton(true);

			BattleManager.SetAllUnitsDisplay(false, units);

			BattleManager.SceneAnimation.Init(animation, BattleManager.CameraControl.GetCamera());
			BattleManager.SceneAnimation.timeControl.timeScale = BattleTimeControl.WorldTotalTimeScale;

			// For this one scene name the scene root is turned 180 degrees around Y for playback
			// and turned back once it ends.
			if (animation == "ch20_bl_4030_!mf")
			{
				BattleManager.SceneAnimation.transform.localEulerAngles = new Vector3(0f, 180f, 0); //反転
			}

			int cnt = 0;
			int unitSize = units.Count;
			for (int i = 0; i < unitSize; i++)
			{
				BattleUnit unit = units[i];
				int weaponCnt = 0;
				MCard masterCard = unit.card.mCard;
				// Models come from the character looked up by the card's chid; units with no
				// matching character are left out of the scene.
				MCharacter masterCharacter = MasterDataCharacter.GetCharacterData(masterCard.chid);
				if (masterCharacter != null)
				{
					BattleManager.SceneAnimation.AddMainUnit(masterCharacter.model, unit.isMale, (Character.Color)masterCharacter.color);
				}
			}
			//ウェポン情報
			int weaponSize = weapons.Count;
			for (int i = 0; i < weaponSize; i++)
			{
				BattleManager.SceneAnimation.AddWeapon(weapons[i]);
			}
			// ターゲットの数
			int targetSize = targets.Count;
			for (int i = 0; i < targetSize; i++)
			{
				BattleUnit target = targets[i];
				// Robot targets get no model in the scene.
				if (target.isRobot)
				{
					continue;
				}

				MCard masterCard = target.card.mCard;
				MCharacter masterCharacter = MasterDataCharacter.GetCharacterData(masterCard.chid);
				if (masterCharacter != null)
				{
					BattleManager.SceneAnimation.AddTargetUnit(masterCharacter.model, target.isMale);
				}
			}

			BattleManager.SceneAnimation.Play(true);
			while (BattleManager.SceneAnimation.isPlaying)
			{
				yield return 0;
			}
			BattleManager.SceneAnimation.Clear();
			BattleManager.SetBackgroundType(BattleManager.BackgroundType.Reset);
			BattleManager.CameraControl.ResetDefaultCamera();

			BattleManager.SetAllUnitsDisplay(true, units);
			BattleManager.UIControl.SetDisplayMainUi(true);
			BattleManager.UIControl.SetDisplayGaugeUi(true);
			BattleManager.UIControl.SetEnableMenuButton(true);

			BattleManager.UIControl.SetEnableAnimationSkipButton(false);

			if (animation == "ch20_bl_4030_!mf")
			{
				BattleManager.SceneAnimation.transform.localEulerAngles = new Vector3(0, 0, 0); //反転終了
			}

			yield return 0;

			yield break;
		}

		/// <summary>
		/// A non-robot target turns toward the attacker and plays a random damage motion. The hit
		/// spark is placed about one unit above targetTransform with up to 0.1 jitter on each axis,
		/// tinted with the attacker's color, plus a second effect that depends on whether this
		/// target took a critical hit. eventParam.result must be set.
		/// </summary>
		protected void CreateHitEffect(EventParam eventParam, BattleUnit target)
		{
			if (!target.isRobot)
			{
				target.transform.LookAt(mainUnit.targetTransform);
				target.SetRandomDamageMotion();
			}

			Vector3 localOffset = new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(0.9f, 1.1f), UnityEngine.Random.Range(-0.1f, 0.1f));
			Vector3 worldOffset = target.targetTransform.position + localOffset;

			EffectPlayer effect01 = (EffectManager.CreateEffect(Effect.eff_hit01, worldOffset, Quaternion.identity));
			effect01.SetColor((Character.Color)eventParam.mainUnit.card.mCharacter.color);

			if (eventParam.IsCriticalHit(target))
			{
				EffectManager.CreateEffect(Effect.eff_hit02, worldOffset, Quaternion.identity);
			}
			else
			{
				EffectManager.CreateEffect(Effect.eff_hit03, worldOffset, Quaternion.identity);
			}
		}

		/// <summary>
		/// Plays the recovery sound and places the heal effect one unit above targetTransform.
		/// </summary>
		protected void CreateHealEffect(EventParam eventParam, BattleUnit target)
		{
			AtomSoundManager.PlaySe(SeCue.battle_recovery);

			Vector3 offset = new Vector3(0, 1f, 0);
			EffectPlayer effect = EffectManager.CreateEffect(Effect.eff_heal, target.targetTransform.position + offset);
		}

		/// <summary>
		/// For Fixed staging, first spawns a muzzle effect in front of the attacker: one weapon
		/// model gets an arrow effect, any other non-empty model a muzzle flash. Then each opposing
		/// hit unit plays a damage motion, a hit sound and a tinted spark, while same-side hit
		/// units get the heal sound and effect.
		/// </summary>
		protected void CreateEffect(EventParam eventParam)
		{
			if (eventParam.eventType == ActionEventType.Fixed)
			{
				if (eventParam.weaponMotion.wModel1 == "wp02_bl10")
				{
					EffectManager.CreateEffect(Effect.eff_arrow, eventParam.mainUnit.transform.TransformPoint(new Vector3(SHOT_TIME, APPROACH_MOTION_TIME, 1.1f)), eventParam.mainUnit.transform.rotation);
				}
				else if (!string.IsNullOrEmpty(eventParam.weaponMotion.wModel1))
				{
					EffectManager.CreateEffect(Effect.eff_muzzle_flash, eventParam.mainUnit.transform.TransformPoint(new Vector3(SHOT_TIME, APPROACH_MOTION_TIME, 1.1f)), eventParam.mainUnit.transform.rotation);
				}
			}

			int size = eventParam.hitTargetUnits.Count;
			for (int i = 0; i < size; i++)
			{
				BattleUnit target = eventParam.hitTargetUnits[i];
				if (target.type != mainUnit.type)
				{
					// Robots are not turned toward the attacker but still get the damage motion.
					if (!target.isRobot)
					{
						target.transform.LookAt(mainUnit.targetTransform);
					}
					target.SetRandomDamageMotion();

					if (eventParam.attribute == Weapon.Attribute.SWORD
						|| eventParam.attribute == Weapon.Attribute.AXE
						|| eventParam.attribute == Weapon.Attribute.SPEAR
						|| eventParam.attribute == Weapon.Attribute.DUAL_WIELD)
					{
						AtomSoundManager.PlaySe(SeCue.battle_hit);
					}
					else
					{
						AtomSoundManager.PlaySe(SeCue.battle_hit);
					}

					EffectPlayer effect01 = (EffectManager.CreateEffect(Effect.eff_hit01, target.targetTransform.position + new Vector3(0, 1, 0), Quaternion.identity));
					effect01.SetColor((Character.Color)eventParam.mainUnit.card.mCharacter.color);
				}
				else
				{
					AtomSoundManager.PlaySe(SeCue.battle_recovery);
					EffectManager.CreateEffect(Effect.eff_heal, target.targetTransform.position);
				}
			}
		}

		/// <summary>
		/// Applies the result and, for each sub-result, shows text, sounds and effects. Per target,
		/// popups shift by 80 for each earlier popup and damage texts are delayed 0.2 per earlier
		/// damage entry. Example: three damages on one unit use delays 0, 0.2 and 0.4, and its
		/// first critical popup gets offset 80.
		/// </summary>
		public void EventResult(EventParam eventParam)
		{
			isEndResult = true;

			// Taken before any result is applied; PlayerExtinction then runs for each damage
			// result seen while the player side is wiped out, as long as it was not already wiped
			// out before this call.
			bool isNoneAliveAllies = BattleManager.GetExtinction(BattleUnit.UnitType.Player);

			BattleSkillManager.SetBattleSkillResult(eventParam.result);

			Dictionary<BattleUnit, int> numberOfPopupTexts = new Dictionary<BattleUnit, int>();
			Dictionary<BattleUnit, int> numberOfDamageTexts = new Dictionary<BattleUnit, int>();

			bool isHasCritical = false;
			bool isHasEnemyCritical = false;

			// With no result nothing is shown and no combo, badge or count update happens.
			if (eventParam.result == null)
			{
				Debug.Log("結果が取得できなかった");
				return;
			}

			for (int j = 0, size = eventParam.result.results.Count; j < size; j++)
			{
				BSEffectResult subResult = eventParam.result.results[j];

				BattleUnit targetUnit = subResult.targetUnit;

				if (targetUnit == null)
				{
					continue;
				}

				// Starts at 1, so the first extra popup on a target is already offset by 80.
				if (!numberOfPopupTexts.ContainsKey(targetUnit))
				{
					numberOfPopupTexts[targetUnit] = 1;
				}

				// targetUnits grows over every EventResult call; ResetEvent, EventEnd and
				// RobotDownAction read it.
				if (!targetUnits.Contains(targetUnit))
				{
					targetUnits.Add(targetUnit);
				}

				// ダメージ結果なら処理
				BSDamageResult damageResult = subResult as BSDamageResult;
				BSHealResult healResult = subResult as BSHealResult;
				BSBuffResult buffResult = subResult as BSBuffResult;
				BSResurrectionTimeResult resurrectionResult = subResult as BSResurrectionTimeResult;
				if (damageResult != null)
				{
					if (!numberOfDamageTexts.ContainsKey(targetUnit))
					{
						numberOfDamageTexts[targetUnit] = 0;
					}

					// A miss still counts as a damage entry, so it delays later texts on the same
					// target.
					if (damageResult.isMiss)
					{
						BattleManager.UIControl.CreatePopupText(targetUnit.targetTransform, Vector3.up * 1.5f, "MISS", Color.white, 0, 0.75f, 1, numberOfDamageTexts[targetUnit] * 0.2f, BattleUiControl.PopupTextType.Effect);
					}
					else
					{
						//　ダメージ表示
						BattleManager.UIControl.CreateDamageText(targetUnit.targetTransform, Vector3.up * 1.5f, string.Empty + TextUtility.GetDamageText(damageResult.damage), Color.white, 0, 0.75f, 1, numberOfDamageTexts[targetUnit] * 0.2f);
						if (damageResult.isCritical)
						{
							isHasCritical = true;

							// A critical on a player unit makes the screen flash red instead of
							// white below.
							if (targetUnit.type == BattleUnit.UnitType.Player)
							{
								isHasEnemyCritical = true;
							}

							BattleManager.UIControl.CreatePopupText(targetUnit.targetTransform, Vector3.up * 1.5f, "CRITICAL!!", Color.white, 80 * numberOfPopupTexts[targetUnit], 0.75f, 1, numberOfDamageTexts[targetUnit] * 0.2f, BattleUiControl.PopupTextType.Critical);
							numberOfPopupTexts[targetUnit]++;
						}

						bool isFriend = eventParam.mainUnit.type == BattleUnit.UnitType.Player;
						if (damageResult.isCritical)
						{
							if (isFriend)
							{
								AtomSoundManager.PlaySe(SeCue.battle_critical);
							}
							else
							{
								AtomSoundManager.PlaySe(SeCue.battle_critical);
							}
						}
						else
						{
							if (isFriend)
							{
								if (eventParam.attribute == Weapon.Attribute.SWORD
									|| eventParam.attribute == Weapon.Attribute.AXE
									|| eventParam.attribute == Weapon.Attribute.SPEAR
									|| eventParam.attribute == Weapon.Attribute.DUAL_WIELD)
								{
									AtomSoundManager.PlaySe(SeCue.battle_hit);
								}
								else
								{
									AtomSoundManager.PlaySe(SeCue.battle_damage);
								}
							}
							else
							{
								if (eventParam.attribute == Weapon.Attribute.SWORD
									|| eventParam.attribute == Weapon.Attribute.AXE
									|| eventParam.attribute == Weapon.Attribute.SPEAR
									|| eventParam.attribute == Weapon.Attribute.DUAL_WIELD)
								{
									AtomSoundManager.PlaySe(SeCue.battle_hit);
								}
								else
								{
									AtomSoundManager.PlaySe(SeCue.battle_damage);
								}
							}
						}

						// Only hits that land shake the target's gauge; the target must have a
						// gauge.
						targetUnit.unitGauge.shake.Shake(10f, 0.5f);
					}

					// Runs for misses too, so a missed target still reacts.
					CreateHitEffect(eventParam, targetUnit);

					numberOfDamageTexts[targetUnit]++;

					if (!isNoneAliveAllies && BattleManager.GetExtinction(BattleUnit.UnitType.Player))
					{
						BattleManager.PlayerExtinction();
					}
				}

				// Only buffs that succeeded show their name.
				if (buffResult != null)
				{
					if (buffResult.result == Buff.Result.SUCCESS)
					{
						BattleManager.UIControl.CreatePopupText(targetUnit.targetTransform, Vector3.up * 1.5f, Buff.GetName(buffResult.type), Color.white, 80 * numberOfPopupTexts[targetUnit], 0.75f, 1, 0, BattleUiControl.PopupTextType.Effect);
						numberOfPopupTexts[targetUnit]++;
					}
				}

				if (healResult != null)
				{
					BattleManager.UIControl.CreateDamageText(targetUnit.targetTransform, Vector3.up * 1.5f, string.Empty + TextUtility.GetDamageText(healResult.heal), Color.green, 0, 1, 1, 0);
					CreateHealEffect(eventParam, targetUnit);
					numberOfPopupTexts[targetUnit]++;
				}
			}

			if (isHasCritical)
			{
				// One camera shake and one flash per call however many criticals there were.
				BattleManager.CameraControl.shake.Shake(0.025f, 0.00125f);
				BattleManager.UIControl.screenFlashUi.Flash(isHasEnemyCritical ? Color.red : Color.white);
			}

			if (skillType == ActionEventSkillType.SupportSkill)
			{
				// Combo points come from the external constant with this key, with 80 passed
				// alongside it.
				BattleComboManager.AddComboPoint(TextManager.GetExternalConstText("SUPERSKILL_COMBOPOINT", 80));
			}
			else if (skillType == ActionEventSkillType.ChainAttack)
			{
				// Badges and the max-soul update only come when more than one unit took part, but
				// the change counter goes down by the unit count in every case. Example: three
				// units give three badges and SetCount(−3).
				if (1 < units.Count)
				{
					for (int i = 0, size = units.Count; i < size; i++)
					{
						BadgeManager.AddBadge(1, units[i].card.mCard);
					}

					GadgetUi.UpdateMaxSoul();
				}

				BattleManager.UIControl.sentaiChangeUi.SetCount(-units.Count);
			}
		}

		/// <summary>
		/// イベント終了処理
		/// </summary>
		protected void EventEnd()
		{
			// Closing steps after the action: auto buff for a main unit's own non-counter
			// BattleSkill, tutorial triggers on the first tutorial stage, and fall or explosion
			// with drop display for every target at zero hp. Skill input in the hand UI is turned
			// off at the end.
			if (skillType == ActionEventSkillType.BattleSkill && !isCounter)
			{
				mainUnit.ExeAutoBuffEffect();
			}

			if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1)
			{
				BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageFirstAttack_1);

				// The first-damage tutorial fires only once, when an enemy acted and the flag is
				// not yet set.
				if (!TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageFirstDamage_1))
				{
					if (mainUnit.type == BattleUnit.UnitType.Enemy)
					{
						BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageFirstDamage_1);
					}
				}
			}

			// HPが１以上の時はアニメーションするとこたたなくていいのでダウンモーションにしない
			int size = targetUnits.Count;
			for (int i = 0; i < size; i++)
			{
				BattleUnit target = targetUnits[i];
				if (target.hp <= 0)
				{
					if (target.type == BattleUnit.UnitType.Player)
					{
						AtomSoundManager.PlaySe(SeCue.battle_fall);
					}
					else
					{
						// Dead enemy robots get no explosion or drop here; RobotDownAction plays a
						// scene for them instead.
						if (!target.isRobot)
						{
							AtomSoundManager.PlaySe(SeCue.battle_bomS);
							EffectManager.CreateEffect(Effect.eff_explosion, target.targetTransform.position);

							//ドロップ判定
							BonusDto bonus = target.enemyDto.dropBonusDto;
							if (bonus != null && bonus.quantity > 0)
							{
								EffectPlayer effect = EffectManager.CreateEffect(Effect.eff_dropitem, target.targetTransform.position);
								DropItemEffect dropItem = effect.GetComponent<DropItemEffect>();
								if (dropItem != null)
								{
									// One dropped item per started 100 of quantity. Example: 250
									// gives 3, 100 gives 1, 1 gives 1.
									int num = Mathf.CeilToInt(bonus.quantity / 100f);
									string countStr = bonus.quantity.ToString();
									Sprite sprite = null;
									Texture texture = null;

									// Only ITEM and GEM drops get an icon; GEM uses id 0, and any
									// other type shows nothing.
									if (bonus.type == "ITEM" || bonus.type == "GEM")
									{
										string path = IconManager.smallIconTextureAssetPath(bonus.type, bonus.type == "ITEM" ? (int)bonus.id : 0);
										sprite = IconManager.GetItemIcon(path);
									}

									if (sprite != null)
									{
										texture = sprite.texture;
									}

									// Sound, items and count popup are shown only when an icon
									// texture was found.
									if (texture != null)
									{
										AtomSoundManager.PlaySe(SeCue.Get_Item);
										dropItem.CreateDropItem(num, texture);
										BattleManager.UIControl.CreatePopupText(dropItem.transform, Vector3.up * 1f, countStr, Color.white, 80, 0.75f, 1, 2, BattleUiControl.PopupTextType.Effect);
									}
								}
							}
						}
					}
				}
			}

			HandsUi.DisableSkill();
		}
	}
}
