/*
 * Runs the survival party edit screen. On scene initialization it copies the saved party and
 * legendia into fixed-length slot lists, where null marks an empty slot, and hands them to the
 * slot UI, the drag UI and the two selection dialogs. Clicks in those views come back through
 * events hooked in OnEnable. Picking from a dialog fills the first empty slot, tapping a placed
 * card empties its slot and packs the remaining cards to the front, and tapping a placed legendia
 * empties its slot. Only the decision button writes both lists back to PartyManager and saves them
 * before the survival top scene is loaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Sentai
{
    public class SurvivalCardViewManager : SingletonMonoBehaviour<SurvivalCardViewManager>, SceneInitializer
    {
        [SerializeField]
        private SurvivalCardViewUi ui;
        [SerializeField]
        private CardDragSwap cardDragSwapUi;
        [SerializeField]
        private SelectCardDialog selectCardDialog;
        [SerializeField]
        private SelectDiaDialog selectDiaDialog;
        [SerializeField]
        private Button decisionButton;

        /// <summary>
        /// Card slots, one per survival party position. After Initialize the list length is fixed
        /// at SURVIVAL_PARTY_COUNT, and StuffingParty keeps the empty (null) slots at the end.
        /// </summary>
        List<UserCardDto> party = new List<UserCardDto>();
        /// <summary>
        /// Legendia slots, fixed at SURVIVAL_LEGENDIA_COUNT after Initialize. Unlike the card slots
        /// these are never packed, so a null can sit between filled slots.
        /// </summary>
        List<UserLgdDto> partyLegendia = new List<UserLgdDto>();

        IEnumerator SceneInitializer.Initialize()
        {
            AtomSoundManager.LoadSe(SeCueSheet.Common, true);

            // Clearing first stops a second run of the initializer from appending a second set of
            // slots.
            party.Clear();
            partyLegendia.Clear();

            List<UserCardDto> partyCardList = PartyManager.GetParty();
            // Pads or trims the saved party to exactly the slot count. With a count of 5 and three
            // saved cards, slots 3 and 4 become null; cards past the count are dropped.
            for (int i = 0; i < PartyManager.SURVIVAL_PARTY_COUNT; i++)
            {
                if (i < partyCardList.Count)
                {
                    party.Add(partyCardList[i]);
                }
                else
                {
                    party.Add(null);
                }
            }

            List<UserLgdDto> partyLgdList = PartyManager.GetPartyLegendia();
            for(int i=0; i<PartyManager.SURVIVAL_LEGENDIA_COUNT; i++) {
                // Same padding for legendia, so ui.Load can index every icon slot without running
                // past the list.
                partyLegendia.Add(i < partyLgdList.Count ? partyLgdList[i] : null);
            }

            ui.Load(partyLegendia);
            cardDragSwapUi.Load(party);
            selectCardDialog.Load();
            selectDiaDialog.Load();

            CardDialogOpen();

            yield break;
        }

        IEnumerator SceneInitializer.OnStart()
        {
            yield break;
        }

        IEnumerator Start()
        {
            return null;
        }

        /// <summary>
        /// カードダイアログ
        /// </summary>
        public void CardDialogOpen()
        {
            // Closing before reopening makes the dialog rebuild its list from the current party
            // each time this runs, which is how an added or removed card shows up in it.
            selectCardDialog.Close();

            var partyList = party;
            //現在選択中のカードを除外した状態で、ソートされているか
            var sort = PartyManager.GetRecentlyCardList(partyList, PartyManager.RECENTLY_CARD_MAX);

            selectCardDialog.Open(sort);
        }

        /// <summary>
        /// レジェンディアダイアログ
        /// </summary>
        public void LegendiaDialogOpen()
        {
            //レジェンディアリストを表示
            selectDiaDialog.Close();

            //現在選択中のレジェンディアを除外した状態で、ソートされているか
            var partyList = partyLegendia;
            var sort = PartyManager.GetRecentlyLegendiaList(partyList, PartyManager.RECENTLY_CARD_MAX);

            selectDiaDialog.Open(sort);
        }

        /// <summary>
        /// Returns true when any filled slot holds a card whose tUserCard.cid equals the given
        /// card's. Empty slots are skipped, and the argument itself must not be null.
        /// </summary>
        public bool CheckParty(UserCardDto card)
        {
            int cnt = party.Count;

            for (int i = 0; i < cnt; i++)
            {
                if (party[i] != null && card.tUserCard.cid == party[i].tUserCard.cid)
                {
                    return true;
                }
            }
            return false;
        }


        //===================================================================================
        private void OnEnable()
        {
            // Each handler added here is removed in OnDisable. The two lists must stay paired, or
            // disabling and re-enabling the object would run a handler twice per event.
            ui.OnClickDecisionEvent          += OnClickDecision;
            ui.OnClickCancelEvent            += OnClickCancel;
            ui.OnClickLegendiaIconEvent      += OnClickLegendiaIcon;

            ui.OnClickEmptyCardEvent         += OnClickEmptyCard;
            ui.OnClickEmptyLegendiaEvent     += OnClickEmptyLegendia;

            cardDragSwapUi.OnCardPointerDownEvent += this.OnCardPointerDown;
            cardDragSwapUi.OnCardPointerUpEvent   += this.OnCardPointerUp;
            cardDragSwapUi.OnCardDragEvent        += this.OnCardDrag;
            cardDragSwapUi.OnCardDropEvent        += this.OnCardDrop;

            selectCardDialog.OnClickSelectCardEvent    += OnClickSelectCard;
            selectDiaDialog.OnClickSelectLegendiaEvent += OnClickSelectLegendia;
        }

        private void OnDisable()
        {
            ui.OnClickDecisionEvent      -= OnClickDecision;

            ui.OnClickCancelEvent        -= OnClickCancel;

            ui.OnClickEmptyCardEvent     -= OnClickEmptyCard;
            ui.OnClickEmptyLegendiaEvent -= OnClickEmptyLegendia;
            ui.OnClickLegendiaIconEvent  -= OnClickLegendiaIcon;

            cardDragSwapUi.OnCardPointerDownEvent -= this.OnCardPointerDown;
            cardDragSwapUi.OnCardPointerUpEvent   -= this.OnCardPointerUp;
            cardDragSwapUi.OnCardDragEvent        -= this.OnCardDrag;
            cardDragSwapUi.OnCardDropEvent        -= this.OnCardDrop;

            selectCardDialog.OnClickSelectCardEvent -= OnClickSelectCard;
            selectDiaDialog.OnClickSelectLegendiaEvent -= OnClickSelectLegendia;
        }
        private void OnClickDecision()
        {
            // Both lists are handed to PartyManager before SaveParty, which is then called with
            // the survival party type and index 0. The cancel path skips all three calls, so edits
            // made on this screen are dropped.
            PartyManager.SetupPartyMember(party);
            PartyManager.SetupPartyLegendia(partyLegendia);
            PartyManager.SaveParty(PartyManager.PartyType.SUVIVAL, 0);
            SceneChangeManager.SceneChange(SceneID.SurvivalCardView, SceneID.SurvivalTop);
        }
        private void OnClickCancel()
        {
            SceneChangeManager.SceneChange(SceneID.SurvivalCardView, SceneID.SurvivalTop);
        }
        private void OnCardPointerDown( GameObject obj)
        {
        }

        private void OnCardPointerUp( GameObject obj )
        {
            // ReleaseCard runs first so that ClickCard reflects this release. A non-null ClickCard
            // is treated as a tap on a placed card, which removes that card.
            cardDragSwapUi.ReleaseCard(obj);

            if (cardDragSwapUi.ClickCard != null)
            {
                obj.SetActive(false);

                //外す
                int no = cardDragSwapUi.GetClickCardIndex();
                // The slot is cleared before StuffingParty because the index from
                // GetClickCardIndex refers to positions before packing.
                party[no] = null;
                selectDiaDialog.Close();
                CardDialogOpen();
                StuffingParty();
                // The decision button stays usable only while at least one slot still holds a
                // card.
                decisionButton.interactable = party.Exists(c => c != null);
            }

        }

        private void OnCardDrag( GameObject obj )
        {
        }

        private void OnCardDrop( GameObject obj )
        {
        }

        //選択したカードを空き枠に入れる
        private void OnClickSelectCard(CardData card)
        {
            //UserCardを探す
            UserCardDto selectCard = selectCardDialog.GetSelectDto(card);

            int insertIdx = -1;
            // StuffingParty keeps empty slots at the end, so the first null is the slot right
            // after the last placed card. When every slot is full, insertIdx stays -1 and the
            // selection is not placed.
            for (int i=0; i<party.Count; i++)
            {
                //空いているPartyがあれば挿入
                if (party[i] == null)
                {
                    party[i] = selectCard;
                    insertIdx = i;
                    break;
                }
            }

            //差し込みを更新
            if( insertIdx != -1 )
            {
                cardDragSwapUi.SetupPartyCard(insertIdx,selectCard);
            }

            CardDialogOpen();
            decisionButton.interactable = party.Count == 0 ? false : true;
        }

        private void OnClickSelectLegendia(UserLgdDto legendia)
        {
            int insertIdx = -1;

            // Legendia slots are not packed, so a hole left by OnClickLegendiaIcon is refilled
            // before any later slot.
            for (int i = 0; i < partyLegendia.Count; i++)
            {
                //空いているPartyがあれば挿入
                if (partyLegendia[i] == null)
                {
                    partyLegendia[i] = legendia;
                    insertIdx = i;
                    break;
                }
            }

            //差し込みを更新
            if (insertIdx != -1)
            {
                ui.InitializeLegendiaIcon(insertIdx, legendia);
            }

            LegendiaDialogOpen();
        }

        public void OnClickLegendiaIcon(UserLgdDto legendia)
        {
            // Finds the slot by the legendia's id, then empties it and hides its icon. The
            // legendia dialog is reopened so its list refreshes.
            int index = ui.GetLegendiaIcon(legendia);

            partyLegendia[index] = null; //くり抜く

            ui.InitializeLegendiaIcon(index, null);
            selectCardDialog.Close();
            LegendiaDialogOpen();
        }

        /// <summary>
        /// The slot number is not used: a card chosen afterwards still goes into the first empty
        /// slot in OnClickSelectCard.
        /// </summary>
        public void OnClickEmptyCard(int no)
        {
            //レジェンディアが開いてたら閉じる
            selectDiaDialog.Close();
            CardDialogOpen();
        }
        public void OnClickEmptyLegendia(int no)
        {
            selectCardDialog.Close();
            LegendiaDialogOpen();
        }

        //――――――――――――――――――――――――――――――――――
        //機能処理
        //――――――――――――――――――――――――――――――――――

        //カードを詰める
        public void StuffingParty()
        {
            // Removes nulls one at a time, since List.Remove drops only the first match, and
            // counts them. It then appends the same number, so the slot count is unchanged. For
            // example, [A, null, B, null] becomes [A, B] after two removals and [A, B, null, null]
            // after padding.
            int result = 0;

            while(true){
                var isRemove = party.Remove(null);
                if(isRemove == false) {
                    break;
                } else {
                    result++;
                }
            }

            for(int i = 0; i < result; i++) {
                party.Add(null);
            }

            // Reloads the drag view from the packed list so card positions on screen match party
            // indices again.
            cardDragSwapUi.Load(party);
        }
       
    }
}
