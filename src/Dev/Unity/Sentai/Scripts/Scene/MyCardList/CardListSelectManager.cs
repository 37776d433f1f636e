/*
 * Controls the card list scene. The scene either browses cards or, when
 * SceneChangeManager.AddDeckFlag is set, lets the user pick a set of cards for the current deck.
 * Initialize waits for the user item request, builds the sorted card list and preloads the
 * tutorial assets and sounds. OnStart advances the deck edit tutorial. Events from the UI and
 * dialogs are subscribed in OnEnable and removed in OnDisable. Their handlers toggle cards in
 * addCardList, open the card status dialog or change scenes, and every frame each card icon
 * refreshes its state from addCardList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

namespace Sentai
{
    /// <summary>
    /// カード一覧セレクトシーン
    /// </summary>
    public class CardListSelectManager : SingletonMonoBehaviour<CardListSelectManager>, SceneInitializer
    {
        [SerializeField] private CardListSelectUi ui;
        [SerializeField] private TopWindowUi topUi;
        [SerializeField] private ItemControllerLimited itemControllerLimited;
        [SerializeField] private CardIconManager cardIconManager;
        [SerializeField] private CardStatusDialogUi cardStatus;
        [SerializeField] private SkillLevelUpDialog skillLevelUpDialog;
        [SerializeField] private InfoViewUi infoViewUi;
        [SerializeField] private SkillViewUi skillViewUi;
        [SerializeField] private EvolutionViewUi evolutionViewUi;

        /// <summary>
        /// The deck as it was when the scene initialized; SwapDeck removes any of its cards whose
        /// cid is not in addCardList.
        /// </summary>
        private List<UserCardDto> currentDeckList;
        /// <summary>
        /// Cards picked in deck check mode, first filled with the current deck's entries. Entries
        /// are matched by cid, and their order is not used.
        /// </summary>
        private List<UserCardDto> addCardList = new List<UserCardDto>();
        /// <summary>
        /// Unsorted cards behind the list: either all user cards or the filter result. A sorted
        /// list is requested from it each time one is needed.
        /// </summary>
        private List<UserCardDto> dispCardsList;

        /// <summary>
        /// Sort type number passed to DeckManager.GetSortList. The dropdown sets it, and
        /// InitScrollView forces REGIST when the scene is entered with the REGIST selection.
        /// </summary>
        private int sortMode = 0;
        /// <summary>
        /// Copied from AddDeckFlag at initialize. When true, a tap toggles selection instead of
        /// opening the card details.
        /// </summary>
        private bool cardCheckMode = false;

        /// <summary>
        /// Stays false until OnStart, so back key input is ignored while the scene is still
        /// initializing.
        /// </summary>
        private bool backKeyStart = false;
        /// <summary>
        /// Edge flag: holding Escape closes only once, until the key is released.
        /// </summary>
        bool isPushBackKey = false;
        private static UnityAction chu;

        IEnumerator SceneInitializer.Initialize()
        {
            // The loop below ends only when the pack's completion callback clears this flag, so it
            // yields one frame at a time until then.
            bool isLoading = true;
            RequestQueuePack pack = Api.CreateReqeustQueuePack(() => { isLoading = false; }, null);
            PlayerManager.LoadUserItem(pack);
            Api.StartReqeustQueuePack(pack);
            while (isLoading)
            {
                yield return 0;
            }

            backKeyStart = false;
            ui.Initialize();

            //デッキチェックの編集画面か
            cardCheckMode = SceneChangeManager.AddDeckFlag;
            currentDeckList = DeckManager.GetCurrentDeck();

            //スワップ用リスト
            addCardList.Clear();

            if (SceneChangeManager.AddDeckFlag)
            {
                // 他のデッキでの変更を反映しないため現在のデッキのコピーを使用する
                for (var i = 0; i < currentDeckList.Count; i++)
                {
                    // Only references are copied. Because the selection starts as the whole deck,
                    // cards left unchanged count as kept in SwapDeck.
                    addCardList.Add(currentDeckList[i]);
                }
            }

            InitScrollView();
            // An empty list shows the no-possession message.
            bool isCard = dispCardsList.Count > 0;
            ui.DispNonePossession(isCard == false);

            List<string> pathList = new List<string>();
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorial, "tutorial1"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorial, "tutorial2"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorial, "tutorial3"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorial, "tutorial_15"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorial, "tutorial_16"));
            // The tutorial bundles finish loading before the common sound sheet and the top window
            // load.
            yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray()));
            AtomSoundManager.LoadSe(SeCueSheet.Common, true);
            topUi.Load();
            yield break;
        }

        IEnumerator SceneInitializer.OnStart()
        {
            // Back key handling is enabled only after the scene has started.
            backKeyStart = true;

            // Advances from DeckEdit2 to DeckEdit3 only when step 3 is not yet flagged. This class
            // uses the same two-flag check at each tutorial step.
            if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit2) == true &&
                TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit3) == false)
            {
                TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckEdit3);
            }
            yield break;
        }

        private void Update()
        {
            // Runs every frame so each icon shows the current selection, favorite and card state
            // without explicit refresh calls.
            UpdateUserCard();
        }

        private void BackKeyInput()
        {
            if (backKeyStart == false)
                return;

            if (SystemDialog.IsOpen == true)
            {
                return;
            }

            //Escキー
            if (Input.GetKey(KeyCode.Escape))
            {
                // Only the first frame of a press closes; isPushBackKey is cleared once Escape is
                // up.
                if (isPushBackKey == false)
                {
                    OnClickClose();
                    isPushBackKey = true;
                }
            }
            else
                isPushBackKey = false;
        }

        private void UpdateUserCard()
        {
            List<CardData> cardList = cardIconManager.CardList;
            for (int i = 0, iMax = cardList.Count; i < iMax; i++)
            {
                cardList[i].UserCardUpdate();
                cardList[i].UpdateFavorite();
                cardList[i].UpdateCheck(addCardList);
            }
        }

        /// <summary>
        /// Linear search by cid; returns null when no icon in the list has that cid.
        /// </summary>
        private CardData GetCardData(UserCardDto userCard)
        {
            List<CardData> cardList = cardIconManager.CardList;
            for (int i = 0, iMax = cardList.Count; i < iMax; ++i)
            {
                if (cardList[i].uCard.tUserCard.cid == userCard.tUserCard.cid)
                {
                    return cardList[i];
                }
            }
            return null;
        }

        private void OnEnable()
        {
            // Each handler added here must be removed in OnDisable with the same delegate.
            // OnClickClose is attached to three sources.
            ui.OnClickCloseEvent += OnClickClose;
            ui.OnClickAddDeckEvent += OnClickAddDeck;
            ui.OnClickFilterEvent += OnClickFilter;
            ui.OnDropDownkSortEvent += OnDropDownkSort;
            cardStatus.OnClickDeckEvent += OnClickDeckButton;
            cardStatus.OnDownFavoriteEvent += OnDownFavoriteButton;
            cardStatus.OnUpFavoriteEvent += OnUpFavoriteButton;
            cardStatus.OnClickCloseEvent += OnClickClose;
            cardStatus.OnClickHomeEvent += OnClickHome;
            skillLevelUpDialog.OnClickCloseEvent += OnClickClose;
            cardIconManager.selectCallback += OnClickCard;
        }
        private void OnDisable()
        {
            // Mirrors OnEnable so that a disabled scene leaves no handlers on the UI components.
            ui.OnClickCloseEvent -= OnClickClose;
            ui.OnClickAddDeckEvent -= OnClickAddDeck;
            ui.OnClickFilterEvent -= OnClickFilter;
            ui.OnDropDownkSortEvent -= OnDropDownkSort;
            cardStatus.OnClickDeckEvent -= OnClickDeckButton;
            cardStatus.OnDownFavoriteEvent -= OnDownFavoriteButton;
            cardStatus.OnUpFavoriteEvent -= OnUpFavoriteButton;
            cardStatus.OnClickCloseEvent -= OnClickClose;
            cardStatus.OnClickHomeEvent -= OnClickHome;
            skillLevelUpDialog.OnClickCloseEvent -= OnClickClose;
            cardIconManager.selectCallback -= OnClickCard;
        }

        private void InitScrollView()
        {
            //メニュー画面から
            if (SceneChangeManager.FilterUserCard == null)
            {
                dispCardsList = DeckManager.GetAllUserCard();
            }
            //フィルター画面から
            else
            {
                dispCardsList = SceneChangeManager.FilterUserCard;
                for (int i = 0; i < dispCardsList.Count; ++i)
                {
                    // Replaces each filter entry in place with DeckManager's current data for the
                    // same cid.
                    dispCardsList[i] = DeckManager.GetUserCardDataFromId(dispCardsList[i].tUserCard.cid);
                }
                // The REGIST selection forces the REGIST sort order and overwrites any earlier
                // sortMode.
                if (SceneChangeManager.SelectSentai == SceneChangeManager.REGIST)
                {
                    sortMode = DeckCardList.CardSortTypeNo.REGIST;
                }
            }

            // The scroll view is rebuilt from the sorted result on each call, including after a
            // dropdown change.
            List<UserCardDto> sortedCardsList = DeckManager.GetSortList(dispCardsList, sortMode);
            itemControllerLimited.Inisialize(sortedCardsList);

        }

        /// <summary>
        /// 画面を閉じるが押された時の処理
        /// </summary>
        private void OnClickClose()
        {
            AtomSoundManager.PlaySe(SeCue.button_cancel);
            // Closes the innermost open layer first: the skill level up dialog, then the card
            // status dialog, which also reloads the top window. The scene is left only when
            // neither dialog is open.
            if (skillLevelUpDialog.IsOpen == true)
            {
                skillLevelUpDialog.CloseDialog();
            }
            else if (cardStatus.IsOpen == true)
            {
                cardStatus.CloseDialog();
                topUi.Load();
            }
            else
            {
                // The return target defaults to Home. A recorded CardListReturnScene overrides it
                // and is cleared after use, so later visits do not inherit it.
                SceneID toOld = SceneID.Home;

                if (SceneChangeManager.CardListReturnScene != SceneID.None)
                {
                    toOld = SceneChangeManager.CardListReturnScene;
                }

                SceneChangeManager.SceneChange(SceneID.CardListSelect, toOld);

                SceneChangeManager.CardListReturnScene = SceneID.None;

                if (toOld == SceneID.Home)
                {
                    // The home deck flag is cleared only when returning to Home.
                    SceneChangeManager.FromHomeDeckFlag = false;
                }
            }
        }

        /// <summary>
        /// フィルターボタンが押された時の処理
        /// </summary>
        private void OnClickFilter()
        {
            AtomSoundManager.PlaySe(SeCue.button_cancel);
            // Records this scene so the filter screen can return here.
            SceneChangeManager.FilterReturnScene = SceneID.CardListSelect;
            SceneChangeManager.SceneChange(SceneID.CardListSelect, SceneID.MyCardSentaiSelect);
        }

        /// <summary>
        /// デッキに入れるが押された時の処理
        /// </summary>
        public void OnClickAddDeck()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);

            if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit6) == true &&
                TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit7) == false)
            {
                TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckEdit7);
            }

            // An empty selection asks for confirmation first, because SwapDeck with nothing
            // selected removes every card in the current deck.
            if (addCardList.Count > 0)
            {
                SwapDeck();
            }
            else
            {
                SystemDialog.OpenDialogTwoButtons("確認", TextManager.GetExternalConstText("NoneSelectCard", "カードが選択されていませんがよろしいですか？"), OnNoneSelectCardOk, OnNoneSelectCardCancel);
            }
        }

        private void OnNoneSelectCardOk()
        {
            SystemDialog.CloseDialog();
            SwapDeck();
        }

        private void OnNoneSelectCardCancel()
        {
            SystemDialog.CloseDialog();
        }

        /// <summary>
        /// Builds a diff and sends it to DeckManager. Selected cards that DeckManager.IsCard
        /// reports as not in the deck are added by id. Deck cards whose cid is not selected are
        /// removed by id. For example, deck A,B,C with selection B,C,D adds D and removes A. The
        /// move to DeckBrowse happens in SwapComplate when DeckManager calls back.
        /// </summary>
        private void SwapDeck()
        {
            List<long> addIdList = new List<long>();
            List<long> removeIdList = new List<long>();
            for (int i = 0; i < addCardList.Count; ++i)
            {
                if (DeckManager.IsCard(addCardList[i]) == false)
                {
                    addIdList.Add(addCardList[i].tUserCard.id);
                }
            }
            for (int i = 0; i < currentDeckList.Count; ++i)
            {
                bool isFind = true;
                for (int j = 0; j < addCardList.Count; ++j)
                {
                    if (currentDeckList[i].tUserCard.cid == addCardList[j].tUserCard.cid)
                    {
                        isFind = false;
                        break;
                    }
                }
                if (isFind == true)
                {
                    removeIdList.Add(currentDeckList[i].tUserCard.id);
                }
            }
            DeckManager.SwapDeck(addIdList, removeIdList, SwapComplate);
        }

        /// <summary>
        /// カードが押された時の処理
        /// </summary>
        private void OnClickCard(CardData cardData)
        {
            AtomSoundManager.PlaySe(SeCue.card_touch);
            // In check mode a long press opens the card details unless the DeckEdit3 tutorial flag
            // is set, and any other tap toggles selection. Outside check mode every tap opens the
            // details.
            if (cardCheckMode == true)
            {
                bool isTuto = TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit3);
                if (cardData.IsLongPress == true && isTuto == false)
                {
                    List<UserCardDto> sortedCardsList = DeckManager.GetSortList(dispCardsList, sortMode);
                    StartCoroutine(cardStatus.Initialize(cardData.uCard, sortedCardsList, true));
                }
                else
                {
                    int count = addCardList.Count;
                    // Scans the selection for another card of the same character. The tapped
                    // card's own entry is skipped so it is never reported as its own duplicate.
                    for (int i = 0; i < count; ++i)
                    {
                        if (cardData.uCard.tUserCard.cid == addCardList[i].tUserCard.cid)
                        {
                            continue;
                        }

                        bool isDuplicatedChid = false;
                        // Character ids "07res" and "07re" count as the same character here, in
                        // both directions, in addition to an exact chid match.
                        if (cardData.uCard.mCharacter.strChid == "07res")
                        {
                            isDuplicatedChid = addCardList[i].mCharacter.strChid == "07re";
                        }
                        else if (cardData.uCard.mCharacter.strChid == "07re")
                        {
                            isDuplicatedChid = addCardList[i].mCharacter.strChid == "07res";
                        }

                        if (cardData.uCard.mCharacter.chid == addCardList[i].mCharacter.chid || isDuplicatedChid == true)
                        {
                            string message = TextManager.GetExternalConstText("CardSwapText1", "既に同一キャラクターが選択されています\n選択を切り替えますか？");
                            // Confirming swaps the pair: the conflicting card is unselected and
                            // the tapped card selected. The DeckEdit5 and DeckEdit6 tutorial
                            // checks run first, in that order.
                            SystemDialog.OpenDialogTwoButtons("確認", message, () => {
                                if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit4) == true &&
                                    TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit5) == false)
                                {
                                    TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckEdit5);
                                }
                                if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit5) == true &&
                                    TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit6) == false)
                                {
                                    TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckEdit6);
                                }
                                SwitchCheck(GetCardData(addCardList[i]));
                                SwitchCheck(cardData);
                                SystemDialog.CloseDialog();
                            }, 
                            () => {
                                SystemDialog.CloseDialog();
                            });
                            // Runs as soon as the dialog opens, before the user answers. The
                            // return below stops the scan, so only the first conflict is offered.
                            if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit3) == true &&
                                TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit4) == false)
                            {
                                TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckEdit4);
                            }
                            return;
                        }
                    }

                    //同キャラクターなし、またはそのまま無視して加える場合
                    if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit3) == true &&
                        TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit4) == false)
                    {
                        // With no conflict, the tutorial flags DeckEdit4 and DeckEdit5 directly
                        // and jumps to DeckEdit6.
                        TutorialManager.flags.Add(TutorialManager.TutorialType.TutorialDeckEdit4);
                        TutorialManager.flags.Add(TutorialManager.TutorialType.TutorialDeckEdit5);
                        TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckEdit6);
                    }
                    SwitchCheck(cardData);
                }
            }
            else
            {
                List<UserCardDto> sortedCardsList = DeckManager.GetSortList(dispCardsList, sortMode);
                StartCoroutine(cardStatus.Initialize(cardData.uCard, sortedCardsList, true));
            }

        }
        /// <summary>
        /// ホームボタンが押された時の処理
        /// </summary>
        private void OnClickHome()
        {
            // Closes whichever dialog is open, then always leaves for Home and clears the return
            // scene and the home deck flag.
            AtomSoundManager.PlaySe(SeCue.button_cancel);
            if (skillLevelUpDialog.IsOpen == true)
            {
                skillLevelUpDialog.CloseDialog();
            }
            else if (cardStatus.IsOpen == true)
            {
                cardStatus.CloseDialog();
            }
            SceneChangeManager.SceneChange(SceneID.CardListSelect, SceneID.Home);
            SceneChangeManager.CardListReturnScene = SceneID.None;
            SceneChangeManager.FromHomeDeckFlag = false;
        }

        private void SwitchCheck(CardData cardData)
        {
            // Toggles membership by cid: a matching entry is removed, otherwise the card is added.
            // Two calls on the same card leave the selection as it was.
            UserCardDto removeCard = null;
            for (int i = 0; i < addCardList.Count; ++i)
            {
                if (addCardList[i].tUserCard.cid == cardData.uCard.tUserCard.cid)
                {
                    removeCard = addCardList[i];
                }
            }
            if(removeCard != null)
            {
                addCardList.Remove(removeCard);
            }
            else
            {
                addCardList.Add(cardData.uCard);
            }
        }

        /// <summary>
        /// ドロップダウンが押された時の処理
        /// </summary>
        public void OnDropDownkSort(int sortMode)
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            // Stores the chosen dropdown index as the sort mode and rebuilds the list with it.
            this.sortMode = sortMode;
            InitScrollView();
        }

        /// <summary>
        /// お気に入りボタンが押された時のごしょり
        /// </summary>
        private void OnDownFavoriteButton()
        {
            cardStatus.PushFavoriteButton();
        }

        /// <summary>
        /// お気に入りボタンが押し終わった時の処理
        /// </summary>
        private void OnUpFavoriteButton()
        {
            if (cardStatus.CurrentCard.tUserCard != null)
            {
                // The favorite flag is flipped locally before the request, so the button and the
                // icon change at once. A flag of 0 becomes 1, and any other value becomes 0.
                cardStatus.CurrentCard.tUserCard.favoriteFlag = cardStatus.CurrentCard.tUserCard.favoriteFlag == 0 ? 1 : 0;
                DeckManager.RequestFavorite(cardStatus.CurrentCard, FavoriteComplate, UpdateFavorite);
            }
            cardStatus.SettingFavoriteButton();
            // The icon is refreshed only when the current card has tUserCard data and an icon in
            // the list.
            CardData favoriteCardData = cardStatus.CurrentCard.tUserCard != null ? GetCardData(cardStatus.CurrentCard) : null;
            if (favoriteCardData != null)
            {
                favoriteCardData.UpdateFavorite();
            }
        }

        private void UpdateFavorite(DeckForm form)
        {
        }

        private void FavoriteComplate()
        {
        }

        /// <summary>
        /// デッキボタンが押された時の処理
        /// </summary>
        private void OnClickDeckButton()
        {
            // Party members are swapped locally, and completion runs at once. Otherwise the card
            // is taken out of the deck if it is there, or put in if not, and completion runs when
            // DeckManager calls back.
            if (PartyManager.IsPartyMember() == true)
            {
                PartyManager.SwapPartyMember(cardStatus.CurrentCard);
                OnClickDeckButtonComplete();
            }
            else
            {
                if (DeckManager.IsCard(cardStatus.CurrentCard) == true)
                {
                    DeckManager.SetCard(null, cardStatus.CurrentCard, OnClickDeckButtonComplete);
                }
                else
                {
                    DeckManager.SetCard(cardStatus.CurrentCard, null, OnClickDeckButtonComplete);
                }
                PartyManager.AddRecentlyCardList(cardStatus.CurrentCard);
            }
        }

        private void OnClickDeckButtonComplete()
        {
            cardStatus.CloseDialog();
            topUi.Load();

            // Outside check mode the result is shown on DeckBrowse. In check mode the scene stays,
            // and only this card's icon and currentDeckList are updated.
            if (cardCheckMode == false)
            {
                SceneChangeManager.SceneChange(SceneID.CardListSelect, SceneID.DeckBrowse);
            }
            else
            {
                GetCardData(cardStatus.CurrentCard).UpdateIsJoin();
                GetCardData(cardStatus.CurrentCard).UpdateFavorite();
                // Taking the card out of currentDeckList means a later SwapDeck sends no removal
                // for it.
                currentDeckList.Remove(cardStatus.CurrentCard);
            }
        }

        private void SwapComplate()
        {
            SceneChangeManager.SceneChange(SceneID.CardListSelect, SceneID.DeckBrowse);
        }
    }
}
