namespace Sentai
{
    /// <summary>
    /// 限界突破スキルレベルマスター
    /// </summary>
    [System.Serializable]
    public class MSkillLevel
    {
        /// <summary>
        /// Row key listed by MSkill.skillLevelIds; effectId is the kind of effect.
        /// </summary>
        public int skillLevelId; //!< 限界突破スキルレベルID
        public string description; //!< 説明
        public int effectId; //!< スキル効果種別ID
        public string effectArg1; //!< 効果引数1
        public string effectArg2; //!< 効果引数2
        public string effectArg3; //!< 効果引数3
    }
}
