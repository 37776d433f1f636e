/*
 * Drives the battle HUD gadget: deck HP and temporary HP bars, soul (cost) counters and their
 * recovery gauge, the combo point gauge, medal emblems and the sentai-specific cover and flash
 * sprites. Other battle code calls the static methods, which reach the single scene instance
 * through Instance. Most of those methods return at once when the gadget was hidden in
 * AwakeSingleton. Soul counters keep the last shown values in soulNum and maxSoulNum, so a later
 * UpdateSoul can show the gain. AddMaxSoul and UpdateMaxSoul switch maxSoulNum between a locally
 * raised value and BattleCardManager.CostMax.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    public class GadgetUi : SingletonMonoBehaviour<GadgetUi>
    {
        private RectTransform gadgetRectTrans;

        /// <summary>
        /// Index 0 is used when BattleCardManager.HandCost() is true and for the max soul text;
        /// index 1 when HandCost() is false.
        /// </summary>
        [SerializeField]
        private Font[] soulFonts;
        /// <summary>
        /// Index 0 is used for a non-negative soul value in the recovery highlight, index 1 for a
        /// negative one.
        /// </summary>
        [SerializeField]
        private Font[] soulHighlightFonts;

        /// <summary>
        /// Written only by ChangeGadget, from the field master sentai's sid.
        /// </summary>
        private int gadgetSentaiId;

        [SerializeField]
        private FilledGauge deckHpGauge;
        [SerializeField]
        private FilledGauge deckTempHpGauge;
        [SerializeField]
        private FilledGauge soulRecoveryGauge;
        [SerializeField]
        private FilledGauge sentaiComboPointGauge;
        [SerializeField]
        private Text deckCardCount;
        [SerializeField]
        private Text soul;
        [SerializeField]
        private Text maxSoul;
        [SerializeField]
        private Text deckHp;
        [SerializeField]
        private RectTransform medalFolderRoot;
        [SerializeField]
        private RectTransform[] medalPos;
        [SerializeField]
        private GameObject medalTemplate;
        [SerializeField]
        private uTools.uTweener preFixingDamageAnimation;
        [SerializeField]
        private Image preFixingDamageHpBar;
        [SerializeField]
        private Image hpBarCover;
        [SerializeField]
        private Image gadgetFlash;
        [SerializeField]
        private Image sentaiChangeLogo;
        [SerializeField]
        private Image sentaiSmallLogo;
        [SerializeField]
        private Text soulRecoverAmount;
        [SerializeField]
        private Text soulRecoverHighlight;
        [SerializeField]
        private Animator hpBarDamageAnimator;
        [SerializeField]
        private Animator medalGetAnimator;
        [SerializeField]
        private Animator gadgetDeckAnimator;
        [SerializeField]
        private Animator nextCardAnimator;

        public static readonly string HpBarDamageStateName = "HpBarDamage";
        public static readonly string HpBarDamageParamName = "PlayDamage";

        public static readonly string GadgetDeckStateName = "GadgetDeckMove";

        [SerializeField]
        private GameObject hpBarDamageEffect;

        /// <summary>
        /// Filled front to back by SetMedal; slots past the unit count are hidden.
        /// </summary>
        [SerializeField]
        private EmblemModel[] medals;

        /// <summary>
        /// Indexed by PlayMedalGetAnimation after it clamps the count to 0..5, so each count has an
        /// entry.
        /// </summary>
        public static readonly string[] MedalGetStateName = { "MedalGet03", "MedalGet03", "MedalGet03", "MedalGet04", "MedalGet05", "MedalGet05" }; //メダル取得数によるアニメーション差し替え用
        /// <summary>
        /// False only when the battle is not a deck battle and a CanvasGroup exists; the guarded
        /// static updaters then do nothing for the rest of the object's life.
        /// </summary>
        private bool visible = true;

        /// <summary>
        /// Caches the RectTransform and hides the gadget outside deck battles. It also hooks the HP
        /// gauge so a fill of 0.25 or less starts a looping ping-pong alpha flash. For example, a
        /// fill of 0.2 starts the flash and a later 0.3 stops it. The tween is created once and
        /// replayed afterwards. isFlashingHpBar keeps each further low update from restarting it.
        /// </summary>
        void AwakeSingleton()
        {
            gadgetRectTrans = GetComponent<RectTransform>();

            if (!BattleStageManager.IsDeckBattle())
            {
                var canvasGroup = GetComponent<CanvasGroup>();
                if (canvasGroup != null)
                {
                    canvasGroup.alpha = 0;
                    visible = false;
                }
            }

            Instance.deckHpGauge.OnUpdateGaugeEvent = delegate (float val)
            {
                if (val <= 0.25f)
                {
                    if (!isFlashingHpBar)
                    {
                        float flashInterval = 0.5f;
                        if (tweenAlphaHpBar == null)
                        {
                            tweenAlphaHpBar = uTools.uTweenAlpha.Begin(this.deckHpGauge.GaugeImage.gameObject, flashInterval, 0, 1, 0.5f);
                            tweenAlphaHpBar.loopStyle = uTools.LoopStyle.PingPong;
                        }
                        else
                        {
                            tweenAlphaHpBar.RePlay(uTools.PlayDirection.Forward);
                        }
                        isFlashingHpBar = true;
                    }
                }
                else
                {
                    // The stop runs only while the tween is still enabled, so isFlashingHpBar is
                    // cleared only on that path.
                    if (tweenAlphaHpBar != null)
                    {
                        if (tweenAlphaHpBar.enabled)
                        {
                            tweenAlphaHpBar.Stop();
                            isFlashingHpBar = false;
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Runs only in a deck battle. It loads the HP cover and both flash sprites for the field
        /// master sentai, using sid 0 when there is none, then shows the cover.
        /// </summary>
        public void Init()
        {
            if (BattleStageManager.IsDeckBattle())
            {
                var fieldSid = BattleManager.FieldMasterSentai == null ?
                    0 : BattleManager.FieldMasterSentai.sid;
                var file_name = SentaiLogoManager.HpCoverTextureAssetPath(fieldSid);
                Sprite img = ResourceManager.GetAsset<Sprite>(file_name);
                hpBarCover.sprite = img;

                gadgetFlash.sprite = SentaiLogoManager.GetSentaiGadgetFlashRed(fieldSid);
                BattleManager.UIControl.sentaiChangeUi.GadgetFlash.sprite
                    = SentaiLogoManager.GetSentaiGadgetFlashYellow(fieldSid);
                hpBarCover.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Ties these animators to the battle's world time scale, so slowdowns and pauses affect
        /// them as well.
        /// </summary>
        void Update()
        {
            medalGetAnimator.speed = BattleTimeControl.WorldTotalTimeScale;
            gadgetDeckAnimator.speed = BattleTimeControl.WorldTotalTimeScale;
            nextCardAnimator.speed = BattleTimeControl.WorldTotalTimeScale;
        }

        /// <summary>
        /// Unity stops an object's coroutines when it is deactivated. Clearing the flag here keeps
        /// an interrupted PlayHpBarDamageAnimation from leaving it true, which would block later
        /// damage effects.
        /// </summary>
        void OnDisable()
        {
            playingHpBarDamageAnim = false;
        }

        /// <summary>
        /// Starts the damage effect on every call, with no check that the value fell. The gauge
        /// then animates to the new fill.
        /// </summary>
        public static void UpdateDeckHpBar(float value)
        {
            if (!Instance.visible)
            {
                return;
            }

            if (!Instance.playingHpBarDamageAnim)
            {
                Instance.StartCoroutine(Instance.PlayHpBarDamageAnimation());
            }
            Instance.deckHpGauge.UpdateGauge(value, null);
        }

        /// <summary>
        /// Finds the previous HP by parsing the deckHp label, so the label must hold an integer, as
        /// UpdateDeckHp writes it. For example, a label of "001200" and a current of 1000 starts
        /// the damage effect, while 1300 only moves the gauge. The temporary HP bar is then redrawn
        /// against the same max.
        /// </summary>
        public static void UpdateDeckHpBar(int current, int max)
        {
            if (!Instance.visible)
            {
                return;
            }

            int beforeCurrent = int.Parse(Instance.deckHp.text);
            if (current < beforeCurrent)
            {
                if (!Instance.playingHpBarDamageAnim)
                {
                    Instance.StartCoroutine(Instance.PlayHpBarDamageAnimation());
                }
            }
            Instance.deckHpGauge.UpdateGauge(current, max);
            GadgetUi.UpdateDeckTempHpBar(BattleManager.DeckTempHp, max);
        }

        public static void UpdateDeckTempHpBar(int current, int max)
        {
            if (!Instance.visible)
            {
                return;
            }
            Instance.deckTempHpGauge.UpdateGauge(current, max);
        }

        /// <summary>
        /// Set and cleared inside PlayHpBarDamageAnimation. It stops the HP updaters from starting
        /// a second coroutine while the effect is showing.
        /// </summary>
        bool playingHpBarDamageAnim = false;
        /// <summary>
        /// Created on the first low-HP update and reused afterwards.
        /// </summary>
        private uTools.uTweener tweenAlphaHpBar;
        private bool isFlashingHpBar = false;

        /// <summary>
        /// Always shakes the gadget; the lightning effect runs only at High image quality. During
        /// about one second the effect and the guard flag follow HandsUi.Visible each frame. While
        /// the hands are hidden, the flag is false and another damage update can start a new
        /// coroutine. The timer drops by fixedDeltaTime once per frame, so with a 0.02 step it
        /// lasts 50 frames whatever the real frame time is.
        /// </summary>
        IEnumerator PlayHpBarDamageAnimation()
        {
            var shake = GetComponent<UiShake>();
            shake.Shake();

            if (OptionManager.ImageQualityOption == OptionManager.ImageQuality.High)
            {
                float wait = 1.0f;
                bool isLightning = false;
                while (wait > 0)
                {
                    isLightning = HandsUi.Visible;

                    if (isLightning)
                    {
                        hpBarDamageEffect.SetActive(true);
                        playingHpBarDamageAnim = true;
                    }
                    else
                    {
                        hpBarDamageEffect.SetActive(false);
                        playingHpBarDamageAnim = false;
                    }
                    wait -= Time.fixedDeltaTime;
                    yield return 0;
                }
                hpBarDamageEffect.SetActive(false);
                playingHpBarDamageAnim = false;
            }
            yield break;
        }

        /// <summary>
        /// Sets the fill without animation and without any damage effect.
        /// </summary>
        public static void UpdateImmediateDeckHpBar(float value)
        {
            if (!Instance.visible)
            {
                return;
            }

            Instance.deckHpGauge.UpdateImmediateGauge(value);
        }

        public static void UpdateImmediateDeckHpBar(int current, int max)
        {
            if (!Instance.visible)
            {
                return;
            }

            Instance.deckHpGauge.UpdateImmediateGauge(current, max);
        }

        /// <summary>
        /// Shows a second HP bar at fill num and plays its tween. Unlike the HP updaters, it
        /// ignores the visible flag. PreDamageFixingHpBarAnimStop stops the tween and hides the bar
        /// again.
        /// </summary>
        public static void PreDamageFixingHpBarAnimPlay(float num)
        {
            Instance.preFixingDamageHpBar.fillAmount = num;
            Instance.preFixingDamageHpBar.gameObject.SetActive(true);
            Instance.preFixingDamageAnimation.Play(uTools.PlayDirection.Forward);
        }

        public static void PreDamageFixingHpBarAnimStop()
        {
            Instance.preFixingDamageAnimation.Stop();
            Instance.preFixingDamageHpBar.gameObject.SetActive(false);
        }

        public static void UpdateDeckCardCount(int count)
        {
            if (!Instance.visible)
            {
                return;
            }

            // Pads to two digits, so 7 shows as "07"; values of 100 or more show every digit.
            Instance.deckCardCount.text = string.Format("{0:D2}", count);
        }

        /// <summary>
        /// When isDirect is false and soul rose, it pops a "+N" label. For example, from 3 to 5 it
        /// shows "+2", scaled from 4 down to 1 over 0.3 s. When the scale tween ends, that label
        /// goes transparent and the highlight fades in showing the new value. Listeners are cleared
        /// first so repeated gains don't stack callbacks. soulNum is stored at the end as the base
        /// for the next gain.
        /// </summary>
        public static void UpdateSoul(int soul, bool isDirect = false)
        {
            if (!Instance.visible)
            {
                return;
            }

            // ソウルの回復量表示
            if (isDirect == false && Instance.soulNum < soul)
            {
                Instance.soulRecoverAmount.text = "+" + (soul - Instance.soulNum);
                float fadeOutAlphaDuration = 0.15f;
                float fadeInPosYDuration = 0.30f;
                float initialScale = 4.0f;

                uTools.uTweenAlpha.Begin(Instance.soulRecoverAmount.gameObject, fadeOutAlphaDuration, 0f, 0.0f, 1.0f);

                var scaleTween = uTools.uTweenScale.Begin(Instance.soulRecoverAmount.gameObject,
                    new Vector3(initialScale, initialScale, 0.9f), Vector3.one, fadeInPosYDuration, 0);

                scaleTween.onFinished.RemoveAllListeners();
                scaleTween.onFinished.AddListener(delegate ()
                {
                    var color = Instance.soulRecoverAmount.color;
                    color.a = 0;
                    Instance.soulRecoverAmount.color = color;
                    // soul is the value captured when UpdateSoul was called, not the value shown
                    // when the tween ends.
                    if (soul < 0)
                    {
                        Instance.soulRecoverHighlight.font = Instance.soulHighlightFonts[1];
                    }
                    else
                    {
                        Instance.soulRecoverHighlight.font = Instance.soulHighlightFonts[0];
                    }

                    Instance.soulRecoverHighlight.text = string.Format("{0:D2}", soul);
                    uTools.uTweenAlpha.Begin(Instance.soulRecoverHighlight.gameObject, 0.2f, 0.2f, 1.0f, 0);
                });
            }

            int value = soul;
            if (!BattleCardManager.HandCost())
            {
                Instance.soul.font = Instance.soulFonts[1];
            }
            else
            {
                Instance.soul.font = Instance.soulFonts[0];
            }

            Instance.soul.text = string.Format("{0:D2}", value);
            Instance.soulNum = soul;
            // Leaves the raised maxSoulNum in place until UpdateMaxSoul resets the flag.
            if (!Instance.addMaxSoul)
            {
                Instance.maxSoulNum = BattleCardManager.CostMax;
            }
            Instance.maxSoul.text = string.Format("{0:D2}", Instance.maxSoulNum);
        }

        /// <summary>
        /// Raises the shown maximum by one above the current value and locks it against
        /// UpdateSoul's refresh from CostMax.
        /// </summary>
        public static void AddMaxSoul()
        {
            Instance.maxSoulNum++;
            Instance.maxSoul.text = string.Format("{0:D2}", Instance.maxSoulNum);
            Instance.maxSoul.font = Instance.soulFonts[0];
            Instance.addMaxSoul = true;
        }
        public static void UpdateMaxSoul()
        {
            Instance.maxSoulNum = BattleCardManager.CostMax;
            Instance.maxSoul.text = string.Format("{0:D2}", Instance.maxSoulNum);
            Instance.maxSoul.font = Instance.soulFonts[0];
            Instance.addMaxSoul = false;
        }
        /// <summary>
        /// Reads the current cost and shows any gain as an animated "+N".
        /// </summary>
        public static void UpdateSoul()
        {
            int soul = BattleCardManager.Cost;
            UpdateSoul(soul);
        }

        public static void UpdateSoulRecoveryGauge(float count, float maxCount)
        {
            if (!Instance.visible)
            {
                return;
            }

            Instance.soulRecoveryGauge.UpdateGauge(count, maxCount);
        }

        public static void UpdateImmediateSoulRecoveryGauge(float count, float maxCount)
        {
            if (!Instance.visible)
            {
                return;
            }
            Instance.soulRecoveryGauge.UpdateImmediateGauge(count, maxCount);
        }

        /// <summary>
        /// Set by AddMaxSoul and cleared by UpdateMaxSoul. While it is set, UpdateSoul keeps the
        /// raised maxSoulNum.
        /// </summary>
        private bool addMaxSoul = false;

        private int soulNum = 0;
        private int maxSoulNum = 0;

        public static void UpdateDeckHp(int hp, int maxHp)
        {
            if (!Instance.visible)
            {
                return;
            }

            // Six-digit padding, so 1234 shows as "001234"; UpdateDeckHpBar(int, int) parses this
            // text back.
            Instance.deckHp.text = string.Format("{0:D6}", hp);
        }

        /// <summary>
        /// Turns points into a fill ratio: 30 of 60 gives 0.5 and sets comboCharge. When the gauge
        /// is already full and the ratio is 1 or more, it clears comboCharge and returns without
        /// sound or animation. A ratio that reaches 1 from below plays the max sound effect.
        /// ComboChargeButtonDisable is handed to the gauge as its callback.
        /// </summary>
        public static void UpdateComboPoint(int cp, int maxCp)
        {
            if (!Instance.visible)
            {
                return;
            }

            var val = (float)cp / (float)maxCp;

            if (0 < val)
            {
                Instance.comboCharge = true;
            }

            if (Instance.sentaiComboPointGauge.GaugeImage.fillAmount >= 1.0f
                && val >= 1.0f)
            {
                Instance.comboCharge = false;
                return;
            }
            if (val >= 1.0f)
            {
                AtomSoundManager.PlaySe(SeCue.battle_vspmax);
            }

            BattleManager.UIControl.comboButton.PlayGaugeCharge();
            Instance.sentaiComboPointGauge.UpdateGauge(val, GadgetUi.ComboChargeButtonDisable);
        }

        public static void ComboChargeButtonEnable()
        {
            Instance.comboCharge = true;
            BattleManager.UIControl.UpdateEnableComboButton();
        }

        /// <summary>
        /// Keeps comboCharge true only while BattleComboManager reports pooled combo points. It
        /// also stops the button's charge effect and refreshes its enabled state.
        /// </summary>
        public static void ComboChargeButtonDisable()
        {
            Instance.comboCharge = BattleComboManager.isComboPoolPoint;
            BattleManager.UIControl.comboButton.StopGaugeCharge();
            BattleManager.UIControl.UpdateEnableComboButton();
        }

        public static void UpdateComboEmblem()
        {
            if (!Instance.visible)
            {
                return;
            }
        }

        /// <summary>
        /// Changes only y, keeping x, to move the medal folder up; DownMedalFolder sets the lower y
        /// the same way.
        /// </summary>
        public static void UpMedalFolder()
        {
            var cur = Instance.medalFolderRoot.anchoredPosition;
            cur.y = 106;
            Instance.medalFolderRoot.anchoredPosition = cur;
        }

        public static void DownMedalFolder()
        {
            var cur = Instance.medalFolderRoot.anchoredPosition;
            cur.y = 67;
            Instance.medalFolderRoot.anchoredPosition = cur;
        }

        /// <summary>
        /// Requires a non-null FieldMasterSentai, unlike Init. It updates the field logo and
        /// reinitialises the sentai change UI.
        /// </summary>
        public static void ChangeGadget()
        {
            Instance.gadgetSentaiId = BattleManager.FieldMasterSentai.sid;
            BattleManager.UIControl.fieldSentaiLogoUi.ChangeLogo(Instance.gadgetSentaiId);
            BattleManager.UIControl.sentaiChangeUi.Init();
        }

        /// <summary>
        /// Falls back to sentai 0 when the id isn't in the owned Legendia list. Each sprite is
        /// replaced only when a non-null one is found, so missing art keeps the previous sprite.
        /// The change logo becomes transparent when it has no sprite, because a Unity Image without
        /// a sprite draws a plain rectangle.
        /// </summary>
        public static void UpdateGadget(int sentaiId)
        {
            var legendiaList = LegendiaManager.GetLegendia();

            int dataCount = legendiaList.Count;
            bool isHadSentai = false;
            for (int i = 0; i < dataCount; i++)
            {
                if (legendiaList[i].uLegendia.mLegendia.sid == sentaiId)
                {
                    isHadSentai = true;
                }
            }
            if (!isHadSentai)
            {
                sentaiId = 0;
            }

            Sprite cover = SentaiLogoManager.GetSentaiHpCover(sentaiId);
            if (cover != null)
            {
                Instance.hpBarCover.sprite = cover;
            }

            Sprite flash = SentaiLogoManager.GetSentaiGadgetFlashRed(sentaiId);
            if (flash != null)
            {
                Instance.gadgetFlash.sprite = flash;
            }
            Sprite flashYellow = SentaiLogoManager.GetSentaiGadgetFlashYellow(sentaiId);
            if (flashYellow != null)
            {
                BattleManager.UIControl.sentaiChangeUi.GadgetFlash.sprite = flashYellow;
            }

            Instance.sentaiChangeLogo.sprite = SentaiLogoManager.GetSentaiLogo(sentaiId);
            Instance.sentaiChangeLogo.color = Instance.sentaiChangeLogo.sprite != null ? Color.white : Color.clear;
        }

        /// <summary>
        /// List.Reverse changes the caller's list in place, so the last unit fills the first medal.
        /// With 2 units and 5 medals, medals 0 and 1 show units 1 and 0, and 2 to 4 are hidden.
        /// </summary>
        public static void SetMedal(List<BattleUnit> units)
        {
            units.Reverse();
            for (int i = 0; i < Instance.medals.Length; i++)
            {
                if (i < units.Count)
                {
                    var ch = units[i].card.mCharacter;
                    Instance.medals[i].SetEmblem((Character.Color)ch.color, ch.sid);
                    Instance.medals[i].gameObject.SetActive(true);
                }
                else
                {
                    Instance.medals[i].gameObject.SetActive(false);
                }
            }
        }

        public static void VisibleMedal(bool visible)
        {
            foreach (EmblemModel medal in Instance.medals)
            {
                medal.gameObject.SetActive(visible);
            }
        }

        public static bool ChangingSentai
        {
            set
            {
                Instance.changingSentai = value;
            }
            get
            {
                return Instance.changingSentai;
            }
        }

        /// <summary>
        /// Stops every uTweener on the two soul recovery labels, makes them transparent and
        /// deactivates them. EndSentaiChange reactivates them but leaves alpha at 0 until the next
        /// soul gain tweens them in.
        /// </summary>
        public static void StartSentaiChange()
        {
            Instance.changingSentai = true;

            //Sentai変化演出中はTween系を止めてしまうバグがあるので、
            //演出が終わるまで稼働させないようにする
            var comps = new List<uTools.uTweener>();
            comps.AddRange(Instance.soulRecoverAmount.GetComponents<uTools.uTweener>());
            comps.AddRange(Instance.soulRecoverHighlight.GetComponents<uTools.uTweener>());
            for (int i = 0; i < comps.Count; ++i)
            {
                comps[i].Stop();
            }

            var color = Instance.soulRecoverAmount.color;
            color.a = 0;
            Instance.soulRecoverAmount.color = color;
            color = Instance.soulRecoverHighlight.color;
            color.a = 0;
            Instance.soulRecoverHighlight.color = color;

            Instance.soulRecoverAmount.gameObject.SetActive(false);
            Instance.soulRecoverHighlight.gameObject.SetActive(false);
        }

        public static void EndSentaiChange()
        {
            Instance.changingSentai = false;

            Instance.soulRecoverAmount.gameObject.SetActive(true);
            Instance.soulRecoverHighlight.gameObject.SetActive(true);
        }

        private bool changingSentai = false;
        private bool comboCharge = false;

        public static bool ComboCharge
        {
            get
            {
                return Instance.comboCharge;
            }
        }

        /// <summary>
        /// Clamps to the table range; for example, 1 and 2 replay the first state and 7 becomes 5.
        /// It restarts from normalized time 0 on any layer (-1), then plays the badge sound.
        /// </summary>
        public static void PlayMedalGetAnimation(int count)
        {
            count = Mathf.Clamp(count, 0, 5);
            Instance.medalGetAnimator.Play(MedalGetStateName[count], -1, 0f);
            AtomSoundManager.PlaySe(SeCue.battle_badgeobtain);
        }

        public static void PlayGadgetDeckAnimation()
        {
            Instance.gadgetDeckAnimator.Play(GadgetDeckStateName, -1, 0f);
        }

        /// <summary>
        /// Needs a uTweenAlpha on both the soul text and the recovery gauge. Stopping resets both
        /// colours to white, so they don't stay at a partial alpha.
        /// </summary>
        public static void SoulFlash(bool active)
        {
            var tweenAlpha = Instance.soul.GetComponent<uTools.uTweenAlpha>();
            var gaugeTweenAlpha = Instance.soulRecoveryGauge.GetComponent<uTools.uTweenAlpha>();

            if (active)
            {
                tweenAlpha.enabled = true;
                tweenAlpha.Play(uTools.PlayDirection.Forward);
                gaugeTweenAlpha.enabled = true;
                gaugeTweenAlpha.Play(uTools.PlayDirection.Forward);
            }
            else
            {
                Instance.soul.color = Color.white;
                tweenAlpha.Stop();
                Instance.soulRecoveryGauge.GaugeImage.color = Color.white;
                gaugeTweenAlpha.Stop();
            }
        }

        /// <summary>
        /// Fills every medal with Character.Color.RED and id 1 and shows it, whatever units are in
        /// play.
        /// </summary>
        public static void SetMedal()
        {
            EmblemModel[] emblems = Instance.medals;
            foreach (EmblemModel emblem in emblems)
            {
                emblem.SetEmblem(Character.Color.RED, 1);
                emblem.gameObject.SetActive(true);
            }
        }
    }
}
