/*
 * Fills a story map stage button with the stage name, a new badge and a clear icon. It uses the
 * same saved "stageid_" record and WarsManager clear check as the stage buttons with rewards. No
 * timer, energy or click handling is set here. SetNewFlag can later override only the badge.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Sentai
{
    /// <summary>
    /// 物語マップボタンデータ
    /// </summary>
    public class MovieButtonData : CustomMonoBehaviour
    {
        /// <summary>
        /// ステージ名
        /// </summary>
        [SerializeField]
        private Text stageTitleText;



        /// <summary>
        /// Newアイコン
        /// </summary>
        [SerializeField]
        GameObject newIconObject;

        /// <summary>
        /// クリアアイコン
        /// </summary>
        [SerializeField]
        GameObject clearIconObject;


        /// <summary>
        /// ステージ情報
        /// </summary>
        public void Initialize(MStage stage)
        {
            string stageTitle = string.Empty;

            if (stage != null)
            {
                stageTitle = stage.name;
            }

            if (stageTitleText != null)
            {
                stageTitleText.text = stageTitle;
            }
            
            //new・クリアアイコン表示。
            int lastClearStageId = ServerData.Get<int>("stageid_" + stage.stageId, -1);
            
            // The badge shows unless the saved record equals this stage id. The -1 default makes
            // unsaved stages show it.
            bool newIcon = (lastClearStageId != stage.stageId);
            newIconObject.SetActive(newIcon);

            // Any clear enables the icon, with no clear-time requirement. Nothing here hides the
            // icon for uncleared stages.
            if (WarsManager.IsClear(stage.stageId))
            {
                clearIconObject.SetActive(true);
            }
        }

        //--------------------------------------------------
        // 各種フラグやアイコン等.
        //--------------------------------------------------

        /// <summary>
        /// NewIconを設定する
        /// </summary>
        /// <param name="flag"></param>
        public void SetNewFlag(bool flag)
        {
            newIconObject.SetActive(flag);
        }

    }
}
