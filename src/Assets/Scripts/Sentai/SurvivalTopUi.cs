/*
 * Turns the survival top screen's button presses into C# events. Each public OnClick method raises
 * its matching event and does nothing when the event has no subscribers. SurvivalTopManager
 * subscribes to every event here except OnClickSSSEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using uTools;

namespace Sentai
{
    /// <summary>
    /// [SurvivalTopUi]
    /// サバイバルのTOP画面UI操作クラス
    /// </summary>
    public class SurvivalTopUi : CustomMonoBehaviour
    {
        [SerializeField]
        GameObject DialogScroll;

        [SerializeField]
        private Text HoldingPeriod;
        [SerializeField]
        private Text WappenRank;
        [SerializeField]
        private Text Ranking;
        [SerializeField]
        private Text SurvivalLevel;
        [SerializeField]
        private Text Experiences;
        [SerializeField]
        private GameObject[] StartingMembers;

        [SerializeField]
        Button mapSelectButton;

        [SerializeField]
        Button editButton;

        [SerializeField]
        Button startButton;

        [SerializeField]
        Button rewardButton;

        [SerializeField]
        Button backButton;

        [SerializeField]
        Button detailButton;

        [SerializeField]
        private Button shopButton;

        [SerializeField]
        Button sssButton;

        /// <summary>
        /// Raised by OnClickMapSelect; SurvivalTopManager handles it by changing to the map select
        /// scene.
        /// </summary>
        public event Action OnClickMapSelectEvent;

        public event Action OnClickEditEvent;

        /// <summary>
        /// Raised by OnClickStart; the manager's handler loads the survival stage scene.
        /// </summary>
        public event Action OnClickStartEvent;

        /// <summary>
        /// Raised by OnClickReward; the manager opens the dialog in the REWARD pattern.
        /// </summary>
        public event Action OnClickRewardEvent;

        public event Action OnClickBackEvent;

        /// <summary>
        /// Raised by OnClickDetail; the manager opens the same dialog in the DETAIL pattern.
        /// </summary>
        public event Action OnClickDetailEvent;

        /// <summary>
        /// Raised by OnClickShop; the manager sets the shop mode and return page before changing
        /// scene.
        /// </summary>
        public event Action OnClickShopEvent;

        public event Action OnClickSSSEvent;

        public void Initialize()
        {

        }

        public void OnClickMapSelect()
        {
            // An event with no subscribers is null, and calling Invoke on it would throw
            // NullReferenceException; every handler below uses the same guard.
            if(OnClickMapSelectEvent != null)
            {
                OnClickMapSelectEvent.Invoke();
            }
        }

        public void OnClickEdit()
        {
            if (OnClickEditEvent != null)
            {
                OnClickEditEvent.Invoke();
            }
        }

        public void OnClickStart()
        {
            if (OnClickStartEvent != null)
            {
                OnClickStartEvent.Invoke();
            }
        }

        public void OnClickReward()
        {
            if (OnClickRewardEvent != null)
            {
                OnClickRewardEvent.Invoke();
            }
        }

        public void OnClickDetail()
        {
            if (OnClickDetailEvent != null)
            {
                OnClickDetailEvent.Invoke();
            }
        }

        public void OnClickShop()
        {
            if (OnClickShopEvent != null)
            {
                OnClickShopEvent.Invoke();
            }
        }

        public void OnClickSSS()
        {
            if (OnClickSSSEvent != null)
            {
                OnClickSSSEvent.Invoke();
            }
        }

        public void OnClickBack()
        {
            if (OnClickBackEvent != null)
            {
                OnClickBackEvent.Invoke();
            }
        }
    }
}
