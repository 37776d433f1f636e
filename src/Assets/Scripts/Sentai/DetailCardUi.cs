/*
 * Drives the enlarged card shown while a hand card is held. It shows the card's name and action
 * cost and toggles the sentai-change hints. It ends with either an animator-driven sentai-change
 * clip or a short slide to a target position, and both hide the object when they finish. Show,
 * hide and each animation stop running coroutines first, so only one animation runs at a time and
 * hiding cancels a slide in progress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    /// <summary>
    /// 手札を長押しした時に大きく出すカード
    /// </summary>
    public class DetailCardUi : MonoBehaviour
    {
        [SerializeField]
        private RectTransform rectTrans;

        [SerializeField]
        private Text cardName;

        [SerializeField]
        private Text costText;

        [SerializeField]
        private GameObject navigationSentaiChange;

        [SerializeField]
        private GameObject navigationSentaiChangeArrow;

        [SerializeField]
        private Animator animator;

        public readonly string SentaiChangeStateName = "SentaiChange";

        private const float SLIDE_TIME = 0.15f;

        public RectTransform RectTrans { get { return rectTrans; } }
        public Transform Trans { get { return rectTrans; } }

        public BattleCard card { get; private set; }

        public void SetCardData(BattleCard card)
        {
            this.card = card;
            cardName.text = card.card.mCard.name;
            UpdateCost();
        }

        public void UpdateCost()
        {
            if (card == null)
            {
                return;
            }
            // The cost follows the action type BattleManager reports for this card; a negative
            // cost hides the number.
            BattleCard.Cost cost = card.GetUseActionCost(BattleManager.GetUpActionType(card));
            costText.text = (0 <= cost.cost) ? cost.cost.ToString() : string.Empty;
            // White when usable, e.g. cost 3 with 5 available; gray when the cost exceeds the
            // current pool or is negative.
            costText.color = (0 <= cost.cost && cost.cost <= BattleCardManager.Cost) ? Color.white : Color.gray;
        }

        public void ShowDetailCard()
        {
            StopAllCoroutines();
            gameObject.SetActive(true);
        }

        public void HideDetailCard()
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
        }

        public void ShowNavigationSentaiChange()
        {
            navigationSentaiChange.SetActive(true);
        }

        public void HideNavigationSentaiChange()
        {
            navigationSentaiChange.SetActive(false);
        }

        public void ShowNavigationSentaiChangeArrow()
        {
            navigationSentaiChangeArrow.SetActive(true);
        }

        public void HideNavigationSentaiChangeArrow()
        {
            navigationSentaiChangeArrow.SetActive(false);
        }

        public void StartSentaiChangeAnimation()
        {
            StopAllCoroutines();
            StartCoroutine(SentaiChangeAnimation());
        }

        private IEnumerator SentaiChangeAnimation()
        {
            animator.Play(SentaiChangeStateName, -1, 0f);
            // Waits one frame so the state info reflects the newly played state before
            // normalizedTime is read.
            yield return null;
            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }
            gameObject.SetActive(false);
        }

        public void StartFlickSlideAnimation(Vector2 dest)
        {
            StopAllCoroutines();
            StartCoroutine(FlickSlideAnimation(dest));
        }

        private IEnumerator FlickSlideAnimation(Vector2 dest)
        {
            Vector2 from = rectTrans.anchoredPosition;
            float time = 0f;
            while (time < SLIDE_TIME)
            {
                // Interpolates linearly over SLIDE_TIME seconds of scaled time, e.g. after 0.075 s
                // the card is halfway.
                rectTrans.anchoredPosition = Vector2.Lerp(from, dest, time / SLIDE_TIME);
                yield return null;
                time += Time.deltaTime;
            }
            // Snaps to dest because the last lerp usually stops short of 1.
            rectTrans.anchoredPosition = dest;
            gameObject.SetActive(false);
        }
    }
}
