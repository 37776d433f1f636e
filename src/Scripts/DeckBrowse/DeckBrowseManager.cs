/*
 * Runs the deck browse scene. During scene setup it downloads the logo and tutorial assets and
 * waits until a current deck exists and the user info and item requests have finished. It then
 * fills the card scroll view and the deck UI. After that it reacts to events from the screen UI,
 * the card status dialog, the deck detail view, the sentai edit dialog and the card icon manager.
 * It subscribes to these in OnEnable and unsubscribes in OnDisable. The handlers and the per-frame
 * Update share the sort mode, the starter-setting toggle and the cached start card. Each handler
 * closes a layer, sends a server request whose callback refreshes the view, or writes return data
 * to SceneChangeManager before switching scenes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sentai {

    /// <summary>
    /// Implements SceneInitializer explicitly, so Initialize and OnStart can only be called through
    /// that interface and not on a DeckBrowseManager reference.
    /// </summary>
    public class DeckBrowseManager : SingletonMonoBehaviour<DeckBrowseManager>, SceneInitializer {

        [SerializeField]
        private DeckBrowseUI ui;

        [SerializeField]
        private CardStatusDialogUi cardStatus;

        [SerializeField]
        private SkillLevelUpDialog skillLevelUpDialog;

        [SerializeField]
        private DeckDetailUi deckdetailUi;

        [SerializeField]
        private SentaiEditDialog sentaiEditDialog;

        [SerializeField]
        private InfoViewUi infoViewUi;

        [SerializeField]
        private SkillViewUi skillViewUi;

        [SerializeField]
        private EvolutionViewUi evolutionViewUi;

        [SerializeField]
        private ItemControllerLimited itemControllerLimited;

        [SerializeField]
        private CardIconManager cardIconManager;

        [SerializeField]
        private NaviAnimation battleStartNavi;

        /// <summary>
        /// Becomes true once a current deck exists. Initialize polls it every frame until
        /// DeckLoadComplate sets it after an on-demand deck load.
        /// </summary>
        private bool isDeck;
        private string oldStarter;
        private string newStarter;
        /// <summary>
        /// Sort type passed to DeckManager.GetSortList. It starts at zero, is replaced by the
        /// dropdown index, and is forced to the rare order while the tutorial has not ended.
        /// </summary>
        private int sortMode;
        /// <summary>
        /// Card picked in SetStarter, kept so that SetStarterComplete knows which icon gets the
        /// start mark once the server answers.
        /// </summary>
        private CardData setStarterCard;
        /// <summary>
        /// Gates BackKeyInput. It is false throughout Initialize and set true in OnStart, so Escape
        /// does nothing while the scene is still loading.
        /// </summary>
        bool backKeyStart;
        /// <summary>
        /// Edge latch: a held Escape key calls OnClickBack once and fires again only after the key
        /// is released.
        /// </summary>
        bool isPushBackKey = false;
        /// <summary>
        /// While true, tapping a card makes it the starter instead of opening its status dialog,
        /// and every icon except the current starter shows a cursor.
        /// </summary>
        bool starterSettingMode = false;
        /// <summary>
        /// Cached starter card. Update compares it to each icon by user card id, and it is re-read
        /// after the starter changes.
        /// </summary>
        UserCardDto startCard;
        /// <summary>
        /// Read from server data. It decides whether the battle navigation is shown and whether the
        /// first battle start shows the closing tutorial message.
        /// </summary>
        bool isFirstEditFinish = true;

        public bool StarterSettingMode {
            get { return starterSettingMode; }
            set { starterSettingMode = value; }
        }

        IEnumerator SceneInitializer.Initialize() {
            AtomSoundManager.LoadSe(SeCueSheet.Common, true);
            SceneChangeManager.PlayBgm(BgmID.Home);

            // Builds asset paths for logo numbers 1 through 40. The index is shifted by one
            // because the loop counts from zero.
            List<string> logoPath = new List<string>();
            for (int i = 0; i < 40; ++i) {
                logoPath.Add(SentaiLogoManager.LogoTextureAssetPath(i + 1));
            }

            // スクロール領域のシンボルロゴのダウンロード
            yield return StartCoroutine(ResourceManager.LoadAssets(logoPath.ToArray()));

            backKeyStart = false;

            // The battle start, cancel and home buttons are shown only when the previous scene set
            // PrepareBattle.
            bool battleCheck = SceneChangeManager.PrepareBattle;

            PrepareBattle(battleCheck);

            var pathList = new List<string>();

            // Deck-edit tutorial textures and masks are queued only while server data does not
            // mark that tutorial as done. The key is "Tutorial" joined with the enum member's
            // name.
            if (!ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.DeckEdit, false)) {
                var indexs = TutorialManager.GetTextureIndexs(TutorialManager.TutorialProgress.DeckEdit);
                if (indexs != null) {
                    int max = indexs.Count;
                    for (int i = 0; i < max; ++i) {
                        pathList.Add(TutorialManager.GetTextureAssetPath(indexs[i]));
                    }
                }
                var tutorialMasks = TutorialManager.GetTutorialMasks(TutorialManager.TutorialProgress.DeckEdit);
                // A null or empty mask list adds nothing.
                if (tutorialMasks != null && 0 < tutorialMasks.Count) {
                    var size = tutorialMasks.Count;
                    for (int i = 0; i < size; ++i) {
                        TutorialManager.Mask tutorialMask = tutorialMasks[i];
                        pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorialmask,
                            tutorialMask.message));
                    }
                }
            }

            // Same collection for the card level-up tutorial, so both sets go into one download
            // batch.
            if (!ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.CardLevelup, false)) {
                var indexs = TutorialManager.GetTextureIndexs(TutorialManager.TutorialProgress.CardLevelup);
                if (indexs != null) {
                    int max = indexs.Count;
                    for (int i = 0; i < max; ++i) {
                        pathList.Add(TutorialManager.GetTextureAssetPath(indexs[i]));
                    }
                }
                var tutorialMasks = TutorialManager.GetTutorialMasks(TutorialManager.TutorialProgress.CardLevelup);
                if (tutorialMasks != null && 0 < tutorialMasks.Count) {
                    var size = tutorialMasks.Count;
                    for (int i = 0; i < size; ++i) {
                        TutorialManager.Mask tutorialMask = tutorialMasks[i];
                        pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorialmask,
                            tutorialMask.message));
                    }
                }
            }

            // These five tutorial bundles are queued on every visit, whatever the flags above say.
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorial, "tutorial1"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorial, "tutorial2"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorial, "tutorial3"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorial, "tutorial_15"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorial, "tutorial_16"));

            // The whole batch must finish before any tutorial step below can use these assets.
            yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray()));

            // デッキ編集のアレンジ済みチュートリアル
            if (ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.DeckEdit, false)
                && !ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.CardLevelup, false)) {
                // Reached only when the deck-edit tutorial is recorded as done and the card
                // level-up tutorial is not.
                TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckEdit8);
            }

            // With no cached current deck, decks are requested and the loop below yields one frame
            // at a time until DeckLoadComplate sets isDeck.
            isDeck = (DeckManager.GetCurrentDeckData() != null) ? true : false;

            if (!isDeck) {
                DeckManager.LoadDecks(DeckLoadComplate);
            }
            while (isDeck == false) {
                yield return 0;
            }

            isFirstEditFinish = ServerData.Get("isFirstEditDeckFinish", false);
            // The battle navigation is shown only after the first deck edit has been finished.
            battleStartNavi.gameObject.SetActive(isFirstEditFinish);//チュートリアル完了チェック

            // The pack's completion lambda captures and clears this local, which ends the wait
            // loop below.
            bool isLoading = true;

            RequestQueuePack pack = Api.CreateReqeustQueuePack(() => { isLoading = false; });
            PlayerManager.LoadUserInfo(pack);
            PlayerManager.LoadUserItem(pack);
            Api.StartReqeustQueuePack(pack);

            // Read before the wait so that Update has a start card to compare against once icons
            // exist.
            startCard = DeckManager.GetStartCard();

            while (isLoading) {
                yield return 0;
            }

            // Runs only after the assets, the deck and the user requests are all ready.
            Load();
        }

        IEnumerator SceneInitializer.OnStart() {
            // From here on, Escape can close layers or leave the scene.
            backKeyStart = true;
            yield break;
        }

        IEnumerator Start() {
            return null;
        }

        /// <summary>
        /// Every frame, each icon whose user card id matches the cached starter shows the start
        /// icon. In starter-setting mode every other icon shows the selection cursor. Favorite
        /// marks are refreshed too. listIndex and index advance together, so both refer to the same
        /// icon.
        /// </summary>
        private void Update() {
            List<CardData> cardDataList = cardIconManager.CardList;
            int listIndex = 0;

            int max = cardDataList.Count;
            for (int index = 0; index < max; index++) {
                bool isStart = false;
                if (cardDataList[listIndex].uCard.tUserCard.id == startCard.tUserCard.id) {
                    isStart = true;
                }
                cardDataList[index].StartIconEnable(isStart);

                bool isStarterSeting = false;
                if (starterSettingMode && !isStart) {
                    isStarterSeting = true;
                }
                cardDataList[index].DispCursor(isStarterSeting);
                cardDataList[index].UpdateFavorite();
                listIndex++;
            }
        }

        /// <summary>
        /// Escape takes the same path as the back button. It is ignored before OnStart and while a
        /// system dialog is open.
        /// </summary>
        void BackKeyInput() {
            if (!backKeyStart)
                return;
            if (SystemDialog.IsOpen) {
                return;
            }
            if (Input.GetKey(KeyCode.Escape)) {
                if (!isPushBackKey) {
                    OnClickBack();
                    isPushBackKey = true;
                }
            }
            else {
                isPushBackKey = false;
            }
        }

        /// <summary>
        /// Asks every displayed icon to refresh its user card data. OnClickBack calls it so that
        /// changes made in a dialog show on the list.
        /// </summary>
        private void UpdateUserCard() {
            var cardDataList = cardIconManager.CardList;

            int max = cardDataList.Count;
            int index = 0;
            for (int i = 0; i < max; i++) {
                cardDataList[index].UserCardUpdate();
                index++;
            }
        }
        public void DeckLoadComplate() {
            Debug.Log("デッキがなかったので読み込んだ");
            isDeck = true;
        }

        /// <summary>
        /// The scroll view is filled before ui.Initialize, which may start the deck-edit tutorial.
        /// </summary>
        private void Load() {
            InitScrollView();

            if (ui != null) {
                ui.Initialize();
            }
        }

        private void PrepareBattle(bool active) {
            ui.EnableBattleMode(active);
        }

        /// <summary>
        /// Rebuilds the card list in the current sort order. While the tutorial has not ended, the
        /// order is forced to RARE, overwriting any dropdown choice. A null list leaves the view as
        /// it was.
        /// </summary>
        private void InitScrollView() {

            if (!TutorialManager.EndTutorial()) {
                sortMode = DeckCardList.CardSortTypeNo.RARE;
            }

            var userCardDtoList = DeckManager.GetSortList(sortMode);
            if (userCardDtoList == null) {
                return;
            }

            itemControllerLimited.Inisialize(userCardDtoList);
        }

        /// <summary>
        /// Sends the new starter to DeckManager; the icons change only when SetStarterComplete
        /// runs. A null card logs an error and changes nothing.
        /// </summary>
        private void SetStarter(CardData card) {
            if (card == null) {
                Debug.LogError("スターターカードに設定失敗");
                return;
            }
            setStarterCard = card;
            DeckManager.SetStarterCard(card.uCard, SetStarterComplete);
        }

        /// <summary>
        /// Marks only the icon whose user card id equals the chosen card and clears all others. It
        /// then re-reads the starter so that the next Update keeps the same mark instead of
        /// reverting it.
        /// </summary>
        private void SetStarterComplete() {
            var cardDataList = cardIconManager.CardList;

            int listIndex = 0;
            int max = cardDataList.Count;
            for (int index = 0; index < max; index++) {
                if (setStarterCard.uCard.tUserCard.id == cardDataList[listIndex].uCard.tUserCard.id) {
                    cardDataList[listIndex].StartIconEnable(true);
                }
                else {
                    cardDataList[listIndex].StartIconEnable(false);
                }
                listIndex++;
            }

            startCard = DeckManager.GetStartCard();

        }

        /// <summary>
        /// Linear search of the displayed icons by the user card's cid. The first match wins, and
        /// it returns null when the card is not on screen.
        /// </summary>
        private CardData GetCardData(UserCardDto userCard) {
            List<CardData> cardDataList = cardIconManager.CardList;
            int max = cardDataList.Count;
            for (int index = 0; index < max; index++) {
                if (cardDataList[index].uCard.tUserCard.cid == userCard.tUserCard.cid) {
                    return cardDataList[index];
                }
            }
            return null;
        }

        /// <summary>
        /// Back, cancel and both dialog close buttons all route to OnClickBack. Card taps arrive
        /// both from the UI and from the icon manager. OnDisable removes exactly this set, so the
        /// two lists must change together, or a disable and re-enable would subscribe handlers
        /// twice.
        /// </summary>
        private void OnEnable() {
            this.ui.OnClickBackEvent += OnClickBack;
            this.ui.OnClickBattleStartEvent += OnClickBattleStart;
            this.ui.OnClickCancelEvent += OnClickBack;
            this.ui.OnClickStarterSettingEvent += OnClickStarterSetting;
            this.ui.OnClickDiaViewEvent += OnClickDiaView;
            this.ui.OnClickOtherDeckEvent += OnClickOtherDeck;
            this.ui.OnClickSentaiIconEvent += OnClickSentaiIcon;
            this.ui.OnDropDownSortEvent += OnDropDownSort;
            this.ui.OnClickHomeEvent += OnClickHome;

            this.deckdetailUi.OnClickEmblemEvent += OnClickEmblem;
            this.deckdetailUi.OnClickEmblemEmptyIconEvent += OnClickEmblemEmptyIcon;
            this.deckdetailUi.OnClickLegendiaFrameEvent += OnClickLegendiaFrame;

            this.cardStatus.OnClickDeckEvent += OnClickDeckButton;
            this.cardStatus.OnClickSwapEvent += OnClickSwapButton;
            this.cardStatus.OnDownFavoriteEvent += OnDownFavoriteButton;
            this.cardStatus.OnUpFavoriteEvent += OnUpFavoriteButton;
            this.cardStatus.OnClickCloseEvent += OnClickBack;
            this.cardStatus.OnClickHomeEvent += OnClickHome;

            this.skillLevelUpDialog.OnClickCloseEvent += OnClickBack;

            this.sentaiEditDialog.OnClickSentaiRemoveEvent += OnClickSentaiRemove;
            this.sentaiEditDialog.OnClickSentaiCardEvent += OnClickSentaiCard;

            this.cardIconManager.selectCallback += OnClickSentaiIcon;
            this.cardIconManager.emptyCallback += OnClickEmptyIcon;
        }

        private void OnDisable() {
            this.ui.OnClickBackEvent -= OnClickBack;
            this.ui.OnClickBattleStartEvent -= OnClickBattleStart;
            this.ui.OnClickCancelEvent -= OnClickBack;
            this.ui.OnClickStarterSettingEvent -= OnClickStarterSetting;
            this.ui.OnClickDiaViewEvent -= OnClickDiaView;
            this.ui.OnClickOtherDeckEvent -= OnClickOtherDeck;
            this.ui.OnClickSentaiIconEvent -= OnClickSentaiIcon;
            this.ui.OnDropDownSortEvent -= OnDropDownSort;
            this.ui.OnClickHomeEvent -= OnClickHome;

            this.deckdetailUi.OnClickEmblemEvent -= OnClickEmblem;
            this.deckdetailUi.OnClickEmblemEmptyIconEvent -= OnClickEmblemEmptyIcon;
            this.deckdetailUi.OnClickLegendiaFrameEvent -= OnClickLegendiaFrame;

            this.cardStatus.OnClickDeckEvent -= OnClickDeckButton;
            this.cardStatus.OnClickSwapEvent -= OnClickSwapButton;
            this.cardStatus.OnDownFavoriteEvent -= OnDownFavoriteButton;
            this.cardStatus.OnUpFavoriteEvent -= OnUpFavoriteButton;
            this.cardStatus.OnClickCloseEvent -= OnClickBack;
            this.cardStatus.OnClickHomeEvent -= OnClickHome;

            this.skillLevelUpDialog.OnClickCloseEvent -= OnClickBack;

            this.sentaiEditDialog.OnClickSentaiRemoveEvent -= OnClickSentaiRemove;
            this.sentaiEditDialog.OnClickSentaiCardEvent -= OnClickSentaiCard;

            this.cardIconManager.selectCallback -= OnClickSentaiIcon;
            this.cardIconManager.emptyCallback -= OnClickEmptyIcon;
        }

        /// <summary>
        /// Closes one layer per call in this priority: skill dialog, card status dialog, starter
        /// mode, sentai edit dialog. With nothing open, it leaves the scene. When preparing a
        /// battle it goes to dojo or stage select and resets the stage index. When it came from
        /// stage select it goes back there; otherwise it goes home. Example: with the status dialog
        /// open and starter mode on, the first press closes the dialog and the second turns starter
        /// mode off.
        /// </summary>
        private void OnClickBack() {
            AtomSoundManager.PlaySe(SeCue.button_cancel);
            if (skillLevelUpDialog.IsOpen) {
                skillLevelUpDialog.CloseDialog();
            }
            else if (cardStatus.IsOpen) {
                // Tutorial step 11 starts only after step 10 and only once.
                if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit10)) {
                    if (!TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit11)) {
                        TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckEdit11);
                    }
                }
                cardStatus.CloseDialog();
            }
            else if (StarterSettingMode) {
                OnClickStarterSetting();
            }
            else if (sentaiEditDialog.IsOpen) {
                sentaiEditDialog.CloseDialog();
            }
            else if (SceneChangeManager.PrepareBattle) {
                if (SceneChangeManager.IsDojoMode) {
                    SceneChangeManager.SceneChange(SceneID.DeckBrowse, SceneID.DojoSelect);
                }
                else {
                    SceneChangeManager.SceneChange(SceneID.DeckBrowse, SceneID.StageSelect);
                }
                SceneChangeManager.CurrentStageIndex = 0;
            }
            else if (SceneChangeManager.PrepareStageSelect) {
                SceneChangeManager.SceneChange(SceneID.DeckBrowse, SceneID.StageSelect);
            }
            else {
                SceneChangeManager.SceneChange(SceneID.DeckBrowse, SceneID.Home);
            }

            // Runs after every branch, including the ones that start a scene change.
            UpdateUserCard();
        }
        public void OnClickHome() {
            AtomSoundManager.PlaySe(SeCue.button_cancel);
            // Hides the card status object directly rather than through CloseDialog, then clears
            // the stage index before going home.
            if (cardStatus.gameObject.activeSelf) {
                cardStatus.gameObject.SetActive(false);
            }
            SceneChangeManager.CurrentStageIndex = 0;
            SceneChangeManager.SceneChange(SceneID.DeckBrowse, SceneID.Home);
        }
        /// <summary>
        /// On the first battle start from this scene, it stores the server flag and shows the
        /// closing tutorial message. The battle request then starts only from that message's
        /// callback. Otherwise the request starts at once. In both cases the Battle scene loads
        /// only after the request completes.
        /// </summary>
        public void OnClickBattleStart() {
            if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit8)) {
                if (!TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEditFinish)) {
                    TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckEditFinish);
                }
            }
            AtomSoundManager.PlaySe(SeCue.button_touch);
            if (!isFirstEditFinish) {
                ServerData.RequestAddData("isFirstEditDeckFinish", true, null);
                TutorialUi.Init(TutorialManager.GetTutorialMessage(TutorialManager.TutorialType.TutorialDeckEditFinish), () => BattleRequest.Start(SceneChangeManager.CurrentStageIndex, 0, OnClickBattleStartComplete, null));
            }
            else {
                BattleRequest.Start(SceneChangeManager.CurrentStageIndex, 0, OnClickBattleStartComplete, null);
            }
        }
        private void OnClickBattleStartComplete() {
            SceneChangeManager.SceneChange(SceneID.DeckBrowse, SceneID.Battle);
        }

        public void OnClickStarterSetting() {
            bool t = true;
            AtomSoundManager.PlaySe(SeCue.button_touch);
            // Flips the mode; the conditional amounts to a plain negation. While the mode is on,
            // the UI makes the battle and cancel buttons unpressable.
            StarterSettingMode = (!StarterSettingMode) ? t : !t;
            ui.StartCardSettingMode(StarterSettingMode);
        }

        private void OnClickDiaView() {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            // The return scene is recorded before switching, so LegendiaCheck can come back here.
            SceneChangeManager.LegendiaCheckReturnScene = SceneID.DeckBrowse;
            SceneChangeManager.SceneChange(SceneID.DeckBrowse, SceneID.LegendiaCheck);
        }
        private void OnClickOtherDeck() {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            SceneChangeManager.SceneChange(SceneID.DeckBrowse, SceneID.DeckList);
        }

        private void OnClickSentaiIcon(CardData cardData) {
            // Instance is this singleton, so the check reads this object's own flag.
            if (!DeckBrowseManager.Instance.StarterSettingMode) {

                // Tutorial step 9 starts only after step 8 and only once.
                if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit8)) {
                    if (!TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit9)) {
                        TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckEdit9);
                    }
                }
                // カードの情報へ
                AtomSoundManager.PlaySe(SeCue.card_touch);
                // The status dialog gets the tapped card together with the full list in the
                // current sort order.
                var userList = DeckManager.GetSortList(sortMode);
                StartCoroutine(cardStatus.Initialize(cardData.uCard, userList, true));
            }
            else {// スターター設定
                // In starter mode, a tap sets the starter and leaves the mode in one step.
                AtomSoundManager.PlaySe(SeCue.card_touch);
                SetStarter(cardData);
                OnClickStarterSetting();
            }
        }

        /// <summary>
        /// The parameter shadows the field, which is why the field is written through this. During
        /// the tutorial, InitScrollView still overrides the value with RARE.
        /// </summary>
        public void OnDropDownSort(int sortMode) {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            this.sortMode = sortMode;
            InitScrollView();
        }

        /// <summary>
        /// In starter mode, an emblem tap only leaves the mode. Otherwise all of that sentai's user
        /// cards are stored as the filter, and the edit dialog opens for the sentai id.
        /// </summary>
        public void OnClickEmblem(int sentaiId) {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            if (StarterSettingMode) {
                OnClickStarterSetting();
                return;
            }
            if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit)) {
                if (!TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit2)) {
                    TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckEdit2);
                }
            }
            SceneChangeManager.FilterUserCard = DeckManager.GetAllUserCard(sentaiId);
            sentaiEditDialog.SentaiId = sentaiId;
            sentaiEditDialog.OpenDialog();
        }

        public void OnClickEmblemEmptyIcon() {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            if (StarterSettingMode) {
                OnClickStarterSetting();
                return;
            }
            // The add flag and the return scene must be set before the switch so that sentai
            // selection adds to this deck and returns here.
            SceneChangeManager.AddDeckFlag = true;
            SceneChangeManager.FilterReturnScene = SceneID.DeckBrowse;
            SceneChangeManager.SceneChange(SceneID.DeckBrowse, SceneID.MyCardSentaiSelect);
        }

        /// <summary>
        /// Same route as the empty emblem, but with no sound and no starter-mode check.
        /// </summary>
        private void OnClickEmptyIcon(CardData cardData) {
            SceneChangeManager.AddDeckFlag = true;
            SceneChangeManager.FilterReturnScene = SceneID.DeckBrowse;
            SceneChangeManager.SceneChange(SceneID.DeckBrowse, SceneID.MyCardSentaiSelect);
        }
        private void OnClickSwapButton() {
            SceneChangeManager.AddDeckFlag = true;
            // Filters to cards of the same sentai as the card shown in the dialog. The dialog
            // closes after the scene change has been requested.
            SceneChangeManager.FilterUserCard = DeckManager.GetAllUserCard(cardStatus.CurrentCard.mSentai.sid);
            SceneChangeManager.CardListReturnScene = SceneID.DeckBrowse;
            SceneChangeManager.SceneChange(SceneID.DeckBrowse, SceneID.CardListSelect);
            cardStatus.CloseDialog();
        }

        private void OnClickDeckButton() {
            // デッキから外す
            if (DeckManager.IsCard(cardStatus.CurrentCard)) {
                // Only a card that is in the deck is sent. The completion callback then closes the
                // dialog and redraws.
                DeckManager.SetCard(null, cardStatus.CurrentCard, OnClickDeckButtonComplete);
            }
            // The card is added to the recent list whether or not it was in the deck.
            PartyManager.AddRecentlyCardList(cardStatus.CurrentCard);
        }

        /// <summary>
        /// After the server confirms the removal, the dialog closes, then the list and the deck
        /// detail are rebuilt from the updated deck.
        /// </summary>
        private void OnClickDeckButtonComplete() {
            cardStatus.CloseDialog();
            InitScrollView();
            deckdetailUi.Setup();
        }

        private void OnDownFavoriteButton() {
            cardStatus.PushFavoriteButton();
        }
        /// <summary>
        /// The flag is toggled locally before the request (0 becomes 1, any other value becomes 0),
        /// so the button and the icon update immediately; both request callbacks do nothing. When
        /// the card has no tUserCard, no request is sent, but the button is still redrawn.
        /// </summary>
        private void OnUpFavoriteButton() {
            if (cardStatus.CurrentCard.tUserCard != null) {
                cardStatus.CurrentCard.tUserCard.favoriteFlag = cardStatus.CurrentCard.tUserCard.favoriteFlag == 0 ? 1 : 0;
                DeckManager.RequestFavorite(cardStatus.CurrentCard, FavoriteComplate, UpdateFavorite);
            }
            cardStatus.SettingFavoriteButton();
            CardData favoriteCardData = cardStatus.CurrentCard.tUserCard != null ? GetCardData(cardStatus.CurrentCard) : null;
            if (favoriteCardData != null) {
                favoriteCardData.UpdateFavorite();
            }
        }

        private void UpdateFavorite(DeckForm form) {
        }

        private void FavoriteComplate() {

        }

        /// <summary>
        /// The dialog closes right away. The UI and the list are rebuilt only when the removal
        /// completes.
        /// </summary>
        public void OnClickSentaiRemove() {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            DeckManager.RemoveSentaiCardList(sentaiEditDialog.SentaiId, OnClickSentaiRemoveComplate);
            sentaiEditDialog.CloseDialog();
        }

        public void OnClickSentaiRemoveComplate() {
            // ui.Initialize redraws the deck detail and the empty-deck text before the list is
            // rebuilt.
            ui.Initialize();
            InitScrollView();
        }
        public void OnClickSentaiCard() {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            // Tutorial step 2_5 starts only after step 2 and only once.
            if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit2)) {
                if (!TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit2_5)) {
                    TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckEdit2_5);
                }
            }
            // The card list uses the filter stored when the emblem was tapped and returns here.
            SceneChangeManager.AddDeckFlag = true;
            SceneChangeManager.CardListReturnScene = SceneID.DeckBrowse;
            SceneChangeManager.SceneChange(SceneID.DeckBrowse, SceneID.CardListSelect);

            sentaiEditDialog.CloseDialog();
        }

        public void OnClickLegendiaFrame() {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            SceneChangeManager.LegendiaCheckReturnScene = SceneID.DeckBrowse;
            // Opens LegendiaCheck with scene type 2 and no selected id, returning to this scene.
            SceneChangeManager.legendiaCheckSceneType = 2;
            SceneChangeManager.SelectLegendiaId = 0;
            SceneChangeManager.SceneChange(SceneID.DeckBrowse, SceneID.LegendiaCheck);
        }
    }
}
