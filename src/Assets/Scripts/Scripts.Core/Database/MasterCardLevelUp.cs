namespace Sentai
{
    /// <summary>
    /// One row per rarity and level; totalExp is the running total up to this level, not the step
    /// to the next one.
    /// </summary>
    [System.Serializable]
    public class MCardLevelUp {
        public int clvId;//カードLevelアップID
        public int level;//レベル
        public int rarity;//レアリティ
        public int totalExp;//累計経験値
        public int mana;//必要マナ
        public int lvTable;//レベルアップコストテーブル
    }
}
