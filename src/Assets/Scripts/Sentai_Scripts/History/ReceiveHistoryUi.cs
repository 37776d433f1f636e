/*
 * Builds the scrolling receive history list with one HistoryData row per PlayerManager.PresentList
 * entry, newest first. A placeholder object is shown whenever no rows exist. It also sets the
 * title, loads the background sprite and forwards the close button through OnClickCloseEvent,
 * which ReceiveHistoryManager subscribes to. presentDataList tracks the spawned rows so
 * CleanPresentObject can destroy them before the list is rebuilt.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Sentai
{
    public class ReceiveHistoryUi : CustomMonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Image bdImage;


        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private GameObject scrollView;
        [SerializeField]
        private GameObject presentNodata;

        [SerializeField]
        private GameObject presentPrefab;

        [SerializeField]
        private Text titleText;

        [SerializeField]
        private UnityEngine.UI.Button backButton;

        private List<HistoryData> presentDataList = new List<HistoryData>();
        public event Action OnClickCloseEvent;

        public void Initialize()
        {
            CleanPresentObject();
            // A value of 1 is the top of a vertical ScrollRect, so the list opens at the newest
            // entry.
            scrollRect.verticalNormalizedPosition = 1f;
            CreateListView();
            titleText.text = TextManager.GetExternalConstText("ReceiveHistoryTitle",
                "受け取り履歴（過去３ヶ月分）");

            List<string> pathList = new List<string>();
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.uibackground, "friends_bg"));

            StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray(), () =>
            {
                //bg
                if (bdImage != null)
                {
                    // The texture is wrapped in a sprite that covers the whole image with a
                    // centered pivot. If no texture comes back, the previous sprite stays.
                    Texture2D backGroundImage = ResourceManager.GetAsset<Texture2D>(pathList[0]);
                    if (backGroundImage != null)
                    {
                        Sprite backImage = Sprite.Create(backGroundImage,
                            new Rect(0, 0, backGroundImage.width, backGroundImage.height), new Vector2(0.5f, 0.5f));
                        bdImage.sprite = backImage;
                    }
                }
            }));
        }

        // 表示用リストを生成
        public void CreateListView()
        {
            CleanPresentObject();
            // 時刻順で並び換え
            PlayerManager.PresentList.Sort((a, b) => { return b.receivedMsTime.CompareTo(a.receivedMsTime); });
            // The sort above reorders the shared PlayerManager.PresentList in place, descending by
            // receivedMsTime. Entries with time 0, which show a dash, therefore end up last.
            for (int i = 0; i < PlayerManager.PresentList.Count; i++)
            {
                AddReceivedObject(PlayerManager.PresentList[i]);
            }
        }

        public void AddReceivedObject(UserPresentDto presentData)
        {
            GameObject card = GameObject.Instantiate(presentPrefab);
            card.transform.SetParent(scrollView.transform);
            // SetParent keeps world scale by default, so the scale is reset to one after
            // reparenting.
            card.transform.localScale=Vector3.one;
            card.SetActive(true);

            // The prefab must carry a HistoryData component. The row is tracked before Initialize
            // so a later CleanPresentObject can remove it.
            HistoryData data = card.GetComponent<HistoryData>();
            presentDataList.Add(data);
            data.Initialize(presentData);

            UpdateNodata();
        }

        public void CleanPresentObject()
        {
            for (int i = 0; i < presentDataList.Count; i++)
            {
                // Destroy takes effect at the end of the frame, but the list is cleared at once,
                // so UpdateNodata sees zero rows immediately.
                GameObject.Destroy(presentDataList[i].gameObject);
            }
            presentDataList.Clear();
            UpdateNodata();
        }

        private void UpdateNodata()
        {
            bool flag;
            if (presentDataList.Count == 0)
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
            presentNodata.SetActive(flag);
        }

        public void OnClickClose()
        {
            if (OnClickCloseEvent != null)
            {
                OnClickCloseEvent();
            }
        }
    }
}
