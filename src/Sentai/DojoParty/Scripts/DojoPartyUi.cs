/*
 * Relays button taps on the dojo party screen to subscribers of its public events, which
 * DojoPartyManager registers in OnEnable. It also shows the chosen legendia in a single icon slot.
 * Each click handler raises its event only when a subscriber exists, so taps with no subscriber do
 * nothing. InitializeLegendiaIcon hides the icon when given null and otherwise shows the legendia,
 * with the icon's click wired back to OnClickLegendiaIcon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    public class DojoPartyUi : MonoBehaviour, IPreLoadAssetSettingEvent
    {
        #region フィールド
        [SerializeField]
        LegendiaIcon selectedLegendia;

		#endregion

		#region イベント
		public System.Action OnClickBattleStartEvent;
        public System.Action OnClickCancelEvent;
        public System.Action OnClickBossIconEvent;
        public System.Action<UserLgdDto> OnClickLegendiaIconEvent;
        public System.Action OnClickSelectCardEvent;
        public System.Action<int> OnClickEmptyCardEvent;
        public System.Action<int> OnClickEmptyLegendiaEvent;
        #endregion

        #region プロパティ

        #endregion

        #region メソッド
        /// <summary>
        /// Load runs here on Start and is also called by DojoPartyManager.Initialize; both times it
        /// hides the icon.
        /// </summary>
        private IEnumerator Start()
        {
            Load();
            yield break;
        }
        public void Load()
        {
            InitializeLegendiaIcon(null);
        }

        public IEnumerator OnPreLoadAssetSetting()
        {
            yield break;
        }
        private void Update()
        {

        }

        //選択中のレジェンディアアイコンを初期化
        public void InitializeLegendiaIcon(UserLgdDto legendia)
        {
            // With no icon assigned in the inspector, the call does nothing.
            if (selectedLegendia != null)
            {
                if (legendia != null)
                {
                    // Clicking the icon calls OnClickLegendiaIcon, which raises
                    // OnClickLegendiaIconEvent with this legendia.
                    selectedLegendia.Initialize(legendia, OnClickLegendiaIcon);
                    selectedLegendia.DispName(false);
                    selectedLegendia.gameObject.SetActive(true);
                }
                else
                {
                    selectedLegendia.gameObject.SetActive(false);
                }
            }
        }
        #region イベント処理
        //! 戦闘開始ボタンクリック
        public void OnClickBattleStart()
        {
            if (OnClickBattleStartEvent != null)
            {
                OnClickBattleStartEvent();
            }
        }

        //キャンセルボタンの処理
        public void OnClickCancel()
        {
            if (OnClickCancelEvent != null)
            {
                OnClickCancelEvent();
            }
        }

        //ボスアイコンの処理
        public void OnClickBossIcon()
        {
            if (OnClickBossIconEvent != null)
            {
                OnClickBossIconEvent();
            }
        }

        //リーダーイコン押した時の処理
        public void OnClickLegendiaIcon(UserLgdDto lefendia)
        {
            if (OnClickLegendiaIconEvent != null)
            {
                OnClickLegendiaIconEvent(lefendia);
            }
        }

        //空イコン押したとき
        public void OnClickEmptyCard(int no)
        {
            if (OnClickEmptyCardEvent != null)
            {
                OnClickEmptyCardEvent(no);
            }
        }

        //空イコン押したとき
        public void OnClickEmptyLegendia(int no)
        {
            if (OnClickEmptyLegendiaEvent != null)
            {
                OnClickEmptyLegendiaEvent(no);
            }
        }

        #endregion
        #endregion
    }
}
