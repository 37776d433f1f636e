namespace Sentai
{
    /// <summary>
    /// キャストデッキマスターデータ
    /// </summary>
    [System.Serializable]
    public class MDeck {
        public int deckId;//キャストデッキID
        public string name;//名称
        public int limitLevel;//限界突破スキル解放可能レベル
        /// <summary>
        /// fixSids, fixLgdIds, initCids and initLgdIds are strings holding ID lists and need
        /// splitting before use.
        /// </summary>
        public string fixSids;//戦隊固定リスト
        public string fixLgdIds;//レジェンディア内包固定リスト
        public long initStartCid;//デッキに必ずセットされている植神のカードID
        public string initCids;//デッキ初回セット植神が含まれているか確認する用に使用する。
        public string initLgdIds;//初回選択デッキ作成時、出動枠にレジェンディアを含めていた場合
    }
}
