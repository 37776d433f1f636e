/*
 * View side of the card list scene. Initialize shows either the close button or the cancel and add
 * buttons, depending on deck check mode. It shows the filter button only when coming from home
 * decks and enables scrolling only once the tutorial has ended. The button and dropdown handlers
 * re-raise their clicks as events and do nothing when there are no subscribers.
 */
using Sentai;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Sentai
{
    /// <summary>
    /// カード一覧セレクトをリアルタイムで更新するUI
    /// </summary>
    public class CardListSelectUi : CustomMonoBehaviour
    {
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Button closeButton;
        [SerializeField] private Button cancelButton;
        [SerializeField] private Button addDeckButton;
        [SerializeField] private Button filterButton;

        [SerializeField] private GameObject NonePossession;
        [SerializeField] private GameObject AddDeckDescription;

        private List<CardData> cardDataList = new List<CardData>();

        public event Action OnClickCloseEvent;
        public event Action OnClickAddDeckEvent;
        public event Action OnClickFilterEvent;
        public event Action<int> OnDropDownkSortEvent;
        public event Action<CardData> OnClickCardEvent;

        public void Initialize()
        {
            // The ScrollRect stays disabled while the tutorial is unfinished, so the list cannot
            // be scrolled during it.
            scrollRect.enabled = TutorialManager.EndTutorial();

            //デッキチェックの編集画面か
            bool isCardCheckMode = false;
            if (SceneChangeManager.AddDeckFlag == true)
            {
                isCardCheckMode = true;
            }

            // Close and cancel never show together. Browse mode shows close, while check mode
            // shows cancel plus the add-to-deck button and its description.
            closeButton.gameObject.SetActive(!isCardCheckMode);

            cancelButton.gameObject.SetActive(isCardCheckMode);
            addDeckButton.gameObject.SetActive(isCardCheckMode);

            //デッキブラウズからの場合はフィルターボタンを表示
            bool isDispFilter = false;
            if (SceneChangeManager.FromHomeDeckFlag == true) {
                isDispFilter = true;
            }
            filterButton.gameObject.SetActive(isDispFilter);

            AddDeckDescription.SetActive(isCardCheckMode);
        }

        /// <summary>
        /// 閉じるボタンが押された時の処理
        /// </summary>
        public void OnClickClose()
        {
            if (OnClickCloseEvent != null)
            {
                OnClickCloseEvent();
            }
        }

        /// <summary>
        /// デッキに入れるボタンが押された時の処理
        /// </summary>
        public void OnClickAddDeck()
        {
            if (OnClickAddDeckEvent != null)
            {
                OnClickAddDeckEvent();
            }
        }

        /// <summary>
        /// フィルターボタンが押された時の処理
        /// </summary>
        public void OnClickFilter()
        {
            if (OnClickFilterEvent != null)
            {
                OnClickFilterEvent();
            }
        }

        /// <summary>
        /// ドロップダウンが押された時の処理
        /// </summary>
        public void ChangeDropdown(Dropdown dropdown)
        {
            if (OnDropDownkSortEvent != null)
            {
                // Forwards the dropdown's selected index, which the manager stores directly as its
                // sort mode.
                OnDropDownkSortEvent(dropdown.value);
            }
        }

        public void AddButtonEnable(bool enable)
        {
            // Only changes whether the button can be pressed; whether it is visible is set in
            // Initialize.
            addDeckButton.interactable = enable;
        }

        public void DispNonePossession(bool enable)
        {
            // True shows the empty list message; the manager passes true when there are no cards
            // to display.
            NonePossession.SetActive(enable);
        }
    }
}
