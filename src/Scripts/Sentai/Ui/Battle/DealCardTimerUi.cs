/*
 * Shows the countdown until cards can be dealt as a fill gauge and whole-second text. In the wait
 * state the gauge fill is inverted.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// カードを配れるまでの時間の表示
	/// </summary>
	public class DealCardTimerUi : CustomMonoBehaviour
	{
		[SerializeField]
		private Image gauge;

		[SerializeField]
		private Text timeText;

		[SerializeField]
		private GameObject waitObject;

		public bool isDealCardWait { get; private set; }

		public void SetDealCardWait(bool isWait)
		{
			gameObject.SetActive(true);
			isDealCardWait = isWait;
			waitObject.SetActive(isWait);
		}

		public void UpdateTime(float time, float maxTime)
		{
			// A maxTime of zero or less gives rate 0 instead of dividing. For example, time 3 with
			// max 12 gives 0.25, which shows as a fill of 0.75 while waiting.
			float rate = (maxTime <= 0f) ? 0f : Mathf.Clamp01(time / maxTime);
			gauge.fillAmount = isDealCardWait ? 1f - rate : rate;
			// Rounded up, so 2.1 seconds shows 3.
			timeText.text = Mathf.CeilToInt(Mathf.Max(0f, time)).ToString();
		}

		public void Close()
		{
			isDealCardWait = false;
			gameObject.SetActive(false);
		}
	}
}
