/*
 * Drives a character model's presentation. Awake maps bone transforms, renderer materials,
 * hand-shape meshes and equipment-swap renderers once; later calls switch animations, weapon
 * visibility and hand shapes, and tint every material. Weapons, effects, bones and swap renderers
 * are all keyed by the hash code of their name strings, so every lookup must use the same
 * spelling. PlayAnimation and ClossFadeAnimation both reset swap renderers and hands before
 * applying each weapon's display for the new state. A crossfade also sets a flag that LateUpdate
 * clears once the transition ends, applying the destination state's weapon display. Update feeds
 * the TimeControl's scale into the Animator speed and its delta into the color blenders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Sentai
{
    public class UnitModelAccessor : CustomMonoBehaviour
    {
        /// <summary>
        /// Inspector entry that links one renderer to one or more weapon names; Awake splits
        /// weaponName on commas, so a single renderer can be hidden by several weapons.
        /// </summary>
        [Serializable]
        public class EquipModelSetting
        {
            /// <summary>
            /// Comma-separated weapon names, matched exactly, so a space after a comma becomes part
            /// of the next name.
            /// </summary>
            public string weaponName;
            /// <summary>
            /// Renderer whose GameObject is deactivated while any of the listed weapons is
            /// displayed.
            /// </summary>
            public UnityEngine.Renderer equipObject;
        }

        /// <summary>
        /// Member names must equal the GameObject names of hand meshes, because InitRenderer parses
        /// them with Enum.Parse. Each member's position (LHAND_00 = 0 through RHAND_20 = 19) is its
        /// bit index in the hand-shape mask.
        /// </summary>
        public enum HandShape
        {
            // 左手
            LHAND_00,   // 指8本上向き
            LHAND_01,   // 指5本上向き
            LHAND_02,   // 指9本上向き - 親指は少し上向き
            LHAND_03,   // 指5本上向き - くの字
            LHAND_04,   // 指5本上向き - キャノンショット
            LHAND_05,   // 指4本上向き - キャノンショット（小指２本立て） - 親指は少し上向き
            LHAND_06,   // 人差し指立て
            LHAND_10,   // 握りこぶし  - 上向き
            LHAND_11,   // 握りこぶし  - 横向き
            LHAND_20,   // 指5本上向き
            // 右手
            RHAND_00,   // 指8本上向き
            RHAND_01,   // 指5本上向き
            RHAND_02,   // 指9本上向き - 親指は少し上向き
            RHAND_03,   // 指5本上向き - くの字
            RHAND_04,   // 指5本上向き - キャノンショット
            RHAND_05,   // 指4本上向き - キャノンショット（小指２本立て） - 親指は少し上向き
            RHAND_06,   // 人差し指立て
            RHAND_10,   // 握りこぶし  - 上向き
            RHAND_11,   // 握りこぶし  - 横向き
            RHAND_20,   // 指5本上向き
        }
        /// <summary>
        /// Single-bit masks built from HandShape positions, e.g. LHAND_02_FLAG = 1 &lt;&lt; 2 = 4
        /// and RHAND_02_FLAG = 1 &lt;&lt; 12 = 4096, so the default mask used for the resting hands
        /// is 4100.
        /// </summary>
        public enum HandShapeFlag
        {
            // 左手
            LHAND_00_FLAG = 0x0001 << (int)HandShape.LHAND_00,   // 指8本上向き
            LHAND_01_FLAG = 0x0001 << (int)HandShape.LHAND_01,   // 指5本上向き
            LHAND_02_FLAG = 0x0001 << (int)HandShape.LHAND_02,   // 指9本上向き - 親指は少し上向き
            LHAND_03_FLAG = 0x0001 << (int)HandShape.LHAND_03,   // 指5本上向き - くの字
            LHAND_04_FLAG = 0x0001 << (int)HandShape.LHAND_04,   // 指5本上向き - キャノンショット
            LHAND_05_FLAG = 0x0001 << (int)HandShape.LHAND_05,   // 指4本上向き - キャノンショット（小指２本立て） - 親指は少し上向き
            LHAND_06_FLAG = 0x0001 << (int)HandShape.LHAND_06,   // 人差し指立て
            LHAND_10_FLAG = 0x0001 << (int)HandShape.LHAND_10,   // 握りこぶし  - 上向き
            LHAND_11_FLAG = 0x0001 << (int)HandShape.LHAND_11,   // 握りこぶし  - 横向き
            LHAND_20_FLAG = 0x0001 << (int)HandShape.LHAND_20,   // 指5本上向き
            /// <summary>
            /// Bits 0 through 9, value 1023.
            /// </summary>
            LHAND_ALL_FLAG = LHAND_00_FLAG | LHAND_01_FLAG | LHAND_02_FLAG | LHAND_03_FLAG | LHAND_04_FLAG | LHAND_05_FLAG | LHAND_06_FLAG | LHAND_10_FLAG | LHAND_11_FLAG | LHAND_20_FLAG,
            // 右手
            RHAND_00_FLAG = 0x0001 << (int)HandShape.RHAND_00,   // 指8本上向き
            RHAND_01_FLAG = 0x0001 << (int)HandShape.RHAND_01,   // 指5本上向き
            RHAND_02_FLAG = 0x0001 << (int)HandShape.RHAND_02,   // 指9本上向き - 親指は少し上向き
            RHAND_03_FLAG = 0x0001 << (int)HandShape.RHAND_03,   // 指5本上向き - くの字
            RHAND_04_FLAG = 0x0001 << (int)HandShape.RHAND_04,   // 指5本上向き - キャノンショット
            RHAND_05_FLAG = 0x0001 << (int)HandShape.RHAND_05,   // 指4本上向き - キャノンショット（小指２本立て） - 親指は少し上向き
            RHAND_06_FLAG = 0x0001 << (int)HandShape.RHAND_06,   // 人差し指立て
            RHAND_10_FLAG = 0x0001 << (int)HandShape.RHAND_10,   // 握りこぶし  - 上向き
            RHAND_11_FLAG = 0x0001 << (int)HandShape.RHAND_11,   // 握りこぶし  - 横向き
            RHAND_20_FLAG = 0x0001 << (int)HandShape.RHAND_20,   // 指5本上向き
            /// <summary>
            /// Bits 10 through 19, value 1023 &lt;&lt; 10 = 1047552.
            /// </summary>
            RHAND_ALL_FLAG = RHAND_00_FLAG | RHAND_01_FLAG | RHAND_02_FLAG | RHAND_03_FLAG | RHAND_04_FLAG | RHAND_05_FLAG | RHAND_06_FLAG | RHAND_10_FLAG | RHAND_11_FLAG | RHAND_20_FLAG,
        }

        /// <summary>Animatorコンポーネント</summary>
        [SerializeField]
        protected UnityEngine.Animator _anim;

        /// <summary>残像演出作成Coroutine</summary>
        protected UnityEngine.Coroutine createAfterImage;

        /// <summary>クロスフェード開始直前のアニメーションステート</summary>
        protected int prepareHash;

        /// <summary>クロスフェード開始直前のアニメーション経過時間</summary>
        protected float prepareTime;

        /// <summary>クロスフェード中だったか</summary>
        protected bool isCrossfade;

        /// <summary>ColorBlender</summary>
        protected ColorBlender _color = new ColorBlender(Color.white);
        /// <summary>ColorBlender</summary>
        protected ColorBlender _emission = new ColorBlender(Color.black);

        /// <summary>装備状態時に非表示にするオブジェクトのリスト</summary>
        [SerializeField]
        protected List<EquipModelSetting> equipModelSettings = new List<EquipModelSetting>();

        /// <summary>マテリアルリスト</summary>
        protected List<Material> materials = new List<Material>();

        /// <summary>ハンドシェイプオブジェクト</summary>
        protected Dictionary<HandShape, GameObject> handShapes = new Dictionary<HandShape, GameObject>();

        /// <summary>ハンドシェイプフラグ</summary>
        protected ulong handShapeFlag = (ulong)(HandShapeFlag.LHAND_02_FLAG | HandShapeFlag.RHAND_02_FLAG);

        /// <summary>ボーンリスト</summary>
        protected Dictionary<int, Transform> bones = new Dictionary<int, Transform>();

        /// <summary>装備中の武器管理オブジェクト</summary>
        protected Dictionary<int, WeaponModelAccessor> weapons = new Dictionary<int, WeaponModelAccessor>();

        /// <summary>付与されているエフェクトクラス</summary>
        protected Dictionary<int, EffectPlayer> effects = new Dictionary<int,EffectPlayer>();

        /// <summary>武器に対応する非表示モデルリスト</summary>
        protected Dictionary<int, List<Renderer>> equipModels = new Dictionary<int, List<Renderer>>();

        /// <summary>タイムコントロール</summary>
        protected TimeControl _timeControl = new TimeControl();


        public UnityEngine.Animator anim
        {
            get
            {
                return _anim;
            }
        }

        /// <summary>
        /// Main tint blender; UpdateColor writes its color to every collected material's color.
        /// </summary>
        public ColorBlender color
        {
            get
            {
                return _color;
            }
        }

        /// <summary>
        /// Emission blender, starting black; UpdateColor writes it to each material's emission
        /// property.
        /// </summary>
        public ColorBlender emission
        {
            get
            {
                return _emission;
            }
        }

        /// <summary>更新時間制御コンポーネント</summary>
        public TimeControl timeControl
        {
            get
            {
                return _timeControl;
            }

            // Replaced only through SetTimeControl, which also hooks the speed callback.
            private set
            {
                _timeControl = value;
            }
        }

        /// <summary>
        /// Replaces the Animator reference only; bones, materials and hand shapes collected in
        /// Awake are not re-read.
        /// </summary>
        public void Init(UnityEngine.Animator anim)
        {
            _anim = anim;
        }

        /// <summary>
        /// Registers a weapon under the hash of its name, hides it, and attaches it to the root or
        /// to a bone. A duplicate name throws from Dictionary.Add, and an attachNode naming no bone
        /// found in Awake throws KeyNotFoundException.
        /// </summary>
        public void AddWeapon(string name, WeaponModelAccessor weapon)
        {
            weapons.Add(name.GetHashCode(), weapon);
            // Starts hidden; visibility is decided later per animation state through
            // GetDisplayAnimationWeaponId.
            weapon.SetDisplay(false, -1);

            // 装備モデル制御

            if (string.IsNullOrEmpty(weapon.attachNode))
            {
                // worldPositionStays false keeps the weapon's local position and rotation as
                // authored, now relative to the root.
                weapon.transform.SetParent(this.transform, false);
            }
            else
            {
                weapon.transform.SetParent(bones[weapon.attachNode.GetHashCode()], false);
                // Offsets are applied after parenting, so they are relative to the bone.
                weapon.transform.localPosition = weapon.attachPosition;
                weapon.transform.localEulerAngles = weapon.attachRotation;
            }
        }

        /// <summary>
        /// Returns null for a null, empty or unregistered name, unlike GetBone, which throws.
        /// </summary>
        public WeaponModelAccessor GetWeapon(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;

            var id = name.GetHashCode();
            if (!weapons.ContainsKey(id)) return null;
            
            return weapons[id];
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name not found under model/reference.
        /// </summary>
        public Transform GetBone(string name)
        {
            int hash = name.GetHashCode();
            return bones[hash];
        }

        public bool ContaintsWeapon(string name)
        {
            return weapons.ContainsKey(name.GetHashCode());
        }

        /// <summary>
        /// Builds the lookup tables once: bones, the material list and the swap renderers per
        /// weapon, then hand shapes through InitRenderer.
        /// </summary>
        void Awake()
        {
            // Bones are searched only under model/reference; if it is missing, the bone table
            // stays empty and any later bone lookup fails.
            var tran = transform.Find("model/reference");
            if (tran == null) Debug.LogError("model/referenceがみつからない");
            else
            {
                // The result includes the reference transform itself; two transforms with the same
                // name make bones.Add throw.
                var transforms = tran.GetComponentsInChildren<Transform>();

                if (transforms == null) Debug.LogError("model/referenceにTransformがみつからない");
                else
                {
                    var count = transforms.Length;
                    for (var i = 0; i < count; ++i)
                    {
                        var child = transforms[i];
                        bones.Add(child.gameObject.name.GetHashCode(), child);
                    }
                }
            }

            // Includes inactive children, so hidden hand shapes and equipment are tinted too.
            var renderers = this.GetComponentsInChildren<Renderer>(true);

            //--- マテリアルリストを取得
            var cnt = renderers.Length;
            for (var i = 0; i < cnt; ++i)
            {
                // Renderer.materials returns per-renderer instances, so tints written later affect
                // only this model.
                materials.AddRange(renderers[i].materials);
            }

            //--- 武装状態非表示オブジェクトを取得しておく
            var equipCount = equipModelSettings.Count;
            for (int i = 0; i < equipCount; i++)
            {
                // ひとつのオブジェクトに複数の武器対応を持つ場合に対応
                EquipModelSetting setting = equipModelSettings[i];

                // Example: "Sword,Shield" puts the same renderer into both the "Sword" list and
                // the "Shield" list.
                string[] weaponNames = setting.weaponName.Split(',');
                for (int j = 0; j < weaponNames.Length; ++j)
                {
                    string targetWeaponName = weaponNames[j];

                    //--- 装備表示対象のリストを取得
                    int weaponId = targetWeaponName.GetHashCode();
                    List<Renderer> overrideList;
                    // The first mention of a weapon name creates its list; later settings append
                    // to it.
                    if (!equipModels.ContainsKey(weaponId))
                    {
                        overrideList = new List<Renderer>();
                        equipModels.Add(weaponId, overrideList);
                    }
                    else
                    {
                        overrideList = equipModels[weaponId];
                    }
                    //--- 武装状態でKillするオブジェクトを取得する
                    overrideList.Add(setting.equipObject);
                }
            }

            InitRenderer();
        }

        /// <summary>
        /// Registers every renderer object whose name exactly matches a HandShape member and shows
        /// it only if its bit is set in handShapeFlag; other LHAND- or RHAND-prefixed objects are
        /// switched off. Dictionary.Add rejects a second object with the same name, and Awake
        /// already calls this, so another call on the same hierarchy throws.
        /// </summary>
        public void InitRenderer()
        {
            var renderers = gameObject.GetComponentsInChildren<UnityEngine.Renderer>(true);
            var count = renderers.Length;
            for (var i = 0; i < count; ++i)
            {
                var renderer = renderers[i];
                var go = renderer.gameObject;
                if (Enum.IsDefined(typeof(HandShape), go.name))
                {
                    // Example: an object named "RHAND_10" parses to position 17 and is shown only
                    // when bit 17 (131072) is set.
                    HandShape name = (HandShape)Enum.Parse(typeof(HandShape), go.name);
                    handShapes.Add(name, go);
                    go.SetActive(((ulong)handShapeFlag & (0x0001UL << (int)name)) != 0);
                }
                else if (go.name.StartsWith("LHAND") ||
                        go.name.StartsWith("RHAND"))
                {
                    // Switched off and never registered, so SetHandShape cannot turn these back
                    // on.
                    go.SetActive(false);
                }
                var smr = renderer as UnityEngine.SkinnedMeshRenderer;
                if (smr != null)
                {
                    // Skinned meshes keep recomputing bounds while off screen, so an animated pose
                    // that moves outside the original bounds is still drawn.
                    smr.updateWhenOffscreen = true;
                }
            }
        }

        /// <summary>
        /// Runs every frame, so a speed set directly on the Animator elsewhere is overwritten by
        /// the TimeControl scale.
        /// </summary>
        private void Update()
        {
            anim.speed = this.timeControl.totalTimeScale;
            UpdateColor(this.timeControl.deltaTime);
        }

        /// <summary>
        /// Completes a crossfade started by ClossFadeAnimation once layer 0 is no longer in
        /// transition.
        /// </summary>
        void LateUpdate()
        {
            if (isCrossfade && !anim.IsInTransition(0))
            {
                // クロスフェードが終わっていたら、クロスフェード後の状態に武器を表示するか設定する
                var info = anim.GetCurrentAnimatorStateInfo(0);
                // Short name hash of the destination state, matched against each weapon's display
                // table.
                var currentHash = info.shortNameHash;
                foreach (var weapon in weapons)
                {
                    var index = weapon.Value.GetDisplayAnimationWeaponId(currentHash);
                    
                    // An index of -1 hides the weapon; any other value shows it with that id.
                    weapon.Value.SetDisplay(index > -1, index);

                    // Swap renderers are only hidden here, never reactivated; the next
                    // PlayAnimation or ClossFadeAnimation turns them back on.
                    if (index > -1 && equipModels.ContainsKey(weapon.Key))
                    {
                        // 武装対象オブジェクトがあればにあれば非表示にする
                        for (int i = 0; i < equipModels[weapon.Key].Count; i++)
                        {
                            equipModels[weapon.Key][i].gameObject.SetActive(false);
                        }
                   }
                }
                // Cleared so this weapon pass runs once per crossfade.
                isCrossfade = false;
            }
        }

        /// <summary>更新コンポーネント差し替え</summary>
        public void SetTimeControl(TimeControl timeControl)
        {
            //--- 停止コントロール切り替え
            this.timeControl = timeControl;
            //--- スピード変更コールバック設定
            timeControl.timeScaleChangeCallback =
                delegate(TimeControl x)
                {
                    // Pushes each new scale to the Animator at once instead of waiting for the
                    // next Update.
                    anim.speed = x.totalTimeScale;
                    return;
                };
        }

        /// <summary>
        /// Rebind rebuilds the Animator's bindings and resets its state for the new controller.
        /// </summary>
        public void SetController(UnityEngine.RuntimeAnimatorController controller)
        {
            anim.runtimeAnimatorController = controller;
            anim.Rebind();
        }

        // クリップの差し替え
        public void SetAnimation(string stateName, UnityEngine.AnimationClip clip)
        {
            // Only an AnimatorOverrideController can swap clips; with any other controller the
            // call does nothing.
            var overrideController = anim.runtimeAnimatorController as UnityEngine.AnimatorOverrideController;

            // ControllerがOverrideControllerの場合の処理
            if (overrideController != null && overrideController[stateName] != clip)
            {
                // Rebinds only when the clip actually changes, so a repeated call does not reset
                // the Animator.
                overrideController[stateName] = clip;
                anim.Rebind();
            }
        }

        /// <summary>
        /// Hard-switches to a state. It shows all swap renderers, resets the hands, sets each
        /// weapon's display for the target state, then restarts the Animator in that state at
        /// normalized time `time` (0 = start, 0.5 = halfway).
        /// </summary>
        public void PlayAnimation(int hash, float time = 0f)
        {
            // 装備モデル制御 - 再生するアニメーションで武装モデルを非表示にする

            var cnt = equipModelSettings.Count;
            for (int i = 0; i < cnt; i++)
            {
                // Every swap renderer is shown first; SetDisplayWeapon then hides those tied to a
                // weapon that this state displays.
                equipModelSettings[i].equipObject.gameObject.SetActive(true);
            }

            // Default hands: mask 4100, bits 2 and 12.
            SetHandShape((ulong)(HandShapeFlag.LHAND_02_FLAG | HandShapeFlag.RHAND_02_FLAG));
            
            foreach (var weapon in weapons)
            {
                var index = weapon.Value.GetDisplayAnimationWeaponId(hash);
                // Example: a weapon whose table maps this hash to 2 is shown with id 2 and its
                // swap renderers are hidden; one returning -1 is hidden.
                SetDisplayWeapon(weapon.Key, weapon.Value, index > -1, index);
            }

            // Rebind resets the state machine, so Play starts cleanly from the requested state.
            anim.Rebind();
            anim.Play(hash, 0, time);
        }

        /// <summary>
        /// Blends from the current state into `hash` over `blend` (normalized duration), starting
        /// the target at normalized offset `time`. Rebind resets the Animator, so the current state
        /// and its normalized time are captured first and replayed before the crossfade; the blend
        /// therefore begins from the visible pose. isCrossfade is set so LateUpdate applies the
        /// destination state's weapon display when the transition ends.
        /// </summary>
        public void ClossFadeAnimation(int hash, float blend = 0.5f, float time = 0f)
        {
            // 装備モデル制御

            var cnt = equipModelSettings.Count;
            for (int i = 0; i < cnt; i++)
            {
                equipModelSettings[i].equipObject.gameObject.SetActive(true);
            }

            SetHandShape((ulong)(HandShapeFlag.LHAND_02_FLAG | HandShapeFlag.RHAND_02_FLAG));

            //--- クロスフェードなので、クロスフェード直前の武器状態を維持する
            var info = anim.GetCurrentAnimatorStateInfo(0);
            // Captured before Rebind, which would otherwise lose the current state.
            var prepareHash = info.shortNameHash;
            var prepareTime = info.normalizedTime;

            foreach (var weapon in weapons)
            {
                var index = weapon.Value.GetDisplayAnimationWeaponId(hash);
                // Display is first set for the target state, which also hides the swap renderers
                // of weapons the target shows.
                SetDisplayWeapon(weapon.Key, weapon.Value, index > -1, index);
            }

            anim.Rebind();
            anim.Play(prepareHash, 0, prepareTime);
            // Advances the Animator by 0.001 seconds so the replayed state is evaluated before the
            // crossfade starts from it.
            anim.Update(0.001f);
            // CrossFade's duration and offset are both normalized to state length, not seconds.
            anim.CrossFade(hash, blend, 0, time);

            //--- 武器に対する表示制御 - Animation[ShortHash] => WeaponModelAccessor
            //--- Animatorでクロスフェード中は全体のステートしか取れないため、クロスフェード開始直前のステートでSetDisplayにはいる

            foreach (var weapon in weapons.Values)
            {
                // Second pass against the source state: a weapon hidden there is hidden again for
                // the blend, so during the fade a weapon is visible only if both source and target
                // show it.
                var index = weapon.GetDisplayAnimationWeaponId(prepareHash);
                
                if (index <= -1) // クロスフェード前のステートでは、非表示だったパーツは、フェード中は非表示にならないように
                {
                    weapon.SetDisplay(index > -1, index);
                }
            }
            isCrossfade = true;
        }

        /// <summary>
        /// Unknown names are ignored; id defaults to 0.
        /// </summary>
        public void SetDisplayWeapon(string weaponName, bool isDisplay, int id = 0)
        {
            var key = weaponName.GetHashCode();
            WeaponModelAccessor weapon = null;
            if (weapons.TryGetValue(key, out weapon))
            {
                SetDisplayWeapon(key, weapon, isDisplay, id);
            }
        }

        /// <summary>
        /// Hiding a weapon leaves its swap renderers as they are; only showing it changes them.
        /// </summary>
        private void SetDisplayWeapon(int hash, WeaponModelAccessor weapon, bool isDisplay, int id)
        {
            weapon.SetDisplay(isDisplay, id);

            if (isDisplay && equipModels.ContainsKey(hash))
            {
                // 武装対象オブジェクトがあればにあれば非表示にする
                for (int i = 0; i < equipModels[hash].Count; i++)
                {
                    equipModels[hash][i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Toggles the Animator's GameObject, and with it everything under that object.
        /// </summary>
        public void SetDisplay(bool isDisplay)
        {
            anim.gameObject.SetActive(isDisplay);
        }

        /// <summary>
        /// Materials are written only when a blender's Update returns true, so frames in which it
        /// returns false cost no material writes.
        /// </summary>
        public void UpdateColor(float deltaTime = 0)
        {
            if (color.Update(deltaTime))
            {
                var cnt = materials.Count;
                for (var i = 0; i < cnt; ++i)
                {
                    materials[i].color = color.color;
                }
            }
            if (emission.Update(deltaTime))
            {
                var cnt = materials.Count;
                for (var i = 0; i < cnt; ++i)
                {
                    // Uses the property ID cached by ModelUtility rather than the string name.
                    materials[i].SetColor(ModelUtility.GetHash(MaterialParamHash._Emission), emission.color);
                }
            }
        }

        /// <summary>
        /// Returns the first material, in collection order, whose name begins with the given text,
        /// or null if none does. Prefix matching lets "Body" find an instanced name such as "Body
        /// (Instance)".
        /// </summary>
        public UnityEngine.Material GetMaterial(string materialName)
        {
            return materials.Find(x => x.name.StartsWith(materialName));
        }

        /// <summary>
        /// Example: LHAND_10_FLAG | RHAND_10_FLAG = 128 + 131072 = 131200 shows only those two
        /// fists. Bits with no registered object are ignored but still stored.
        /// </summary>
        public void SetHandShape(ulong shapeFlag)
        {
            foreach (var item in handShapes)
            {
                item.Value.SetActive(((ulong)shapeFlag & (0x0001UL << (int)item.Key)) != 0);
            }

            // Stored so that a later InitRenderer applies the same mask.
            handShapeFlag = shapeFlag;
        }

        /// <summary>
        /// During a transition this reads the next state, so the result describes where the
        /// Animator is heading, not the state fading out.
        /// </summary>
        public float GetActiveAnimationNormalizeTime()
        {
            UnityEngine.AnimatorStateInfo info;

            if (anim.IsInTransition(0))
            {
                info = anim.GetNextAnimatorStateInfo(0);
            }
            else
            {
                info = anim.GetCurrentAnimatorStateInfo(0);
            }
            // normalizedTime counts loops, so 1.5 means one and a half plays.
            return info.normalizedTime;
        }

        /// <summary>
        /// Length in seconds of the destination state while transitioning, otherwise of the current
        /// state.
        /// </summary>
        public float GetActiveAnimationTotalTime()
        {
            UnityEngine.AnimatorStateInfo info;

            if (anim.IsInTransition(0))
            {
                info = anim.GetNextAnimatorStateInfo(0);
            }
            else
            {
                info = anim.GetCurrentAnimatorStateInfo(0);
            }
            return info.length;
        }

        public string GetActiveAnimationName()
        {
            UnityEngine.AnimatorClipInfo[] infos;

            if (anim.IsInTransition(0))
            {
                infos = anim.GetNextAnimatorClipInfo(0);
            }
            else
            {
                infos = anim.GetCurrentAnimatorClipInfo(0);
            }
            // Returns "None" when layer 0 reports no clip or the first clip is null.
            return infos.Length > 0 && infos[0].clip != null ? infos[0].clip.name : "None";
        }

        /// <summary>
        /// `hash` must be a short name hash (Animator.StringToHash of the bare state name); a
        /// full-path hash will not match.
        /// </summary>
        public bool CheckActiveAnimationType(int hash)
        {
            UnityEngine.AnimatorStateInfo info;

            if (anim.IsInTransition(0))
            {
                info = anim.GetNextAnimatorStateInfo(0);
            }
            else
            {
                info = anim.GetCurrentAnimatorStateInfo(0);
            }
            return info.shortNameHash == hash;
        }

        /// <summary> エフェクト制御: エフェクトプレイヤーをアタッチ済みであるか</summary>
        public bool IsAttachEffect(string effectName)
        {
            var key = effectName.GetHashCode();
            return effects.ContainsKey(key);
        }

        /// <summary> エフェクト制御: エフェクトプレイヤーを登録 </summary>
        public void AttachEffect(string effectName, EffectPlayer effect, string boneName = "")
        {
            // A second attach under an existing name is ignored, leaving the new effect unparented
            // and untracked.
            if (!IsAttachEffect(effectName))
            {
                effects.Add( effectName.GetHashCode(), effect);

                // A missing or unknown bone name falls back to the model root.
                if (!string.IsNullOrEmpty(boneName) && bones.ContainsKey(boneName.GetHashCode()))
                {
                    effect.transform.SetParent(bones[boneName.GetHashCode()], false);
                }
                else
                {
                    effect.transform.SetParent(transform, false);
                }
                // Forced to unit scale after parenting; with worldPositionStays false, the effect
                // then takes on the parent's scale.
                effect.transform.localScale = Vector3.one;
            }
        }

        /// <summary> エフェクト制御: 対象のエフェクトを消去する（デスポーンするか、エミッションを停止するかを指定可能） </summary>
        public void RemoveEffect(string effectName, bool isStopEmission = false)
        {
            var key = effectName.GetHashCode();
            if (effects.ContainsKey(key))
            {
                EffectPlayer effect = effects[key];
                // Removed from the table first, so the same name can be attached again right away.
                effects.Remove(key);
                // Either stops emission through SetEnableEmission or despawns the effect.
                if (isStopEmission)
                {
                    effect.SetEnableEmission(false, true);
                }
                else
                {
                    effect.Despawn();
                }
            }
        }

        /// <summary> エフェクト制御: 管理しているすべてのエフェクトを消去する </summary>
        public void RemoveAllEffect()
        {
            // Always despawns, unlike RemoveEffect's emission-stop option.
            foreach (var effect in effects)
            {
                effect.Value.Despawn();
            }
            effects.Clear();
        }

        /// <summary>
        /// アニメーションに対して表示する武器を登録する
        /// </summary>
        public void SetAnimationWeaponDisplay(int hash, string weaponName, int id)
        {
            // Ignored when the weapon is not registered, so this must follow AddWeapon.
            var key = weaponName.GetHashCode();
            if (weapons.ContainsKey(key))
            {
                weapons[key].AddDisplayAnimationHash(hash, id);
            }
        }

        /// <summary>
        /// 一つのアニメーションに対して設定した武器表示テーブルを全武器から削除する
        /// </summary>
        public void ResetAnimationWeaponDisplay(int hash)
        {
            foreach (var weapon in weapons.Values)
            {
                weapon.RemoveDisplayAnimationHash(hash);
            }
        }

        /// <summary>
        /// Stops any running loop first, so at most one after-image coroutine runs.
        /// </summary>
        public void StartAfterImage(float afterImageTime, float afterImageInterval)
        {
            if (createAfterImage != null)
            {
                StopCoroutine(createAfterImage);
            }

            createAfterImage = StartCoroutine(AfterImageLoop(afterImageTime, afterImageInterval));
        }

        public void StopAfterImage()
        {
            if (createAfterImage != null)
            {
                StopCoroutine(createAfterImage);
                createAfterImage = null;
            }
        }

        /// <summary>
        /// Runs until StopCoroutine; WaitForSeconds follows Unity's Time.timeScale, not this
        /// model's TimeControl.
        /// </summary>
        IEnumerator AfterImageLoop(float afterImageTime, float afterImageInterval)
        {
            float startTime = Time.time;

            while (true)
            {
                CreateAfterImage(afterImageTime);
                // The first image is made immediately, before the first wait.
                yield return new WaitForSeconds(afterImageInterval);
            }
        }

        void CreateAfterImage(float afterImageTime)
        {
        }
    }
}
