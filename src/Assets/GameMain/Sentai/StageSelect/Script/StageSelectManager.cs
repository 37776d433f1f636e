using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Sentai
{
    public class StageSelectManager : SingletonMonoBehaviour<StageSelectManager>, SceneInitializer
    {
        #region SerializeField

        [SerializeField]
        private StageSelectUI ui;

        [SerializeField]
        private StageDetailDialogUi stageDialogUi;

        [SerializeField]
        private StageRemunerationDialogUi remunerationUi;

        [SerializeField]
        private StageDetailBossModel bossModel;

        [SerializeField]
        private ChapterSelectFrame chapterSelectFrame;

        [SerializeField]
        private AddDeckDialog addDeckDialog;

        [SerializeField]
        private NonAddDeckDialog NonAddDeckDialog;

        [SerializeField]
        private AskPlayMovieDialogUi askPlayMovieDialogUi;

        [SerializeField]
        private WindowTweenUi windowTweenUi;

        #endregion

        #region constant

        private static string stageExplainText = "バトルの仕組みを覚えるための全9ステージからなるチュートリアルです。\n最後の2つのステージはかなりの強敵が待ち受けているので、編成をしっかり見直して勝利のイマジネーションを掴みましょう！";

        #endregion

        #region private member

        private MStage selectStage;

        private string stageData;

        private Button selectLevelButton;

        private bool backKeyStart;
#if UNITY_ANDROID
        private bool isPushBackKey;
#endif
        #endregion

        IEnumerator SceneInitializer.Initialize()
        {
            backKeyStart = false;

            if(!WarsManager.AnyEventDto())
            {
                bool isComplete = false;
                WarsManager.RequestShowEvent(delegate
                {
                    isComplete = true;
                });
                while (!isComplete)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            //イベント一覧取得

            List<EventDto> eventList = WarsManager.GetOpenChapterFromMode(SceneChangeManager.selectWarsPattern);
            if (eventList == null || eventList.Count == 0)
            {
                bool ishome = false;
                SystemDialog.OpenDialogOneButton("確認", TextManager.GetExternalConstText("EventListNone", "選択可能なステージがありません\nホームに戻ります"), delegate()
                {
                    SystemDialog.CloseDialog(delegate()
                    {
                        SceneChangeManager.SceneChange(SceneID.StageSelect, SceneID.Home);
                        ishome = true;
                    });
                });

                while (!ishome)
                {
                    yield return new WaitForEndOfFrame();
                }

                yield break;
            }
            //データの読み込み
            List<string> pathList = new List<string>();
            for (int i = 0; i < eventList.Count; ++i)
            {
                pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.warsbanner, "s/banner_small_" + eventList[i].chapterId));
            }
            for (int i = 0; i < eventList.Count; ++i)
            {
                pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.warsbanner, "m/banner_middle_" + eventList[i].chapterId));
            }
            yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray()));

            ui.Initialize();

            if (SceneChangeManager.TryNextStage)
            {
                //次のステージを挑戦する。
                SceneChangeManager.TryNextStage = false;
                int stageId = SceneChangeManager.CurrentStageIndex;

                MStage stageData = MasterDataStage.GetStageData(stageId);
                if (stageData == null)
                {
                    // ないはず
                }
                OnClickStage(stageData);
            }

            AtomSoundManager.LoadSe(SeCueSheet.Common, true);
            SceneChangeManager.PlayBgm(BgmID.Home);
            yield break;
        }

        IEnumerator SceneInitializer.OnStart()
        {
            backKeyStart = true;
            windowTweenUi.WindowTween();
            yield break;
        }

        private void Update()
        {
        }

        private void BackKeyInput()
        {
            if (backKeyStart != true)
            {
                return;
            }
            if (SystemDialog.IsOpen)
            {
                return;
            }
            if (Input.GetKey(KeyCode.Escape))
            {
#if UNITY_ANDROID
                if (isPushBackKey == false)
                {
                    OnClickBack();
                    isPushBackKey = true;
                }
#else
                OnClickBack();
#endif
            }
#if UNITY_ANDROID
            else
            {
                isPushBackKey = false;
            }
#endif
        }


        #region OnClick

        private void OnEnable()
        {
            // UI
            ui.OnClickLevelEvent += OnClickLevel;
            ui.OnClickStageEvent += OnClickStage;
            ui.OnClickBackEvent += OnClickBack;
            ui.OnClickOkEvent += OnClickOk;
            ui.OnClickRemunerationEvent += OnClickRemuneration;
            ui.OnClickDeckEditEvent += OnClickDeckEdit;
            ui.OnClickEventShopEvent += OnClickEventShop;
            ui.OnClickEventMissionEvent += OnClickEventMission;
            ui.OnClickDescriptionEvent += OnClickDescription;

            // ステージ詳細ダイアログ
            stageDialogUi.OnClickConfirmEvent += OnClickConfirm;

            // 報酬ダイアログ
            remunerationUi.OnClickCloseEvent += OnClickBack;

            // 章選択フレーム
            chapterSelectFrame.OnClickChapterButtonEvent += OnClickChapterButton;

            //デッキ設定ダイアログ
            addDeckDialog.OnDialogCloseComplateEvent += OnAddDeckDialogCloseComplate;
            NonAddDeckDialog.OnDialogCloseComplateEvent += OnAddDeckDialogCloseComplate;
            // 動画再生を促すダイアログ
            askPlayMovieDialogUi.onClickButtonPlayEvent += OnclickButtonPlay;
        }

        private void OnDisable()
        {
            ui.OnClickLevelEvent -= OnClickLevel;
            ui.OnClickStageEvent -= OnClickStage;
            ui.OnClickBackEvent -= OnClickBack;
            ui.OnClickOkEvent -= OnClickOk;
            ui.OnClickRemunerationEvent -= OnClickRemuneration;
            ui.OnClickDeckEditEvent -= OnClickDeckEdit;
            ui.OnClickEventShopEvent -= OnClickEventShop;
            ui.OnClickEventMissionEvent -= OnClickEventMission;
            ui.OnClickDescriptionEvent -= OnClickDescription;


            // ステージ詳細ダイアログ
            stageDialogUi.OnClickConfirmEvent -= OnClickConfirm;

            // 報酬ダイアログ
            remunerationUi.OnClickCloseEvent -= OnClickBack;

            // 章選択フレーム
            chapterSelectFrame.OnClickChapterButtonEvent -= OnClickChapterButton;

            //デッキ設定ダイアログ
            addDeckDialog.OnDialogCloseComplateEvent -= OnAddDeckDialogCloseComplate;
            NonAddDeckDialog.OnDialogCloseComplateEvent -= OnAddDeckDialogCloseComplate;
            askPlayMovieDialogUi.onClickButtonPlayEvent -= OnclickButtonPlay;
        }

        private void OnClickLevel(Button obj)
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            if (selectLevelButton != null)
            {
                selectLevelButton.interactable = true;
            }
            selectLevelButton = obj;
            selectLevelButton.interactable = false;
        }

        private void OnClickStage(MStage data)
        {
            if (data == null)
            {
                return;
            }
            selectStage = data;
            stageData = string.Empty;
            if (data != null)
            {
                stageData = data.bossInfo;
            }
            
            int deckId = 0;
            if (data != null)
            {
                deckId = data.deckId;
            }
            if (DeckManager.GetDeckData(deckId) == null)
            {
                DeckManager.AddDeck(deckId, OnAddDeckComplate);
            }
            else
            {
                CheckMoveStage();
            }
        }

        public void OnAddDeckComplate()
        {
            MDeck deckData = MasterDataDeck.GetDeckData(selectStage.deckId);

            if (DeckManager.NewDackDto == null || DeckManager.NewDackDto.newDeckFlag == false || deckData == null)
            {
                CheckMoveStage();
                return;
            }
            bool isCardReceived = DeckManager.NewDackDto.listUserCardDto != null && DeckManager.NewDackDto.listUserCardDto.Count > 0;
            bool isLeaderReceived = DeckManager.NewDackDto.listUserLgdDto != null && DeckManager.NewDackDto.listUserLgdDto.Count > 0;

            if (isCardReceived || isLeaderReceived)
            {
                //デフォルトのデッキナンバーを指定する場合。
                addDeckDialog.Initialize(deckData.name, DeckManager.NewDackDto.listUserCardDto, DeckManager.NewDackDto.listUserLgdDto);

                addDeckDialog.OpenDialog();
            }
            else
            {
                NonAddDeckDialog.Initialize(deckData.name);
                NonAddDeckDialog.OpenDialog();
            }
        }

        private void CheckMoveStage()
        {
            if (selectStage.mode == 3)
            {
                /*
                 * ステージモードがアニメーション再生の特殊モード
                 * -- アニメ再生して、もう一度押したら遷移する
                 */
                SceneChangeManager.CurrentStageIndex = selectStage.stageId;
                askPlayMovieDialogUi.OpenDialog();
            }
            else
            {
                OpenStageDialog();
            }
        }

        public void OnAddDeckDialogCloseComplate()
        {
            CheckMoveStage();
        }

        private void OpenStageDialog()
        {
            stageDialogUi.Initialize(selectStage, bossModel);
            stageDialogUi.OpenDialog();

            SceneChangeManager.CurrentStageIndex = selectStage.stageId;

            DeckManager.SetEditDeckNo(selectStage.deckId);
            SceneChangeManager.CurrentDeckIndex = selectStage.deckId;

            Data.Save(Data.Key.DECK_NO, selectStage.deckId);
        }

        private void OnClickConfirm()
        {
            if (DeckManager.GetCurrentDeckData() == null)
            {
                DeckManager.LoadDecks(LoadDecksComplate);
            }
            else
            {
                LoadDecksComplate();
            }
        }

        /// <summary>
        /// デッキを読み込んだ結果を受けて
        /// </summary>
        public void LoadDecksComplate()
        {
            SceneChangeManager.AddDeckFlag = true;

            //カレントデッキIDを指定済み
            MStage stageData = MasterDataStage.GetStageData(SceneChangeManager.CurrentStageIndex);
            switch ((Stage.Mode)stageData.mode)
            {
                case Sentai.Stage.Mode.DECK:
                    SceneChangeManager.SceneChange(SceneID.StageSelect, SceneID.DeckBrowse);
                    break;
                case Sentai.Stage.Mode.SELECT:
                    SceneChangeManager.SceneChange(SceneID.StageSelect, SceneID.DojoParty);
                    break;
            }

            stageDialogUi.CloseDialog();
        }

        private void OnClickOk()
        {
            ui.SetEnableOkButton(false);
        }

        /// <summary>
        /// 報酬ボタン押下時
        /// </summary>
        /// <param name="stage"></param>
        private void OnClickRemuneration(MStage stage)
        {
            StartCoroutine(ResourceManager.LoadAssets(remunerationUi.getIconPath(stage), delegate()
            {
                remunerationUi.OpenDialog();
                remunerationUi.Initialize(stage);
            }));
        }

        /// <summary>
        /// デッキ編成ボタン押下時
        /// </summary>
        private void OnClickDeckEdit()
        {
            SceneChangeManager.CurrentStageIndex = 0;
            SceneChangeManager.AddDeckFlag = true;
            // デッキ編集シーンへ遷移後ボタンを削除
            SceneChangeManager.SceneChange(SceneID.StageSelect, SceneID.DeckBrowse);
            ui.DeleteStageButton();
            ui.DeleteStageExplain();
        }

        /// <summary>
        /// イベントショップボタン押下時
        /// </summary>
        private void OnClickEventShop(int eventId)
        {
            // ショップ情報再取得のためイベントIDをセット
            SceneChangeManager.ShopEventId = eventId;
            // 戻り先をステージ選択画面にする
            SceneChangeManager.ShopReturnPage = SceneID.StageSelect;
            // ショップモードをイベントショップにする
            SceneChangeManager.SetShopMode = SceneChangeManager.ShopMode.Event;
            // 決戦場のイベントショップへ遷移
            SceneChangeManager.SceneChange(SceneID.StageSelect, SceneID.Shop);
            ui.DeleteStageButton();
            ui.DeleteStageExplain();
        }

        /// <summary>
        /// イベントミッションボタン押下時
        /// </summary>
        private void OnClickEventMission(int eventId)
        {
            SceneChangeManager.selectMissionEventId = eventId;
            // ミッション画面へ遷移
            SceneChangeManager.SceneChange(SceneID.StageSelect, SceneID.Mission);
            ui.DeleteStageButton();
            ui.DeleteStageExplain();
        }

        /// <summary>
        /// 章選択ボタン押下時
        /// </summary>
        private void OnClickChapterButton(ChapterButtonData data)
        {
            ui.CreateStageList(data.GetChapterId());
            ui.setStageExplain(data.EventData, Wars.StageDifficulty.NORMAL);
            ui.ChangeChapterBunner(data.GetChapterId());
        }

        /// <summary>
        /// 再生ボタン押下時（ムービーモード）
        /// </summary>
        private void OnclickButtonPlay()
        {
            CutSceneEventManager.SetEvent(selectStage.productionFile, SceneID.StageSelect);
            BattleRequest.Start(SceneChangeManager.CurrentStageIndex, 0, delegate()
            {
                SceneChangeManager.SceneChange(SceneID.StageSelect, SceneID.CutSceneEvent);
                ui.DeleteStageButton();
                ui.DeleteStageExplain();
            });
        }

        private void OnClickDescription(EventDto dto)
        {
            if (dto.urlInfo != null)
            {
                WebViewManager.OpenWebView(Api.WebUrl + dto.urlInfo);
            }
        }

        private void OnClickBack()
        {
            AtomSoundManager.PlaySe(SeCue.button_cancel);
            if (addDeckDialog.IsOpen)
            {
                // 閉じるとステージ選択になるので、閉じない
                return;
            }

            if (remunerationUi.IsOpen)
            {
                remunerationUi.CloseDialog();
            }
            else
            {
                if (stageDialogUi.IsOpen)
                {
                    stageDialogUi.OnClickClose();
                    SceneChangeManager.CurrentStageIndex = 0;
                }
                else
                {
                    // 戦争TOP画面に戻る
                    SceneChangeManager.SceneChange(SceneID.StageSelect, SceneID.WarsTop);
                    ui.DeleteStageButton();
                    ui.DeleteStageExplain();
                }
            }
        }
        #endregion
    }
}
