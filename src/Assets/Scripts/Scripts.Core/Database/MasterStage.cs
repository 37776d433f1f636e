namespace Sentai
{
    /// <summary>
    /// ステージマスターデータ
    /// </summary>
    [System.Serializable]
    public class MStage
    {
        public int stageId;                 /// ステージID
        public int chapterId;               /// 章ID
        public string name;                 /// 名前
        public string description;          /// 説明
        /// <summary>
        /// Condition strings split on '#' into conditions, and each condition splits on ';' into
        /// key, value and operator. For example "k1;3;&gt;=#k2;1;==" holds two conditions.
        /// </summary>
        public string openCondition;        /// 開放条件「条件1#条件2#...」(条件キー;条件値;比較演算子)
        public string visibleCondition;     /// 表示条件「条件1#条件2#...」(条件キー;条件値;比較演算子)
        public string endCondition;         /// クエスト終了条件「条件1#条件2#...」(条件キー;条件値;比較演算子). Vitaのみ参照.
        public int rank;                    /// (主に)Vitaの星表示用のランク。
        public int level;                   /// (主にVitaで)プレ入力する必要がある相手の人のレベル
        public int stgType;                 /// ステージ種別(1:クエスト, 2:挑戦クエスト, 3:レジェンディアクエスト, 4:ユニーククエスト, 5:VSサーメイド戦)
        public int mode;                    /// クエスト攻略モード(1:一般戦, 2:VSレジェンディア戦, 3:VSチャレンジ戦, 4:VSユニーク戦「敵単体のみ」, 5:VS隊長戦「敵単体のみ」)
        public int deckId;                  /// キャストデッキID(VS戦の為のユーザから見て場違いな可能性のあるデータ。)
        public int energy;                  /// 消費エナジー
        public int exp;                     /// 基礎経験値
        /// <summary>
        /// The Info columns are display text with &lt;br&gt; as the separator, not structured data
        /// meant for parsing.
        /// </summary>
        public string dropInfo;             /// ドロップ品を<br>区切りで表示用に文字列情報化したもの
        public string firstBonusInfo;       /// 初回クリアボーナス内容を<br>区切りで表示用に文字列情報化したもの
        public string clearBonusInfo;       /// クリアボーナス内容を<br>区切りで表示用に文字列情報化したもの
        public string consumeInfo;          /// 挑戦時消費アイテムを<br>区切りで表示用に文字列情報化したもの
        public string bossInfo;             /// ボス情報
        public string extraInfo;            /// 演出エフェクト用の付加情報
        public int nextStageId;             /// 次ステージID(未使用情報。将来用)
        public string transitionInfo;       /// ステージ遷移用の情報(未使用情報。将来用)
        public string productionFile;       /// 演出用モデルファイル名
    }
}
