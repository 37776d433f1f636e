namespace Sentai
{
    /// <summary>
    /// 身勝手スキル発動条件マスター
    /// </summary>
    [System.Serializable]
    public class MSsUseCondition
    {
        /// <summary>
        /// Row key listed by MSkill.ssUseCondIds; condId is the kind of condition.
        /// </summary>
        public int ssUseCondId; //!< 身勝手スキル発動条件ID
        public int condId; //!< 身勝手スキル発動条件種別ID
        public string condArg1; //!< 条件引数1
        public string condArg2; //!< 条件引数2
        public string condArg3; //!< 条件引数3
    }
}
