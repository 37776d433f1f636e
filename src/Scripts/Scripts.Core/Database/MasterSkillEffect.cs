namespace Sentai
{
    /// <summary>スキル効果マスター</summary>
    [System.Serializable]
    public class MSkillEffect
    {
        /// <summary>
        /// Row key listed by MSkill.skillEffectIds; effectId is the kind of effect, and all
        /// arguments are strings.
        /// </summary>
        public int skillEffectId; //!< スキル効果ID
        public int effectId; //!< スキル効果種別ID
        public string effectArg1; //!< 効果引数1
        public string effectArg2; //!< 効果引数2
        public string effectArg3; //!< 効果引数3
        public string effectArg4; //!< 効果引数4
        public string effectArg5; //!< 効果引数5
    }
}
