/*
 * Serializable row linking a condition ID to a condition type and two string arguments.
 */
namespace Sentai
{
    /// <summary>レジェンディア発動条件マスター</summary>
    [System.Serializable]
    public class MLegendiaCondition
    {
        public int lgdCondId; //!< レジェンディア発動条件ID
        public int condId; //!< レジェンディア発動条件種別ID
        public string condArg1; //!< 条件引数1
        public string condArg2; //!< 条件引数2
    }
}
