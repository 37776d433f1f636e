/*
 * Shows the device clock as HH:mm. It checks every frame but rewrites the text only when the
 * minute changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 端末の時刻の表示
	/// </summary>
	public class DeviceConditionUi : CustomMonoBehaviour
	{
		[SerializeField]
		private Text timeText;

		private int minute = -1;

		public void Init()
		{
			// No real minute equals -1, so the next check always writes the text.
			minute = -1;
			UpdateCondition();
		}

		void Update()
		{
			UpdateCondition();
		}

		private void UpdateCondition()
		{
			System.DateTime now = System.DateTime.Now;
			if (now.Minute == minute)
			{
				return;
			}
			minute = now.Minute;
			timeText.text = now.ToString("HH:mm");
		}
	}
}
