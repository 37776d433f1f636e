/*
 * Drives the notice screen. On preload it requests notice data from the server, stores the
 * returned list and builds one list row per notice for the selected tab. Tab clicks rebuild the
 * rows by category. Row clicks open a detail panel that shows the message as text or in a web
 * view. Close first closes an open detail; otherwise it leaves the scene and raises OnFinishEvent.
 * The click handlers do nothing while the open and close coroutines run, plus half a second after
 * each.
 */
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class InformationUi : CustomMonoBehaviour, IEventSystemHandler, IPreLoadAssetSettingEvent
	{
		//クローズ処理終了後
		public event System.Action OnClickCloseEvent;

		//全てのお知らせボタン
		public event System.Action OnClickAllInfomartionEvent;

		//イベントお知らせボタン
		public event System.Action OnClickEventInfomartionEvent;

		//内容
		public event System.Action<InformationData> OnClickInformationDispEvent;

		//ガシャボタン
		public event System.Action OnClickGashaEvent;

		//その他
		public event System.Action OnClickOtherEvent;

		//シーン終了処理終了後
		public event System.Action OnFinishEvent;

		[SerializeField]
		private Image bgImage;

		[SerializeField]
		private Button closeButton;

		//Gameobject List

		//一覧表示領域
		[SerializeField]
		private GameObject informationArea;

		//一覧表示ゲームオブジェクト
		[SerializeField]
		private GameObject informationPrefab;

		[SerializeField]
		private Text mainTabText;

		[SerializeField]
		private InformationData informationDetailData;

		[SerializeField]
		private InformationWebView informationWebView;

		[SerializeField]
		private Text informationMainText;

		[SerializeField]
		private ScrollRect scrollRect;

		[SerializeField]
		private GameObject[] windowBG;

		[SerializeField]
		private GameObject[] tabObject;

		[SerializeField]
		private List<TInformation> informationDataList;

		//設定モード
		private bool endSceneChangeMode = true;

		// 表示中のお知らせデータ
		private InformationData currentDispInformation;

		//表示データ情報
		private List<TInformation> dispDataList = new List<TInformation>();

		//表示オブジェクトのキャッシュ
		private List<GameObject> createObjectList = new List<GameObject>();

		//表示お知らせ無しのお知らせ
		[SerializeField]
		private GameObject nonePossessionText;

		/// <summary>
		/// Write-only; when set false, closing the list raises OnFinishEvent without changing
		/// scene.
		/// </summary>
		public bool EndSceneChangeMode
		{
			set
			{
				endSceneChangeMode = value;
			}
		}

		/// <summary>
		/// Cleared by the detail open and close coroutines and restored 0.5 seconds after they
		/// finish; click handlers return early while it is false, so clicks during a transition are
		/// dropped.
		/// </summary>
		private bool isInputEnable = true;

		//タブタイプ
		public enum Tabs
		{
			/// <summary>
			/// Ordinals double as indices into tabObject and windowBG and are the ints passed to
			/// OnClickTab.
			/// </summary>
			AllInformation,
			EventInformation,
			Gasha,
			Other,
			Max
		}
		//サーバーデータロード
		bool isLoad = false;

		public IEnumerator OnPreLoadAssetSetting()
		{
			Debug.Log("お知らせ画面ロード開始");
			RequestMasterUpdate();

			// Polls once per frame; the coroutine only finishes after MasterUpdate has stored the
			// server response and set isLoad.
			while (!isLoad)
			{
				yield return 0;
			}
			yield break;
		}

		public void RequestMasterUpdate()
		{

			//お知らせ情報更新
			RequestQueuePack q = Api.CreateReqeustQueuePack(() =>
			{
				return;
			});
			// One request is queued with MasterUpdate as its response handler; the queue's own
			// completion callback does nothing.
			ShowInformationDto showDto = new ShowInformationDto();
			Api.AddReqeustQueueData<InformationForm>(q, showDto, MasterUpdate);
			Api.StartReqeustQueuePack(q);
		}

		private void MasterUpdate(InformationForm masterForm)
		{
			Debug.Log("お知らせ情報更新");
			informationDataList = masterForm.listTInformation;

			Initialize();
			isLoad = true;
		}

		public void Initialize()
		{
			// Must run first: it rebuilds createObjectList, which the search below scans for the
			// row whose id equals SceneChangeManager.InformationDefaultDetailID; a matching row
			// has its detail opened immediately.
			EnableTab(Tabs.AllInformation);
			informationPrefab.SetActive(false);
			InformationData detailData = null;
			for (int i = 0; i < createObjectList.Count; i++)
			{
				var data = createObjectList[i].GetComponent<InformationData>();
				//詳細表示のitem取得
				if (SceneChangeManager.InformationDefaultDetailID == data.InfoData.id)
				{
					detailData = data;
					break;
				}
			}
			if (detailData != null)
			{
				StartCoroutine(OpenDispInformation(detailData));
			}
			scrollRect.verticalNormalizedPosition = 1;
		}

		public void CreateInformationObject(TInformation data)
		{
			// Without a container or template no row is made and nothing is added to
			// createObjectList.
			if (informationArea == null)
			{
				return;
			}
			if (informationPrefab == null)
			{
				return;
			}

			// 複製
			GameObject obj = GameObject.Instantiate(informationPrefab);

			// 親オブジェクトと関係付けを行う
			obj.transform.SetParent(informationArea.transform);
			// SetParent keeps the world transform by default, which can change the local scale
			// under a scaled parent, so it is reset to 1.
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);

			// 作成したオブジェクトの初期化処理を呼び出す
			InformationData informationData = obj.GetComponent<InformationData>();
			informationData.Initialize(data);
			createObjectList.Add(obj);
		}

		public void EnableTab(Tabs tab)
		{
			var index = (int)tab;
			// In Event mode every tab button is hidden, the header copies the event tab's label
			// and the category is forced to Event whatever tab was requested.
			if(SceneChangeManager.SetInformationMode == SceneChangeManager.InformationMode.Event){
				//Tabタイトル
				mainTabText.text = tabObject [(int)Tabs.EventInformation].GetComponentInChildren<Text>().text;

				//Tab
				for(int i=0; i<tabObject.Length; i++){
					tabObject [i].SetActive(false);
				}
				tab = Tabs.EventInformation;
			}else{
				//Tab
				for(int i=0; i<tabObject.Length; i++){
					// Every tab button is shown except the selected one; e.g. selecting Gasha (2)
					// hides tabObject[2] and shows the rest.
					tabObject [i].SetActive(!(index==i));
				}
			}


			for(int i=0; i<windowBG.Length; i++){
				windowBG [i].SetActive (index==i);
			}

			switch(tab){
			case Tabs.AllInformation:
				CreateDispObject (InformationData.Category.All);
				break;
			case Tabs.EventInformation:
				CreateDispObject (InformationData.Category.Event);
				break;
			case Tabs.Gasha:
				CreateDispObject (InformationData.Category.Gasha);
				break;
			case Tabs.Other:
				CreateDispObject (InformationData.Category.Other);
				break;
			}

		}

		private bool CheckInformationType(TInformation info, InformationData.Category type)
		{
			// All matches every notice; otherwise the notice's category and the requested Category
			// are compared as ints, so the two enums must keep matching numeric values.
			if (type == InformationData.Category.All) {
				return true;
			}
			if((int)info.category == (int)type) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// 表示データ生成
		/// </summary>
		/// <param name="type">表示するお知らせの種類</param>
		public void CreateDispObject(InformationData.Category type)
		{
			// Destroys the previous rows and empties dispDataList first, so repeated tab switches
			// never stack rows.
			CleanListView();

			//表示するお知らせを生成する
			for(int i=0; i<informationDataList.Count; i++){
				if(CheckInformationType(informationDataList[i], type)){
					dispDataList.Add(informationDataList[i]);
				}
			}

			for (int j = 0; j < dispDataList.Count; j++)
			{
				CreateInformationObject(dispDataList[j]);
			}
			if (nonePossessionText != null) {
				var active = (dispDataList.Count <= 0);
				nonePossessionText.SetActive(active);
			}
		}

		public void CleanListView()
		{
			//一覧オブジェクト削除
			for (int i = 0; i < createObjectList.Count; i++)
			{
				Object.Destroy(createObjectList[i]);
			}
			// Destroy acts at the end of the frame, but the lists are emptied now so new rows
			// never mix with old references.
			createObjectList.Clear();
			dispDataList.Clear();
		}

		//お知らせの表示
		public IEnumerator OpenDispInformation(InformationData data)
		{
			isInputEnable = false;

			scrollRect.gameObject.SetActive(false);
			informationDetailData.gameObject.SetActive(true);
			informationDetailData.Initialize(data.InfoData);
			// A messageFlag of 1 makes message the address handed to the web view and empties the
			// text field; any other value shows message as plain text.
			if (data.InfoData.messageFlag == 1) {
				informationMainText.text = string.Empty;
				yield return informationWebView.Open(data.InfoData.message);
			} else {
				informationMainText.text = data.InfoData.message;
			}

			// Remembered so CloseDispInformation can mark it no longer new and knows whether a web
			// view must be closed.
			currentDispInformation = data;
			yield return new WaitForSeconds(0.5f);
			isInputEnable = true;
		}

		//お知らせの非表示
		private IEnumerator CloseDispInformation()
		{
			isInputEnable = false;

			if (currentDispInformation != null) {
				currentDispInformation.EraseNew();
				
				if(currentDispInformation.InfoData != null){
					if (currentDispInformation.InfoData.messageFlag == 1) {
						yield return StartCoroutine(informationWebView.Close());
					}
				}
			}
			scrollRect.gameObject.SetActive(true);
			informationDetailData.gameObject.SetActive(false);
			yield return new WaitForSeconds(0.5f);
			isInputEnable = true;
		}

		/// <summary>
		/// 現在のお知らせ表示状態を取得する
		/// </summary>
		/// <returns>お知らせ情報(お知らせ表示/お知らせ非表示)</returns>
		public bool IsDispInformation()
		{
			return informationDetailData.gameObject.activeInHierarchy;
		}

		public void OnClickTab(int tab)
		{
			if (!isInputEnable) {
				return;
			}
			AtomSoundManager.PlaySe (SeCue.button_touch);
			EnableTab((Tabs)tab);
			// The list is rebuilt for the new tab and any open detail is closed in the same click.
			StartCoroutine(CloseDispInformation());
		}

		public void OnClickInformationDisp(InformationData data)
		{
			if (!isInputEnable) {
				return;
			}
			AtomSoundManager.PlaySe (SeCue.button_touch);
			StartCoroutine(OpenDispInformation (data));
		}

		public void OnClickClose()
		{
			if (!isInputEnable) {
				return;
			}
			AtomSoundManager.PlaySe (SeCue.button_cancel);
			if (IsDispInformation ()) {
				StartCoroutine(CloseDispInformation());
			} else {
				// The scene changes only in this mode; Event mode returns to
				// SceneChangeManager.InformationReturnPage instead of Home.
				if (endSceneChangeMode) {
					var toScene = SceneID.Home;
					if(SceneChangeManager.SetInformationMode == SceneChangeManager.InformationMode.Event){
						toScene = SceneChangeManager.InformationReturnPage;
					}
					SceneChangeManager.SceneChange(SceneID.Information, toScene); //ホーム画面へ遷移
				}
				if(OnFinishEvent != null){
					OnFinishEvent();
					// Cleared after invoking so the handlers run at most once per subscription.
					OnFinishEvent = null;
				}
			}
		}
	}
}
