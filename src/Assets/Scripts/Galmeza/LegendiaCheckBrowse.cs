/*
 * Rebuilds the legendia list for the check screen by cloning a hidden template once for each owned
 * legendia that passes the current tab filter. It shows a no-items message when none pass.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sentai
{
	public class LegendiaCheckBrowse : CustomMonoBehaviour
	{
		[SerializeField]
		private GameObject legendiaIconObject;

		[SerializeField]
		private GameObject nonePossessionText;

		private List<LegendiaIcon> addLegendiaList = new List<LegendiaIcon>();

		public System.Action<UserLgdDto> OnClicLegendiaIconEvent;

		public void Load()
		{
			legendiaIconObject.SetActive(false);
			//一覧アイテムの削除
			int count = addLegendiaList.Count;
			for(int i=0; i<count; i++){
				Destroy(addLegendiaList[i].gameObject);
			}
			addLegendiaList.Clear();


			//一覧アイテム生成
			var list = DeckManager.GetAllUserLegendia();
			count = list.Count;
			for(int i=0; i<count; i++){
				if (list[i] == null) {
					continue;
				}
				if (list[i].mLegendia == null) {
					continue;
				}
				// Type 0 shows in every tab, and other types only where they equal
				// LegendiaCheckSceneType; e.g. with type 2 selected, entries of type 0 and 2
				// appear and type 1 is skipped.
				if(list[i].mLegendia.lgdType != 0 && SceneChangeManager.LegendiaCheckSceneType != list[i].mLegendia.lgdType){
					continue;
				}
				var obj = Instantiate(legendiaIconObject);
				obj.transform.SetParent(legendiaIconObject.transform.parent, false);
				obj.SetActive(true);

				LegendiaIcon icon = obj.GetComponent<LegendiaIcon>();
				icon.Initialize(list[i], OnClicLegendiaIconEvent);
				addLegendiaList.Add(icon);
			}

			if (nonePossessionText != null) {
				var active = (addLegendiaList.Count==0);
				nonePossessionText.SetActive(active);
			}
		}
	}
}
