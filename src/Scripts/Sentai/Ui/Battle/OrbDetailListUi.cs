/*
 * Lists each equipped legendia as a text item, with its name and description on two lines, then
 * shows the panel. Items from the previous Init are destroyed before new ones are built, and Close
 * only hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 装備中のレジェンディア（オーブ）の一覧
	/// </summary>
	public class OrbDetailListUi : CustomMonoBehaviour
	{
		[SerializeField]
		private Transform listRoot;

		[SerializeField]
		private Text itemPrefab;

		private List<Text> items = new List<Text>();

		public void Init()
		{
			List<Legendia> legendias = LegendiaManager.GetLegendia();
			// Destroying the old items first stops repeated Init calls from stacking duplicate
			// entries.
			for (int i = 0; i < items.Count; i++)
			{
				Destroy(items[i].gameObject);
			}
			items.Clear();
			for (int i = 0; i < legendias.Count; i++)
			{
				MLegendia mLegendia = legendias[i].uLegendia.mLegendia;
				Text item = Instantiate(itemPrefab);
				item.transform.SetParent(listRoot, false);
				item.gameObject.SetActive(true);
				item.text = mLegendia.name + "\n" + mLegendia.eDescription;
				items.Add(item);
			}
			gameObject.SetActive(true);
		}

		public void Close()
		{
			gameObject.SetActive(false);
		}
	}
}
