/*
 * Holds the deck browse screen's widgets and turns their button and dropdown callbacks into C#
 * events that DeckBrowseManager subscribes to. Each raising method fires its event only when it
 * has a subscriber. Initialize redraws the empty-deck text, the deck detail and the scroll
 * position, and may start the deck-edit tutorial. Other methods switch which buttons are visible
 * or pressable for battle preparation and starter setting. DeckSortButtonData only holds the
 * fields of one sort button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai {
    public class DeckSortButtonData : MonoBehaviour {    
        public Sentai.SortType sortType;
        public GameObject CheckImage;
        public Text sortTitleText;
    }

    public class DeckBrowseUI : CustomMonoBehaviour {
        [SerializeField]
        private Button backButton;

        [SerializeField]
        private CommonButton battleStartButton;

        [SerializeField]
        private CommonButton cancelButton;

        [SerializeField]
        private Button starterButtonLeft;

        [SerializeField]
        private Button starterButtonRight;

        [SerializeField]
        private CommonButton deckButton;

        [SerializeField]
        private CommonButton homeButton;

        [SerializeField]
        private ScrollRect scrollRect;

        [SerializeField]
        private GameObject nonePossessionText;

        [SerializeField]
        private GameObject startCardObject;

        [SerializeField]
        private DeckDetailUi deckDetail;

        [SerializeField]
        private Text energyCost;

        public event Action OnClickBackEvent;

        public event Action OnClickBattleStartEvent;

        public event Action OnClickCancelEvent;

        public event Action OnClickStarterSettingEvent;

        public event Action OnClickDiaViewEvent;

        public event Action OnClickOtherDeckEvent;

        public event Action OnClickHomeEvent;

        public event Action<int> OnDropDownSortEvent;

        public event Action<CardData> OnClickSentaiIconEvent;

        public event Action<CardData> OnClickEmptyIconEvent;

        /// <summary>
        /// A null or empty current deck shows the no-cards text. The list jumps to the top
        /// (normalized position 1), and scrolling is allowed only after the tutorial has ended.
        /// </summary>
        public void Initialize() {
            var userCardList = DeckManager.GetCurrentDeck();
            bool none = false;
            if (userCardList == null || userCardList.Count <= 0) {
                none = true;
            }
            nonePossessionText.SetActive(none);

            deckDetail.Setup();

            scrollRect.verticalNormalizedPosition = 1.0f;
            scrollRect.enabled = TutorialManager.EndTutorial();

            // Starts the deck-edit tutorial at most once. It is skipped when server data marks
            // that tutorial done or when its flag is already set in this session.
            if (!ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.DeckEdit, false)
                && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit)) {
                SceneChangeManager.PlayBgm(BgmID.Home);
                TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckEdit);
            }
        }
        
        /// <summary>
        /// Battle preparation shows battle start, cancel and home and hides back; otherwise the
        /// reverse. The energy text is filled from stage master data only when the stage index is
        /// above zero, so an index of 0 leaves the text unchanged.
        /// </summary>
        public void EnableBattleMode(bool enable) {
            battleStartButton.gameObject.SetActive(enable);
            cancelButton.gameObject.SetActive(enable);
            backButton.gameObject.SetActive(!enable);
            homeButton.gameObject.SetActive(enable);

            if (SceneChangeManager.CurrentStageIndex > 0) {
                var mStageRow = MasterDataStage.GetStageData(SceneChangeManager.CurrentStageIndex);
                energyCost.text = mStageRow.energy.ToString();
            }
        }

        /// <summary>
        /// During starter setting, the buttons stay visible but cannot be pressed.
        /// </summary>
        public void StartCardSettingMode(bool enable) {
            battleStartButton.ButtonInteractable(!enable);
            cancelButton.ButtonInteractable(!enable);
        }

        /// <summary>
        /// An event with no subscribers is null, so each raising method checks for null before
        /// invoking.
        /// </summary>
        public void OnClickBack() {
            if (OnClickBackEvent != null) {
                OnClickBackEvent();
            }
        }

        public void OnClickBattleStart() {
            if (OnClickBattleStartEvent != null) {
                OnClickBattleStartEvent();
            }
        }

        public void OnClickCancel() {
            if (OnClickCancelEvent != null) {
                OnClickCancelEvent();
            }
        }

        public void OnClickStarterSetting() {
            if (OnClickStarterSettingEvent != null) {
                OnClickStarterSettingEvent();
            }
        }

        public void OnClickDiaView() {
            if (OnClickDiaViewEvent != null) {
                OnClickDiaViewEvent();
            }
        }

        public void OnClickOtherDeck() {
            if (OnClickOtherDeckEvent != null) {
                OnClickOtherDeckEvent();
            }
        }

        public void OnClickSentaiIcon(CardData cardData) {
            if (OnClickSentaiIconEvent != null) {
                OnClickSentaiIconEvent(cardData);
            }
        }

        public void OnClickHome() {
            if (OnClickHomeEvent != null) {
                OnClickHomeEvent();
            }
        }

        /// <summary>
        /// Forwards the selected option index, which the manager stores as its sort mode.
        /// </summary>
        public void ChangeDropdown(Dropdown dropdown) {
            if (OnDropDownSortEvent != null) {
                OnDropDownSortEvent(dropdown.value);
            }
        }
    }
}
