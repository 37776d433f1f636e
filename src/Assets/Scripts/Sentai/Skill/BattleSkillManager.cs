/*
 * Builds the outcome of a battle skill and later applies it, in two separate steps. ExeBattleSkill
 * walks each effect of an MSkill and picks targets by effect id: the resolved enemy, the support
 * target, the caster, or every unit on one side. For each target it builds the matching
 * BSEffectResult subclass, calls Init, and keeps only results whose isEffective is true, then
 * rolls whether the skill is critical and packs everything into a BattleSkillResult.
 * SetBattleSkillResult applies the kept results by calling SetResult on each, in list order. The
 * result classes here carry values from CalcResult to SetResult.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai {
    /// <summary>
    /// All working members are static, so callers use the class name directly and never need
    /// Instance.
    /// </summary>
    public class BattleSkillManager {
        #region singleton
        private BattleSkillManager() { }
        /// <summary>
        /// Instance comes from the generic Singleton holder, and the private constructor stops
        /// outside code from creating other copies.
        /// </summary>
        public static BattleSkillManager Instance { get { return Singleton<BattleSkillManager>.Instance; } }
        #endregion

        /// <summary>
        /// Scans the skill's effects in order and returns true at the first effect whose id is 40.
        /// It returns false when none match, including when the skill has no effects at all.
        /// </summary>
        public static bool CheckDrawBattleSkill(MSkill battleSkill) {
            int effectCnt = Skill.getEffectNum(battleSkill);
            for (int i = 0; i < effectCnt; i++) {
                Skill.Effect effect = Skill.getEffect(battleSkill, i);
                // A missing effect or missing master row is logged and skipped, so one bad entry
                // does not end the scan or throw.
                if (effect == null || effect.effect == null) {
                    Debug.LogError("error skillId = " + battleSkill.skillId);
                    continue;
                }
                switch (effect.effect.effectId) {
                    case 40://カードひき
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// targetEnemy is optional, and collaborators, element and skillType are passed only to
        /// damage results. A BattleSkillResult is always returned, even if no effect was effective
        /// and its list is empty.
        /// </summary>
        public static BattleSkillResult ExeBattleSkill(BattleUnit mainUnit, MSkill battleSkill, Weapon.Attribute element, BattleActionEvent.ActionEventSkillType skillType, BattleUnit targetEnemy = null, List<BattleUnit> collaborators = null) {
            List<BSEffectResult> results = new List<BSEffectResult>();

            if (targetEnemy == null) {
                // The enemy target is resolved once, so every single-target enemy effect of this
                // skill hits the same unit.
                targetEnemy = BattleManager.GetBattleSkillTarget(mainUnit);
            }
            // The support target is also resolved once and shared by every single-target ally
            // effect below.
            BattleUnit supportTarget = BattleManager.GetSupportSkillTarget(mainUnit);

            // Collects the OR of the isCritical flags of effective damage results. It is only a
            // candidate, because it is rolled again after the loop.
            bool isCritical = false;
            int effectCnt = Skill.getEffectNum(battleSkill);
            for (int i = 0; i < effectCnt; i++) {
                Skill.Effect effect = Skill.getEffect(battleSkill, i);
                // Bad effects are logged with the caster's card id and skipped, so later effects
                // of the skill still run.
                if (effect == null || effect.effect == null) {
                    Debug.LogError("unit = " + mainUnit.card.mCard.strCid + "    error skillId = " + battleSkill.skillId);
                    continue;
                }
                // Any effect id not listed here adds nothing to results.
                switch (effect.effect.effectId) {
                    case (int)Skill.EffectType.DAMAGE:                  // 単体ダメージ付与
                    case (int)Skill.EffectType.DAMAGE_DECK_HP:          // デッキHPへのダメージ
                    case (int)Skill.EffectType.DAMAGE_OVERKILL:         // 攻撃対象が倒れた差分のダメージを別敵に付与
                    case (int)Skill.EffectType.SP_DAMAGE:               // レジェンドごとに威力の変わるダメージ付与
                    case (int)Skill.EffectType.DAMGE_HP:                // 最大HPの比率分ダメージ
                    case (int)Skill.EffectType.DAMGE_CURR_ATK:          // 現在の攻撃力分ダメージ
                    case (int)Skill.EffectType.DAMAGE_LEVEL:            // LVの比率分ダメージ
                    case (int)Skill.EffectType.POWER_DEFICIT_DAMAGE:    // 対象の最大体力に対する現在の体力の割合に応じてダメージ付与
                    case (int)Skill.EffectType.SP_DAMAGE_BY_HENSHIN_TYPE:   // 人型変身時威力UP
                        BSDamageResult damageResult = new BSDamageResult(mainUnit, targetEnemy, collaborators, effect, element, skillType);
                        damageResult.Init();
                        // Only effective results are kept, and only they can raise the critical
                        // candidate.
                        if (damageResult.isEffective) {
                            isCritical |= damageResult.isCritical;
                            results.Add(damageResult);
                        }
                        break;
                    case (int)Skill.EffectType.DAMAGE_ALL:          // 全体ダメージ付与
                    case (int)Skill.EffectType.DAMAGE_PLURAL:       // 複数ダメージ付与
                    case (int)Skill.EffectType.SP_DAMAGE_ALL:       // レジェンドごとに威力の変わるダメージ付与
                    case (int)Skill.EffectType.SP_DAMAGE_PLURAL:    // 天候付きダメージ
                    case (int)Skill.EffectType.SP_DAMAGE_ALL_BY_HENSHIN_TYPE:   // 人型変身時威力UP（全体）
                        // Each unit returned by GetEnemyBattleUnits gets its own independent
                        // result, so a critical on any single enemy sets the candidate. An empty
                        // list adds nothing.
                        List<BattleUnit> enemies = BattleManager.GetEnemyBattleUnits(mainUnit.type);
                        for (int j = 0, count = enemies.Count; j < count; j++) {
                            BSDamageResult damageAllResult = new BSDamageResult(mainUnit, enemies[j], collaborators, effect, element, skillType);
                            damageAllResult.Init();
                            if (damageAllResult.isEffective) {
                                isCritical |= damageAllResult.isCritical;
                                results.Add(damageAllResult);
                            }
                        }
                        break;
                    case (int)Skill.EffectType.DAMAGE_DECK_HP_RATE: // デッキHPへのダメージ（率）
                    case (int)Skill.EffectType.DAMAGE_DECK_HP_RATE_INV:
                        // The rate-based deck HP cases get their own result class, which reads
                        // BattleManager's deck HP values when computing the damage.
                        BSDHPDamageResult dhpResult = new BSDHPDamageResult(mainUnit, targetEnemy, effect);
                        dhpResult.Init();
                        if (dhpResult.isEffective) {
                            results.Add(dhpResult);
                        }
                        break;
                    case (int)Skill.EffectType.HEAL:        // 単体回復
                        // Single heal goes to the support target and never to the caster by
                        // default.
                        BSHealResult healResult = new BSHealResult(mainUnit, supportTarget, effect);
                        healResult.Init();
                        if (healResult.isEffective) {
                            results.Add(healResult);
                        }
                        break;
                    case (int)Skill.EffectType.HEAL_ALL:    // 全体回復
                        // Every unit on the caster's own side, as returned by
                        // GetBattleUnits(mainUnit.type), gets a separate heal result.
                        List<BattleUnit> allies = BattleManager.GetBattleUnits(mainUnit.type);
                        for (int j = 0, count = allies.Count; j < count; j++) {
                            BSHealResult healAllResult = new BSHealResult(mainUnit, allies[j], effect);
                            healAllResult.Init();
                            if (healAllResult.isEffective) {
                                results.Add(healAllResult);
                            }
                        }
                        break;
                    case (int)Skill.EffectType.HEAL_DECK_HP:// デッキHP回復
                    case (int)Skill.EffectType.INVALID_DECK_DAMAGE:// デッキHPへのダメージ無効化
                        // Both effect ids share one result class and the support target. The
                        // effect object, which includes the id, is what tells them apart.
                        BSHealDHPResult healDHPResult = new BSHealDHPResult(mainUnit, supportTarget, effect);
                        healDHPResult.Init();
                        if (healDHPResult.isEffective) {
                            results.Add(healDHPResult);
                        }
                        break;
                    case (int)Skill.EffectType.ACTION_UP:  // 行動ゲージアップ（自身）
                        // ACTION_UP and ACTION_DOWN share BSActionUpResult, and only the target
                        // differs. The sign of the change comes from the effect id inside
                        // CalcResult.
                        BSActionUpResult actionUpResult = new BSActionUpResult(mainUnit, supportTarget, effect);
                        actionUpResult.Init();
                        if (actionUpResult.isEffective) {
                            results.Add(actionUpResult);
                        }
                        break;
                    case (int)Skill.EffectType.ACTION_DOWN:  // 行動ゲージダウン（単体）
                        // The down variant aims at the resolved enemy, and CalcResult makes its
                        // gauge change negative.
                        BSActionUpResult actionDownResult = new BSActionUpResult(mainUnit, targetEnemy, effect);
                        actionDownResult.Init();
                        if (actionDownResult.isEffective) {
                            results.Add(actionDownResult);
                        }
                        break;

                    case (int)Skill.EffectType.COMBO_GAUGE_UP:   // コンボゲージアップ（自分）
                        // Combo gauge results store a target, but their SetResult changes the
                        // shared combo pool through BattleComboManager, so the target does not
                        // affect the outcome.
                        BSComboGaugeResult cgUpresult = new BSComboGaugeResult(mainUnit, supportTarget, effect);
                        cgUpresult.Init();
                        if (cgUpresult.isEffective) {
                            results.Add(cgUpresult);
                        }
                        break;
                    case (int)Skill.EffectType.COMBO_GAUGE_DOWN:   // コンボゲージダウン（単体）
                        BSComboGaugeResult cgDownResult = new BSComboGaugeResult(mainUnit, targetEnemy, effect);
                        cgDownResult.Init();
                        if (cgDownResult.isEffective) {
                            results.Add(cgDownResult);
                        }
                        break;

                    case (int)Skill.EffectType.SC_GAUGE_UP:  // SCゲージUP
                        // SC gauge follows the same up/down split: up goes to the support target
                        // and down to the resolved enemy.
                        BSSCGaugeResult scUpResult = new BSSCGaugeResult(mainUnit, supportTarget, effect);
                        scUpResult.Init();
                        if (scUpResult.isEffective) {
                            results.Add(scUpResult);
                        }
                        break;
                    case (int)Skill.EffectType.SC_GAUGE_DOWN:  // SCゲージDOWN
                        BSSCGaugeResult scDownResult = new BSSCGaugeResult(mainUnit, targetEnemy, effect);
                        scDownResult.Init();
                        if (scDownResult.isEffective) {
                            results.Add(scDownResult);
                        }
                        break;
                    case (int)Skill.EffectType.BUFF:        // 能力の上昇付与
                        // A single buff goes to the support target, while the single DEBUFF case
                        // below uses the same class aimed at the enemy.
                        BSBuffResult buffResult = new BSBuffResult(mainUnit, supportTarget, effect);
                        buffResult.Init();
                        if (buffResult.isEffective) {
                            results.Add(buffResult);
                        }
                        break;
                    case (int)Skill.EffectType.BUFF_ALL:    // 能力の上昇付与（敵味方全体）
                        // BUFF_ALL gives a separate result to each unit returned for the caster's
                        // own side.
                        List<BattleUnit> buffUnits = BattleManager.GetBattleUnits(mainUnit.type);
                        for (int j = 0, count = buffUnits.Count; j < count; j++) {
                            BSBuffResult buffAllResult = new BSBuffResult(mainUnit, buffUnits[j], effect);
                            buffAllResult.Init();
                            if (buffAllResult.isEffective) {
                                results.Add(buffAllResult);
                            }
                        }
                        break;
                    case (int)Skill.EffectType.DEBUFF:      // 能力ダウン付与（単体）
                        BSBuffResult debuffResult = new BSBuffResult(mainUnit, targetEnemy, effect);
                        debuffResult.Init();
                        if (debuffResult.isEffective) {
                            results.Add(debuffResult);
                        }
                        break;
                    case (int)Skill.EffectType.DEBUFF_ALL:  // 能力ダウン付与（敵味方全体）
                        // DEBUFF_ALL gives a separate result to each unit returned by
                        // GetEnemyBattleUnits.
                        List<BattleUnit> debuffUnits = BattleManager.GetEnemyBattleUnits(mainUnit.type);
                        for (int j = 0, count = debuffUnits.Count; j < count; j++) {
                            BSBuffResult debuffAllResult = new BSBuffResult(mainUnit, debuffUnits[j], effect);
                            debuffAllResult.Init();
                            if (debuffAllResult.isEffective) {
                                results.Add(debuffAllResult);
                            }
                        }
                        break;
                    case (int)Skill.EffectType.RECOVER_DEBUFF:    // 個別デバフ解除（単体）
                    case (int)Skill.EffectType.RECOVER_DEBUFF_EVADE_ENEMY:
                    case (int)Skill.EffectType.RECOVER_DEBUFF_COUNTER_ENEMY:
                        // The enemy-aimed recover cases pass false as the last constructor
                        // argument, and the ally and self cases below pass true.
                        BSRecoverDebuffResult recoverDebuffResult = new BSRecoverDebuffResult(mainUnit, targetEnemy, effect, false);
                        recoverDebuffResult.Init();
                        if (recoverDebuffResult.isEffective) {
                            results.Add(recoverDebuffResult);
                        }
                        break;
                    case (int)Skill.EffectType.RECOVER_DEBUFF_ALL:// 個別デバフ解除（敵味方全体）
                    case (int)Skill.EffectType.RECOVER_DEBUFF_EVADE_ENEMY_ALL:
                    case (int)Skill.EffectType.RECOVER_DEBUFF_COUNTER_ENEMY_ALL:
                        // Each enemy unit gets its own recover result with the flag false.
                        List<BattleUnit> recoverDebuffUnitsEnemy = BattleManager.GetEnemyBattleUnits(mainUnit.type);
                        for (int j = 0, count = recoverDebuffUnitsEnemy.Count; j < count; j++) {
                            BSRecoverDebuffResult recoverDebuffENemyResult = new BSRecoverDebuffResult(mainUnit, recoverDebuffUnitsEnemy[j], effect, false);
                            recoverDebuffENemyResult.Init();
                            if (recoverDebuffENemyResult.isEffective) {
                                results.Add(recoverDebuffENemyResult);
                            }
                        }
                        break;
                    case (int)Skill.EffectType.RECOVER_DEBUFF_GUARD:    // 個別デバフ解除時ガード付与（単体）
                        // The guard variant goes to the support target with the flag true.
                        BSRecoverDebuffResult recoverDebuffGuardResult = new BSRecoverDebuffResult(mainUnit, supportTarget, effect, true);
                        recoverDebuffGuardResult.Init();
                        if (recoverDebuffGuardResult.isEffective) {
                            results.Add(recoverDebuffGuardResult);
                        }
                        break;
                    case (int)Skill.EffectType.RECOVER_DEBUFF_GUARD_SELF:// 個別デバフ解除時ガード付与（自身）
                    case (int)Skill.EffectType.RECOVER_DEBUFF_EVADE_SELF:// 個別デバフ解除時回避付与（自身）
                    case (int)Skill.EffectType.RECOVER_DEBUFF_COUNTER_OPEN_SELF:// 個別デバフ解除時カウンター開始（自身）
                        // The self variants use the caster as both source and target.
                        BSRecoverDebuffResult recoverDebuffGuardSelfResult = new BSRecoverDebuffResult(mainUnit, mainUnit, effect, true);
                        recoverDebuffGuardSelfResult.Init();
                        if (recoverDebuffGuardSelfResult.isEffective) {
                            results.Add(recoverDebuffGuardSelfResult);
                        }
                        break;
                    case (int)Skill.EffectType.RECOVER_DEBUFF_GUARD_ALL: // 個別デバフ解除時ガード付与（敵味方全体）
                    case (int)Skill.EffectType.RECOVER_DEBUFF_COUNTER_OPEN_ALL: //個別デバフ解除時カウンター開始（敵味方全体）
                    case (int)Skill.EffectType.RECOVER_DEBUFF_EVADE_ALL: //個別デバフ解除時回避付与（敵味方全体）
                        // The all-unit guard, counter and evade variants cover every unit on the
                        // caster's side, each with the flag true.
                        List<BattleUnit> recoverDebuffGuardUnits = BattleManager.GetBattleUnits(mainUnit.type);
                        for (int j = 0, count = recoverDebuffGuardUnits.Count; j < count; j++) {
                            BSRecoverDebuffResult recoverDebuffGuardAllResult = new BSRecoverDebuffResult(mainUnit, recoverDebuffGuardUnits[j], effect, true);
                            recoverDebuffGuardAllResult.Init();
                            if (recoverDebuffGuardAllResult.isEffective) {
                                results.Add(recoverDebuffGuardAllResult);
                            }
                        }
                        break;
                    case (int)Skill.EffectType.FIELD_EFFECT:    // フィールド効果発動
                        // The field effect type is parsed from effectArg1. int.Parse throws if the
                        // text is not an integer, and the cast to FieldEffect.Type does no range
                        // check.
                        BSFieldEffectResult fieldEffectResult = new BSFieldEffectResult(mainUnit, targetEnemy, effect, (FieldEffect.Type)int.Parse(effect.effect.effectArg1));
                        fieldEffectResult.Init();
                        if (fieldEffectResult.isEffective) {
                            results.Add(fieldEffectResult);
                        }
                        break;
                    case (int)Skill.EffectType.SOUL_UP: // ソウル付与
                        BSSoulUpResult soulUpResult = new BSSoulUpResult(mainUnit, supportTarget, effect);
                        soulUpResult.Init();
                        if (soulUpResult.isEffective) {
                            results.Add(soulUpResult);
                        }
                        break;
                    case (int)Skill.EffectType.DRAW:        // 追加ドロー
                        // Draw has no target unit, so null is passed.
                        BSDrawResult drawResult = new BSDrawResult(mainUnit, null, effect);
                        drawResult.Init();
                        if (drawResult.isEffective) {
                            results.Add(drawResult);
                        }
                        break;
                    case (int)Skill.EffectType.DISCARD_ATTRIBUTE:// 手札の属性を捨てる
                    case (int)Skill.EffectType.DECK_BOTTOM:// 手札の先頭からカードをデッキの底に送ってドローさせる
                    case (int)Skill.EffectType.DECK_BOTTOM_ATTRIBUTE:// 手札の属性が一致する先頭からカードをデッキの底に送ってドローさせる
                    case (int)Skill.EffectType.DECK_BOTTOM_TYPE:// 手札の人型or怪人のカードをデッキの底に送る
                    case (int)Skill.EffectType.DECK_BOTTOM_CHANGE_TYPE:// 手札の先頭からカードをデッキの底に送って種類が一致するカードをドローさせる 
                    case (int)Skill.EffectType.DECK_BOTTOM_CHANGE_TYPE_OR_ATTR:// 手札の先頭からカードをデッキの底に送って属性or種類が一致するカードをドローさせる 
                        // All hand-discard and deck-bottom variants share BSDiscardResult with the
                        // resolved enemy as target. The effect id travels inside the effect
                        // object.
                        BSDiscardResult discardResult = new BSDiscardResult(mainUnit, targetEnemy, effect);
                        discardResult.Init();
                        if (discardResult.isEffective) {
                            results.Add(discardResult);
                        }
                        break;
                }
            }

            BSResurrectionTimeResult healForResuResult = null;
            BSHealResult healForEvadeRessult = null;
            // A critical is rolled only when at least one effective damage result reported one.
            if (isCritical) {
                bool isKillEnemy = false;
                // Looks for any damage result that would be lethal, judged by the target's current
                // hp minus that one result's damage. Results are not summed: a target with hp 100
                // hit by two results of 60 is not counted as lethal. Deck HP damage results are a
                // different class and are never counted.
                for (int i = 0, cnt = results.Count; i < cnt; i++) {
                    BSEffectResult res = results[i];
                    if (res is BSDamageResult) {
                        BSDamageResult damageRes = res as BSDamageResult;
                        if (damageRes.targetUnit.hp - damageRes.damage <= 0) {
                            isKillEnemy = true; break;
                        }
                    }
                }
                if (isKillEnemy) {
                    // Random.Range with integer bounds excludes the upper bound, so this picks 0
                    // or 1, a 50% chance when the skill would kill.
                    isCritical = Random.Range(0, 2) == 0;
                }
                else {
                    // Picks 0 to 99, so values 0 through 4 succeed, a 5% chance when no kill is
                    // predicted.
                    isCritical = (Random.Range(0, 100) < 5);
                }

                // 勝利モードでは必殺を発動しない
                if (BattleComboManager.isVictoryMode) {
                    // This check runs after the roll, so the random draw still happens and the
                    // result is then forced to false.
                    isCritical = false;
                }
            }

            // The two extra result slots are passed as they were declared.
            BattleSkillResult result = new BattleSkillResult(mainUnit, battleSkill, isCritical, results, healForEvadeRessult, healForResuResult, targetEnemy);
            return result;
        }

        /// <summary>
        /// A null result is logged and ignored. Otherwise each effect result is applied in the
        /// order ExeBattleSkill produced it: effect order first, then unit order within the
        /// all-target cases.
        /// </summary>
        public static void SetBattleSkillResult(BattleSkillResult mainResult) {
            if (mainResult == null) {
                Debug.Log("バトルスキルの結果が取得できなかった");
                return;
            }

            List<BSEffectResult> results = mainResult.results;
            for (int i = 0, cnt = results.Count; i < cnt; i++) {
                SetBattleSkillResult(results[i]);
            }
        }

        /// <summary>
        /// Does no null check, so a null entry in the list would throw here.
        /// </summary>
        public static void SetBattleSkillResult(BSEffectResult bsResult) {
            bsResult.SetResult();
        }
    }

    /// <summary>
    /// Changes one unit's action gauge by a signed amount read from the effect data.
    /// </summary>
    public class BSActionUpResult : BSEffectResult {
        public BSActionUpResult(BattleUnit main, BattleUnit target, Skill.Effect effect) {
            this.mainUnit = main;
            this.targetUnit = target;
            this.effect = effect;
        }

        /// <summary>
        /// 行動ゲージの変化量
        /// </summary>
        public int actionGaugeRate { get; protected set; }

        /// <summary>
        /// 効果に必要な情報を取得。
        /// </summary>
        protected override void CalcResult() {
            MSkillEffect mEffect = effect.effect;
            // Any id other than ACTION_UP gets a negative sign. For example, ACTION_DOWN with
            // effectArg1 "20" gives -20, and ACTION_UP with "20" gives +20.
            actionGaugeRate = ((mEffect.effectId == (int)Skill.EffectType.ACTION_UP) ? 1 : -1) * int.Parse(mEffect.effectArg1);
        }


        /// <summary>
        /// 効果を反映する。
        /// </summary>
        public override void SetResult() {
            // The signed amount goes straight to the target's gauge, so the down case lowers it.
            targetUnit.ChangeActionGauge(actionGaugeRate);
        }
    }

    /// <summary>
    /// Works out the buff or debuff type, its strength and whether it lands, then applies it only
    /// when the outcome is SUCCESS.
    /// </summary>
    public class BSBuffResult : BSEffectResult {
        public BSBuffResult(BattleUnit main, BattleUnit target, Skill.Effect effect) {
            this.mainUnit = main;
            this.targetUnit = target;
            this.effect = effect;
        }

        /// <summary>
        /// The buff type is read from effectArg4, and Buff.IsBuff on this value decides between the
        /// buff and debuff paths.
        /// </summary>
        public Buff.BuffType type { get; protected set; }
        /// <summary>
        /// Starts as FAILED and stays FAILED when the target has no hp left.
        /// </summary>
        public Buff.Result result { get; protected set; }
        /// <summary>
        /// The buff strength after every bonus and resistance. It is clamped so it never goes below
        /// zero.
        /// </summary>
        public int point { get; protected set; }

        /// <summary>
        /// 効果に必要な情報を取得。
        /// </summary>
        protected override void CalcResult() {
            MSkillEffect mEffect = effect.effect;
            // effectArg4 holds the type and effectArg1 the base strength, and both throw if the
            // text is not an integer.
            type = (Buff.BuffType)int.Parse(mEffect.effectArg4);
            point = int.Parse(mEffect.effectArg1);
            result = Buff.Result.FAILED;

            // Skill-level BUFF_UP entries whose effectArg1 matches this type add their effectArg2
            // as a flat amount.
            List<MSkillLevel> skills = Skill.GetLevelEffect(Skill.LevelEffect.BUFF_UP, effect.skill, mainUnit.GetSkillLevel(effect.skill));
            for (int i = 0, count = skills.Count; i < count; i++) {
                MSkillLevel skillLv = skills[i];
                if ((int)type == int.Parse(skillLv.effectArg1)) {
                    point += int.Parse(skillLv.effectArg2);
                }
            }

            // The snapshot is taken after the flat level bonuses. Every percentage below is taken
            // from basePoint, so the percentages do not compound: with basePoint 20, a +50% bonus
            // and a -25% resistance give 20+10-5=25.
            int basePoint = point;


            // レジェンディア
            if (mainUnit.type == BattleUnit.UnitType.Player) {
                // Only a player caster gets the BUFF_UP percentage bonus, and only for entries
                // matching this type.
                List<HvLegendia> legendias = LegendiaManager.GetEffects(HvLegendia.Effect.BUFF_UP, mainUnit.card);
                for (int i = 0, count = legendias.Count; i < count; i++) {
                    HvLegendia legendia = legendias[i];
                    if ((int)type == int.Parse(legendia.hvEffect.effectArg1)) {
                        point += (int)((float)basePoint * int.Parse(legendia.arg.value) / 100.0f);
                    }
                }
            }
            if (targetUnit.type == BattleUnit.UnitType.Player) {
                // When the target is a player, its matching RESIST_DEBUFF entries subtract a
                // percentage of basePoint. This check does not look at whether the type is a buff
                // or a debuff.
                List<HvLegendia> legendias = LegendiaManager.GetEffects(HvLegendia.Effect.RESIST_DEBUFF, targetUnit.card);
                for (int i = 0, count = legendias.Count; i < count; i++) {
                    HvLegendia legendia = legendias[i];
                    if ((int)type == int.Parse(legendia.hvEffect.effectArg1)) {
                        point -= (int)((float)basePoint * int.Parse(legendia.arg.value) / 100.0f);
                    }
                }

            }
            if (targetUnit.type == BattleUnit.UnitType.Player && !Buff.IsBuff(type)) {
                // A second RESIST_DEBUFF source applies only to debuff types on player targets.
                // Every entry subtracts, with no match on type.
                List<MLegendiaEffect> legendias = LegendiaManager.GetEffects(Legendia.Effect.RESIST_DEBUFF, targetUnit.card);
                for (int i = 0, count = legendias.Count; i < count; i++) {
                    point -= (int)((float)basePoint * int.Parse(legendias[i].effectArg1) / 100.0f);
                }
            }

            // パッシブ
            // 付与側ではなくターゲットに乗ってるものを反映する必要がある
            List<MPassiveEffect> passives = PassiveSkill.GetEffects(targetUnit, PassiveSkill.Effect.RESIST_BUFF);
            // The target's matching RESIST_BUFF passives add effectArg2 percent of basePoint, so
            // only a negative value in the data lowers the point.
            for (int i = 0, cnt = passives.Count; i < cnt; i++) {
                MPassiveEffect passive = passives[i];
                if (int.Parse(passive.effectArg1) == (int)type) {
                    point += (int)((float)basePoint * int.Parse(passive.effectArg2) / 100.0f);
                }
            }
            List<MPassiveEffect> passivesSentai = PassiveSkill.GetEffects(targetUnit, PassiveSkill.Effect.RESIST_BUFF_SENTAI);
            for (int i = 0, cnt = passivesSentai.Count; i < cnt; i++) {
                MPassiveEffect passive = passivesSentai[i];
                // This passive matches on the caster's sentai id instead of the buff type, again
                // adding effectArg2 percent of basePoint.
                if (mainUnit.card.mSentai.sid == int.Parse(passive.effectArg1)) {
                    point += (int)((float)basePoint * int.Parse(passive.effectArg2) / 100.0f);
                }
            }

            // VGadget
            // 付与側ではなくターゲットに乗ってるものを反映する必要がある
            List<MVGadgetEffect> gadgets = VGadget.GetVGadgetEffect(targetUnit.card.mVGadget, VGadget.Effect.RESIST_DEBUFF);
            // The target card's gadget RESIST_DEBUFF entries that match the type subtract a
            // percentage. Unlike the Legendia checks, this runs for any target side.
            for (int i = 0, cnt = gadgets.Count; i < cnt; i++) {
                MVGadgetEffect gadget = gadgets[i];
                if (int.Parse(gadget.effectArg1) == (int)type) {
                    point -= (int)((float)basePoint * int.Parse(gadget.effectArg2) / 100.0f);
                }
            }

            // Resistances can push the value below zero. For example, basePoint 10 with 60% and
            // 50% resistance gives 10-6-5=-1, which is clamped to 0.
            if (point <= 0) {
                point = 0;
            }

            if (0 < targetUnit.hp) {
                bool isBuff = Buff.IsBuff(type);
                if (isBuff) {
                    // バフ状態異常
                    Buff buff = targetUnit.GetBuff(Buff.BuffType.BUFF_INVALID);
                    // A buff never rolls: the target resists if it holds BUFF_INVALID and succeeds
                    // otherwise.
                    result = (buff != null) ? Buff.Result.RESIST : Buff.Result.SUCCESS;
                }
                else {
                    // The debuff success rate is 100 unless the target holds DEBUFF_INVALID. Since
                    // Random.Range(0,100) returns 0 to 99, a rate of 100 always succeeds and 0
                    // always resists, but a random value is drawn either way.
                    int rate = 100;
                    Buff debuff = targetUnit.GetBuff(Buff.BuffType.DEBUFF_INVALID);
                    if (debuff != null) {
                        rate = 0;
                    }
                    if (Random.Range(0, 100) < rate) {
                        result = Buff.Result.SUCCESS;
                    }
                    else {
                        result = Buff.Result.RESIST;
                    }
                }
            }
        }

        /// <summary>
        /// 効果を反映する。
        /// </summary>
        public override void SetResult() {
            // Only SUCCESS applies, passing the caster as the source. A SUCCESS with point 0 is
            // still applied.
            if (result == Buff.Result.SUCCESS) {
                targetUnit.SetBuff(mainUnit, type, point);
            }
        }
    }

    /// <summary>
    /// Moves the shared combo gauge up or down by an amount from the effect data.
    /// </summary>
    public class BSComboGaugeResult : BSEffectResult {
        public BSComboGaugeResult(BattleUnit main, BattleUnit target, Skill.Effect effect) {
            this.mainUnit = main;
            this.targetUnit = target;
            this.effect = effect;
        }

        /// <summary>
        /// コンボゲージの変化量
        /// </summary>
        public int comboGaugePoint { get; protected set; }

        /// <summary>
        /// 効果に必要な情報を取得。
        /// </summary>
        protected override void CalcResult() {
            MSkillEffect mEffect = effect.effect;
            // As in the action gauge case, any id other than COMBO_GAUGE_UP is negative:
            // COMBO_GAUGE_DOWN with "15" gives -15.
            comboGaugePoint = ((mEffect.effectId == (int)Skill.EffectType.COMBO_GAUGE_UP) ? 1 : -1) * int.Parse(mEffect.effectArg1);

            if (mEffect.effectId == (int)Skill.EffectType.COMBO_GAUGE_DOWN) {
                // GUARD_COMBO_GAUGE entries are fetched with a null card, so they do not depend on
                // a particular unit.
                List<MLegendiaEffect> legendias = LegendiaManager.GetEffects(Legendia.Effect.GUARD_COMBO_GAUGE, null);
                for (int i = 0, cnt = legendias.Count; i < cnt; i++) {
                    // Each entry rolls its own percent chance and any success zeroes the change,
                    // and later rolls cannot restore it. With chances of 30 and 20, the loss goes
                    // through 0.7×0.8 = 56% of the time.
                    if (Random.Range(0, 100) < int.Parse(legendias[i].effectArg1)) {
                        comboGaugePoint = 0;
                    }
                }
            }
        }


        /// <summary>
        /// 効果を反映する。
        /// </summary>
        public override void SetResult() {
            // The signed amount is added to BattleComboManager's shared combo points, and
            // targetUnit is not read.
            BattleComboManager.AddComboPoint(comboGaugePoint);
        }
    }
    /// <summary>
    /// Works out damage to the shared deck HP from the effect data and BattleManager's current deck
    /// HP values.
    /// </summary>
    public class BSDHPDamageResult : BSEffectResult {
        public BSDHPDamageResult(BattleUnit main, BattleUnit target, Skill.Effect effect) {
            this.mainUnit = main;
            this.targetUnit = target;
            this.effect = effect;
        }

        /// <summary>
        /// ダメージ量
        /// </summary>
        public int damage { get; protected set; }

        /// <summary>
        /// 効果に必要な情報を取得。
        /// </summary>
        protected override void CalcResult() {
            MSkillEffect mEffect = effect.effect;
            // Starts at 0, so an effect id not listed below deals no damage.
            damage = 0;
            switch ((Skill.EffectType)mEffect.effectId) {
                case Skill.EffectType.DAMAGE_DECK_HP:
                    // A flat amount is taken straight from effectArg1.
                    damage = int.Parse(mEffect.effectArg1); break;
                case Skill.EffectType.DAMAGE_DECK_HP_RATE:
                    // Takes a percentage of the current deck HP, truncated toward zero. With
                    // DeckHp 800 and arg 25, the damage is 200.
                    damage = (int)((float)BattleManager.DeckHp * int.Parse(mEffect.effectArg1) / 100.0f); break;
                case Skill.EffectType.DAMAGE_DECK_HP_RATE_INV:
                    // Takes a percentage of the HP already lost. With max 1000, current 800 and
                    // arg 50, the damage is 200×50/100 = 100, and a full deck deals 0.
                    damage = (int)((float)(BattleManager.DeckMaxHp - BattleManager.DeckHp) * int.Parse(mEffect.effectArg1) / 100.0f); break;
            }
        }


        /// <summary>
        /// 効果を反映する。
        /// </summary>
        public override void SetResult() {
            // Applies the damage through BattleManager to the deck HP, not to targetUnit.
            BattleManager.SetDamageDeckHp(damage);
        }
    }
}
