/*
 * Singleton that carries navigation state between scenes and runs scene transitions. Most static
 * properties forward to fields on SingletonMonoBehaviour<SceneChangeManager>.Instance; the
 * return-scene and legend values are plain static fields. SceneChange records the target and
 * starts SceneChange2. SceneChange2 unloads assets, loads or reactivates the next scene, runs its
 * SceneInitializer Initialize before DecLoadCount and OnStart after it, then clears the target.
 * jump turns a text command into an opened URL or a scene change with property assignments. The
 * class also remembers the current BGM cue and the quit-dialog state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;

namespace Sentai
{
    public class SceneChangeManager : SingletonMonoBehaviour<SceneChangeManager>
    {
        public const int SENTAI_ALL = 100;
        public const int RECENTLY = 101;
        public const int REGIST = 102;
        public const int FAVORITE = 103;
        
        public enum InformationMode
        {
            Default,
            Event
        }
        
        public enum ShopMode
        {
            Default,
            Survival,
            Billing,
            Event,
        }

        // 戦いの区分が選ばれていない(既定値)
        public static class WarsPattern
        {
            /// <summary>
            /// This is the zero value of Stage.Type. PrepareStageSelect treats warsPattern at or
            /// below zero as no selection, so assigning No clears the choice.
            /// </summary>
            public const Stage.Type No = default(Stage.Type);
        }

        private int currentDeckIndex = 1;

        private int currentStageIndex;

        private bool tryNextStage;

        private SceneID informationReturnPage = SceneID.Home;

        private bool isDojoMode;

        private InformationMode informationMode;

        private int informationDefaultDetailID;

        private int seriesId;

        private int missionEventId;

        private bool createMissonHeader;

        private int friendSortType;

        private Wars.StageDifficulty selectDifficulty = Wars.StageDifficulty.NORMAL;

        private int chapterId = -1;

        private Stage.Type warsPattern;

        private ShopMode shopMode;

        private int shopEventId = -1;

        private SceneID shopReturnPage = SceneID.Home;

        private bool addDeckFlag = true;

        private bool fromHomeFlag = false;

        /// <summary>
        /// These are static, so the return-scene and legend values exist without an instance, and
        /// their properties below never touch Instance.
        /// </summary>
        public static SceneID filterReturnScene = SceneID.None;

        public static SceneID cardListReturnScene = SceneID.None;
        
        public static SceneID legendiaCheckReturnScene = SceneID.None;

        public static int legendiaCheckSceneType = 1;

        public static long selectLegendiaId = 1;

        private List<UserCardDto> filterUserCard;

        private int selectSentai;

        /// <summary>
        /// The constructor is private so no other code can create one with new. Access goes through
        /// SingletonMonoBehaviour&lt;SceneChangeManager&gt;.Instance.
        /// </summary>
        private SceneChangeManager()
        {
        }

        public static int CurrentDeckIndex
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.currentDeckIndex; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.currentDeckIndex = value; }
        }

        public static int CurrentStageIndex
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.currentStageIndex; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.currentStageIndex = value; }
        }

        public static bool TryNextStage
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.tryNextStage; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.tryNextStage = value; }
        }

        /// <summary>
        /// True only for a stage index above zero, so the default 0 means no battle is prepared.
        /// </summary>
        public static bool PrepareBattle
        {
            get { return 0 < SingletonMonoBehaviour<SceneChangeManager>.Instance.currentStageIndex; }
        }

        /// <summary>
        /// True only when the integer value of warsPattern is above zero; WarsPattern.No reads as
        /// false.
        /// </summary>
        public static bool PrepareStageSelect
        {
            get { return 0 < (int) SingletonMonoBehaviour<SceneChangeManager>.Instance.warsPattern; }
        }

        public static bool IsDojoMode
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.isDojoMode; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.isDojoMode = value; }
        }

        public static InformationMode SetInformationMode
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.informationMode; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.informationMode = value; }
        }

        public static SceneID InformationReturnPage
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.informationReturnPage; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.informationReturnPage = value; }
        }

        public static int InformationDefaultDetailID
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.informationDefaultDetailID; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.informationDefaultDetailID = value; }
        }

        public static int gashaSeriesID
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.seriesId; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.seriesId = value; }
        }

        public static int selectMissionEventId
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.missionEventId; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.missionEventId = value; }
        }

        public static bool isCreateMissionHeader
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.createMissonHeader; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.createMissonHeader = value; }
        }

        public static int FriendSortType
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.friendSortType; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.friendSortType = value; }
        }

        public static Stage.Type selectWarsPattern
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.warsPattern; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.warsPattern = value; }
        }

        public static Wars.StageDifficulty SelectDifficulty
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.selectDifficulty; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.selectDifficulty = value; }
        }

        public static int selectChapterId
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.chapterId; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.chapterId = value; }
        }

        public static ShopMode SetShopMode
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.shopMode; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.shopMode = value; }
        }

         public static int ShopEventId
         {
             get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.shopEventId; }
             set { SingletonMonoBehaviour<SceneChangeManager>.Instance.shopEventId = value; }
         }

        public static SceneID ShopReturnPage
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.shopReturnPage; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.shopReturnPage = value; }
        }

        public static bool AddDeckFlag
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.addDeckFlag; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.addDeckFlag = value; }
        }

        public static bool FromHomeDeckFlag
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.fromHomeFlag; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.fromHomeFlag = value; }
        }

        public static SceneID FilterReturnScene
        {
            get { return SceneChangeManager.filterReturnScene; }
            set { SceneChangeManager.filterReturnScene = value; }
        }

        public static SceneID CardListReturnScene
        {
            get { return SceneChangeManager.cardListReturnScene; }
            set { SceneChangeManager.cardListReturnScene = value; }
        }
        
        public static SceneID LegendiaCheckReturnScene
        {
            get { return SceneChangeManager.legendiaCheckReturnScene; }
            set { SceneChangeManager.legendiaCheckReturnScene = value; }
        }
        
        public static int LegendiaCheckSceneType
        {
            get { return SceneChangeManager.legendiaCheckSceneType; }
            set { SceneChangeManager.legendiaCheckSceneType = value; }
        }

        /// <summary>
        /// デッキ画面にて選択された伝説を保持するためのLegendiaIdを返します。
        /// </summary>
        public static long SelectLegendiaId
        {
            get { return SceneChangeManager.selectLegendiaId; }
            set { SceneChangeManager.selectLegendiaId = value; }
        }

        /// <summary>
        /// 所持カード一覧表示の際、編成中のデッキで使用しているカードの場合、使用している戦隊組み込みのIDを返す
        /// </summary>
        public static int FilterSentaiId
        {
            // Returns the sid shared by all cards in filterUserCard, or 0 if the list is null,
            // empty or mixed. Example: sids 3, 3, 3 give 3, while sids 3, 5 return 0 at the second
            // card. The loop starts at index 0, so the first card is compared with itself.
            get
            {
                if (SingletonMonoBehaviour<SceneChangeManager>.Instance.filterUserCard == null ||
                    SingletonMonoBehaviour<SceneChangeManager>.Instance.filterUserCard.Count == 0)
                {
                    return 0;
                }

                int sentId = SingletonMonoBehaviour<SceneChangeManager>.Instance.filterUserCard[0].mSentai.sid;
                for (int i = SingletonMonoBehaviour<SceneChangeManager>.Instance.filterUserCard.Count, j = 0; j < i; j++)
                {
                    if (sentId != SingletonMonoBehaviour<SceneChangeManager>.Instance.filterUserCard[j].mSentai.sid)
                    {
                        return 0;
                    }
                }
                return sentId;
            }
        }

        public static List<UserCardDto> FilterUserCard
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.filterUserCard; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.filterUserCard = value; }
        }

        // フィルターで選択した戦隊
        public static int SelectSentai
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.selectSentai; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.selectSentai = value; }
        }
        
        /// <summary>
        /// If a transition leaves or enters any of these scenes, it goes through
        /// SceneManager.ChangeScene. All other transitions use additive loading, where the scene
        /// being left is only deactivated and can be reactivated later.
        /// </summary>
        private static List<SceneID> sceneIds = new List<SceneID>
        {
            SceneID.Battle,
            SceneID.CutSceneEvent,
            SceneID.Title,
            SceneID.TermsOfService,
            SceneID.Load
        };

        /// <summary>
        /// A request whose target equals the pending nextScene is ignored, and nextScene stays set
        /// until SceneChange2 ends, so repeated taps for the same scene start one transition. Each
        /// accepted request ends the tutorial UI, and going to TermsOfService also resets the
        /// tutorial flags.
        /// </summary>
        public static void SceneChange(SceneID currentScene, SceneID nextScene)
        {
            if (SingletonMonoBehaviour<SceneChangeManager>.Instance.nextScene == nextScene)
            {
                return;
            }
            
            SingletonMonoBehaviour<SceneChangeManager>.Instance.nextScene = nextScene;
            
            SingletonMonoBehaviour<SceneChangeManager>.Instance.StartCoroutine(SceneChange2(currentScene, nextScene));
            TutorialUi.SetEnd(false, true);

            if (nextScene == SceneID.TermsOfService)
            {
                TutorialManager.ResetFlags();
            }
        }

        private static IEnumerator SceneChange2(SceneID currentScene, SceneID nextScene)
        {
            // This IncLoadCount is balanced by the DecLoadCount near the end, and OnStart runs
            // only after that decrement.
            ProgressManager.IncLoadCount();
            ProgressManager.UpdateLoadingProgress(0.0f);

            // After a short delay it waits until ResourceManager reports no async load, so
            // UnloadAssets below runs only once loading has stopped.
            yield return new WaitForSeconds(0.1f);
            while (ResourceManager.isLoadingAsync)
            {
                yield return 0;
            }

            ProgressManager.UpdateLoadingProgress(0.1f);

            LogManager.saveLog(currentScene + "から" + nextScene + "へ移動");

            bool isLoading = true;

            ResourceManager.UnloadAssets();

            // Battle and Load preload the assets of one randomly chosen card bundle, using
            // lowercased names, and pass them to ProgressManager.SetHelp. That help is turned off
            // again after progress reaches 1.0.
            if (nextScene == SceneID.Battle || nextScene == SceneID.Load)
            {
                AssetBundleData assetData = MasterDataAssetList.GetRandomCardAssetData();
                List<string> pathList = new List<string>();
                int max = assetData.includeAssets.Count;
                for (int i = 0; i < max; i++)
                {
                    pathList.Add(assetData.includeAssets[i].assetName.ToLower());
                }

                // Yielding the nested coroutine waits until those assets are loaded before SetHelp
                // receives them.
                yield return SingletonMonoBehaviour<SceneChangeManager>.Instance.StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray()));
                ProgressManager.SetHelp(true, assetData.includeAssets);
            }

            if (sceneIds.Exists((x) => x == currentScene || x == nextScene))
            {
                SceneManager.ChangeScene(nextScene, true, () => isLoading = false);
            }
            else
            {
                // Additive route: the current scene and its layer are deactivated, not unloaded. A
                // next scene that is already loaded is simply reactivated and clears isLoading at
                // once; otherwise it loads additively, and the callback clears isLoading.
                SceneManager.SetActive(currentScene, false);
                string sceneName = LabelAttribute.GetLabel(currentScene);
                LayerManager.SetActive(sceneName, false);

                if (SceneManager.IsLoadedScene(nextScene))
                {
                    sceneName = LabelAttribute.GetLabel(nextScene);
                    LayerManager.SetActive(sceneName, true);
                    SceneManager.SetActive(nextScene, true);
                    isLoading = false;
                }
                else
                {
                    SceneManager.LoadAdditive(nextScene, () => isLoading = false);
                }
            }

            while (isLoading)
            {
                yield return 0;
            }

            ProgressManager.UpdateLoadingProgress(0.9f);

            // The scene root is found by the scene's label. Scenes without a root, a SceneRoot, an
            // initializer object or a SceneInitializer skip both initializer calls without error.
            GameObject go = SceneManager.FindSceneObject(LabelAttribute.GetLabel(nextScene));
            if (go != null)
            {
                SceneRoot sr = go.GetComponent<SceneRoot>();
                if (sr != null && sr.SceneInitalizerObject != null)
                {
                    SceneInitializer si = sr.SceneInitalizerObject.GetComponent<SceneInitializer>();
                    if (si != null)
                    {
                        // Initialize runs to completion before progress reaches 1.0; for example,
                        // ReceiveHistoryManager waits for its server request here.
                        yield return si.Initialize();
                    }
                }
            }

            // The camera is perspective by default, and only these six scenes render with an
            // orthographic camera.
            UIManager.DefaultRenderCamera.orthographic = nextScene == SceneID.CardListSelect
                || nextScene == SceneID.MyCardSentaiSelect
                || nextScene == SceneID.DeckBrowse
                || nextScene == SceneID.Gasha
                || nextScene == SceneID.Shop
                || nextScene == SceneID.LegendiaCheck;

            ProgressManager.UpdateLoadingProgress(1.0f);
            yield return new WaitForSeconds(0.05f);

            if (nextScene == SceneID.Battle || nextScene == SceneID.Load)
            {
                ProgressManager.SetHelp(false, null);
            }

            ProgressManager.DecLoadCount();

            if (go != null)
            {
                SceneRoot sr = go.GetComponent<SceneRoot>();
                if (sr != null && sr.SceneInitalizerObject != null)
                {
                    SceneInitializer si = sr.SceneInitalizerObject.GetComponent<SceneInitializer>();
                    if (si != null)
                    {
                        yield return si.OnStart();
                    }
                }
            }

            // Clearing the target lets SceneChange accept the same scene again.
            SingletonMonoBehaviour<SceneChangeManager>.Instance.nextScene = SceneID.None;
        }

        /// <summary>
        /// A null or empty msg does nothing. Otherwise msg is first looked up as an external
        /// constant key, and if one is found its value is opened as a URL. If not, msg is read as
        /// SceneName?Key=value&amp;Key=value; for example, Shop?ShopEventId=5 sets ShopEventId to 5
        /// and then changes to SceneID.Shop. The scene part must match a SceneID member name
        /// exactly.
        /// </summary>
        public static void jump(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                var externalConst = MasterDataExternalConst.GetExternalConstData(msg);
                if (externalConst != null)
                {
                    Application.OpenURL(externalConst.value);
                }
                else
                {
                    string[] split = msg.Split('?');
                    string sceneId = split[0];
                    List<string> param = split.Length > 1 ? new List<string>(split[1].Split('&')) : new List<string>();

                    SceneID nextSceneId = (SceneID) Enum.Parse(typeof (SceneID), sceneId);
                    for (int i = param.Count, j = 0; j < i; j++)
                    {
                        // Pairs without '=' are skipped. Each key must name a public property of
                        // this class that takes an int, because the value goes through int.Parse.
                        // These properties are static, so reflection ignores the instance
                        // argument.
                        string[] p = param[j].Split('=');
                        if (1 < p.Length)
                        {
                            Type t = typeof (SceneChangeManager);
                            PropertyInfo prop = t.GetProperty(p[0]);
                            prop.SetValue(SingletonMonoBehaviour<SceneChangeManager>.Instance, int.Parse(p[1]), null);
                        }
                    }

                    // The change goes through NextScene, so a command issued during a transition
                    // is carried out after that transition ends.
                    SingletonMonoBehaviour<SceneChangeManager>.Instance.StartCoroutine(
                        SingletonMonoBehaviour<SceneChangeManager>.Instance.NextScene(SceneManager.CurrentSceneId,
                            nextSceneId));
                }
            }
        }

        /// <summary>
        /// Polls every frame until SceneManager reports no scene change in progress, then requests
        /// the change from the scene id that jump captured.
        /// </summary>
        private IEnumerator NextScene(SceneID currentSceneId, SceneID nextSceneId)
        {
            while (SceneManager.ChangingScene)
            {
                yield return 0;
            }

            SceneChange(currentSceneId, nextSceneId);
        }

        /// <summary>
        /// The cue starts only when it differs from the one stored in playBGM, so entering a scene
        /// with the same music does not restart it. The BgmCue overload below follows the same
        /// rule.
        /// </summary>
        public static void PlayBgm(BgmID id)
        {
            string cue = LabelAttribute.GetLabel(id);
            if (SingletonMonoBehaviour<SceneChangeManager>.Instance.playBGM != cue)
            {
                AtomSoundManager.PlayBgm(cue);
                SingletonMonoBehaviour<SceneChangeManager>.Instance.playBGM = cue;
            }
        }

        public static void PlayBgm(BgmCue id)
        {
            string cue = LabelAttribute.GetLabel(id);
            if (SingletonMonoBehaviour<SceneChangeManager>.Instance.playBGM != cue)
            {
                AtomSoundManager.PlayBgm(cue);
                SingletonMonoBehaviour<SceneChangeManager>.Instance.playBGM = cue;
            }
        }

        /// <summary>
        /// Replays the last cue stored by PlayBgm, whatever is playing now.
        /// </summary>
        public static void ResumeBgm()
        {
            AtomSoundManager.PlayBgm(SingletonMonoBehaviour<SceneChangeManager>.Instance.playBGM);
        }

        private string playBGM;

        /// <summary>
        /// Set by SceneChange and reset to SceneID.None at the end of SceneChange2.
        /// </summary>
        private SceneID nextScene;

        private bool isApplicationQuitDialog;

        public static bool IsApplicationQuitDialog
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.isApplicationQuitDialog; }
        }

        /// <summary>
        /// Opens a two-button confirmation. isApplicationQuitDialog stays true, readable through
        /// IsApplicationQuitDialog, until either button's handler clears it.
        /// </summary>
        public static void ApplicationQuit()
        {
            SystemDialog.OpenDialogTwoButtons("アプリ終了確認", "アプリを終了してもよろしいですか？", OnApplicationQuitOk, OnApplicationQuitCancel);
            SingletonMonoBehaviour<SceneChangeManager>.Instance.isApplicationQuitDialog = true;
        }

        private static void OnApplicationQuitOk()
        {
            SingletonMonoBehaviour<SceneChangeManager>.Instance.isApplicationQuitDialog = false;
            SystemDialog.CloseDialog();
            Application.Quit();
        }

        private static void OnApplicationQuitCancel()
        {
            SingletonMonoBehaviour<SceneChangeManager>.Instance.isApplicationQuitDialog = false;
            SystemDialog.CloseDialog();
        }

        private bool recoverVEnergyToBoxScene;

        public static bool RecoverVEnergyToBoxScene
        {
            get { return SingletonMonoBehaviour<SceneChangeManager>.Instance.recoverVEnergyToBoxScene; }
            set { SingletonMonoBehaviour<SceneChangeManager>.Instance.recoverVEnergyToBoxScene = value; }
        }
    }
}
