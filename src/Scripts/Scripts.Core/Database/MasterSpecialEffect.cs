namespace Sentai
{
  /// <summary>
  /// スペシャル効果の外部マスターデータ定義
  /// </summary>
  [System.Serializable]
  public class MSpecialEffect {
    public int spEffectId;           /// スペシャルFieldスキルID
    public int chapterId;            /// 章ID
    public int spFlag;               /// 特別条件フラグ 0：ステージクリア後有効、1：ステージ解放時点で有効
    public int spId;                 /// 特別条件ます値。章#前提ステージの最終#を参照する。「？」の場合は解放時に消費
    public int effectId;             /// スキル効果種別ID
    public string effectArg1;        /// 効果引数1
    public string effectArg2;        /// 効果引数2
    public string effectArg3;        /// 効果引数3
    /// <summary>
    /// Uses the same 1 to 6 target codes as MSkill.target.
    /// </summary>
    public int target;               /// 発動対象(1:自身, 2:敵単体, 3;敵全体, 4:味方単体, 5:味方全体, 6:全体)
    /// <summary>
    /// targetIds is a string list and must be split before use.
    /// </summary>
    public string targetIds;         /// 対象リスト
  }
}
