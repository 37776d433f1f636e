/*
 * Plays the deal animation for one hand index, ties its speed to battle time scale each frame,
 * then fires a one-shot finish callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Sentai
{
    /// <summary>
    /// 山札から手札へカードを配るアニメーション
    /// </summary>
    public class DrawCardAnimator : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        /// <summary>
        /// 配るカードを乗せる場所
        /// </summary>
        [SerializeField]
        private Transform animationObjectRoot;

        public Transform AnimationObjectRoot { get { return animationObjectRoot; } }

        /// <summary>
        /// 配り終えた時
        /// </summary>
        public Action onFinishedAnimation;

        public readonly string DrawStateName = "DrawCard";
        public readonly string IndexParamName = "index";

        public void PlayDrawCardAnimation(int index)
        {
            gameObject.SetActive(true);
            // Set before the state is played, so the animator has the slot index when the state
            // starts.
            animator.SetInteger(IndexParamName, index);
            StartCoroutine(DrawCardAnimation());
        }

        private IEnumerator DrawCardAnimation()
        {
            animator.Play(DrawStateName, -1, 0f);
            yield return null;
            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                // The speed is applied again each frame, so slowing or pausing battle time also
                // affects the deal.
                animator.speed = BattleTimeControl.WorldTotalTimeScale;
                yield return null;
            }
            Action callback = onFinishedAnimation;
            // Cleared before invoking, so each callback runs once and may register a new one for
            // the next draw.
            onFinishedAnimation = null;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
