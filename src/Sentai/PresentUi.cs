/*
 * Builds and refreshes the present screen's scrolling list and carries out bulk receives. The
 * selected DispType decides which background and tabs show and which rows are built. The Present
 * tab gets one PresentData row per present; the other tabs get one ItemData row per item whose
 * master visibleFlag matches the tab. Button handlers only raise events, which PresentManager
 * answers by calling back into SetupTab, ReceiveAll or ReceiveNotCard. A receive sends one request
 * pack and stores any drawn cards through GetCardResultUpdate. It then either starts the card
 * reveal or opens the receive dialog, and finally rebuilds the whole view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class PresentUi : CustomMonoBehaviour
	{
		/// <summary>
		/// The values double as indexes into windowBG and tabs: Present 0, Normal 1, Event 2.
		/// </summary>
		public enum DispType
		{
			Present,
			Normal,
			Event
		}

		public delegate void ReceiveAction(GameObject obj);


		#region フィールド
		[SerializeField]
		private PresentManager Manager;

		[SerializeField]
		private RectTransform baseUiRoot;

		[SerializeField]
		private RectTransform newCardGetUiRoot;

		[SerializeField]
		private Button screenButton;

		[SerializeField]
		private RectTransform normalResultWindow;

		[SerializeField]
		private RectTransform fusionResultWindow;

		[SerializeField]
		private RectTransform messageWindow;

		[SerializeField]
		private PresentReceiveDialog receiveDialog;

		[SerializeField]
		private Image bdImage;


		//リストに登録
		private List<PresentData> presentDataList = new List<PresentData>();

		[SerializeField]
		private GameObject[] windowBG;

		[SerializeField]
		private GameObject[] tabs;

		[SerializeField]
		private GameObject presentPrefab;

		[SerializeField]
		private GameObject itemPrefab;

		//プレズント、アイテムを収めているスクロールフィールド
		[SerializeField]
		private GameObject presentArea;

		[SerializeField]
		private GameObject presentNodata;

		//スクロールをリセット
		[SerializeField]
		private ScrollRect scrollRect;

		[SerializeField]
		private Button closeButton;

		[SerializeField]
		private Button allReceiveButton;

		[SerializeField]
		private Button notCardReceiveButton;

		[SerializeField]
		private Button historyButton;


		/// <summary>
		/// Decides which rows CreateListView builds and which placeholder text UpdateNodata shows.
		/// </summary>
		private DispType selectDispType;

		private List<ItemData> itemBoxList = new List<ItemData>();

		/// <summary>
		/// Set by ReceiveAll or ReceiveNotCard to the number of ids sent, then read once by
		/// OpenReceiveDialog, which resets it.
		/// </summary>
		int recievePrezentCount = 0;

		#endregion

		/// <summary>
		/// GetCardResultUpdate replaces this list wholesale with the drawn cards from the latest
		/// receive response. Its count decides between the card reveal and the plain dialog.
		/// </summary>
		private List<DrawnCardDto> dropCards = new List<DrawnCardDto>();
		public List<DrawnCardDto> showDropCardList{
			get{
				return dropCards;
			}
		}

		#region イベント
		public event System.Action OnClickCloseEvent;
		public event System.Action<int> OnClickTabEvent;
		public event System.Action OnClickAllReceiveEvent;
		public event System.Action OnClickReceiveNotCardEvent;
		public event System.Action OnClickNoItemEvent;
		public event System.Action OnClickReceiveHistoryEvent;
		public event System.Action OnClickScreenEvent;
		#endregion

		private List<GashaDrawInfoDto> gashaDrawList = new List<GashaDrawInfoDto>();

		public bool ExistPresent {
			get {
				return presentDataList.Count > 0;
			}
		}

		/// <summary>
		/// Also runs after every receive, rebuilding the list from the freshly reloaded player
		/// data.
		/// </summary>
		public IEnumerator Initialize ()
		{
			SceneChangeManager.PlayBgm (BgmID.Home);

			CleanPresentObject ();

			//プレゼント
			SetupTab (DispType.Present);

			//背景
			List<string> pathList = new List<string> ();
			pathList.Add (AssetBundleUtility.GetAssetBundlePath (AssetBundleType.uibackground, "friends_bg"));
			// The background sprite is created from the loaded texture with a centred pivot. Both
			// the image and the texture are null-checked, so a missing asset leaves the current
			// sprite unchanged.
			yield return StartCoroutine (
				ResourceManager.LoadAssets (
					pathList.ToArray (),
					() => {
						if (bdImage != null) {

							Texture2D backTexture = ResourceManager.GetAsset<Texture2D> (pathList [0]);
							if (backTexture != null) {
								Sprite backSprite = Sprite.Create (backTexture, new Rect (0, 0, backTexture.width, backTexture.height), new Vector2(0.5f, 0.5f));
								bdImage.sprite = backSprite;
							}
						}
					}));
		}

		public void SetupTab (DispType type)
		{
			// スクロール位置を初期化
			scrollRect.verticalNormalizedPosition = 1.0f;

			selectDispType = type;

			int index = (int)selectDispType;

			//インデックスで設定
			for (int i = 0; i < windowBG.Length; i++) {
				// Example: Normal gives index 1, so only windowBG[1] is shown, while tabs 0 and 2
				// stay visible as buttons for switching.
				windowBG [i].SetActive (index == i);
			}

			//インデックスじゃないボタンを表示
			for (int j = 0; j < tabs.Length; j++) {
				tabs [j].SetActive (index != j);
			}

			if (type == DispType.Present) {
				historyButton.gameObject.SetActive (true);
			} else {
				historyButton.gameObject.SetActive (false);
			}
			CreateListView ();
		}

		public void CreateListView ()
		{
			int length = 0;
			MItem mItem = null;
			//UIの中身をクリア
			CleanPresentObject ();

			switch (selectDispType) {
			case DispType.Present:

				// The sort runs in place, so PlayerManager.PresentList itself is left in ascending
				// id order.
				length = PlayerManager.PresentList.Count;

				// ID順にソートしておく
				PlayerManager.PresentList.Sort (
					(UserPresentDto a, UserPresentDto b) => {
						return (int)(a.id - b.id);
					});

				allReceiveButton.gameObject.SetActive (true);
				notCardReceiveButton.gameObject.SetActive (true);
				for (int i = 0; i < length; i++) {
					AddPresentObject (PlayerManager.PresentList [i]);
				}
				break;
			
			case DispType.Normal:

				length = PlayerManager.ItemList.Count;
				allReceiveButton.gameObject.SetActive (false);
				notCardReceiveButton.gameObject.SetActive (false);

				for (int i = 0; i < length; i++) {
				  	// Normal shows items whose master visibleFlag is 1 and Event shows those with
				  	// 2; items with any other flag appear on neither tab.
				  	mItem = MasterDataItem.GetItemData (PlayerManager.ItemList [i].iid);
					if (mItem.visibleFlag == 1) {
						AddItemObject (PlayerManager.ItemList [i]);
				 	}
				}
				break;
			case DispType.Event:

				length = PlayerManager.ItemList.Count;
				allReceiveButton.gameObject.SetActive (false);
				notCardReceiveButton.gameObject.SetActive (false);

				for (int i = 0; i < length; i++) {
					mItem = MasterDataItem.GetItemData (PlayerManager.ItemList [i].iid);
					if (mItem.visibleFlag == 2) {
						AddItemObject (PlayerManager.ItemList [i]);
					}
				}
				break;
			}
		}
		//Present項目の生成

		public void AddPresentObject (UserPresentDto presentDto)
		{
			// Each row is parented under presentArea at unit scale so it lays out in the scroll
			// view, and the placeholder is refreshed after every add.
			GameObject createObj = Instantiate (presentPrefab);
			createObj.transform.SetParent (presentArea.transform);
			createObj.transform.localScale = Vector3.one;
			createObj.SetActive (true);
					
			PresentData presentData = createObj.GetComponent<PresentData> ();
			// ExistPresent and CleanPresentObject both read this list.
			presentDataList.Add (presentData);

			presentData.Initialize (presentDto);
			UpdateNodata ();
		}



		//Normal,Event項目の生成
		public void AddItemObject (UserItemDto itemDto)
		{
			GameObject createObj = Instantiate (itemPrefab);
			createObj.transform.SetParent (presentArea.transform);
			createObj.transform.localScale = Vector3.one;
			createObj.SetActive (true);

			ItemData itemData = createObj.GetComponent<ItemData> ();
			itemBoxList.Add (itemData);
			itemData.Initialize (itemDto);
			UpdateNodata ();
		}



		//誕生/生成したオブジェをDestroyして、リストから削除
		public void CleanPresentObject ()
		{
			// Destroys the rows of both kinds whatever the current tab is, because switching tabs
			// changes which list holds the rows.
			int presentDataListCount = presentDataList.Count;
			for (int i = 0; i < presentDataListCount; i++) {
				Destroy (presentDataList[i].gameObject);
			}
			presentDataList.Clear ();


			int itemBoxListCount = itemBoxList.Count;
			for (int i = 0; i < itemBoxListCount; i++) {
				Destroy (itemBoxList[i].gameObject);
			}
			itemBoxList.Clear ();

			// データがない場合の表記を更新
			UpdateNodata ();
		}

		/// <summary>
		/// Raised by the card reveal UI: true hides the normal UI and shows the reveal root, and
		/// false restores it. Both result windows are hidden in either case.
		/// </summary>
		public void SetGetCardMode(bool enable)
		{
			baseUiRoot.gameObject.SetActive (!enable);
			newCardGetUiRoot.gameObject.SetActive (enable);

			normalResultWindow.gameObject.SetActive(false);
			fusionResultWindow.gameObject.SetActive(false);
		}
		public void ReceiveAll ()
		{
			List<long> listId = new List<long>();

      		int presentCount = PlayerManager.PresentList.Count;

			recievePrezentCount = 0;

			// Every present id is sent; for example, 5 presents give 5 ids and a dialog count of
			// 5.
			for (int i = 0; i < presentCount; i++) {
				listId.Add(PlayerManager.PresentList [i].id) ;
				recievePrezentCount ++;
			}
			StartCoroutine(ReceiveAllPresentObject(listId));
		}

		public void ReceiveNotCard()
		{
			List<long> listId = new List<long>();

			int presentCount = PlayerManager.PresentList.Count;

			recievePrezentCount = 0;

			for (int i = 0;i < presentCount; i++){
				// Only CARD is skipped, so LGD presents are still included.
				if (PlayerManager.PresentList[i].presentType != "CARD"){
				  	listId.Add(PlayerManager.PresentList[i].id);
					recievePrezentCount ++;
				}
			}
			StartCoroutine (ReceiveAllPresentObject (listId));
		}



		private IEnumerator ReceiveAllPresentObject(List<long> listId)
		{
			bool isLoading = true;
			RequestQueuePack pack = Api.CreateReqeustQueuePack(()=>{
				isLoading = false;
			},null);
			// Along with the reloads of presents, items and user info that the single-row receive
			// also does, this pack reloads the cards in DeckManager.
			PlayerManager.ReceiveAllPresent(pack,listId, GetCardResultUpdate);
			PlayerManager.LoadPresent(pack);
			PlayerManager.LoadUserItem(pack);
			PlayerManager.LoadUserInfo(pack);
			DeckManager.LoadCards(pack);
			Api.StartReqeustQueuePack(pack);
			while(isLoading) {
				yield return 0;
			}

			if (showDropCardList.Count > 0) {
				CompleteGetCardResult ();
			}
			FinishGetPresent ();
		}

		/// <summary>
		/// PresentManager plays the reveals and opens the receive dialog when they end.
		/// </summary>
		public void CompleteGetCardResult ()
		{
			StartCoroutine (Manager.showGetResult (showDropCardList));
		}

		public void GetCardResultUpdate (PresentForm presentForm)
		{
			Debug.Log (presentForm.message);

			// The list is replaced rather than appended to, so only the latest response's cards
			// are kept.
			dropCards = presentForm.listDrawnCardDto;

			int DrawnNum = dropCards.Count;
			for (int i = 0; i < DrawnNum; i++)
			{
				// The new card state is written into DeckManager, and so is the earlier state
				// whenever one is supplied.
				DeckManager.UpdateUserCardDto(dropCards[i].afterUserCardDto);
				if(dropCards[i].beforeUserCardDto != null) {
					DeckManager.UpdateUserCardDto(dropCards[i].beforeUserCardDto);
				}
			}

			if (dropCards.Count > 0) {
			} else {
				Debug.Log ("カード受け取り失敗");
			}
		}

		//すべて受け取った際の処理
		public void FinishGetPresent()
		{

			// When cards were drawn, the dialog waits for the reveal to end; in every case the
			// list is rebuilt at once.
			if (showDropCardList.Count == 0) {
				OpenReceiveDialog ();
			}

			StartCoroutine (Initialize ());
		}

		/// <summary>
		/// データがない場合のテキストの表示／非表示を更新.
		/// </summary>
		private void UpdateNodata ()
		{
			// Sets the placeholder text for the current tab and shows it only when that tab has no
			// rows.
			switch (selectDispType) {
			case DispType.Present:
				bool presentNo = presentDataList.Count == 0;
				presentNodata.GetComponent<Text> ().text = "受け取り可能なプレゼントがありません";
				presentNodata.SetActive (presentNo);
				break;
			case DispType.Normal:
				bool normalNo = itemBoxList.Count == 0;
				presentNodata.GetComponent<Text> ().text = "所持しているアイテムはありません";
				presentNodata.SetActive (normalNo);
				break;
			case DispType.Event:
				bool eventNo = itemBoxList.Count == 0;
				presentNodata.GetComponent<Text> ().text = "所持しているアイテムはありません";
				presentNodata.SetActive (eventNo);
				break;
			}
		}

		public void OpenReceiveDialog()
		{
			// A count of 0 is shown as 1; this happens after a single-row receive, which never
			// sets the count. The count is reset after opening so that an old total is not reused.
			if (recievePrezentCount == 0) {
				recievePrezentCount = 1;
			}
			receiveDialog.Initialize (recievePrezentCount);
			receiveDialog.OpenDialog ();
			recievePrezentCount = 0;
		}

		private List<UserItemDto> pickUpItemList ()
		{
			switch (selectDispType) {
			case DispType.Normal:
				break;
			case DispType.Event:
				break;
			}
			return null;
		}
			
		//buttonによる反応
		#region

		//TabbedWindowを閉じるwindow
		public void OnClickClose ()
		{
			// These handlers only forward to subscribers; if none are attached, the click does
			// nothing.
			if (OnClickCloseEvent != null) {
				OnClickCloseEvent ();
			}
		}

		//タブ変化
		public void OnClickTab (int tab)
		{
			if (OnClickTabEvent != null) {
				OnClickTabEvent (tab);
			}
		}

		public void OnClickAllReceive ()
		{
			if (OnClickAllReceiveEvent != null) {
				OnClickAllReceiveEvent ();
			}
		}

		public void OnClickReceiveNotCard ()
		{
			if (OnClickReceiveNotCardEvent != null) {
				OnClickReceiveNotCardEvent ();
			}
		}

		public void OnClickNoItem ()
		{
			if (OnClickNoItemEvent != null) {
				OnClickNoItemEvent ();
			}
		}
			
		//過去ボタン

		public void OnClickReceiveHistory ()
		{
			if (OnClickReceiveHistoryEvent != null) {
				OnClickReceiveHistoryEvent ();
			}
		}

		public void OnClickScreen ()
		{
			if (OnClickScreenEvent != null) {
				OnClickScreenEvent ();
			}
		}

		#endregion
	}

}
