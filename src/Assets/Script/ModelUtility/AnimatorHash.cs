/*
 * Member names are meant to match Animator state names exactly, including case, since the hash
 * comes from the name.
 */
namespace Sentai
{
    /// <summary>
    /// Animatorのステート名(名前のハッシュ値はAnimatorUtility.GetHashで取得する)
    /// </summary>
    public enum AnimatorHash
    {
        Idle,
        Idle00,
        Idle01,
        Stand,
        StandUp,
        Run,
        Jump,
        Damage,
        Down,
        Dead,
        Event,
        Nanori,
        SkillApproach,
        SkillAction,
        SentaiComboStart,
        SentaiComboSingle,
    }
}
