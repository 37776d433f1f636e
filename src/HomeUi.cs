/*
 * Runs the home screen: up to five 3D character models from a shuffled copy of the current deck
 * stand on a ring that turns 72 degrees at a time and pauses two seconds on each step to show a
 * home line, next to player counters, badges, a sliding banner strip and item popups.
 * OnPreLoadAssetSetting must run first to create the five card slots that Initialize fills before
 * it builds models, background and banners. Update and serifCheck share the rotation state, and
 * OnDisable destroys the models, the background and the loaded assets so the next Initialize can
 * rebuild them. Login bonus dialogs chain by type into the information dialog and then into hero
 * power messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using uTools;

namespace Sentai
{
    public class HomeUi : CustomMonoBehaviour, IEventSystemHandler, IPreLoadAssetSettingEvent
    {
        [SerializeField]
        private Image home_bg = null;
        [SerializeField]
        private LoginBonusUi monthly = null;
        [SerializeField]
        private LoginBonusUi beginner = null;
        [SerializeField]
        private AwakeLoginBonusUi awake = null;
        [SerializeField]
        private LoginBonusUi comeback = null;
        [SerializeField]
        private LoginBonusUi special = null;
        [SerializeField]
        private ItemInfoUi iteminfo = null;
        [SerializeField]
        private Button boxButton = null;
        [SerializeField]
        private Button recordButton = null;
        [SerializeField]
        private Button quizButton = null;
        [SerializeField]
        private Button missionButton = null;
        [SerializeField]
        private Button warsButton = null;
        [SerializeField]
        private Button gashaButton = null;
        [SerializeField]
        private Button shopButton = null;
        [SerializeField]
        private Button infomationButton = null;
        [SerializeField]
        private Button friendButton = null;
        [SerializeField]
        private Button deckButton = null;
        [SerializeField]
        private Text userNameText = null;
        [SerializeField]
        private Text energyText = null;
        [SerializeField]
        private Text recoverTime = null;
        [SerializeField]
        private Text maxEnergyText = null;
        [SerializeField]
        private Text vGemText = null;
        [SerializeField]
        private Text manaText = null;
        [SerializeField]
        private GameObject shortage = null;
        [SerializeField]
        private GameObject enough = null;
        [SerializeField]
        private Text bonusCount = null;
        [SerializeField]
        private LayoutGroup cardArea = null;
        [SerializeField]
        private CanvasGroup cardUiGroup = null;
        [SerializeField]
        private CardData cardPrefab = null;
        [SerializeField]
        private Transform modelRoot = null;
        [SerializeField]
        private RuntimeAnimatorController homeController = null;
        [SerializeField]
        private Transform backgroundRoot = null;
        [SerializeField]
        private HomeBgCamera backgroundCamera = null;
		/// <summary>
		/// Not serialized: LoadBackground creates it at run time, its name is used to skip
		/// reloading the same background, and OnDisable destroys it.
		/// </summary>
		private BackgroundModelAccessor background = null;
        [SerializeField]
        private GameObject parameterObject = null;
        [SerializeField]
        private GameObject leftMenuObject = null;
        [SerializeField]
        private GameObject rightMenuObject = null;
        [SerializeField]
        private NumberSetting curdCount = null;
        [SerializeField]
        private NumberSetting legendiaCount = null;
        [SerializeField]
        private NumberSetting heroPower = null;
        [SerializeField]
        private GameObject ReceivableMissionCount = null;
        [SerializeField]
        private GameObject ReceivablePresentCount = null;
        [SerializeField]
        private GameObject ChallengeQuizCount = null;
        [SerializeField]
        private GameObject FriendRequestCount = null;
        [SerializeField]
        private InformationUi informationUi = null;
        [SerializeField]
        private BaseDialogUi informationDialog = null;
        [SerializeField]
        private GameObject openFilter = null;
        [SerializeField]
        private uTools.uTweenScale Serif = null;
        [SerializeField]
        private Text SerifText = null;
        [SerializeField]
        private GameObject banner = null;
        [SerializeField]
        private Image bannerImage1 = null;
        [SerializeField]
        private Image bannerImage2 = null;
        [SerializeField]
        private Button bannerButtonLeft = null;
        [SerializeField]
        private Button bannerButtonRight = null;

        /// <summary>
        /// Holds the five CardData clones made in OnPreLoadAssetSetting. Update does nothing while
        /// it is empty, and Shuffle and ModelCreate index it in slot order.
        /// </summary>
        private List<CardData> cardDataList = new List<CardData>();
        /// <summary>
        /// Instantiated character models in the order ModelCreate built them. DeleteModel destroys
        /// them and empties the list.
        /// </summary>
        private List<GameObject> modelObjectList = new List<GameObject>();
        /// <summary>
        /// Current Y angle of the model ring in degrees. It grows while rotating and is reset to
        /// 180 by Initialize and whenever the ring wraps back to member 0.
        /// </summary>
        private float modelRotY = -180f;
        /// <summary>
        /// Seconds since the current home line appeared. Only Update advances it, so the two-second
        /// wait in serifCheck stops whenever Update returns early.
        /// </summary>
        private float serifShowTime = 0f;
        /// <summary>
        /// The held counts of these item ids are summed for the quiz badge in Initialize.
        /// </summary>
        private readonly int[] quizItemIds = new int[] { 243, 244, 245 };

        /// <summary>
        /// True while the ring turns. Update clears it after each 72 degree step and serifCheck
        /// sets it again once the line has been shown.
        /// </summary>
        private bool isRotationMove = true;
        /// <summary>
        /// At 288 degrees per second, one 72 degree step takes 0.25 seconds.
        /// </summary>
        private readonly float rotYperSec = 288;
        private readonly float rotY = 72;
        /// <summary>
        /// Degrees turned since the last stop. It is compared against rotY and reset to 0 at each
        /// stop.
        /// </summary>
        private float moveY;
        /// <summary>
        /// Index of the member now facing front, cycling 0,1,2,3,4,0.
        /// </summary>
        private int memberPos = 0;
        /// <summary>
        /// Shown as "/50" and used by recoverDuration to hide the timer once energy is full.
        /// </summary>
        private int maxEnergy = 50;
        /// <summary>
        /// Base positions captured in Awake. Initialize restores them and ObjectAnimation tweens
        /// from them, so each visit starts from the same layout.
        /// </summary>
        Vector3 modelRootPos;
        Vector2 deckButtonPos;
        Vector2 parameterPos;
        Vector2 leftMenuPos;
        Vector2 rightMenuPos;
        bool isOpenInformation = false;
        bool isOpenEnergy = false;
        /// <summary>
        /// Sprites built from HomeManager.banners whose textures were found. A missing texture is
        /// skipped, so this list can be shorter than the banner list.
        /// </summary>
        private List<Sprite> bannerSprites = new List<Sprite>();
        /// <summary>
        /// Index of the banner now centred. BannerMove updates it and OnClickBanner reads it.
        /// </summary>
        private int bannerIndex = 0;
        /// <summary>
        /// Set while a banner slide runs, so auto scroll and the arrow buttons do not start a
        /// second slide.
        /// </summary>
        private bool isBannerMove = false;

        public event Action OnClickBoxEvent;
        public event Action OnClickRecordEvent;
        public event Action OnClickQuizEvent;
        public event Action OnClickMissionEvent;
        public event Action OnClickStrengtheningEvent;
        public event Action OnClickGashaEvent;
        public event Action OnClickShopEvent;
        public event Action OnClickInfomationEvent;
        public event Action<string> OnClickBannerEvent;
        public event Action OnClickFriendEvent;
        public event Action OnClickWarsEvent;
        public event Action OnClickMyCollectionEvent;
        public event Action OnClickOptionEvent;
       
        void Awake()
        {
            // Records layout positions before any tween moves them, so Initialize can put them
            // back on later visits.
            modelRootPos = modelRoot.localPosition;
            deckButtonPos = deckButton.GetComponent<RectTransform>().anchoredPosition;
            parameterPos = parameterObject.GetComponent<RectTransform>().anchoredPosition;
            leftMenuPos = leftMenuObject.GetComponent<RectTransform>().anchoredPosition;
            rightMenuPos = rightMenuObject.GetComponent<RectTransform>().anchoredPosition;
        }

        void Update()
        {
            // Everything here, including the line timer and the energy text, is paused while a web
            // view is open.
            if (WebViewManager.Instance.IsOpen)
            {
                return;
            }

            // Before OnPreLoadAssetSetting has created the card slots, there is nothing to
            // animate.
            if (cardDataList == null || cardDataList.Count == 0)
            {
                return;
            }
            float time = Time.deltaTime;
            serifShowTime += time;

            if (isRotationMove)
            {
                //回転中
                modelRotY += rotYperSec * time;
                moveY += rotYperSec * time;
            }
            // A step ends once 72 degrees have been turned. Starting from 180 the stops are 252,
            // 324, 396 and 468, and the fifth step snaps back to 180 instead of reaching 540.
            if (moveY >= rotY && isRotationMove)//回転する
            {
                //キャラ選択
                if (memberPos < 4)
                {
                    memberPos++;
                }
                else
                {
                    memberPos = 0;
                }
                SerifText.text = string.Empty;
                // The line is looked up from the card in the newly selected slot through its
                // master card data's chid. If the slot or its data is missing, the line stays
                // empty.
                if (cardDataList.Count > memberPos && cardDataList[memberPos] != null)
                {
                    var data = MasterDataCard.GetCardData(cardDataList[memberPos].Id);
                    if (data != null)
                    {
                        var serif = Sentai.Serif.getSerif(data.chid, Sentai.Serif.Type.HOME);
                        SerifText.text = serif;
                    }
                }
                
                // Wrapping to 0 resets the angle to 180 so it does not keep growing. Any other
                // stop removes the overshoot: if moveY reached 75, modelRotY is pulled back 3
                // degrees so it rests exactly on the 72 degree grid.
                if (memberPos == 0)
                {
                    modelRotY = 180f;
                }
                else
                {
                    modelRotY -= (moveY - 72f);
                }

                // Stops the ring and restarts the line timer. serifCheck then waits for
                // serifShowTime to reach 2 seconds before it lets the ring move again.
                isRotationMove = false;
                serifShowTime = 0f;
                moveY = 0f;
                StartCoroutine(serifCheck());
            }
            else
            {
                //回転しない
                modelRoot.transform.localRotation = Quaternion.Euler(0, modelRotY, 0);
            }
            energyText.text = PlayerManager.VEnergy.ToString();
            // The recovery timer is only refreshed while the energy popup opened by OnClickVEnergy
            // is showing.
            if (isOpenEnergy)
            {
                recoverTime.text = recoverDuration(PlayerManager.VEnergyRecoverTime);
            }
        }

        /// <summary>
        /// Splits milliseconds into minutes and zero-padded seconds. For example 125000 gives min
        /// 2, sec 5 and "(2:05)", and 4000 gives "(0:04)". With zero seconds left and energy at or
        /// above maxEnergy it returns an empty string.
        /// </summary>
        string recoverDuration(long msec)
        {
            var hour = msec / (1000 * 60 * 60);
            // Whole hours are subtracted before the minutes are taken, so min is 0 to 59.
            var min = (msec - hour * 1000 * 60 * 60) / (1000 * 60);
            var sec = (msec - hour * 1000 * 60 * 60 - min * 1000 * 60) / 1000;
            var sec_val = (sec < 10) ? "0" : string.Empty;
            if (min > 0)
            {
                return "(" + min + ":" + sec_val + sec + ")";
            }
            else
            {
                if (sec == 0 && PlayerManager.VEnergy >= maxEnergy)
                {
                    return string.Empty;
                }
                return "(0:" + sec_val + sec + ")";
            }
        }

		/// <summary>
		/// Pops the line bubble open from zero scale, waits until Update has counted 2 seconds in
		/// serifShowTime, then lets the ring turn again and plays the bubble closing in reverse.
		/// </summary>
		IEnumerator serifCheck()
		{
			this.Serif.gameObject.transform.localScale = Vector3.zero;
			// The finish listener removes all listeners when the tween ends, so listeners do not
			// pile up across steps.
			this.Serif.onFinished.AddListener(() =>
											  {
												  this.Serif.onFinished.RemoveAllListeners();
											  });
			this.Serif.enabled = true;
			this.Serif.Play(PlayDirection.Forward);
			while(serifShowTime < 2f)
			{
				yield return 0;
			}
			isRotationMove = true;
			this.Serif.Play(PlayDirection.Reverse);
            AtomSoundManager.PlaySe(SeCue.button_scroll);
            yield break;
		}

        /// <summary>
        /// Runs once per component instance, unlike Initialize, which runs on each visit.
        /// </summary>
        void Start()
        {
            LegendiaManager.Init();
            BattleRecordManager.Init();
        }

        void OnEnable()
        {
            // Turns on the filter on every enable until the information dialog has been shown
            // once. The filter is turned off in ObjectAnimation when the right menu slide
            // finishes.
            if (!PlayerManager.IsFirstInformation)
            {
                openFilter.SetActive(true);
            }
        }

        /// <summary>
        /// Hides the menus and the deck button that Initialize reactivates, destroys the models and
        /// background, and unloads loaded assets, so the next visit reloads everything.
        /// </summary>
        void OnDisable()
        {
            parameterObject.SetActive(false);
            leftMenuObject.SetActive(false);
            rightMenuObject.SetActive(false);

            deckButton.gameObject.SetActive(false);
            DeleteModel();
            if(background != null)
            {
                Destroy(background.gameObject);
                background = null;
            }
            backgroundCamera.SetBackground(null);
            for (int i = 0; i < cardDataList.Count; i++)
            {
                if (cardDataList[i] != null)
                {
                    cardDataList[i].gameObject.SetActive(false);
                }
            }
            ResourceManager.UnloadAssets();
        }

        /// <summary>
        /// Must run before Initialize. It keeps the prefab itself hidden as a template and adds
        /// five clones under the card area, one for each ring position.
        /// </summary>
        public IEnumerator OnPreLoadAssetSetting()
        {
            cardPrefab.gameObject.SetActive(false);
            for (int i = 0; i < 5; i++)
            {
                var newUi = Instantiate(cardPrefab);
                newUi.transform.SetParent(cardArea.transform, false);
                cardDataList.Add(newUi);
            }

            cardUiGroup.alpha = 1;
            //インフォメーションが未表示なら
            if (!PlayerManager.IsFirstInformation)
            {
                informationUi.EndSceneChangeMode = false;
                yield return informationUi.OnPreLoadAssetSetting();
            }
            openFilter.SetActive(true);
        }

        /// <summary>
        /// Call order matters here: Shuffle fills the card slots that ModelCreate reads, and the
        /// banner step needs banner textures that are already in ResourceManager because
        /// LoadBannerImage does not load them.
        /// </summary>
        public IEnumerator Initialize()
        {
            // Resets the ring so every visit starts on member 0, facing 180 degrees and turning.
            modelRotY = 180f;
            moveY = 0f;
            isRotationMove = true;
            memberPos = 0;

            userNameText.text = PlayerManager.UserInfo.name;
            energyText.text = PlayerManager.VEnergy.ToString();
            maxEnergyText.text = "/" + maxEnergy;
            vGemText.text = PlayerManager.UserInfo.gemQuantity.ToString();
            manaText.text = PlayerManager.UserInfo.manaQuantity.ToString();
            curdCount.Setup(PlayerManager.CardCount);
            legendiaCount.Setup(PlayerManager.LegendiaCount);
            heroPower.Setup(PlayerManager.HeroPower);

            // Preloads the large icons that the item info popup shows for V energy (ITEM 1) and V
            // gem (GEM 0), plus ITEM 3.
            List<string> itemInfoPath = new List<string>();
            itemInfoPath.Add(IconManager.largeIconTextureAssetPath("ITEM", 1));
            itemInfoPath.Add(IconManager.largeIconTextureAssetPath("ITEM", 3));
            itemInfoPath.Add(IconManager.largeIconTextureAssetPath("GEM", 0));
            yield return StartCoroutine(ResourceManager.LoadAssets(itemInfoPath.ToArray()));

            var quizChallengeCount = 0;
            for (int i = 0; i < quizItemIds.Length; i++)
            {
                quizChallengeCount += PlayerManager.GetItemCount(quizItemIds[i]);
            }
            // Every badge below works the same way: it is hidden at zero, shows the number up to
            // 99, and above 99 shows "99" in a pink tint.
            if (quizChallengeCount > 0)
            {
                ChallengeQuizCount.SetActive(true);
                if (quizChallengeCount > 99)
                {
                    ChallengeQuizCount.transform.GetComponentInChildren<Text>().color = new Color(1f, 0.475f, 0.659f);
                    ChallengeQuizCount.transform.GetComponentInChildren<Text>().text = "99";
                }
                else
                {
                    ChallengeQuizCount.transform.GetComponentInChildren<Text>().text = quizChallengeCount.ToString();
                }
            }
            else
            {
                ChallengeQuizCount.SetActive(false);
            }

            if (PlayerManager.ReceiveFriendList.Count > 0)
            {
                FriendRequestCount.SetActive(true);
                if (PlayerManager.ReceiveFriendList.Count > 99)
                {
                    FriendRequestCount.transform.GetComponentInChildren<Text>().color = new Color(1f, 0.475f, 0.659f);
                    FriendRequestCount.transform.GetComponentInChildren<Text>().text = "99";
                }
                else
                {
                    FriendRequestCount.transform.GetComponentInChildren<Text>().text = PlayerManager.ReceiveFriendList.Count.ToString();
                }
            }
            else
            {
                FriendRequestCount.SetActive(false);
            }

            if (PlayerManager.PresentList.Count > 0)
            {
                ReceivablePresentCount.SetActive(true);
                if (PlayerManager.PresentList.Count > 99)
                {
                    ReceivablePresentCount.transform.GetComponentInChildren<Text>().color = new Color(1f, 0.475f, 0.659f);
                    ReceivablePresentCount.transform.GetComponentInChildren<Text>().text = "99";
                }
                else
                {
                    ReceivablePresentCount.transform.GetComponentInChildren<Text>().text = PlayerManager.PresentList.Count.ToString();
                }
            }
            else
            {
                ReceivablePresentCount.SetActive(false);
            }

            // Among the missions returned for mode 10002, only the one with id 101 drives the
            // bonus indicator. When need minus done is above 0 the shortage object shows that
            // number, otherwise the enough object is shown. If that mission is absent, neither
            // object is changed.
            List<UserMissionDto> missionList = AllMissionManager.GetMissionFromMode(10002);
            var missionNum = missionList.Count;
            for (int i = 0; i < missionNum; i++)
            {
                if (missionList[i].missionId == 101)
                {
                    int quantity = missionList[i].needQuantity - missionList[i].userQuantity;
                    if (quantity > 0)
                    {
                        shortage.SetActive(true);
                        enough.SetActive(false);
                        bonusCount.text = quantity.ToString();
                    }
                    else
                    {
                        shortage.SetActive(false);
                        enough.SetActive(true);
                    }
                }
            }

            if (AllMissionManager.ReceivableMissionCount > 0)
            {
                ReceivableMissionCount.SetActive(true);

                if (AllMissionManager.ReceivableMissionCount > 99)
                {
                    ReceivableMissionCount.transform.GetComponentInChildren<Text>().color = new Color(1f, 0.475f, 0.659f);
                    ReceivableMissionCount.transform.GetComponentInChildren<Text>().text = "99";
                }
                else
                {
                    ReceivableMissionCount.transform.GetComponentInChildren<Text>().text = AllMissionManager.ReceivableMissionCount.ToString();
                }
            }
            else
            {
                ReceivableMissionCount.SetActive(false);
            }

            parameterObject.SetActive(true);
            leftMenuObject.SetActive(true);
            rightMenuObject.SetActive(true);
            deckButton.gameObject.SetActive(true);

            for (int i = 0; i < cardDataList.Count; i++)
            {
                cardDataList[i].gameObject.SetActive(true);
            }

            // Puts each element back at its Awake position before ObjectAnimation plays its slide
            // from those same positions.
            modelRoot.localPosition = modelRootPos;
            deckButton.GetComponent<RectTransform>().anchoredPosition = deckButtonPos;
            parameterObject.GetComponent<RectTransform>().anchoredPosition = parameterPos;
            leftMenuObject.GetComponent<RectTransform>().anchoredPosition = leftMenuPos;
            rightMenuObject.GetComponent<RectTransform>().anchoredPosition = rightMenuPos;

            ObjectAnimation();

            Shuffle();

            yield return StartCoroutine(ModelCreate());
            yield return StartCoroutine(LoadBackground());

            LoadBannerImage();
            // With one banner it is centred and the arrows are hidden. With two or more, image1
            // sits 292 units to the left showing sprite 1, image2 is centred showing sprite 0, and
            // auto scroll starts toward the left.
            switch (bannerSprites.Count)
            {
                case 0:
                    banner.SetActive(false);
                    bannerButtonLeft.gameObject.SetActive(false);
                    bannerButtonRight.gameObject.SetActive(false);
                    break;
                case 1:
                    bannerImage1.transform.localPosition = new Vector3(0, 0, 0);
                    banner.SetActive(true);
                    bannerImage1.gameObject.SetActive(true);
                    bannerImage2.gameObject.SetActive(false);
                    SetBannerImage();
                    bannerButtonLeft.gameObject.SetActive(false);
                    bannerButtonRight.gameObject.SetActive(false);
                    break;
                default:
                    bannerImage1.transform.localPosition = new Vector3(-292, 0, 0);
                    bannerImage2.transform.localPosition = new Vector3(0, 0, 0);
                    bannerImage1.gameObject.SetActive(true);
                    bannerImage2.gameObject.SetActive(true);
                    banner.SetActive(true);
                    bannerButtonLeft.gameObject.SetActive(true);
                    bannerButtonRight.gameObject.SetActive(true);

                    isBannerMove = false;
                    bannerImage1.sprite = bannerSprites[1];
                    bannerImage2.sprite = bannerSprites[0];
                    bannerIndex = 0;
                    StartCoroutine(BannerAutoScroll(BannerDir.LEFT));
                    // Resets the slide tweens on both images so the first BannerMove starts from
                    // the start of its tween.
                    var tweenPos1 = bannerImage1.GetComponents<uTweenPosition>();
                    for (int i = 0; i < tweenPos1.Length; i++)
                    {
                        tweenPos1[i].ResetTimeBeforePlay();
                    }
                    var tweenPos2 = bannerImage2.GetComponents<uTweenPosition>();
                    for (int i = 0; i < tweenPos2.Length; i++)
                    {
                        tweenPos2[i].ResetTimeBeforePlay();
                    }
                    break;
            }

            List<string> pathList = new List<string>();
            var homeBgPath = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.uibackground, "home_bg");
            pathList.Add(homeBgPath);
            // The home background texture is turned into a full-size sprite with a centred pivot.
            // If the texture is missing, the previous sprite is kept.
            yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray(), () =>
            {
                Texture2D tex = ResourceManager.GetAsset<Texture2D>(pathList[0]);
                if (tex != null)
                {
                    Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    home_bg.sprite = sprite;
                }
            }));

            for (int i = 0; i < cardDataList.Count; i++)
            {
                // Card movies start last, after models, background and banners are in place.
                cardDataList[i].StartMovie(true);
            }

            SceneChangeManager.PlayBgm(BgmID.Home);

        }
		
		/// <summary>
		/// Loads and instantiates the fixed background model, renames it to its asset name and
		/// hands it to the background camera. It returns at once when a background with that name
		/// already exists, and OnDisable clears the field so the next visit loads it again.
		/// </summary>
		private IEnumerator LoadBackground()
		{
            string bgName = "haikei01_a";
			if(background != null && background.name == bgName)
			{
				yield break;
			}
			
			var bgPath = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.background, bgName);
			yield return StartCoroutine(ResourceManager.LoadAsset(bgPath, null, false));
			
			GameObject bgOjbect = GameObject.Instantiate(ResourceManager.GetAsset<GameObject>(bgPath));
			
			background = bgOjbect.GetComponent<BackgroundModelAccessor>();
			background.transform.SetParent(backgroundRoot, false);
			background.name = bgName;
			backgroundCamera.SetBackground(background);
		}

        /// <summary>
        /// Every 5 seconds it slides one step in the given direction unless a slide is already
        /// running. It loops until the coroutine is stopped.
        /// </summary>
        private IEnumerator BannerAutoScroll(BannerDir dir)
        {
            while (true)
            {
                yield return new WaitForSeconds(5f);
                if (!isBannerMove)
                {
                    yield return BannerMove(dir);
                }
            }
        }

        /// <summary>
        /// The numeric value is used as an index into each banner image's uTweenPosition
        /// components: LEFT uses the first and RIGHT uses the second.
        /// </summary>
        private enum BannerDir
        {
            LEFT,
            RIGHT,
        }

        private void SetBannerImage()
        {
            bannerImage1.sprite = bannerSprites[0];
        }

        /// <summary>
        /// Puts the current and next sprites on the two images, plays the matching position tween
        /// on both, and waits until both tweens report they have finished. Indexes wrap: with 3
        /// sprites, LEFT from 2 goes to 0 and RIGHT from 0 goes to 2.
        /// </summary>
        private IEnumerator BannerMove(BannerDir dir)
        {
            isBannerMove = true;
            switch (dir)
            {
                case BannerDir.LEFT:
                    var current = bannerIndex;
                    int next = bannerIndex + 1;
                    next = next >= bannerSprites.Count ? 0 : next;
                    bannerImage1.sprite = bannerSprites[current];
                    bannerImage2.sprite = bannerSprites[next];
                    bannerIndex = next;
                    break;
                case BannerDir.RIGHT:
                    current = bannerIndex;
                    next = bannerIndex - 1;
                    next = next < 0 ? bannerSprites.Count - 1 : next;
                    bannerImage2.sprite = bannerSprites[current];
                    bannerImage1.sprite = bannerSprites[next];
                    bannerIndex = next;
                    break;
            }
            var tweenPos1 = bannerImage1.GetComponents<uTweenPosition>()[((int)dir)];
            var tweenPos2 = bannerImage2.GetComponents<uTweenPosition>()[((int)dir)];
            // Counts finished tweens. The loop below ends when both listeners have fired.
            int isCount = 0;

            tweenPos1.onFinished.AddListener(() =>
            {
                isCount++;
            });
            tweenPos2.onFinished.AddListener(() =>
            {
                isCount++;
            });
            tweenPos1.enabled = true;
            tweenPos1.Play(PlayDirection.Forward);
            tweenPos2.enabled = true;
            tweenPos2.Play(PlayDirection.Forward);

            while (isCount < 2)
            {
                yield return 0;
            }
            // Stops and disables both tweens after they finish so the next move can pick either
            // direction's tween.
            tweenPos1.Stop();
            tweenPos1.enabled = false;
            tweenPos2.Stop();
            tweenPos2.enabled = false;

            isBannerMove = false;
        }

        /// <summary>
        /// Builds a sprite for each banner texture already in ResourceManager, without loading
        /// anything, and rebuilds the list on every call.
        /// </summary>
        private void LoadBannerImage()
        {
            var banners = HomeManager.banners;
            bannerSprites.Clear();
            var max = banners.Count;
            for(int i = 0; i < max; i++)
            {
                var path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.homebanner, banners[i].imgFile);
                Texture2D tex = ResourceManager.GetAsset<Texture2D>(path);
                if (tex != null)
                {
                    bannerSprites.Add(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)));
                }
            }
        }

        // カードシャッフル
        void Shuffle()
        {
            // Copies the deck so swapping does not reorder DeckManager's list.
            List<UserCardDto> userCardList = DeckManager.GetDeck(SceneChangeManager.CurrentDeckIndex);
            List<UserCardDto> userCardList2 = new List<UserCardDto>();

            int cnt = userCardList.Count;
            for (int i = 0; i < cnt; i++)
            {
                userCardList2.Add(userCardList[i]);
            }
            // シャッフル
            for (int i = 0; i < userCardList2.Count; i++)
            {
                // Random's upper bound is exclusive, so rand ranges over every index of the copy,
                // including i itself.
                int rand = Random(0, userCardList2.Count);
                UserCardDto tmp = userCardList2[i];
                userCardList2[i] = userCardList2[rand];
                userCardList2[rand] = tmp;
            }
            
            // The first five shuffled cards fill the five slots in order, and the lock display on
            // each slot is hidden.
            for (int i = 0; i < cardDataList.Count; i++)
            {
                cardDataList[i].Initialize(userCardList2[i], null);
                cardDataList[i].hideLock();
            }
        }

        /// <summary>
        /// Works in two passes. The first gathers the model, weapon and wait-motion paths for every
        /// card with complete master data and loads them in one batch. The second instantiates each
        /// model, attaches weapons and an Idle clip, then ModelPosition places them. The root stays
        /// hidden until ModelPosition activates it.
        /// </summary>
        public IEnumerator ModelCreate()
        {
            modelRoot.gameObject.SetActive(false);
            List<string> pathList = new List<string>();
            int max = cardDataList.Count;

            for (int i = 0; i < max; i++)
            {
                var card = MasterDataCard.GetUserCardData(cardDataList[i].StrId);
                // Cards without user card data, master card or character are skipped in both
                // passes, so fewer than five models can be built.
                if(card == null)
                {
                    continue;
                }
                else if(card.mCard == null)
                {
                    continue;
                }
                else if(card.mCharacter == null)
                {
                    continue;
                }
                var character = card.mCharacter;
                var modelName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.unit, character.model);
                pathList.Add(modelName);
                int bswmId = card.mCard.bswmId1;
                // Any sex value other than FEMALE uses the male version of the wait motion clip.
                bool isMale = character.sex != (int)Character.SexType.FEMALE;

                var weaponMotion = MasterDataWeaponMotion.GetWeaponMotionData(bswmId);
                if (weaponMotion == null)
                {
                    continue;
                }
                if (weaponMotion != null && weaponMotion.notHavingWFlag == 0)
                {
                    var weaponName1 = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, weaponMotion.wModel1);
                    var weaponName2 = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, weaponMotion.wModel2);
                    // A weapon path is queued only when "weapon/wp" appears after the first
                    // character of the built path.
                    if (weaponName1.IndexOf("weapon/wp") > 0) pathList.Add(weaponName1);
                    if (weaponName2.IndexOf("weapon/wp") > 0) pathList.Add(weaponName2);
                }

                var waitMotionName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, SentaiUtility.GetClipName(weaponMotion.waitMotion, isMale));
                pathList.Add(waitMotionName);
            }
            yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray()));
            max = cardDataList.Count;
            for (int i = 0; i < max; i++)
            {
                var card = MasterDataCard.GetUserCardData(cardDataList[i].StrId);
                if (card == null || card.mCard == null || card.mCharacter == null)
                {
                    continue;
                }
                var character = card.mCharacter;
                int bswmId = card.mCard.bswmId1;
                bool isMale = character.sex != (int)Character.SexType.FEMALE;

                var weaponMotion = MasterDataWeaponMotion.GetWeaponMotionData(bswmId);
                if (weaponMotion == null)
                {
                    continue;
                }
                var modelName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.unit, character.model);
                // These are raw model names. Each is built into a full weapon bundle path below
                // when it is instantiated.
                var weaponName1 = weaponMotion.wModel1;
                var weaponName2 = weaponMotion.wModel2;

                var weaponMotionName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, SentaiUtility.GetClipName(weaponMotion.waitMotion, isMale));

                GameObject model = GameObject.Instantiate(ResourceManager.GetAsset<GameObject>(modelName));
                var modelAccessor = model.GetComponent<UnitModelAccessor>();
                model.transform.SetParent(modelRoot, false);

                if (weaponMotion.notHavingWFlag == 0)
                {
                    // For models that hold weapons, each non-empty weapon is instantiated and
                    // attached, and shown in the Idle animation: wModel1 in slot 0 and wModel2 in
                    // slot 1.
                    int hash = AnimatorUtility.GetHash(AnimatorHash.Idle);
                    int j = 0;
                    while (j < 2)
                    {
                        string weaponPath = j == 0 ? weaponName1 : weaponName2;
                        string weaponModel = j == 0 ? weaponMotion.wModel1 : weaponMotion.wModel2;

                        if (!string.IsNullOrEmpty(weaponPath))
                        {
                            GameObject weapon = GameObject.Instantiate(ResourceManager.GetAsset<GameObject>(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, weaponPath)));
                            var weaponAccessor = weapon.GetComponent<WeaponModelAccessor>();
                            modelAccessor.AddWeapon(weaponModel, weaponAccessor);
                            modelAccessor.SetAnimationWeaponDisplay(hash, weaponModel, j);
                        }
                        j++;
                    }
                    if (!string.IsNullOrEmpty(weaponMotion.wModel1))
                    {
                        modelAccessor.SetAnimationWeaponDisplay(hash, weaponMotion.wModel1, 0);
                    }
                    if (!string.IsNullOrEmpty(weaponMotion.wModel2))
                    {
                        modelAccessor.SetAnimationWeaponDisplay(hash, weaponMotion.wModel2, 1);
                    }
                }

                // Each model gets its own override controller based on homeController, so
                // replacing its Idle clip does not affect the other models.
                var overrideController = new AnimatorOverrideController();
                overrideController.runtimeAnimatorController = homeController;
                modelAccessor.SetController(overrideController);
                var clip = ResourceManager.GetAsset<AnimationClip>(weaponMotionName);
                modelAccessor.SetAnimation("Idle", clip);

                modelObjectList.Add(model);
            }


            yield return StartCoroutine(ModelPosition());
        } 

        /// <summary>
        /// Destroys every model and empties the list. Destroy takes effect at the end of the frame.
        /// </summary>
        public void DeleteModel()
        {
            int max = modelObjectList.Count;
            for (int i = 0; i < max; i++)
            {
                GameObject.Destroy(modelObjectList[i]);
                modelObjectList[i] = null;
            }
            modelObjectList.Clear();
        }

        /// <summary>
        /// Places models on a circle of radius 2, 72 degrees apart, with rotations 0, 288, 216, 144
        /// and 72. For example slot 1 is at (-1.902, 0, 0.618). Each model then starts Idle with a
        /// half-second white flash.
        /// </summary>
        public IEnumerator ModelPosition()
        {
            int total = modelObjectList.Count;
            int cnt = 0;
            modelRoot.gameObject.SetActive(true);

            float[] x = new float[] { 0, -1.902f, -1.176f, 1.176f, 1.902f };
            float[] z = new float[] { 2, 0.618f, -1.618f, -1.618f, 0.618f };
            int[] rotY = new int[] { 0, 288, 216, 144, 72 };

            int max = modelObjectList.Count;
            for (int i = 0; i < max; ++i)
            {
                Vector3 position = new Vector3(x[cnt], 0, z[cnt]);
                var rotation = Quaternion.Euler(0, rotY[cnt], 0);

                modelObjectList[i].transform.localPosition = position;
                modelObjectList[i].transform.localRotation = rotation;

                UnitModelAccessor modelAccessor = modelObjectList[i].GetComponent<UnitModelAccessor>();
                modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Idle), 0f);
                modelAccessor.emission.AddFlashEffect(0.5f, Color.white, ColorBlender.BlendType.Add);

                cnt++;
            }
            yield return 0;
        }
        
        /// <summary>
        /// Slides the deck button up 200 units and the parameter panel down 82 units from their
        /// saved positions. Both menus start from their saved positions and go to targets set on
        /// the tween components.
        /// </summary>
        public void ObjectAnimation()
        {
            uTweenAnchoredPosition deckButtonTween = deckButton.GetComponent<uTweenAnchoredPosition>();
            uTweenAnchoredPosition parameterTween = parameterObject.GetComponent<uTweenAnchoredPosition>();
            uTweenAnchoredPosition leftMenuTween = leftMenuObject.GetComponent<uTweenAnchoredPosition>();
            uTweenAnchoredPosition rightMenuTween = rightMenuObject.GetComponent<uTweenAnchoredPosition>();
            
            // The filter set in OnEnable or OnPreLoadAssetSetting is turned off when the right
            // menu slide finishes.
            rightMenuTween.onFinished.AddListener(() =>
            {
                openFilter.SetActive(false);
            });
            
            deckButtonTween.from = deckButtonPos;
            Vector3 deckButtonTo = deckButtonTween.from;
            deckButtonTo.y += 200f;
            deckButtonTween.to = deckButtonTo;

            parameterTween.from = parameterPos;
            Vector3 parameterTo = parameterTween.from;
            parameterTo.y -= 82f;
            parameterTween.to = parameterTo;
            leftMenuTween.from = leftMenuPos;
            rightMenuTween.from = rightMenuPos;

            // Each listener clears its tween's listeners when the tween finishes, so calling this
            // on every visit does not pile up handlers.
            deckButtonTween.onFinished.AddListener(() =>
            {
                deckButtonTween.onFinished.RemoveAllListeners();
            });
            deckButtonTween.enabled = true;
            deckButtonTween.RePlay(PlayDirection.Forward);

            parameterTween.onFinished.AddListener(() =>
            {
                parameterTween.onFinished.RemoveAllListeners();
            });
            parameterTween.enabled = true;
            parameterTween.RePlay(PlayDirection.Forward);

            leftMenuTween.onFinished.AddListener(() =>
            {
                leftMenuTween.onFinished.RemoveAllListeners();
            });
            leftMenuTween.enabled = true;
            leftMenuTween.RePlay(PlayDirection.Forward);

            rightMenuTween.onFinished.AddListener(() =>
            {
                rightMenuTween.onFinished.RemoveAllListeners();
            });
            rightMenuTween.enabled = true;
            rightMenuTween.RePlay(PlayDirection.Forward);
        }

        /// <summary>
        /// Moves the model root 0.8 units forward on Z from its saved base position.
        /// </summary>
        public void ModelPositionAnimation()
        {
            uTweenPosition tweenPos = modelRoot.GetComponent<uTweenPosition>();
            tweenPos.from = modelRootPos;
            Vector3 posTo = tweenPos.from;
            posTo.z += 0.8f;
            tweenPos.to = posTo;
            tweenPos.onFinished.AddListener(() =>
            {
                tweenPos.onFinished.RemoveAllListeners();
            });
            tweenPos.enabled = true;
            tweenPos.RePlay(PlayDirection.Forward);
        }

        public enum LoginBonusType
        {
            NONE,
            MONTHLY,
            BEGINNER,
            AWAKE,
            COMEBACK,
            SPECIAL,
        }

        /// <summary>
        /// Each type falls through to another when it has nothing to show: SPECIAL to BEGINNER to
        /// COMEBACK to AWAKE to MONTHLY, and MONTHLY ends in ShowFinishLoginBonusDialog. When the
        /// bonus flag is off, it goes straight to the finish step.
        /// </summary>
        public void ShowLoginBonusDialog(LoginBonusType type)
        {
            int num;
            if (PlayerManager.IsBonusFlag)
            {
                switch (type)
                {
                    case LoginBonusType.MONTHLY:
                        LoginBonusDto monthlyBonus = new LoginBonusDto();
                        num = PlayerManager.LoginBonusList.Count;
                        for (int i = 0; i < num; i++)
                        {
                            // Takes the first entry of the matching type. The dialog opens only
                            // after its reward icons have loaded.
                            if (PlayerManager.LoginBonusList[i].lbType == (int)LoginBonusManager.LoginBonusType.Monthly)
                            {
                                monthlyBonus = PlayerManager.LoginBonusList[i];
                                break;
                            }
                        }
                        if (monthlyBonus != null && monthlyBonus.listLoginBonusViewDto != null)
                        {
                            StartCoroutine(ResourceManager.LoadAssets(monthly.getIconPath(monthlyBonus.listLoginBonusViewDto), () =>
                            {
                                monthly.Initialize(monthlyBonus);
                                monthly.OpenDialog();
                            }));
                        }
                        else
                        {
                            ShowFinishLoginBonusDialog();
                        }
                        break;
                    case LoginBonusType.BEGINNER:
                        LoginBonusDto beginnerBonus = new LoginBonusDto();
                        num = PlayerManager.LoginBonusList.Count;
                        for (int i = 0; i < num; i++)
                        {
                            if (PlayerManager.LoginBonusList[i].lbType == (int)LoginBonusManager.LoginBonusType.Beginner)
                            {
                                beginnerBonus = PlayerManager.LoginBonusList[i];
                                break;
                            }
                        }
                        if (beginnerBonus != null && beginnerBonus.listLoginBonusViewDto != null)
                        {
                            StartCoroutine(ResourceManager.LoadAssets(beginner.getIconPath(beginnerBonus.listLoginBonusViewDto), () =>
                            {
                                beginner.Initialize(beginnerBonus);
                                beginner.OpenDialog();
                            }));
                        }
                        else
                        {
                            ShowLoginBonusDialog(LoginBonusType.COMEBACK);
                        }
                        break;
                    case LoginBonusType.AWAKE:
                        // Unlike the other types, this collects every awake entry and opens the
                        // dialog at once without loading icons.
                        List<LoginBonusDto> awakeBonus = new List<LoginBonusDto>();
                        num = PlayerManager.LoginBonusList.Count;
                        for (int i = 0; i < num; i++)
                        {
                            if (PlayerManager.LoginBonusList[i].lbType == (int)LoginBonusManager.LoginBonusType.Awake)
                            {
                                awakeBonus.Add(PlayerManager.LoginBonusList[i]);
                            }
                        }
                        if (awakeBonus.Count > 0)
                        {
                            awake.Initialize(awakeBonus);
                            awake.OpenDialog();
                        }
                        else
                        {
                            ShowLoginBonusDialog(LoginBonusType.MONTHLY);
                        }
                        break;
                    case LoginBonusType.COMEBACK:
                        LoginBonusDto comebackBonus = new LoginBonusDto();
                        num = PlayerManager.LoginBonusList.Count;
                        for (int i = 0; i < num; i++)
                        {
                            if (PlayerManager.LoginBonusList[i].lbType == (int)LoginBonusManager.LoginBonusType.Comeback)
                            {
                                comebackBonus = PlayerManager.LoginBonusList[i];
                                break;
                            }
                        }
                        if (comebackBonus != null && comebackBonus.listLoginBonusViewDto != null)
                        {
                            StartCoroutine(ResourceManager.LoadAssets(comeback.getIconPath(comebackBonus.listLoginBonusViewDto), () =>
                            {
                                comeback.Initialize(comebackBonus);
                                comeback.OpenDialog();
                            }));
                        }
                        else
                        {
                            ShowLoginBonusDialog(LoginBonusType.AWAKE);
                        }
                        break;
                    case LoginBonusType.SPECIAL:
                        LoginBonusDto specialBonus = new LoginBonusDto();
                        num = PlayerManager.LoginBonusList.Count;
                        for (int i = 0; i < num; i++)
                        {
                            if (PlayerManager.LoginBonusList[i].lbType == (int)LoginBonusManager.LoginBonusType.Special)
                            {
                                specialBonus = PlayerManager.LoginBonusList[i];
                                break;
                            }
                        }
                        if (specialBonus != null && specialBonus.listLoginBonusViewDto != null)
                        {
                            StartCoroutine(ResourceManager.LoadAssets(special.getIconPath(specialBonus.listLoginBonusViewDto), () =>
                            {
                                special.Initialize(specialBonus);
                                special.OpenDialog();
                            }));
                        }
                        else
                        {
                            ShowLoginBonusDialog(LoginBonusType.BEGINNER);
                        }
                        break;
					case LoginBonusType.NONE:
						// 新規で開始したユーザーは、インフォメーションダイアログ確認後にヒーローパワーメッセージを表示するため、
						// 最初にここを呼ぶ
						ShowFinishLoginBonusDialog();
						break;
                }
            }
            else
            {
                ShowFinishLoginBonusDialog();
            }
        }

        /// <summary>
        /// Opens the information dialog once per player. After that it goes straight to hero power
        /// messages, which the information dialog also reaches when it finishes.
        /// </summary>
        public void ShowFinishLoginBonusDialog()
        {
            if (!PlayerManager.IsFirstInformation)
            {
                ShowInformation();
            }
            else
            {
                ShowHeroPowerMessage();
            }
        }

        /// <summary>
        /// Marks the information as shown immediately, so later calls skip it, and sends its finish
        /// event on to ShowFinishInformation.
        /// </summary>
        private void ShowInformation()
        {
            if (!PlayerManager.IsFirstInformation)
            {
                informationUi.EndSceneChangeMode = false;
                informationDialog.OpenDialog();
                informationUi.gameObject.SetActive(true);
                informationUi.OnFinishEvent += ShowFinishInformation;
                PlayerManager.IsFirstInformation = true;
            }
        }

        /// <summary>
        /// Closes the dialog and hides the information UI once the close completes. Hero power
        /// messages start right away, without waiting for the close.
        /// </summary>
        private void ShowFinishInformation()
        {
            informationDialog.CloseDialog();
            informationDialog.OnDialogCloseComplateEvent = () =>
            {
                informationUi.gameObject.SetActive(false);
            };

			ShowHeroPowerMessage();
        }
	
		/// <summary>
		/// Shows the first message, in list order, whose threshold the player has reached and that
		/// has no server flag yet. On OK it saves the flag and calls itself again, so each message
		/// is shown once. The lambdas read i after the loop has broken, so it still points at the
		/// message shown.
		/// </summary>
		private void ShowHeroPowerMessage()
		{
            List<MHeroPowerMsg> mHeroPowerMsgList = MasterDataHeroPowerMsg.GetAllMessageData();
			for(int i = 0; i < mHeroPowerMsgList.Count; ++i)
			{
				if (PlayerManager.HeroPower >= mHeroPowerMsgList[i].heroPower)
				{
					var serverdata = ServerData.Get<bool>("HeroPowerMsg" + mHeroPowerMsgList[i].hpMsgId, false);
					if(!serverdata)
					{
						SystemDialog.OpenDialogOneButton(mHeroPowerMsgList[i].title, mHeroPowerMsgList[i].message, () =>
                        { 
                            SystemDialog.CloseDialog(() =>
                            {
                                // 表示済みとしてサーバーデータを更新し、次のメッセージを確認する
                                ServerData.RequestAddData("HeroPowerMsg" + mHeroPowerMsgList[i].hpMsgId, true, () =>
                                {
                                    ShowHeroPowerMessage();
                                });
                            });
                            // 設定したメッセージの中から以下のメッセージのIDの時だけ対象のサーバーデータを書き換える
                            if (mHeroPowerMsgList[i].hpMsgId == TextManager.GetExternalConstText("AutoOkHeroPowerId", 3))
                            {
                                ServerData.RequestAddData("AUTO_OK", true, () =>
                                {
                                });
                            }
                        });
                        break;
					}
				}
				else if ((i + 1) < mHeroPowerMsgList.Count)
				{
					if(PlayerManager.HeroPower < mHeroPowerMsgList[i + 1].heroPower) // 一致しなかったとき
					{
						if (!ServerData.Get<bool>("Tutorial_Home", false))
						{
							ServerData.RequestAddData("Tutorial_Home", true, () => { });
							TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialHomeView);
						}
						break;
					}

				}

			}
		}

        /// <summary>
        /// Uses the int overload of UnityEngine.Random.Range, so max is excluded.
        /// </summary>
        int Random(int min, int max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        /// <summary>
        /// Every OnClick handler below only raises its event when at least one subscriber is
        /// attached.
        /// </summary>
        public void OnClickBox()
        {
            if (OnClickBoxEvent != null)
            {
                OnClickBoxEvent();
            }
        }

        public void OnClickRecord()
        {
            if (OnClickRecordEvent != null)
            {
                OnClickRecordEvent();
            }
        }

        public void OnClickQuiz()
        {
            if (OnClickQuizEvent != null)
            {
                OnClickQuizEvent();
            }
        }

        public void OnClickMission()
        {
            if (OnClickMissionEvent != null)
            {
                OnClickMissionEvent();
            }
        }

        public void OnClickStrengthening()
        {
            if (OnClickStrengtheningEvent != null)
            {
                OnClickStrengtheningEvent();
            }
        }

        public void OnClickGasha()
        {
            if (OnClickGashaEvent != null)
            {
                OnClickGashaEvent();
            }
        }

        public void OnClickShop()
        {
            if (OnClickShopEvent != null)
            {
                OnClickShopEvent();
            }
        }

        public void OnClickInfomation()
        {
            if (OnClickInfomationEvent != null)
            {
                OnClickInfomationEvent();
            }
        }

        public void OnClickBanner()
        {
            if (OnClickBannerEvent != null)
            {
                // Passes the URL of the banner at bannerIndex in HomeManager.banners, and does
                // nothing if that URL is empty.
                if (!HomeManager.banners[bannerIndex].url.Equals(string.Empty))
                {
                    OnClickBannerEvent(HomeManager.banners[bannerIndex].url);
                }
            }
        }

        public void OnClickFriend()
        {
            if (OnClickFriendEvent != null)
            {
                OnClickFriendEvent();
            }
        }

        public void OnClickWars()
        {
            if (OnClickWarsEvent != null)
            {
                OnClickWarsEvent();
            }
        }

        public void OnMyCollection()
        {
            if (OnClickMyCollectionEvent != null)
            {
                OnClickMyCollectionEvent();
            }
        }

        public void OnClickOption()
        {
            if (OnClickOptionEvent != null)
            {
                OnClickOptionEvent();
            }
        }

        /// <summary>
        /// Opening the energy popup shows the recovery timer and lets Update refresh it every
        /// frame. The other popups and OnClickRemove turn it off.
        /// </summary>
        public void OnClickVEnergy()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            isOpenEnergy = true;
            recoverTime.gameObject.SetActive(isOpenEnergy);
            iteminfo.Initialize("Vエナジー", "バトルに突入するためのエナジー。\n5分で1回復", "ITEM", 1);
            iteminfo.GetComponent<uTweenScale>().enabled = true;
            iteminfo.GetComponent<uTweenScale>().Play(PlayDirection.Forward);
        }

        public void OnClickVGem()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            isOpenEnergy = false; 
            recoverTime.gameObject.SetActive(isOpenEnergy);
            iteminfo.Initialize("Vジェム", "ショップでバトルや強化に使える色々なアイテムが購入できます", "GEM", 0);
            iteminfo.GetComponent<uTweenScale>().enabled = true;
            iteminfo.GetComponent<uTweenScale>().Play(PlayDirection.Forward);
        }

        public void OnClickVMana()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            isOpenEnergy = false; 
            recoverTime.gameObject.SetActive(isOpenEnergy);
            MItem itemData = MasterDataItem.GetItemData((int)Sentai.Item.Id.MANA);
            iteminfo.Initialize(itemData.name, itemData.description, "ITEM", (int)Sentai.Item.Id.MANA);
            iteminfo.GetComponent<uTweenScale>().enabled = true;
            iteminfo.GetComponent<uTweenScale>().Play(PlayDirection.Forward);
        }

        /// <summary>
        /// Closes the item popup by playing its scale tween in reverse.
        /// </summary>
        public void OnClickRemove()
        {
            isOpenEnergy = false; 
            recoverTime.gameObject.SetActive(isOpenEnergy);
            iteminfo.GetComponent<uTweenScale>().enabled = true;
            iteminfo.GetComponent<uTweenScale>().Play(PlayDirection.Reverse);
        }

        /// <summary>
        /// Ignored while a slide is running. The same isBannerMove flag keeps auto scroll from
        /// starting a slide during a manual one.
        /// </summary>
        public void OnClickBannerLeft()
        {
            if (!isBannerMove)
            {
                AtomSoundManager.PlaySe(SeCue.button_touch);
                StartCoroutine(BannerMove(BannerDir.LEFT));
            }
        }

        public void OnClickBannerRight()
        {
            if (!isBannerMove)
            {
                AtomSoundManager.PlaySe(SeCue.button_touch);
                StartCoroutine(BannerMove(BannerDir.RIGHT));
            }
        }

    }
}
