/*
 * Sets up the two-tab header of the legendia check screen from SceneChangeManager state. It shows
 * a one-time tutorial per tab and forwards back and tab clicks as events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Sentai
{
	public class LegendiaCheckUI : CustomMonoBehaviour
	{
		[SerializeField]
		private ScrollRect scrollRect;

		//enableタブ
		[SerializeField]
		private List<GameObject> enableTab;
		
		//disableTab
		[SerializeField]
		private List<GameObject> disableTab;

		public event System.Action OnClickBackEvent;
		public event System.Action<int> OnClickTabEvent;
		private List<string> tabText = new List<string>();

		/// <summary>
		/// Maps tab index to scene type: index 0 is type 2 and index 1 is type 1.
		/// </summary>
		private int[] indexToType = new int[] {2, 1};

		//初期化
		public void Initialize()
		{
			scrollRect.verticalNormalizedPosition = 1;

			//タブのテキストをセットする
			tabText.Clear ();
			// With AddDeckFlag only one label exists, so the second tab gets no label and its
			// disabled button stays hidden.
			if (SceneChangeManager.AddDeckFlag) {
				tabText.Add(TextManager.GetExternalConstText("LegendiaCheckModeBattle", "バトル"));
			} else {
				tabText.Add(TextManager.GetExternalConstText("LegendiaCheckModeBattle", "バトル"));
				tabText.Add(TextManager.GetExternalConstText("LegendiaCheckModeNormal", "通常"));
			}

			//どのタブがEnableになるか
			var index = 0;
			// If no entry matches the stored type, index stays 0; e.g. type 1 selects index 1.
			for (int i = 0; i < indexToType.Length; ++i) {
				if (SceneChangeManager.LegendiaCheckSceneType == indexToType [i]) {
					index = i;
					break;
				}
			}

			for(int i=0; i<enableTab.Count; i++){
				var active = (index==i);
				enableTab[i].SetActive(active);
				if(i<tabText.Count){
					var text = enableTab[i].GetComponentInChildren<Text>(true);
					text.text = tabText[i];
				}
			}

			for(int i=0; i<disableTab.Count; i++){
				var active = (index!=i) && (tabText.Count > i);
				disableTab[i].SetActive(active);

				//黒タブのText設定
				if(i<tabText.Count){
					var text = disableTab[i].GetComponentInChildren<Text>(true);
					text.text = tabText[i];
				}
			}

			switch (index) {
			case 0:
				// The server flag is set as the tutorial starts, so each tutorial is only
				// triggered while its flag is still unset.
				if (!ServerData.Get<bool>("Tutorial_BattleLegendia", false)) {
					ServerData.RequestAddData("Tutorial_BattleLegendia", true, ()=>{});
					TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialBattleLegendia);
				}
				break;
			case 1:
				if (!ServerData.Get<bool>("Tutorial_EquipLegendia", false)) {
					ServerData.RequestAddData("Tutorial_EquipLegendia", true, ()=>{});
					TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialNormalLegendia);
				}
				break;
			}
		}

		//戻る
		public void OnClickBack()
		{
			if(OnClickBackEvent != null){
				OnClickBackEvent();
			}
		}
			
		//タブ切り替え
		public void OnClickTab(int index)
		{
			if(OnClickTabEvent != null){
				// Handlers receive the scene type, not the tab index.
				OnClickTabEvent (indexToType[index]);
			}
		}
	}
}
