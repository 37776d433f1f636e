/*
 * Builds one clickable icon per legendia the user owns by cloning a hidden template under the
 * template's parent. It can later refresh the existing icons in place.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Sentai
{
	public class LegendiaBrowseIconManager : CustomMonoBehaviour
	{
		[SerializeField]
		private GameObject legendiaIconObject;

		List<UserLgdDto> LegendiaList;
		private List<LegendiaIcon> legendiaIconList = new List<LegendiaIcon>();


		public System.Action<UserLgdDto> OnClickLegendiaIconEvent;

		public void Load()
		{
			LegendiaList = DeckManager.GetAllUserLegendia();

			legendiaIconObject.SetActive(false);

			//一覧キャラクターの削除
			int count = legendiaIconList.Count;
			for(int i=0; i<count; i++){
				Destroy(legendiaIconList[i].gameObject);
			}
			legendiaIconList.Clear();

			//一覧キャラクター生成
			count = LegendiaList.Count;
			for(int i=0; i<count; i++){
				GameObject obj = legendiaIconObject;
				GameObject newObj = GameObject.Instantiate(obj);
				newObj.transform.SetParent(obj.transform.parent, false);
				newObj.SetActive(true);
				LegendiaIcon eventIcon = newObj.GetComponentInChildren<LegendiaIcon>();
				// The delegate's current value is passed, so handlers added to
				// OnClickLegendiaIconEvent after Load never reach these icons.
				eventIcon.Initialize(LegendiaList[i], OnClickLegendiaIconEvent);
				legendiaIconList.Add(eventIcon);
			}
		}

		public void Initialize()
		{
			List<UserLgdDto> updateLegendia = DeckManager.GetAllUserLegendia();

			for (int i = 0; i < legendiaIconList.Count; i++) {
				// Icons are paired with a freshly fetched list by position rather than rebuilt.
				legendiaIconList [i].Initialize (updateLegendia [i], OnClickLegendiaIconEvent);
			}

		}
	}
}
