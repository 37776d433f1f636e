namespace Sentai
{
    /// <summary>スキルの情報をもつデータ</summary>
    [System.Serializable]
    public class MSkill {
        public int skillId;//!< スキルID
        public string name;//!< スキル名
        public int type;//!<スキル種別(フィールドスキル = 1, 身勝手スキル = 2, ボーナススキル = 3, 限界突破スキル = 4, チェインスキル = 5, パッシブスキル = 6)
        public int cost;//!< 消費コスト
        public string description;//!< 説明
        public int ct;//!< ct
        /// <summary>
        /// These string ID lists point into MSsUseCondition, MSkillCondition, MSkillEffect,
        /// MSkillEffect and MSkillLevel in that order of columns.
        /// </summary>
        public string ssUseCondIds;//!< 身勝手スキル発動条件IDリスト
        public string skillCondIds;//!< スキル発動条件IDリスト
        public string skillEffectIds;//!< スキル効果IDリスト
        public string addEffectIds;//!< 追加効果IDリスト
        public int target;//!< 発動対象(1:自身, 2:敵単体, 3;敵全体, 4:味方単体, 5:味方全体, 6:全体)
        public string skillLevelIds;//!< スキルレベル対応効果IDリスト
        public int limitLevel;//!< 限界突破スキル解放可能レベル
    }
}
