/*
 * Holds the event behind one chapter banner button and shows its banner and remaining time.
 * Initialize must run before the getters. Without it, GetChapterId and GetDeckId return 0.
 * GetDeckId resolves the deck through the chapter id.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Sentai {
    /// <summary>
    /// チャプターボタンデータ
    /// イベント情報を保持し、ボタンにアタッチする。
    /// </summary>
    public class ChapterButtonData : CustomMonoBehaviour
    {
        /// <summary>
        /// バナー
        /// </summary>
        [SerializeField]
        private GameObject banner;

        /// <summary>
        /// 開催終了表示
        /// </summary>
        [SerializeField]
        private Text closeTime;

        /// <summary>
        /// イベント情報
        /// </summary>
        private EventDto eventData;
        /// <summary>
        /// Read-only. The event can only be replaced by calling Initialize again.
        /// </summary>
        public EventDto EventData
        {
            get { return eventData; }
        }


        /// <summary>
        /// イベント情報
        /// </summary>
        /// <param name="eventData">イベント情報</param>
        /// <param name="sprite">バナー画像</param>
        public void Initialize(EventDto eventData, Sprite sprite)
        {
            this.eventData = eventData;

            // Assumes the banner object carries an Image. A null sprite is assigned as is.
            banner.GetComponent<Image>().sprite = sprite;

            // An endTime of 0 means the event has no end. The remaining-time label is then hidden
            // and emptied.
            if (eventData.endTime != 0)
            {
                closeTime.gameObject.SetActive(true);
                closeTime.text = "残り期間" + CommonLib.LimitDuration(eventData.endTime);
            }
            else
            {
                closeTime.gameObject.SetActive(false);
                closeTime.text = string.Empty;
            }
        }

        /// <summary>
        /// チャプターＩＤを取得
        /// </summary>
        /// <returns></returns>
        public int GetChapterId()
        {
            // Returns 0 both with no event and with an event that has no chapter. Callers cannot
            // tell these cases apart from a real id of 0.
            if(eventData == null)
            {
                return 0;
            }

            if(eventData.mChapter == null)
            {
                Debug.Log("EventDtoにMChapterが無い");
                return 0;
            }

            return eventData.mChapter.chapterId;
        }

        /// <summary>
        /// イベントで指定されているデッキID
        /// </summary>
        public int GetDeckId()
        {
            if(eventData == null)
            {
                return 0;
            }

            // If the chapter is missing, this passes 0 to GetChapterDeckId rather than returning
            // early.
            return WarsManager.GetChapterDeckId(GetChapterId());
        }
    }
}
