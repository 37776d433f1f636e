namespace Sentai
{
    [System.Serializable]
    public class MItemEffect {
        public int  itemEffectId;//アイテム効果ID
        /// <summary>
        /// All five arguments are strings, so numeric arguments must be parsed by whoever reads
        /// them.
        /// </summary>
        public int  effectId;//効果ID
        public string  effectArg1;//効果引数
        public string  effectArg2;//効果引数
        public string  effectArg3;//効果引数
        public string  effectArg4;//効果引数
        public string  effectArg5;//効果引数
    }
}
