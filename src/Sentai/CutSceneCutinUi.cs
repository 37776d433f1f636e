/*
 * Shows at most one cut-in frame for a cutscene, picking the frame by the enum's value, and runs
 * the callback whenever the type is not None.
 */
using System;
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// カットシーンのカットイン枠の切り替え
	/// </summary>
	public class CutSceneCutinUi : CustomMonoBehaviour
	{
		public enum CutinType
		{
			None,
			Normal,
			Wide,
		}

		/// <summary>
		/// CutinTypeの並びの枠(Noneは無し)
		/// </summary>
		[SerializeField]
		private GameObject[] cutinFrames = new GameObject[0];

		public CutinType CurrentType { get; private set; }

		/// <summary>
		/// 枠を切り替え、表示したら中身の差し替えを呼ぶ
		/// </summary>
		public void SetCutinType(CutinType type, Action onChanged = null)
		{
			CurrentType = type;
			for (int i = 0; i < cutinFrames.Length; i++)
			{
				if (cutinFrames[i] != null)
				{
					// Frame i belongs to value i + 1, because None is 0 and has no frame: Wide (2)
					// shows cutinFrames[1].
					cutinFrames[i].SetActive((int)type == i + 1);
				}
			}
			if (type != CutinType.None && onChanged != null)
			{
				onChanged();
			}
		}
	}
}
