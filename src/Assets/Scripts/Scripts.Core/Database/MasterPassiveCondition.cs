namespace Sentai
{
    /// <summary>
    /// [External_Master] パッシブ効果発動条件マスター
    /// </summary>
    [System.Serializable]
    public class MPassiveCondition
    {
        public int psvCondId; //!< パッシブ効果発動条件ID
        /// <summary>
        /// condId is the kind of condition; the four arguments are strings and are read according
        /// to that kind.
        /// </summary>
        public int condId; //!< パッシブ効果発動条件種別ID
        public string condArg1; //!< 条件引数1
        public string condArg2; //!< 条件引数2
        public string condArg3; //!< 条件引数3
        public string condArg4; //!< 条件引数4
    }
}
