/*
 * Shows the remaining battle time as MM:SS. Init takes the limit from BattleStageManager and hides
 * the whole timer when the stage has no time limit. Callers then push new values through
 * UpdateTime.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 制限時間の表示
	/// </summary>
	public class BattleTimerUi : CustomMonoBehaviour
	{
		[SerializeField]
		private GameObject timerRoot;

		[SerializeField]
		private Text timeText;

		/// <summary>残りがこの秒数を切ったら警告色</summary>
		private const float WARNING_TIME = 10f;

		public float remainTime { get; private set; }

		public void Init()
		{
			remainTime = BattleStageManager.GetTimeLimit();
			SetEnableTimerUi(BattleStageManager.IsTimeLimit());
			UpdateTime(remainTime);
		}

		public void SetEnableTimerUi(bool enable)
		{
			timerRoot.SetActive(enable);
		}

		public void UpdateTime(float time)
		{
			remainTime = Mathf.Max(0f, time);
			// Rounding up keeps a fraction on the next whole second: 65.2 becomes 66 and shows as
			// 01:06. Only exactly 0 shows 00:00, and negative input is clamped to 0 first.
			int seconds = Mathf.CeilToInt(remainTime);
			timeText.text = string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
			timeText.color = (remainTime <= WARNING_TIME) ? Color.red : Color.white;
		}
	}
}
