/*
 * Builds and refreshes the mission screen. Initialize picks the tab set (one tab for a selected
 * event chapter, or the two home tabs) and preloads the background and every reward icon. For each
 * tab it then sets the claimable-count badge and adds a header button, selects tab initPos and
 * fills its list. Tab clicks rebuild the list and move the headers. Rows call OpenRewardDialog
 * and, after a claim, set initPos and rerun Initialize. missionIds, missionTitles,
 * headerButtonList, missionBGImg and MissionBatch are all indexed by tab position, so they must
 * stay aligned.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// ミッションUIクラス
	/// </summary>
	public class MissionUi : CustomMonoBehaviour
	{
		[SerializeField]
		private MissionRewardDialog rewardDialog = null;//!< 報酬確認ダイアログ

		#region ["注意"] UI
		/// 以下の Prefab はUIコンポーネントに各ボタンのイベントを定義して呼ぶ右
		/// ・背景画像ロード
		[SerializeField]
		private Image bdImage = null;

		/// ・閉じるボタン
		[SerializeField]
		private Button closeButton = null;
		//・共通ヘッダボタン
		[SerializeField]
		private Button dailyButton = null;
		[SerializeField]
		private Button DeadlineButton = null;
		[SerializeField]
		private Button AchievementButton = null;

		//ミッション項目を張るエリア
		[SerializeField]
		private GameObject missionBG = null;
		//ミッション項目を張るエリア
		[SerializeField]
		private GameObject missionArea = null;
		//ミッション項目のプレハブ
		[SerializeField]
		private GameObject missionPrefab = null;
		//共通ヘッダを張るエリア
		[SerializeField]
		private GameObject headerArea = null;
		//共通ヘッダのプレハブ
		[SerializeField]
		private GameObject headerLeftPrefab = null;
		//共通ヘッダのプレハブ
		[SerializeField]
		private GameObject headerPrefab = null;
		[SerializeField]
		private Text PreviewTitle = null;
		//メイン画面の背景
		[SerializeField]
		private GameObject mainBG = null;
		//メイン画面の背景BG
		[SerializeField]
		private GameObject[] missionBGImg = null;
		//バッジ達成数表示
		[SerializeField]
		private GameObject[] MissionBatch = null;

		#endregion["注意"] UI

		/// <summary>
		/// MissionManager subscribes in OnEnable and leaves the scene when it fires.
		/// </summary>
		public event Action OnClickCloseEvent;		//!< 閉じるボタンを押すと飛ぶ

		/// <summary>
		/// Header buttons in tab order, so index equals tab position; cleared at the start of every
		/// Initialize.
		/// </summary>
		private List<Button> headerButtonList = new List<Button>();
		/// <summary>
		/// Row objects now shown; DeleteMissionProduct destroys and clears them before each list
		/// rebuild.
		/// </summary>
		private List<GameObject> addMissionNode = new List<GameObject>();
		/// <summary>
		/// Header objects made by AddHeaderButton; DeleteTabButton destroys them.
		/// </summary>
		private List<GameObject> addTabList = new List<GameObject>();
		public  string MissionType;
		bool isLoad;

		public event Action OnClickDailyEvent;			//!< デイリーボタンを押すと飛ぶ
		public event Action OnClickEventEvent;		//!< イベントボタンを押すと飛ぶ
		public event Action OnClickBeginnerEvent;		//!< 初級ボタンを押すと飛ぶ
		public event Action OnClickEliteEvent;		//!< 上級ボタンを押すと飛ぶ


		/// <summary>
		/// Default tabs used when no event id is selected; titles pair with homeMissionIds by
		/// index.
		/// </summary>
		private static readonly string[] homeMissionTitles = new string[] { "デイリー", "アチーブメント" };
		private static readonly int[] homeMissionIds = new int[] { 10001, 10002 };
		private List<string> missionTitles = null;
		private List<int> missionIds = null;
		//リクエスト完了フラグ 
		bool isComplete = false;

		//戻ってきたとき表示位置
		public int initPos = 0;

		/// <summary>
		/// 報酬受取可否フラグの更新要求
		/// </summary>
		public IEnumerator Initialize()
		{

			// Clearing old headers first lets Initialize rerun after a claim without duplicating
			// tabs.
			headerButtonList.Clear();
			DeleteTabButton();

			//ミッションがイベントからのみ呼ばれていたら
			if (SceneChangeManager.selectMissionEventId > 0)
			{
				// An event chapter gives a single tab, titled with that chapter's name from
				// WarsManager.
				missionIds = new List<int>() { SceneChangeManager.selectMissionEventId };
				missionTitles = new List<string>() { WarsManager.GetChapter(SceneChangeManager.selectMissionEventId).name };
			}
			else
			{
				missionIds = new List<int>(homeMissionIds);
				missionTitles = new List<string>(homeMissionTitles);
			}



			// The background path must stay at index 0, because the load callback reads
			// pathList[0] for the backdrop.
			List<string> pathList = new List<string>();
			// 背景画像
			pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.uibackground, "friends_bg"));
			//報酬画像
			int ma = missionIds.Count;
			for (int mi = 0; mi < ma; mi++)
			{
				List<UserMissionDto> missions = AllMissionManager.GetMissionFromMode(missionIds[mi]);
				int max = missions.Count;
				for (int i = 0; i < max; i++)
				{
					MissionReward reward = JsonUtility.DeserializeJson<MissionReward>(missions[i].mMission.bonusInfo);
					switch (reward.type)
					{
						case RewardType.ITEM:
							// Both the large icon (dialog) and the small icon (row) are preloaded
							// for each reward so both can be fetched later.
							pathList.Add(IconManager.largeIconTextureAssetPath(reward.type, int.Parse(reward.id)));
							pathList.Add(IconManager.smallIconTextureAssetPath(reward.type, int.Parse(reward.id)));
							break;
						case RewardType.GEM:
						case RewardType.CARD:
						case RewardType.LGD:
							pathList.Add(IconManager.largeIconTextureAssetPath(reward.type, 0));
							pathList.Add(IconManager.smallIconTextureAssetPath(reward.type, 0));
							break;
					}
				}
			}

			//画像読み込み
			yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray(), () =>
			{
				// After loading, wraps the whole background texture in a centre-pivoted sprite; a
				// missing image or texture leaves the backdrop unchanged.
				if (bdImage != null)
				{
					var tex2D = ResourceManager.GetAsset<Texture2D>(pathList[0]);
					if (tex2D != null)
					{
						Sprite sp = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0.5f, 0.5f));
						bdImage.sprite = sp;
					}
				}

			}));
			//共通部
			int num = missionIds.Count;
			for (int i = 0; i < num; i++)
			{
				// Counts CAN_RECIVE missions for this tab's badge; missions without a user record
				// are not counted.
				int receivableCount = 0;
				List<UserMissionDto> missions = AllMissionManager.GetMissionFromMode(missionIds[i]);

				for (int ii = 0; ii < missions.Count; ii++)
				{
					if (missions[ii].tUserMission != null && missions[ii].tUserMission.clearFlag == (int)MISSION_FLAG.CAN_RECIVE)
					{
						receivableCount++;
					}
				}
				setClearNum(i, receivableCount);
				AddHeaderButton(i, missionTitles[i]);
			}
			// Set once headers exist; MissionManager clears it at scene init.
			SceneChangeManager.isCreateMissionHeader = true;
			//初期化タブ選択状態
			EnableHeader(initPos);
			// initPos is 0 on first load and the claimed row's tab after a reward rebuild.
			CreateMissionProduct(initPos);

			// 初めてのミッション状態用処理
			if (!ServerData.Get<bool>("Tutorial_Mission", false))
			{
				// The flag is stored in server data before the tutorial starts, so the tutorial is
				// shown once.
				ServerData.RequestAddData("Tutorial_Mission", true);

				TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialMission);
			}

		}

		public void OnClickClose()
		{
			// Raised only when someone has subscribed.
			if (OnClickCloseEvent != null)
			{
				OnClickCloseEvent();
			}
		}

		public void OpenRewardDialog(UserMissionDto missionData)
		{
			// Filled before opening so the dialog shows this mission's reward.
			rewardDialog.Initialize(missionData);
			rewardDialog.OpenDialog();
		}

		/// <summary>
		/// Instantiates a row under missionArea and resets its scale to 1 after reparenting. It
		/// then initializes the row with this UI and the tab index and keeps it for deletion later.
		/// </summary>
		public void AddMissionObject(UserMissionDto missionData,int viewPos)
		{
			Debug.Log(missionData.mMission.bonusInfo);
			// 受取フラグ
			int flag = missionData.tUserMission != null ? (int)missionData.tUserMission.clearFlag : 0;
			// 報酬を取得
			MissionReward reward = JsonUtility.DeserializeJson<MissionReward>(missionData.mMission.bonusInfo);
			GameObject obj = Instantiate(missionPrefab);
			obj.transform.SetParent(missionArea.transform);
			obj.transform.localScale = Vector3.one;

			MissionNodeData nodeData = obj.GetComponent<MissionNodeData>();
			nodeData.Initialize(this, missionData, viewPos);
			addMissionNode.Add(obj);
		}
		private IEnumerator ReceiveMissionReward(int viewPos,int missionId)
		{
			isComplete = false;
			List<int> missionIds = new List<int>() { missionId };
			// ミッション報酬受取
			RequestQueuePack pack = Api.CreateReqeustQueuePack(Complete);
			AllMissionManager.RequestReceiveMissionReward(pack, missionIds);
			Api.StartReqeustQueuePack(pack);
			// 終わるまで処理を止める
			while (!isComplete)
			{
				yield return 0;
			}
			//ミッション画面再読み込み
			initPos = viewPos;
			yield return StartCoroutine(Initialize());
		}

		private void Complete()
		{
			isComplete = true;
		}

		/// <summary>
		///ミッション共通ヘッダを追加する関数
		/// </summary>
		/// <param name="viewPos">ヘッダ数</param>
		/// <param name="text">ヘッダの名称</param>
		public void AddHeaderButton(int viewPos, string text)
		{
			GameObject obj;
			//1個目のタブじゃない場合
			if (viewPos != 0)
			{
				//タブヘッダーを生成
				obj = Instantiate(headerPrefab);
			}
			//一番外側のタブなら
			else
			{
				//タブヘッダーを生成
				obj = Instantiate(headerLeftPrefab);

			}

			obj.transform.SetParent(headerArea.transform);

			obj.transform.localPosition = new Vector3(0, 0, 0);
			obj.transform.localScale = Vector3.one;

			Button headerButton = obj.GetComponent<Button>();

			headerButton.name = text;

			headerButton.onClick.AddListener(delegate
			{
				CreateMissionProduct(viewPos);
				EnableHeader(viewPos);
				AtomSoundManager.PlaySe(SeCue.button_touch);
			});
			//今はクリア数非表示
			headerButton.transform.FindChild("ClearCount").gameObject.SetActive(false);
			// Buttons are added in tab order, so headerButtonList index matches viewPos.
			headerButtonList.Add(headerButton);
			//テキスト挿入
			Text label = headerButton.GetComponentInChildren<Text>();
			label.text = text;
			addTabList.Add(obj);

		}
		/// <summary>
		///クリア数を代入する関数
		/// </summary>
		/// <param name="viewPos">ヘッダ数</param>
		/// <param name="receivableCount">受取可能数</param>
		public void setClearNum(int viewPos, int receivableCount)
		{
			if (receivableCount > 0)
			{
				MissionBatch[viewPos].SetActive(true);
				//99まで表示
				if (receivableCount < 100)
				{
					MissionBatch[viewPos].transform.FindChild("Num").GetComponent<Text>().text = receivableCount.ToString();
				}
				//99以上表示
				else
				{
					MissionBatch[viewPos].transform.FindChild("Num").GetComponent<Text>().text = "99";
					MissionBatch[viewPos].transform.FindChild("Num").GetComponent<Text>().color = new Color( 1.0f, 0.475f, 0.659f);
				}
			}
			else
			{
				MissionBatch[viewPos].SetActive(false);
			}


		}
		/// <summary>
		///該当ヘッダを最前面に表示する関数
		/// </summary>
		/// <param name="tabPosNum">リストインデックス番号</param>
		public void EnableHeader(int tabPosNum)
		{
			//スクロール値をゼロにリセット
			ScrollRect sr = missionBG.GetComponentInChildren<ScrollRect>();
			// 1 is the top of a vertical ScrollRect, so each tab switch starts scrolled to the
			// top.
			sr.verticalNormalizedPosition = 1;

			float[] x = new float[] { -393, -163, 67, 297 };
			for (int i = 0; i < headerButtonList.Count; i++)
			{
				//一致番号なら最前面に配置
				if (i == tabPosNum)
				{
					headerButtonList[i].gameObject.SetActive(false);

					headerButtonList[i].gameObject.transform.localPosition = new Vector3(x[i], 0);
					missionBGImg[i].SetActive(true);
					Text clearNum = mainBG.GetComponentInChildren<Text>();

					clearNum.transform.localPosition = new Vector3(x[i], clearNum.transform.localPosition.y);
					clearNum.text = missionTitles[i];

					Transform batchpos = mainBG.transform.FindChild("ClearCount");

				}
				else
				{
					missionBGImg[i].SetActive(false);
					headerButtonList[i].gameObject.SetActive(true);
					headerButtonList[i].gameObject.transform.localPosition = new Vector3(x[i], i == 0 ? -10 : 0, 0);
				}
			}
			this.MissionType = this.name;
		}
		/// <summary>
		///共通プレハブを生産する関数
		/// </summary>
		/// <param name="viewPos">ヘッダ数</param>
		public void CreateMissionProduct(int viewPos)
		{
			DeleteMissionProduct();

			List<UserMissionDto> missions = AllMissionManager.GetMissionFromMode(missionIds[viewPos]);
			List<UserMissionDto> ListMissions = new List<UserMissionDto>();

			int max = missions.Count;

			// The empty-state label is hidden first and shown again only when the tab has no
			// missions.
			mainBG.transform.FindChild("NoMission").gameObject.SetActive(false);
			if (max > 0)
			{
				#region 達成項目化する
				//生成プレハブ整理(表示順)①受取可能
				for (int i = 0; i < max; i++)
				{
					if (missions[i].tUserMission != null && missions[i].tUserMission.clearFlag == (int)MISSION_FLAG.CAN_RECIVE)
					{
						ListMissions.Add(missions[i]);
					}
				}
				//生成プレハブ整理(表示順)②受取不可能または達成
				for (int i = 0; i < max; i++)
				{
					if (missions[i].tUserMission == null || (missions[i].tUserMission != null && missions[i].tUserMission.clearFlag == (int)MISSION_FLAG.NOT_RECIVED))
					{
						ListMissions.Add(missions[i]);
					}
				}
				//生成プレハブ整理(表示順)③受取済み
				for (int i = 0; i < max; i++)
				{
					if (missions[i].tUserMission != null && missions[i].tUserMission.clearFlag == (int)MISSION_FLAG.ACHIEVEMENT)
					{
						ListMissions.Add(missions[i]);
					}
				}
				#endregion
				//ここまで配列整理
				int nums = ListMissions.Count;
				// ボタンを配置
				for (int i = 0; i < nums; i++)
				{
					AddMissionObject(ListMissions[i],viewPos);
				}
			}
			else
			{
				mainBG.transform.FindChild("NoMission").gameObject.SetActive(true);
			}

		}
		/// <summary>
		/// 共通プレハブを削除する関数
		/// </summary>
		public void DeleteMissionProduct()
		{
			// Destroy takes effect at frame end, but clearing the list right away means later
			// rebuilds never touch these rows.
			if (addMissionNode == null) return;
			//添字で処理
			int nums = addMissionNode.Count;
			for (int i = 0; i < nums; i++)
			{
				Destroy(addMissionNode[i]);
			}
			addMissionNode.Clear();
		}

		public void DeleteTabButton()
		{
			// Without a header area nothing is removed; otherwise every badge is hidden as well as
			// every tab object.
			if (headerArea == null) return;
			//非アクティブ化
			for (int i = 0; i < MissionBatch.Length; i++)
			{
				MissionBatch[i].gameObject.SetActive(false);
			}

			int nums = addTabList.Count;
			for (int i = 0; i < nums; i++)
			{
				Destroy(addTabList[i]);
			}
			addTabList.Clear();
		}

		public void ResetPosition()
		{
			// Called by MissionManager when closing, so a later Initialize without a new initPos
			// opens tab 0.
			initPos = 0;
			//添字で処理
			DeleteTabButton();
			EnableHeader(initPos);
		}

	}
}
