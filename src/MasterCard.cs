namespace Sentai
{
	[System.Serializable]
	public class MCard {
		/// <summary>
		/// cid is long; strCid must hold the same value as text.
		/// </summary>
		public long cid;//カードID
		public string strCid; //カードIDを文字列化したもの。ダウンロード確認のために使用される.
		public long chid;//キャラクターID
		public int cardNo;//カード番号
		public int productId;//商品ID(同一カードの1～3のカードのIDが同一の場合あり)
		public string name;//名前
		public int sChangeFlag;//S換装有無(0:なし, 1:あり)
		public int rarity;//レアリティ
		public int cost;//カードを空に出すかかるステージ内コスト
		public int costMin;//カードを空に出すかかるステージ内コスト(minimum)
		public int limitLevel;//限界突破スキル解放可能レベル
		public int lvTable;//レベルアップコストテーブル
		public int exp;//オパール融合基礎経験値
		public int awkTable;//覚醒に必要なカード枚数テーブル
		public int hpMax;//HP(Max値)
		public int hpMin;//HP(Min値)
		public int atkMax;//ATK(Max値)
		public int atkMin;//ATK(Min値)
		public int defMax;//DEF(Max値)
		public int defMin;//DEF(Min値)
		public int spdMax;//SPD(Max値)
		public int spdMin;//SPD(Min値)
		/// <summary>
		/// Ascending and '/'-separated, for example "1/3/4"; split the string before use.
		/// </summary>
		public string classIds;//クラスIDを植神種別(USEALL(0)除く)の昇順で"/"区切りで表現したもの.
		public int bsid1;//ステータス1の通常植神に対するボーナススキルID(適用植神種別は直前のステータス1の種類に応じて決まる)
		public int bswmId1;//bsid1の使用時のモーションID
		public int bswAttribute1;//bsid1の使用時属性
		public int bsid2;//ステータス2の通常植神に対するボーナススキルID(適用植神種別は直前のステータス2の種類に応じて決まる)
		public int bswmId2;//bsid2の使用時のモーションID
		public int bswAttribute2;//bsid2の使用時属性
		public int bsid3;//ステータス3の通常植神に対するボーナススキルID(適用植神種別は直前のステータス3の種類に応じて決まる)
		public int bswmId3;//bsid3の使用時のモーションID
		public int bswAttribute3;//bsid3の使用時属性
		/// <summary>
		/// bsid4 takes its target type from status 1, not from a fourth status.
		/// </summary>
		public int bsid4;//拡張ステータスの通常植神に対するボーナススキルID(適用植神種別は直前のステータス1の種類に応じて決まる)
		public int bswmId4;//bsid4の使用時のモーションID
		public int bswAttribute4;//bsid4の使用時属性
		public int ssid1;//身勝手スキルID
		public int sswmId1;//ssid1の使用時のモーションID
		public int sswAttribute1;//ssid1の使用時の属性
		public int ssid2;//限界突破時に変更となる身勝手スキルID
		public int sswmId2;//ssid2の使用時のモーションID
		public int sswAttribute2;//ssid2の使用時の属性
		public int psvId;//パッシブスキルID
		public string movieFile; // 紹介動画ファイル
    }
}
