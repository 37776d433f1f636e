/*
 * Prepares and drives an animated scene effect prefab. InitPrefab runs on the prefab: it stores
 * the animator and clip, converts the shader of each distinct shared material by render type, and
 * removes the "materials" child. At runtime Awake plays the clip. Init then picks a male or female
 * form for each unit and tints that form's renderer materials by the unit's color. UpdateAnimation
 * moves the paused animator to an exact time. Play and UpdateAnimation both depend on an animator
 * state named "Effect", whose clip Play overrides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
    /// <summary>
    /// シーンエフェクト
    /// </summary>
    public class SceneEffect : CustomMonoBehaviour
    {
        /// <summary>
        /// エフェクト種別
        /// </summary>
        public enum EventType
        {
            None,       // なし
            PlaySE,     // SE再生
        }

        [Serializable]
        public class EffectNode
        {
            /// <summary>
            /// Looked up in the set and dictionary passed to Init to choose this node's form and
            /// tint.
            /// </summary>
            public int unitId;
            public GameObject baseNode;
            /// <summary>
            /// Optional; when null, Init keeps baseNode and skips the gender check for this unit.
            /// </summary>
            public GameObject femaleNode;

            /// <summary>
            /// 管理しているマテリアル
            /// </summary>
            [NonSerialized]
            public List<Material> materials = new List<Material>();
        }

        [Serializable]
        public class ColorSetting
        {
            public Character.Color colorType;
            /// <summary>
            /// Tint used when a unit's color equals colorType; a unit with no matching entry is
            /// tinted white.
            /// </summary>
            public Color color;
        }

        [SerializeField] private Animator anim;
        [SerializeField] private AnimationClip animationClip;
        [SerializeField] private List<EffectNode> nodes = new List<EffectNode>();
        [SerializeField] private List<ColorSetting> colorSettings = new List<ColorSetting>();
        [SerializeField] private List<AnimationEvent> animationEvents = new List<AnimationEvent>();

        // 初期化
        public void InitPrefab(Animator anim, AnimationClip animationClip)
        {
            this.anim = anim;
            this.animationClip = animationClip;

            // マテリアル修正
            Transform materialsNode = transform.Find("materials");
            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
            // Several renderers can share one material, and a second pass would convert it again.
            // A Standard opaque material would first become Unlit/Texture and then, on the second
            // pass, the blend shader.
            HashSet<Material> processedMaterials = new HashSet<Material>();
            for (int i = 0, iMax = renderers.Length; i < iMax; ++i)
            {
                Material material = renderers[i].sharedMaterial;
                if (!processedMaterials.Add(material))
                {
                    continue;
                }
                // Standard materials are mapped by renderer name and RenderType tag. A renderer
                // named "ADD_Glow" gets the additive shader, an empty or Opaque tag gets
                // Unlit/Texture, and any other tag gets the blend shader.
                if (material.shader.name == "Standard")
                {
                    var sMode = material.GetTag("RenderType", false);
                    if (renderers[i].name.ToLower().StartsWith("add_"))
                    {
                        //加算の場合
                        material.shader = Shader.Find("Sentai/Effect/Add");
                    }
                    else if ((sMode == "Opaque") || String.IsNullOrEmpty(sMode))
                    {
                        //Opaque
                        material.shader = Shader.Find("Unlit/Texture");
                    }
                    else
                    {
                        //Blendの場合
                        material.shader = Shader.Find("Sentai/Effect/Blend");
                    }
                }
                else if (material.shader.name == "Unlit/Texture")
                {
                    material.shader = Shader.Find("Sentai/Effect/Blend");
                }
                // A value of -1 makes the material use its shader's own render queue instead of a
                // stored override.
                material.renderQueue = -1;
            }

            // InitPrefab requires a direct child named "materials"; Transform.Find returns null
            // without one, and this line then throws.
            DestroyImmediate(materialsNode.gameObject);
        }

        // 初回エフェクトを再生します
        public void Awake()
        {
            Play();
        }

        // エフェクトを初期状態にします
        public void Init(HashSet<int> isMales, Dictionary<int, Character.Color> colors)
        {
            // With no nodes, the active states stay as authored and no tint is applied.
            if (nodes.Count <= 0)
            {
                return;
            }

            for (int i = 0, iMax = nodes.Count; i < iMax; i++)
            {
                nodes[i].materials.Clear();

                GameObject node = nodes[i].baseNode;

                // 女性フォームを持っている場合は性別判定を行います。
                if (nodes[i].femaleNode != null)
                {
                    // Any unit missing from isMales gets the female form, so an empty set switches
                    // every node that has a femaleNode to female.
                    bool isMale = isMales.Contains(nodes[i].unitId);
                    if (isMale == true)
                    {
                        node.SetActive(true);
                        nodes[i].femaleNode.SetActive(false);
                    }
                    else
                    {
                        node = nodes[i].femaleNode;
                        node.SetActive(true);
                        nodes[i].baseNode.SetActive(false);
                    }
                }

                // With no color settings, materials keep their colors. Otherwise every unit is
                // tinted, and a unit missing from colors or lacking a matching setting is tinted
                // white.
                if (colorSettings.Count > 0)
                {
                    Character.Color colorType = Character.Color.NONE;
                    ColorSetting setting = null;
                    if (colors.ContainsKey(nodes[i].unitId)) {
                        colorType = colors[nodes[i].unitId];
                        setting = this.colorSettings.Find(x => x.colorType == colorType);
                    }

                    Color color = (setting != null)? setting.color : Color.white;

                    var renderers = node.GetComponentsInChildren<Renderer>();
                    for (int j = 0, jMax = renderers.Length; j < jMax; j++)
                    {
                        // Renderer.materials returns per-renderer instances, so the tint leaves
                        // the shared materials converted in InitPrefab unchanged.
                        Material[] materials = renderers[j].materials;
                        for (int k = 0, kMax = materials.Length; k < kMax; k++)
                        {
                            materials[k].color = color;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 再生します。
        /// </summary>
        public void Play()
        {
            // Each call wraps the animator's current controller in a new override controller and
            // puts animationClip into the "Effect" slot. Rebind resets the bound properties before
            // playback starts from normalized time 0.
            AnimatorOverrideController aoc = new AnimatorOverrideController();
            aoc.runtimeAnimatorController = anim.runtimeAnimatorController;
            aoc["Effect"] = animationClip;
            anim.runtimeAnimatorController = aoc;
            anim.Rebind();
            anim.Play("Effect", 0, 0.0f);
        }

        // アニメーションを更新します
        public void UpdateAnimation(float time)
        {
            // Speed is 1 only for this manual tick. The 0.001 second Update applies the pose at
            // the given time, and speed 0 then freezes it so normal frames do not move it on. For
            // example, UpdateAnimation(0.5f) leaves the pose at 0.501 seconds into the clip.
            anim.speed = 1.0f;
            anim.PlayInFixedTime("Effect", 0, time);
            anim.Update(0.001f);
            anim.speed = 0.0f;
        }
    }
}
