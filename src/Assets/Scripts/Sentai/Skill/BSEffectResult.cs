/*
 * Each subclass works out one skill effect on one unit in two phases. Init asks CheckEffective
 * whether the effect applies and, only if so, runs CalcResult, which fills the result properties
 * without changing the battle. SetResult later applies those values to the unit, the deck, the
 * hand, the cost or the field. SetResult itself never checks isEffective. Effect arguments arrive
 * as strings on MSkillEffect and go through GetArg with per-effect defaults. BattleSkillResult
 * gathers the results of one skill use.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai {
	/// <summary>
	/// スキル効果ひとつ分の結果。Init で計算し、SetResult で反映する。
	/// </summary>
	public abstract class BSEffectResult {
		/// <summary>
		/// Filled by each subclass constructor; the base class has none that sets them.
		/// </summary>
		public BattleUnit mainUnit { get; protected set; }
		public BattleUnit targetUnit { get; protected set; }
		public Skill.Effect effect { get; protected set; }

		/// <summary>
		/// 効果が発生するか
		/// </summary>
		public bool isEffective { get; protected set; }

		/// <summary>
		/// Must run before SetResult, which reads the values CalcResult fills in.
		/// </summary>
		public void Init() {
			isEffective = CheckEffective();
			// When the effect does not apply, the result properties keep their defaults (0, null,
			// false).
			if (isEffective) {
				CalcResult();
			}
		}

		/// <summary>
		/// 対象が生きていなければ効果なし
		/// </summary>
		protected virtual bool CheckEffective() {
			// This is the default test; several subclasses replace it, some with no check of the
			// target's HP at all.
			return targetUnit != null && 0 < targetUnit.hp;
		}

		protected int GetArg(string arg, int defaultValue = 0) {
			int value;
			// Null, empty or non-numeric text gives defaultValue; for example, "150" gives 150,
			// and "" with default 100 gives 100.
			return int.TryParse(arg, out value) ? value : defaultValue;
		}

		protected abstract void CalcResult();

		public abstract void SetResult();
	}

	public class BSDamageResult : BSEffectResult {
		private List<BattleUnit> collaborators;

		public BSDamageResult(BattleUnit main, BattleUnit target, List<BattleUnit> collaborators, Skill.Effect effect, Weapon.Attribute element, BattleActionEvent.ActionEventSkillType skillType) {
			this.mainUnit = main;
			this.targetUnit = target;
			this.effect = effect;
			this.collaborators = collaborators;
		}

		public int damage { get; protected set; }
		public bool isCritical { get; protected set; }
		public bool isMiss { get; protected set; }

		protected override void CalcResult() {
			MSkillEffect mEffect = effect.effect;
			// The power is a percentage that falls back to 100 when the argument is absent or
			// unparsable.
			int power = GetArg(mEffect.effectArg1, 100);

			// 連携したユニットの攻撃力は半分加算
			int atk = mainUnit.GetAttack();
			if (collaborators != null) {
				for (int i = 0, cnt = collaborators.Count; i < cnt; i++) {
					// Integer halving per collaborator. For example, main attack 100 with
					// collaborators at 50 and 31 gives 100 + 25 + 15 = 140.
					atk += collaborators[i].GetAttack() / 2;
				}
			}
			int def = targetUnit.GetDeffence();

			float value;
			// For the default formula, atk 140, power 150 and def 60 give 140 * 150 / 100 - 60 *
			// 0.5 = 210 - 30 = 180, floored at 0.
			switch ((Skill.EffectType)mEffect.effectId) {
				case Skill.EffectType.DAMAGE_DECK_HP:
					// A flat amount equal to the argument, with no attack or defence involved.
					value = power; break;
				case Skill.EffectType.DAMGE_HP:
					value = targetUnit.GetMaxHp() * power / 100f; break;
				case Skill.EffectType.DAMGE_CURR_ATK:
					value = atk * power / 100f; break;
				case Skill.EffectType.DAMAGE_LEVEL:
					value = mainUnit.card.tUserCard.level * power / 100f; break;
				case Skill.EffectType.POWER_DEFICIT_DAMAGE:
					// The share of HP already lost, with the max HP floored at 1 so a zero max
					// cannot divide by zero. For example, hp 25 of 100 gives 0.75, and atk 100,
					// power 100 and def 40 give 100 * 1.75 - 20 = 155.
					float lostRate = 1f - (float)targetUnit.hp / Mathf.Max(1, targetUnit.GetMaxHp());
					value = Mathf.Max(0f, atk * power / 100f * (1f + lostRate) - def * 0.5f); break;
				default:
					value = Mathf.Max(0f, atk * power / 100f - def * 0.5f); break;
			}

			// 命中
			int hitRate = 100;
			if (mainUnit.GetBuff(Buff.BuffType.MISS_UP) != null) { hitRate += Buff.MISS_UP_RATE; }
			if (mainUnit.GetBuff(Buff.BuffType.MISS_DOWN) != null) { hitRate += Buff.MISS_DOWN_RATE; }
			// Random.Range with ints returns 0 to 99, so a hitRate of 100 or more never misses,
			// and a hitRate of 80 misses on rolls 80 to 99, that is 20% of the time.
			isMiss = hitRate <= Random.Range(0, 100);

			// 会心
			int criticalRate = 0;
			if (targetUnit.GetBuff(Buff.BuffType.CRITICAL_HITRATE_DOWN) != null) { criticalRate += Buff.CRT_HIT_DOWN_RATE; }
			if (targetUnit.GetBuff(Buff.BuffType.CRITICAL_HITRATE_UP) != null) { criticalRate += Buff.CRT_HIT_UP_RATE; }
			// The critical rate comes from the target's buffs. A miss can never be critical.
			isCritical = !isMiss && mainUnit.judgeCritical(criticalRate);
			if (isCritical) {
				// A critical hit multiplies the value by 1.5; for example, 180 becomes 270.
				value *= 1.5f;
			}

			// The stigma bonus applies only when a player unit is the attacker.
			if (mainUnit.type == BattleUnit.UnitType.Player && BattleComboManager.isStigmaMode) {
				value *= 1f + BattleComboManager.STIGMA_DAMAGE_UP_RATE;
			}
			if (targetUnit.GetBuff(Buff.BuffType.DAMAGE_INVALID) != null) {
				value = 0f;
			}
			// A hit that lands always deals at least 1, so a value of 0.4 truncates to 0 and then
			// becomes 1. A miss or a DAMAGE_INVALID target gives 0.
			damage = (isMiss || targetUnit.GetBuff(Buff.BuffType.DAMAGE_INVALID) != null) ? 0 : Mathf.Max(1, (int)value);
		}

		public override void SetResult() {
			// A miss changes nothing, not even a 0-damage call on the target.
			if (isMiss) {
				return;
			}
			// Deck-HP damage goes to the shared deck HP only when a player unit is hit in a deck
			// battle. In every other case it falls through and hits the unit like any other
			// damage.
			if ((Skill.EffectType)effect.effect.effectId == Skill.EffectType.DAMAGE_DECK_HP && targetUnit.type == BattleUnit.UnitType.Player && BattleStageManager.IsDeckBattle()) {
				BattleManager.SetDamageDeckHp(damage);
				return;
			}
			targetUnit.SetDamage(damage);
		}
	}

	public class BSHealResult : BSEffectResult {
		public BSHealResult(BattleUnit main, BattleUnit target, Skill.Effect effect) {
			this.mainUnit = main;
			this.targetUnit = target;
			this.effect = effect;
		}

		public int heal { get; protected set; }

		protected override void CalcResult() {
			// The heal is a percentage of the target's max HP, with the argument defaulting to 0.
			// For example, max 1200 and arg 25 give 300. HEAL_INVALID then sets it to 0.
			heal = (int)(targetUnit.GetMaxHp() * GetArg(effect.effect.effectArg1) / 100f);
			if (targetUnit.GetBuff(Buff.BuffType.HEAL_INVALID) != null) {
				heal = 0;
			}
		}

		public override void SetResult() {
			// SetHeal is called even when heal is 0.
			targetUnit.SetHeal(heal);
		}
	}

	public class BSHealDHPResult : BSEffectResult {
		public BSHealDHPResult(BattleUnit main, BattleUnit target, Skill.Effect effect) {
			this.mainUnit = main;
			this.targetUnit = target;
			this.effect = effect;
		}

		public int heal { get; protected set; }

		/// <summary>
		/// Depends only on the battle type and on the caster being a player. The target's HP is not
		/// checked here.
		/// </summary>
		protected override bool CheckEffective() {
			return BattleStageManager.IsDeckBattle() && mainUnit.type == BattleUnit.UnitType.Player;
		}

		protected override void CalcResult() {
			// For example, DeckMaxHp 2000 and arg 10 give a deck heal of 200.
			heal = (int)(BattleManager.DeckMaxHp * GetArg(effect.effect.effectArg1) / 100f);
		}

		public override void SetResult() {
			// For INVALID_DECK_DAMAGE, arg1 becomes the value of a DAMAGE_INVALID buff on a living
			// target. It returns before the deck heal, so the deck HP is left as it was.
			if ((Skill.EffectType)effect.effect.effectId == Skill.EffectType.INVALID_DECK_DAMAGE) {
				// デッキへのダメージを防ぐ
				if (targetUnit != null && 0 < targetUnit.hp) {
					targetUnit.SetBuff(mainUnit, Buff.BuffType.DAMAGE_INVALID, GetArg(effect.effect.effectArg1));
				}
				return;
			}
			BattleManager.SetHealDeckHp(heal);
		}
	}

	public class BSSCGaugeResult : BSEffectResult {
		public BSSCGaugeResult(BattleUnit main, BattleUnit target, Skill.Effect effect) {
			this.mainUnit = main;
			this.targetUnit = target;
			this.effect = effect;
		}

		/// <summary>
		/// スキルチャージの変化量(ターン)
		/// </summary>
		public int chargePoint { get; protected set; }

		protected override void CalcResult() {
			MSkillEffect mEffect = effect.effect;
			// Only SC_GAUGE_UP gives a positive value; any other id negates the argument. For
			// example, arg 2 gives +2 for SC_GAUGE_UP and -2 for any other id.
			chargePoint = ((mEffect.effectId == (int)Skill.EffectType.SC_GAUGE_UP) ? 1 : -1) * GetArg(mEffect.effectArg1);
		}

		public override void SetResult() {
			if (0 < chargePoint) {
				for (int i = 0; i < chargePoint; i++) {
					// Each point advances the target's charge by one UpdateChargeTime call, so +2
					// calls it twice.
					targetUnit.UpdateChargeTime();
				}
			}
			else if (chargePoint < 0) {
				// A negative value becomes a COOL_TIME_UP buff of the same size; for example, -2
				// gives a buff of 2. A value of 0 does nothing.
				targetUnit.SetBuff(mainUnit, Buff.BuffType.COOL_TIME_UP, -chargePoint);
			}
		}
	}

	public class BSSoulUpResult : BSEffectResult {
		public BSSoulUpResult(BattleUnit main, BattleUnit target, Skill.Effect effect) {
			this.mainUnit = main;
			this.targetUnit = target;
			this.effect = effect;
		}

		public int soul { get; protected set; }

		protected override bool CheckEffective() {
			// Only the caster's side matters. A player caster always adds soul, whatever the
			// target's state.
			return mainUnit.type == BattleUnit.UnitType.Player;
		}

		protected override void CalcResult() {
			soul = GetArg(effect.effect.effectArg1);
		}

		public override void SetResult() {
			BattleCardManager.AddCost(soul);
			// The cost is added first, then the soul display is refreshed to show the new total.
			GadgetUi.UpdateSoul();
		}
	}

	public class BSFieldEffectResult : BSEffectResult {
		public BSFieldEffectResult(BattleUnit main, BattleUnit target, Skill.Effect effect, FieldEffect.Type type) {
			this.mainUnit = main;
			this.targetUnit = target;
			this.effect = effect;
			this.type = type;
		}

		public FieldEffect.Type type { get; protected set; }

		protected override bool CheckEffective() {
			// Only the caster is required, so a field effect still applies when the target is null
			// or dead.
			return mainUnit != null;
		}

		protected override void CalcResult() {
		}

		public override void SetResult() {
			FieldEffectManager.AddFieldEffect(type, mainUnit);
		}
	}

	public class BSRecoverDebuffResult : BSEffectResult {
		/// <summary>
		/// When false, CalcResult clears addType, so nothing is added after the removal.
		/// </summary>
		private bool isSupport;

		public BSRecoverDebuffResult(BattleUnit main, BattleUnit target, Skill.Effect effect, bool isSupport) {
			this.mainUnit = main;
			this.targetUnit = target;
			this.effect = effect;
			this.isSupport = isSupport;
		}

		/// <summary>
		/// 解除するバフ（0ならランダムなデバフ）
		/// </summary>
		public Buff.BuffType recoverType { get; protected set; }
		public int recoverNum { get; protected set; }

		/// <summary>
		/// 解除後に付与するバフ（0ならなし）
		/// </summary>
		public Buff.BuffType addType { get; protected set; }
		public int addPoint { get; protected set; }

		protected override void CalcResult() {
			MSkillEffect mEffect = effect.effect;
			recoverType = (Buff.BuffType)GetArg(mEffect.effectArg1);
			recoverNum = Mathf.Max(1, GetArg(mEffect.effectArg2, 1));
			addPoint = GetArg(mEffect.effectArg3);
			// The arguments set the defaults first. The switch then either forces recoverType or
			// picks addType by effect id; any other id keeps arg1's type and adds nothing. arg2
			// "0" still gives recoverNum 1.
			addType = 0;
			switch ((Skill.EffectType)mEffect.effectId) {
				case Skill.EffectType.RECOVER_DEBUFF_EVADE_ENEMY:
				case Skill.EffectType.RECOVER_DEBUFF_EVADE_ENEMY_ALL:
					recoverType = Buff.BuffType.DAMAGE_INVALID; break;
				case Skill.EffectType.RECOVER_DEBUFF_COUNTER_ENEMY:
				case Skill.EffectType.RECOVER_DEBUFF_COUNTER_ENEMY_ALL:
					recoverType = Buff.BuffType.COUNTER; break;
				case Skill.EffectType.RECOVER_DEBUFF_GUARD:
				case Skill.EffectType.RECOVER_DEBUFF_GUARD_SELF:
				case Skill.EffectType.RECOVER_DEBUFF_GUARD_ALL:
					addType = Buff.BuffType.SHIELD; break;
				case Skill.EffectType.RECOVER_DEBUFF_EVADE_SELF:
				case Skill.EffectType.RECOVER_DEBUFF_EVADE_ALL:
					addType = Buff.BuffType.DAMAGE_INVALID; break;
				case Skill.EffectType.RECOVER_DEBUFF_COUNTER_OPEN_SELF:
				case Skill.EffectType.RECOVER_DEBUFF_COUNTER_OPEN_ALL:
					addType = Buff.BuffType.COUNTER; break;
			}
			if (!isSupport) {
				addType = 0;
			}
		}

		public override void SetResult() {
			// A type of 0 removes recoverNum random debuffs. Any other type removes only the
			// single buff that GetBuff finds, if there is one.
			if (recoverType == 0) {
				targetUnit.RemoveRandomDebuff(recoverNum);
			}
			else {
				Buff buff = targetUnit.GetBuff(recoverType);
				if (buff != null) {
					targetUnit.RemoveBuff(buff);
				}
			}
			// The new buff is added after the removal. For example, EVADE_SELF removes arg1's buff
			// and then gives DAMAGE_INVALID at addPoint.
			if (addType != 0) {
				targetUnit.SetBuff(mainUnit, addType, addPoint);
			}
		}
	}

	public class BSResurrectionTimeResult : BSEffectResult {
		public BSResurrectionTimeResult(BattleUnit main, BattleUnit target, Skill.Effect effect) {
			this.mainUnit = main;
			this.targetUnit = target;
			this.effect = effect;
		}

		public int point { get; protected set; }

		/// <summary>
		/// この効果で復活するか
		/// </summary>
		public bool isResurrection { get; protected set; }

		protected override bool CheckEffective() {
			// Unlike the base test, this one applies only to dead targets, and only when they have
			// no REVIVE_INVALID buff.
			return targetUnit != null && targetUnit.hp <= 0 && targetUnit.GetBuff(Buff.BuffType.REVIVE_INVALID) == null;
		}

		protected override void CalcResult() {
			point = GetArg(effect.effect.effectArg1);
			// Worked out ahead of SetResult; for example, recoverPoint 3 plus point 2 against a
			// max of 5 gives true.
			isResurrection = targetUnit.recoverPointMax <= targetUnit.recoverPoint + point;
		}

		public override void SetResult() {
			targetUnit.SetResurrectionPoint(point);
		}
	}

	public class BSDrawResult : BSEffectResult {
		public BSDrawResult(BattleUnit main, BattleUnit target, Skill.Effect effect) {
			this.mainUnit = main;
			this.targetUnit = target;
			this.effect = effect;
		}

		/// <summary>
		/// 選択候補のカード
		/// </summary>
		public List<BattleCard> cards { get; protected set; }
		public BattleCard selectCard { get; protected set; }

		protected override bool CheckEffective() {
			// Needs a player caster in a deck battle with at least one card left in the deck.
			return mainUnit.type == BattleUnit.UnitType.Player && BattleStageManager.IsDeckBattle() && 0 < BattleCardManager.DeckCardCount();
		}

		protected override void CalcResult() {
			// Opens arg1 cards, at least 1. If none actually open, isEffective is reset to false
			// after CalcResult has already run.
			cards = new List<BattleCard>(BattleCardManager.OpenDeckNum(Mathf.Max(1, GetArg(effect.effect.effectArg1, 1))));
			isEffective = 0 < cards.Count;
		}

		/// <summary>
		/// The choice is made between Init and SetResult; when none is made, SetResult draws with
		/// no card given.
		/// </summary>
		public void SetSelectCard(BattleCard card) {
			selectCard = card;
		}

		public override void SetResult() {
			// The chosen card is drawn only if it is still in the deck by the time SetResult runs;
			// otherwise DrawCard() is called with no argument.
			if (selectCard != null && BattleCardManager.GetDeck().Contains(selectCard)) {
				BattleCardManager.DrawCard(selectCard);
			}
			else {
				BattleCardManager.DrawCard();
			}
		}
	}

	public class BSDiscardResult : BSEffectResult {
		public BSDiscardResult(BattleUnit main, BattleUnit target, Skill.Effect effect) {
			this.mainUnit = main;
			this.targetUnit = target;
			this.effect = effect;
		}

		/// <summary>
		/// 手札から外すカード
		/// </summary>
		public List<BattleCard> cards { get; protected set; }

		protected override bool CheckEffective() {
			return mainUnit.type == BattleUnit.UnitType.Player && BattleStageManager.IsDeckBattle() && 0 < BattleCardManager.GetHands().Count;
		}

		protected override void CalcResult() {
			MSkillEffect mEffect = effect.effect;
			List<BattleCard> hands = BattleCardManager.GetHands();
			// The count comes from arg2, at least 1, and is used only by the default branch.
			int num = Mathf.Max(1, GetArg(mEffect.effectArg2, 1));
			switch ((Skill.EffectType)mEffect.effectId) {
				case Skill.EffectType.DISCARD_ATTRIBUTE:
				case Skill.EffectType.DECK_BOTTOM_ATTRIBUTE:
					int attribute = GetArg(mEffect.effectArg1);
					// For the attribute effects, every hand card whose bswAttribute1 equals arg1
					// is taken, with no limit from num.
					cards = hands.FindAll(x => x.card.mCard.bswAttribute1 == attribute);
					break;
				default:
					// The first num cards of the hand, capped at its size; for example, num 5 with
					// 3 cards in hand takes all 3.
					cards = hands.GetRange(0, Mathf.Min(num, hands.Count));
					break;
			}
			isEffective = 0 < cards.Count;
		}

		public override void SetResult() {
			// Only DISCARD_ATTRIBUTE sends cards to the trash. Every other id,
			// DECK_BOTTOM_ATTRIBUTE included, puts the card at the end of the deck and draws one
			// in its place.
			bool isDiscard = (Skill.EffectType)effect.effect.effectId == Skill.EffectType.DISCARD_ATTRIBUTE;
			List<BattleCard> hands = BattleCardManager.GetHands();
			for (int i = 0, cnt = cards.Count; i < cnt; i++) {
				BattleCard card = cards[i];
				// Cards that have left the hand since CalcResult are skipped, so each card is
				// moved at most once.
				if (!hands.Remove(card)) {
					continue;
				}
				HandsUi.Discard(card, false, true);
				if (isDiscard) {
					BattleCardManager.ToTrash(card);
				}
				else {
					// デッキの底へ送って引き直す
					BattleCardManager.GetDeck().Add(card);
					BattleCardManager.DrawCard();
				}
			}
		}
	}

	/// <summary>
	/// バトルスキル1回分の結果
	/// </summary>
	public class BattleSkillResult {
		/// <summary>
		/// healResult and resurectionResult are kept apart from the results list so that callers
		/// can reach them directly.
		/// </summary>
		public BattleSkillResult(BattleUnit mainUnit, MSkill skill, bool isCritical, List<BSEffectResult> results, BSHealResult healResult, BSResurrectionTimeResult resurectionResult, BattleUnit targetUnit) {
			this.mainUnit = mainUnit;
			this.skill = skill;
			this.isCritical = isCritical;
			this.results = results;
			this.healResult = healResult;
			this.resurectionResult = resurectionResult;
			this.targetUnit = targetUnit;
		}

		public BattleUnit mainUnit { get; private set; }
		public MSkill skill { get; private set; }

		/// <summary>
		/// 必殺が発動するか
		/// </summary>
		public bool isCritical { get; private set; }
		public List<BSEffectResult> results { get; private set; }
		public BSHealResult healResult { get; private set; }
		public BSResurrectionTimeResult resurectionResult { get; private set; }
		public BattleUnit targetUnit { get; private set; }
	}
}
