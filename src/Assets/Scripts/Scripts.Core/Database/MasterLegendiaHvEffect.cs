/*
 * Serializable hyper-awakening effect row: an effect type, three string arguments and a slot-count
 * limit held in limitLevel.
 */
namespace Sentai
{
    /// <summary>レジェンディアハイパー覚醒効果マスター</summary>
    [System.Serializable]
    public class MLegendiaHvEffect
    {
        public int lgdHvEffectId; //!< レジェンディアハイパー覚醒効果ID
        public int effectId; //!< レジェンディア効果種別ID
        public string effectArg1; //!< 引数1
        public string effectArg2; //!< 引数2
        public string effectArg3; //!< 引数3
        public int limitLevel; //!< ハイパー覚醒枠数
    }
}
