/*
 * Drives the deck screen's sort panel. A toggle button opens or collapses the panel with a scale
 * tween and a gray-out overlay. The four main sort-key buttons act like a radio group: the chosen
 * one is disabled and shows its check mark. Choosing a key asks DeckManager for the current deck
 * sorted by that key, raises OnClickSort1Event with the result, updates the panel title and closes
 * the panel. The up and down buttons only swap their own interactable states and set the SortUpDwn
 * flag. Initialize should run first so the panel starts collapsed with all four main keys
 * selectable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai
{
    public class DeckSortUi : CustomMonoBehaviour
    {
        [SerializeField]
        private GameObject leftSortContents;

        [SerializeField]
        private Image leftSortImage;

        [SerializeField]
        private Text leftSortContentsTitle;

        [SerializeField]
        private Button rangedButton;

        [SerializeField]
        private Button costButton;

        [SerializeField]
        private Button lvButton;

        [SerializeField]
        private Button rareButton;

        [SerializeField]
        private Button hpButton;

        [SerializeField]
        private Button attackButton;

        [SerializeField]
        private Button defenseButton;

        [SerializeField]
        private Sprite sortOnSprite;

        [SerializeField]
        private Sprite sortOffSprite;

        /// <summary>
        /// Raised with the re-sorted deck each time a key is chosen. It is invoked without a null
        /// check, so a subscriber must be attached before any sort button is pressed.
        /// </summary>
        public event Action<List<UserCardDto>> OnClickSort1Event;

        /// <summary>
        /// Holds the key most recently chosen. OnClickSortLeft turns Number into Ranged after each
        /// sort.
        /// </summary>
        private SortType sortTypeValue;
        public SortType SortTypeValue
        {
            get { return sortTypeValue; }
        }

        /// <summary>
        /// True after the up button and false after the down button; it starts as false.
        /// </summary>
        private bool sortUpDwn;
        public bool SortUpDwn
        {
            get { return sortUpDwn; }
        }

        /// <summary>
        /// Snapshot of the key and direction, taken at the end of each sort.
        /// </summary>
        private SortType oldSortTypeValue;
        private bool oldUpDwn;

        [SerializeField]
        private Button SortUp;

        [SerializeField]
        private Button SortDown;

        [SerializeField]
        private GameObject grayOutImg;

        /// <summary>
        /// Collapses the panel with the closed sprite and leaves every main key selectable with no
        /// check mark shown.
        /// </summary>
        public void Initialize()
        {
            leftSortImage.sprite = sortOffSprite;

            SetActiveSortObject(false);

            SetEnableRangedButton(true);
            SetEnableCostButton(true);
            SetEnableLvButton(true);
            SetEnableRareButton(true);
        }

        /// <summary>
        /// Each key handler disables its own button and re-enables the other three, so exactly one
        /// of the four shows as selected. The sort request and the title use the button's own
        /// DeckSortButtonData.sortType, while sortTypeValue is set by the handler itself.
        /// </summary>
        public void OnClickRangedButton(DeckSortButtonData data)
        {
            SetEnableRangedButton(false);
            SetEnableCostButton(true);
            SetEnableLvButton(true);
            SetEnableRareButton(true);
            sortTypeValue = SortType.Ranged;
            OnClickSortLeft(data.sortType);
            LeftSortTitleChange(data.sortType);
        }

        public void OnClickCostButton(DeckSortButtonData data)
        {
            SetEnableRangedButton(true);
            SetEnableCostButton(false);
            SetEnableLvButton(true);
            SetEnableRareButton(true);
            sortTypeValue = SortType.Cost;
            OnClickSortLeft(data.sortType);
            LeftSortTitleChange(data.sortType);
        }

        public void OnClickLvButton(DeckSortButtonData data)
        {
            SetEnableRangedButton(true);
            SetEnableCostButton(true);
            SetEnableLvButton(false);
            SetEnableRareButton(true);
            sortTypeValue = SortType.Lv;
            OnClickSortLeft(data.sortType);
            LeftSortTitleChange(data.sortType);
        }

        public void OnClickRareButton(DeckSortButtonData data)
        {
            SetEnableRangedButton(true);
            SetEnableCostButton(true);
            SetEnableLvButton(true);
            SetEnableRareButton(false);
            sortTypeValue = SortType.Rare;
            OnClickSortLeft(data.sortType);
            LeftSortTitleChange(data.sortType);
        }

        public void OnClickHpButton()
        {
        }

        public void OnClickAttackButton()
        {
        }

        public void OnClickDefenseButton()
        {
        }

        /// <summary>
        /// The two direction buttons mirror each other: the one just pressed becomes
        /// non-interactable, so it reads as the active choice.
        /// </summary>
        public void OnClickSortDown()
        {
            SortDown.interactable = false;
            SortUp.interactable = true;
            sortUpDwn = false;
        }

        public void OnClickSortUp()
        {
            SortUp.interactable = false;
            SortDown.interactable = true;
            sortUpDwn = true;
        }

        /// <summary>
        /// A disabled button is the selected one. Its CheckImage, taken from the DeckSortButtonData
        /// on the same object, is shown exactly when the button is not interactable.
        /// </summary>
        private void SetEnableRangedButton(bool enable)
        {
            rangedButton.interactable = enable;
            rangedButton.GetComponent<DeckSortButtonData>().CheckImage.SetActive(!enable);
        }
        private void SetEnableCostButton(bool enable)
        {
            costButton.interactable = enable;
            costButton.GetComponent<DeckSortButtonData>().CheckImage.SetActive(!enable);
        }
        private void SetEnableLvButton(bool enable)
        {
            lvButton.interactable = enable;
            lvButton.GetComponent<DeckSortButtonData>().CheckImage.SetActive(!enable);
        }
        private void SetEnableRareButton(bool enable)
        {
            rareButton.interactable = enable;
            rareButton.GetComponent<DeckSortButtonData>().CheckImage.SetActive(!enable);
        }
        private void SetEnableHpButton(bool enable)
        {
            hpButton.interactable = enable;
            hpButton.GetComponent<DeckSortButtonData>().CheckImage.SetActive(!enable);
        }
        private void SetEnableAttackButton(bool enable)
        {
            attackButton.interactable = enable;
            attackButton.GetComponent<DeckSortButtonData>().CheckImage.SetActive(!enable);
        }
        private void SetEnableDefenseButton(bool enable)
        {
            defenseButton.interactable = enable;
            defenseButton.GetComponent<DeckSortButtonData>().CheckImage.SetActive(!enable);
        }

        /// <summary>
        /// An x-scale of exactly 0 counts as closed. Any other scale, including one caught
        /// mid-tween, is treated as open, so the press closes the panel.
        /// </summary>
        public void OnClickSortLeftOpen()
        {
            if (leftSortContents.transform.localScale.x == 0)
            {
                SetActiveSortObject(true);
                leftSortImage.sprite = sortOnSprite;
            }
            else
            {
                SetActiveSortObject(false);
                leftSortImage.sprite = sortOffSprite;
            }
        }

        public void OnClickSortLeft(SortType sortType)
        {
            // DeckManager sorts the current deck, with the enum passed as its int value; the
            // sorted list goes straight to the subscribers.
            OnClickSort1Event(DeckManager.GetSortList(DeckManager.GetCurrentDeck(), (int)sortType));

            // Number is never stored as the chosen key after a sort; it is replaced by Ranged
            // before the snapshot is taken.
            if (SortTypeValue == SortType.Number)
            {
                sortTypeValue = SortType.Ranged;
            }
            oldSortTypeValue = SortTypeValue;
            oldUpDwn = SortUpDwn;
            SetActiveSortObject(false);
            leftSortImage.sprite = sortOffSprite;
        }

        /// <summary>
        /// Playing the uTweenScale forward opens the panel and playing it in reverse collapses it.
        /// Before each play, a one-shot onFinished listener is added that removes every listener
        /// when the tween ends, so listeners do not pile up across toggles. Only the opening path
        /// sets the component enabled.
        /// </summary>
        private void SetActiveSortObject(bool enable)
        {
            uTweenScale tweenScale = leftSortContents.GetComponent<uTweenScale>();
            if (enable)
            {
                tweenScale.onFinished.AddListener(() => { tweenScale.onFinished.RemoveAllListeners(); });
                tweenScale.enabled = enable;
                tweenScale.Play(PlayDirection.Forward);
                GrayOut(true);
            }
            else
            {
                tweenScale.onFinished.AddListener(() => { tweenScale.onFinished.RemoveAllListeners(); });
                tweenScale.Play(PlayDirection.Reverse);
                GrayOut(false);
            }
        }

        /// <summary>
        /// Keys without their own case, such as Number, fall back to the Ranged title.
        /// </summary>
        private void LeftSortTitleChange(SortType sortType)
        {
            switch (sortType)
            {
                case SortType.Ranged: leftSortContentsTitle.text = "ソート：戦隊順"; break;
                case SortType.Cost: leftSortContentsTitle.text = "ソート：参戦ソウル"; break;
                case SortType.Rare: leftSortContentsTitle.text = "ソート：レア度"; break;
                case SortType.Lv: leftSortContentsTitle.text = "ソート：レベル"; break;
                default: leftSortContentsTitle.text = "ソート：戦隊順"; break;
            }
        }

        /// <summary>
        /// The overlay is optional: with no grayOutImg assigned, the panel still opens and closes
        /// normally.
        /// </summary>
        void GrayOut(bool active)
        {
            if (grayOutImg != null)
            {
                grayOutImg.SetActive(active);
            }            
        }

    }
}
