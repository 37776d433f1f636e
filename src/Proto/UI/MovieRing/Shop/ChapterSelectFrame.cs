/*
 * Builds the horizontal list of chapter buttons from the current events and reports clicks through
 * OnClickChapterButtonEvent. Each Initialize call first destroys the buttons from the previous
 * call, which are tracked in createChapterList. It then clones the prefab once per event, skipping
 * chapter 201. Each clone gets a banner sprite made from a texture fetched by asset path, and a
 * click listener that plays a sound and forwards the button.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;


namespace Sentai
{
    /// <summary>
    /// チャプタ選択画面。
    /// 現在開催中のイベントデータから、ボタンを生成する
    /// </summary>
    public class ChapterSelectFrame : CustomMonoBehaviour
    {
        /// <summary>
        /// ボタンオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject chapterObjectPrefab;

        /// <summary>
        /// ボタンを設置する場所
        /// </summary>
        [SerializeField]
        private Transform chapterArea;


        /// <summary>
        /// ScrollRect
        /// </summary>
        [SerializeField]
        ScrollRect scrollRect;

        //--------------------------------------------------
        // Action.
        //--------------------------------------------------

        /// <summary>
        /// チャプタサム起動操作
        /// </summary>
        public Action<ChapterButtonData> OnClickChapterButtonEvent;


        //--------------------------------------------------
        // 作成したオブジェクトの保持するリスト.
        //--------------------------------------------------
        private List<GameObject> createChapterList = new List<GameObject>();
        
        //--------------------------------------------------
        // 初期化.
        //--------------------------------------------------
        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="eventList">イベント情報リスト</param>
        public void Initialize(List<EventDto> eventList)
        {
            // A null list gives a count of 0. Old buttons are still destroyed and the scroll is
            // still reset, which leaves the area empty.
            int count = 0;

            if (eventList != null)
            {
                count = eventList.Count;
            }

            // 前回開いたものは削除する.
            DestoryAllObject();


            if (chapterObjectPrefab != null && chapterArea != null)
            {
                // The prefab acts as a hidden template. Only the clones, activated below, appear
                // as buttons.
                chapterObjectPrefab.SetActive(false);

                for (int i=0; i<count; ++i)
                {
                    // デイリーは表示しない
                    if (eventList[i].chapterId == 201)
                    {
                        continue;
                    }

                    GameObject obj = (GameObject)GameObject.Instantiate(chapterObjectPrefab);
                    obj.transform.SetParent(chapterArea.transform);
                    obj.transform.localScale = Vector3.one;
                    // The clone is placed at local (1, 1, 1) at unit scale under the button area.
                    obj.transform.localPosition = Vector3.one;
                    obj.SetActive(true);


                    Sprite sprite = null;
                    // The banner path depends only on the chapter id. For example, chapter 12 uses
                    // "s/banner_small_12" in the warsbanner bundle.
                    string assetPath = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.warsbanner, "s/banner_small_" + eventList[i].chapterId);
                    Texture2D texture = ResourceManager.GetAsset<Texture2D>(assetPath);
                    // If the texture is not found, the button is still made, but with a null
                    // sprite.
                    if (texture != null)
                    {
                        // The sprite spans the whole texture with a centered pivot.
                        sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    }

                    ChapterButtonData buttonData = obj.GetComponent<ChapterButtonData>();
                    buttonData.Initialize(eventList[i], sprite);

                    // buttonData is declared inside the loop, so each listener forwards its own
                    // button.
                    buttonData.GetComponent<Button>().onClick.AddListener(() => {

                        AtomSoundManager.PlaySe(SeCue.button_scroll);

                        if (OnClickChapterButtonEvent != null)
                        {
                            OnClickChapterButtonEvent(buttonData);
                        }

                    });

                    // Only tracked clones are destroyed by DestoryAllObject. The prefab is not in
                    // this list.
                    createChapterList.Add(obj);
                }
            }

            // A horizontal value of 1.0 scrolls the view to its right end.
            scrollRect.horizontalNormalizedPosition = 1.0f;
        }

        //--------------------------------------------------
        // 全て削除.
        //--------------------------------------------------
        /// <summary>
        /// 全てのボタンを削除
        /// </summary>
        public void DestoryAllObject()
        {
            foreach (GameObject obj in createChapterList)
            {
                // Unity's Destroy takes effect at the end of the frame. Clearing the list right
                // away still drops every reference here.
                Destroy(obj);
            }

            createChapterList.Clear();
        }

        //--------------------------------------------------
        // ボタンクリック時.
        //--------------------------------------------------
        /// <summary>
        /// ボタンをクリックした時に実行されるイベント。
        /// ボタン側から、このメソッドを呼ぶ。
        /// </summary>
        /// <param name="data"></param>
        public void OnClickChapterButton(ChapterButtonData data)
        {
            // Does the same forwarding as the listener attached in Initialize, but without the
            // sound.
            if(OnClickChapterButtonEvent != null)
            {
                OnClickChapterButtonEvent(data);
            }
        }
    }
}
