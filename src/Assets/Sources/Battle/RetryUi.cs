/*
 * End-of-battle dialog that sets a clear or game-over title and shows the next-stage button only
 * when it applies. Each button press is passed to a caller-subscribed event before the dialog
 * closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    public class RetryUi : BaseDialogUi
    {
        [ SerializeField ]
        private Text DialogTitle = null;

        [ SerializeField ]
        private Button nextButton = null;

        [ SerializeField ]
        private Button retryButton = null;

        [ SerializeField ]
        private Button returnButton = null;

        public event Action OnClickNextEvent;
        public event Action OnClickRetryEvent;
        public event Action OnClickReturnEvent;

        public void Init( Action openCallback = null )
        {
            DialogTitle.text = "ステージクリア";

            // Time-up and boss clear also count as clears, so they keep the clear title.
            bool isClear = SequenceManager.endCond == BattleRequest.Flag.BATTLE_CLEAR
            || SequenceManager.endCond == BattleRequest.Flag.TIME_UP
            || SequenceManager.endCond == BattleRequest.Flag.BOSS_CLEAR;
            if( BattleStageManager.mStage.nextStageId > 0 && isClear )
            {
                // 次のステージが存在しているか確認する
                if ( MasterDataStage.GetStageData( BattleStageManager.mStage.nextStageId ) != null )
                {
                    nextButton.gameObject.SetActive( true );
                }
            }
            else
            {
                // Reached for any non-clear result and also for a clear with no next stage, which
                // keeps the clear title but hides the button.
                if ( !isClear )
                {
                    DialogTitle.text = "ゲームオーバー";
                }
                nextButton.gameObject.SetActive( false );
            }

            OpenDialog();
            AtomSoundManager.PlaySe( SeCue.battle_retry );
        }

        public void OnClickNext()
        {
            AtomSoundManager.PlaySe( SeCue.button_touch );
            // Each handler fires its event first, if anyone has subscribed, and closes the dialog
            // afterwards.
            if ( OnClickNextEvent != null )
            {
                OnClickNextEvent();
            }
            CloseDialog();
        }

        public void OnClickRetry()
        {
            AtomSoundManager.PlaySe( SeCue.button_touch );
            if ( OnClickRetryEvent != null )
            {
                OnClickRetryEvent();
            }
            CloseDialog();
        }

        public void OnClickReturn()
        {
            AtomSoundManager.PlaySe( SeCue.button_cancel );
            if ( OnClickReturnEvent != null )
            {
                OnClickReturnEvent();
            }
            CloseDialog();
        }
    }
}
