/*
 * Looks up a unit's passive skill in master data and returns the effect records of one effect type
 * whose activation conditions hold. The per-type overload gathers these from every unit of that
 * type with hp above zero by calling the per-unit overload. The per-unit overload pairs condition
 * and effect strings by index and filters by effect type first. It then evaluates conditions
 * through CheckConditions, which parses the condition expression and asks CheckCondition about
 * each ID.
 */
using System;
using System.Collections.Generic;

namespace Sentai
{
    /// <summary>
    /// パッシブスキル判定クラス
    /// </summary>
    public class PassiveSkill
    {
        /// <summary>
        /// Only NONE is defined, so CheckCondition treats a condition record whose condId is 0 as
        /// met and every other condId as unmet.
        /// </summary>
        public enum Condition
        {
            NONE = 0
        }

        /// <summary>
        /// パッシブスキル　効果タイプ
        /// </summary>
        public enum Effect
        {
            NONE = 0,

            ///連撃被ダメージ無効
            NODAMAGE_EXCEPT_COMBO = 1,
            ///スパスキ被ダメージ無効
            NODAMAGE_EXCEPT_SUPERSKILL = 2,
            ///伝説発動被ダメージ無効
            NODAMAGE_EXCEPT_LEGENDIA_RELEASE = 3,
            ///怯まない	ガッツ
            GUTS_EXCEPT_BATTLE_SKILL = 4,
            ///伝説最終目覚め時のみ発動
            LEGENDIA_LAST_RELEASE_ONLY = 5,
            ///ダメージ受けた後ランダムで位置に移動
            SHUFFLE_DAMAGE = 6,

            ///属性会心
            CRITICAL_ELEMENT = 101,
            ///戦団会心
            CRITICAL_SENTAI = 102,
            ///属性与ダメ増
            DAMAGE_ELEMENT = 111,
            ///戦団与ダメ増
            DAMAGE_SENTAI = 112,
            ///状態異常耐性UP	※属性・戦団とも
            RESIST_BUFF = 121,
            ///戦隊耐性UP
            RESIST_BUFF_SENTAI = 122,
            ///連撃被ダメ軽減
            DAMAGE_REDUCTION_COMBO = 131,
            ///スパスキ被ダメ軽減
            DAMAGE_REDUCTION_SUPERSKILL = 132
        }

        /// <summary>
        /// パッシブスキルの発動条件チェック
        /// </summary>
        /// <param name="conditionIds">条件ID　/ は or, , は and</param>
        /// <returns></returns>
        static private bool CheckConditions(string conditionIds)
        {
            // Expression grammar: '/' separates alternatives and ',' joins IDs that must all hold.
            // For "3,4/7" the groups are {3,4} and {7}, and the result is true if both 3 and 4
            // pass, or if 7 passes.
            string[] orConditionStr = conditionIds.Split('/');

            bool result = false;

            for (int i = 0; i < orConditionStr.Length; i++)
            {
                // 条件のタグで分割
                int[] condition = Array.ConvertAll(orConditionStr[i].Split(','), new Converter<string, int>(s => int.Parse(s)));

                bool isAndConditionResult = true; // 一致条件検索の最終結果　ANDなので全部TRUEになってないとだめ
                for (int j = 0; j < condition.Length; j++)
                {
                    isAndConditionResult &= CheckCondition(condition[j]);
                }

                // 一致条件検索の最終結果
                result |= isAndConditionResult;

                // Stops at the first alternative that passes, so later groups are neither parsed
                // nor checked.
                if (result)
                    break;
            }

            return result;
        }

        /// <summary>
        /// パッシブスキルの発動条件チェック
        /// </summary>
        /// <param name="conditionId"></param>
        /// <returns></returns>
        static private bool CheckCondition(int conditionId)
        {
            bool result = false;

            // 条件内容取得
            MPassiveCondition condition = MasterDataPassiveCondition.GetPassiveConditionData(conditionId);

            switch ((Condition)condition.condId)
            {
                case Condition.NONE:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// パッシブスキルの効果毎取得
        /// </summary>
        /// <param name="unit">パッシブスキルを持っているUnit</param>
        /// <param name="effect">効果</param>
        /// <returns></returns>
        static public List<MPassiveEffect> GetEffects(BattleUnit unit, Effect effect)
        {
            List<MPassiveEffect> effects = new List<MPassiveEffect>();

            // パッシブスキルのID特定
            MPassive passive = MasterDataPassive.GetPassiveData(unit.battleCard.card.mCard.psvId);

            // With no passive data the method returns an empty list rather than null.
            if (passive != null)
            {
                // ** パッシブスキル詳細取得 ** //
                string[] condIdsArray = passive.psvCondIds.Split('|');
                // The two '|'-separated lists are parallel: entry i of psvCondIds holds the
                // condition expression for entry i of psvEffectIds. The loop runs over the
                // condition list, so the effect list needs at least as many entries or indexing it
                // throws.
                string[] effectIdsArray = passive.psvEffectIds.Split('|');

                for (int i = 0; i < condIdsArray.Length; i++)
                {
                    // 効果内容取得
                    int effectId = int.Parse(effectIdsArray[i]);
                    MPassiveEffect detail = MasterDataPassiveEffect.GetPassiveEffectData(effectId);

                    // 効果毎に取得する条件を指定
                    if ((int)effect != detail.effectId)
                    {
                        // The effect-type filter runs before the condition check, so conditions of
                        // non-matching entries are never parsed.
                        continue;
                    }

                    if (!CheckConditions(condIdsArray[i]))
                    {
                        continue;
                    }

                    effects.Add(detail);
                }
            }

            return effects;
        }

        /// <summary>
        /// パッシブスキルの効果毎取得
        /// </summary>
        /// <param name="type">選択するUnitのタイプ</param>
        /// <param name="effect">効果</param>
        /// <returns></returns>
        static public List<MPassiveEffect> GetEffects(BattleUnit.UnitType type, Effect effect)
        {
            List<MPassiveEffect> effects = new List<MPassiveEffect>();
            List<BattleUnit> battleUnitList = BattleManager.GetBattleUnits(type);

            for (int i = 0, iMax = battleUnitList.Count; i < iMax; i++)
            {
                // Units at hp 0 or below contribute nothing. Results from the remaining units are
                // appended in list order, so duplicate records across units are kept.
                if (battleUnitList[i].hp <= 0)
                {
                    continue;
                }

                effects.AddRange(GetEffects(battleUnitList[i], effect));
            }

            return effects;
        }
    }
}
