namespace Sentai
{
    [System.Serializable]
    public class MMission {
        public int missionId;//ミッションID
        public int eventId;//イベントID
        public string openCond;//開放条件
        /// <summary>
        /// weekFlag and dailyFlag are separate ints, so the data alone does not keep them mutually
        /// exclusive.
        /// </summary>
        public int weekFlag;//week単位フラグ
        public int dailyFlag;//daily単位フラグ
        public string title;//タイトル
        public string bonusInfo;//ボーナス内容
        public int cycleFlag;//繰り返しフラグ
        public int cycleQuantity;//繰り返し後、一度のみ報酬を付与する場合のセット数
        public int clearCondType;//クリア条件種別
        public string clearCondInfo;//クリア条件情報
        public int listOrder;//表示順
    }
}
