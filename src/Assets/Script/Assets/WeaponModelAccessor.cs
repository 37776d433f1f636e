/*
 * Controls a weapon model attached to a unit. It covers where the model attaches, name lookup of
 * its bones, which of its sub-models show for a display ID, and its tint. Bones are indexed the
 * first time a lookup asks for them. Animations are mapped to display IDs by hash, and
 * GetDisplayAnimationWeaponId returns an ID in the form SetDisplay takes. SetColor changes the
 * ColorBlender's default colour, and LateUpdate copies the blended colour to every renderer's
 * material whenever color.Update returns true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
    /// <summary>
    /// 武器モデル：取り付け位置、ボーン、アニメーションごとの表示、色
    /// </summary>
    public class WeaponModelAccessor : CustomMonoBehaviour
    {
        /// <summary>取り付けるボーン名（空ならユニットの直下）</summary>
        public string attachNode;
        public Vector3 attachPosition;
        public Vector3 attachRotation;

        /// <summary>表示を切り替えるモデル（表示IDの順）</summary>
        [SerializeField]
        private List<GameObject> models = new List<GameObject>();

        /// <summary>
        /// Each weapon has its own blender, starting from white.
        /// </summary>
        protected ColorBlender _color = new ColorBlender(Color.white);
        public ColorBlender color { get { return _color; } }

        /// <summary>アニメーション(ShortHash) => 表示ID</summary>
        private Dictionary<int, int> displayAnimationHashes = new Dictionary<int, int>();

        /// <summary>
        /// This stays null until the first bone lookup; it is keyed by the hash of the bone name.
        /// </summary>
        private Dictionary<int, Transform> bones;
        private List<Material> materials;

        public Character.Color colorType { get; private set; }

        private void InitBones()
        {
            if (bones != null)
            {
                return;
            }
            bones = new Dictionary<int, Transform>();
            // The search includes inactive children and this object itself. When several share a
            // name, the first found is kept. Bones added after the first lookup are not indexed.
            foreach (Transform bone in GetComponentsInChildren<Transform>(true))
            {
                int hash = bone.name.GetHashCode();
                if (!bones.ContainsKey(hash))
                {
                    bones.Add(hash, bone);
                }
            }
        }

        public bool ContainsBone(string name)
        {
            InitBones();
            return bones.ContainsKey(name.GetHashCode());
        }

        public Transform GetBone(string name)
        {
            InitBones();
            Transform bone;
            return bones.TryGetValue(name.GetHashCode(), out bone) ? bone : null;
        }

        public void AddDisplayAnimationHash(int hash, int id)
        {
            // Registering a hash again replaces its ID.
            displayAnimationHashes[hash] = id;
        }

        public void RemoveDisplayAnimationHash(int hash)
        {
            displayAnimationHashes.Remove(hash);
        }

        /// <summary>アニメーションで表示するID、表示しないなら -1</summary>
        public int GetDisplayAnimationWeaponId(int hash)
        {
            int id;
            // A hash that was never registered yields -1.
            return displayAnimationHashes.TryGetValue(hash, out id) ? id : -1;
        }

        public void SetDisplay(bool isDisplay, int id)
        {
            // The whole object is toggled first, so passing false hides every sub-model regardless
            // of id.
            gameObject.SetActive(isDisplay);
            for (int i = 0; i < models.Count; i++)
            {
                if (models[i] != null)
                {
                    // A sub-model shows when displaying and it is the indexed one, or id is
                    // negative, or id is past the end. With 3 models, id 1 shows only index 1,
                    // while id -1 or 5 shows all three. Null slots are skipped.
                    models[i].SetActive(isDisplay && (i == id || id < 0 || models.Count <= id));
                }
            }
        }

        public void SetColor(Character.Color colorType)
        {
            this.colorType = colorType;
            // Only the default colour changes here; the blender moves toward it and LateUpdate
            // applies the result.
            color.defaultColor = GetColor(colorType);
        }

        private static Color GetColor(Character.Color colorType)
        {
            switch (colorType)
            {
                case Character.Color.RED: return Color.red;
                case Character.Color.BLUE: return Color.blue;
                case Character.Color.YELLOW: return Color.yellow;
                case Character.Color.PINK: return new Color(1f, 0.5f, 0.75f);
                case Character.Color.GREEN: return Color.green;
                case Character.Color.BLACK: return Color.black;
                case Character.Color.ORANGE: return new Color(1f, 0.5f, 0f);
                case Character.Color.PURPLE: return new Color(0.6f, 0.2f, 0.8f);
                case Character.Color.GOLD: return new Color(1f, 0.85f, 0.3f);
                case Character.Color.SILVER: return new Color(0.75f, 0.75f, 0.8f);
                // Any colour not listed falls back to white.
                default: return Color.white;
            }
        }

        void LateUpdate()
        {
            // Material work is skipped on frames when the blender reports nothing to apply.
            if (!color.Update(Time.deltaTime))
            {
                return;
            }
            // Renderers are collected once, on the first applied change, so ones added later are
            // not tinted. Reading renderer.material gives each renderer its own material instance.
            if (materials == null)
            {
                materials = new List<Material>();
                foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
                {
                    materials.Add(renderer.material);
                }
            }
            for (int i = 0; i < materials.Count; i++)
            {
                materials[i].color = color.color;
            }
        }
    }
}
