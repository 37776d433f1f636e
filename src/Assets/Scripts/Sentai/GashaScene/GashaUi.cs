/*
 * Runs the gacha screen. It loads every open gacha series and its artwork, and builds one switch
 * button per series. It then shows the chosen series' banner, card lineup and single or multi draw
 * buttons, and sends the draw request. Initialize is the entry point and runs again through
 * reloadServerData after a draw, so showGashaId and isOpenReview carry over between runs. A draw
 * goes through OnClickSingleGasha or OnClickMultipleGasha, which pick gashaDraw and raise their
 * event, then RequestGashaResult, then GashaResultUpdate, which stores and reorders the drawn
 * cards, and finally CompleteGashaResult, which hands them to GashaManager. Tutorial flags read
 * from ServerData decide which series and controls appear.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Sentai
{
	public class GashaUi : CustomMonoBehaviour
	{
		// ガシャ情報
        private List<GashaInfoDto> gashaInfo = new List<GashaInfoDto>();
        // 表示カード
        public GashaDrawInfoDto gashaDraw { get; set; }

		// マネージャー
		[SerializeField]
		private GashaManager Manager;

        // カード情報
        [SerializeField]
        private GashaCardStatusDialogUi cardInfoUi;

        // アイテムコントローラ
        [SerializeField]
        private ItemControllerLimited itemControllerLimited;

        // アイコンプール
        [SerializeField]
        private CardIconPool cardIconPool;
		
		// ルート
		[SerializeField]
		private RectTransform baseUiRoot;
		[SerializeField]
		private RectTransform gashaUiRoot;

		// ナビゲーター
		[SerializeField]
		private RectTransform tapNaviRoot;


		// 戻るボタン
		[SerializeField]
		private Button closeButton;

		// バナー
		[SerializeField]
		private GameObject bannerObject;

        // カード一覧ボタン
        [SerializeField]
        private Button cardListButton;

        // ガシャ概要ボタン
        [SerializeField]
        private Button descriptionButton;

        // 単発ガシャボタン
        [SerializeField]
        private Button singleGashaButton;

        // 10連ガシャボタン
        [SerializeField]
        private Button multiGashaButton;
		
		// ガシャイラスト
		[SerializeField]
		private Image bannerIllust;

        // セールイラスト
        [SerializeField]
        private Image bannerSale;

		// 単発ガシャ
		[SerializeField]
		private GameObject singleGasha;

		// 10連ガシャ
		[SerializeField]
		private GameObject multipleGasha;

		/// <summary>
		/// Relative page paths for the series on display. createCardLineup sets them, and the click
		/// handlers append them to Api.WebUrl.
		/// </summary>
		private string DescriptionURL = string.Empty;
		private string LineUpURL = string.Empty;
		
		//カードラインナップ
		[SerializeField]
		private GameObject GashaLineupCardPrefab;

		// カードラインナップ
		[SerializeField]
		private GameObject GashaSeriesButton;
		[SerializeField]
		private ScrollRect CardLineup;
		[SerializeField]
		private GameObject CardLineupField;
        [SerializeField]
        private GameObject GashaSeriesField;

        // 休止テロップテキスト
		[SerializeField]
		private Text Attention;
        
        //ガシャ排出カード
        private List<DrawnCardDto> dropCards = new List<DrawnCardDto>();

        // ガシャドロー情報
        private List<GashaDrawInfoDto> gashaDrawList = new List<GashaDrawInfoDto>();

        // 演出によって飛ばす用ボタン
        [SerializeField]
        private Button screenButton;

        // 結果画面
        [SerializeField]
        private RectTransform normalResultWindow;
        [SerializeField]
        private RectTransform fusionResultWindow;

        [SerializeField]
        private GashaReviewDialogUi reviewDialog;
		
		// 期間外表示ウィンドウ
		[SerializeField]
		private RectTransform messageWindow;
		

        // BGMデータ
        private BgmID[] gashaBGM = new BgmID[]
        {
            BgmID.BGM_08_48,
            BgmID.BGM_29,
        };


		// ガシャボタンを保存するリスト
		private List<Button> gashaSeriesButtonList = new List<Button>();

		// ロード済みか
		private bool isLoad = false;
		//ガシャ演出中か
		private bool isGashaProduction = false;
		// レビュー稼働フラグ
		private bool isOpenReview = false;

		// プレビュー設定したガシャ情報
		private GashaInfoDto previewGashaInfo;
		// 選択したガシャガシャリーズID
		private int showGashaId = 0;
		// 選択したガシャガシャドローID
		private int gashaDrawId = 0;
		
		//--チュートリアル--
		private readonly int tutorialGashaId = 1004001;



        // クリックイベント
        public event Action OnClickCloseEvent;
        public event Action OnClickBannerEvent;
        public event Action OnClickCardListEvent;
        public event Action OnClickDescriptionEvent;
        public event Action OnClickSingleGashaEvent;
        public event Action OnClickMultipleGashaEvent;
        public event Action OnClickScreenEvent;

        // dropCards
        public List<DrawnCardDto> showDropCardList
        {
            // Returns the same list that GashaResultUpdate fills and reorders, which
            // CompleteGashaResult passes on for presentation.
            get { return dropCards; }
        }
        // 現在の配置されているガシャの情報
        public GashaInfoDto showPreviewGashaInfo
        {
            get { return previewGashaInfo; }
        }
        // ガシャ演出中
        public bool IsGashaProduction
        {
            get { return isGashaProduction; }
        }
        // ガシャ情報
        public int showGashaSeriesId
        {
            get { return showGashaId; }
            set { showGashaId = value; }
        }
        // ガシャ選択
        public int selectGashaDrawId
        {
            get { return gashaDrawId; }
            set { gashaDrawId = value; }
        }

		//-------------------------------------------------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		public IEnumerator Initialize ()
		{
            //--カードのエフェクト消す--
            Manager.getCardBackEffecct.SetActive(false);

            // The asset-load callback clears this flag, and the wait loop below checks it once per
            // frame.
            bool isLoadAsset = true;

            // Initialize runs again after each draw, so lineup cards and series buttons from the
            // previous run are cleared first.
            DeleteCardProduct();
            DeleteGashaProduct();

            // Both play buttons stay hidden until createCardLineup decides which draw entries the
            // chosen series offers.
            singleGashaButton.gameObject.SetActive(false);
            multiGashaButton.gameObject.SetActive(false);

            // The series is chosen before the scene change or by reloadServerData. A value of 0
            // makes GashaListUpdate fall back to the first series.
            showGashaId = SceneChangeManager.gashaSeriesID;

            // --チュートリアル553ガシャ無効化--
            if (!ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.Gasha, false))
            {
                showGashaId = tutorialGashaId;
                descriptionButton.gameObject.SetActive(false);
                GashaLineupCardPrefab.SetActive(false);
            }
            else
            {
                descriptionButton.gameObject.SetActive(true);
                GashaLineupCardPrefab.SetActive(true);
                // The limit-break tutorial starts only when its flag is unset and the main
                // tutorial has ended. The flag is written before the tutorial starts, so this
                // branch is not taken on later runs once the flag reads as set.
                if (!ServerData.Get<bool>("Tutorial_Limitbreak", false))
                {
                    if (TutorialManager.EndTutorial())
                    {
                        //リミットブレイクテュートリアルフラグオン
                        ServerData.RequestAddData("Tutorial_Limitbreak" , true);

                        //リミットブレイクチュートリアルを起動する
                        TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialGasha);
                    }
                }
            }

            Attention.gameObject.SetActive(false);

			SceneChangeManager.PlayBgm(gashaBGM[0]);

			//ガシャ初期化
			gashaInfo.Clear();
			//現在あるガシャの消去
			DeleteGashaProduct();
			gashaInfo = AllGashaManager.GetAllGasha();
            
			// ガシャアセット初期化
			List<string> pathList = new List<string>();
			int max = gashaInfo.Count;
			// For each series, the large banner, the button icon, the cost icon of its first draw
			// entry and any sale stamp are queued. All of them load before any UI is built, so
			// later lookups find them in ResourceManager.
			for (int i = 0; i < max; i++)
			{
				pathList.Add(GashaLogoManager.largeBannerTextureAssetPath(gashaInfo[i].gsid));
				pathList.Add(GashaLogoManager.gashaButtonIconTextureAssetPath(gashaInfo[i].gsid));
                GashaDrawInfoDto gashaDrawInfo = gashaInfo[i].listGashaDrawInfoDto[0];
				// An ITEM cost uses the item master's icon id and a GEM cost uses id 0. Any other
				// cost type preloads no icon.
				switch(gashaDrawInfo.valueType)
				{
                    case "ITEM":
	                    MItem itemData = MasterDataItem.GetItemData( gashaDrawInfo.valueId );
	                    pathList.Add(IconManager.largeIconTextureAssetPath( gashaDrawInfo.valueType, itemData.iid ));
					    break;
				    case "GEM":
					    pathList.Add(IconManager.largeIconTextureAssetPath( gashaDrawInfo.valueType, 0 ));
					    break;
				}
				// セールガシャならscaleもいれて
				if(gashaInfo[i].salesFile != null)
				{
					string path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.gashastamp, gashaInfo[i].salesFile);
					pathList.Add( path );
				}
			}

            //--チュートリアル追加アセット--
            if (!ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.Gasha, false))
            {
                // While the gacha tutorial is unfinished, its textures are added to the same batch
                // so they are ready when the tutorial starts.
                List<int> indexs = TutorialManager.GetTextureIndexs(TutorialManager.TutorialProgress.Gasha);
                max = indexs.Count;
                for (int i = 0; i < max; i++)
                {
                    pathList.Add(TutorialManager.GetTextureAssetPath(indexs[i]));
                }
            }
            StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray(), () => 
			{ 
				isLoadAsset = false;
			}));
	
			while (isLoadAsset)
			{
				yield return 0;
			}

            GashaListUpdate(showGashaId);

			// 特定札が出現したことがあるならレビュー開く
			if(isOpenReview)
			{
				reviewDialog.OpenDialog();
			}
			isOpenReview = false;
		}
		
		
		//オブジェクトが非表示になるタイミングで削除
		void OnDisable()
		{
			// Only the list is emptied here. The button objects remain under GashaSeriesField
			// until DeleteGashaProduct destroys them.
			gashaSeriesButtonList.Clear();
		}
		
		/// <summary>
		/// ガシャラインナップの更新
		/// </summary>
		private void GashaListUpdate(int showId)
		{
            Debug.Log("ガシャ開催情報更新");
			//戻るボタン表示
			closeButton.gameObject.SetActive(true);
            //10連ボタン表示
            multiGashaButton.gameObject.SetActive(true);

            int showNum = 0;

            // This fallback runs before the sort below, so it takes the first series in
            // AllGashaManager's order.
            if (showGashaId == 0 && gashaInfo.Count > 0)
            {
                showGashaId = gashaInfo[0].gsid;
            }

			if(AllGashaManager.openGashaCount > 0)
			{
                bool isTutorial = ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.Gasha, false);
				// Sorts in descending listOrder. For example, list orders 3, 7, 5 become 7, 5, 3.
				gashaInfo.Sort((GashaInfoDto a, GashaInfoDto b) => 
				{
					  // 順番(リストオーダー)
					return b.listOrder - a.listOrder;
				});
                // isTutorial holds the gacha tutorial's completion flag, so series buttons exist
                // only after that tutorial is done. They are created in index order, which keeps
                // gashaSeriesButtonList[i] matched to gashaInfo[i]. If showId matches no series,
                // showNum stays 0 and the top series after sorting is displayed.
                for (int i=0;i < gashaInfo.Count; i++)
                {
                    if (isTutorial == true)
                    {
                        createGashaSeries(gashaInfo[i], i);
                    }
                    if(showId == gashaInfo[i].gsid)
                    {
                        showNum = i;
                    }
                }
                createCardLineup(gashaInfo[showNum]);

				// Full opacity marks the selected series. Every button was created at half
				// opacity.
				if (isTutorial == true) 
				{
					//初回起動時のガシャボタンアニメーション
					gashaSeriesButtonList[showNum].transform.GetComponent<Image>().color =new Color(1,1,1,1);
					gashaSeriesButtonList[showNum].transform.FindChild("GashaIcon").GetComponent<Image>().color = new Color(1,1,1,1);
                }
			}
			else
			{
				Debug.Log("開催中のガシャなし");
				// With no open series the screen shows only the attention text, and no lineup or
				// play buttons are built.
				Attention.gameObject.SetActive(true);
			}

            // チュートリアルオープン
			bool isEnd = ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.Stage1_1, false);
			if( !isEnd ){ return; }
            isEnd = ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.Gasha, false);
            if ( !isEnd )
            {
                closeButton.gameObject.SetActive(false);
                multiGashaButton.gameObject.SetActive(false);
				bannerObject.SetActive(false);
                
                TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialGashaStart);
			}
		}

        //ガシャボタン選択したときに前の選択中のものを50パーにするよ。
        private void stopTween()
        {
            // Dims every series button and its GashaIcon child to half opacity. The click handler
            // then restores the clicked button to full opacity, so only the selection stands out.
            int gsMax = gashaSeriesButtonList.Count;
            for (int a = 0; a < gsMax; a++)
            {
                gashaSeriesButtonList[a].transform.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
                gashaSeriesButtonList[a].transform.FindChild("GashaIcon").GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            }
        }

		/// <summary>
		/// 切り替えボタンの作成
		/// </summary>
		private void createGashaSeries(GashaInfoDto gashaInfo, int num)
		{
            //ガシャボタンの生成とオブジェクト名設定
            GameObject GashaObj   = Instantiate(GashaSeriesButton);
			// Passing false keeps the prefab's local layout under the field instead of preserving
			// its world position.
			GashaObj.transform.SetParent(GashaSeriesField.transform, false);
			GashaObj.transform.localScale = Vector3.one;

            //ガシャローテーションスプリクトの取得
            GashaButtonData data = GashaObj.GetComponent<GashaButtonData>();
            // The button data receives the showGashaId current at creation, which is the series
            // about to be displayed.
            data.Initialize(gashaInfo, showGashaId);

            // ボタンの名前にガシャ名を入れる
            Button GashaButton = GashaObj.GetComponent<Button>();
            GashaButton.name = gashaInfo.name;
			GashaButton.transform.GetComponent<Image>().color = new Color(1,1,1,0.5f);
			GashaButton.transform.FindChild("GashaIcon").GetComponent<Image>().color = new Color(1,1,1,0.5f);
            
            // Click order is: rebuild lineup and banner for this series, dim all buttons, record
            // it as shown, clear its NEW mark, restart the BGM and play the tap sound, then
            // highlight this button last so the dimming does not undo it.
            GashaButton.onClick.AddListener(
				() => 
				{
					createCardLineup(gashaInfo);

                    // 全部50%うお
                    stopTween();

                    //show番号更新
					showGashaId = (int)gashaInfo.gsid;

					//New条件クリアでNEWアイコン消してサーバーデータに新規登録
                    if (data.isNewItem())
                    {
                        // The NEW icon turns off only when the callback of the server write
                        // recording gasha_gsid_<gsid> runs.
                        ServerData.RequestAddData("gasha_gsid_" + gashaInfo.gsid, gashaInfo.gsid, () =>
                        {

                            data.turnOffNewIcon();
                        });
                    }

                    bannerIllust.sprite = GashaLogoManager.GetGashaBanner(GashaLogoManager.largeBannerTextureAssetPath(gashaInfo.gsid));
                    // Banner image and banner container are hidden together when the series has no
                    // loaded banner sprite.
                    bannerIllust.gameObject.SetActive(bannerIllust.sprite != null);
					bannerObject.SetActive(bannerIllust.sprite != null);

					BgmID gashaMusic = (BgmID)Enum.Parse( typeof(BgmID), gashaInfo.musicFile );

					SceneChangeManager.PlayBgm(gashaBGM[0]);
					
					AtomSoundManager.PlaySe( SeCue.button_touch );      
					
					
					GashaButton.transform.GetComponent<Image>().color = new Color(1,1,1,1);
					GashaButton.transform.FindChild("GashaIcon").GetComponent<Image>().color = new Color(1,1,1,1);
				});

            // リストに更新
            gashaSeriesButtonList.Add(GashaButton);
		}


		/// <summary>
		/// カードラインナップの作成
		/// </summary>
		private void createCardLineup(GashaInfoDto gashaInfo)
		{
			//バナー表示
			bannerIllust.sprite = GashaLogoManager.GetGashaBanner(GashaLogoManager.largeBannerTextureAssetPath(gashaInfo.gsid));
            bannerIllust.gameObject.SetActive(bannerIllust.sprite != null);
			bannerObject.SetActive(bannerIllust.sprite != null);

			// ボックス表示
            singleGashaButton.gameObject.SetActive(false);
            multiGashaButton.gameObject.SetActive(false);

            DeleteCardProduct();

			// gashaDrawList and previewGashaInfo keep this series' data, and OnClickSingleGasha
			// and OnClickMultipleGasha read from previewGashaInfo.
			gashaDrawList = gashaInfo.listGashaDrawInfoDto;

			DescriptionURL = gashaInfo.descriptionUrl;
			LineUpURL = gashaInfo.gashaRateUrl;

            if (gashaInfo != null)
			{
				// The sale stamp shows only when salesFile is set. Its texture comes from the
				// batch Initialize preloaded, turned into a centred sprite.
				if(gashaInfo.salesFile == null)
				{
					bannerSale.gameObject.SetActive(false);
				}
				else
				{
					string path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.gashastamp, gashaInfo.salesFile);
					Texture2D texture = ResourceManager.GetAsset<Texture2D>(path);
					if( texture != null )
					{
						bannerSale.sprite = Sprite.Create( texture, new Rect( 0,0, texture.width, texture.height ), new Vector2(0.5f, 0.5f) );
					} 
					bannerSale.gameObject.SetActive(true);
				}
			}

            // 並び替え
			List<UserCardDto> Order = new List<UserCardDto>();
			// Cards are bucketed by rarity 6 down to 2, and rarity 1 is collected separately.
			// Cards DeckManager cannot find, or with a rarity outside 1 to 6, are dropped. The
			// card ids are walked from last to first.
			List<UserCardDto> N_star = new List<UserCardDto>();
            List<UserCardDto> R_star = new List<UserCardDto>();
            List<UserCardDto> SR_star = new List<UserCardDto>();
            List<UserCardDto> SSR_star = new List<UserCardDto>();
            List<UserCardDto> UR_star = new List<UserCardDto>();
			for(int i = gashaInfo.listCid.Count - 1;i >= 0;i--)
			{
				UserCardDto cardData = DeckManager.GetUserCardDataFromId(gashaInfo.listCid[i]);
				if( cardData != null )
				{
					int rarity = cardData.mCard.rarity;
					switch( rarity )
					{
						case 1:
		                    Order.Add(cardData);
		                    continue;
		                case 2:
		                    N_star.Add(cardData);
		                    continue;
		                case 3:
		                    R_star.Add(cardData);
		                    continue;
		                case 4:
		                    SR_star.Add(cardData);
		                    continue;
		                case 5:
		                    SSR_star.Add(cardData);
		                    continue;
			            case 6:
			                UR_star.Add(cardData);
			                continue;
					}
				}
			}

            // Each bucket is sorted ascending by its sentai listOrder and appended from highest
            // rarity down, with rarity 1 last. For example, rarities 3, 6, 1, 5 end up ordered 6,
            // 5, 3, 1.
            List<UserCardDto> NewOrder = new List<UserCardDto>();
			if(UR_star.Count > 0)
			{
				// レアリティ順に並び替え
                UR_star.Sort((UserCardDto a, UserCardDto b) => 
                {
                    // レアリティ
                    return a.mSentai.listOrder - b.mSentai.listOrder;
                });
				NewOrder.AddRange(UR_star);
			}
            if (SSR_star.Count > 0)
            {
                // レアリティ順に並び替え
                SSR_star.Sort((UserCardDto a, UserCardDto b) => 
                {
                    // レアリティ
                    return a.mSentai.listOrder - b.mSentai.listOrder;
                });
                NewOrder.AddRange(SSR_star);
            }
            if (SR_star.Count > 0)
			{
				// レアリティ順に並び替え
                SR_star.Sort((UserCardDto a, UserCardDto b) => 
                {
                    // レアリティ
                    return a.mSentai.listOrder - b.mSentai.listOrder;
                });
				NewOrder.AddRange(SR_star);
			}
            if (R_star.Count > 0)
            {
                // レアリティ順に並び替え
                R_star.Sort((UserCardDto a, UserCardDto b) => 
                {
                    // レアリティ
                    return a.mSentai.listOrder - b.mSentai.listOrder;
                });
                NewOrder.AddRange(R_star);
            }
            if (N_star.Count > 0)
            {
                // レアリティ順に並び替え
                N_star.Sort((UserCardDto a, UserCardDto b) => 
                {
                    // レアリティ
                    return a.mSentai.listOrder - b.mSentai.listOrder;
                });
                NewOrder.AddRange(N_star);
            }
            if (Order.Count > 0)
            {
                // レアリティ(順番)順に並び替え
                Order.Sort((UserCardDto a, UserCardDto b) => 
                {
                    // レアリティ
                    return a.mSentai.listOrder - b.mSentai.listOrder;
                });
                NewOrder.AddRange(Order);
            }


			itemControllerLimited.Inisialize(NewOrder);

			previewGashaInfo = gashaInfo;
            bool secondDrawIsSingle = false;

			// The second draw entry becomes the multi-draw option only if it exists and draws more
			// than one. A single entry, or a second entry with drawableQuantity 1, leaves only the
			// single button. The first entry always drives the single button.
			if (gashaInfo.listGashaDrawInfoDto.Count > 1)
			{
			    secondDrawIsSingle = gashaInfo.listGashaDrawInfoDto[1].drawableQuantity == 1;
			}

			if(gashaInfo.listGashaDrawInfoDto.Count < 2 || secondDrawIsSingle)
			{
				multipleGasha.SetActive(false);
				
				singleGashaButton.gameObject.SetActive(true);
				singleGashaButton.GetComponent<GashaPlayButtonData>().Initialize(gashaInfo.listGashaDrawInfoDto[0]);
			}
			else
			{
				multipleGasha.SetActive(true);
				
				singleGashaButton.gameObject.SetActive(true);
				singleGashaButton.GetComponent<GashaPlayButtonData>().Initialize(gashaInfo.listGashaDrawInfoDto[0]);
				
				multiGashaButton.gameObject.SetActive(true);
				multiGashaButton.GetComponent<GashaPlayButtonData>().Initialize(gashaInfo.listGashaDrawInfoDto[1]);
			}

		}
		
		
		
		/// <summary>
		/// ガシャ結果をAPIから取得
		/// </summary>
		public IEnumerator RequestGashaResult()
		{
            bool isLoading = true;
            // Every request below joins one queue pack. The pack's completion callback clears
            // isLoading, and only after that is the result presented.
            RequestQueuePack pack = Api.CreateReqeustQueuePack(() => 
            {
                
                isLoading = false;
            });

            // ガシャ結果
            DrawGashaDto drawGashaData = new DrawGashaDto();
            // The draw id comes from selectGashaDrawId, which callers must set before starting
            // this coroutine.
            drawGashaData.gdid = selectGashaDrawId;
            Api.AddReqeustQueueData<GashaForm>(pack, drawGashaData, (GashaForm gashaForm) =>
            {
                GashaResultUpdate(gashaForm);
            });
            //---チュートリアル---
            TutorialManager.TutorialStartGashaEnd(pack);

			// カード
			DeckManager.LoadCards(pack);

			// ユーザーステータス
			PlayerManager.LoadUserInfo(pack);

			// アイテム
			PlayerManager.LoadUserItem(pack);

            // ガシャ情報もあたらめてとる
            AllGashaManager.RequestShowGasha(pack);

            Api.StartReqeustQueuePack(pack);

            while (isLoading)
            {
                yield return 0;
            }

            // 最後更新
            CompleteGashaResult();

            yield break;
		}


        /// <summary>
		/// ガシャ演出発生してくれ
		/// </summary>
        public void CompleteGashaResult()
        {
            // The manager's presentation coroutine runs on this component and receives the list as
            // GashaResultUpdate left it.
            StartCoroutine(Manager.showGashaResult(showDropCardList));
        }


		/// <summary>
		/// ガシャ結果をサーバーから受け取り
		/// </summary>
		public void GashaResultUpdate(GashaForm gashaForm)
		{
            Debug.Log("ガシャ結果");

            dropCards = gashaForm.listDrawnCardDto;

			// ユーザーカード更新
			int max = dropCards.Count;
			for (int i = 0; i < max; i++)
			{
				// The post-draw card and, when present, the pre-draw card are both written to
				// DeckManager.
				DeckManager.UpdateUserCardDto(dropCards[i].afterUserCardDto);

				if(dropCards[i].beforeUserCardDto != null)
				{
					DeckManager.UpdateUserCardDto(dropCards[i].beforeUserCardDto);
				}

				// ダミーガシャ以外のガシャで特定札を出現させたらフラグ立ててレビューを開く
				if( dropCards[i].afterUserCardDto.mCard.rarity > 4 && showGashaId != tutorialGashaId )
				{
					int isFirstGetLegendCard = ServerData.Get<int>("isFirstGetLegendCard", -1);
					if(isFirstGetLegendCard == -1)
					{
						ServerData.RequestAddData("isFirstGetLegendCard", 1);
						isOpenReview = true;
					}
				}
			}
			
			List<int> rarityList = new List<int>();
			for(int i = 0; i < max;i++)
			{
				rarityList.Add((int)dropCards[i].afterUserCardDto.mCard.rarity);
			}
			int replacePoint = 0;
			
			//変更点軍絶対手動リスト入りOK用
	    	if(max > 1 && rarityList[0] < 4)
	    	{
				for(int i = 1; i < max;i ++)
				{
					if(rarityList[i] > rarityList[i - 1])
					{
						replacePoint = i;
						break;
					}
				}
				
				if(replacePoint > 0)
				{
					Swap(dropCards, 0, replacePoint);
				}
	    	}

            if (dropCards.Count > 0)
            {
            }
            else
            {
                // An empty card list is only logged; presentation still receives it.
                Debug.Log("ガシャ失敗");
            }
		}
		
		/// <summary>
		/// サーバーから受け取ったものとUIを入れ替えます
		/// </summary>
		public static void Swap(List<DrawnCardDto> list, int indexA, int indexB)
		{
		    // Swaps in place, so the list object shared through showDropCardList is reordered.
		    DrawnCardDto tmp = list[indexA];
		    list[indexA] = list[indexB];
		    list[indexB] = tmp;
		}
		
		/// <summary>
		/// ガシャモードの切り替え
		/// </summary>
		public void SetGashaMode(bool enable)
		{
			// Turning the mode on swaps the base UI for the gacha UI, and both ways all result and
			// message windows are hidden. IsGashaProduction mirrors the flag.
			baseUiRoot.gameObject.SetActive(!enable);
			gashaUiRoot.gameObject.SetActive(enable);
			normalResultWindow.gameObject.SetActive(false);
			fusionResultWindow.gameObject.SetActive(false);
			messageWindow.gameObject.SetActive(false);
            isGashaProduction = enable;
		}

        public void SetEnableTapNavi(bool isEnable)
        {
            tapNaviRoot.gameObject.SetActive(isEnable);
        }

        // ダイアログ閉じる
        public void finishGasha()
        {
            // Reloads with the series shown before the draw, so the same series stays selected.
            reloadServerData(showGashaSeriesId);
        }


		/// <summary>
		/// ガシャボタン切り替わったときにレフレッシュしなくちゃ
		/// </summary>
		public void reloadServerData(int showNum)
		{
			// The id is stored first so that Initialize picks this series up as its selection.
			SceneChangeManager.gashaSeriesID = showNum;
			StartCoroutine(Initialize());
            SceneChangeManager.ResumeBgm();
		}

		
		/// <summary>
		/// Closeボタン押したとき
		/// </summary>
		public void OnClickClose()
		{
			if(OnClickCloseEvent != null)
			{
				OnClickCloseEvent();
			}

			AtomSoundManager.PlaySe(SeCue.button_cancel);
		}
		
		/// <summary>
		/// banner押したとき
		/// </summary>
		public void OnClickBanner()
		{
			if(OnClickBannerEvent != null)
			{
				OnClickBannerEvent();
			}

  			AtomSoundManager.PlaySe( SeCue.button_touch );
		}

        /// <summary>
        /// カード一覧押したとき
        /// </summary>
        public void OnClickCardList()
        {
            // Unlike the other handlers, this one plays the tap sound only when a listener is
            // attached.
            if (OnClickCardListEvent != null)
            {
                OnClickCardListEvent();
                AtomSoundManager.PlaySe( SeCue.button_touch );
            }
           
        }




		public void OnClickDescription()
		{
            // Opens the description page of the series last built by createCardLineup.
            WebViewManager.OpenWebView( Api.WebUrl + DescriptionURL );
			AtomSoundManager.PlaySe( SeCue.button_touch );
		}

		/// <summary>
		/// ガシャ（１回引く）
		/// </summary>
		public void OnClickSingleGasha()
		{
			if(OnClickSingleGashaEvent != null)
			{
				// gashaDraw is set only when a listener exists, right before it runs. A single
				// draw uses entry 0 of the displayed series and a multi draw uses entry 1.
				gashaDraw = previewGashaInfo.listGashaDrawInfoDto[0];
				OnClickSingleGashaEvent();
			}
			AtomSoundManager.PlaySe( SeCue.button_touch );
		}

        /// <summary>
        /// ガシャ（連続で引く）
        /// </summary>
        public void OnClickMultipleGasha()
        {
            if (OnClickMultipleGashaEvent != null)
            {
                gashaDraw = previewGashaInfo.listGashaDrawInfoDto[1];
                OnClickMultipleGashaEvent();
            }
			AtomSoundManager.PlaySe( SeCue.button_touch );
        }

        /// <summary>
        /// 画面タップ
        /// </summary>
        public void OnClickScreen()
        {
            if (OnClickScreenEvent != null)
            {
                OnClickScreenEvent();
            }
			AtomSoundManager.PlaySe( SeCue.button_touch );
        }
		
		/// <summary>
		/// 特定取引法を開く
		/// </summary>
		public void OnClickTransaction()
		{
			AtomSoundManager.PlaySe( SeCue.button_touch );
			MExternalConst transactionData = MasterDataExternalConst.GetExternalConstData("特定取引法_AND");
			// A master-data constant looked up by key is passed with the local Transaction.html
			// page.
			WebViewManager.OpenWebView("Transaction.html", transactionData.value);
		}
		
		public void OnClickAdventCard()
		{
			AtomSoundManager.PlaySe( SeCue.button_touch );
			MExternalConst transactionData = MasterDataExternalConst.GetExternalConstData("特定取引法_AND");
			// Opens the rate page of the series last built by createCardLineup.
			WebViewManager.OpenWebView( Api.WebUrl + LineUpURL);
		}
		
		
        ///<summary>ガシャラインナップ削除</summary>
        public void DeleteCardProduct()
        {
            // Lineup children are only deactivated, unlike the series buttons, which
            // DeleteGashaProduct destroys.
            if (CardLineupField == null) return;
			foreach(Transform ChildItem in CardLineupField.transform)
            {
                ChildItem.gameObject.SetActive(false);
            }
        }
		
		/// <summary>
		/// ガシャボタン削除
		/// </summary>
		public void DeleteGashaProduct()
		{
			// Destroys every series button and empties the list together, so indexes stay matched
			// when GashaListUpdate rebuilds them.
			if (GashaSeriesField == null) return;
			
			foreach(Transform ChildItem in GashaSeriesField.transform)
			{
				Destroy(ChildItem.gameObject);
			}
			gashaSeriesButtonList.Clear();
		}
		

		public void OnClickLineupCard(UserCardDto cardData)
		{
			// The dialog is filled with the tapped card before it opens.
			cardInfoUi.Initialize(cardData);
			cardInfoUi.OpenDialog();
			AtomSoundManager.PlaySe( SeCue.card_touch );
		}
	}
        
}
