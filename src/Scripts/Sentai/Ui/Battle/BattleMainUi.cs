/*
 * Drives the battle screen's animator. It restarts the sentai change state from the beginning. It
 * switches the combo logo scroll by setting the property, the logo object and the animator bool
 * together, so the three stay in step.
 */
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// バトル画面のメインUI（戦隊チェンジ演出と戦隊コンボ時のロゴ）
	/// </summary>
	public class BattleMainUi : CustomMonoBehaviour
	{
		[SerializeField]
		private Animator animator;

		[SerializeField]
		private GameObject sentaiComboLogoScroll;

		public readonly string SentaiChangeStateName = "SentaiChange";
		public readonly string LogoScrollParamName = "isLogoScroll";

		public bool isSentaiComboLogoScroll { get; private set; }

		public void PlaySentaiChangeAnimation()
		{
			animator.Play(SentaiChangeStateName, -1, 0f);
		}

		public void SetSentaiComboLogoScrollMode(bool active)
		{
			isSentaiComboLogoScroll = active;
			sentaiComboLogoScroll.SetActive(active);
			animator.SetBool(LogoScrollParamName, active);
		}
	}
}
