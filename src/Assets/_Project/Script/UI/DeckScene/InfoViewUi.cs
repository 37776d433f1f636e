/*
 * Card strengthening view. It shows a card's stats and experience gauge and lets the player hold a
 * badge button to feed badges into the card. Initialize sorts and stores the needed badges, works
 * out the experience inside the current level and the experience left to the cap, and sets up the
 * badge slots. Each frame, Update either looks for a newly pressed slot or, while one is held,
 * grows the badge count within the badges owned, the mana available and the level's requirement.
 * It also previews level-ups on the gauge, and on release it sends a single upgrade request
 * through DeckManager. The completion callback re-runs Initialize from the server's card and lets
 * presses through again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    public class InfoViewUi : CustomMonoBehaviour
    {
        [SerializeField]
        private GameObject cardInfoArea;
        [SerializeField]
        private GameObject cardChainInfoPrefab;
        [SerializeField]
        private ScrollRect cardInfoScrollRect;
        [SerializeField]
        private Text lvText;
        [SerializeField]
        private Text hpText;
        [SerializeField]
        private Text attackText;
        [SerializeField]
        private Text defenceText;
        [SerializeField]
        private Text speedText;
        [SerializeField]
        private Text powerSourceText;
        [SerializeField]
        private Text powerSourceValueText;
        [SerializeField]
        private Text classText;
        [SerializeField]
        private Text equipNameText;
        [SerializeField]
        private Text equipDescriptionText;
        [SerializeField]
        private GameObject ObtainObject;

        /// <summary>
        /// Fraction of the remaining gap the gauge closes on each frame in GaugeUpdate.
        /// </summary>
        private float gaugeSpeed = 0.08f;

        [SerializeField]
        private EmblemModel[] sentaiIconModels;
        [SerializeField]
        private Text[] useBadgeCountText;
        [SerializeField]
        private UpgradeBadgeButton[] useBadgeRoot;
        [SerializeField]
        private Image[] useManaIcons;
        [SerializeField]
        private Text[] useManaText;
        [SerializeField]
        private Image[] useManaBacks;
        [SerializeField]
        private Image expGauge;

        [SerializeField]
        private Text expText;

        [SerializeField]
        private Text descriptionText;

        [SerializeField]
        private EffectPlayer levelUpEffectBase;


        private float gaugeParsent;


        /// <summary>
        /// Experience bookkeeping for the level being previewed. nowExp is the experience already
        /// inside the level and nextExp what the level needs. addExp is what the held badges give,
        /// and useExp is what previewed level-ups have consumed during this press. The gauge value
        /// is calcExp = nowExp + addExp - useExp.
        /// </summary>
        private int nowExp;
        private int nextExp;
        private int addExp;
        private int calcExp;
        private int useExp;

        private UserCardDto currentCard;

        private int levelMax;
        private int levelNow;
        /// <summary>
        /// Level shown on screen. It runs ahead of levelNow while level-ups are previewed, before
        /// the server confirms them.
        /// </summary>
        private int dispLevelNow;
        private int addLevel;

        private int useBadge;

        private List<NeedItemDto> needItemList;

        private List<int> fusionEmblemId = new List<int>();

        /// <summary>
        /// A value of -1 means no slot is held.
        /// </summary>
        private int selectBadgeIndex = -1;

        private List<MCardLevelUp> levelUpList;
        private List<MCardLevelUp> expTable;

        private UpgradeBadgeButton pressButton;

        /// <summary>
        /// True from the moment an upgrade is sent until its callback runs; while true, new presses
        /// are ignored.
        /// </summary>
        private bool isUpgrade;
        /// <summary>
        /// Limits the mana-short sound to once per press.
        /// </summary>
        private bool isManaSoundNotice;
        int useLimitBadge;

        /// <summary>
        /// Seconds of holding, shared with expenseBadge, that pace the repeating badge sound.
        /// </summary>
        float expenseTime;

        void Start()
        {
            expGauge.fillAmount = 0f;
        }

        public void Initialize(UserCardDto card, List<NeedItemDto> needItems, bool gaugeUpdate = true)
        {
            // Sorts the caller's list in place by ascending item id, which keeps the slot order
            // stable.
            needItems.Sort((NeedItemDto item1, NeedItemDto item2) =>
            {
                return item1.iid - item2.iid;
            });

            // Mana cost of one badge, read from an external constant that defaults to 50.
            badgeMana = TextManager.GetExternalConstText("StrengtheningMana",50);
            currentCard = card;
            var chara = card.mCharacter;

            levelUpList = MasterDataCardLevelUp.GetAllCardLevelUpData();
            expTable = UpgradeLib.GetExpTable(this.currentCard, levelUpList);

            levelNow = currentCard.tUserCard.level;
            levelMax = CardParam.CalcLimitLevel(currentCard);
            dispLevelNow = levelNow;


            // Subtracting the experience needed to reach the current level from the card's total
            // leaves the experience inside the current level.
            nowExp = currentCard.tUserCard.exp - UpgradeLib.CalcLevelPrevExp(expTable, levelNow);
            nextExp = UpgradeLib.GetNowLevelNextExp(expTable, dispLevelNow);
            useLimitBadge = 0;
            // useLimitBadge adds up the step requirements from the current level up to the cap and
            // subtracts the experience already held. For example, a card at level 3 of 5 with
            // steps of 100 and 150 and 40 experience in gives 250 - 40 = 210.
            for (var count = levelNow; count < levelMax; count++)
            {
                useLimitBadge += UpgradeLib.GetNowLevelNextExp(expTable, count);
            }
            useLimitBadge -= nowExp;
            

            calcExp = nowExp;
            addExp = 0;
            useExp = 0;
            useBadge = 0;

            StatusUpdate();


            // A copy of the list is kept. Ids above 1000 name an emblem by id minus 1000 (1003
            // gives 3); all other ids use emblem 0.
            needItemList = new List<NeedItemDto>();
            fusionEmblemId.Clear();
            for (int i=0; i<needItems.Count; i++)
            {
                needItemList.Add(needItems[i]);
                if (needItems[i].iid > 1000)
                {
                    fusionEmblemId.Add(needItems[i].iid-1000);
                }
                else
                {
                    fusionEmblemId.Add(0);
                }
            }

            // All slots are hidden first, then one per needed item is shown, up to the number of
            // emblem models. A slot is pressable only when at least one badge is owned and the
            // player has the mana for one badge.
            for (var count = 0; count < useBadgeRoot.Length; count++)
            {
                useBadgeRoot[count].gameObject.SetActive(false);
            }
            for (var count = 0; count < sentaiIconModels.Length; count++)
            {
                if (count >= needItemList.Count)
                {
                    break;
                }
                useBadgeRoot[count].gameObject.SetActive(true);
                sentaiIconModels[count].SetEmblem((Character.Color)chara.color, fusionEmblemId[count]);
                sentaiIconModels[count].gameObject.SetActive(true);
                sentaiIconModels[count].transform.parent.gameObject.SetActive(true);

                var ownCount = PlayerManager.GetItemCount(needItemList[count].iid);
                useBadgeCountText[count].text = ownCount.ToString();

                //マナ残量より，負荷量が多いならfalse
                var haveMana = PlayerManager.UserInfo.manaQuantity;
                var consMana = badgeMana;

                bool canUseBadge = ownCount > 0 && consMana <= haveMana;
                useBadgeRoot[count].GetComponent<Button>().interactable = canUseBadge;
                
                useBadgeRoot[count].SetColor((Character.Color)chara.color);
                
            }

            //マナアイコンを非アクティブに一応戻しておく
            for (var count = 0; count < useManaIcons.Length; count++)
            {
                useManaIcons[count].gameObject.SetActive(false);
            }
            for (var count = 0; count < useManaText.Length; count++)
            {
                useManaText[count].gameObject.SetActive(false);
            }
            for (var count = 0; count < useManaBacks.Length; count++)
            {
                useManaBacks[count].gameObject.SetActive(false);
            }

            BadgeCountUpdate();

            // Passing false keeps the current fill, so after an upgrade the gauge animates from
            // where it is instead of jumping to empty.
            if (gaugeUpdate)
            {
                expGauge.fillAmount = 0f;
            }
        }

        void Update()
        {

            // Nothing runs until Initialize has supplied a card.
            if (currentCard == null)
            {
                return;
            }

            string msg = "ボタンを押し続けてください";

            if (pressButton)
            {
                if (pressButton.IsPress)
                {
                    var data = MasterDataItem.GetItemData(needItemList[selectBadgeIndex].iid);
                    var dataEffect = MasterDataItemEffect.GetItemEffectData(data.itemEffectId);
                    if (dispLevelNow < levelMax)
                    {
                        // oneExp is the experience a single badge gives this card.
                        var oneExp = UpgradeLib.CalcExp(this.currentCard, data, dataEffect);
                        var mana = PlayerManager.UserInfo.manaQuantity;
                        var useMana = this.badgeMana * this.useBadge;

                        //アップグレード必要経験値より、バッジ増加許容数
                        pressButton.SetNextBadgeCount(nextExp);
                        // The held button reports how many badges it has counted. The count is
                        // capped by the badges owned and by how many whole badges the mana can pay
                        // for. For example, 10 owned and 230 mana at 50 each gives a cap of 4, and
                        // at the cap the button stops adding.
                        int itemCount = (int)this.pressButton.UseBadge;
                        if (itemCount >= Math.Min(PlayerManager.GetItemCount(this.needItemList[this.selectBadgeIndex].iid), mana / badgeMana))
                        {
                            pressButton.EnableAddBadge(false);
                        }
                        this.useBadge = Math.Min(itemCount, Math.Min(PlayerManager.GetItemCount(this.needItemList[this.selectBadgeIndex].iid), mana / badgeMana));

                        // useMana still holds the previous frame's cost. This loop lowers the
                        // count until that cost fits within the mana, stopping at zero.
                        while (useMana > mana)
                        {
                            this.useBadge--;
                            useMana = badgeMana * this.useBadge;
                            if (this.useBadge <= 0)
                            {
                                this.useBadge = 0;
                                break;
                            }
                        }
                        string restMana = (mana - useMana).ToString();
                        // With less mana than one badge costs, the remaining mana and the message
                        // turn red.
                        if (mana < badgeMana)
                        {
                            restMana = "<color=red>" + restMana + "</color>";
                            msg = "<color=red>Vマナが不足しています</color>";
                            if (!isManaSoundNotice)
                            {
                                AtomSoundManager.PlaySe(SeCue.strengthen_isshort);
                                isManaSoundNotice = true;
                            }
                        }

                        useManaText[selectBadgeIndex].text = restMana;
                        useManaIcons[selectBadgeIndex].gameObject.SetActive(true);
                        useManaText[selectBadgeIndex].gameObject.SetActive(true);
                        useManaBacks[selectBadgeIndex].gameObject.SetActive(true);

                        addExp = oneExp * this.useBadge;
                        calcExp = nowExp + addExp - useExp;

                        // Badges are removed until at most one overflows the level. With nowExp
                        // 40, nextExp 100 and 30 per badge, 4 badges give 160; this is trimmed to
                        // 3 (130) and then 2 (100), where it stops because 100 - 30 = 70 is below
                        // 100.
                        while (calcExp - oneExp >= nextExp)
                        {
                            this.useBadge--;
                            addExp = oneExp * this.useBadge;
                            calcExp = nowExp + addExp - useExp;
                        }
                        //いくらバッジを持とうと。。。
                        if (useBadge > useLimitBadge)
                        {
                            useBadge = useLimitBadge;
                        }
                        
                        BadgeCountUpdate();

                        // Each held frame adds its time to the shared timer and starts an
                        // expenseBadge waiter, so the light sound repeats roughly every half
                        // second while the button is held.
                        float time = Time.deltaTime;
                        expenseTime += time;
                        StartCoroutine(expenseBadge());
                    }
                    else
                    {
                        // At the level cap the held button can add no more badges.
                        pressButton.EnableAddBadge(false);
                    }
                }
                else
                {
                    // On release the badges are sent first, because Upgrade reads
                    // selectBadgeIndex; only afterwards is the selection cleared.
                    Upgrade();
                    useManaIcons[selectBadgeIndex].gameObject.SetActive(false);
                    useManaText[selectBadgeIndex].gameObject.SetActive(false);
                    useManaBacks[selectBadgeIndex].gameObject.SetActive(false);
                    pressButton = null;
                    addExp = 0;
                    useExp = 0;
                    selectBadgeIndex = -1;
                    isManaSoundNotice = false;
                }
                // A previewed level-up waits until the animated gauge is visually full, not merely
                // until calcExp reaches nextExp.
                if (calcExp >= nextExp && expGauge.fillAmount > 0.99f)
                {
                    LocalLevelUp();
                }

                if (descriptionText != null)
                {
                    descriptionText.text = "ボタンを押し続けてVカードを強化しましょう\n" + "戦隊バッジ１枚につきVマナを50消費します";
                }
            }
            else if (!isUpgrade)
            {
                // Only the first pressed slot is taken, and the shown level restarts from the
                // confirmed level.
                for (var count = 0; count < useBadgeRoot.Length; count++)
                {
                    if (useBadgeRoot[count].IsPress)
                    {
                        pressButton = useBadgeRoot[count];
                        selectBadgeIndex = count;
                        dispLevelNow = levelNow;
                        pressButton.EnableAddBadge(this.dispLevelNow < levelMax);
                        useExp = 0;
                        break;
                    }
                }
            }

            // The gauge keeps easing every frame, even when no slot is held.
            GaugeUpdate();
        }


        IEnumerator expenseBadge()
        {
            // Each waiter checks once per frame until the shared timer reaches 0.5 s. The first
            // waiter to see this resets the timer and plays the sound, so the others keep waiting
            // for the next half second.
            while (expenseTime < 0.5f)
            {
                yield return 0;
            }
            expenseTime = 0;
            AtomSoundManager.PlaySe(SeCue.Synthesis_light);
            yield break;
        }

        public void SetupManaIcon()
        {
            Sprite manaSprite = null;
            // The mana icon comes from the small ITEM icon set; if the texture fails to load, the
            // icons are given no sprite.
            var SmallImgPath = IconManager.smallIconTextureAssetPath("ITEM", 3);
            var manaTextureIcon = ResourceManager.GetAsset<Texture2D>(SmallImgPath);
            if (manaTextureIcon != null)
            {
                manaSprite = Sprite.Create(manaTextureIcon, new Rect(0f, 0f, (float)manaTextureIcon.width, (float)manaTextureIcon.height), new Vector2(0.5f, 0.5f));
            }

            for (int count = 0; count < needItemList.Count; count++)
            {
                useManaIcons[count].sprite = manaSprite;
            }
        }

        public void InitScroll()
        {
            // A value of 1 scrolls the info area to its top.
            cardInfoScrollRect.verticalNormalizedPosition = 1;
        }

        /// <summary>
        /// Stats are computed for dispLevelNow, so a previewed level shows its stats before the
        /// server confirms it. The class name falls back to a message when class 0 is not found.
        /// </summary>
        void StatusUpdate()
        {
            lvText.text = dispLevelNow.ToString()+"/"+ levelMax.ToString();
            hpText.text = CardParam.hpFromLevel(currentCard, dispLevelNow).ToString();
            attackText.text = CardParam.atkFromLevel(currentCard, dispLevelNow).ToString();
            defenceText.text = CardParam.defFromLevel(currentCard, dispLevelNow).ToString();
            speedText.text = CardParam.spdFromLevel(currentCard, dispLevelNow).ToString();
            powerSourceText.text = "パワー源";
            powerSourceValueText.text = "100";
            var classData = MasterDataClass.GetClassData(0);
            classText.text = (classData != null) ? classData.name : "クラス情報取得に失敗";
            equipNameText.text = "装備名";
            equipDescriptionText.text = "装備説明文";
            
            ObtainObject.SetActive(true);

            GaugeUpdate();
        }


        public void GaugeUpdate()
        {
            // The target fill is calcExp divided by nextExp, so 70/100 gives 0.7. The fill moves
            // 8% of the remaining gap each frame, which makes the speed depend on the frame rate.
            gaugeParsent = (float)calcExp / nextExp;
            expText.text = "(" + calcExp + "/" + nextExp + ")";
            expGauge.fillAmount = Mathf.Lerp(this.expGauge.fillAmount, gaugeParsent, this.gaugeSpeed);
        }

        public void GaugeReset()
        {
            expGauge.fillAmount = 0f;
        }


        void BadgeCountUpdate()
        {
            // The held slot shows the badges owned minus those queued in this press; every other
            // slot shows the plain owned count.
            for (int count = 0; count < needItemList.Count; count++)
            {
                int add = 0;
                if (selectBadgeIndex == count)
                {
                    add = useBadge;
                }

                int var = PlayerManager.GetItemCount(needItemList[count].iid) - add;
                useBadgeCountText[count].text = var.ToString() + "個";
            }
        }

        int badgeMana;

        /// <summary>
        /// Completes a previewed level. The rest of the step (nextExp - nowExp) is added to useExp,
        /// so calcExp starts again from 0 with the same badges. Continuing the example above, 2
        /// badges give 60 and useExp becomes 60, so calcExp is 0 on the next frame.
        /// </summary>
        void LocalLevelUp()
        {
            if (dispLevelNow >= levelMax)
            {
                return;
            }
            dispLevelNow++;
            useExp += (nextExp - nowExp);
            nowExp = 0;
            nextExp = UpgradeLib.GetNowLevelNextExp(expTable, dispLevelNow);
            calcExp = 0;
            //熟練度の経験値をユーザーの経験値と同じゲージで表示
            expGauge.fillAmount = 0f;
            StatusUpdate();

            // The effect is cloned from the template and placed under the template's grandparent,
            // keeping its local layout.
            var effect = Instantiate(levelUpEffectBase);
            effect.transform.SetParent(levelUpEffectBase.transform.parent.parent, false);
            effect.Play();
            AtomSoundManager.PlaySe(SeCue.strengthen_lvup);
        }

        /// <summary>
        /// Sends only the held slot's badges. The target level is dispLevelNow, plus one when
        /// experience has reached nextExp but the gauge has not yet triggered LocalLevelUp.
        /// </summary>
        void Upgrade()
        {
            if (useBadge <= 0)
            {
                return;
            }
            var list = new List<NeedItemDto>();
            var item = new NeedItemDto();
            item.iid = needItemList[this.selectBadgeIndex].iid;
            item.quantity = useBadge;
            list.Add(item);

            int localLevel = 0;
            if (calcExp >= nextExp)
            {
                localLevel = 1;
            }
            DeckManager.UpgradeCard(this.currentCard, list, this.dispLevelNow + localLevel, OnFusionOneOkComplete);
            // Set after sending, so that Update ignores new presses until the callback runs.
            isUpgrade = true;
        }


        /// <summary>
        /// Re-reads the card and rebuilds the view from it without clearing the gauge. The tutorial
        /// moves on to step 10 once step 9 is done and the card is above level 1.
        /// </summary>
        void OnFusionOneOkComplete()
        {
            currentCard = DeckManager.GetUserCardDataFromId(currentCard.mCard.cid);
            Initialize(currentCard, needItemList, false);
            if ( TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit9) &&
                !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit10) &&
                currentCard.tUserCard.level > 1 )
            {
                TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckEdit10);
            }

            isUpgrade = false;
        }
    }
}
