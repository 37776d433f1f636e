/*
 * Runs the battle's pinch mode. SetActive(true) shows a title banner, plays the siren start state
 * and locks card dealing. Once the banner closes, a one-second timer takes 1% of the deck's
 * maximum HP on each tick until SetActive(false) stops it. The banner path runs from
 * SetActiveTitle(true) through its scale tween's finish callback to TitleCoroutine, which hides
 * the banner and calls StartCount. Update runs the damage timer and also pauses every tween and
 * the Animator during a battle pause or an open card detail.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai
{
    public class PinchModeUi : CustomMonoBehaviour
    {
		[SerializeField]
		private Image titleBg = null;

		[SerializeField]
		private Text titleText = null;

		[SerializeField]
		private Image siren = null;

		[SerializeField]
		private Image sirenLight = null;

		[SerializeField]
		private Image arrow = null;

		[SerializeField]
		private Image handIcon = null;

		[SerializeField]
		private Animator pinchModeAnimator = null;

		/// <summary>
		/// Anchored start positions are taken once in Awake, so SetActiveArrow always slides from
		/// the same point even after earlier tweens have moved the images.
		/// </summary>
		private Vector2 arrowPos;

		private Vector2 handIconPos;

		private float time;

		private bool isCount;

        private bool isPinchMode = false;
		public bool IsPinchMode { get { return isPinchMode; } }

        public readonly string PinchModeStartStateName = "PinchModeStart";
        public readonly string PinchModeEndStateName = "PinchModeEnd";

		void Awake()
		{
			titleBg.rectTransform.localScale = new Vector3(1f, 0f, 1f);
			titleBg.gameObject.SetActive(true);
			arrowPos = arrow.rectTransform.anchoredPosition;
			handIconPos = handIcon.rectTransform.anchoredPosition;
		}

		void Update()
		{
			// ポーズ中アニメーション停止
			if (BattleTimeControl.pauseTimeScale == 0 || HandsUi.HandleDetailCard) {
				SetAnimation(false);
			} else if (isPinchMode) {
				SetAnimation(true);
			}

			// true の場合は画面を止めてタッチ(スキル発動)の入力を取らない
			if (BattleTimeControl.GameTotalTimeScale == 0) {
				return;
			}
			if (SequenceManager.GetCurrentSequenceType() != SequenceManager.SequenceType.BATTLE) {
				return;
			}
			// The countdown holds while HandsUi has the "drag" key set. SetActiveTitle(true) also
			// sets that key while the banner is shown.
			if (!HandsUi.IsDealingCardKey("drag") && isCount) {
				time -= Time.deltaTime;
			}

            // While a combo event or a super-skill action runs, time stays at or below zero and
            // this branch is retried every frame, so the damage lands on the first frame after
            // that event ends.
            if (time <= 0 && isCount && isPinchMode)
            {
                BattleSentaiComboEvent battleSentaiComboEvent = BattleManager.GetCurrentBattleEvent<BattleSentaiComboEvent>();
                BattleActionEvent battleActionEvent = BattleManager.GetCurrentBattleEvent<BattleActionEvent>();
                if (battleSentaiComboEvent != null || battleActionEvent != null && battleActionEvent.IsSuperSkill())
                {
                    // 合体、変身、記章使用中はダメージを受けない
                }
                else
                {
                    // The cast to int truncates: a deck max HP of 2500 gives 25 per tick, 150
                    // gives 1, and anything under 100 gives 0.
                    int damage = (int)(BattleManager.DeckMaxHp * 0.01f);
                    BattleManager.SetDamageDeckHp(damage);
                    StartCount(1.0f);
                }
			}
		}

		private void StartCount(float time)
		{
			this.time = time;
			isCount = true;
			// Calling Update here runs the frame logic at once. When called from the damage branch
			// it subtracts another Time.deltaTime, so a 1.0 reset with a 0.016 frame leaves the
			// next tick 0.984 seconds away.
			Update();
		}

		public void SetActive(bool active, string text = "")
		{
			// A repeat activation while already in pinch mode is ignored, so the title and
			// animation are not restarted. Deactivation always goes through.
			if (active && isPinchMode) {
				return;
			}
			titleText.text = text;
			SetActiveTitle(active);
			isPinchMode = active;
			if (active) {
				BattleManager.UIControl.sentaiChangeUi.ChangeAnimation(false);
				PlayPinchModeStartAnimation();
			} else {
				isCount = false;
			}
		}

        public void PlayPinchModeStartAnimation()
        {
            siren.gameObject.SetActive(true);
            pinchModeAnimator.Play(
                PinchModeStartStateName,
                -1, 
                0.0f
            );
        }

        public void PlayPinchModeEndAnimation()
        {
            SetActiveSirenLight(false);
            SetActiveArrow(false);
            pinchModeAnimator.Play(
                PinchModeEndStateName, 
                -1, 
                0.0f
            );
        }

        public void OnFinishedPinchModeStartAnimation()
        {
            SetActiveSirenLight(true);
        }

        public void OnFinishedPinchModeEndAnimation()
        {
            siren.gameObject.SetActive(false);
            SetActive(false);
        }

        public void SetActiveSirenLight(bool active)
        {
            sirenLight.gameObject.SetActive(active);
            var sirenLightTween = sirenLight.GetComponent<uTweenScale>();
            if (active)
            {
                // The listener removes every listener on the tween once the tween finishes, so
                // listeners from repeated activations do not pile up.
                sirenLightTween.onFinished.AddListener(() =>
                {
                    sirenLightTween.onFinished.RemoveAllListeners();
                });
                sirenLightTween.enabled = true;
                sirenLightTween.Play(PlayDirection.Forward);
                AtomSoundManager.PlayLoopSe(SeCue.battle_danger);
            }
            else
            {
                AtomSoundManager.StopLoopSe(SeCue.battle_danger);
            }
        }

		public void SetActiveTitle(bool active)
        {
            if (active)
            {
                // Dealing is disabled under the "pinchMode" key and the "drag" key is set while
                // the banner is shown. The false branch releases both keys.
                HandsUi.EnableDealCard(false, "pinchMode");
				HandsUi.SetDealingCard(true, "drag");
                var titleBgTween = titleBg.GetComponent<uTweenScale>();
                titleBg.gameObject.SetActive(true);
                titleBgTween.onFinished.AddListener(() =>
                {
                    titleText.gameObject.SetActive(true);
                    // The coroutine starts only after the scale tween finishes, so the 1.5-second
                    // display begins once the banner is fully open.
                    StartCoroutine(TitleCoroutine());
                    titleBgTween.onFinished.RemoveAllListeners();
                });
                titleBgTween.enabled = true;
                titleBgTween.RePlay(PlayDirection.Forward);
			} else {
				titleBg.gameObject.SetActive(false);
				HandsUi.SetDealingCard(false, "drag");
				HandsUi.EnableDealCard(true, "pinchMode");
				titleText.gameObject.SetActive(false);
				BattleManager.UIControl.SetEnableSentaiChangeButton(true);
			}
		}

		public void SetActiveArrow(bool active, bool isTutorialFlag = false)
		{
			// チュートリアル中はタッチポイント表示しない
			if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1 && !isTutorialFlag) {
				active = false;
			}
			var arrow = this.arrow.GetComponent<uTweenAnchoredPosition>();
			var handIcon = this.handIcon.GetComponent<uTweenAnchoredPosition>();
			arrow.from = arrowPos;
			Vector2 arrowTo = arrow.from;
			// Targets are rebuilt from the saved start points on each call: the arrow slides 700
			// units left and the hand 780.
			arrowTo.x -= 700;
			arrow.to = arrowTo;
			this.arrow.gameObject.SetActive(active);

			handIcon.from = handIconPos;
			Vector2 handTo = handIcon.from;
			handTo.x -= 780;
			handIcon.to = handTo;
			this.handIcon.gameObject.SetActive(active);
			if (active) {
				arrow.enabled = true;
				arrow.Play(PlayDirection.Forward);
				handIcon.enabled = true;
				handIcon.Play(PlayDirection.Forward);
			} else {
				arrow.Stop();
				handIcon.Stop();
				arrow.SetCurrentValueToStart();
				handIcon.SetCurrentValueToStart();
			}
		}

		private void SetAnimation(bool enable)
		{
            var sirenLight = this.sirenLight.GetComponent<uTweenScale>();
			var arrow = this.arrow.GetComponent<uTweenAnchoredPosition>();
			var hand = this.handIcon.GetComponent<uTweenAnchoredPosition>();
			var titleBg = this.titleBg.GetComponent<uTweenScale>();
			if (enable) {
				sirenLight.Resume();
				arrow.Resume();
				hand.Resume();
				titleBg.Resume();

                this.pinchModeAnimator.speed = 1.0f;
			} else {
				sirenLight.Pause();
				arrow.Pause();
				hand.Pause();
				titleBg.Pause();

                this.pinchModeAnimator.speed = 0.0f;
			}
		}

		private IEnumerator TitleCoroutine()
		{
			yield return new WaitForSeconds(1.5f);
			// After the 1.5 seconds, the banner waits out any pause before it closes and starts
			// the first one-second countdown.
			while (BattleTimeControl.pauseTimeScale == 0f)
            {
				yield return 0;
			}
			SetActiveTitle(false);
			StartCount(1f);
		}
	}
}
