/*
 * Draws the legendia slots of the survival party screen and turns its button clicks into Action
 * events. Each legendia slot uses the same index in three parallel arrays: an icon, an empty-slot
 * button and a description text. Filling or clearing a slot switches which of these is shown and
 * usable. Clicks on buttons or icons are forwarded to whatever subscribed to the matching event,
 * and nothing happens when no one has.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Sentai
{
    public class SurvivalCardViewUi : CustomMonoBehaviour, IEventSystemHandler, IPreLoadAssetSettingEvent
    {
        //レベル
        [SerializeField]
        private Text levelText;
        //経験値
        [SerializeField]
        private Text expText;
        //コスト
        [SerializeField]
        private Text costText;

        /// <summary>
        /// selectedLegendia, legendiaEmptyButton and legendiaText must have the same length, since
        /// each slot index reads all three.
        /// </summary>
        [SerializeField]
        private LegendiaIcon[] selectedLegendia;
        [SerializeField]
        private Button[] legendiaEmptyButton;
        [SerializeField]
        private Text[] legendiaText;

        //決定
        public Action OnClickDecisionEvent;
        //キャンセル
        public Action OnClickCancelEvent;

        //レジェンディア選択
        public Action<UserLgdDto> OnClickLegendiaIconEvent;

        //特定の位置にカード選択ダイアログを開いたかどうか
        public Action<int> OnClickEmptyCardEvent;
        //特定の位置にレジェンディアダイアログを開いたかどうか
        public Action<int> OnClickEmptyLegendiaEvent;
        

        List<UserCardDto> settingCardDto;

        List<CardData> selectCardList;
        List<UserCardDto> dispSelectCard;


        IEnumerator Start()
        {
            return null;
        }

        public void Load(List<UserLgdDto> diaList)
        {
            //レジェンディアを初期化
            InitializeLegendiaIcon(diaList);
        }

        public int GetLegendiaIcon(UserLgdDto dia)
        {
            // Matches on tUserLegendia.id rather than object identity. Returns the first slot
            // index with that id, or -1 when none matches.
            for (int i = 0; i < selectedLegendia.Length; i++)
            {
                if (selectedLegendia[i].Legendia.tUserLegendia.id == dia.tUserLegendia.id)
                {
                    return i;
                }
            }
            return -1;
        }

        //レジェンディアの初期化
        public void InitializeLegendiaIcon(List<UserLgdDto> diaLis)
        {
            // Loops over the icon count and reads diaLis[i], so the list needs at least as many
            // entries as there are icons; empty slots are passed as null.
            for (int i = 0; i < selectedLegendia.Length; i++)
            {
                InitializeLegendiaIcon(i,diaLis[i]);
            }
        }

        public void InitializeLegendiaIcon(int index, UserLgdDto dia)
        {
            if (dia == null)
            {
                // Empty slot: hide the icon, clear its text and let the empty button be tapped.
                selectedLegendia[index].gameObject.SetActive(false);
                legendiaText[index].text = string.Empty;
                legendiaEmptyButton[index].interactable = true;
            }
            else
            {
                // Passing OnClickLegendiaIcon as the callback routes a tap on this icon to
                // OnClickLegendiaIconEvent.
                selectedLegendia[index].Initialize(dia, OnClickLegendiaIcon);
                selectedLegendia[index].DispName(false);
                selectedLegendia[index].gameObject.SetActive(true);
                legendiaText[index].text = dia.mLegendia.eDescription;

                // The empty button is disabled while the slot is filled, so taps go to the icon
                // instead.
                legendiaEmptyButton[index].interactable = false;
            }
        }


        public IEnumerator OnPreLoadAssetSetting()
        {
            yield break;
        }

        //決定
        public void OnClickDecision()
        {
            // Every handler below checks its event for null first, so a click with no subscriber
            // does nothing.
            if (OnClickDecisionEvent != null)
            {
                OnClickDecisionEvent();
            }
        }

        public void OnClickCancel()
        {
            if (OnClickCancelEvent != null)
            {
                OnClickCancelEvent();
            }
        }

        public void OnClickLegendiaIcon(UserLgdDto lefendia)
        {
            if (OnClickLegendiaIconEvent != null)
            {
                OnClickLegendiaIconEvent(lefendia);
            }
        }

        public void OnClickEmptyCard(int no)
        {
            if (OnClickEmptyCardEvent != null)
            {
                OnClickEmptyCardEvent(no);
            }
        }
        public void OnClickEmptyLegendia(int no)
        {
            if (OnClickEmptyLegendiaEvent != null)
            {
                OnClickEmptyLegendiaEvent(no);
            }
        }
    }

}
