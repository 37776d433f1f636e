/*
 * Runs the team check scene. Back returns to the survival stage. Give up asks for confirmation
 * first, and on yes it resets the SurvivalManager singleton and moves to the survival top scene.
 */
using UnityEngine;

namespace Sentai
{
    /// <summary>
    /// [TeamCheckManager]
    /// チーム確認画面シーンマネージャー
    /// </summary>
    public class TeamCheckManager : SingletonMonoBehaviour<TeamCheckManager>
    {
        [SerializeField]
        TeamCheckUi ui;

        void OnEnable()
        {
            ui.OnClickGiveUpEvent += OnClickGiveUp;
            ui.OnClickBackEvent += OnClickBack;
        }

        void OnDisable()
        {
            ui.OnClickGiveUpEvent -= OnClickGiveUp;
            ui.OnClickBackEvent -= OnClickBack;
        }

        public void Initialize()
        {
            
        }

        void OnClickGiveUp()
        {
            // Answering no only closes the dialog.
            SystemDialog.OpenDialogTwoButtons(string.Empty, "ギブアップしますか？", OnClickGiveUpYes, SystemDialog.CloseDialog);
        }

        void OnClickBack()
        {
            SceneChangeManager.SceneChange(SceneID.TeamCheck, SceneID.Survival);
        }

        void OnClickGiveUpYes()
        {
            // The reset and the scene change run only after the dialog has finished closing.
            SystemDialog.CloseDialog(() =>
            {
                SurvivalManager.Instance.Reset();
                SceneChangeManager.SceneChange(SceneID.TeamCheck, SceneID.SurvivalTop);
            });
        }
    }
}
