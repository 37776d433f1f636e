namespace Sentai
{
    /// <summary>レジェンディアマスター</summary>
    [System.Serializable]
    public class MLegendia
    {
        public int lgdId; //!< レジェンディアID
        public string name; //!< 名前
        public int sid; //!< 戦隊ID
        public int rarity; //!< レアリティ
        public string description; //!< 説明
        public string rDescription; //!< 解放条件説明
        public string eDescription; //!< 効果説明
        public string eDescription1; //!< 効果説明(上書き前)
        public string eDescription2; //!< 効果説明(上書き後)
        public int lgdType; //!< タイプ(1:対戦勝利可能, 2:ステージ別)
        public int hvStgType; //!< 敵対戦ボーナス効果発動ステージ種別
        /// <summary>
        /// These list columns are strings, not arrays. Each holds IDs from the matching master
        /// (MLegendiaHvEffect, MLegendiaTarget, MLegendiaCondition, MLegendiaEffect), so it must be
        /// split before any lookup.
        /// </summary>
        public string lgdHvEffectIds; //!< レジェンディアハイパー覚醒効果IDリスト
        public string lgdHvTargetIds; //!< レジェンディアハイパー覚醒効果対象IDリスト
        public string lgdReleaseIds; //!< 解放条件IDリスト
        public string lgdCondIds; //!< 発動条件IDリスト
        public string lgdTargetIds; //!< 発動条件対象IDリスト
        public string lgdEffectIds; //!< 効果IDリスト
        public int actFlag; //!< アクティベートフラグ
    }
}
