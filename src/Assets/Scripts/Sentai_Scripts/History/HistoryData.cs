/*
 * Fills one row of the receive history list from a UserPresentDto. The present type decides
 * whether a small icon with a quantity or a large card picture is shown, and the icon sprite is
 * assigned only after its asset finishes loading. The row also writes the reason message and a
 * relative receive time built by laterDuration. ReceiveHistoryUi calls Initialize once per row,
 * right after instantiating the prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Sentai
{
    public class HistoryData : CustomMonoBehaviour
    {
        [SerializeField]
        private ReceiveHistoryUi ui;
        [SerializeField]
        private Text message;
        [SerializeField]
        private Text time;
        [SerializeField]
        private GameObject card;

        [SerializeField]
        private Image icon;
        [SerializeField]
        private Text iconText;

        [SerializeField]
        private Type presentType;
        [SerializeField]
        private Sprite[] iconImage;

        /// <summary>
        /// Subtracting this from the UTC now in laterDuration gives the current Unix time in
        /// milliseconds, the same scale as receivedMsTime.
        /// </summary>
        private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);


        public void Initialize(UserPresentDto presentDto)
        {
            // present icon
            if (presentDto.presentType == "GEM" || presentDto.presentType == "ITEM")
            {
                // Small-icon layout: the card image is hidden and the quantity shown. ITEM passes
                // presentId as the icon id, while GEM always uses 0. Types other than the four
                // handled here get no icon setup at all.
                card.gameObject.SetActive(false);
                string[] iconPass = new string[1];
                iconPass[0] = IconManager.smallIconTextureAssetPath(presentDto.presentType, presentDto.presentType == "ITEM" ? (int)presentDto.presentId : 0);
                StartCoroutine(ResourceManager.LoadAssets(iconPass, () =>
                {
                    icon.sprite = IconManager.GetItemIcon(iconPass[0]);
                }));

                iconText.text = presentDto.presentQuantity.ToString();
            }
            else if (presentDto.presentType == "CARD" || presentDto.presentType == "LGD")
            {
                // Large-icon layout for CARD and LGD: the small icon and quantity are hidden.
                // Because id 0 is always passed, every present of one type shows the same picture.
                icon.gameObject.SetActive(false);
                iconText.gameObject.SetActive(false);
                string[] iconPass = new string[1];
                iconPass[0] = IconManager.largeIconTextureAssetPath(presentDto.presentType, 0);
                StartCoroutine(ResourceManager.LoadAssets(iconPass, () =>
                {
                    card.GetComponent<Image>().sprite = IconManager.GetItemIcon(iconPass[0]);
                }));
            }

            message.text = presentDto.reason + "報酬です。";

            // 受け取り時間表示
            if (presentDto.receivedMsTime > 0)
            {
                // A receivedMsTime of 0 or less is treated as no receive time and shown as a dash.
                time.text = laterDuration(presentDto.receivedMsTime);
            }
            else
            {
                time.text = "-";
            }
        }

        /// <summary>
        /// Returns the elapsed time in its largest whole unit. Example: 90,061,000 ms elapsed gives
        /// hour 25, min 1 and sec 1; 25 / 24 = 1, so the result is 1日前. 125,000 ms gives 2分前. A
        /// future timestamp makes every part zero or negative, so after the clamp it falls through
        /// to 0秒前.
        /// </summary>
        private string laterDuration(long msec)
        {
            DateTime now = DateTime.Now;
            now = now.ToUniversalTime();
            TimeSpan sub = now - UNIX_EPOCH;
            long elapsedMsec = (long)sub.TotalMilliseconds - msec;

            long hour = elapsedMsec / 3600000; // 60[sec] * 60[min] * 1000
            long min = (elapsedMsec - hour * 3600000) / 60000; // 60[sec] * 1000
            long sec = (elapsedMsec - hour * 3600000 - min * 60000) / 1000; // 1000
            if (sec < 0)
            {
                sec = 0;
            }

            if (hour / 24 > 0)
            {
                return (hour / 24) + "日前";
            }

            if (hour > 0)
            {
                return hour + "時間前";
            }

            if (min > 0)
            {
                return min + "分前";
            }

            return sec + "秒前";
        }
    }
}
