/*
 * Serializable row tying a character ID to one line of dialogue with a use flag.
 */
namespace Sentai
{
    /// <summary>画面上でのキャラクター可変セリフマスターテーブル</summary>
    [System.Serializable]
    public class MSerif
    {
        public long serifId;
        public long chid;
        public string serif;
        public int useFlag;
    }
}
