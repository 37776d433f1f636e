/*
 * Serializable row mapping a target ID to a target type plus three string arguments used to select
 * targets.
 */
namespace Sentai {
    /// <summary>レジェンディア対象マスター</summary>
    [System.Serializable]
    public class MLegendiaTarget
    {
        public int lgdTargetId; //!< レジェンディア対象マスターID
        public int targetId; //!< レジェンディア対象種別ID
        public string targetArg1; //!< 植神エレメント対象引数
        public string targetArg2; //!< 植神種別対象引数
        public string targetArg3; //!< その他対象引数
    }
}
