/*
 * Test screen that shows the deck built by TestCardListCreate in a scroll list and times how long
 * the list takes to fill. Load reads the deck from the TestCardListCreate singleton, so that
 * object must still exist when this scene starts. The card count is shown on each load and the
 * icon pool size every frame. Deck edits and starter changes go through DeckManager and reload the
 * list when they complete; most other click handlers are empty.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Sentai
{
    public class TestCardList : SingletonMonoBehaviour<TestCardList>
    {
        [SerializeField]
        private DeckBrowseUI ui;
        [SerializeField]
        private ItemControllerLimited itemControllerLimited;
        [SerializeField]
        private CardIconManager cardIconManager;
        [SerializeField]
        private CardStatusDialogUi    cardStatus;
        [SerializeField]
        private GameObject prepareBattleMenu;
        [SerializeField]
        private GameObject cardButton;
        [SerializeField]
        private GameObject starterSettingButton;
        [SerializeField]
        private GameObject sortSettingButton;
        [SerializeField]
        private GameObject prepareUnderRight;
        [SerializeField]
        private GameObject otherDeckButton;
        [SerializeField]
        private GameObject menuContents;
        /// <summary>
        /// Card passed to DeckManager by OnClickDeckButton.
        /// </summary>
        private UserCardDto selectCard;
        private bool starterSettingMode;
        [SerializeField]
        private Text myCardNumText;
        [SerializeField]
        private Text myCardObjPoolNumText;
        [SerializeField]
        private Text myStopWatchText;

        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();

        public bool StarterSettingMode
        {
            get { return this.starterSettingMode; }
            set
            {
                this.starterSettingMode = value;
            }
        }
        private void Start()
        {
            Load();
        }
        public void Load()
        {
            // Logs the name of the first card in DeckManager's current deck, which needs that deck
            // to hold at least one card.
            Debug.Log(DeckManager.GetCurrentDeck()[0].mCard.name);

            List<UserCardDto> deck = TestCardListCreate.Instance.TestCardDeck;

            InitScrollView(deck);
        }

        private void Update()
        {
            // Updated every frame so the pool count tracks icons taken and returned while
            // scrolling.
            myCardObjPoolNumText.text = cardIconManager.cardIconPool.PoolIconNum.ToString();
        }

        private void InitScrollView(List<UserCardDto> deck)
        {
            myCardNumText.text = deck.Count.ToString();

            // A fresh stopwatch per call measures only this Inisialize call; the elapsed time is
            // not written out here.
            sw = new System.Diagnostics.Stopwatch();
            Debug.Log("リスト表示開始");
            sw.Start();
            itemControllerLimited.Inisialize(deck);
            sw.Stop();
            Debug.Log("リスト表示終了");
        }

        private void OnEnable()
        {
            // Each subscription here is mirrored in OnDisable so handlers do not pile up across
            // enable cycles.
            ui.OnClickSentaiIconEvent += OnClickSentaiIcon;

            ui.OnClickOtherDeckEvent += OnClickOtherDeck;
            cardStatus.OnClickCloseEvent += OnClickCloseStatus;
            cardStatus.OnClickDeckEvent += OnClickDeckButton;

            cardIconManager.selectCallback += OnClickSentaiIcon;
            cardIconManager.emptyCallback += OnClickEmptyIcon;
        }

        private void OnDisable()
        {
            ui.OnClickSentaiIconEvent -= OnClickSentaiIcon;

            ui.OnClickOtherDeckEvent -= OnClickOtherDeck;
            cardStatus.OnClickCloseEvent -= OnClickCloseStatus;
            cardStatus.OnClickDeckEvent -= OnClickDeckButton;

            cardIconManager.selectCallback -= OnClickSentaiIcon;
            cardIconManager.emptyCallback -= OnClickEmptyIcon;
        }

        private void OnClickSort1(List<UserCardDto> deck)
        {
            InitScrollView(deck);
        }
        private void OnClickSort2()
        {

        }
        public void  OnDropDownkSort1(List<UserCardDto> deck)
        {
            InitScrollView(deck);
        }

        //編成カードをクリック
        private void OnClickSentaiIcon(CardData cardData)
        {
        }

        //編成枠をクリック
        private void OnClickEmptyIcon(CardData cardData)
        {
        }

        public void OnClickBack()
        {
            SceneChangeManager.SceneChange(SceneID.TestCardList, SceneID.TestCardListCreate);
        }

        private void OnClickOtherDeck()
        {
            SceneChangeManager.SceneChange(SceneID.DeckBrowse, SceneID.DeckList);
        }

        public void OnClickStarterSetting()
        {
            bool starterSettingMode = true;
            // XOR with true flips the DeckBrowseManager flag on each press. The other-deck button
            // is usable only while starter mode is off.
            SingletonMonoBehaviour<DeckBrowseManager>.Instance.StarterSettingMode ^= starterSettingMode;
            otherDeckButton.GetComponent<Button>().interactable = !SingletonMonoBehaviour<DeckBrowseManager>.Instance.StarterSettingMode;
        }

        private void OnClickCloseStatus()
        {
            menuContents.SetActive(true);
        }

        private void OnClickDeckButton()
        {
            // Toggles deck membership. A card already in the deck is passed as the second argument
            // with null as the first; otherwise it is passed as the first argument. Either way the
            // list reloads when DeckManager reports completion.
            if (DeckManager.IsCard(selectCard))
            {
                DeckManager.SetCard(null, selectCard, OnClickDeckButtonComplete);
                return;
            }
            DeckManager.SetCard(selectCard, null, OnClickDeckButtonComplete);
        }

        private void OnClickDeckButtonComplete()
        {
            Load();
        }

        private void OnClickFavoriteButton()
        {

        }

        private void OnclickSameCharachange()
        {

        }


        private void OnClickSetStarter(UserCardDto card)
        {
            // The list is reloaded after DeckManager finishes so the starter change shows.
            DeckManager.SetStarterCard(card, OnClickSetStarterComplete);
        }

        private void OnClickSetStarterComplete()
        {
            Load();
        }


        #region おそらく未使用
        private void OnClickClose()
        {

        }
        #endregion

        #region その他の関数

        public void SetEnableScrollRect(bool enable)
        {
        }

        //詳細
        public void OnClickInfoView()
        {

        }

        //スキル
        public void OnClickSkillView()
        {

        }

        //融合
        public void OnClickFusionView()
        {
        }

        //進化
        public void OnClickEvolutionView()
        {
        }

        public void OnClickFusionOne()
        {
        }

        public void OnClickFusionMax()
        {
        }

        public void OnClickEvolution()
        {
        }
        #endregion

    }
}
