/*
 * Fills one stage button with its name, energy cost, new badge, clear state and reward action.
 * Initialize sets all of these in one pass. Later, SetNewFlag can change only the new badge, and
 * the private duration helper formats the clear time.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


namespace Sentai
{
    /// <summary>
    /// ステージ一個分のボタンで持っておくデータ
    /// </summary>
    public class StageButtonData : CustomMonoBehaviour
    {
        /// <summary>
        /// ステージ名
        /// </summary>
        [SerializeField]
        private Text stageTitleText;


        /// <summary>
        /// クリアアイコン
        /// </summary>
        [SerializeField]
        GameObject clearIconObject;

               
        /// <summary>
        /// Newアイコン
        /// </summary>
        [SerializeField]
        GameObject newIconObject;


        /// <summary>
        /// 報酬画面を開く
        /// </summary>
        [SerializeField]
        private Button rewardButton;


        /// <summary>
        /// クリア
        /// </summary>
        [SerializeField]
        private Text clearText;
        /// <summary>
        /// クリアタイム
        /// </summary>
        [SerializeField]
        private Text clearTime;
        /// <summary>
        /// 消費EN
        /// </summary>
        [SerializeField]
        Text Energy;
        

        public void Initialize(MStage stage, System.Action<MStage> onRewardEvent)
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
            // The energy cost is shown as a plain integer string.
            Energy.text = stage.energy.ToString();

            //new・クリアアイコン表示。
            int lastClearStageId = ServerData.Get<int>("stageid_" + stage.stageId, -1);

            // The badge shows when the saved value under "stageid_<id>" differs from this stage's
            // id. The default of -1 applies when nothing is saved, so a stage with no saved record
            // always shows the badge.
            bool newIcon = (lastClearStageId != stage.stageId);
            newIconObject.SetActive(newIcon);



            // A stage counts as cleared only if it is marked clear and also has a nonzero recorded
            // time. A clear with time 0 falls into the placeholder branch.
            if (WarsManager.IsClear(stage.stageId) && (WarsManager.ClearTime(stage.stageId) != 0 ) )
            {
                // The clear icon is only switched on here. The other branch leaves it in whatever
                // state the prefab or an earlier call left it.
                clearIconObject.SetActive(true);
                clearTime.text = duration(WarsManager.ClearTime(stage.stageId));
                clearText.color = new Color(1, 1, 1);
                clearTime.color = new Color(1, 1, 1);
            }
            else
            {
                clearTime.text = "--:--:--";
                // This gray is 146/255 on each channel and marks an uncleared stage. The cleared
                // branch uses pure white instead.
                clearText.color = new Color(146.0f / 255.0f, 146.0f / 255.0f, 146.0f / 255.0f);
                clearTime.color = new Color(146.0f / 255.0f, 146.0f / 255.0f, 146.0f / 255.0f);
                
            }

            if (rewardButton != null)
            {
                // The closure captures this stage, so the click reports the stage this button was
                // built for.
                rewardButton.onClick.AddListener(() =>
                {
                    if (onRewardEvent != null)
                    {
                        onRewardEvent(stage);
                    }
                });
            }
            
            
        }

        /// <summary>
        /// NewIconを設定する
        /// </summary>
        /// <param name="flag"></param>
        public void SetNewFlag(bool flag)
        {
            newIconObject.SetActive(flag);
        }

        /// <summary>
        /// ミリ秒から H:MM:SS の文字列に変換
        /// </summary>
        private string duration(long msec)
        {
            // Integer division truncates at each step. For 3723456 ms: hour = 1, minute = (3723456
            // - 3600000) / 60000 = 2, second = (123456 - 120000) / 1000 = 3, giving "1:02:03".
            long hour = msec / 1000 / 60 / 60;
            long minute = (msec - hour * 1000 * 60 * 60) / 1000 / 60;
            long second = (msec - hour * 1000 * 60 * 60 - minute * 1000 * 60) / 1000;

            // Only minutes and seconds get zero padding. Hours print at any width, so 100 hours
            // gives "100:00:00".
            string minuteStr = (minute < 10) ? "0" : string.Empty;
            string secondStr = (second < 10) ? "0" : string.Empty;

            return hour + ":" + minuteStr + minute + ":" + secondStr + second;
        }
    }
}
