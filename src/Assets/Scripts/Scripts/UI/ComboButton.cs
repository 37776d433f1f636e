/*
 * Drives the combo button's look during battle through a CanvasGroup, several overlay images and
 * two Animators. The show, charge, hide and push methods toggle which images are active and set
 * the group alpha. The light coroutines play a light animation a given number of times and then
 * call BattleComboManager.ComboPointFlow. While the single-light coroutine runs, it sets a flag
 * that holds back the full-combo animation until the medal lights are done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	[RequireComponent(typeof(Animator))]
	public class ComboButton : CustomMonoBehaviour
	{
		[SerializeField] CanvasGroup group;

		[SerializeField] Image off;
		[SerializeField] Image maxOn;
		[SerializeField] Image maxOnFlash;
		[SerializeField] Image push;
		[SerializeField] Image buttonRed;
		[SerializeField] Image gaugeFlash;
		[SerializeField] Image pushGo;
		[SerializeField] Image afterFlash;

		[SerializeField] private Animator comboLightAnimator;
		[SerializeField] private Animator comboAnimator;

		public static readonly string ComboButtonFull00StateName = "ComboButtonFull00";
		public static readonly string ComboButtonFull01StateName = "ComboButtonFull01";
		public static readonly string SingleLightStateName = "SingleLight";
		public static readonly string DoubleLightStateName = "DoubleLight";

		private Coroutine checkDisplayCoroutine;

		/// <summary>
		/// True only while the object is active and fully opaque. HideComboButton sets the alpha to
		/// 0, which makes this false even though the object stays active.
		/// </summary>
		public bool IsActive { get { return gameObject.activeSelf && group.alpha == 1f; } }

		private BattleComboManager.State displayState = BattleComboManager.State.ENABLE;

		void Awake()
		{
			off.gameObject.SetActive(true);
			maxOn.gameObject.SetActive(false);
			push.gameObject.SetActive(false);
		}

		/// <summary>
		/// The navigation update runs first. The max indicator and its animation are then turned
		/// off, and the push and after-flash images are shown.
		/// </summary>
		public void PushComboButton()
		{
			HandsUi.UpdateCardNavigation();
			maxOn.gameObject.SetActive(false);
			StopComboButtonAnimation();
			pushGo.gameObject.SetActive(true);
			afterFlash.gameObject.SetActive(true);
		}

		public void HideComboButton()
		{
			AtomSoundManager.StopLoopSe(SeCue.battle_vspmaxwait);
			NotPrepareCombo();
			group.alpha = 0f;
		}

		public void ShowComboButtonDisable()
		{
			pushGo.gameObject.SetActive(false);
			afterFlash.gameObject.SetActive(false);
			group.alpha = 1f;
			StopComboButtonAnimation();
			NotPrepareCombo();
		}

		public void ChargeComboButtonDisable()
		{
			off.gameObject.SetActive(false);
			maxOn.gameObject.SetActive(false);
			buttonRed.gameObject.SetActive(true);
			group.alpha = 1f;
		}

		/// <summary>
		/// Starts a loop sound that HideComboButton stops. The animation coroutine may wait for the
		/// medal lights before showing the flash.
		/// </summary>
		public void ShowComboButtonEnable()
		{
			AtomSoundManager.PlayLoopSe(SeCue.battle_vspmaxwait);
			group.alpha = 1f;
			StartCoroutine(PlayComboButtonAnimation());
			PrepareCombo();
		}

		private void PrepareCombo()
		{
			off.gameObject.SetActive(false);
			maxOn.gameObject.SetActive(true);
			buttonRed.gameObject.SetActive(true);
		}

		private void NotPrepareCombo()
		{
			off.gameObject.SetActive(true);
			maxOn.gameObject.SetActive(false);
			buttonRed.gameObject.SetActive(false);
			afterFlash.gameObject.SetActive(false);
		}

		private bool isPlayComboAnim = false;
		/// <summary>
		/// Returns at once if the animation is already marked as playing. Otherwise it waits frame
		/// by frame until the single-light coroutine clears its flag, then plays ComboButtonFull01
		/// from the start.
		/// </summary>
		public IEnumerator PlayComboButtonAnimation()
		{
			if (isPlayComboAnim)
				yield break;

			while (isPlayGetMedalFlashAnim)
				yield return null;

			maxOnFlash.gameObject.SetActive(true);
			comboAnimator.Play(ComboButtonFull01StateName, -1, 0f);

			isPlayComboAnim = true;
		}

		/// <summary>
		/// Playing the Empty state stops the full animation, and resetting the flag lets
		/// PlayComboButtonAnimation start it again.
		/// </summary>
		public void StopComboButtonAnimation()
		{
			maxOnFlash.gameObject.SetActive(false);
			comboAnimator.Play("Empty", -1, 0f);
			isPlayComboAnim = false;
		}

		private bool isPlayFullComboAnim = false;
		private bool isPlayGaugeAnim = false;
		private bool isPlayGetMedalFlashAnim = false;

		/// <summary>
		/// Plays SingleLight count times, and each pass waits until the state's normalized time
		/// exceeds 1, meaning one full run. Count 3 gives three passes and count 0 gives none, but
		/// ComboPointFlow is called in every case.
		/// </summary>
		public IEnumerator PlayComboButtonSingleLight(int count)
		{
			for(int i = count; i >= 1; i--)
			{
				isPlayGetMedalFlashAnim = true;

				// While the group is hidden the animator is not restarted, so the wait below ends
				// as soon as the current state has passed one full run.
				if (group.alpha > 0f)
					comboLightAnimator.Play(ComboButton.SingleLightStateName, -1, 0f);
				// This frame lets the animator enter the new state before its normalized time is
				// read.
				yield return new WaitForEndOfFrame();
				while (true)
				{
					yield return new WaitForEndOfFrame();
					AnimatorStateInfo stateInfo = comboLightAnimator.GetCurrentAnimatorStateInfo(0);

					if (stateInfo.normalizedTime > 1f)
						break;
				}
			}
			isPlayGetMedalFlashAnim = false;
			BattleComboManager.ComboPointFlow();
		}

		/// <summary>
		/// Same loop as the single light, using the DoubleLight state. It does not set the
		/// medal-flash flag, so it never holds back PlayComboButtonAnimation.
		/// </summary>
		public IEnumerator PlayComboButtonDoubleLight(int count = 1)
		{
			for (int i = count; i >= 1; i--)
			{
				if (group.alpha > 0f)
					comboLightAnimator.Play(ComboButton.DoubleLightStateName, -1, 0f);
				yield return new WaitForEndOfFrame();
				while (true)
				{
					yield return new WaitForEndOfFrame();
					AnimatorStateInfo stateInfo = comboLightAnimator.GetCurrentAnimatorStateInfo(0);

					if (stateInfo.normalizedTime > 1f)
						break;
				}
			}
			BattleComboManager.ComboPointFlow();
		}

		/// <summary>
		/// Starts a uTools alpha tween on the gauge flash image; StopGaugeCharge starts one with
		/// the values reversed.
		/// </summary>
		public void PlayGaugeCharge()
		{
			uTools.uTweenAlpha.Begin(gaugeFlash.gameObject, 0f, 0f, 0f, 1f);
		}

		public void StopGaugeCharge()
		{
			uTools.uTweenAlpha.Begin(gaugeFlash.gameObject, 1f, 0f, 1f, 0f);
		}
	}
}
