/*
 * Controls the Home scene: it loads the scene's data, handles the Escape key, and sends button
 * clicks from the home screen and the option menu to scene changes or dialogs. Initialize plays
 * out in a fixed order. It resets the party, sends one queued request pack for home data, and
 * loads banner images. Then it prepares the view and billing items. LoadHomeInfo must finish
 * before LoadBanner, because the static banners list is filled from that pack's response. OnStart
 * turns on back-key handling, and OnEnable/OnDisable attach and detach the click handlers in
 * matching pairs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sentai
{
	public class HomeManager : SingletonMonoBehaviour<HomeManager>, SceneInitializer
	{
		[SerializeField]
		HomeUi ui;

		[SerializeField]
		OptionMenu optionMenu;

		[SerializeField]
		BaseDialogUi informationDialog;

		/// <summary>
		/// Guards BackKeyInput: it is false throughout Initialize and becomes true in OnStart, so
		/// until then Escape does nothing.
		/// </summary>
		bool backKeyStart = false;

		#region SceneInitialize
		IEnumerator SceneInitializer.Initialize()
		{
			// Reset here so that Escape is ignored again each time the scene is initialized.
			backKeyStart = false;

			AtomSoundManager.LoadSe(SeCueSheet.Common, true);

			// The party is cleared before PartyManager.Initialize runs.
			PartyManager.ClearParty();

			SceneChangeManager.IsDojoMode = false;

			PartyManager.Initialize();

			// ホーム情報のロード
			yield return LoadHomeInfo();

			// バナーのロード
			yield return LoadBanner();

			// ビューの初期化
			yield return ui.Initialize();

			// アイテムリストをロード
			ShopItemManager.LoadBillingItems();

			// The billing check starts only when BillingManager reports an interrupted response;
			// otherwise initialization ends here.
			if (BillingManager.IsResponseInterruption())
			{
				BillingCheckManager.StartCheck();
			}
		}

		IEnumerator SceneInitializer.OnStart()
		{
			backKeyStart = true;

			ui.ShowLoginBonusDialog(HomeUi.LoginBonusType.SPECIAL);
			yield break;
		}
		#endregion

		#region Public
		/// <summary>
		/// Filled by UpdateBanner from the home info response and read by LoadBanner. As a static
		/// property it is null until the first response assigns it.
		/// </summary>
		public static List<HomeBannerDto> banners { get; protected set; }
		#endregion

		void Start()
		{
	
	
		}
		/// <summary>
		/// Edge detection for Escape. GetKey stays true every frame while the key is held, so this
		/// flag makes a held key act once, and it clears only when the key is released.
		/// </summary>
		bool isPushBackKey = false;
		void Update()
		{
			BackKeyInput();
		}

		void BackKeyInput()
		{
			if (!backKeyStart) return;
			if (Input.GetKey(KeyCode.Escape))
			{
				if (isPushBackKey == false)
				{
					//WebView表示中の場合閉じる
					if (WebViewManager.Instance.IsOpen) {
						WebViewManager.Instance.OnClickWebViewClose ();
					}
										//scene変更時に出すチェック機能がONの時
					else if (SceneChangeManager.IsApplicationQuitDialog)
					{
						SceneChangeManager.ApplicationQuit();
					}
					//情報ダイアログ
					else if (informationDialog.IsOpen)
					{
						informationDialog.CloseDialog();
					}
					//オプションダイアログ
					else if (optionMenu.IsOpen)
					{
						optionMenu.CloseOptionDialog();
					}
					else
					{
						SceneChangeManager.ApplicationQuit();
					}
					isPushBackKey = true;
				}
			}
			else
			{
				isPushBackKey = false;
			}
		}

		#region Event
		/// <summary>
		/// Every += here has a matching -= in OnDisable. If one side is changed without the other,
		/// a handler stays attached after disable, or runs twice after re-enable.
		/// </summary>
		void OnEnable()
		{
			//ホーム
			ui.OnClickBoxEvent += OnClickBox;
			ui.OnClickQuizEvent += OnClickQuiz;
			ui.OnClickMissionEvent += OnClickMission;
			ui.OnClickStrengtheningEvent += OnClickStrengthening;
			ui.OnClickGashaEvent += OnClickGasha;
			ui.OnClickShopEvent += OnClickShop;
			ui.OnClickInfomationEvent += OnClickInfomation;
			ui.OnClickBannerEvent += OnClickBanner;
			ui.OnClickFriendEvent += OnClickFriend;
			ui.OnClickWarsEvent += OnClickWars;
			ui.OnClickMyCollectionEvent += OnClickMyCollection;
			ui.OnClickOptionEvent += OnClickOption;

			//設定
			optionMenu.OnClickTosEvent += OnClickTos;
			optionMenu.OnClickSettlementEvent += OnClickSettlement;
			optionMenu.OnClickTransactionEvent += OnClickTransaction;
			optionMenu.OnClickDeviceChangeEvent += OnClickDeviceChange;
			optionMenu.OnClickReferenceEvent += OnClickReference;
			optionMenu.OnClickCopyrightEvent += OnClickCopyright;
			optionMenu.OnClickTitleEvent += OnClickTitle;
			optionMenu.OnClickVGemEvent += OnClickVGem;
			optionMenu.OnClickTakeoverEvent += OnClickTakeOver;
			optionMenu.OnClickHelpEvent += OnClickHelp;
			optionMenu.OnClickImageQualityEvent += OnClickImageQuality;
			optionMenu.OnClickSoundSettingEvent += OnClickSoundSetting;
			optionMenu.OnClickPushEvent += OnClickPush;
			optionMenu.OnClickCloseEvent += OnClickClose;
		}
		void OnDisable()
		{
			//ホーム
			ui.OnClickBoxEvent -= OnClickBox;
			ui.OnClickQuizEvent -= OnClickQuiz;
			ui.OnClickMissionEvent -= OnClickMission;
			ui.OnClickStrengtheningEvent -= OnClickStrengthening;
			ui.OnClickGashaEvent -= OnClickGasha;
			ui.OnClickShopEvent -= OnClickShop;
			ui.OnClickInfomationEvent -= OnClickInfomation;
			ui.OnClickBannerEvent -= OnClickBanner;
			ui.OnClickFriendEvent -= OnClickFriend;
			ui.OnClickWarsEvent -= OnClickWars;
			ui.OnClickMyCollectionEvent -= OnClickMyCollection;
			ui.OnClickOptionEvent -= OnClickOption;

			//設定
			optionMenu.OnClickTosEvent -= OnClickTos;
			optionMenu.OnClickSettlementEvent -= OnClickSettlement;
			optionMenu.OnClickTransactionEvent -= OnClickTransaction;
			optionMenu.OnClickDeviceChangeEvent -= OnClickDeviceChange;
			optionMenu.OnClickReferenceEvent -= OnClickReference;
			optionMenu.OnClickCopyrightEvent -= OnClickCopyright;
			optionMenu.OnClickTitleEvent -= OnClickTitle;
			optionMenu.OnClickVGemEvent -= OnClickVGem;
			optionMenu.OnClickTakeoverEvent -= OnClickTakeOver;
			optionMenu.OnClickHelpEvent -= OnClickHelp;
			optionMenu.OnClickImageQualityEvent -= OnClickImageQuality;
			optionMenu.OnClickSoundSettingEvent -= OnClickSoundSetting;
			optionMenu.OnClickPushEvent -= OnClickPush;
			optionMenu.OnClickCloseEvent -= OnClickClose;

		}
		#endregion

		#region Request
		IEnumerator LoadHomeInfo()
		{
			bool isLoading = true;
			// The pack's completion callback is the only thing that clears isLoading, so the wait
			// loop below ends only when the pack reports completion.
			var pack = Api.CreateReqeustQueuePack(() =>
			{
				isLoading = false;
			}, null);

			//プレイヤー情報
			PlayerManager.LoadUserInfo(pack);
			PlayerManager.LoadHeroPower(pack);
			//所持アイテム
			PlayerManager.LoadUserItem(pack);
			PlayerManager.LoadUserVStar(pack);
			//ログイン
			PlayerManager.loginRequest(pack);
			//プレゼント
			PlayerManager.LoadPresent(pack);
			// 友達申請
			PlayerManager.ReceiveRequestFriend(pack);
			//ミッション
			AllMissionManager.RequestShowMission(pack);

			// ホームバナー
			ShowHomeBannerDto bannerDto = new ShowHomeBannerDto();
			// The banner response goes straight into the static banners list through UpdateBanner.
			Api.AddReqeustQueueData(pack, bannerDto, (HomeForm homeForm) =>
			{
				UpdateBanner(homeForm);
			});

			// Started only after every request has been queued, so all of them travel in this one
			// pack.
			Api.StartReqeustQueuePack(pack);

			while (isLoading)
			{
				// Yields one frame per check until the completion callback fires.
				yield return 0;
			}
		}
		/// <summary>
		/// Builds one home-banner asset bundle path per banner, in list order, so three banners
		/// give a three-element path array. It then waits for ResourceManager to load them all as a
		/// nested coroutine.
		/// </summary>
		IEnumerator LoadBanner()
		{
			List<string> pathList = new List<string>();

			for (int i = 0, max = banners.Count; i < max; i++)
			{
				pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.homebanner, banners[i].imgFile));
			}

			// バナー画像
			yield return StartCoroutine((ResourceManager.LoadAssets(pathList.ToArray(), null)));
		}

		private void UpdateBanner(HomeForm homeForm)
		{
			banners = homeForm.listHomeBannerDto;
		}
		#endregion

		#region EventHandler
		/// <summary>
		/// Each scene-change handler below plays the touch sound first, then switches from Home to
		/// its target scene.
		/// </summary>
		void OnClickBox()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			SceneChangeManager.SceneChange(SceneID.Home, SceneID.Present);
		}
		void OnClickQuiz()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			SceneChangeManager.SceneChange(SceneID.Home, SceneID.Quiz);
		}
		void OnClickMission()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			SceneChangeManager.SceneChange(SceneID.Home, SceneID.Mission);
		}
		/// <summary>
		/// Writes the card-list state before changing scene. It sets stage index 0, the
		/// recently-used filter with up to RECENTLY_CARD_MAX cards from PartyManager, no deck
		/// adding, the from-home flag, and Home as the return scene.
		/// </summary>
		void OnClickStrengthening()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			SceneChangeManager.CurrentStageIndex = 0;
			Debug.Log("フィルター最近使った");
			SceneChangeManager.SelectSentai = SceneChangeManager.RECENTLY;
			SceneChangeManager.FilterUserCard = PartyManager.GetRecentlyCardList(PartyManager.RECENTLY_CARD_MAX);
			SceneChangeManager.AddDeckFlag = false;
			SceneChangeManager.FromHomeDeckFlag = true;
			SceneChangeManager.CardListReturnScene = SceneID.Home;
			SceneChangeManager.SceneChange(SceneID.Home, SceneID.CardListSelect);
		}
		void OnClickGasha()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			SceneChangeManager.SceneChange(SceneID.Home, SceneID.Gasha);
		}
		void OnClickShop()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			// Shop mode and its return page are set before the scene change; the return page here
			// is Home.
			SceneChangeManager.SetShopMode = SceneChangeManager.ShopMode.Default;
			SceneChangeManager.ShopReturnPage = SceneID.Home;
			SceneChangeManager.SceneChange(SceneID.Home, SceneID.Shop);
		}
		void OnClickInfomation()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			SceneChangeManager.SetInformationMode = SceneChangeManager.InformationMode.Default;
			// The return page set here is Information itself, not Home.
			SceneChangeManager.InformationReturnPage = SceneID.Information;
			SceneChangeManager.SceneChange(SceneID.Home, SceneID.Information);
		}
		void OnClickBanner(string url)
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			// The URL supplied by the clicked banner is passed unchanged to
			// SceneChangeManager.jump.
			SceneChangeManager.jump(url);
		}
		void OnClickFriend()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			SceneChangeManager.SceneChange(SceneID.Home, SceneID.Friend);
		}
		void OnClickWars()
		{
			// Uses its own sound cue instead of button_touch.
			AtomSoundManager.PlaySe(SeCue.menu_wars);

			// 現在開催中の戦とが始まるか
			WarsManager.RequestShowEvent(() =>
			{
				// 戦いTOPへ
				SceneChangeManager.SceneChange(SceneID.Home, SceneID.WarsTop);
			});
		}
		void OnClickMyCollection()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			SceneChangeManager.SceneChange(SceneID.Home, SceneID.MyCollection);
		}
		void OnClickOption()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			optionMenu.OpenDialog();
		}

		// 利用規約
		void OnClickTos()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			MExternalConst data = MasterDataExternalConst.GetExternalConstData("利用規約_AND");
			WebViewManager.OpenWebView ("Tos.html", data.value);
			Debug.Log("【利用規約】");
		}
		// 資金決済法
		void OnClickSettlement()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			MExternalConst data = MasterDataExternalConst.GetExternalConstData("資金決済法_AND");
			WebViewManager.OpenWebView ("Settlement.html", data.value);
			Debug.Log("【資金決済法】");
		}
		// 特商法
		void OnClickTransaction()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			MExternalConst data = MasterDataExternalConst.GetExternalConstData("特定取引法_AND");
			WebViewManager.OpenWebView ("Transaction.html", data.value);
			Debug.Log("【特定取引法】");
		}
		// 機種変更
		void OnClickDeviceChange()
		{
			// Only plays the sound and logs; no dialog or scene change follows.
			AtomSoundManager.PlaySe(SeCue.button_touch);
			Debug.Log("【機種変更】");
		}
		// お問い合わせ
		void OnClickReference()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			SceneChangeManager.jump("サポートURL_AND");
			Debug.Log("【お問い合わせ】");
		}
		// コピーライト
		void OnClickCopyright()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			MExternalConst data = MasterDataExternalConst.GetExternalConstData("コピーライト_AND");
			WebViewManager.OpenWebView ("Reference.html", data.value);
			Debug.Log("【コピーライト】");
		}

		// タイトルに戻る
		void OnClickTitle()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			// The option menu is closed before leaving for the TermsOfService scene.
			optionMenu.CloseDialog();
			SceneChangeManager.SceneChange(SceneID.Home, SceneID.TermsOfService);
		}

		// Vジェム連携ダイアログを開く
		void OnClickVGem()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			// The option dialogs run as coroutines on this component, so they stop if its
			// GameObject is deactivated or destroyed.
			StartCoroutine(optionMenu.OpenGemDialog());
		}

		// 引き継ぎダイアログを開く
		void OnClickTakeOver()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			StartCoroutine(optionMenu.OpenTakeOverDialog());
			Debug.Log("【引き継ぎ】");
		}
		// 画質設定ダイアログを開く
		void OnClickImageQuality()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			StartCoroutine(optionMenu.OpenImageQualityDialog());
			Debug.Log("【画質設定】");
		}
		// サウンド設定ダイアログを開く
		void OnClickSoundSetting()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			StartCoroutine(optionMenu.OpenSoundSettingDialog());
			Debug.Log("【サウンド設定】");
		}
		// プッシュ通知設定ダイアログを開く
		void OnClickPush()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			StartCoroutine(optionMenu.OpenPushDialog());
			Debug.Log("【プッシュ通知設定】");
		}

		//ヘルプダイアログを開く
		void OnClickHelp()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			StartCoroutine(optionMenu.OpenHelpDialog());
			Debug.Log("【ヘルプ】");
		}
		// 閉じる
		void OnClickClose()
		{
			// Uses the cancel cue, unlike the other option handlers.
			AtomSoundManager.PlaySe(SeCue.button_cancel);
			optionMenu.CloseDialog();
		}
		#endregion

		static System.Action cue;
	}
}
