namespace Sentai
{
	[System.Serializable]
	public class MCharacter {
		public long chid;//キャラクターID
		/// <summary>
		/// Must hold the same value as chid, written as text, because download checks compare this
		/// string and not the number.
		/// </summary>
		public string strChid;//キャラクターIDを文字列化したもの。ダウンロード時のチェックで使われる。
		public int sid;//戦隊ID(元キャラ戦隊)
		public string name;//キャラクター名
		public int sex;//性別(1:男性, 2:女性, 3:男性(ゲスト), 4:女性(ゲスト), 5:その他(ゲスト))
		public int color;//キャラクター色
		public int position;//代表カードの位置(1:右利き, 2:左利き)
		public int scMemberFlag;//戦隊メンバーフラグ
		public string model;//モデル名(元)
		public int listOrder;//表示順
		public string person;//演者/声優

		public int havingWFlag;//石板の有無(0:なし, 1:あり)
		public string havingWModel1;//石板のモデル名1(有の場合)
		public string havingWModel2;//石板のモデル名2(有の場合)

		public int sHavingWFlag;//メインカタチ用石板の有無(0:なし, 1:あり)。
		public string sHavingWModel1;//メインカタチ用石板のモデル名1(有の場合)
		public string sHavingWModel2;//メインカタチ用石板のモデル名2(有の場合)

		// sex の値
		public static class CharacterSex
		{
			/// <summary>
			/// Only the male value has a name; compare sex against this constant rather than a bare
			/// 1.
			/// </summary>
			public const int Male = 1;
		}
	}
}
