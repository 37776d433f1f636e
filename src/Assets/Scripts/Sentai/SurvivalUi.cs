/*
 * Drives the survival stage screen. It holds energy, remaining distance, days, time of day and
 * weather, shows them in texts and a gauge, and moves a SplineController along the route. Button
 * presses are only forwarded as events; SurvivalManager picks a SurvivalEvent and passes it back
 * to UpdateSurvival, which applies distance, healing and stamina cost, advances the time of day
 * and rerolls the weather. UpdateDistance sets a target spline position, and UpdatePlayerPostion,
 * called each frame, steps toward it. Reaching zero distance, or running out of days at night,
 * opens a dialog whose OK resets the stage and raises OnClickBackEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;

namespace Sentai
{
    /// <summary>
    /// [SurvivalUi]
    /// サバイバルのステージ画面UI操作クラス
    /// </summary>
    public class SurvivalUi : CustomMonoBehaviour
    {
        /// <summary>
        /// Upper bound for energy: healing is clamped to it, and every gauge update in this class
        /// passes it as the maximum.
        /// </summary>
        public static readonly int MAX_ENERGY = 100;

        [SerializeField]
        Button moveButton;

        [SerializeField]
        Button searchButton;

        [SerializeField]
        Button restButton;

        [SerializeField]
        Button itemButton;

        [SerializeField]
        Button backButton;

        [SerializeField]
        Button playerButton;

        [SerializeField]
        Button checkPointButton;

        //ステージ名
        [SerializeField]
        Text stageText;

        //時間帯表示
        [SerializeField]
        Text timeZoneText;

        //状況表示
        [SerializeField]
        Text conditionText;

        //日数表示
        [SerializeField]
        Text daysText;

        //距離表示
        [SerializeField]
        Text distanceText;

        //エナジー表示
        [SerializeField]
        Text energyText;

        //エナジーインジケータ
        [SerializeField]
        FilledGauge energyGauge;

        //結果表示
        [SerializeField]
        GameObject resultObject;

        //結果表示
        [SerializeField]
        Text resultText;

        //暗転
        [SerializeField]
        private GameObject filter;

        //ライン
        [SerializeField]
        CurvyUISpline curve;

        [SerializeField]
        SplineController playerSplineController;

        [SerializeField]
        Transform modelRoot;

        [SerializeField]
        RuntimeAnimatorController runtimeAnimatorController;

        /// <summary>
        /// Index into TimeZoneType; UpdateTimeZone wraps it from Night back to Morning.
        /// </summary>
        int timeZoneId = 0;

        /// <summary>
        /// Index into ConditionType, rerolled at random by every UpdateSurvival call.
        /// </summary>
        int conditionId = 0;

        /// <summary>
        /// Remaining distance; it counts down from checkDistance and is clamped at zero.
        /// </summary>
        float distance = 0;

        int days = 0;

        int energy = 0;

        /// <summary>
        /// Starting distance, kept so that progress can be expressed as a fraction of the spline.
        /// </summary>
        float checkDistance = 0;

        GameObject modelObject;

        /// <summary>
        /// Target spline position in the range 0 to 1, the share of the route covered: with 15.6 at
        /// the start and 5.6 left, it is (15.6 - 5.6) / 15.6, about 0.64.
        /// </summary>
        float modelPosition = 0;

        /// <summary>
        /// Current spline position while moving; each UpdatePlayerPostion call adds 0.01 until it
        /// passes modelPosition.
        /// </summary>
        float moveCounter = 0;

        /// <summary>
        /// True while the controller is still heading for modelPosition; UpdatePlayerPostion
        /// returns at once when it is false.
        /// </summary>
        bool isMove = false;

        public event Action OnClickMoveEvent;

        public event Action OnClickSearchEvent;

        public event Action OnClickRestEvent;

        public event Action OnClickItemEvent;

        public event Action OnClickBackEvent;

        public event Action OnClickPlayerEvent;

        public event Action OnClickCheckPointEvent;

        /// <summary>
        /// Start applies the same starting values as a restart, and that path also calls
        /// Initialize.
        /// </summary>
        void Start()
        {
            Reset();
        }

        public void Initialize()
        {
            resultObject.SetActive(false);
            SetActiveFilter(false);
            curve.Clear();
            // Rebuilds the route from six fixed points; Reset places the player button at x
            // -390.8, next to the first point.
            curve.Add(new Vector3(-390.0f, -66.0f), new Vector3(-277.0f, 95.0f), new Vector3(-109.0f, -85.0f), new Vector3(33.0f, -32.0f), new Vector3(160.0f, -109.0f), new Vector3(328.0f, -21.0f));
            //非表示中(ギブアップ)はモデルを作り直せないので今のモデルを使う
            if (!gameObject.activeInHierarchy) return;
            // The old model is destroyed and the reference cleared before the rebuild starts, so
            // PlayAnimation skips its calls until ModelCreate assigns the new model.
            Destroy(modelObject);
            modelObject = null;
            StartCoroutine(ModelCreate());
        }

        public void Reset()
        {
            // Only x is reset; y and z keep their scene values.
            Vector3 v = playerButton.gameObject.transform.localPosition;
            playerButton.gameObject.transform.localPosition = new Vector3(-390.8f, v.y, v.z);

            // Both values start equal at 15.6. checkDistance is the divisor in UpdateDistance, so
            // it must stay above zero.
            distance = checkDistance = 15.6f;
            timeZoneId = 0;
            conditionId = 0;
            days = 5;
            energy = 100;

            timeZoneText.text = "朝";
            distanceText.text = distance.ToString();
            daysText.text = days.ToString();
            UpdateImmediateDeckEnergy(energy, MAX_ENERGY);
            // Initialize runs last, so the model is rebuilt after the counters are reset; when the
            // object is inactive, Initialize rebuilds only the route and keeps the current model.
            Initialize();
        }

        /// <summary>
        /// Builds the player model from the deck's start card. It resolves asset paths for the
        /// model, a motion clip, the run clip, the weapon and the weapon's wait clip, and loads all
        /// five in one batch. It then instantiates the model and the weapon and sets the Idle and
        /// Run clips on an override controller. modelRoot stays hidden until the clips are set, and
        /// modelObject is assigned only at the end.
        /// </summary>
        IEnumerator ModelCreate()
        {
            modelRoot.gameObject.SetActive(false);

            //モデル取得用IDの作成
            UserCardDto cardDto = DeckManager.GetStartCard();
            MCharacter character = cardDto.mCharacter;
            // Any sex value other than FEMALE counts as male when clip names are chosen.
            bool isMale = (character.sex != (int)Character.SexType.FEMALE);
            string modelName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.unit, character.model);
            string motionName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, character.model + "_1000");
            motionName = motionName.Replace("ch20_wo_", "ch20_wof_");
            string moveMotionName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, SentaiUtility.GetClipName("ch00_run", isMale));
            int bswmId = cardDto.mCard.bswmId1;
            MWeaponMotion weaponMotion = MasterDataWeaponMotion.GetWeaponMotionData(bswmId);
            string weaponName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, weaponMotion.wModel1);
            string weaponMotionName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, SentaiUtility.GetClipName(weaponMotion.waitMotion, isMale));

            List<string> pathList = new List<string>();
            pathList.Add(motionName);
            pathList.Add(moveMotionName);
            pathList.Add(weaponName);
            pathList.Add(weaponMotionName);
            pathList.Add(modelName);

            //リソース読み込み
            yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray()));

            //モデル作成
            GameObject model = Instantiate(ResourceManager.GetAsset<GameObject>(modelName));
            UnitModelAccessor modelAccessor = model.GetComponent<UnitModelAccessor>();
            // Passing false keeps the model's local position, rotation and scale, so it is placed
            // relative to modelRoot.
            model.transform.SetParent(modelRoot, false);

            //武器作成
            GameObject weapon = Instantiate(ResourceManager.GetAsset<GameObject>(weaponName));
            WeaponModelAccessor weaponAccessor = weapon.GetComponent<WeaponModelAccessor>();
            modelAccessor.AddWeapon(weaponMotion.wModel1, weaponAccessor);
            int hash = AnimatorUtility.GetHash(AnimatorHash.Idle);
            modelAccessor.SetAnimationWeaponDisplay(hash, weaponMotion.wModel1, 0);

            //アニメーション読み込み
            AnimatorOverrideController overrideController = new AnimatorOverrideController();
            // A new override controller over the shared base controller gives this model its own
            // clip overrides.
            overrideController.runtimeAnimatorController = runtimeAnimatorController;
            modelAccessor.SetController(overrideController);
            AnimationClip clip = ResourceManager.GetAsset<AnimationClip>(weaponMotionName);
            modelAccessor.SetAnimation("Idle", clip);
            clip = ResourceManager.GetAsset<AnimationClip>(moveMotionName);
            modelAccessor.SetAnimation("Run", clip);

            //アニメーション反映
            modelRoot.gameObject.SetActive(true);
            modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Idle), 0.0f);

            //再生と同時に毎回表示されるので
            modelAccessor.emission.AddFlashEffect(0.5f, Color.white, ColorBlender.BlendType.Add);

            modelObject = model;
        }

        void PlayAnimation(AnimatorHash hash)
        {
            // Does nothing before the model exists or while it is being rebuilt.
            if (modelObject == null) return;
            UnitModelAccessor accessor = modelObject.GetComponent<UnitModelAccessor>();
            accessor.PlayAnimation(AnimatorUtility.GetHash(hash), 0.0f);
        }

        void UpdateTimeZone()
        {
            // Stepping past Night wraps to Morning and costs a day: from Night, the next call
            // shows Morning and lowers days from 5 to 4.
            timeZoneId++;
            if (timeZoneId > (int)TimeZoneType.Night)
            {
                timeZoneId = (int)TimeZoneType.Morning;
                UpdateDays();
            }

            // An unknown id logs an error and leaves the text empty.
            string timeZone = string.Empty;
            TimeZoneType type = (TimeZoneType)timeZoneId;
            switch (type)
            {
                case TimeZoneType.Morning:
                    timeZone = "朝";
                    break;
                case TimeZoneType.Noon:
                    timeZone = "昼";
                    break;
                case TimeZoneType.Night:
                    timeZone = "夜";
                    break;
                default:
                    Debug.LogError("時間帯IDが存在しません。");
                    break;
            }
            //時間帯の更新
            timeZoneText.text = timeZone;
        }

        void UpdateCondition()
        {
            // The int overload of Range excludes max, so this gives 0 to 3, one value for each of
            // the four handled conditions.
            conditionId = Random(0, 4);

            string condition = string.Empty;
            ConditionType type = (ConditionType)conditionId;
            switch (type)
            {
                case ConditionType.Sunny:
                    condition = "晴れ";
                    break;
                case ConditionType.Cloud:
                    condition = "曇り";
                    break;
                case ConditionType.Rain:
                    condition = "雨";
                    break;
                case ConditionType.Snow:
                    condition = "雪";
                    break;
                default:
                    Debug.LogError("状況IDが存在しません。");
                    break;
            }
            //状況の更新
            conditionText.text = condition;
        }

        void UpdateDays()
        {
            // There is no lower bound here; UpdateSurvival ends the game once days is at zero or
            // below at Night.
            days--;
            //日数の更新
            daysText.text = days.ToString();
        }

        void UpdateDistance(int value)
        {
            // The clamp keeps the ratio below from going over 1: with 15.6 left, a move of 20
            // leaves 0, and modelPosition becomes 1.
            distance = distance - value;
            if (distance < 0)
            {
                distance = 0;
            }

            //残り距離の更新
            distanceText.text = distance.ToString();
            modelPosition = (checkDistance - distance) / checkDistance;
            // Movement starts again from wherever the controller is now, so a new move during an
            // animation carries on from that point.
            moveCounter = playerSplineController.Position;
            isMove = true;
        }

        public void UpdatePlayerPostion()
        {
            if (!isMove)
            {
                return;
            }

            // Each call adds 0.01, so speed depends on how often this is called: covering 0.25 of
            // the route takes 25 calls. The last step can overshoot the target, and the else
            // branch then snaps to it exactly.
            if (moveCounter <= modelPosition)
            {
                moveCounter += 0.01f;
                playerSplineController.Position = moveCounter;
            }
            else
            {
                playerSplineController.Position = modelPosition;
                PlayAnimation(AnimatorHash.Idle);
                isMove = false;
                // Arrival is checked only after the controller stops, so the clear dialog waits
                // for the movement to finish.
                if (distance <= 0)
                {
                    StartCoroutine(Dialog("ステージクリア", "目的地に到着しました。"));
                }
            }
        }

        void UpdateEnergyGauge(int current, int max)
        {
            energyGauge.UpdateGauge(current, max);
        }

        public void UpdateImmediateDeckEnergy(int current, int max)
        {
            energyGauge.UpdateImmediateGauge(current, max);
        }

        public void UpdateSurvival(SurvivalEvent data)
        {
            // Builds the result text line by line: first the event's own text, then a distance
            // line and a heal line when those values are positive.
            string result = data.resultText + "\n";
            if (data.distance > 0)
            {
                UpdateDistance(data.distance);
                result += data.distance.ToString() + "km進みました。\n";
                PlayAnimation(AnimatorHash.Run);
            }
            if (data.heal > 0)
            {
                // Healing is clamped at MAX_ENERGY: 90 plus 30 gives 100.
                energy += data.heal;
                if (energy > MAX_ENERGY)
                {
                    energy = MAX_ENERGY;
                }
                result += "SSSエナジーを" + data.heal.ToString() + "回復しました。\n";
            }
            if (data.stamina > 0)
            {
                // Stamina is not clamped here; move and search call EnergyCheck beforehand, which
                // refuses a cost above current energy.
                energy -= data.stamina;
            }
            UpdateEnergyGauge(energy, MAX_ENERGY);
            // Every applied event, rest included, advances the time of day once and rerolls the
            // weather.
            UpdateTimeZone();
            UpdateCondition();

            resultText.text = result;
            resultObject.SetActive(true);
            // Days drops to 0 on the wrap to Morning, and the game ends on the event that brings
            // the time back to Night.
            if (days <= 0 && timeZoneId == (int)TimeZoneType.Night)
            {
                StartCoroutine(Dialog("ゲームオーバー", "目的地に到着することができませんでした。"));
            }
        }

        public bool EnergyCheck(int value)
        {
            // Only a cost strictly greater than energy fails, so a cost equal to current energy is
            // allowed and leaves energy at 0. On failure a one-button system dialog opens and the
            // method returns false.
            if (value > energy)
            {
                SystemDialog.OpenDialogOneButton(string.Empty, "SSSエナジーが足りません。", () => SystemDialog.CloseDialog());
                return false;
            }
            return true;
        }

        int Random(int min, int max)
        {
            // Inside this class, the name Random binds to this method, so the full name
            // UnityEngine.Random is needed to reach Range.
            return UnityEngine.Random.Range(min, max);
        }

        public void OnClickMove()
        {
            // The OnClick methods only raise their events when something has subscribed; the game
            // logic that answers them is in SurvivalManager.
            if (OnClickMoveEvent != null)
            {
                OnClickMoveEvent.Invoke();
            }
        }

        public void OnClickSearch()
        {
            if (OnClickSearchEvent != null)
            {
                OnClickSearchEvent.Invoke();
            }
        }

        public void OnClickRest()
        {
            if (OnClickRestEvent != null)
            {
                OnClickRestEvent.Invoke();
            }
        }

        public void OnClickItem()
        {
            if (OnClickItemEvent != null)
            {
                OnClickItemEvent.Invoke();
            }
        }

        public void OnClickBack()
        {
            if (OnClickBackEvent != null)
            {
                OnClickBackEvent.Invoke();
            }
        }

        public void OnClickPlayer()
        {
            if (OnClickPlayerEvent != null)
            {
                OnClickPlayerEvent.Invoke();
            }
        }

        public void OnClickCheckPoint()
        {
            if(OnClickCheckPointEvent != null)
            {
                OnClickCheckPointEvent.Invoke();
            }
        }

        public void SetActiveFilter(bool active)
        {
            filter.SetActive(active);
        }

        /// <summary>
        /// Darkens the screen and waits one second, then shows a one-button dialog whose OK resets
        /// the stage.
        /// </summary>
        IEnumerator Dialog(string title, string msg)
        {
            SetActiveFilter(true);
            yield return new WaitForSeconds(1.0f);
            SystemDialog.OpenDialogOneButton(title, msg, OnClickOk);
        }

        void OnClickOk()
        {
            // Reset runs in the close callback, then OnClickBackEvent is raised, and
            // SurvivalManager turns it into a move to the survival top scene.
            SystemDialog.CloseDialog(() =>
            {
                Reset();
                if (OnClickBackEvent != null)
                {
                    OnClickBackEvent.Invoke();
                }
            });

        }
    }
}
