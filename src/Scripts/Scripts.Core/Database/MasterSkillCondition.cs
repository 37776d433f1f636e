/*
 * Serializable row linking a skill condition ID to a condition type and one arguments string.
 */
namespace Sentai
{
    /// <summary>スキル発動条件マスター</summary>
    [System.Serializable]
    public class MSkillCondition
    {
        public int skillCondId; //!< スキル発動条件ID
        public int condId; //!< スキル発動条件種別ID
        public string condArgs; //!< 条件引数「※現行スキル本体の作りだとargsはカンマ区切りの文字列型でしか格納出来ないため現行に合わせる」
    }
}
