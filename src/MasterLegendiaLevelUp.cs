namespace Sentai
{
	/// <summary>
	/// レジェンディアマスタ
	/// </summary>
	[System.Serializable]
	public class MLegendiaLevelUp {
		/// <summary>
		/// Same columns as MCardLevelUp; totalExp is cumulative for each rarity and level.
		/// </summary>
		public int lgdLvId; // Levelアップの ID
		public int level; // レベル
		public int rarity; // レアリティ
		public int totalExp; // 累計経験値
		public int mana; // 必要マナ
		public int lvTable; // レベルアップコストテーブル
	}
}
