/*
 * Drives the friends screen. Initialize fills the friend counters, builds one card per friend from
 * PlayerManager in the last chosen sort order, loads the background, and starts the friend
 * tutorial the first time. Each tab handler switches between the normal and search list areas and
 * sets the option button. It then forwards the tab number to an event whose listener supplies the
 * list through setOpenProduct or CreateFriendProduct. CreateFriendProduct replaces all spawned
 * cards, and friendDataList tracks them so shiftNodeType, RemoveAllRequest and DeleteFriendProduct
 * reach every card. Update enables searching only for text that is not empty and is not the
 * player's own id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Sentai {
public class FriendUi : CustomMonoBehaviour {

    // 検索用Dialog
    [SerializeField]
    private FriendSearchDialogUi searchDialog;
    //======================================
    // 画像
    //======================================
    [SerializeField]
    private Image bdImage;

    //======================================
    // ボタン
    //======================================
    // 閉じるボタン
    [SerializeField]
    private Button closeButton;
    // 友達一覧ボタン
    [SerializeField]
    private Button friendListButton;
    // おすすめユーザーボタン
    [SerializeField]
    private Button recommendUserButton;
    // 申請完了リストボタン
    [SerializeField]
    private Button sendRequestButton;
    // 受信リクエストボタン
    [SerializeField]
    private Button receiveRequestButton;
    // フレンド申請ボタン
    [SerializeField]
    private Button invitationButton;
    // オプションボタン
    [SerializeField]
    private Button optionButton;
    // 検索ボタン
    [SerializeField]
    private Button searchButton;
    //======================================
    // 検索
    //======================================
    // 検索IDテキスト
    [SerializeField]
    private InputField searchText;
    [SerializeField]
    private Dropdown sortDropdown;
    [SerializeField]
    private Text AttentionNormal;
    [SerializeField]
    private Text AttentionSearch;
    [SerializeField]
    private Text FriendId;
    //======================================
    // エリア
    //======================================
    // 通常カード群の表示エリア
    [SerializeField]
    private GameObject normalListArea;
    // 検索結果カード群の表示エリア
    [SerializeField]
    private GameObject searchListArea;
    // 通常用のエリア
    [SerializeField]
    private GameObject normalArea;
    // 検索結果用のエリア
    [SerializeField]
    private GameObject searchArea;
    // カード一覧の親オブジェクト
    [SerializeField]
    private GameObject friendNode;
    //======================================
    // テキスト枠
    //======================================
    [SerializeField]
    private Text maxFriendCount;
    [SerializeField]
    private Text nowFriendCount;

    /// <summary>
    /// The handlers below only raise these events. The int is the number given by the button, and
    /// the list refresh is left to the listener.
    /// </summary>
    public event System.Action OnClickCloseEvent;
    public event System.Action<int> OnClickFriendListEvent;
    public event System.Action<int> OnClickRecommendUserEvent;
    public event System.Action<int> OnClickSendRequestEvent;
    public event System.Action<int> OnClickReceiveRequestEvent;
    public event System.Action<int> OnClickInvitationEvent;
    public event System.Action OnClickOptionEvent;
    public event System.Action OnClickSearchEvent;
    public event System.Action<int> OnDropDownSortEvent;

    // 表示を切り替えるフラグ
    private bool isNotNormal = false;

    // ソートの順番
    private int sortType = 0;
    public ShowType CurrentShow {
        get { return CurrentShowType; }
    }
    public int SortType {
        get { return sortType; }
        set { sortType = value; }
    }
    /// <summary>
    /// FriendData of each spawned card, in creation order. Only DeleteFriendProduct empties it, and
    /// it destroys the objects at the same time.
    /// </summary>
    private List<FriendData> friendDataList    = new List<FriendData>();
    /// <summary>
    /// Changes only when CreateFriendProduct gets a non-null list. A null list keeps the previous
    /// value.
    /// </summary>
    private ShowType CurrentShowType = ShowType.SHOW;
    /// <summary>
    /// FriendData.Initialize receives these values cast to int, so the numbers matter. SEARCH cards
    /// go under searchArea and every other type goes under normalArea.
    /// </summary>
    public enum ShowType {
        SHOW    = 1,
        SEARCH  = 2,
        SENDED  = 3,
        RESPOND = 4
    }

    public void Initialize() {
        isNotNormal = false;
        this.SortType = 0;

        //============ ヘッダ形式に修正 ================
        EnableHeader("friend");
        //============ ここまで ======================

        normalListArea.gameObject.SetActive(true);
        searchListArea.gameObject.SetActive(false);
        // A null friend list shows "0" instead of failing.
        nowFriendCount.text = (null != PlayerManager.FriendList) ? PlayerManager.FriendList.Count.ToString() : "0";
        maxFriendCount.text = "/50";
        // The player's own id, stored locally. Update compares the search text against this label.
        FriendId.text = Data.Load<string>(Data.Key.FRIENDID, string.Empty);
        // With a list, cards are built using SceneChangeManager.FriendSortType, which
        // CreateFriendProduct itself writes, so the last order chosen is reused. The option button
        // is shown but disabled at zero friends: Count 0 makes interactable false. With a null
        // list only the attention text appears and no cards are built.
        if (null != PlayerManager.FriendList) {
            int friendCount = PlayerManager.FriendList.Count;
            AttentionNormal.gameObject.SetActive(false);
            CreateFriendProduct(PlayerManager.FriendList, ShowType.SHOW, SceneChangeManager.FriendSortType);
            optionButton.gameObject.SetActive(true);
            if (friendCount == 0) {
                optionButton.interactable = false;
            } else {
                optionButton.interactable = true;
            }
        } else {
            AttentionNormal.gameObject.SetActive(true);
        }


        //===== 背景画像の読み込み =============
        List<string> pathList = new List<string>();
        // The background loads asynchronously. The sprite covers the whole texture with a centred
        // pivot, and nothing changes if the image or the texture is missing.
        pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.uibackground, "friends_bg"));
        StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray(), () => {
            if (bdImage != null) {
                Texture2D loadTex = ResourceManager.GetAsset<Texture2D>(pathList[0]);
                if (loadTex != null) {
                    Sprite loadSprite = Sprite.Create(loadTex, new Rect(0, 0, loadTex.width, loadTex.height), new Vector2(0.5f, 0.5f));
                    bdImage.sprite = loadSprite;
                }
            }
        }));
        ///===== ここまで ==========================

        if (!ServerData.Get<bool>("Tutorial_Friend", false)) {
            ServerData.RequestAddData("Tutorial_Friend", true);
            TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialFriend);
        }
    }

    //表示を切り替えるときも、Updateは呼ぶ
    private void Update() {
        // Empty text disables search, and so does the player's own id. With own id "123", the text
        // "123" disables the button and "124" enables it.
        if (searchText.text.Length == 0) {
            searchButton.interactable = false;
        } else {
            searchButton.interactable = (searchText.text == FriendId.text) ? false : true;
        }

    }
    public void OnClickClose() {
        if (null != OnClickCloseEvent) {
            OnClickCloseEvent();
        }
    }
    /// <summary>
    /// Refreshes the count, leaves option mode, and brings back the normal area. The option button
    /// is renamed and shown only when a listener is attached.
    /// </summary>
    public void OnClickFriendList(int num) {

        nowFriendCount.text = (null != PlayerManager.FriendList) ? PlayerManager.FriendList.Count.ToString() : "0";

        isNotNormal = false;
        if (!normalListArea.gameObject.activeSelf) {
            normalListArea.gameObject.SetActive(true);
            searchListArea.gameObject.SetActive(false);
        }
        if (null != OnClickFriendListEvent) {
            OnClickFriendListEvent(num);
            optionButton.GetComponentInChildren<Text>(true).text = "オプション";
            optionButton.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Recommended users use the search area. Old search text is cleared before the event, and the
    /// option button is hidden.
    /// </summary>
    public void OnClickRecommendUser(int num) {
        if (normalListArea.gameObject.activeSelf) {
            normalListArea.gameObject.SetActive(false);
            searchListArea.gameObject.SetActive(true);
        }
        if (null != OnClickRecommendUserEvent) {
            searchText.text = string.Empty;
            OnClickRecommendUserEvent(num);
            optionButton.GetComponentInChildren<Text>(true).text = "オプション";
            optionButton.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Sent requests use the normal area with the option button hidden.
    /// </summary>
    public void OnClickSendRequest(int num) {
        if (!normalListArea.gameObject.activeSelf) {
            normalListArea.gameObject.SetActive(true);
            searchListArea.gameObject.SetActive(false);
        }
        if (null != OnClickSendRequestEvent) {
            OnClickSendRequestEvent(num);
            optionButton.GetComponentInChildren<Text>(true).text = "オプション";
            optionButton.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Received requests refresh the count and label the option button "全て拒否" (reject all), but
    /// leave the button hidden here.
    /// </summary>
    public void OnClickReceiveRequest(int num) {

        nowFriendCount.text = (null != PlayerManager.FriendList) ? PlayerManager.FriendList.Count.ToString() : "0";

        if (!normalListArea.gameObject.activeSelf) {
            normalListArea.gameObject.SetActive(true);
            searchListArea.gameObject.SetActive(false);
        }
        if (null != OnClickReceiveRequestEvent) {
            OnClickReceiveRequestEvent(num);
            optionButton.GetComponentInChildren<Text>(true).text = "全て拒否";
            optionButton.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Only switches to the normal area and forwards the number. The option button stays as it was.
    /// </summary>
    public void OnClickInvitation(int num) {

        if (!normalListArea.gameObject.activeSelf) {
            normalListArea.gameObject.SetActive(true);
            searchListArea.gameObject.SetActive(false);
        }
        if (null != OnClickInvitationEvent) {
            OnClickInvitationEvent(num);
        }
    }
    public void OnClickOption() {
        if (null != OnClickOptionEvent) {
            OnClickOptionEvent();
        }
    }
    public void OnClickSearch() {
        if (null != OnClickSearchEvent) {
            OnClickSearchEvent();
        }
    }
    /// <summary>
    /// Picks the PlayerManager list for the type and passes num on as the sort type. A null list
    /// shows the attention text instead of cards.
    /// </summary>
    public void setOpenProduct(ShowType type, int num) {
        List<FriendDto> writeList = new List<FriendDto>();

        switch (type) {
        case ShowType.SHOW://閲覧中の一覧を後更新
            writeList = PlayerManager.FriendList;
            break;
        case ShowType.SEARCH:
            writeList = PlayerManager.RecommendFriendList;
            break;
        case ShowType.SENDED:
            writeList = PlayerManager.SendFriendList;
            break;
        case ShowType.RESPOND:
            writeList = PlayerManager.ReceiveFriendList;
            break;
        }
        CreateFriendProduct(writeList, type, num);
    }
    /// <summary>
    /// Clones friendNode and parents it under the area for the type, then scrolls that list back to
    /// the top. Scale is reset to one after reparenting. The card is added to friendDataList before
    /// its Initialize gets this view and the type as an int.
    /// </summary>
    public void AddFriendObject(FriendDto friendDto, ShowType friendType) {
        GameObject reliefObj = null;
        ScrollRect scrollRect = null;
        reliefObj = Instantiate(friendNode);

        if (friendType == ShowType.SEARCH) {
            scrollRect = searchListArea.GetComponentInChildren<ScrollRect>();
            reliefObj.transform.SetParent(searchArea.transform);
        } else {
            scrollRect = normalListArea.GetComponentInChildren<ScrollRect>();
            reliefObj.transform.SetParent(normalArea.transform);
        }
        scrollRect.verticalNormalizedPosition = 1;
        reliefObj.transform.localScale = Vector3.one;

        FriendData script = reliefObj.GetComponent<FriendData>();

        friendDataList.Add(script);
        script.Initialize(friendDto, this, (int)friendType);
    }

    /// <summary>
    /// Does nothing when searchText is unassigned. Otherwise the lookup runs as a coroutine.
    /// </summary>
    public void searchFriend() {
        if (searchText != null) {
            string friendId = searchText.text;
            StartCoroutine(searchFriendRequest(friendId));
        }
    }

    /// <summary>
    /// A request pack is queued whose completion callback clears isLoading, and the loop waits one
    /// frame per check. The dialog is filled from PlayerManager.SearchFriend before it is activated
    /// and opened.
    /// </summary>
    private IEnumerator searchFriendRequest(string friendId) {
        bool isLoading = true;
        var pack = Api.CreateReqeustQueuePack(() => {
            isLoading = false;
        });
        PlayerManager.SearchFriendRequest(pack, friendId);
        Api.StartReqeustQueuePack(pack);

        while (isLoading) {
            yield return 0;
        }
        searchDialog.Initialize(PlayerManager.SearchFriend);
        searchDialog.gameObject.SetActive(true);
        searchDialog.OpenDialog();
        yield break;
    }
    /// <summary>
    /// Empty body. Initialize calls it.
    /// </summary>
    public void EnableHeader(string tabName = "friend") {
    }


    /// <summary>
    /// The sort type is stored globally even when the list is null. Sorting runs on an array copy,
    /// so the PlayerManager list keeps its order. Sort values other than 0 and 1 keep the list
    /// order. A null list only toggles the attention texts: existing cards stay and CurrentShowType
    /// is unchanged.
    /// </summary>
    public void CreateFriendProduct(List<FriendDto> friendList, ShowType type, int sortType = 0) {
        SceneChangeManager.FriendSortType = sortType;
        if (null != friendList) {
            CurrentShowType = type;

            DeleteFriendProduct();
            AttentionSearch.gameObject.SetActive(false);
            AttentionNormal.gameObject.SetActive(false);

            FriendDto[] sortDtoList = friendList.ToArray();

            switch (sortType) {
            case 0://パワー順
                System.Array.Sort(sortDtoList, CompareFriendHeroPower);
                break;
            case 1://最終ログイン日時順
                System.Array.Sort(sortDtoList, CompareFriendLoginTime);
                break;
            }

            for (int i = 0; i < sortDtoList.Length; i++) {
                AddFriendObject(sortDtoList[i], type);
            }
        } else {
            if (type == ShowType.SEARCH) {
                AttentionSearch.gameObject.SetActive(true);
                AttentionNormal.gameObject.SetActive(false);
            } else {
                AttentionSearch.gameObject.SetActive(false);
                AttentionNormal.gameObject.SetActive(true);
            }
        }
    }

    //パワーの高い順
    public static int CompareFriendHeroPower(FriendDto x, FriendDto y) {
        // y minus x gives descending power. With x 500 and y 800 the result is 300, so y comes
        // first.
        return ((int)y.heroPower - (int)x.heroPower);
    }
    //ログイン順
    public static int CompareFriendLoginTime(FriendDto x, FriendDto y) {
        // The difference is divided by 1000 and truncated, so gaps under 1000 compare as equal. A
        // gap of 1500 gives 1 and y comes first; a gap of 999 gives 0.
        return (int)((y.lastLoginTime - x.lastLoginTime) / 1000);
    }

    /// <summary>
    /// Toggles the mode and pushes the new value to every current card.
    /// </summary>
    public void shiftNodeType() {
        isNotNormal = !isNotNormal;
        if (null != friendDataList) {
            for (int i = 0; i < friendDataList.Count; i++) {
                friendDataList[i].OnClickOption(isNotNormal);
            }
        }
    }
    /// <summary>
    /// Calls OnClickDenial on every card that is currently listed.
    /// </summary>
    public void RemoveAllRequest() {
        if (null != friendDataList) {
            for (int i = 0; i < friendDataList.Count; i++) {
                friendDataList[i].OnClickDenial();
            }
        }
    }
    /// <summary>
    /// Destroys the card objects, then clears the list. Unity carries out Destroy at the end of the
    /// frame.
    /// </summary>
    public void DeleteFriendProduct() {
        int friendCount = friendDataList.Count;
        for (int i = 0; i < friendCount; i++) {
            Destroy(friendDataList[i].gameObject);
        }
        friendDataList.Clear();
    }
    /// <summary>
    /// Forwards the dropdown index. CreateFriendProduct treats 0 as power order and 1 as last-login
    /// order.
    /// </summary>
    public void ChangeDropdown(Dropdown dropdown) {
        if (null != OnDropDownSortEvent){
            OnDropDownSortEvent(dropdown.value);
        }
    }
    List<FriendDto> SortAction(int num) {
        return null;
    }
}
}//namespace Sentai
