namespace Sentai
{
    /// <summary>
    /// One chapter row; MStage.chapterId and MSpecialEffect.chapterId refer to chapterId.
    /// </summary>
    [System.Serializable]
    public class MChapter
    {
        public int chapterId; // 章番号
        public int category; // 1:初級者訓練, 2:通常ステージ, 3:エキスパートステージ, 4:特別ステージ
        public string name; // 名前
        public string description; // 説明
        public int rankFlag; // 順位フラグ(0:なし 1:あり)
        public string openCondition; // 開放条件
        public string clearCondition; // クリア条件
    }
}
