/*
 * Runs the survival stage scene. While enabled, it subscribes to SurvivalUi button events and to
 * the SurvivalDialog OK event, and it unsubscribes when disabled. Move, search and rest each fetch
 * an event from SurvivalData into survivalEventData and open the confirmation dialog; move and
 * search stop first when SurvivalUi.EnergyCheck finds too little energy. On OK the stored event is
 * applied through SurvivalUi.UpdateSurvival, and Update has SurvivalUi step the player along the
 * route every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
    /// <summary>
    /// [SurvivalManager]
    /// サバイバルシーンマネージャー
    /// </summary>
    public class SurvivalManager : SingletonMonoBehaviour<SurvivalManager>
    {
        [SerializeField]
        SurvivalUi ui;

        [SerializeField]
        SurvivalDialog survivalDialog;

        /// <summary>
        /// Holds the last event fetched by a button press; SurvivalDialogOpen and OnClickOk read
        /// it. It is null until the first move, search or rest.
        /// </summary>
        SurvivalEvent survivalEventData = null;

        bool battleFlag = false;

        /// <summary>
        /// Initializes SurvivalData, whose Instance the button handlers read to get events.
        /// </summary>
        void AwakeSingleton()
        {
            SurvivalData.Init();
        }

        void OnEnable()
        {
            ui.OnClickMoveEvent += OnClickMove;
            ui.OnClickSearchEvent += OnClickSearch;
            ui.OnClickRestEvent += OnClickRest;
            ui.OnClickItemEvent += OnClickItem;
            ui.OnClickBackEvent += OnClickBack;
            ui.OnClickPlayerEvent += OnClickPlayer;
            ui.OnClickCheckPointEvent += OnClickCheckPoint;
            survivalDialog.OnClickOkEvent += OnClickOk;
        }

        void OnDisable()
        {
            ui.OnClickMoveEvent -= OnClickMove;
            ui.OnClickSearchEvent -= OnClickSearch;
            ui.OnClickRestEvent -= OnClickRest;
            ui.OnClickItemEvent -= OnClickItem;
            ui.OnClickBackEvent -= OnClickBack;
            ui.OnClickPlayerEvent -= OnClickPlayer;
            ui.OnClickCheckPointEvent -= OnClickCheckPoint;
            survivalDialog.OnClickOkEvent -= OnClickOk;
        }

        void Update()
        {
            ui.UpdatePlayerPostion();
        }

        public void Initialize()
        {
            ui.Initialize();
            AtomSoundManager.LoadSe(SeCueSheet.Common, true);
        }

        public void Reset()
        {
            ui.Reset();
            battleFlag = false;
        }

        /// <summary>
        /// The hint comes from the stored event, so survivalEventData must be set before this call.
        /// </summary>
        void SurvivalDialogOpen(string confirm)
        {
            string hint = survivalEventData.hintText;
            survivalDialog.SetActiveSurvivalDialog(true, confirm, hint);
        }

        void OnClickMove()
        {
            survivalEventData = SurvivalData.Instance.GetMoveEvent();
            // When energy is short, the check shows its own message and no dialog opens, but the
            // field still holds the new event.
            if (!ui.EnergyCheck(survivalEventData.stamina))
            {
                return;
            }
            string confirm = "目的地に向かって進みます。よろしいですか？";
            SurvivalDialogOpen(confirm);
            battleFlag = true;
        }

        void OnClickSearch()
        {
            survivalEventData = SurvivalData.Instance.GetSearchEvent();
            if (!ui.EnergyCheck(survivalEventData.stamina))
            {
                return;
            }
            string confirm = "探索します。よろしいですか？";
            SurvivalDialogOpen(confirm);
            battleFlag = false;
        }

        void OnClickRest()
        {
            // Rest has no energy check, so it can be chosen at any energy level.
            survivalEventData = SurvivalData.Instance.GetRestEvent();
            string confirm = "休みます。よろしいですか？";
            SurvivalDialogOpen(confirm);
            battleFlag = false;
        }

        void OnClickItem()
        {
            battleFlag = false;
        }

        void OnClickBack()
        {
            SceneChangeManager.SceneChange(SceneID.Survival, SceneID.SurvivalTop);
        }

        void OnClickPlayer()
        {
            SceneChangeManager.SceneChange(SceneID.Survival, SceneID.TeamCheck);
        }

        void OnClickCheckPoint()
        {
            
        }

        void OnClickOk()
        {
            ui.UpdateSurvival(survivalEventData);
            if (battleFlag)
            {
            }
        }

        /// <summary>
        /// Darkens the screen with the filter and waits one second, then requests the battle; the
        /// scene changes in the completion callback.
        /// </summary>
        IEnumerator SelectBattleCoroutine()
        {
            ui.SetActiveFilter(true);
            yield return new WaitForSeconds(1.0f);
            SceneChangeManager.CurrentStageIndex = 11001;
            BattleRequest.Start(SceneChangeManager.CurrentStageIndex, 0, SelectBattleCoroutineComplete);
        }

        void SelectBattleCoroutineComplete()
        {
            SceneChangeManager.SceneChange(SceneID.SurvivalTop, SceneID.Battle);
        }
    }
}
