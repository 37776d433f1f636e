namespace Sentai
{
    /// <summary>
    /// One cpk file entry; useFlag is an int holding 0 or 1, not a bool.
    /// </summary>
    [System.Serializable]
    public class MCpkFile {
        public int cpkId;//cpkID
        public string type;//種別
        public string name;//ファイル名
        public int useFlag;//使用フラグ(0:未使用, 1:使用)
    }
}
