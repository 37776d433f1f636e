/*
 * Runs the friend list scene. The SceneInitializer Initialize step queues four friend-related API
 * requests in one pack and waits frame by frame for the pack's completion callback. It then
 * initializes the UI and loads the common sound sheet, and OnStart enables back-key handling and
 * plays the window tween. Tab buttons switch the shown list while keeping the current sort, the
 * dropdown changes the sort for the current tab, and close returns to Home. BackSceneId is a
 * static stack where each read pops one pushed scene.
 */
using System.Collections.Generic;

namespace Sentai
{
    using System.Collections;

    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class FriendManager : SingletonMonoBehaviour<FriendManager>, SceneInitializer
    {
        [SerializeField]
        private FriendUi ui;

        [SerializeField]
        private WindowTweenUi windowTweenUi;

        private static Stack<SceneID> backSceneId = new Stack<SceneID>();

        /// <summary>
        /// False until OnStart runs, so BackKeyInput ignores the key while the scene is still
        /// loading.
        /// </summary>
        private bool backKeyStart = false;

        public static SceneID BackSceneId
        {
            get
            {
                return backSceneId.Pop();
            }
            set
            {
                backSceneId.Push(value);
            }
        }

        IEnumerator SceneInitializer.Initialize()
        {
            // Reset at the start of each initialization so the back key stays inactive until
            // OnStart.
            backKeyStart = false;

            // Cleared by the pack's completion callback; the loop below polls it once per frame.
            bool isLoading = true;

            var pack = Api.CreateReqeustQueuePack(() => { isLoading = false; });
            {
                // フレンド一覧
                PlayerManager.showFriend(pack);
                PlayerManager.RecommendFriendRequest(pack);
                PlayerManager.SendRequestFriend(pack);
                PlayerManager.ReceiveRequestFriend(pack);
            }
            Api.StartReqeustQueuePack(pack);

            while (isLoading)
            {
                yield return 0;
            }

            //　初期化
            ui.Initialize();

            //SE
            AtomSoundManager.LoadSe(SeCueSheet.Common, true);

            yield break;
        }

        IEnumerator SceneInitializer.OnStart()
        {
            backKeyStart = true;

            windowTweenUi.WindowTween();

            yield break;
        }

        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Remembers that Escape is already held, so one press triggers OnClickClose once rather
        /// than on every frame the key stays down.
        /// </summary>
        bool isPushBackKey = false;

        // Update is called once per frame
        void Update()
        {
        }


        /// <summary>
        /// バックキー
        /// </summary>
        void BackKeyInput()
        {

            if (!backKeyStart)
            {
                return;
            }

            if (SystemDialog.IsOpen)
            {
                // ダイアログ表示中は終了。
                return;
            }


            if (Input.GetKey(KeyCode.Escape))
            {
                if (!isPushBackKey)
                {
                    OnClickClose();
                    isPushBackKey = true;
                }
            }
            else
            {
                // Releasing the key re-arms the next press.
                isPushBackKey = false;
            }
        }

        /// <summary>
        /// Handlers are added here and removed in OnDisable, so each event has one subscription
        /// while the object is enabled.
        /// </summary>
        private void OnEnable()
        {
            // クリック
            ui.OnClickCloseEvent += OnClickClose;

            ui.OnClickFriendListEvent += OnClickFriendList;
            ui.OnClickRecommendUserEvent += OnClickRecommendUser;
            ui.OnClickSendRequestEvent += OnClickSendRequest;
            ui.OnClickReceiveRequestEvent += OnClickReceiveRequest;

            ui.OnClickOptionEvent += OnClickOption;

            ui.OnClickSearchEvent += OnClickSearch;

            // ドロップボックス
            ui.OnDropDownSortEvent += OnDropDownSort;
        }

        private void OnDisable()
        {
            // クリック
            ui.OnClickCloseEvent -= OnClickClose;

            ui.OnClickFriendListEvent -= OnClickFriendList;
            ui.OnClickRecommendUserEvent -= OnClickRecommendUser;
            ui.OnClickSendRequestEvent -= OnClickSendRequest;
            ui.OnClickReceiveRequestEvent -= OnClickReceiveRequest;

            ui.OnClickOptionEvent -= OnClickOption;

            ui.OnClickSearchEvent -= OnClickSearch;

            // ドロップボックス
            ui.OnDropDownSortEvent -= OnDropDownSort;
        }

        /// <summary>
        /// 戻るを押した時
        /// </summary>
        void OnClickClose()
        {
            AtomSoundManager.PlaySe(SeCue.button_cancel);
            // 遷移
            SceneChangeManager.SceneChange(SceneID.Friend, SceneID.Home);
        }

        /// <summary>
        /// フレンド一覧
        /// </summary>
        void OnClickFriendList(int num)
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            // The int from the UI is cast directly to FriendUi.ShowType, and the current
            // ui.SortType is kept, so switching tabs does not reset the sort.
            ui.setOpenProduct((FriendUi.ShowType)num, ui.SortType);
        }

        /// <summary>
        /// おすすめユーザ
        /// </summary>
        void OnClickRecommendUser(int num)
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            ui.setOpenProduct((FriendUi.ShowType)num, ui.SortType);
        }

        /// <summary>
        /// 申請中
        /// </summary>
        void OnClickSendRequest(int num)
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            ui.setOpenProduct((FriendUi.ShowType)num, ui.SortType);
        }

        /// <summary>
        /// 申請中
        /// </summary>
        void OnClickReceiveRequest(int num)
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            ui.setOpenProduct((FriendUi.ShowType)num, ui.SortType);
        }

        /// <summary>
        /// 招待
        /// </summary>
        void OnClickInvitation(int num)
        {
        }

        void OnClickOption()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);

            // The option button acts only on the SHOW and RESPOND tabs: it shifts the node type on
            // the first and removes all requests on the second; on other tabs only the sound
            // plays.
            if (ui.CurrentShow == FriendUi.ShowType.SHOW)
            {
                ui.shiftNodeType();
            }
            else if (ui.CurrentShow == FriendUi.ShowType.RESPOND)
            {
                ui.RemoveAllRequest();
            }
        }

        void OnClickSearch()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);

            ui.searchFriend();
        }

        /// <summary>
        /// フレンドホーム
        /// </summary>
        void OnClickHome()
        {
            AtomSoundManager.PlaySe(SeCue.button_cancel);
            // 遷移
            SceneChangeManager.SceneChange(SceneID.Friend, SceneID.FriendHome);
        }

        /// <summary>
        /// ドロップボックスのセレクトを変えた時のコール
        /// </summary>
        public void OnDropDownSort(int sortMode)
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);

            // Stored before refreshing so later tab switches reuse the chosen sort.
            ui.SortType = sortMode;

            ui.setOpenProduct(ui.CurrentShow, sortMode);
        }
    }
}
