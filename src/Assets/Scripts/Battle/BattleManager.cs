/*
 * Runs one battle scene as a singleton. It preloads every asset the stage needs, builds unit
 * models and backgrounds from master data, keeps the player, enemy and support unit lists with
 * their formation positions, and drives two queues of battle events. OnPreLoadAssetSetting must
 * finish its yield before any unit or background is built, because those are instantiated from
 * assets ResourceManager already holds. StageStartInit then builds the player side and
 * BattleStartInit the enemies. Each frame, Update advances the running events, the card-dealing
 * timer and the stage clock, while deck HP, auto mode and target selection are shared state read
 * through static accessors and two private change events.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    /// <summary>
    /// Every static member reads or writes through Instance, so none of them can be used before the
    /// singleton exists. Deck HP, timers, unit lists and both event queues live on that one object.
    /// </summary>
    public class BattleManager : SingletonMonoBehaviour<BattleManager>, IPreLoadAssetSettingEvent
    {
        // 基本関係

        public static readonly int UNIT_NUM = 6; // バトルのユニット人数

        [SerializeField]
        private string backgroundPrefab;
        [SerializeField]
        private string robotBackgroundPrefab;

        [SerializeField]
        protected TimeControl timeControl = new BattleTimeControl(true);

        [SerializeField]
        private CameraControl cameraControl;
        /// <summary>
        /// These static accessors hand out the serialized components of the single instance, so
        /// code elsewhere reaches camera, scene animation, UI and time control without holding a
        /// reference to the manager.
        /// </summary>
        public static CameraControl CameraControl { get { return Instance.cameraControl; } }
        [SerializeField]
        private SceneAnimationPlayer sceneAnimation;
        public static SceneAnimationPlayer SceneAnimation { get { return Instance.sceneAnimation; } }
        [SerializeField]
        private BattleUiControl uiControl;
        public static BattleUiControl UIControl { get { return Instance.uiControl; } }
        public static TimeControl TimeControl { get { return Instance.timeControl; } }

        /// <summary>
        /// deckHp starts at 1 and is set to DeckMaxHp near the end of OnPreLoadAssetSetting.
        /// deckTempHp is a second value that the damage and heal methods below move separately;
        /// SetDamageTempDeckHp and SetHealTempDeckHp pull one of the pair to the other.
        /// </summary>
        private int deckHp = 1;
        public static int DeckHp { get { return Instance.deckHp; } }
        private int deckTempHp = 1;
        public static int DeckBaseMaxHp { get { return DeckManager.GetCurrentDeckHp(true); } }
        /// <summary>
        /// Max HP is the base plus, for each DECK_HP_UP effect, base * (arg - 1), always measured
        /// against the base, so effects add rather than compound: base 1000 with args "1.2" and
        /// "1.1" gives 1000 + 200 + 100 = 1300. effectArg1 must parse as a float or float.Parse
        /// throws.
        /// </summary>
        public static int DeckMaxHp
        {
            get
            {
                int baseHp = DeckBaseMaxHp;
                int hp = baseHp;
                List<MLegendiaEffect> effectList = LegendiaManager.GetEffects(Legendia.Effect.DECK_HP_UP);
                int effectNum = effectList.Count;
                for (int i = 0; i < effectNum; i++)
                {
                    hp = hp + (int)(baseHp * (float.Parse(effectList[i].effectArg1) - 1));
                }
                return hp;
            }
        }
        public static int DeckTempHp { get { return Instance.deckTempHp; } }
        /// <summary>
        /// playTime is the stage clock compared with the time limit; Update advances it only in
        /// deck battles, and it is clamped to the limit when the limit is passed.
        /// </summary>
        private float playTime = 0;
        public static float PlayTime { get { return Instance.playTime; } }
        /// <summary>
        /// dealCardTime serves two phases: it counts up toward CARD_DEAL_WAIT while isDealCardWait
        /// is true, then is reset to CARD_DEAL_TIME and counts down to 0 while dealing is open.
        /// </summary>
        private float dealCardTime = 0.0f;
        public static float DealCardTime { get { return Instance.dealCardTime; } }
        /// <summary>
        /// isEnableDealCardCount is the runtime switch set by EnableDealCardCount, while
        /// enableDealCardCountSystem is the serialized master switch; the deal timer runs only
        /// while both are true.
        /// </summary>
        private bool isEnableDealCardCount = true;
        private bool isDealCardWait = true;

        [SerializeField]
        private bool enableDealCardCountSystem = true;

        public static readonly float CARD_DEAL_WAIT = 2.0f;
        public static readonly float CARD_DEAL_TIME = 10.0f;
        /// <summary>
        /// TEMP_DAMAGE_RATE scales how much of each deck hit also comes off deckTempHp in
        /// SetDamageDeckHp.
        /// </summary>
        public static readonly float TEMP_DAMAGE_RATE = 1f;

        /// <summary>
        /// Setting the master switch re-runs EnableDealCardCount with the current runtime flag, so
        /// the hand UI and timer display match the new combination immediately.
        /// </summary>
        public static bool EnableDealCardCountSystem
        {
            get { return Instance.enableDealCardCountSystem; }
            set
            {
                Instance.enableDealCardCountSystem = value;
                EnableDealCardCount(Instance.isEnableDealCardCount);
            }
        }

        // ユニット関係
        private List<BattleUnit> playerUnits = new List<BattleUnit>();
        /// <summary>
        /// FieldUnits returns the live player list rather than a copy, so any caller that edits it
        /// changes the formation that UpdateBasePosition lays out.
        /// </summary>
        public static List<BattleUnit> FieldUnits { get { return Instance.playerUnits; } }
        /// <summary>
        /// enemyUnits holds the enemies in the order AddUnit inserted them; enemySlot below holds
        /// the same units by fixed slot.
        /// </summary>
        private List<BattleUnit> enemyUnits = new List<BattleUnit>();
        /// <summary>
        /// enemySlot keeps each enemy at a fixed index with null for empty places, so RemoveUnit
        /// can free a place for a later entrant and UpdateBasePosition spaces enemies by the total
        /// slot count.
        /// </summary>
        private List<BattleUnit> enemySlot = new List<BattleUnit>(new BattleUnit[UNIT_NUM]);
        /// <summary>
        /// supportUnits holds units created only to play a skill or to wait for entry; they are
        /// hidden when created and stay out of the player list until EntrySupportUnit moves them.
        /// </summary>
        private List<BattleUnit> supportUnits = new List<BattleUnit>();

        private MSentai fieldMasterSentai;
        public static MSentai FieldMasterSentai { get { return Instance.fieldMasterSentai; } }
        /// <summary>
        /// SetAutoMode maps each value to a fast-forward time scale, and any value other than
        /// Manual also switches targeting to the auto target.
        /// </summary>
        public enum AutoModeType { Manual, Autox1 ,Autox1_5 ,Autox2 ,Autox3 }
        private AutoModeType autoMode = AutoModeType.Manual;
        public static AutoModeType AutoMode { get { return Instance.autoMode; } }
        /// <summary>
        /// Deck battles use the auto-target path even when AutoMode is Manual. This flag decides
        /// whether TargetUnit reads autoTargetUnit or selectTargetUnit and how SetTargetUnit treats
        /// a chosen unit.
        /// </summary>
        public static bool IsSelectBattleAutoMode
        {
            get { return AutoMode != AutoModeType.Manual || BattleStageManager.IsDeckBattle(); }
        }
        /// <summary>
        /// Set from outside this class and read by CanOnlySentaiChange together with
        /// BattleComboManager.isChangeMode to force the next card into a sentai change.
        /// </summary>
        private bool isSentaiChange = false;
        public static bool IsSentaiChange
        {
            set
            {
                Instance.isSentaiChange = value;
            }
            get { return Instance.isSentaiChange; }
        }
        /// <summary>
        /// isExtinction keeps PlayerExtinction from queuing a second extinction event; the callback
        /// of that event clears it again.
        /// </summary>
        public bool isExtinction
        {
            protected set;
            get;
        }

        // バトルイベント
        private List<BattleEvent> battleEvents = new List<BattleEvent>();
        /// <summary>
        /// asyncBattleEvents is a second queue that runs alongside battleEvents under the same
        /// head-first rules, but it never changes cardEventCount.
        /// </summary>
        private List<BattleEvent> asyncBattleEvents = new List<BattleEvent>();
        /// <summary>
        /// Cached number of queued main events whose IsStackCountEvent is true;
        /// UpdateCardEventCount recomputes it after each change to battleEvents.
        /// </summary>
        private int cardEventCount = 0;

        // 表示物関係

        private List<BackgroundModelAccessor> backgrounds = new List<BackgroundModelAccessor>(new BackgroundModelAccessor[(int)BackgroundType.Max]);
        /// <summary>
        /// Base, Special and RobotScene index the backgrounds list, which has Max (three) entries.
        /// Reset is -1 and is only a request to SetBackgroundType, never used as an index.
        /// </summary>
        public enum BackgroundType { Reset = -1, Base = 0, Special = 1, RobotScene, Max }
        /// <summary>
        /// Index of the background currently shown; robot units read their root and target
        /// transforms from this background when created or positioned.
        /// </summary>
        private BackgroundType backgroundType = BackgroundType.Base;

        // 演出関連
        [SerializeField]
        [Space(10)]
        public bool debugSentaiCombo;
        public bool debugRobotBattle;
        public bool debugCardModel;
        /// <summary>
        /// Parent of every unit model, created in AwakeSingleton next to this manager.
        /// </summary>
        private Transform unitRoot;

        // ターゲット関係

        // オートタイプのターゲット
        private BattleUnit autoTargetUnit = null;
        // おまかせ以外のターゲット
        private BattleUnit selectTargetUnit = null;
        /// <summary>
        /// isSelectTargetUnit is true while manual target selection is on; selectTargetType then
        /// limits which side SetTargetUnit accepts and which units show selection arrows.
        /// </summary>
        private bool isSelectTargetUnit = false;
        private Skill.TargetType selectTargetType;
        private bool isSelectTargetMode = false;
        /// <summary>
        /// Main unit of the event most recently started by AddBattleEvent, ChangeBattleEvent or by
        /// Update advancing the main queue.
        /// </summary>
        private BattleUnit lastActionUnit;
        /// <summary>
        /// The returned unit depends on the mode at the moment of reading: switching mode switches
        /// which stored target is returned without clearing either one.
        /// </summary>
        public static BattleUnit TargetUnit { get { return IsSelectBattleAutoMode ? Instance.autoTargetUnit : Instance.selectTargetUnit; } }
        public static BattleUnit LastActionUnit { get { return Instance.lastActionUnit; } }

        // 演出のパスを追加
        public static void AddUnitResourceAssetPath(MCard mCard, MCharacter masterCharacter, bool isPlayer, List<string> pathList)
        {
            // Appends, without removing duplicates, the asset paths a unit needs: its model,
            // carried weapons, name and combo clips, and each weapon motion's clips and weapon
            // models. The caller collects paths for all cards and loads them in one pass before
            // CreateBattleUnitModel and SetSkillAnimation read them back.
            string modelName = masterCharacter.model; // モデル名
            if(isPlayer)
            {
                // On the three tutorial stages the card illustration is preloaded too, once with
                // true and once with false as the second argument.
                if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1 || BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2
                    || BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_3)
                {
                    pathList.Add(CardModelManager.CardIllustAssetPath(mCard, true));
                    pathList.Add(CardModelManager.CardIllustAssetPath(mCard, false));
                }
                
            }
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.unit, modelName));
            // isMale is true for robots as well, since only FEMALE gives false, so clip names
            // built with GetClipName take the male form for robots.
            bool isMale = masterCharacter.sex != (int)Character.SexType.FEMALE;
            bool isRobot = masterCharacter.sex == (int)Character.SexType.ROBOT;

            // The havingW weapons and the sHavingW weapons are the ones CreateBattleUnitModel
            // attaches to the Nanori and SentaiComboSingle states; each is preloaded only when its
            // flag is non-zero and the name is not empty.
            if (masterCharacter.havingWFlag != 0)
            {
                if (!string.IsNullOrEmpty(masterCharacter.havingWModel1))
                {
                    pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, masterCharacter.havingWModel1));
                }
                if (!string.IsNullOrEmpty(masterCharacter.havingWModel2))
                {
                    pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, masterCharacter.havingWModel2));
                }
            }
            if (masterCharacter.sHavingWFlag != 0)
            {
                if (!string.IsNullOrEmpty(masterCharacter.sHavingWModel1))
                {
                    pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, masterCharacter.sHavingWModel1));
                }
                if (!string.IsNullOrEmpty(masterCharacter.sHavingWModel2))
                {
                    pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, masterCharacter.sHavingWModel2));
                }
            }
            // Only non-robot player units get the _5008 and _1000 clips, the same suffixes
            // CreateBattleUnitModel assigns to SentaiComboSingle and Nanori for players.
            if (isPlayer && !isRobot)
            {
                // 名乗り
                modelName = modelName.Replace("ch20_wo", "ch20_wof");
                pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, modelName + "_5008"));
                pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, modelName + "_1000"));
            }

            // The six slots are the four bs entries followed by the two ss entries. Only the
            // weapon-motion ids are looked up; bsids just sets the loop length.
            int[] bsids = new int[]{ mCard.bsid1, mCard.bsid2, mCard.bsid3, mCard.bsid4, mCard.ssid1, mCard.ssid2 };
            int[] wmids = new int[]{ mCard.bswmId1, mCard.bswmId2, mCard.bswmId3, mCard.bswmId4, mCard.sswmId1, mCard.sswmId2 };
            for (int i = 0; i < bsids.Length; i++)
            {
                int wmId = wmids[i];
                MWeaponMotion wm = MasterDataWeaponMotion.GetWeaponMotionData(wmId);
                // A slot without weapon-motion data adds nothing and the loop moves on to the next
                // slot.
                if (wm == null)
                {
                    continue;
                }
                // The wait clip comes only from slot 0, which matches CreateBattleUnitModel using
                // the first weapon motion's waitMotion for Idle.
                if (i == 0)
                {
                    // 待機はひとまず最初だけ
                    if (!string.IsNullOrEmpty(wm.waitMotion))
                    {
                        pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, SentaiUtility.GetClipName(wm.waitMotion, isMale)));
                    }
                }
                if (!string.IsNullOrEmpty(wm.moveMotion))
                {
                    pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, SentaiUtility.GetClipName(wm.moveMotion, isMale)));
                }
                if (!string.IsNullOrEmpty(wm.attackMotion))
                {
                    // The attack clip variant comes from ATTACK_MOTION_TYPE by slot: slot 0 gives
                    // 0, slot 1 gives 1, slots 2 to 5 give 2, so the same motion can resolve to a
                    // different clip name depending on where it sits on the card.
                    pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, SentaiUtility.GetClipName(wm.attackMotion, isMale, ATTACK_MOTION_TYPE[i])));
                }
                if (!string.IsNullOrEmpty(wm.wModel1))
                {
                    pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, wm.wModel1));
                }
                if (!string.IsNullOrEmpty(wm.wModel2))
                {
                    pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, wm.wModel2));
                }
            }
            // Robots add two clips built from the model name, one with the male flag passed to
            // GetClipName and one with the female flag.
            if (isRobot)
            {
                pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, SentaiUtility.GetClipName(modelName + "_2200", true)));
                pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, SentaiUtility.GetClipName(modelName + "_3000", false)));
            }
        }

        /// <summary>
        /// Attack clip variant per weapon-motion slot, used by AddUnitResourceAssetPath;
        /// SetSkillAnimation instead receives its attack type from its caller.
        /// </summary>
        private static readonly int[] ATTACK_MOTION_TYPE = { 0, 1, 2, 2, 2, 2, 2 };

        /// <summary>
        /// Coroutine that gathers every asset path for the stage, yields until
        /// ResourceManager.LoadAssets finishes, then builds backgrounds and initializes timer UI,
        /// deal-card state, deck HP and time scales. Everything after the yield relies on those
        /// assets being loaded.
        /// </summary>
        public IEnumerator OnPreLoadAssetSetting()
        {
            Debug.Log("BattleMangaer Init");
            List<string> pathList = new List<string>();
            List<string> bgs = BattleStageManager.GetAllBackground();

            // 各背景の取得
            for (int i = 0, size = bgs.Count; i < size; i++)
            {
                string bgName = bgs[i];
                // An empty background name falls back to haikei03_a, the same default
                // SetBaseBackground uses, so the asset preloaded here is the one later
                // instantiated.
                if (string.IsNullOrEmpty(bgName))
                {
                    bgName = "haikei03_a";
                }
                pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.background, bgName));
            }

            // バトルカードリソース取得
            List<UserCardDto> deckCards = BattleCardManager.GetInitCards();
            List<UserCardDto> enemyCards = BattleStageManager.GetAllEnemyCard();
            // Deck cards are passed with true and every enemy card of the stage with false, so
            // resources for both sides are in pathList before the single load.
            BattleCardManager.LoadCardResources(pathList, deckCards, true);
            BattleCardManager.LoadCardResources(pathList, enemyCards, false);

            // つながる場所リソースを先読み
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.background, "bg_cosmo"));

            // 決められたモーションを再生する際に使用するAnimationClipデータ
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_ml_0000"));
            // These shared clips are loaded whatever the party; CreateBattleUnitModel requests
            // several of the same names, such as ch00_run, ch00_mlfl_jump and ch00_ml_4001_sub5,
            // for the Run, Jump and Dead states of human units.
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_ml_3050"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_ml_8020_sub6"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_ml_4001_sub5"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_fl_0000"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_fl_3050"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_fl_8020_sub6"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_run"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_ml_2230"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_fl_2230"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_ml_2231"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_ml_2233"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_fl_2233"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_ml_1024_000"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_fl_1024_000"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch22_bk_5018"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_mlfl_encourage"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_mlfl_high_touch_1_2"));
            pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "ch00_mlfl_jump"));

            // チュートリアル用マスク
            if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1 || BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2
                || BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_3)
            {
                // The three tutorial stages map to TutorialProgress values 1, 2 and 6 in that
                // order; other stages never reach this block because of the check above.
                int i_tutorialStageId =
                    BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1 ? 1 :
                    BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2 ? 2 :
                    6;
                List<TutorialManager.Mask> tutorialMasks = TutorialManager.GetTutorialMasks((TutorialManager.TutorialProgress)i_tutorialStageId);
                // A null or empty mask list adds nothing; each mask's message field is used as the
                // asset name of its mask.
                if (tutorialMasks != null && 0 < tutorialMasks.Count)
                {
                    for (int i = 0, size = tutorialMasks.Count; i < size; i++)
                    {
                        TutorialManager.Mask tutorialMask = tutorialMasks[i];
                        pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorialmask, tutorialMask.message));
                    }
                }
            }

            // 伝承武器のデータを事前に読んでおく
            List<Legendia> legendias = LegendiaManager.GetLegendia();
            for (int i = 0, size = legendias.Count; i < size; i++)
            {
                Legendia legendia = legendias[i];
                // lgdEffectIds is a '|'-separated list of effect ids and every piece goes through
                // int.Parse, so an empty or non-numeric piece throws and ends the coroutine before
                // anything is loaded.
                int[] effectIds = Array.ConvertAll(legendia.uLegendia.mLegendia.lgdEffectIds.Split('|'), (s) => { return int.Parse(s); });
                int effectSize = effectIds.Length;
                for (int j = 0; j < effectSize; j++)
                {
                    int effectId = effectIds[j];
                    MLegendiaEffect mLE = MasterDataLegendiaEffect.GetLegendiaEffectData(effectId);
                    // Only effects whose effectId is 501 are used here; their effectArg2 is parsed
                    // as a weapon-motion id, and that motion's clips are requested with the male
                    // flag only, plus its two weapon models.
                    if (mLE.effectId == 501)
                    {
                        MWeaponMotion mWM = MasterDataWeaponMotion.GetWeaponMotionData(int.Parse(mLE.effectArg2));
                        if (mWM != null)
                        {
                            // 待機はひとまず最初だけ
                            if (!string.IsNullOrEmpty(mWM.waitMotion))
                            {
                                pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, SentaiUtility.GetClipName(mWM.waitMotion, true)));
                            }
                            if (!string.IsNullOrEmpty(mWM.moveMotion))
                            {
                                pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, SentaiUtility.GetClipName(mWM.moveMotion, true)));
                            }
                            if (!string.IsNullOrEmpty(mWM.attackMotion))
                            {
                                pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, SentaiUtility.GetClipName(mWM.attackMotion, true)));
                            }
                            if (!string.IsNullOrEmpty(mWM.wModel1))
                            {
                                pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, mWM.wModel1));
                            }
                            if (!string.IsNullOrEmpty(mWM.wModel2))
                            {
                                pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, mWM.wModel2));
                            }
                        }
                    }
                }
            }

            // SE
            AtomSoundManager.LoadSe(SeCueSheet.Battle, true);

            // デッキバトルの場合
            if (BattleStageManager.IsDeckBattle())
            {
                // 背景画像リソース取得
                List<int> sentais = DeckManager.GetSentaiList();
                // Sentai id 0 is added on top of every sentai of the deck, so its textures are
                // always present in deck battles; InitBattlePlayer also starts deck battles with
                // sentai 0 on the field.
                pathList.Add(SentaiLogoManager.HpCoverTextureAssetPath(0));
                pathList.Add(SentaiLogoManager.GadgetFlashTextureRedAssetPath(0));
                pathList.Add(SentaiLogoManager.GadgetFlashTextureYellowAssetPath(0));
                for (int i = 0, size = sentais.Count; i < size; i++)
                {
                    int sentaiId = sentais[i];
                    pathList.Add(SentaiLogoManager.HpCoverTextureAssetPath(sentaiId));
                    pathList.Add(SentaiLogoManager.GadgetFlashTextureRedAssetPath(sentaiId));
                    pathList.Add(SentaiLogoManager.GadgetFlashTextureYellowAssetPath(sentaiId));
                    pathList.Add(SentaiLogoManager.LogoTextureAssetPath(sentaiId));
                }
            }

            if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1 || BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2
                || BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_3)
            {
                // チュートリアル用画像
                int tutorialStageId =
                    BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1 ?
                        1 :
                        BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2 ?
                            2 :
                            6;
                // Tutorial textures use the same 1/2/6 mapping as the masks; a null index list
                // adds nothing.
                List<int> indexs = TutorialManager.GetTextureIndexs((TutorialManager.TutorialProgress)tutorialStageId);
                if (indexs != null)
                {
                    for (int i = 0, size = indexs.Count; i < size; i++)
                    {
                        pathList.Add(TutorialManager.GetTextureAssetPath(indexs[i]));
                    }
                }
            }

            List<EnemyDto> enemyArray = BattleStageManager.GetAllEnemy();
            for (int i = 0, size = enemyArray.Count; i < size; i++)
            {
                EnemyDto enemy = enemyArray[i];
                BonusDto bonus = enemy.dropBonusDto;
                string path = string.Empty;
                // Only ITEM and GEM drops get an icon preloaded: ITEM icons are keyed by the bonus
                // id, GEM always uses id 0, and any other bonus type adds nothing.
                if (bonus.type == "ITEM")
                {
                    path = IconManager.smallIconTextureAssetPath(bonus.type, (int)bonus.id);
                    pathList.Add(path);
                }else if(bonus.type == "GEM")
                {
                    path = IconManager.smallIconTextureAssetPath(bonus.type, 0);
                    pathList.Add(path);
                }
            }

            // リソースのダウンロードとキャッシュが完了するまで待つ
            yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray()));

            // 背景を生成
            SetBaseBackground(BattleStageManager.GetBackground());

            //変身演出用背景
            backgrounds[(int)BackgroundType.Special] = CreateBackground("bg_cosmo");

            // Timer and kill counter are shown only on time-limited stages; the timer starts at
            // the limit minus playTime, which is still 0 at this point unless set earlier.
            if (BattleStageManager.IsTimeLimit())
            {
                TimeObject.SetActive(true);
                UIControl.battleTimerUi.Init();
                UIControl.battleTimerUi.UpdateTime(BattleStageManager.GetTimeLimit() - playTime);
                KillerNumObject.SetActive(true);
            }
            else
            {
                TimeObject.SetActive(false);
                KillerNumObject.SetActive(false);
            }

            UIControl.deviceConditionUi.Init();
            UIControl.killEnemyUi.Init();
            // Re-applies the deal-card flags so the hand and timer UI start in the state those
            // flags describe.
            EnableDealCardCount(isEnableDealCardCount);

            GadgetUi.Instance.Init();
            // Deck HP and temp HP both start full at DeckMaxHp, which already includes DECK_HP_UP
            // effects, and the gadget is updated with the same pair.
            Instance.deckHp = Instance.deckTempHp = DeckMaxHp;
            GadgetUi.UpdateDeckHp(deckHp, DeckMaxHp);
            GadgetUi.UpdateComboPoint(BattleComboManager.comboPoint,BattleComboManager.GetComboMaxPoint());

            // All three static battle time scales are reset to 1 so values held in these static
            // fields from earlier use do not slow or pause this battle.
            BattleTimeControl.battleTimeScale = 1.0f;
            BattleTimeControl.pauseTimeScale = 1.0f;
            BattleTimeControl.dealCardTimeScale = 1.0f;
        }

        /// <summary>
        /// Builds the player side and resets the sentai change button and legendia icons.
        /// BattleStartInit ends with UpdateDefaultCamera, which reads the player count, so calling
        /// it before this leaves players out of that count.
        /// </summary>
        public static void StageStartInit()
        {
            Instance.InitBattlePlayer();
            UIControl.SetEnableSentaiChangeButton(false);
            UIControl.legendiaIconListUi.Init();
        }
        public static void BattleStartInit()
        {
            Instance.InitBattleEnemy();
        }
        /// <summary>
        /// Deck battles start with sentai 0 and no units on the field; other battles use sentai 34
        /// and place the loaded party. Afterwards positions are recomputed, every unit is reset to
        /// its base position, and the gadget shows the field sentai.
        /// </summary>
        private void InitBattlePlayer()
        {
            // プレイヤー
            if(BattleStageManager.IsDeckBattle())
            {
                fieldMasterSentai = MasterDataSentai.GetSentaiData(0);
            }else
            {
                fieldMasterSentai = MasterDataSentai.GetSentaiData(34);
                List<UserCardDto> party = PartyManager.GetParty();
                int partyNum = party.Count;
                // Survival parties always read exactly four entries regardless of party.Count;
                // null entries are skipped in both cases.
                if(PartyManager.GetPartyType() == PartyManager.PartyType.SUVIVAL)
                {
                    //サバイバルは常に４人
                    partyNum = 4;
                }
                for (int i = 0; i < partyNum; i++)
                {
                    if (party[i] != null)
                    {
                        AddUnit(BattleUnit.UnitType.Player, party[i]);
                    }
                }
            }
            SceneChangeManager.PlayBgm(BgmID.Battle);

            UpdateBasePosition(BattleUnit.UnitType.Player);
            // AddUnit already ran UpdateBasePosition after each insertion; running it again and
            // then calling ResetBasePosition on every unit applies the final full formation to all
            // of them.
            for (int i = playerUnits.Count, j = 0; j < i; j++){playerUnits[j].ResetBasePosition();}

            GadgetUi.UpdateGadget(Instance.fieldMasterSentai.sid);
        }

        /// <summary>
        /// Rebuilds enemySlot with one empty slot per starting enemy of the current battle, so
        /// AddUnit fills them in order and a slot freed by RemoveUnit can take a later entrant.
        /// </summary>
        private void InitBattleEnemy()
        {
            // 敵
            List<EnemyDto> enemies = BattleStageManager.GetInitEnemyFromCurrentBattle();
            enemySlot = new List<BattleUnit>(new BattleUnit[enemies.Count]);
            for (int i = 0, size = enemies.Count; i < size; i++)
            {
                AddUnit(enemies[i]);
            }

            List<BattleUnit> enemyUnits = GetBattleUnits(BattleUnit.UnitType.Enemy);
            // The background goes to its robot placement if any enemy is a robot, otherwise to the
            // placement for the current battle index; robot enemy positions are taken from that
            // background's robotRoot.
            bool isRobot = enemyUnits.Exists((x) => x.isRobot);
            // 背景を指定
            if (isRobot)
            {
                Instance.backgrounds[(int)Instance.backgroundType].SetVsRobotPosition();
            }
            else
            {
                Instance.backgrounds[(int)Instance.backgroundType].SetBattlePosition(BattleStageManager.currentBattleIndex);
            }

            UpdateBasePosition(BattleUnit.UnitType.Enemy);
            for (int i = 0, size = enemyUnits.Count; i < size; i++) { enemyUnits[i].ResetBasePosition(); }

            UpdateDefaultCamera();
        }

        /// <summary>
        /// Only the first boss found among the enemies counts: it enables the boss cut-in and its
        /// robot flag is passed on, later bosses are ignored. The formation size passed is the
        /// larger side, so 3 players against 1 enemy gives 3.
        /// </summary>
        public static void UpdateDefaultCamera()
        {
            List<BattleUnit> playerUnits = GetBattleUnits(BattleUnit.UnitType.Player);
            List<BattleUnit> enemyUnits = GetBattleUnits(BattleUnit.UnitType.Enemy);
            // ボス敵カットインを表示するかどうかを判定
            bool isBossCutIn = false;
            bool isRobot = false;
            for (int i = 0, size = enemyUnits.Count; i < size; i++)
            {
                BattleUnit enemyUnit = enemyUnits[i];
                if (enemyUnit.IsBoss())
                {
                    isBossCutIn = true;
                    isRobot = enemyUnit.isRobot;
                    break;
                }
            }
            int maxNum = Mathf.Max(playerUnits.Count, enemyUnits.Count);// VSで敵が味方より少なかったら演出が合わないので一応
            // カメラの位置を初期化
            BattleStageManager.SetDefaultCamera(BattleStageManager.IsDeckBattle(), isBossCutIn, isRobot, maxNum);
        }

        /// <summary>
        /// Subscriptions here and removals in OnDisable must stay paired: subscribing a delegate
        /// twice adds it twice, so any handler added to one list has to be removed in the other.
        /// </summary>
        void OnEnable()
        {
            onChangeDeckHpEvent += GadgetUi.UpdateDeckHpBar;
            onChangeDeckHpEvent += GadgetUi.UpdateDeckHp;
            onChangePlayerUnitEvent += HandsUi.UpdateCardNavigation;
            onChangePlayerUnitEvent += HandsUi.UpdateCardCost;
        }

        void OnDisable()
        {
            onChangeDeckHpEvent -= GadgetUi.UpdateDeckHpBar;
            onChangeDeckHpEvent -= GadgetUi.UpdateDeckHp;
            onChangePlayerUnitEvent -= HandsUi.UpdateCardNavigation;
            onChangePlayerUnitEvent -= HandsUi.UpdateCardCost;
        }

        // イベント

        private static void UpdateCardEventCount()
        {
            // Recounts from scratch on every call, so the cache stays correct after inserts,
            // removals and replacements at any position in the queue.
            Instance.cardEventCount = 0;
            for (int i = 0, size = Instance.battleEvents.Count; i < size; i++)
            {
                BattleEvent battleEvent = Instance.battleEvents[i];
                if (battleEvent.IsStackCountEvent())
                {
                    Instance.cardEventCount++;
                }
            }
        }

        /// <summary>
        /// Reads only the cached count, which is current because AddBattleEvent, ChangeBattleEvent
        /// and Update all call UpdateCardEventCount after changing the main queue.
        /// </summary>
        public static bool IsCardEventStack()
        {
            return Instance.cardEventCount > 0;
        }
        public static bool IsSentaiChangeEventStack()
        {
            return (FindStackBattleEvent<BattleSentaiChangeEvent>(0) != null);
        }

        /// <summary>
        /// Each frame finishes and starts queued events, then runs the deal-card timer and advances
        /// the stage clock; those last two run only in deck battles while UIControl reports no UI
        /// in progress.
        /// </summary>
        void Update()
        {
            // battleTime advances before the sequence check, so it keeps counting outside the
            // BATTLE sequence while everything below stops.
            battleTime += BattleTimeControl.WorldDeltaTime;

            if (SequenceManager.GetCurrentSequenceType() != SequenceManager.SequenceType.BATTLE)
            {
                return;
            }

            // バトルイベント終了
            if (0 < battleEvents.Count && battleEvents[0].IsLoopEnd())
            {
                // The head is the only running event; when its loop ends it is removed and the new
                // head's EventLoop is started here, so at most one main event finishes per frame.
                battleEvents.RemoveAt(0);
                if (0 < battleEvents.Count)
                {
                    Instance.StartCoroutine(battleEvents[0].EventLoop());
                    lastActionUnit = battleEvents[0].mainUnit;
                }
                UpdateCardEventCount();
            }

            // 非同期バトルイベント終了
            if (0 < asyncBattleEvents.Count && asyncBattleEvents[0].IsLoopEnd())
            {
                // The async queue advances the same way but independently, so an async event never
                // waits for the main queue.
                asyncBattleEvents.RemoveAt(0);
                if (0 < asyncBattleEvents.Count)
                {
                    Instance.StartCoroutine(asyncBattleEvents[0].EventLoop());
                }
            }

            // UIが操作がない場合はカード選択待ち時間をが進む
            if (!UIControl.IsUIProceed() && BattleStageManager.IsDeckBattle())
            {
                // Worked timer: in the wait phase dealCardTime rises by world delta while no main
                // event is queued; at 2.0 (CARD_DEAL_WAIT) it jumps to 10.0 (CARD_DEAL_TIME), game
                // time scale drops to 0 and dealing opens. The dealing phase counts 10.0 down to
                // 0, then restores game time scale 1 and closes dealing. World delta drives both
                // phases.
                if (isEnableDealCardCount && enableDealCardCountSystem)
                {
                    if (isDealCardWait)
                    {
                        // The wait phase only advances while the main event queue is empty, so a
                        // queued event holds the timer where it is.
                        if (!IsActiveBattleEvent())
                        {
                            dealCardTime += BattleTimeControl.WorldDeltaTime;
                            if (dealCardTime >= CARD_DEAL_WAIT)
                            {
                                dealCardTime = CARD_DEAL_TIME;
                                isDealCardWait = false;
                                BattleTimeControl.gameTimeScale = 0f;
                                HandsUi.EnableDealCard(true, "dealCardWait");
                                uiControl.dealCardTimerUi.SetDealCardWait(isDealCardWait);
                            }
                        }
                    }
                    else
                    {
                        dealCardTime -= BattleTimeControl.WorldDeltaTime;
                        if (dealCardTime <= 0)
                        {
                            dealCardTime = 0;
                            isDealCardWait = true;
                            BattleTimeControl.gameTimeScale = 1.0f;
                            HandsUi.EnableDealCard(false, "dealCardWait");
                            uiControl.dealCardTimerUi.SetDealCardWait(isDealCardWait);
                        }
                    }
                    // The timer display receives the current value and the length of the current
                    // phase, 2.0 while waiting or 10.0 while dealing.
                    uiControl.dealCardTimerUi.UpdateTime(dealCardTime, isDealCardWait ? CARD_DEAL_WAIT : CARD_DEAL_TIME);
                }

                BattleActionEvent actionEvent = GetCurrentBattleEvent<BattleActionEvent>();
                // スーパー技発動中はタイム停止
                if (GetCurrentBattleEvent<BattleSentaiComboEvent>() == null && (actionEvent == null || !actionEvent.IsSuperSkill()))/*変身や合体技にかかわるのでバトルタイムで計測*/
                {
                    // The stage clock stops while a sentai combo event is at the head of the queue
                    // or the head action event is a super skill; otherwise it advances by game
                    // delta and the timer UI shows the remaining time.
                    playTime += BattleTimeControl.GameDeltaTime;
                    UIControl.battleTimerUi.UpdateTime(BattleStageManager.GetTimeLimit() - playTime);

                    // コンティニュー時のみ
                    if(BattleStageManager.IsTimeLimit() && BattleStageManager.GetTimeLimit() < playTime)
                    {
                        // Once the limit is passed the clock is clamped to it and the game-over
                        // sequence starts; the flag passed depends on whether the stage has a
                        // TIME_UP end condition.
                        playTime = BattleStageManager.GetTimeLimit();
                        bool isTimeUp = (BattleStageManager.GetStageEndCondition(BattleRequest.Flag.TIME_UP) != null);
                        SequenceManager.ToGameOverSequence(isTimeUp ? BattleRequest.Flag.TIME_OVER : BattleRequest.Flag.TIME_UP);
                    }
                }
            }
        }
        /// <summary>
        /// With both switches on, dealing is open exactly when the timer is not in its wait phase;
        /// with either off, dealing stays open and the timer UI is closed. Calling with false
        /// mid-wait opens dealing and hides the timer, leaving isDealCardWait and dealCardTime as
        /// they were.
        /// </summary>
        public static void EnableDealCardCount(bool isEnable)
        {
            Instance.isEnableDealCardCount = isEnable;
            if (Instance.isEnableDealCardCount && Instance.enableDealCardCountSystem)
            {
                HandsUi.EnableDealCard(!Instance.isDealCardWait, "dealCardWait");
                Instance.uiControl.dealCardTimerUi.SetDealCardWait(Instance.isDealCardWait);
            }
            else
            {
                HandsUi.EnableDealCard(true, "dealCardWait");
                Instance.uiControl.dealCardTimerUi.Close();
            }
        }

        // ユニット関係
        public static BattleUnit AddUnit(BattleUnit.UnitType unitType, UserCardDto card = null, bool isSupport = false)
        {
            // With a null card, CreateUnitFromMasterCard picks a random card from the current deck
            // for players or from the current battle's enemies otherwise.
            BattleUnit unit = Instance.CreateUnitFromMasterCard(unitType, card);
            return AddUnit(unit, isSupport);
        }

        public static BattleUnit AddUnit(EnemyDto enemyDto, bool isSupport = false)
        {
            // Enemy entry path: the unit is built from the enemy's card and also keeps its
            // EnemyDto.
            BattleUnit unit = Instance.CreateUnitFromEnemyDto(enemyDto);
            return AddUnit(unit, isSupport);
        }

        private static BattleUnit AddUnit(BattleUnit unit, bool isSupport = false)
        {
            // Places a built unit into its list and recomputes the formation. Enemies take the
            // first free enemySlot and the same index in the list; when no slot is free the unit
            // is removed and null is returned, so callers must handle null. Players with a card
            // are ordered by character position, anything else is appended.
            UserCardDto card = unit.card;
            UIControl.SetUnitGauge(unit);
            List<BattleUnit> units = isSupport ? GetSupportUnits() : GetBattleUnits(unit.type);
            if (unit.type == BattleUnit.UnitType.Enemy)
            {
                // IndexOf(null) finds the first empty slot, so a freed middle slot is reused
                // before later ones.
                int slotIndex = Instance.enemySlot.IndexOf(null);
                if (slotIndex < 0)
                {
                    Debug.LogError("敵を追加する空きがありません。");
                    RemoveUnit(unit);
                    return null;
                }
                units.Insert(slotIndex, unit);
                Instance.enemySlot[slotIndex] = unit;
            }
            else if (unit.type == BattleUnit.UnitType.Player && card != null && units.Count > 0)
            {
                // ポジション順に挿入
                int position = card.mCharacter.position;
                // The unit goes after every unit with a lower or equal position, keeping equal
                // positions in arrival order: positions [1, 3, 5] plus a new 3 gives index 2, so
                // [1, 3, new 3, 5].
                int insertIndex = 0;
                for (int i = 0, size = units.Count; i < size; i++)
                {
                    if (position < units[i].card.mCharacter.position)
                    {
                        break;
                    }
                    insertIndex++;
                }
                units.Insert(insertIndex, unit);
            }
            else
            {
                units.Add(unit);
            }
            // Formation, combo button and the player-change event are refreshed on every add; for
            // a support unit the formation of its type is recomputed even though the unit itself
            // went to supportUnits.
            UpdateBasePosition(unit.type);
            if (unit.type == BattleUnit.UnitType.Player)
            {
                UIControl.UpdateEnableComboButton();
            }
            if (unit.type == BattleUnit.UnitType.Player)
            {
                // プレイヤーユニットを変更
                OnChangePlayerUnit();
            }
            return unit;
        }

        /// <summary>
        /// Moves a unit from supportUnits into the battle list of its type with the same position
        /// ordering as AddUnit; a unit not in supportUnits is ignored. Base positions and the
        /// player-change event are left to the caller.
        /// </summary>
        public static void EntrySupportUnit(BattleUnit unit)
        {
            if (!Instance.supportUnits.Contains(unit))
            {
                return;
            }
            List<BattleUnit> units = GetBattleUnits(unit.type);
            int position = unit.card.mCharacter.position;
            int insertIndex = 0;
            for (int i = 0, size = units.Count; i < size; i++)
            {
                if (position < units[i].card.mCharacter.position)
                {
                    break;
                }
                insertIndex++;
            }
            units.Insert(insertIndex, unit);
            Instance.supportUnits.Remove(unit);
        }

        /// <summary>
        /// A weapon name already attached to the model is skipped, so callers may request the same
        /// weapon repeatedly and only one instance is made. A missing prefab logs an error and
        /// leaves the unit without that weapon.
        /// </summary>
        public static void CreateUnitWeapon(string weaponModel, UnitModelAccessor modelAccessor)
        {
            if (modelAccessor.ContaintsWeapon(weaponModel))
            {
                return;
            }

            string assetPath = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, weaponModel);
            GameObject weaponPrefab = ResourceManager.GetAsset<GameObject>(assetPath);
            if (weaponPrefab == null)
            {
                Debug.LogError("武器 : " + weaponModel + " が見つかりませんでした。");
            }
            else
            {
                GameObject weapon = GameObject.Instantiate(weaponPrefab);
                WeaponModelAccessor weaponAccessor = weapon.GetComponent<WeaponModelAccessor>();
                modelAccessor.AddWeapon(weaponModel, weaponAccessor);
            }
        }
        /// <summary>
        /// Instantiates the unit model from the loaded bundle, attaches the weapons of every weapon
        /// motion, and builds an AnimatorOverrideController over baseController whose clips are
        /// swapped by matching each original clip name to an AnimatorHash name. Weapons shown per
        /// state are then registered before the controller is applied.
        /// </summary>
        public static UnitModelAccessor CreateBattleUnitModel(MCard masterCard, MCharacter mCharacter, RuntimeAnimatorController baseController, bool isPlayer)
        {
            bool isMale = mCharacter.sex != (int)Character.SexType.FEMALE;
            bool isRobot = mCharacter.sex == (int)Character.SexType.ROBOT;

            string modelName = mCharacter.model;

            string assetPath = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.unit, modelName);
            GameObject modelPrefab = ResourceManager.GetAsset<GameObject>(assetPath);
            GameObject unitInsta = GameObject.Instantiate(modelPrefab);
            UnitModelAccessor unitAccessor = unitInsta.GetComponent<UnitModelAccessor>();
            AnimatorOverrideController animatorOverride = new AnimatorOverrideController();
            animatorOverride.runtimeAnimatorController = baseController;

            // firstWeaponMotion is set only when slot 0 has data; if slot 0 is empty it stays null
            // even when later slots exist, and Idle falls back to a default clip.
            MWeaponMotion firstWeaponMotion = null;
            int[] wmIds = new int[]{ masterCard.bswmId1, masterCard.bswmId2, masterCard.bswmId3, masterCard.bswmId4, masterCard.sswmId1, masterCard.sswmId2 };
            for (int i = 0; i < wmIds.Length; i++)
            {
                int wmId = wmIds[i];
                MWeaponMotion wm = MasterDataWeaponMotion.GetWeaponMotionData(wmId);
                if (wm == null)
                {
                    continue;
                }
                if (i == 0)
                {
                    firstWeaponMotion = wm;
                }

                // j = 0 and 1 read wModel1 and wModel2; since CreateUnitWeapon skips repeats, two
                // motions sharing a weapon create it once.
                for (int j = 0; j < 2; j++)
                {
                    string weaponModel = j == 0 ? wm.wModel1 : wm.wModel2;
                    if (!string.IsNullOrEmpty(weaponModel))
                    {
                        CreateUnitWeapon(weaponModel, unitAccessor);
                    }
                }
            }

            AnimationClipPair[] clips = animatorOverride.clips;
            for (int i = 0, size = clips.Length; i < size; i++)
            {
                AnimationClipPair clipPair = clips[i];
                // Only base clips whose names equal an AnimatorHash member are considered; every
                // other clip keeps the base controller's clip.
                if (Enum.IsDefined(typeof(AnimatorHash), clipPair.originalClip.name))
                {
                    AnimatorHash hash = (AnimatorHash)Enum.Parse(typeof(AnimatorHash), clipPair.originalClip.name);
                    string modelClipName = string.Empty;

                    // Robots override Idle only, with the first wait motion or else the model name
                    // plus _0000; every other state keeps the base clip.
                    if (isRobot)
                    {
                        if (hash == AnimatorHash.Idle)
                        {
                            if (firstWeaponMotion != null && !string.IsNullOrEmpty(firstWeaponMotion.waitMotion))
                            {
                                modelClipName = firstWeaponMotion.waitMotion;
                            }
                            else
                            {
                                modelClipName = mCharacter.model + "_0000";
                            }
                        }
                    }
                    else 
                    {
                        // Human states mostly get shared ch00 clips; each chosen name, including
                        // those with the !mf part, goes through GetClipName with isMale below
                        // before lookup.
                        switch(hash)
                        {
                            case AnimatorHash.Idle:
                                if (firstWeaponMotion != null && !string.IsNullOrEmpty(firstWeaponMotion.waitMotion))
                                {
                                    modelClipName = firstWeaponMotion.waitMotion;
                                }
                                else
                                {
                                    modelClipName = "ch00_!mf_0000";
                                }
                                break;
                            case AnimatorHash.Stand:
                                modelClipName = "ch00_!mf_0000";
                                break;
                            case AnimatorHash.Run:
                                modelClipName = "ch00_run";
                                break;
                            case AnimatorHash.Jump:
                                modelClipName = "ch00_mlfl_jump";
                                break;
                            case AnimatorHash.Damage:
                                modelClipName = "ch00_!mf_2232";
                                break;
                            case AnimatorHash.Down:
                                modelClipName = "ch00_!mf_8020_sub6";
                                break;
                            case AnimatorHash.Dead:
                                modelClipName = "ch00_ml_4001_sub5";
                                break;
                            // Nanori, SentaiComboStart and SentaiComboSingle are set only for
                            // player units; enemies leave them empty and keep the base clip. The
                            // Replace turns a ch20_wo_ model prefix into ch20_wof_ before the
                            // suffix is looked up.
                            case AnimatorHash.Nanori:
                                if (isPlayer)
                                {
                                    modelClipName = mCharacter.model + "_1000";
                                    modelClipName = modelClipName.Replace("ch20_wo_", "ch20_wof_");
                                }
                                break;
                            case AnimatorHash.SentaiComboStart:
                                if (isPlayer)
                                {
                                    modelClipName = "ch00_!mf_3050";
                                }
                                break;
                            case AnimatorHash.SentaiComboSingle:
                                if (isPlayer)
                                {
                                    modelClipName = mCharacter.model + "_5008";
                                    modelClipName = modelClipName.Replace("ch20_wo_", "ch20_wof_");
                                }
                                break;
                        }
                    }

                    // An empty name means the state keeps its base clip; a non-empty one is turned
                    // into a bundle path and the loaded clip is set as the override.
                    if (!string.IsNullOrEmpty(modelClipName))
                    {
                        modelClipName = SentaiUtility.GetClipName(modelClipName, isMale);
                        string clipPath = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, modelClipName);
                        clipPair.overrideClip = ResourceManager.GetAsset<AnimationClip>(clipPath);
                    }
                }
            }
            // Assigning the edited array back is what hands the new clip pairs to the controller.
            animatorOverride.clips = clips;

            // Idle shows the first motion's weapons only when its notHavingWFlag is 0 and it has a
            // wait clip; wModel1 goes to slot 0 and wModel2 to slot 1.
            if (firstWeaponMotion != null && firstWeaponMotion.notHavingWFlag == 0 && !string.IsNullOrEmpty(firstWeaponMotion.waitMotion))
            {
                int hash = AnimatorUtility.GetHash(AnimatorHash.Idle);
                string weaponModel = firstWeaponMotion.wModel1;
                if (!string.IsNullOrEmpty(weaponModel))
                {
                    unitAccessor.SetAnimationWeaponDisplay(hash, weaponModel, 0);
                }
                weaponModel = firstWeaponMotion.wModel2;
                if (!string.IsNullOrEmpty(weaponModel))
                {
                    unitAccessor.SetAnimationWeaponDisplay(hash, weaponModel, 1);
                }
            }

            // Nanori and SentaiComboSingle weapons come from the character rather than the card
            // and are created here if the card's motions did not already add them.
            if(mCharacter.havingWFlag != 0)
            {
                int hash = AnimatorUtility.GetHash(AnimatorHash.Nanori);
                string weaponModel = mCharacter.havingWModel1;
                if (!string.IsNullOrEmpty(weaponModel))
                {
                    CreateUnitWeapon(weaponModel, unitAccessor);
                    unitAccessor.SetAnimationWeaponDisplay(hash, weaponModel, 0);
                }
                weaponModel = mCharacter.havingWModel2;
                if (!string.IsNullOrEmpty(weaponModel))
                {
                    CreateUnitWeapon(weaponModel, unitAccessor);
                    unitAccessor.SetAnimationWeaponDisplay(hash, weaponModel, 1);
                }
            }
            if (mCharacter.sHavingWFlag != 0)
            {
                int hash = AnimatorUtility.GetHash(AnimatorHash.SentaiComboSingle);
                string weaponModel = mCharacter.sHavingWModel1;
                if (!string.IsNullOrEmpty(weaponModel))
                {
                    CreateUnitWeapon(weaponModel, unitAccessor);
                    unitAccessor.SetAnimationWeaponDisplay(hash, weaponModel, 0);
                }
                weaponModel = mCharacter.sHavingWModel2;
                if (!string.IsNullOrEmpty(weaponModel))
                {
                    CreateUnitWeapon(weaponModel, unitAccessor);
                    unitAccessor.SetAnimationWeaponDisplay(hash, weaponModel, 1);
                }
            }

            // The controller is applied only after every clip pair and weapon display has been set
            // up.
            unitAccessor.SetController(animatorOverride);

            return unitAccessor;
        }
        /// <summary>
        /// Swaps the SkillApproach and SkillAction clips for one weapon motion and rebuilds their
        /// weapon display: both states first lose their previous weapons, then show wModel1 in slot
        /// 0 and wModel2 in slot 1. With no moveMotion the previous approach clip stays but its
        /// weapons are still reset.
        /// </summary>
        public static void SetSkillAnimation(MCard card, MCharacter mCharacter, UnitModelAccessor unit, MWeaponMotion weaponMotion, int attackMotionType)
        {
            bool isMale = mCharacter.sex != (int)Character.SexType.FEMALE;
            bool isRobot = mCharacter.sex == (int)Character.SexType.ROBOT;
            AnimationClip clip;
            if (!string.IsNullOrEmpty(weaponMotion.moveMotion))
            {
                clip = AssetBundleUtility.GetAsset<AnimationClip>(AssetBundleType.animationclip, SentaiUtility.GetClipName(weaponMotion.moveMotion, isMale));
                unit.SetAnimation(AnimatorHash.SkillApproach.ToString(), clip);
            }
            clip = AssetBundleUtility.GetAsset<AnimationClip>(AssetBundleType.animationclip, SentaiUtility.GetClipName(weaponMotion.attackMotion, isMale, attackMotionType));
            unit.SetAnimation(AnimatorHash.SkillAction.ToString(), clip);

            int skillApproachHash = AnimatorUtility.GetHash(AnimatorHash.SkillApproach);
            int skillActionHash = AnimatorUtility.GetHash(AnimatorHash.SkillAction);
            unit.ResetAnimationWeaponDisplay(skillApproachHash);
            unit.ResetAnimationWeaponDisplay(skillActionHash);
            if (!string.IsNullOrEmpty(weaponMotion.wModel1))
            {
                unit.SetAnimationWeaponDisplay(skillApproachHash, weaponMotion.wModel1, 0);
                unit.SetAnimationWeaponDisplay(skillActionHash, weaponMotion.wModel1, 0);
            }
            if (!string.IsNullOrEmpty(weaponMotion.wModel2))
            {
                unit.SetAnimationWeaponDisplay(skillApproachHash, weaponMotion.wModel2, 1);
                unit.SetAnimationWeaponDisplay(skillActionHash, weaponMotion.wModel2, 1);
            }
        }
        /// <summary>
        /// Puts a weapon motion's wait clip into the given state and rebuilds that state's weapon
        /// display; with a non-zero notHavingWFlag the state is left showing no weapons.
        /// </summary>
        public static void SetWaitAnimation(MCard card, MCharacter mCharacter, UnitModelAccessor unit, MWeaponMotion weaponMotion, AnimatorHash type)
        {
            bool isMale = mCharacter.sex != (int)Character.SexType.FEMALE;
            bool isRobot = mCharacter.sex == (int)Character.SexType.ROBOT;
            AnimationClip clip = AssetBundleUtility.GetAsset<AnimationClip>(AssetBundleType.animationclip, SentaiUtility.GetClipName(weaponMotion.waitMotion, isMale));
            unit.SetAnimation(type.ToString(), clip);

            int hash = AnimatorUtility.GetHash(type);
            unit.ResetAnimationWeaponDisplay(hash);
            if (weaponMotion.notHavingWFlag == 0)
            {
                if (!string.IsNullOrEmpty(weaponMotion.wModel1))
                {
                    unit.SetAnimationWeaponDisplay(hash, weaponMotion.wModel1, 0);
                }
                if (!string.IsNullOrEmpty(weaponMotion.wModel2))
                {
                    unit.SetAnimationWeaponDisplay(hash, weaponMotion.wModel2, 1);
                }
            }
        }

        /// <summary>
        /// A null card is replaced by a random one from the current deck for players, or from the
        /// current battle's enemy cards otherwise; an empty source list makes the indexing throw.
        /// </summary>
        private BattleUnit CreateUnitFromMasterCard(BattleUnit.UnitType unitType, UserCardDto card = null)
        {
            if (card == null)
            {
                List<UserCardDto> cards;
                if (unitType == BattleUnit.UnitType.Player)
                {
                    cards = DeckManager.GetCurrentDeck();
                }
                else
                {
                    cards = BattleStageManager.GetEnemyFromCurrentBattle().ConvertAll((x) => x.enemyCardDto);
                }
                card = cards[UnityEngine.Random.Range(0, cards.Count)];
            }
            // Each unit gets its own BattleCard built around the card, which is what the unit and
            // later card events work with.
            BattleCard battleCard = new BattleCard(card);
            return CreateUnitFromBattleCard(unitType, battleCard);
        }
        private BattleUnit CreateUnitFromEnemyDto(EnemyDto enemyDto)
        {
            BattleUnit unit = CreateUnitFromMasterCard(BattleUnit.UnitType.Enemy, enemyDto.enemyCardDto);
            unit.SetEnemyDto(enemyDto);
            return unit;
        }

        /// <summary>
        /// Builds the model, adds the BattleUnit component and a capsule collider of height 2
        /// centred at y 1, so it covers y 0 to 2. Robots copy scale and target from the current
        /// background's robot root. The unit is parented under unitRoot and starts in Idle, but is
        /// not added to any list; callers do that.
        /// </summary>
        private BattleUnit CreateUnitFromBattleCard(BattleUnit.UnitType unitType, BattleCard battleCard)
        {
            bool isPlayer = unitType == BattleUnit.UnitType.Player;
            MCard mCard = battleCard.card.mCard;
            MCharacter mCharacter = battleCard.card.mCharacter;
            bool isMale = mCharacter.sex != (int)Character.SexType.FEMALE;
            bool isRobot = mCharacter.sex == (int)Character.SexType.ROBOT;


            UnitModelAccessor unitAccessor = CreateBattleUnitModel(mCard, mCharacter, battleControllerBase, isPlayer);
            BattleUnit unit = unitAccessor.gameObject.AddComponent<BattleUnit>();
            CapsuleCollider col = unitAccessor.gameObject.AddComponent<CapsuleCollider>();
            col.radius = 0.5f;
            col.height = 2;
            col.center = new Vector3(0, 1, 0);

            unit.Init(unitType, unitAccessor, battleCard, isMale, isRobot);
            if (isRobot)
            {
                unit.transform.localScale = backgrounds[(int)backgroundType].robotRoot.localScale;
                unit.targetTransform = backgrounds[(int)backgroundType].robotTarget;
            }
            unit.transform.parent = Instance.unitRoot;

            unitAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Idle), 0);
            return unit;
        }

        /// <summary>
        /// Any type other than Player maps to the enemy list.
        /// </summary>
        public static List<BattleUnit> GetBattleUnits(BattleUnit.UnitType unitType)
        {
            return unitType == BattleUnit.UnitType.Player ? Instance.playerUnits : Instance.enemyUnits;
        }
        public static bool IsMaxUnits(BattleUnit.UnitType unitType)
        {
            // Compares with UNIT_NUM; for enemies AddUnit is actually limited by the size of
            // enemySlot, which can be smaller.
            return GetBattleUnits(unitType).Count >= UNIT_NUM;
        }
        /// <summary>
        /// Shows or hides both sides; shown players restart their idle motion at time 0. Supports
        /// are all affected when activeSupportUnits is null, otherwise only those listed.
        /// </summary>
        public static void SetAllUnitsDisplay(bool isDisplay, List<BattleUnit> activeSupportUnits = null)
        {
            List<BattleUnit> playerUnits = GetBattleUnits(BattleUnit.UnitType.Player);
            List<BattleUnit> enemyUnits = GetBattleUnits(BattleUnit.UnitType.Enemy);
            List<BattleUnit> supportUnits = GetSupportUnits();

            int playerUnitNum = playerUnits.Count;
            int enemyUnitNum = enemyUnits.Count;
            int supportUnitNum = supportUnits.Count;

            for (int i = 0; i < playerUnitNum; i++)
            {
                playerUnits[i].modelAccessor.SetDisplay(isDisplay);
                if (isDisplay)
                {
                    playerUnits[i].ResetIdleMotion(0f);
                }
            }
            for (int i = 0; i < enemyUnitNum; i++)
            {
                enemyUnits[i].modelAccessor.SetDisplay(isDisplay);
            }
            for (int i = 0; i < supportUnitNum; i++)
            {
                BattleUnit unit = supportUnits[i];
                if (activeSupportUnits == null || activeSupportUnits.Contains(unit))
                {
                    unit.modelAccessor.SetDisplay(isDisplay);
                }
            }
        }
        public static List<BattleUnit> GetEnemyBattleUnits(BattleUnit.UnitType unitType)
        {
            // Returns the side opposing the given type: Enemy gives the player list, any other
            // type gives the enemy list.
            return unitType == BattleUnit.UnitType.Enemy ? Instance.playerUnits : Instance.enemyUnits;
        }
        public static List<BattleUnit> GetSupportUnits()
        {
            return Instance.supportUnits;
        }

        /// <summary>
        /// True when no unit of the side has hp above 0, which includes an empty side.
        /// </summary>
        public static bool GetExtinction(BattleUnit.UnitType unitType)
        {
            List<BattleUnit> battleUnits = GetBattleUnits(unitType);
            for (int i = 0, size = battleUnits.Count; i < size; i++)
            {
                BattleUnit unit = battleUnits[i];
                if (0 < unit.hp)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Lays units in a row centred on x = 0. Players are 1.2 apart and z drops from -2.5 by 0.4
        /// per step from the centre: 5 units give x -2.4, -1.2, 0, 1.2, 2.4 and z -3.3, -2.9, -2.5,
        /// -2.9, -3.3. Combo formation is 0.8 apart with z rising from -3.5. Enemies are 1.8 apart
        /// around z = 3 facing 180.
        /// </summary>
        public static void UpdateBasePosition(BattleUnit.UnitType unitType, bool isSentaiCombo = false)
        {
            // Enemies are read from enemySlot, so size counts empty slots while count only counts
            // filled ones: two enemies in slots 0 and 2 of three get count 0 and 1, so x = -1.8
            // and 0.
            List<BattleUnit> units = (unitType == BattleUnit.UnitType.Enemy ? Instance.enemySlot : GetBattleUnits(unitType));
            bool isPlayer = unitType == BattleUnit.UnitType.Player;

            int count = 0;
            for (int i = 0, size = units.Count; i < size; i++)
            {
                BattleUnit unit = units[i];
                if (unit == null)
                {
                    continue;
                }
                if (isPlayer)
                {
                    // プレイヤー
                    Vector3 pos;
                    if (isSentaiCombo)
                    {
                        pos = new Vector3(-0.4f * (size - 1) + 0.8f * count, 0, -3.5f + Mathf.Abs((size - 1) / 2f - count) * 0.4f);
                    }
                    else
                    {
                        pos = new Vector3(-0.6f * (size - 1) + 1.2f * count, 0, -2.5f + Mathf.Abs((size - 1) / 2f - count) * -0.4f);
                    }
                    unit.SetBasePosition(pos, 0);
                }
                else
                {

                    if (unit.isRobot)
                    {
                        // A robot enemy takes the current background's robotRoot pose; if that
                        // background has no robotRoot the robot's base position is left unchanged.
                        Transform robotRoot = Instance.backgrounds[(int)Instance.backgroundType].robotRoot;
                        if (robotRoot != null)
                        {
                            unit.SetBasePosition(robotRoot.position, robotRoot.localEulerAngles.y);
                        }
                    }
                    else
                    {
                        // 敵
                        Vector3 pos = new Vector3(-0.9f * (size - 1) + 1.8f * count, 0, 3 + Mathf.Abs((size - 1) / 2f - count) * 0.4f);
                        unit.SetBasePosition(pos, 180);
                    }
                }
                // count advances for robots too, though they do not use it, so a robot still
                // shifts the human enemies after it.
                count++;
            }
        }

        // 演出 ----------------------------------------

        public static bool IsActiveBattleEvent(bool isAsync = false)
        {
            // A queue counts as active while it holds any event, running or waiting.
            return isAsync ? Instance.asyncBattleEvents.Count > 0 : Instance.battleEvents.Count > 0;
        }
        public static BattleEvent GetCurrentBattleEvent()
        {
            if (!IsActiveBattleEvent())
            {
                return null;
            }
            // The head of the main queue is the running event.
            return Instance.battleEvents[0];
        }
        public static T GetCurrentBattleEvent<T>() where T : BattleEvent
        {
            if (!IsActiveBattleEvent())
            {
                return null;
            }
            // Also returns null when the head is an event of another type.
            return Instance.battleEvents[0] as T;
        }
        public static T FindStackBattleEvent<T>(int startIndex = 0) where T : BattleEvent
        {
            int index = 0;
            // index counts every event Find visits, so it equals the list position and events
            // before startIndex are skipped; startIndex 1 ignores the running head.
            return Instance.battleEvents.Find((x) => index++ >= startIndex && x is T) as T;
        }
        public static void AddBattleEvent(BattleEvent addEvent, bool isAsyncEvent = false)
        {
            // Adds to the main or async queue. An empty queue starts the event at once. A
            // higher-priority event may preempt a cancellable head; otherwise it goes right after
            // the first event accepting it as a connection, else before the first waiting event of
            // lower priority, else to the end.
            List<BattleEvent> events = isAsyncEvent ? Instance.asyncBattleEvents : Instance.battleEvents;
            bool isEventStart = !IsActiveBattleEvent(isAsyncEvent);
            if (events.Count > 0)
            {
                // 初回
                BattleEvent firstEvent = events[0];
                // The head leaves only if EventCancel returns true; otherwise it stays at index 1
                // behind the new event. Either way the new event is started now.
                if (firstEvent.EventPriority() < addEvent.EventPriority() && firstEvent.IsCancel())
                {
                    if (firstEvent.EventCancel())
                    {
                        events.RemoveAt(0);
                    }
                    isEventStart = true;
                    // 進行中のイベントを押し退けて、挿入
                    events.Insert(0, addEvent);
                }
                else
                {
                    // index always equals i, so the new event lands right after the first event
                    // whose EventConnection accepts it, which may be the running head.
                    int index = 0;
                    bool isConnected = false;
                    for (int i = 0, size = events.Count; i < size; i++)
                    {
                        BattleEvent battleEvent = events[i];
                        if (battleEvent.EventConnection(addEvent))
                        {
                            events.Insert(index + 1, addEvent);
                            isConnected = true;
                            break;
                        }
                        index++;
                    }

                    // Search starts at 1 so the running head is never displaced. Example: [A p3
                    // not cancellable, B p5, C p1] plus D p4 finds C at 2, giving [A, B, D, C];
                    // equal priorities keep arrival order. -1 means none is lower, so the event is
                    // appended.
                    if (!isConnected)
                    {
                        // 優先度順に挿入
                        int insertIndex = events.FindIndex(1, x => x.EventPriority() < addEvent.EventPriority());
                        if (insertIndex > 0)
                        {
                            events.Insert(insertIndex, addEvent);
                        }
                        else
                        {
                            events.Add(addEvent);
                        }
                    }
                }
            }
            else
            {
                events.Add(addEvent);
            }
            if (!isAsyncEvent)
            {
                // Only the main queue affects the card event count.
                UpdateCardEventCount();
            }
            if (isEventStart)
            {
                // Starting here also sets lastActionUnit, for async events as well.
                Instance.StartCoroutine(addEvent.EventLoop());
                Instance.lastActionUnit = addEvent.mainUnit;
            }
        }

        // 演出終了待ちをしているバトルとイベントとすげ替える
        public static void ChangeBattleEvent(BattleEvent oldEvent, BattleEvent newEvent)
        {
            // The new event takes the old one's position; if the old one was the head, the new one
            // is started immediately. An event not in the queue is ignored.
            int index = Instance.battleEvents.IndexOf(oldEvent);
            if (index > -1)
            {
                Instance.battleEvents.Insert(index, newEvent);
                Instance.battleEvents.Remove(oldEvent);
                UpdateCardEventCount();
                // 入れ替えたのが今行っているバトルであればスタートする
                if (index == 0)
                {
                    Instance.StartCoroutine(newEvent.EventLoop());
                    Instance.lastActionUnit = newEvent.mainUnit;
                }
            }
        }

        /// <summary>
        /// Picks an opponent by score. Player attackers first honour the stored target; victory
        /// mode picks randomly. Otherwise each opponent gets a random score, player attackers add
        /// 100 to the weakest, buffs add or subtract 100, and the highest total wins.
        /// </summary>
        public static BattleUnit GetBattleSkillTarget(BattleUnit mainUnit)
        {
            List<BattleUnit> enemyUnits = (mainUnit.type == BattleUnit.UnitType.Player ? Instance.enemyUnits : Instance.playerUnits);
            BattleUnit returnUnit = null;
            //まずは選択ターゲットを確認して（複数は指定できないので味方けんせつはこのルートには入らない）
            if (mainUnit.type == BattleUnit.UnitType.Player && TargetUnit != null)
            {
                return TargetUnit;
            }
            if(BattleComboManager.isVictoryMode)
            {
                // Victory mode ignores hp, so a dead opponent can be picked.
                return enemyUnits[UnityEngine.Random.Range(0, enemyUnits.Count)];
            }
            Dictionary<BattleUnit, int> valueDic = new Dictionary<BattleUnit, int>();
            int length = enemyUnits.Count;
            for (int i = 0; i < length; i++)
            {
                BattleUnit unit = enemyUnits[i];
                // Dead opponents get int.MinValue / 2, far below any living score, and low enough
                // that the 100-point adjustments below cannot overflow.
                valueDic[unit] = UnityEngine.Random.Range(0, 100);
                if (unit.hp <= 0)
                {
                    // 死体が選ばれるのは究極の理由以外ないので…
                    valueDic[unit] = int.MinValue / 2;
                }
            }

            // The weakest opponent scores hp * 100 plus random 0-99, lowest wins; dead ones use a
            // value near int.MaxValue, so they win only if all are dead. hp 10 gives 1000-1099 and
            // beats hp 30 at 3000-3099.
            if (mainUnit.type == BattleUnit.UnitType.Player)
            {
                // 体力に応じて選ぶ
                int minHp = int.MaxValue;
                for (int i = 0; i < length; i++)
                {
                    BattleUnit unit = enemyUnits[i];
                    int unitNum = unit.hp * 100;
                    if (unit.hp <= 0)
                    {
                        unitNum = 2147483547;
                    }
                    unitNum += UnityEngine.Random.Range(0, 100);
                    if (unitNum < minHp)
                    {
                        returnUnit = unit;
                        minHp = unitNum;
                    }
                }
                valueDic[returnUnit] += 100;
            }
            // DEF_DOWN and HEAL_INVALID each add 100 and SLEEP subtracts 100, so one unit can gain
            // up to 200.
            for (int i = 0; i < length; i++)
            {
                BattleUnit unit = enemyUnits[i];
                if (unit.GetBuff(Buff.BuffType.DEF_DOWN) != null)
                {
                    valueDic[unit] += 100;
                }
                if (unit.GetBuff(Buff.BuffType.SLEEP) != null)
                {
                    valueDic[unit] -= 100;
                }
                if (unit.GetBuff(Buff.BuffType.HEAL_INVALID) != null)
                {
                    valueDic[unit] += 100;
                }
            }
            // Highest score wins and ties keep the first key enumerated. Example: A base 50 with
            // DEF_DOWN scores 150, B base 80 as weakest scores 180, so B is returned.
            int max = int.MinValue;
            foreach (BattleUnit unit in valueDic.Keys)
            {
                int num = valueDic[unit];
                if (max < num)
                {
                    returnUnit = unit;
                    max = num;
                }
            }
            return returnUnit;
        }
        /// <summary>
        /// Searches the caller's own side for the living unit with the lowest hp ratio, compared as
        /// doubles: 90/300 = 0.3 beats 40/100 = 0.4. If none is alive a random own unit is
        /// returned, and an empty side returns null.
        /// </summary>
        public static BattleUnit GetSupportSkillTarget(BattleUnit mainUnit)
        {
            List<BattleUnit> enemyUnits = GetBattleUnits(mainUnit.type);
            BattleUnit returnUnit = null;
            for (int i = 0, size = enemyUnits.Count; i < size; i++)
            {
                BattleUnit unit = enemyUnits[i];
                if (0 < unit.hp)
                {
                    // HPが生存してたら
                    if (returnUnit == null || (unit.hp / (double)unit.GetMaxHp() < returnUnit.hp / (double)returnUnit.GetMaxHp()))
                    {
                        returnUnit = unit;
                    }
                }
            }
            if (returnUnit == null && 0 < enemyUnits.Count)
            {
                returnUnit = enemyUnits[UnityEngine.Random.Range(0, enemyUnits.Count)];
            }
            return returnUnit;
        }
        /// <summary>
        /// Returns the dead own unit with the largest time, ties broken by higher card cost; null
        /// when none is dead. Strict comparisons keep the earlier unit in the list on full ties.
        /// </summary>
        public static BattleUnit GetResurrectionTarget(BattleUnit mainUnit)
        {
            List<BattleUnit> enemyUnits = GetBattleUnits(mainUnit.type);
            BattleUnit returnUnit = null;
            for (int i = 0, size = enemyUnits.Count; i < size; i++)
            {
                BattleUnit unit = enemyUnits[i];
                if (unit.hp <= 0)
                {
                    if (returnUnit == null)
                    {
                        returnUnit = unit;
                    }
                    else if (returnUnit.time < unit.time)// 入手が新しい順か…
                    {
                        returnUnit = unit;
                    }
                    else if (returnUnit.time == unit.time && returnUnit.card.mCard.cost < unit.card.mCard.cost)
                    {
                        returnUnit = unit;
                    }
                }
            }
            return returnUnit;
        }

        // カードの操作
        public static BattleCard.ActionType GetUpActionType(BattleCard card)
        {
            return BattleCardActionType.GetUpActionType(card);
        }
        /// <summary>
        /// A forced sentai change blocks down actions; otherwise a hand of 5 or more cards, or
        /// trash mode, turns the down action into trash.
        /// </summary>
        public static BattleCard.ActionType GetDownActionType(BattleCard card)
        {
            if (CanOnlySentaiChange())
            {
                return BattleCard.ActionType.NONE;
            }
            if (HandsUi.HandsCardCount >= 5 || HandsUi.TrushMode)
            {
                return BattleCard.ActionType.TRUSH;
            }
            return BattleCard.ActionType.NONE;
        }
        /// <summary>
        /// True when a sentai change is forced, or when the card belongs to a sentai other than the
        /// field one, has sChangeFlag 1, and victory mode is off.
        /// </summary>
        public static bool JudgeSentaiChange(BattleCard card)
        {
            if (card == null) { return false; }
            if (CanOnlySentaiChange())
            {
                return true;
            }
            // コンボ終了防止
            if (!CheckFieldSentai(card) && card.card.mCard.sChangeFlag == 1 && !BattleComboManager.isVictoryMode)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Once a sentai change event is already queued this returns false, so the forced state
        /// ends as soon as one change is queued.
        /// </summary>
        public static bool CanOnlySentaiChange()
        {
            if (FindStackBattleEvent<BattleSentaiChangeEvent>() != null)
            {
                return false;
            }
            if(BattleComboManager.isChangeMode && Instance.isSentaiChange)
            {
                return true;
            }
            return false;
        }

        public static bool CheckFieldSentai(BattleCard card)
        {
            // False when there is no field sentai yet or no card.
            if (Instance.fieldMasterSentai == null || card == null) return false;
            return Instance.fieldMasterSentai.sid == card.card.mSentai.sid;
        }

        // バトル演出開始
        public static void BattleUnitApperance(BattleCard card)
        {
            AddBattleEvent(new BattleEntryEvent(card, true));
        }
        public static void UseAppearanceBattleSkill(BattleCard card, List<BattleCard> subCards = null)
        {
            AddBattleEvent(CreateAppearanceBattleSkill(card, subCards));
        }
        /// <summary>
        /// Each card reuses the field unit with the same character id, else a hidden support unit
        /// is created for it. subNum counts main plus subs (2 subs give 3) and becomes the chain
        /// id. Sub weapon motions come from each sub card's first bs slot. The event is only built
        /// here, not queued.
        /// </summary>
        public static BattleActionEvent CreateAppearanceBattleSkill(BattleCard card, List<BattleCard> subCards = null)
        {
            int subNum = 1;
            BattleUnit mainUnit = null;
            MCard mCard = card.card.mCard;
            for (int i = 0; i < Instance.playerUnits.Count; i++)
            {
                if (mCard.chid == Instance.playerUnits[i].card.mCharacter.chid)
                {
                    mainUnit = Instance.playerUnits[i];
                    break;
                }
            }
            if (mainUnit == null)
            {
                mainUnit = Instance.CreateUnitFromBattleCard(BattleUnit.UnitType.Player, card);
                mainUnit.modelAccessor.SetDisplay(false);
                Instance.supportUnits.Add(mainUnit);
            }

            List<BattleUnit> subUnits = new List<BattleUnit>();
            List<BattleUnit> activeUnits = new List<BattleUnit>();
            List<MWeaponMotion> weaponMotions = new List<MWeaponMotion>();
            activeUnits.Add(mainUnit);
            if (subCards != null)
            {
                for (int i = 0, size = subCards.Count; i < size; i++)
                {
                    BattleCard subCard = subCards[i];
                    BattleUnit subUnit = null;
                    for (int j = 0; j < Instance.playerUnits.Count; j++)
                    {
                        if (subCard.card.mCharacter.chid == Instance.playerUnits[j].card.mCharacter.chid)
                        {
                            subUnit = Instance.playerUnits[j];
                            break;
                        }
                    }
                    if (subUnit == null)
                    {
                        subUnit = Instance.CreateUnitFromBattleCard(BattleUnit.UnitType.Player, subCard);
                        subUnit.modelAccessor.SetDisplay(false);
                        Instance.supportUnits.Add(subUnit);
                    }
                    subUnits.Add(subUnit);
                    activeUnits.Add(subUnit);
                    weaponMotions.Add((MasterDataWeaponMotion.GetWeaponMotionData(subCard.card.mCard.bswmId1)));
                    subNum++;
                }
            }
            int skillId = mCard.bswmId1;
            Weapon.Attribute attribute = (Weapon.Attribute)mCard.bswAttribute1;
            int chainNum = BattleChainManager.GetChainSkillId(subNum);
            return mainUnit.CreateActionBattleEvent(BattleActionEvent.ActionEventSkillType.ChainAttack, chainNum, skillId, 0, attribute, false, null, subUnits, weaponMotions);
        }

        /// <summary>
        /// ssIndex 0 selects the first ss skill, motion and attribute, any other value the second;
        /// the main unit is found or created hidden like in CreateAppearanceBattleSkill before
        /// UseSkill runs.
        /// </summary>
        public static void UseSupportSkill(BattleCard card, int ssIndex)
        {
            BattleUnit mainUnit = null;
            MCard mCard = card.card.mCard;
            for (int i = 0; i < Instance.playerUnits.Count; i++)
            {
                if (mCard.chid == Instance.playerUnits[i].card.mCharacter.chid)
                {
                    mainUnit = Instance.playerUnits[i];
                    break;
                }
            }
            if (mainUnit == null)
            {
                mainUnit = Instance.CreateUnitFromBattleCard(BattleUnit.UnitType.Player, card);
                mainUnit.modelAccessor.SetDisplay(false);
                Instance.supportUnits.Add(mainUnit);
            }
            int skillId = ssIndex == 0 ? mCard.ssid1 : mCard.ssid2;
            int wmId = ssIndex == 0 ? mCard.sswmId1 : mCard.sswmId2;
            int attr = ssIndex == 0 ? mCard.bswAttribute1 : mCard.bswAttribute2;

            MSkill mSkill = MasterDataSkill.GetSKillData(skillId);
            MWeaponMotion weaponMotion = MasterDataWeaponMotion.GetWeaponMotionData(wmId);
            mainUnit.UseSkill(BattleActionEvent.ActionEventSkillType.SupportSkill, skillId, wmId, 2, (Weapon.Attribute)attr);
        }

        /// <summary>
        /// Queues a sentai change event carrying a callback; whenever the event invokes it,
        /// isSentaiChange compares the card's sentai with the field sentai at that moment, so a
        /// change queued behind another compares with the earlier result. The appearance skill is
        /// then queued through the normal AddBattleEvent ordering.
        /// </summary>
        public static void SentaiChange(BattleCard card, List<BattleCard> cards)
        {
            bool isSentaiChange = false;
            AddBattleEvent(new BattleSentaiChangeEvent(card.card.mCharacter.sid, (x) =>
            {
                BattleSentaiChangeEvent e = x as BattleSentaiChangeEvent;
                MSentai mSentai = card.card.mSentai;
                isSentaiChange = mSentai.sid != Instance.fieldMasterSentai.sid;
                e.Init(isSentaiChange);

                Instance.fieldMasterSentai = mSentai;
                BattleCardManager.EndCardAction(true);
                Instance.uiControl.StartSentaiChangeAnimation();

                // The title animation is skipped while BattleComboManager.isFirst is true.
                if (!BattleComboManager.isFirst)
                {
                    UIControl.sentaiChangeUi.ChangeTitleAnimation();
                }

                GadgetUi.UpdateGadget(Instance.fieldMasterSentai.sid);

                SoundUtility.PlaySentaiOp(FieldMasterSentai.sid);
                return true;
            }));
            UseAppearanceBattleSkill(card, cards);
        }

        //カードチェンジ
        public static void BattleUnitCardChange(BattleCard card)
        {
            // Queues one card change event for each player unit whose character id matches the
            // card.
            for (int i = 0; i < Instance.playerUnits.Count; i++)
            {
                if (card.card.mCharacter.chid == Instance.playerUnits[i].card.mCharacter.chid)
                {
                    AddBattleEvent(new BattleCardChangeEvent(Instance.playerUnits[i], card, null));
                }
            }
        }

        public static void BattleUnitChange(BattleCard inCard)
        {
            AddBattleEvent(new BattleUnitChangeEvent(inCard, null));
        }

        public static void BattleCardRemove(BattleCard inCard)
        {
            // The removal counts as a card change only when no card events are queued.
            bool isCardChange = true;
            if (IsCardEventStack())
            {
                isCardChange = false;
            }

            AddBattleEvent(new BattleCardRemoveEvent(isCardChange));
        }

        // デッキ関係

        public static bool SetDamageDeckHp(int damage)
        {
            // Does nothing and returns false outside deck battles. Returns true when deck HP
            // reaches 0 and game over starts.
            if(!BattleStageManager.IsDeckBattle())
            {
                return false;
            }
            AtomSoundManager.PlaySe(SeCue.battle_damage);
            float tempDamageRate = TEMP_DAMAGE_RATE;
            if (BattleComboManager.isStigmaMode)
            {
                // In stigma mode damage is scaled by an external constant, default 1, before both
                // HP values are reduced.
                float rate = TextManager.GetExternalConstText("PINCH_MODE_DECK_DAMAGE_RATE",1f);
                damage = (int)(damage* rate); 
            }
            if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1 || BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2
                || BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_3)
            {
                // Tutorial stages never drop deck HP below 1.
                Instance.deckHp = Mathf.Max(1, Instance.deckHp - damage);
            }
            else
            {
                Instance.deckHp = Mathf.Max(0, Instance.deckHp - damage);
            }
            // Worked numbers: hp 500, temp 600, damage 100 with rate 1.5 gives damage 150, hp 350
            // and temp 450; temp goes straight to 0 once hp is 0.
            Instance.deckTempHp = Instance.deckHp <= 0 ? 0 : Mathf.Max(0, Instance.deckTempHp - (int)(damage * tempDamageRate));
            OnChangeDeckHp();

            if (Instance.deckHp <= 0)
            {
                SequenceManager.ToGameOverSequence(BattleRequest.Flag.BATTLE_GAME_OVER);
                UIControl.UpdateEnableComboButton();
                return true;
            }
            return false;
        }

        public static void PreDamageFixingHpBarAnimPlay()
        {
            // Rate is the missing HP plus 7.5% of max over max: max 1000 and hp 800 give (200 +
            // 75) / 1000 = 0.275.
            int preDamage = DeckMaxHp - Instance.deckHp;
            preDamage += (int)(0.075f * DeckMaxHp);
            float rate = (float)preDamage / (float)DeckMaxHp;
            GadgetUi.PreDamageFixingHpBarAnimPlay(rate);
        }

        public static void PreDamageFixingHpBarAnimStop()
        {
            GadgetUi.PreDamageFixingHpBarAnimStop();
        }

        public static void SetFixingDamageDeckHp()
        {
            // Deals 3% of max, but never the last point: max 1000 gives 30, and at hp 20 the
            // damage becomes 19, leaving 1.
            int damage = (int)(0.03f * DeckMaxHp);
            if (Instance.deckHp <= damage)
            {
                SetDamageDeckHp(Instance.deckHp - 1);
            }
            else
            {
                SetDamageDeckHp(damage);
            }
        }
        public static void SetDamageTempDeckHp()
        {
            // Lowers temp HP to deck HP when temp is higher; nothing changes otherwise.
            if (Instance.deckHp < Instance.deckTempHp)
            {
                Instance.deckTempHp = Instance.deckHp;
                OnChangeDeckHp();
            }
        }

        public static void SetHealDeckHp(int heal)
        {
            // Heals both values by the same amount, each capped at DeckMaxHp.
            Instance.deckHp = Mathf.Min(DeckMaxHp, Instance.deckHp + heal);
            Instance.deckTempHp = Mathf.Min(DeckMaxHp, Instance.deckTempHp + heal);
            OnChangeDeckHp();
        }
        public static void SetHealOnlyDeckHp(int heal)
        {
            // Heals deck HP only, and lifts temp HP to at least the new deck HP.
            Instance.deckHp = Mathf.Min(DeckMaxHp, Instance.deckHp + heal);
            Instance.deckTempHp = Mathf.Max(Instance.deckHp, Instance.deckTempHp);
            OnChangeDeckHp();
        }
        public static void SetHealDeckTempHp(int heal)
        {
            // Heals temp HP only, capped at DeckMaxHp; deck HP is left as it is.
            Instance.deckTempHp = Mathf.Min(DeckMaxHp, Instance.deckTempHp + heal);
            OnChangeDeckHp();
        }
        public static void SetHealTempDeckHp()
        {
            // Raises deck HP to temp HP when temp is higher, restoring the trailing amount.
            if (Instance.deckHp < Instance.deckTempHp)
            {
                Instance.deckHp = Instance.deckTempHp;
                OnChangeDeckHp();
            }
        }

        private static void OnChangeDeckHp()
        {
            // Passes (deckHp, DeckMaxHp) to the handlers subscribed in OnEnable; deckTempHp is not
            // part of the arguments.
            if (Instance.onChangeDeckHpEvent != null)
            {
                Instance.onChangeDeckHpEvent(Instance.deckHp, DeckMaxHp);
            }
        }
        private static void OnChangePlayerUnit()
        {
            if (Instance.onChangePlayerUnitEvent != null)
            {
                // Raised after players are added or removed so the hand UI can update navigation
                // and costs.
                Instance.onChangePlayerUnitEvent();
            }
        }

        // 全滅
        public static void PlayerExtinction()
        {
            // While an extinction event is pending, further calls do nothing. Non-deck battles go
            // straight to game over without setting the flag. In deck battles temp HP is pulled
            // down to deck HP before the event is queued, and the event's callback clears the
            // flag.
            if (Instance.isExtinction)
            {
                return;
            }
            if (!BattleStageManager.IsDeckBattle())
            {
                SequenceManager.ToGameOverSequence(BattleRequest.Flag.BATTLE_GAME_OVER);
                return;
            }
            Instance.isExtinction = true;
            if (DeckHp <= 0)
            {
                UIControl.SetEnableSentaiChangeButton(false);
            }
            SetDamageTempDeckHp();
            AddBattleEvent(new BattleExtinctionEvent(() =>
            {
                Instance.isExtinction = false;
            }));
        }

        /// <summary>
        /// Private events, subscribed and unsubscribed only in OnEnable and OnDisable.
        /// </summary>
        private event Action<int, int> onChangeDeckHpEvent;
        private event Action onChangePlayerUnitEvent;

        // 演出時間
        private float battleTime;

        /// <summary>
        /// World-time counter advanced in every Update.
        /// </summary>
        public static float GetBattleTime()
        {
            return Instance.battleTime;
        }

        /// <summary>
        /// Shows "+time", plays both tweens forward, waits 10 frames, hides the label, then plays
        /// both tweens in reverse.
        /// </summary>
        public static IEnumerator addTimeMotion(int time)
        {
            Instance.addTime.gameObject.SetActive(true);
            Instance.addTime.GetComponent<Text>().text = "+" + time;
            int timer = 0;

            Instance.addTime.Play(uTools.PlayDirection.Forward);
            Instance.timerImage.Play(uTools.PlayDirection.Forward);

            while (timer < 10) { timer++; yield return 0; };
            Instance.addTime.gameObject.SetActive(false);

            Instance.addTime.Play(uTools.PlayDirection.Reverse);
            Instance.timerImage.Play(uTools.PlayDirection.Reverse);
        }

        [SerializeField]
        private GameObject TimeObject;

        [SerializeField]
        private uTools.uTweenPosition addTime;

        [SerializeField]
        private uTools.uTweenScale timerImage;

        [SerializeField]
        private GameObject KillerNumObject;

        /// <summary>
        /// Base controller that CreateBattleUnitModel wraps in a new override controller for every
        /// unit.
        /// </summary>
        [SerializeField]
        private RuntimeAnimatorController battleControllerBase;

        [SerializeField]
        private Shader afterImageShader;

        /// <summary>
        /// Creates unitRoot beside this manager, sets deck-battle UI and the default camera,
        /// initializes the battle managers, selects the deck from the stage, and for non-deck
        /// stages loads a party: stgType 5 loads SUVIVAL, every other type loads DOJO. battleTime
        /// starts at 0.
        /// </summary>
        private void AwakeSingleton()
        {
            unitRoot = new GameObject().transform;
            unitRoot.parent = transform.parent; 
            unitRoot.gameObject.name = "UnitRoot";

            Instance.isExtinction = false;
           
            UIControl.SetEnableDeckBattle(BattleStageManager.IsDeckBattle());
            UIControl.SetEnableLegendiaDetailButton(BattleStageManager.IsDeckBattle());
            BattleStageManager.SetDefaultCamera(BattleStageManager.IsDeckBattle(), false, false, 1);

            BattleStageManager.Init();
            BattleScoreManager.Init();
            BattleChainManager.Init();

            BattleRecordManager.Init();
            FieldEffectManager.Init();
            DeckAutoManager.Init();
            DeckManager.SetEditDeckNo(BattleStageManager.mStage.deckId);
            LegendiaManager.Init();

            if(!BattleStageManager.IsDeckBattle())
            {
                PartyManager.Initialize();
                if (BattleStageManager.mStage.stgType == 2)
                {
                    PartyManager.LoadParty(PartyManager.PartyType.DOJO, 0);
                }
                else if (BattleStageManager.mStage.stgType == 5)
                {
                    PartyManager.LoadParty(PartyManager.PartyType.SUVIVAL, 0);
                }
                else
                {
                    PartyManager.LoadParty(PartyManager.PartyType.DOJO, 0);
                }
            }

            battleTime = 0;
        }

        public static void RemoveUnit(BattleUnit unit)
        {
            // The list is chosen by membership: a unit found in supportUnits is removed from
            // there, otherwise from the battle list of its type.
            bool isSupportUnit = Instance.supportUnits.Contains(unit);
            List<BattleUnit> units = isSupportUnit ? Instance.supportUnits : GetBattleUnits(unit.type);

            if (unit == TargetUnit)
            {
                SetTargetUnit(null);
            }

            // unit.Remove receives whether the unit was a support; a unit in neither list is still
            // destroyed, with an error logged.
            unit.Remove(isSupportUnit);
            if (!units.Contains(unit))
            {
                Debug.LogError("場に存在しないユニットです。");
                Destroy(unit.gameObject);
            }
            else
            {
                // Freeing the enemy's slot lets AddUnit place a later entrant there.
                if (unit.type == BattleUnit.UnitType.Enemy)
                {
                    int slotIndex = Instance.enemySlot.IndexOf(unit);
                    Instance.enemySlot[slotIndex] = null;
                }
                units.Remove(unit);
                Destroy(unit.gameObject);
                if (unit.type == BattleUnit.UnitType.Player)
                {
                    // プレイヤーユニットを変更
                    OnChangePlayerUnit();
                }
            }
            if (unit.type == BattleUnit.UnitType.Enemy)
            {
                // A waiting entry event after the head takes the next enemy, so one entry event
                // can bring several; otherwise a new entry event is queued.
                EnemyDto enemyDto = BattleStageManager.GetNextEnemy();
                if (enemyDto != null)
                {
                    BattleEnemyEntryEvent entryEvent = FindStackBattleEvent<BattleEnemyEntryEvent>(1);
                    if (entryEvent != null)
                    {
                        entryEvent.AddEntryEnemy(enemyDto);
                    }
                    else
                    {
                        entryEvent = new BattleEnemyEntryEvent(enemyDto);
                        AddBattleEvent(entryEvent);
                    }

                }
                else
                {
                    // 積まれたイベントに次バトルを促すイベントがない場合
                    if (FindStackBattleEvent<BattleEnemyEntryEvent>(0) == null && units.Count <= 0)
                    {
                        // The battle ends only when no next enemy exists, no entry event is
                        // queued, head included, and the enemy list is empty.
                        UIControl.SetEnableSentaiChangeButton(false);
                        HandsUi.EnableDealCard(false, "battleEnd");
                        SequenceManager.NextSequence();
                    }
                }
            }
        }


        //背景
        private BackgroundModelAccessor CreateBackground(string backgroundName)
        {
            // Backgrounds are created hidden, parented beside this manager and named after their
            // asset, which SetBaseBackground compares to skip rebuilding the same one.
            string assetPath = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.background, backgroundName);
            GameObject backgroundPrefab = ResourceManager.GetAsset<GameObject>(assetPath);
            GameObject backgroundInsta = GameObject.Instantiate(backgroundPrefab);
            BackgroundModelAccessor backgroundModelAccessor = backgroundInsta.GetComponent<BackgroundModelAccessor>();
            backgroundInsta.transform.parent = transform.parent;
            backgroundInsta.name = backgroundName;
            backgroundModelAccessor.SetDisplay(false);
            return backgroundModelAccessor;
        }

        /// <summary>
        /// Reset hides every background and reshows the current type; any other type hides the
        /// current one, sets up the new one's light and shows it.
        /// </summary>
        public static void SetBackgroundType(BackgroundType type = BackgroundType.Reset)
        {
            // リセット
            if (type == BackgroundType.Reset)
            {
                for (int i = 0, size = Instance.backgrounds.Count; i < size; i++)
                {
                    BackgroundModelAccessor background = Instance.backgrounds[i];
                    if (background != null)
                    {
                        background.SetDisplay(false);
                    }
                }
                type = Instance.backgroundType;
            }
            Instance.backgrounds[(int)Instance.backgroundType].SetDisplay(false);
            Instance.backgrounds[(int)type].SetupLight();
            Instance.backgrounds[(int)type].SetDisplay(true);
            Instance.backgroundType = type;
        }
        public static void SetBaseBackground(string bgName)
        {
            // Rebuilds the base background only when the name changes, destroying the old one. It
            // is shown and lit only if Base is the active type, and the scene animation is pointed
            // at the new base together with the RobotScene entry.
            if (string.IsNullOrEmpty(bgName))
            {
                bgName = "haikei03_a";
            }
            BackgroundModelAccessor background = Instance.backgrounds[(int)BackgroundType.Base];
            if (background != null)
            {
                if (background.name == bgName)
                {
                    return;
                }
                Destroy(background.gameObject);
            }
            // 生成
            background = Instance.CreateBackground(bgName);
            Instance.backgrounds[(int)BackgroundType.Base] = background;
            background.SetDisplay(Instance.backgroundType == BackgroundType.Base);
            if (Instance.backgroundType == BackgroundType.Base)
            {
                background.SetupLight();
            }

            // シーンアニメーションのターゲットを変更
            Instance.sceneAnimation.SetBackground(background, Instance.backgrounds[(int)BackgroundType.RobotScene]);
        }

        /// <summary>
        /// Unlike SetAllUnitsDisplay this skips support units and does not reset idle motions.
        /// </summary>
        public static void SetDisplayAllUnit(bool display)
        {
            for (int i = 0, length = Instance.playerUnits.Count; i < length; i++)
            {
                Instance.playerUnits[i].modelAccessor.SetDisplay(display);
            }
            for (int i = 0, length = Instance.enemyUnits.Count; i < length; i++)
            {
                Instance.enemyUnits[i].modelAccessor.SetDisplay(display);
            }
        }

        public static void SetAutoMode(AutoModeType mode)
        {
            // Manual and Autox1 both use time scale 1; afterwards target effects are redrawn
            // because the active target can change with the mode.
            Instance.autoMode = mode;
            switch (mode)
            {
                case AutoModeType.Manual:
                case AutoModeType.Autox1:
                    BattleTimeControl.fastFowardTimeScale = 1;
                    break;
                case AutoModeType.Autox1_5:
                    BattleTimeControl.fastFowardTimeScale = 1.5f;
                    break;
                case AutoModeType.Autox2:
                    BattleTimeControl.fastFowardTimeScale = 2;
                    break;
                case AutoModeType.Autox3:
                    BattleTimeControl.fastFowardTimeScale = 3;
                    break;
            }
            UpdateDisplayTargetEffect();
        }

        #region ターゲット選択モード

        // ターゲット選択モード on/off
        public static void SetSelectTargetMode(bool isEnable, Skill.TargetType targetType = Skill.TargetType.ENEMY)
        {
            // Arrows are cleared when selection is turned off, or when it is already on and the
            // type changes; the clearing uses the old type's unit set before the type is
            // overwritten.
            if (!isEnable || (Instance.isSelectTargetUnit && Instance.selectTargetType != targetType))
            {
                List<BattleUnit> targetAll;
                if (Instance.selectTargetType == Skill.TargetType.ENEMY)
                {
                    targetAll = GetBattleUnits(BattleUnit.UnitType.Enemy);
                }
                else if (Instance.selectTargetType == Skill.TargetType.PLAYER)
                {
                    targetAll = GetBattleUnits(BattleUnit.UnitType.Player);
                }
                else
                {
                    targetAll = new List<BattleUnit>();
                    targetAll.AddRange(GetBattleUnits(BattleUnit.UnitType.Player));
                    targetAll.AddRange(GetBattleUnits(BattleUnit.UnitType.Enemy));
                }
                for (int i = 0, size = targetAll.Count; i < size; i++)
                {
                    targetAll[i].modelAccessor.RemoveEffect("selectArrow", false);
                }
            }
            if (isEnable)
            {
                // Enabling selection discards any earlier manual target.
                Instance.selectTargetUnit = null;
            }
            Instance.isSelectTargetUnit = isEnable;
            Instance.selectTargetType = targetType;
            UpdateDisplayTargetEffect();
        }
        // ターゲット変更
        public static void SetTargetUnit(BattleUnit unit)
        {
            // Null is ignored. In auto mode only enemies are accepted, and choosing the current
            // target toggles it off; the cursor moves to the new target. In selection mode the
            // unit must match the selection type, while types other than PLAYER and ENEMY accept
            // either side.
            if (unit == null)
            {
                return;
            }
            if (IsSelectBattleAutoMode)
            {
                if (unit.type != BattleUnit.UnitType.Enemy)
                {
                    return;
                }
                // 前の敵からターゲットカーソルを消して
                if (Instance.autoTargetUnit != null)
                {
                    Instance.autoTargetUnit.modelAccessor.RemoveEffect("targetCusror", false);
                }
                // 元々ターゲットしていた敵をもう一度選べる場合はターゲット解除
                if (unit == Instance.autoTargetUnit)
                {
                    Instance.autoTargetUnit = null;
                    return;
                }
                else
                {
                    Instance.autoTargetUnit = unit;
                    UpdateDisplayTargetEffect();
                    if (Instance.autoTargetUnit != null && !Instance.autoTargetUnit.modelAccessor.IsAttachEffect("targetCusror"))
                    {
                        Instance.autoTargetUnit.modelAccessor.AttachEffect("targetCusror", EffectManager.CreateEffect(Effect.eff_target_cursor, Vector3.zero, Quaternion.identity), string.Empty);
                    }
                    return;
                }
            }
            if (Instance.isSelectTargetUnit)
            {
                if (Instance.selectTargetType == Skill.TargetType.PLAYER && unit.type != BattleUnit.UnitType.Player
                    || Instance.selectTargetType == Skill.TargetType.ENEMY && unit.type != BattleUnit.UnitType.Enemy)
                {
                    return;
                }
                Instance.selectTargetUnit = unit;
            }

        }

        // 表示のアップデート
        private static void UpdateDisplayTargetEffect()
        {
            // The cursor stays on the auto target only while auto mode is active. Selection arrows
            // go on every candidate for the selection type only in manual selection mode, and are
            // removed otherwise.
            bool isAutoMode = IsSelectBattleAutoMode;
            bool isSelectMode = Instance.isSelectTargetUnit && !IsSelectBattleAutoMode;

            if (Instance.autoTargetUnit != null)
            {
                if (isAutoMode)
                {
                    if (!Instance.autoTargetUnit.modelAccessor.IsAttachEffect("targetCusror"))
                    {
                        Instance.autoTargetUnit.modelAccessor.AttachEffect("targetCusror", EffectManager.CreateEffect(Effect.eff_target_cursor, Vector3.zero, Quaternion.identity), string.Empty);
                    }
                }
                else
                {
                    Instance.autoTargetUnit.modelAccessor.RemoveEffect("targetCusror", false);
                }
            }
            List<BattleUnit> targetAll;
            if (Instance.selectTargetType == Skill.TargetType.ENEMY)
            {
                targetAll = GetBattleUnits(BattleUnit.UnitType.Enemy);
            }
            else if (Instance.selectTargetType == Skill.TargetType.PLAYER)
            {
                targetAll = GetBattleUnits(BattleUnit.UnitType.Player);
            }
            else
            {
                targetAll = new List<BattleUnit>();
                targetAll.AddRange(GetBattleUnits(BattleUnit.UnitType.Player));
                targetAll.AddRange(GetBattleUnits(BattleUnit.UnitType.Enemy));
            }
            if (isSelectMode)
            {
                int allNum = targetAll.Count;

                for (int i = 0; i < allNum; i++)
                {
                    BattleUnit target = targetAll[i];
                    if (!target.modelAccessor.IsAttachEffect("selectArrow"))
                    {
                        // アタッチしてなかったら
                        target.modelAccessor.AttachEffect("selectArrow", EffectManager.CreateEffect(Effect.eff_select_arrow, Vector3.zero, Quaternion.identity), string.Empty);
                    }
                }
            }
            else
            {
                for (int i = 0, size = targetAll.Count; i < size; i++)
                {
                    targetAll[i].modelAccessor.RemoveEffect("selectArrow", false);
                }
            }
        }

        #endregion /// ターゲット選択モード

        public static void playBatonTouch()
        {
            Instance.uiControl.playBatonTouch();
        }
        public static void hideBatonTouch()
        {
            Instance.uiControl.hideBatonTouch();
        }

    }
}
