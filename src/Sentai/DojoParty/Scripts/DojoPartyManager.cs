/*
 * Runs the screen where the player builds a party before a dojo stage battle. Initialize shows the
 * stage's boss model and loads the saved dojo party if none is in memory. It copies the party into
 * PartyManager.EditParty, padded with empty slots, and the legendia into EditPartyLgd, then loads
 * the child UIs. All edits go to these two lists: tapping a card empties its slot, the card dialog
 * fills the first empty slot, and the legendia dialog replaces the single legendia. Battle start
 * commits the edit lists, saves the party and changes scene once the battle request completes.
 * Cancel clears the party and returns to stage select.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
    public class DojoPartyManager : SingletonMonoBehaviour<DojoPartyManager>, SceneInitializer
    {
        #region フィールド
        [SerializeField]
        CardSpriteLoader cardSpriteLoader;
        [SerializeField]
        DojoPartyUi ui;
        [SerializeField]
        CardDragSwap cardDragSwapUi;
        [SerializeField]
        SelectCardDialog selectCardDialog;
        [SerializeField]
        SelectDiaDialog selectDiaDialog;

        #endregion

        #region プロパティ

        #endregion

        #region メソッド

        [SerializeField]
        BossDetailDialogUi bossDialogUi;
        [SerializeField]
        StageDetailBossModel bossModel;

        [SerializeField]
        GameObject cardList;

        /// <summary>
        /// Set by OnStart, so the back key is ignored until the scene has started.
        /// </summary>
        bool backKeyStart;
        /// <summary>
        /// Remembers that Escape is still held, so one press triggers only one cancel.
        /// </summary>
        bool isPushBackKey = false;

        /// <summary>
        /// Runs before OnStart. Every call rebuilds both edit lists from the party, discarding
        /// edits that were not saved.
        /// </summary>
        public IEnumerator Initialize()
        {
            backKeyStart = false;
            if (bossModel != null)
            {
                bossModel.RemoveBossModel();
            }
            // The boss comes from the current stage's master data, where bossInfo holds it as
            // JSON.
            MStage stageData = MasterDataStage.GetStageData(SceneChangeManager.CurrentStageIndex);
            BossData boss = JsonUtility.DeserializeJson<BossData>(stageData.bossInfo);
            //ボスモデル表示
            if (boss != null)
            {
                MCard BossCardData = MasterDataCard.GetCardData(boss.cid);
                UserCardDto bossCard = MasterDataCard.GetUserCardData(BossCardData.strCid);
                MCharacter character = bossCard.mCharacter;
                string modelName = character.model;
                bool isMale = true;
                bossModel.CreateBossModel(modelName, isMale);
            }
            //パーティー情報が無ければロード
            if (!PartyManager.IsPartyMember())
            {
                // Loads only when no party is in memory, so a party already held is reused.
                PartyManager.LoadParty(PartyManager.PartyType.DOJO, 0);
            }
            //依頼ダイアログで使う想定のパーティー情報をクリア
            PartyManager.EditParty.Clear();
            PartyManager.EditPartyLgd.Clear();
            //カードは要素0　1　2　3　4 = 空要素
            List<UserCardDto> list = PartyManager.GetParty();
            // Pads EditParty to DOJO_PARTY_COUNT entries, with null marking an empty slot. With
            // five slots and a three-card party it becomes [c0, c1, c2, null, null].
            for (int i = 0; i < PartyManager.DOJO_PARTY_COUNT; i++)
            {
                if (i < list.Count)
                {
                    PartyManager.EditParty.Add(list[i]);
                }
                else
                {
                    PartyManager.EditParty.Add(null);
                }
            }
            //現在は０か１
            List<UserLgdDto> lgdList = PartyManager.GetPartyLegendia();
            // Copies at most DOJO_LEGENDIA_COUNT legendia, even if the party holds more.
            for (int i = 0; i < lgdList.Count && i < PartyManager.DOJO_LEGENDIA_COUNT; i++)
            {
                //依頼ダイアログで使う想定の編成カードデータにコピーしておく
                PartyManager.EditPartyLgd.Add(lgdList[i]);
            }

            // The child UIs are loaded only after the party data above is ready; both dialogs
            // start hidden.
            ui.Load();
            cardDragSwapUi.Load(PartyManager.GetParty());
            selectCardDialog.Load();
            selectDiaDialog.Load();
            AtomSoundManager.LoadSe(SeCueSheet.Common, true);
            yield break;
        }
        public IEnumerator OnStart()
        {
            backKeyStart = true;
            yield break;
        }

        IEnumerator Start()
        {
            yield break;
        }

        /// <summary>
        /// On Android, after OnStart, holding Escape calls OnClickCancel once. isPushBackKey blocks
        /// repeats until the key is released.
        /// </summary>
        private void Update()
        {
            if (backKeyStart && Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKey(KeyCode.Escape))
                {
                    if (!isPushBackKey)
                    {
                        OnClickCancel();
                        isPushBackKey = true;
                    }
                }
                else
                {
                    isPushBackKey = false;
                }
            }
        }

        /// <summary>
        /// Closing first destroys entries from any earlier opening, because SelectCardDialog.Open
        /// appends to its list. Candidates are built by GetRecentlyCardList from EditParty and
        /// RECENTLY_CARD_MAX.
        /// </summary>
        public void CardDialogOpen()
        {
            selectCardDialog.Close();
            List<UserCardDto> hasCardList = PartyManager.EditParty;
            List<UserCardDto> cardList = PartyManager.GetRecentlyCardList(hasCardList, PartyManager.RECENTLY_CARD_MAX);
            //選択ダイアログにデータを渡して表示する
            selectCardDialog.Open(cardList);
        }

        //包容ダイアログオープン
        public void LegendiaDialogOpen()
        {
            // Candidates are built by GetRecentlyLegendiaList from EditPartyLgd and
            // RECENTLY_CARD_MAX.
            selectDiaDialog.Close();
            List<UserLgdDto> legendiaList = PartyManager.EditPartyLgd;
            List<UserLgdDto> hasLegendiaList = PartyManager.GetRecentlyLegendiaList(legendiaList, PartyManager.RECENTLY_CARD_MAX);
            //選択ダイアログにデータを渡して表示する
            selectDiaDialog.Open(hasLegendiaList);
        }

        #region イベント処理

        /// <summary>
        /// Every subscription here has a matching removal in OnDisable, so re-enabling does not
        /// register handlers twice. The sprite loader coroutine starts again on each enable.
        /// </summary>
        void OnEnable()
        {
            StartCoroutine(cardSpriteLoader.LoadAssetSetting());
            //UI
            ui.OnClickBattleStartEvent += OnClickBattleStart;
            ui.OnClickCancelEvent += OnClickCancel;
            ui.OnClickBossIconEvent += OnClickBossIcon;
            ui.OnClickLegendiaIconEvent += OnClickLegendiaIcon;
            ui.OnClickEmptyCardEvent += OnClickEmptyCard;
            ui.OnClickEmptyLegendiaEvent += OnClickEmptyLegendia;
            //リスト
            cardDragSwapUi.OnCardPointerDownEvent += OnCardPointerDown;
            cardDragSwapUi.OnCardPointerUpEvent += OnCardPointerUp;
            cardDragSwapUi.OnCardDragEvent += OnCardDrag;
            cardDragSwapUi.OnCardDropEvent += OnCardDrop;
            //カードダイアログ
            selectCardDialog.OnClickSelectCardEvent += OnClickSelectCard;
            selectCardDialog.OnClickSeekButtonEvent += OnClickSeekCardButton;
            //ダイダイアログ
            selectDiaDialog.OnClickSelectLegendiaEvent += OnClickSelectLegendia;
            selectDiaDialog.OnClickSeekButtonEvent += OnClickSeekDiaButton;

            bossDialogUi.OnClickBackEvent += OnClickBossDialogClose;
        }
        void OnDisable()
        {
            ui.OnClickBattleStartEvent -= OnClickBattleStart;
            ui.OnClickCancelEvent -= OnClickCancel;
            ui.OnClickBossIconEvent -= OnClickBossIcon;
            ui.OnClickLegendiaIconEvent -= OnClickLegendiaIcon;
            ui.OnClickEmptyCardEvent -= OnClickEmptyCard;
            ui.OnClickEmptyLegendiaEvent -= OnClickEmptyLegendia;
            cardDragSwapUi.OnCardPointerDownEvent -= OnCardPointerDown;
            cardDragSwapUi.OnCardPointerUpEvent -= OnCardPointerUp;
            cardDragSwapUi.OnCardDragEvent -= OnCardDrag;
            cardDragSwapUi.OnCardDropEvent -= OnCardDrop;
            selectCardDialog.OnClickSelectCardEvent -= OnClickSelectCard;
            selectCardDialog.OnClickSeekButtonEvent -= OnClickSeekCardButton;
            selectDiaDialog.OnClickSelectLegendiaEvent -= OnClickSelectLegendia;
            selectDiaDialog.OnClickSeekButtonEvent -= OnClickSeekDiaButton;

            bossDialogUi.OnClickBackEvent -= OnClickBossDialogClose;
        }
        /// <summary>
        /// Commits both edit lists to the party and saves the dojo party before requesting the
        /// battle. The scene changes only when the request's completion callback runs.
        /// </summary>
        void OnClickBattleStart()
        {
            PartyManager.SetupPartyMember(PartyManager.EditParty);
            PartyManager.SetupPartyLegendia(PartyManager.EditPartyLgd);

            PartyManager.SaveParty(PartyManager.PartyType.DOJO, 0);
            BattleRequest.Start(SceneChangeManager.CurrentStageIndex, 0, OnClickBattleStartComplete);
        }
        void OnClickBattleStartComplete()
        {
            SceneChangeManager.SceneChange(SceneID.DojoParty, SceneID.Battle);
        }

        /// <summary>
        /// Clears the in-memory party, so the next Initialize loads the saved one again.
        /// </summary>
        void OnClickCancel()
        {
            PartyManager.ClearParty();
            SceneChangeManager.SceneChange(SceneID.DojoParty, SceneID.StageSelect);
        }

        void OnClickBossIcon()
        {
            bossDialogUi.OpenDialog();
            //カードでモデルが隠れてしまうのでUIを非表示
            cardList.SetActive(false);
        }

        public void OnClickLegendiaIcon(UserLgdDto legendia)
        {
            LegendiaDialogOpen();
        }

        /// <summary>
        /// Only one legendia is kept: the list is cleared before the choice is added.
        /// </summary>
        public void OnClickSelectLegendia(UserLgdDto legendia)
        {
            PartyManager.EditPartyLgd.Clear();
            PartyManager.EditPartyLgd.Add(legendia);
            ui.InitializeLegendiaIcon(legendia);
            selectDiaDialog.Close();
        }

        void OnCardPointerDown(GameObject obj)
        {

        }

        /// <summary>
        /// ReleaseCard decides whether the release was a tap. A tapped card is hidden and its
        /// EditParty slot set to null, so OnClickSelectCard can fill that slot again.
        /// </summary>
        void OnCardPointerUp(GameObject obj)
        {
            cardDragSwapUi.ReleaseCard(obj);
            if (cardDragSwapUi.ClickCard != null)
            {
                obj.SetActive(false);
                int ClickIndex = cardDragSwapUi.GetClickCardIndex();
                PartyManager.EditParty[ClickIndex] = null;
            }
        }

        void OnCardDrag(GameObject obj)
        {

        }

        void OnCardDrop(GameObject obj)
        {

        }

        /// <summary>
        /// Places the chosen card in the first empty EditParty slot; for example, [A, null, C,
        /// null, null] puts it at index 1. When no slot is empty, nothing changes, but the dialog
        /// still closes.
        /// </summary>
        void OnClickSelectCard(CardData card)
        {
            UserCardDto cardDto = selectCardDialog.GetSelectDto(card);
            //新しく選択したカードをパーティに代入
            int insertIndex = -1;
            for (int i = 0; i < PartyManager.EditParty.Count; i++)
            {
                if (PartyManager.EditParty[i] == null)
                {
                    PartyManager.EditParty[i] = cardDto;
                    insertIndex = i;
                    break;
                }
            }
            if (insertIndex != -1)
            {
                //編成に反映
                cardDragSwapUi.SetupPartyCard(insertIndex, cardDto);
            }
            selectCardDialog.Close();
        }

        /// <summary>
        /// no is not used. Each empty-slot tap closes the other dialog before opening its own.
        /// </summary>
        public void OnClickEmptyCard(int no)
        {
            selectDiaDialog.Close();
            CardDialogOpen();
        }

        public void OnClickEmptyLegendia(int no)
        {
            selectCardDialog.Close();
            LegendiaDialogOpen();
        }

        /// <summary>
        /// Only the card dialog is closed here.
        /// </summary>
        public void OnOutRangeTap()
        {
            selectCardDialog.Close();
        }

        /// <summary>
        /// Shows again the card list that OnClickBossIcon hid.
        /// </summary>
        void OnClickBossDialogClose()
        {
            bossDialogUi.CloseDialog();
            cardList.SetActive(true);
        }

        /// <summary>
        /// Records which party slot the card screen will edit. GetIndexParty gives -1 when
        /// ClickCard is null or not a party card.
        /// </summary>
        void OnClickSeekCardButton()
        {
            SceneChangeManager.AddDeckFlag = true;
            int partyIndex = cardDragSwapUi.GetIndexParty(cardDragSwapUi.ClickCard);
            PartyManager.SetEditIndex(partyIndex);
            SceneChangeManager.FilterReturnScene = SceneID.DojoParty;
            SceneChangeManager.SceneChange(SceneID.DojoParty, SceneID.MyCardSentaiSelect);
            selectCardDialog.Close();
        }

        /// <summary>
        /// Sets AddDeckFlag like the card path, but records no return scene or edit index before
        /// switching scenes.
        /// </summary>
        void OnClickSeekDiaButton()
        {
            SceneChangeManager.AddDeckFlag = true;
            SceneChangeManager.SceneChange(SceneID.DojoParty, SceneID.LegendiaCheck);
            selectDiaDialog.OnClickClose();
        }
        #endregion
    }
    #endregion
}
