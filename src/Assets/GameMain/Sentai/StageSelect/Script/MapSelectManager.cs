/*
 * Routes the map selection screen's back button to a scene change from map selection to the
 * survival top screen. The handler is attached on enable and removed on disable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Sentai
{
    /// <summary>
    /// マップ選択画面
    /// </summary>
    public class MapSelectManager : SingletonMonoBehaviour<MapSelectManager>
    {
        #region SerializeField

        [SerializeField]
        private MapSelectUi ui;

        #endregion

        private void OnEnable()
        {
            ui.OnClickBackEvent += OnClickBack;
        }

        private void OnDisable()
        {
            ui.OnClickBackEvent -= OnClickBack;
        }

        public void Initialize()
        {

        }

        private void OnClickBack()
        {
            SceneChangeManager.SceneChange(SceneID.MapSelect, SceneID.SurvivalTop);
        }
    }
}
