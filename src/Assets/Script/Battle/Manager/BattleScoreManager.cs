/*
 * Keeps per-battle score parts in singleton fields that Init zeroes. The setters compute one part
 * or add to it, and GetScore sums the part selected by Type, or all parts for ALL.
 */
using System;
using UnityEngine;

namespace Sentai
{
    public class BattleScoreManager
    {
        public enum Type
        {
            ALL = 0,
            TIME = 1,
            HP = 2,
            SOULLEVEL = 3,
            FINISH = 4,
            OVERKILL = 5,
        }


        private int timeScore;
        private int hpScore;
        private int soulLevelScore;
        private int finishSkillScore;
        private int finishAttackScore;
        private int overDamageScore;

        private BattleScoreManager()
        {
        }

        public static BattleScoreManager Instance
        {
            get { return Singleton<BattleScoreManager>.Instance; }
        }

        public static void Init()
        {
            Instance.timeScore = 0;
            Instance.hpScore = 0;
            Instance.soulLevelScore = 0;
            Instance.finishSkillScore = 0;
            Instance.finishAttackScore = 0;
            Instance.overDamageScore = 0;
        }

        public static void AddOverDamageScore(int overDamage, bool update = true)
        {
            // Accumulates across calls, unlike the setters, which overwrite their part.
            Instance.overDamageScore += overDamage * 1;
        }

        public static void SetSoulLevelScore(int soulLevel, bool update = true)
        {
            // Level 1 scores 0 and each further level adds 50, so level 4 gives 150.
            Instance.soulLevelScore = (soulLevel - 1) * 50;
        }

        public static void SetTimeScore(bool update = true)
        {

        }

        public static void SetHpScore(bool update = true)
        {
            var hp = BattleManager.DeckHp;
            var maxHp = BattleManager.DeckMaxHp;
            // Floors the HP ratio scaled to 200: 750 of 1000 HP gives 150, and full HP gives 200.
            var p = Mathf.FloorToInt(200f * ((float) hp / (float) maxHp));
            Instance.hpScore = 1 * p;
        }

        public static void SetFinishScore(bool update = true)
        {
        }

        public static int GetScore(Type type = Type.ALL)
        {
            var sum = 0;

            // Each check is independent, so ALL passes every one of them and any other type passes
            // only its own.
            if (type == Type.ALL || type == Type.TIME)
            {
                sum += Instance.timeScore;
            }

            if (type == Type.ALL || type == Type.HP)
            {
                sum += Instance.hpScore;
            }

            if (type == Type.ALL || type == Type.SOULLEVEL)
            {
                sum += Instance.soulLevelScore;
            }

            // FINISH covers both the skill finish part and the attack finish part.
            if (type == Type.ALL || type == Type.FINISH)
            {
                sum += Instance.finishSkillScore;
                sum += Instance.finishAttackScore;
            }

            if (type == Type.ALL || type == Type.OVERKILL)
            {
                sum += Instance.overDamageScore;
            }

            return sum;
        }
    }
}
