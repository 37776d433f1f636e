/*
 * Serializable alert message row tied to a hero power value, holding title, body and bonus text
 * for display.
 */
namespace Sentai
{
  /// <summary>
  /// 戦力に関連するアラートメッセージの外部マスターデータ定義
  /// </summary>
  [System.Serializable]
  public class MHeroPowerMsg {
    public int hpMsgId;              /// 【主キー】戦力メッセージID
    public int heroPower;            /// 遷移先戦力値
    public string title;             /// メッセージ表示時のタイトルを文字列化したもの
    public string message;           /// メッセージ表示時の本文を文字列化したもの。%sは%d2強に置き換える
    public string bonusInfo;         /// ボーナス内容を<br>区切りで表示用に文字列情報化したもの
  }
}
