/*
 * Shows the result of a friend search and sends a friend request to the found user. Initialize
 * shows either the found user or a not-found panel and remembers the user's friendUid. The request
 * button sends that id, refreshes all four friend lists in the same request pack and waits for
 * completion. It then closes the dialog and, once closing finishes, switches the friend UI to tab
 * 3.
 */
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Sentai
{
    public class FriendSearchDialogUi : BaseDialogUi
    {
        [SerializeField]
        private FriendUi ui;

        [SerializeField]
        private FriendData target;

        [SerializeField]
        private GameObject SearchResult;

        [SerializeField]
        private GameObject notFound;

        // 該当ユーザーのfriendUidを保存
        private int targetFriendId;

        public void Initialize(FriendDto targetUser)
        {
            // On null, only the not-found panel is shown and targetFriendId keeps its previous
            // value.
            if (targetUser != null)
            {
                SearchResult.SetActive(true);
                notFound.SetActive(false);

                target.Initialize(targetUser, ui, 1);

                this.targetFriendId = targetUser.friendUid;
            }
            else
            {
                SearchResult.SetActive(false);
                notFound.SetActive(true);
            }
        }

        public void onClickRequest()
        {
            StartCoroutine(RequestFriend());
        }

        IEnumerator RequestFriend()
        {
            bool isLoading = true;

            var pack = Api.CreateReqeustQueuePack(() => { isLoading = false; });
            {
                PlayerManager.RequestFriend(pack, this.targetFriendId);
                PlayerManager.showFriend(pack);
                PlayerManager.RecommendFriendRequest(pack);
                PlayerManager.SendRequestFriend(pack);
                PlayerManager.ReceiveRequestFriend(pack);

                // フレンド一覧

            }
            Api.StartReqeustQueuePack(pack);

            while (isLoading)
            {
                yield return 0;
            }

            // Subscribed before CloseDialog so the tab switch runs after the close completes.
            OnDialogCloseComplateEvent += () =>
            {
                ui.OnClickSendRequest(3);
            };

            CloseDialog();

            yield break;
        }

        public void onClickClose()
        {
            CloseDialog();
            this.gameObject.SetActive(false);
        }
    }
}
