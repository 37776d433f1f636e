/*
 * Shows a picker of legendia icons built from a list and reports the one tapped through
 * OnClickSelectLegendiaEvent. Open always calls Close first, which destroys every entry and hides
 * the dialog, then builds one entry per legendia and shows the dialog again. Load hides the prefab
 * as well as the dialog, so each copy starts hidden and is shown only after it has been parented.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Sentai
{
    public class SelectDiaDialog : CustomMonoBehaviour
    {
        #region フィールド
        [SerializeField]
        GameObject selectPrefab;
        [SerializeField]
        GameObject selectContentArea;
		/// <summary>
		/// Entries created by Open; Close destroys them and clears the list.
		/// </summary>
		List<GameObject> selectDiaList = new List<GameObject>();
		#endregion

		#region プロパティ
		///ダイを制渡りで選んだ時にリストを持ってきておく
		public List<GameObject> SelectDiaList
		{
			// Returns the live list, so callers see the entries change as the dialog opens and
			// closes.
			get { return selectDiaList; }
		}
		#endregion
		#region イベント
		public System.Action OnClickSeekButtonEvent;
		public System.Action<UserLgdDto> OnClickSelectLegendiaEvent;
		#endregion

		#region メソッド
		//! 初期化
		public void Load()
        {
            selectPrefab.SetActive(false);
            gameObject.SetActive(false);
		}
        
        /// <summary>
        /// リスト渡して開く処理
        /// </summary>
        public void Open(List<UserLgdDto> list)
        {
            Close();
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                GameObject select = UnityEngine.Object.Instantiate(selectPrefab);
                select.transform.SetParent(selectContentArea.transform, false);
                select.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                select.gameObject.SetActive(true);
                selectDiaList.Add(select);
                // The true argument lets the search find an icon on an inactive child as well.
                LegendiaIcon icon = select.GetComponentInChildren<LegendiaIcon>(true);
                icon.Initialize(list[i], OnClickSelectLegendia);
                icon.DispName(false);
            }
            gameObject.SetActive(true);
        }

		/// <summary>
		/// With no entries, this only hides the dialog.
		/// </summary>
		public void Close()
		{
			int count = selectDiaList.Count;
			for (int i = 0; i < count; i++)
			{
				Destroy(selectDiaList[i].gameObject);
			}
			selectDiaList.Clear();
			gameObject.SetActive(false);
		}

		#region イベント処理
		///選択中の包容渡し
		public void OnClickSelectLegendia(UserLgdDto lefendia)
		{
            if (OnClickSelectLegendiaEvent != null)
            {
                OnClickSelectLegendiaEvent(lefendia);
            }
        }

		/// <summary>
		/// Tapping outside and pressing the close button both go through Close.
		/// </summary>
		public void OnOutRangeTap()
		{
			Close();
		}
		public void OnClickClose()
		{
			Close();
		}
		public void OnClickSeek()
        {
            if (OnClickSeekButtonEvent != null)
            {
                OnClickSeekButtonEvent();
            }
        }
		#endregion
		#endregion
	}
}
