/*
 * Serializable row linking a passive effect ID to an effect type and four arguments kept as
 * strings.
 */
namespace Sentai
{
    /// <summary>パッシブ効果発動効果マスター</summary>
    [System.Serializable]
    public class MPassiveEffect
    {
        public int psvEffectId; //!< パッシブ効果発動効果マスターID
        public int effectId; //!< 効果種別ID
        public string effectArg1; //!< 引数1
        public string effectArg2; //!< 引数2
        public string effectArg3; //!< 引数3
        public string effectArg4; //!< 引数4
    }
}
