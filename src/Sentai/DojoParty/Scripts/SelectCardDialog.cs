/*
 * Shows a picker of cards built from a list of user cards and reports the one tapped. Open and
 * CardsUpdate create one entry from selectPrefab per card, in list order, and Close destroys them
 * all. As a result, an entry's position in cardDataList is also the index of its card in
 * cardDtoList, and GetSelectDto relies on that. A tap goes from the entry's callback to
 * OnClickSelectCardEvent, and the seek button goes to OnClickSeekButtonEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    public class SelectCardDialog : CustomMonoBehaviour
    {
        #region フィールド
        [SerializeField]
        CardData selectPrefab;
        [SerializeField]
        GameObject selectContentArea;
		/// <summary>
		/// Cards the entries were built from, in the same order as cardDataList.
		/// </summary>
		List<UserCardDto> cardDtoList;
		/// <summary>
		/// Entries currently in the content area; emptied only by DeleteCardDataList.
		/// </summary>
		List<CardData> cardDataList = new List<CardData>();
		#endregion

		#region プロパティ

		#endregion
		#region イベント
		public System.Action<CardData> OnClickSelectCardEvent;
        public System.Action OnClickSeekButtonEvent;
        #endregion

        #region メソッド
        //! 初期化
        public void Load()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 開く処理
        /// </summary>
        public void Open(List<UserCardDto> list)
        {
            // Open appends without clearing, so callers close the dialog first or earlier entries
            // remain; DojoPartyManager.CardDialogOpen does this.
            cardDtoList = list;
            for (int i = 0; i < cardDtoList.Count; i++)
            {
                CardData select = UnityEngine.Object.Instantiate(selectPrefab);
                select.transform.SetParent(selectContentArea.transform, false);
                // Entries are shown at 80% of the prefab's size.
                select.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                select.gameObject.SetActive(true);
                select.Initialize(cardDtoList[i], OnClickSelectCard);
                cardDataList.Add(select);
            }
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Destroys the GameObject of every entry and empties the list, without changing whether
        /// the dialog is active.
        /// </summary>
        public void DeleteCardDataList()
        {
            int Count = cardDataList.Count;
            for (int i = 0; i < Count; i++)
            {
                Destroy(cardDataList[i].gameObject);
            }
            cardDataList.Clear();
        }

        //! ダイアログを閉じます
        public void Close()
        {
            DeleteCardDataList();
            gameObject.SetActive(false);
        }

        //! カードダイアログ開いた時に更新する
        public void CardsUpdate(List<UserCardDto> list)
        {
            // Unlike Open, this clears the old entries before rebuilding and does not change
            // whether the dialog is shown.
            cardDtoList = list;
            DeleteCardDataList();
            for (int i = 0; i < cardDtoList.Count; i++)
            {
                CardData select = UnityEngine.Object.Instantiate(selectPrefab);
                select.transform.SetParent(selectContentArea.transform, false);
                select.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                select.gameObject.SetActive(true);
                select.Initialize(cardDtoList[i], OnClickSelectCard);
                cardDataList.Add(select);
            }
        }

        //! 押した選択ダイアログ
        public int GetSelectIndex(CardData card)
        {
            // Matches by GameObject and returns -1 when card is not one of this dialog's entries.
            for (int i = 0; i < cardDataList.Count; i++)
            {
                if (cardDataList[i].gameObject == card.gameObject)
                {
                    return i;
                }
            }
            return -1;
        }

        //! 押した選択ダイアログ
        public UserCardDto GetSelectDto(CardData card)
        {
            // card must be an entry created by this dialog, so that the index is valid for
            // cardDtoList.
            return cardDtoList[GetSelectIndex(card)];
        }

        #region イベント処理

        //! カード選択時
        public void OnClickSelectCard(CardData card)
        {
            if (OnClickSelectCardEvent != null)
            {
                OnClickSelectCardEvent(card);
            }
        }

        /// <summary>
        /// Tapping outside and pressing the close button both discard the entries through Close.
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
