namespace Sentai
{
    /// <summary>
    /// One row of the card awakening master; its public fields are the serialized columns.
    /// </summary>
    [System.Serializable]
    public class MCardAwaken {
        public int cawkId;//カード覚醒ID
        public int color;//色
        public int rarity;//レアリティ
        public string awakenInfo;//覚醒内容(表示用)
        public int mana;//必要マナ
        public int awkTable;//覚醒に必要なカード枚数テーブル
    }
}
