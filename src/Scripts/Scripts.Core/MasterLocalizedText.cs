/*
 * One translation row: a key with its Japanese, English, two Chinese and Korean strings.
 */
namespace Sentai
{
    /// <summary>
    /// 多国語対応 翻訳マスター
    /// </summary>
    public class MasterLocalizedText
    {
        public int id;
        public string key;
        public string japanese;
        public string english;
        public string chineseKantai;
        public string chineseHantai;
        public string korean;
    }
}
