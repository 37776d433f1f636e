namespace Sentai
{
    [System.Serializable]
    public class MBilling {
        public int billingId;//ビリングID
	    public string platform;//プラットフォーム
        public string platformProductId;//プロダクトID(プラットフォーム固有のプロダクトID)
        public string country;//国ID
        /// <summary>
        /// An integer count of yen, so fractional prices cannot be stored.
        /// </summary>
        public int price;//価格(単位:1円)
        public string productName;//プロダクト名
        public string productDesc;//プロダクト説明文
        public string productInfo;//内容詳細
        public string adjustToken;//分析用トークン
        public int enableFlag;//有効フラグ(0:無効, 1:有効)
	}
}
