/*
 * Builds and drives the stage selection screen. It reads the open chapters, picks a chapter and
 * difficulty, spawns one button per open stage, and fills the explanation panel, banner, level
 * tabs and the shop, mission and card buttons for that choice. The chosen chapter and difficulty
 * are stored in SceneChangeManager, so they survive scene changes and are rewritten on every
 * rebuild. CreateStageList sets selectEventDto, which setStageExplain and the shop, mission and
 * description forwarders read, so it must run before them. Clicks are not handled here: each
 * public OnClick method plays a sound where needed and raises an event that StageSelectManager
 * subscribes to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    /// <summary>
    /// ステージ選択画面UI
    /// </summary>
    public class StageSelectUI : CustomMonoBehaviour
    {
        /// <summary>
        /// Difficulty tabs. OnClickLevel maps a clicked tab to a difficulty by its GameObject name.
        /// </summary>
        [SerializeField]
        private Button levelNormalButton;

        [SerializeField]
        private Button levelHardButton;

        [SerializeField]
        private Button levelHellButton;

        /// <summary>
        /// Parent of the three difficulty tabs, shown only for chapters whose rankFlag is above
        /// zero.
        /// </summary>
        [SerializeField]
        private GameObject levelButton;

        /// <summary>
        /// Templates cloned by AddStageButton. Initialize deactivates them, and each clone is
        /// activated explicitly once it is parented.
        /// </summary>
        [SerializeField] public GameObject stageButtonPrefab;
        [SerializeField] public GameObject movieButtonPrefab;

        /// <summary>
        /// Shown when the chosen chapter and difficulty have no open stages.
        /// </summary>
        [SerializeField]
        private Text noneSelectStageText;

        [SerializeField]
        private GameObject stageButtonArea;

        [SerializeField]
        private ChapterSelectFrame chapterSelectFrame;

        [SerializeField]
        private Button backButton;

        [SerializeField]
        private Button okButton;

        [SerializeField]
        private Button cardButton;

        [SerializeField]
        private Button shopButton;

        [SerializeField]
        private Button missionButton;

        [SerializeField]
        private ScrollRect scrollRect;

        /* フレーム */
        [SerializeField]
        private GameObject stageExplain;

        [SerializeField]
        private GameObject subTextPrefab;

        [SerializeField]
        private Text stageExplainText;

        [SerializeField]
        private GameObject storyTopMainWindow;

        /// <summary>
        /// Banner image: ChangeChapterBunner sets its sprite and setStageExplain switches it on.
        /// </summary>
        [SerializeField]
        private GameObject image1;
        [SerializeField]
        private Button descriptionButton;

        /// <summary>
        /// Remaining-time label, hidden when the event's endTime is zero.
        /// </summary>
        [SerializeField]
        private Text closeTime;

        public event Action<Button> OnClickLevelEvent;

        public event Action<MStage> OnClickStageEvent;

        public event Action OnClickBackEvent;

        public event Action OnClickSortEvent;

        public event Action OnClickOkEvent;

        public event Action<MStage> OnClickRemunerationEvent;

        public event Action OnClickDeckEditEvent;

        public event Action<int> OnClickEventShopEvent;

        public event Action<int> OnClickEventMissionEvent;
        
		public event Action<EventDto> OnClickDescriptionEvent;

        /// <summary>
        /// Live stage button clones, destroyed and cleared by DeleteStageButton before each
        /// rebuild.
        /// </summary>
        private List<GameObject> stageButtonList = new List<GameObject>();

        /// <summary>
        /// Event of the chosen chapter, found in eventList by CreateStageList; null until the first
        /// rebuild.
        /// </summary>
        private EventDto selectEventDto;

        /// <summary>
        /// Explanation rows spawned in setStageExplain's load callback and destroyed by
        /// DeleteStageExplain.
        /// </summary>
        List<GameObject> stageExplainList = new List<GameObject>();

        /// <summary>
        /// Open chapters for the current wars pattern, refreshed by Initialize. CreateStageList
        /// looks the chosen chapter up here and falls back to its last entry.
        /// </summary>
        private List<EventDto> eventList = new List<EventDto>();
        private List<MStage> storyStageList = new List<MStage>();

        /// <summary>
        /// Master data of the chosen chapter; its rankFlag decides whether the difficulty tabs
        /// appear.
        /// </summary>
        private MChapter stageChapter;

        public void Initialize()
        {
            //イベントが開催中かどうか
            eventList = WarsManager.GetOpenChapterFromMode(SceneChangeManager.selectWarsPattern);
            // -1 means no chapter is chosen yet, so the last open event is used.
            // StageSelectManager returns to Home before calling Initialize when this same open
            // list is empty.
            if (SceneChangeManager.selectChapterId == -1)
            {
                //最終イベントを選択して起動
                SceneChangeManager.selectChapterId = eventList[eventList.Count - 1].mChapter.chapterId;
            }
            // A remembered difficulty with no open stages in this chapter falls back to NORMAL
            // before the list is built.
            if (WarsManager.GetOpenStageFromChapter(SceneChangeManager.selectChapterId, SceneChangeManager.SelectDifficulty).Count <= 0)
            {
                SceneChangeManager.SelectDifficulty = Wars.StageDifficulty.NORMAL;
            }
            CreateStageList(SceneChangeManager.selectChapterId, SceneChangeManager.SelectDifficulty);
            SetEnableBackButton(true);

            stageButtonPrefab.SetActive(false);
            movieButtonPrefab.SetActive(false);

            //章ボタンの設定
            if (chapterSelectFrame != null)
            {
                chapterSelectFrame.Initialize(eventList);
            }
            // Runs after CreateStageList because that call sets selectEventDto.
            setStageExplain(selectEventDto, SceneChangeManager.SelectDifficulty);
            // 1 scrolls the stage list to its top.
            scrollRect.verticalNormalizedPosition = 1.0f;
        }

        public void AddStageButton(MStage stage)
        {
            // Mode 3 is the movie stage mode that StageSelectManager answers with the play-movie
            // dialog. Every other mode gets a normal stage button, whose reward button calls
            // OnClickRemuneration.
            GameObject stageButton = null;
            //通常ステージ
            if (stage.mode != 3)
            {
                stageButton = Instantiate(stageButtonPrefab);
                StageButtonData stageButtonData = stageButton.GetComponent<StageButtonData>();
                stageButtonData.Initialize(stage, OnClickRemuneration);
            }
            //ムービーステージ
            else
            {
                stageButton = Instantiate(movieButtonPrefab);
                MovieButtonData movieButtonData = stageButton.GetComponent<MovieButtonData>();
                movieButtonData.Initialize(stage);
            }

            // false keeps the prefab's local position, rotation and scale under the new parent
            // instead of preserving world values.
            stageButton.transform.SetParent(stageButtonArea.transform, false);
            stageButton.SetActive(true);

            // The banner is set again for every button added, so after a rebuild it matches
            // selectChapterId.
            ChangeChapterBunner(SceneChangeManager.selectChapterId);

            //OnClickStageイベントの初期登録
            Button button = stageButton.GetComponent<Button>();
            // The lambda captures this stage, so each button reports its own stage.
            button.onClick.AddListener(() =>
            {
                AtomSoundManager.PlaySe(SeCue.button_touch);
                OnClickStageEvent(stage);
            });

            stageButtonList.Add(stageButton);
        }

        /// <summary>
        /// Tells the manager first, which swaps which tab is non-interactable. It then maps the
        /// tab's GameObject name to a difficulty and rebuilds the list and explanation. An unknown
        /// name keeps the current difficulty.
        /// </summary>
        public void OnClickLevel(Button obj)
        {
            if (OnClickLevelEvent != null)
            {
                OnClickLevelEvent(obj);
            }
            DeleteStageButton();
            string name = obj.name;
            switch (name)
            {
                case "ButtonNormal":
                    SceneChangeManager.SelectDifficulty = Wars.StageDifficulty.NORMAL;
                    break;
                case "ButtonHard":
                    SceneChangeManager.SelectDifficulty = Wars.StageDifficulty.HARD;
                    break;
                case "ButtonHell":
                    SceneChangeManager.SelectDifficulty = Wars.StageDifficulty.HELL;
                    break;
                default:
                    break;
            }
            CreateStageList(SceneChangeManager.selectChapterId, SceneChangeManager.SelectDifficulty);
            setStageExplain(selectEventDto, SceneChangeManager.SelectDifficulty);
        }

        /// <summary>
        /// Stores the choice in SceneChangeManager and resolves it to an open event. It then
        /// updates the shop, mission, tab and card buttons and respawns the stage buttons.
        /// </summary>
        public void CreateStageList(int chapterId, Wars.StageDifficulty difficulty)
        {
            //カレントチャプターセット
            SceneChangeManager.selectChapterId = chapterId;
            SceneChangeManager.SelectDifficulty = difficulty;
            if (SceneChangeManager.selectChapterId != -1)
            {
                // If the chapter is not among the open events, -1 is set and the block below falls
                // back to the last open event, as Initialize does.
                selectEventDto = eventList.Find(x => x.chapterId == SceneChangeManager.selectChapterId);
                //もし、HP回復期間中のイベントが戻ってきたら、この処理で-1になる
                if (selectEventDto == null)
                {
                    SceneChangeManager.selectChapterId = -1;
                }
            }
            if (SceneChangeManager.selectChapterId == -1)
            {
                SceneChangeManager.selectChapterId = eventList[eventList.Count - 1].mChapter.chapterId;
                selectEventDto = eventList.Find(x => x.chapterId == SceneChangeManager.selectChapterId);

            }


            // イベント可否
            shopButton.gameObject.SetActive(selectEventDto.shopFlag == 1);
            // ミッション可否
            var missionList = AllMissionManager.GetMissionFromMode(selectEventDto.eventId);
            // The mission button appears only when the event has at least one mission, and the
            // shop button only when shopFlag is exactly 1.
            bool missionOpen = 0 < missionList.Count;
            missionButton.gameObject.SetActive(missionOpen);

            //NORMALでない、かつ表示すべきステージリストが0のときはまずい。
            if (SceneChangeManager.SelectDifficulty != Wars.StageDifficulty.NORMAL)
            {
                // Callers can pass a non-NORMAL difficulty with no open stages, so it drops to
                // NORMAL here. NORMAL itself is kept even when empty.
                if (WarsManager.GetOpenStageFromChapter(SceneChangeManager.selectChapterId, SceneChangeManager.SelectDifficulty).Count <= 0)
                {
                    SceneChangeManager.SelectDifficulty = Wars.StageDifficulty.NORMAL;
                }
            }

            stageChapter = MasterDataChapter.GetChapterData(SceneChangeManager.selectChapterId);
            // Example: a chapter has open NORMAL and HARD stages and HARD is selected. The Normal
            // tab is visible and clickable, the Hard tab is visible but not interactable as the
            // current tab, and the Hell tab is hidden.
            if (stageChapter.rankFlag > 0)
            {
                levelButton.SetActive(true);
                levelNormalButton.interactable = (SceneChangeManager.SelectDifficulty == Wars.StageDifficulty.NORMAL) ? false : true;
                levelHardButton.interactable = (SceneChangeManager.SelectDifficulty == Wars.StageDifficulty.HARD) ? false : true;
                levelHellButton.interactable = (SceneChangeManager.SelectDifficulty == Wars.StageDifficulty.HELL) ? false : true;

                SetEnableLevelNormalButton(WarsManager.GetOpenStageFromChapter(SceneChangeManager.selectChapterId, Wars.StageDifficulty.NORMAL).Count > 0);
                SetEnableLevelHardButton(WarsManager.GetOpenStageFromChapter(SceneChangeManager.selectChapterId, Wars.StageDifficulty.HARD).Count > 0);
                SetEnableLevelHellButton(WarsManager.GetOpenStageFromChapter(SceneChangeManager.selectChapterId, Wars.StageDifficulty.HELL).Count > 0);
            }
            else
            {
                levelButton.SetActive(false);
            }


            DeleteStageButton();

            bool isSelectChapterTutorial = false;
            // Read after the fallback above, so it uses the difficulty actually shown.
            storyStageList = WarsManager.GetOpenStageFromChapter(SceneChangeManager.selectChapterId, SceneChangeManager.SelectDifficulty);
            if (storyStageList != null)
            {
                // Walks backwards, so the list's last stage becomes the first child under
                // stageButtonArea.
                for (int i = storyStageList.Count - 1; i >= 0; i--)
                {
                    // Tutorial stage 1 never gets a button.
                    if (storyStageList[i].stageId == TutorialManager.TutorialStageId_1)
                    {
                        //　チュートリアル１は、選択不能にする。
                        continue;
                    }

                    AddStageButton(storyStageList[i]);
                }

                var isNoSelectedStage = false;
                //Stageが0だったらnoSelectTextを表示
                if (storyStageList.Count <= 0)
                {
                    isNoSelectedStage = true;
                }
                else
                {
                    // The card button shows only when the deck of the first listed stage already
                    // exists in DeckManager. With no list or no stages it stays hidden.
                    isSelectChapterTutorial = DeckManager.GetDeckData(storyStageList[0].deckId) != null;
                }
                noneSelectStageText.gameObject.SetActive(isNoSelectedStage);
            }

            // カード編成可否
            cardButton.gameObject.SetActive(isSelectChapterTutorial);
        }

        /// <summary>
        /// Picks the easiest difficulty with open stages: NORMAL, else HARD, else HELL, even when
        /// HELL is empty too. StageSelectManager calls this when a chapter button is clicked.
        /// </summary>
        public void CreateStageList(int chapterId)
        {
            var listNormal = WarsManager.GetOpenStageFromChapter(chapterId, Wars.StageDifficulty.NORMAL);
            var listHard = WarsManager.GetOpenStageFromChapter(chapterId, Wars.StageDifficulty.HARD);
            var listHell = WarsManager.GetOpenStageFromChapter(chapterId, Wars.StageDifficulty.HELL);

            if (listNormal.Count > 0)
            {
                CreateStageList(chapterId, Wars.StageDifficulty.NORMAL);
            }
            else if (listHard.Count > 0)
            {
                CreateStageList(chapterId, Wars.StageDifficulty.HARD);
            }
            else
            {
                CreateStageList(chapterId, Wars.StageDifficulty.HELL);
            }
        }

        public void OnClickStage(MStage data)
        {
            if (OnClickStageEvent != null)
            {
                OnClickStageEvent(data);
            }
        }

        public void OnClickBack()
        {
            if (OnClickBackEvent != null)
            {
                OnClickBackEvent();
            }
        }

        public void OnClickOk()
        {
            if (OnClickOkEvent != null)
            {
                OnClickOkEvent();
            }
        }

        /// <summary>
        /// Reached from each normal stage button's reward button through the callback passed in
        /// AddStageButton.
        /// </summary>
        public void OnClickRemuneration(MStage stage)
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            if (OnClickRemunerationEvent != null)
            {
                OnClickRemunerationEvent(stage);
            }
        }

        public void OnClickDeckEdit()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            if (OnClickDeckEditEvent != null)
            {
                OnClickDeckEditEvent();
            }
        }

        /// <summary>
        /// The shop and mission forwarders pass the eventId of selectEventDto, the event
        /// CreateStageList chose last.
        /// </summary>
        public void OnClickEventShop()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            if (OnClickEventShopEvent != null)
            {
                OnClickEventShopEvent(selectEventDto.eventId);
            }
        }

        public void OnClickEventMission()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            if (OnClickEventMissionEvent != null)
            {
                OnClickEventMissionEvent(selectEventDto.eventId);
            }
        }

        /// <summary>
        /// Passes the whole event; StageSelectManager opens a web view from its urlInfo.
        /// </summary>
        public void OnClickDescription()
        {
            if (OnClickDescriptionEvent != null)
            {
                OnClickDescriptionEvent(selectEventDto);
            }
        }


        #region

        /// <summary>
        /// レベルノーマル超え
        /// </summary>
        /// <param name="enable"></param>
        public void SetEnableLevelNormalButton(bool enable)
        {
            // Level tabs are hidden through their GameObject. The back and OK setters below toggle
            // only the Button component, which leaves those buttons visible but unclickable.
            levelNormalButton.gameObject.SetActive(enable);
        }

        /// <summary>
        /// レベルハード超え
        /// </summary>
        /// <param name="enable"></param>
        public void SetEnableLevelHardButton(bool enable)
        {
            levelHardButton.gameObject.SetActive(enable);
        }

        /// <summary>
        /// レベル 超え
        /// </summary>
        /// <param name="enable"></param>
        public void SetEnableLevelHellButton(bool enable)
        {
            levelHellButton.gameObject.SetActive(enable);
        }

        /// <summary>
        /// 戻るボタン
        /// </summary>
        /// <param name="enable"></param>
        public void SetEnableBackButton(bool enable)
        {
            backButton.enabled = enable;
        }

        public void SetEnableOkButton(bool enable)
        {
            okButton.enabled = enable;
        }

        public void SetEnableScrollRect(bool enable)
        {
            scrollRect.enabled = enable;
        }

        /// <summary>
        /// スクロールの可否
        /// </summary>
        /// <returns></returns>
        public bool GetEnableScrollRect()
        {
            return scrollRect.enabled;
        }

        #endregion

        /// <summary>
        /// Rebuilds the explanation panel for an event and difficulty. It shows reward rows when
        /// the event has text entries for that rank and the chapter description otherwise, then
        /// sets the banner, description button and remaining time.
        /// </summary>
        public void setStageExplain(EventDto dto, Wars.StageDifficulty difficulty)
        {
            // Old rows are cleared first, even when dto is null and nothing else is drawn.
            DeleteStageExplain();

            if (dto == null)
            {
                return;
            }
            List<EventTextDto> eventTextList = new List<EventTextDto>();
            switch (difficulty)
            {
                case Wars.StageDifficulty.NORMAL:
                    // listRankText is indexed by rank: 0 for NORMAL, 1 for HARD, 2 for HELL. Any
                    // other difficulty leaves the list empty, so the description text is shown.
                    eventTextList = dto.listRankText[0].listEventText;
                    break;
                case Wars.StageDifficulty.HARD:
                    eventTextList = dto.listRankText[1].listEventText;
                    break;
                case Wars.StageDifficulty.HELL:
                    eventTextList = dto.listRankText[2].listEventText;
                    break;
                default:
                    break;
            }

            if (eventTextList != null && eventTextList.Count > 0)
            {
                // データが存在する場合は説明で出す
                stageExplainText.gameObject.SetActive(false);

                // アイコンのAB名のリスト
                List<string> iconAbNameList = new List<string>();
                int max = eventTextList.Count;
                for (int i = 0; i < max; i++)
                {
                    // Icons are loaded before the rows exist because SubTextData.Initialize
                    // fetches each icon through IconManager.GetItemIcon.
                    iconAbNameList.Add(IconManager.smallIconTextureAssetPath(eventTextList[i].type, eventTextList[i].id));
                }

                // Rows are spawned in the completion callback, one per entry, in entry order.
                StartCoroutine(ResourceManager.LoadAssets(iconAbNameList.ToArray(), delegate ()
                {
                    max = eventTextList.Count;

                    for (int i = 0; i < max; i++)
                    {
                        var obj = Instantiate(subTextPrefab);
                        obj.transform.SetParent(stageExplain.transform, false);
                        obj.transform.localScale = Vector3.one;
                        SubTextData subTextData = obj.GetComponent<SubTextData>();
                        subTextData.Initialize(eventTextList[i]);
                        stageExplainList.Add(obj);
                    }
                }));
            }
            else
            {
                // データが存在しない場合は説明文
                stageExplainText.gameObject.SetActive(true);
                stageExplainText.text = MasterDataChapter.GetChapterData(dto.chapterId).description;
            }
            image1.gameObject.SetActive(true);

            //説明追加ボタン
            bool enable = true;
            // A null or an empty urlInfo hides the description button.
            if (dto.urlInfo == null || dto.urlInfo.Equals(string.Empty))
            {
                enable = false;
            }
            descriptionButton.gameObject.SetActive(enable);

            //残り期間挿入
            if (dto.endTime != 0)
            {
                closeTime.gameObject.SetActive(true);
                // endTime goes to CommonLib.LimitDuration for the remaining-time text.
                closeTime.text = "残り期間" + CommonLib.LimitDuration(dto.endTime);
            }
            else
            {
                closeTime.gameObject.SetActive(false);
                closeTime.text = string.Empty;
            }
        }

        /// <summary>
        /// Looks up a chapter's middle banner among assets already loaded; StageSelectManager loads
        /// one per open chapter during scene setup. The texture is wrapped in a centred sprite
        /// covering all of it. If the texture is not loaded, the image's sprite is cleared to null.
        /// </summary>
        public void ChangeChapterBunner(int chapterId)
        {
            Sprite sprite = null;
            //イベント開始するとサーバーからアセットバンドルがくる
            string path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.warsbanner, "m/banner_middle_" + chapterId);
            Texture2D texture = ResourceManager.GetAsset<Texture2D>(path);
            if (texture != null)
            {
                sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }

            image1.GetComponent<Image>().sprite = sprite;
        }

        public void EnableWindow(bool enable)
        {
            storyTopMainWindow.SetActive(enable);
        }

        /// <summary>
        /// Destroys each spawned stage button and empties the list so the next rebuild starts from
        /// nothing. Unity removes destroyed objects at the end of the frame.
        /// </summary>
        public void DeleteStageButton()
        {
            int length = stageButtonList.Count;
            for (int i = 0; i < length; i++)
            {
                Destroy(stageButtonList[i]);
                stageButtonList[i] = null;
            }
            stageButtonList.Clear();
        }

        public void DeleteStageExplain()
        {
            int length = stageExplainList.Count;
            for (int i = 0; i < length; i++)
            {
                Destroy(stageExplainList[i]);
                stageExplainList[i] = null;
            }
            stageExplainList.Clear();
        }
    }
}
