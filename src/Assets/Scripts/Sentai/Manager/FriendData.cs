/*
 * Fills one entry of a friend list with a friend's name, hero power and last login time, and shows
 * the buttons that fit the list it appears in. Each action button starts a coroutine that queues
 * one friend action, plus reloads of the friend, recommended, sent-request and received-request
 * lists, in a single request pack. The coroutine then waits for the pack's completion callback and
 * asks the owning FriendUi to show the matching list. targetFriendId, set by Initialize, is the
 * user every action applies to, so Initialize must run before any button is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    public class FriendData : MonoBehaviour
    {

        [SerializeField]
        FriendUi ui;

        [SerializeField]
        Text UserName;

        [SerializeField]
        CardModel cardModel;

        [SerializeField]
        Image cardImage;

        [SerializeField]
        NumberSetting heroPower;

        [SerializeField]
        Text lastLogin;

        [SerializeField]
        Text SurvivalPoint;

        [SerializeField]
        Button HomeButton;
        [SerializeField]
        Button RemoveButton;
        [SerializeField]
        Button RequestButton;
        [SerializeField]
        Button CancelButton;
        [SerializeField]
        Button ApprovalButton;
        [SerializeField]
        Button DenialButton;

        /// <summary>
        /// User id the action buttons send; 0 until Initialize runs.
        /// </summary>
        int targetFriendId = 0;

        /// <summary>
        /// Which list the entry belongs to. Initialize takes it as an int and compares it against
        /// these values.
        /// </summary>
        public enum ShowType
        {
            SHOW = 1,
            SEARCH = 2,
            SENDED = 3,
            RESPOND = 4,
        }
        //! 初期化
        public void Initialize(FriendDto friendDto, FriendUi friendUi, int type = ((int)ShowType.SHOW))
        {
            UserName.text = friendDto.name;
            heroPower.Setup(friendDto.heroPower);
            targetFriendId = friendDto.friendUid;
            ui = friendUi;
            MCard cardData = null;
            if (friendDto.cid > 0)
            {
                cardData = MasterDataCard.GetCardData(friendDto.cid);
            }
            lastLogin.text = "最終ログイン (" + CommonLib.LaterDuration(friendDto.lastLoginTime) + "前)";

            // The remove button starts hidden on every Initialize; OnClickOption toggles it.
            RemoveButton.gameObject.SetActive(false);
            // Chooses which buttons to show. A type outside these four values leaves the request,
            // cancel, approval and denial buttons as they were.
            switch (type)
            {
                case ((int)ShowType.SHOW):
                    RequestButton.gameObject.SetActive(false);
                    CancelButton.gameObject.SetActive(false);
                    ApprovalButton.gameObject.SetActive(false);
                    DenialButton.gameObject.SetActive(false);
                    CancelButton.onClick.AddListener(() =>
                    {
                        OnClickRemove();
                    });
                    break;
                case ((int)ShowType.SEARCH):
                    // Search results offer only the request button.
                    RequestButton.gameObject.SetActive(true);
                    CancelButton.gameObject.SetActive(false);
                    ApprovalButton.gameObject.SetActive(false);
                    DenialButton.gameObject.SetActive(false);
                    break;
                // Requests this user sent offer only the cancel button.
                case ((int)ShowType.SENDED):
                    RequestButton.gameObject.SetActive(false);
                    CancelButton.gameObject.SetActive(true);
                    ApprovalButton.gameObject.SetActive(false);
                    DenialButton.gameObject.SetActive(false);
                    break;
                // Requests this user received offer approve and deny.
                case ((int)ShowType.RESPOND):
                    RequestButton.gameObject.SetActive(false);
                    CancelButton.gameObject.SetActive(false);
                    ApprovalButton.gameObject.SetActive(true);
                    DenialButton.gameObject.SetActive(true);
                    break;
            }

        }
        //! ホームボタンの処理
        public void OnClickHome()
        {
            RequestButton.gameObject.SetActive(true);
        }
        //! オプションボタン（ゴミ箱）の処理
        public void OnClickOption(bool flag)
        {
            // flag shows or hides the remove button for this entry.
            RemoveButton.gameObject.SetActive(flag);
        }
        //! 削除ボタンの処理
        public void OnClickRemove()
        {
            StartCoroutine(ReleaseFriend());
        }
        //! リクエストボタンの処理
        public void OnClickRequest()
        {
            StartCoroutine(RequestFriend());
        }

        /// <summary>
        /// Cancel, approve and deny share respondFriend and differ only in the ResponseFlag they
        /// send.
        /// </summary>
        public void OnClickCancel()
        {
            StartCoroutine(respondFriend((int)ResponseFlag.CANCEL));
        }
        public void OnClickApproval()
        {
            StartCoroutine(respondFriend((int)ResponseFlag.AGREE));
        }
        public void OnClickDenial()
        {
            StartCoroutine(respondFriend((int)ResponseFlag.DISAGREE));
        }

        /// <summary>
        /// The pack's completion callback clears isLoading, so the loop below waits one frame at a
        /// time until that callback has run.
        /// </summary>
        IEnumerator RequestFriend()
        {
            bool isLoading = true;
            RequestQueuePack pack = Api.CreateReqeustQueuePack(() => { isLoading = false; });
            // The friend action is queued in the same pack as reloads of all four friend lists, so
            // the list shown afterwards has been refetched.
            PlayerManager.RequestFriend(pack, targetFriendId);
            PlayerManager.showFriend(pack);
            PlayerManager.RecommendFriendRequest(pack);
            PlayerManager.SendRequestFriend(pack);
            PlayerManager.ReceiveRequestFriend(pack);
            Api.StartReqeustQueuePack(pack);
            while (isLoading)
            {
                yield return 0;
            }
            // After a request is sent, the view switches to the recommended users list.
            ui.OnClickRecommendUser((int)FriendShowType.RECOMMEND);
        }

        IEnumerator ReleaseFriend()
        {
            bool isLoading = true;
            RequestQueuePack pack = Api.CreateReqeustQueuePack(() => { isLoading = false; });
            PlayerManager.ReleaseFriend(pack, targetFriendId);
            PlayerManager.showFriend(pack);
            PlayerManager.RecommendFriendRequest(pack);
            PlayerManager.SendRequestFriend(pack);
            PlayerManager.ReceiveRequestFriend(pack);
            Api.StartReqeustQueuePack(pack);
            while (isLoading)
            {
                yield return 0;
            }
            // After removal, the view switches to the friend list.
            ui.OnClickFriendList((int)FriendShowType.FRIEND);
        }

        IEnumerator respondFriend(int flag)
        {
            bool isLoading = true;
            RequestQueuePack pack = Api.CreateReqeustQueuePack(() => { isLoading = false; });
            PlayerManager.RespondFriend(pack, targetFriendId, flag);
            PlayerManager.showFriend(pack);
            PlayerManager.RecommendFriendRequest(pack);
            PlayerManager.SendRequestFriend(pack);
            PlayerManager.ReceiveRequestFriend(pack);
            Api.StartReqeustQueuePack(pack);
            while (isLoading)
            {
                yield return 0;
            }
            // Cancelling a sent request returns to the sent list; approving or denying returns to
            // the received list.
            if (flag == (int)ResponseFlag.CANCEL)
            {
                ui.OnClickSendRequest((int)FriendShowType.SendRequest);
            }
            else
            {
                ui.OnClickReceiveRequest((int)FriendShowType.ReceiveRequest);
            }

        }
    }
}
