/*
 * Fills a fixed set of icon slots with the equipped legendias in order and hides any slots left
 * over; legendias past the last slot are not shown. Each slot's active mark lights only when that
 * legendia's release conditions are met.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// バトル中の装備レジェンディア一覧。解放条件を満たしたものだけ点灯する
	/// </summary>
	public class LegendiaIconListUi : CustomMonoBehaviour
	{
		[SerializeField]
		private LegendiaIcon[] icons = new LegendiaIcon[0];
		[SerializeField]
		private GameObject[] activeMarks = new GameObject[0];

		public void Init()
		{
			List<Legendia> legendias = LegendiaManager.GetLegendia();
			for (int i = 0; i < icons.Length; i++)
			{
				bool has = i < legendias.Count;
				icons[i].gameObject.SetActive(has);
				if (has)
				{
					icons[i].Initialize(legendias[i].uLegendia.mLegendia);
					icons[i].DispName(false);
				}
				// activeMarks may be shorter than icons, in which case slots without a mark are
				// skipped.
				if (i < activeMarks.Length)
				{
					activeMarks[i].SetActive(has && legendias[i].CheckReleaseConditions());
				}
			}
		}
	}
}
