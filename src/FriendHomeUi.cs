/*
 * Builds the friend home screen. Five card slots are cloned from a prefab during asset preloading,
 * then filled from a shuffled copy of the current deck. A 3D model with a weapon and idle motion
 * is loaded for each slot and laid out in an arc. Start creates the master data tables and resets
 * the legendia and battle record managers. Shuffle drives each refresh by starting ModelCreate,
 * which loads models slot by slot under a hidden root and then starts ModelPosition to place and
 * reveal them. Initialize destroys the previous models before reshuffling.
 */
namespace Sentai
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using System.Collections;

    public class FriendHomeUi : CustomMonoBehaviour,
            IEventSystemHandler,
    IPreLoadAssetSettingEvent
    {
        [SerializeField]
        private Button deckButton;

        [SerializeField]
        private Button backButton;

        public event System.Action OnClickDeckEvent;

        public event System.Action OnClickCloseEvent;

        [SerializeField]
        private LayoutGroup cardArea;

        [SerializeField]
        private FriendCardData cardPrefab;

        /// <summary>
        /// One entry per card slot, filled once in OnPreLoadAssetSetting; ModelCreate builds one
        /// model per entry in the same order.
        /// </summary>
        private List<FriendCardData> cardDataList = new List<FriendCardData>();

        /// <summary>
        /// Models spawned by ModelCreate; Initialize destroys and clears them so a reshuffle does
        /// not add a second set.
        /// </summary>
        private List<GameObject> modelObjectList = new List<GameObject>();

        [SerializeField]
        private Transform modelRoot;

        [SerializeField]
        private RuntimeAnimatorController homeController;

        void Start()
        {
            MsgPackData<MasterDataCard, MCard>.CreateInstance(EMasterIndex.CARD);
            MsgPackData<MasterDataSkill, MSkill>.CreateInstance(EMasterIndex.SKILL);
            MsgPackData<MasterDataCharacter, MCharacter>.CreateInstance(EMasterIndex.CHARACTER);
            MsgPackData<MasterDataSentai, MSentai>.CreateInstance(EMasterIndex.SENTAI);
            MsgPackData<MasterDataLegendia, MLegendia>.CreateInstance(EMasterIndex.LEGENDIA);
            MsgPackData<MasterDataLegendiaCondition, MLegendiaCondition>.CreateInstance(EMasterIndex.LEGENDIA_CONDITION);
            MsgPackData<MasterDataLegendiaEffect, MLegendiaEffect>.CreateInstance(EMasterIndex.LEGENDIA_EFFECT);
            MsgPackData<MasterDataLegendiaTarget, MLegendiaTarget>.CreateInstance(EMasterIndex.LEGENDIA_TARGET);
            MsgPackData<MasterDataWeaponMotion, MWeaponMotion>.CreateInstance(EMasterIndex.WEAPON_MOTION);

            LegendiaManager.Init();

            // 戦闘順列表をゼロクリア
            BattleRecordManager.Init();

        }

        /// <summary>
        /// 仮のカードを表示する
        /// </summary>

        public IEnumerator OnPreLoadAssetSetting()
        {
            List<UserCardDto> deckCards = DeckManager.GetCurrentDeck();

            // The slot count is fixed at five here, and Shuffle fills each slot by index, so the
            // current deck must hold at least five cards.
            for (int i = 0; i < 5; i++)
            {
                FriendCardData cardData = GameObject.Instantiate<FriendCardData>(cardPrefab);
                cardData.transform.SetParent(this.cardArea.transform, false);
                cardDataList.Add(cardData);
            }

            cardPrefab.gameObject.SetActive(false);

            // Shuffle starts ModelCreate, which hides modelRoot before its first yield; the next
            // line hides it again until ModelPosition shows it.
            Shuffle();

            modelRoot.gameObject.SetActive(false);

            yield break;
        }

        public void Initialize()
        {
            var max = modelObjectList.Count;

            for (int i = 0; i < max; i++)
            {
                GameObject.Destroy(modelObjectList[i]);

            }

            modelObjectList.Clear();

            Shuffle();
        }

        private void Shuffle()
        {
            List<UserCardDto> cardData = DeckManager.GetCurrentDeck();

            List<UserCardDto> dataList = new List<UserCardDto>();

            var max = cardData.Count;

            // Copies the deck so the shuffle below reorders a local list, not the list DeckManager
            // returned.
            for (int i = 0; i < max; i++)
            {
                var data = cardData[i];

                dataList.Add(data);
            }


            // Random.Range with int bounds excludes max, so j is in 0..Count-1; each index swaps
            // with any index, possibly itself.
            for (int i = 0; i < dataList.Count; i++)
            {
                // i要素とランダム要素で値を入れ替えて上げる

                var j = this.Random(0, dataList.Count);

                // 交換
                var tmp = dataList[i];

                dataList[i] = dataList[j];

                dataList[j] = tmp;
            }

            //表示
            for (int i = 0; i < cardDataList.Count; i++)
            {
                // A null callback means clicks on these slots report nothing.
                cardDataList[i].Initialize(dataList[i], null);
            }

            StartCoroutine(ModelCreate());
        }

        public IEnumerator ModelCreate()
        {

            modelRoot.gameObject.SetActive(false);

            var max = cardDataList.Count;

            for (int i = 0; i < max; i++)
            {
                // Looks the card up again by the slot's StrId, so the model matches what
                // Initialize displayed in that slot.
                var card = MasterDataCard.GetUserCardData(cardDataList[i].StrId);

                var character = card.mCharacter;

                var modelPath = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.unit, character.model);

                var motionPath = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, character.model + "_1000");
                // The motion path has its ch20_wo_ substring replaced by ch20_wof_ before loading;
                // the other paths are used as built.
                motionPath = motionPath.Replace("ch20_wo_", "ch20_wof_");

                var bswmId = card.mCard.bswmId1;

                // Any sex value other than FEMALE counts as male when choosing the weapon wait
                // clip name.
                var isMale = !(character.sex == (int)Character.SexType.FEMALE);

                var weaponMotion = MasterDataWeaponMotion.GetWeaponMotionData(bswmId);

                var weaponPath = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, weaponMotion.wModel1);

                var weaponMotionPath = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, SentaiUtility.GetClipName(weaponMotion.waitMotion, isMale, -1));

                List<string> pathList = new List<string>();
                pathList.Add(motionPath);
                pathList.Add(weaponPath);
                pathList.Add(weaponMotionPath);
                pathList.Add(modelPath);

                // Waits for all four assets of this slot before instantiating, so slots load one
                // after another rather than in parallel.
                yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray()));

                GameObject model = GameObject.Instantiate(ResourceManager.GetAsset<GameObject>(modelPath));

                UnitModelAccessor modelAccessor = model.GetComponent<UnitModelAccessor>();

                model.transform.SetParent(this.modelRoot, false);

                GameObject weapon = GameObject.Instantiate(ResourceManager.GetAsset<GameObject>(weaponPath));

                WeaponModelAccessor weaponAccessor = weapon.GetComponent<WeaponModelAccessor>();

                modelAccessor.AddWeapon(weaponMotion.wModel1, weaponAccessor);

                int hash = AnimatorUtility.GetHash(AnimatorHash.Idle);
                modelAccessor.SetAnimationWeaponDisplay(hash, weaponMotion.wModel1, 0);

                // Each model gets its own override controller built on homeController, so
                // replacing the Idle clip below affects only this model.
                AnimatorOverrideController overrideController1 = new AnimatorOverrideController();
                overrideController1.runtimeAnimatorController = this.homeController;

                modelAccessor.SetController(overrideController1);

                AnimationClip clip = ResourceManager.GetAsset<AnimationClip>(weaponMotionPath);
                modelAccessor.SetAnimation("Idle", clip);

                modelObjectList.Add(model);
            }

            // Started rather than yielded, so ModelCreate ends without waiting for the positioning
            // to finish.
            StartCoroutine(ModelPosition());
        }

        public IEnumerator ModelPosition()
        {
            var total = modelObjectList.Count;
            var cnt = total;

            modelRoot.gameObject.SetActive(true);


            foreach (var model in modelObjectList)
            {
                cnt--;

                // cnt runs from total-1 down to 0, so x steps 0.8 apart centred on 0, and z drops
                // by 0.8 per step away from the middle. With five models, the first sits at (1.6,
                // 0, -4.1), the middle at (0, 0, -2.5) and the last at (-1.6, 0, -4.1).
                Vector3 pos = new Vector3(-0.4f * (total - 1) + 0.8f * cnt, 0, -2.5f + Mathf.Abs((total - 1) / 2f - cnt) * -0.8f);

                model.transform.localPosition = pos;

                UnitModelAccessor modelAccessor = model.GetComponent<UnitModelAccessor>();

                modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Idle), 0f);

                modelAccessor.emission.AddFlashEffect(0.5f, Color.white, ColorBlender.BlendType.Add);

            }

            yield return new WaitForSeconds(0.5f);
        }

        private int Random(int min, int max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        public void OnClickDeck()
        {
            // Null when no listener is subscribed, in which case the click is ignored.
            if (OnClickDeckEvent != null)
            {
                OnClickDeckEvent();
            }
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public void onClickClose()
        {
            if (OnClickCloseEvent != null)
            {
                OnClickCloseEvent();
            }
        }
    }
}
