/*
 * Serializable row linking an effect ID to an effect type and three arguments kept as strings.
 */
namespace Sentai
{
    /// <summary>レジェンディア効果マスター</summary>
    [System.Serializable]
    public class MLegendiaEffect
    {
        public int lgdEffectId; //!< レジェンディア効果ID
        public int effectId; //!< レジェンディア効果種別ID
        public string effectArg1; //!< 引数1
        public string effectArg2; //!< 引数2
        public string effectArg3; //!< 引数3
    }
}
