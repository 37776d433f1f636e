/*
 * Asset holding the settings of one scene animation: male and female clips, a robot flag, a scene
 * effect prefab, and lists of unit and weapon entries. It can also list other SceneAnimationParam
 * assets alongside a multi flag. Each UnitParam and WeaponParam pairs a prefab type with an ID and
 * a prefab reference, and GetBaseAnimation picks the clip treated as the base.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Sentai
{
    /// <summary>
    /// シーンアニメーションパラメータ
    /// </summary>
    public class SceneAnimationParam : ScriptableObject
    {
        /// <summary>
        /// シーンアニメーション用ユニットの種類
        /// </summary>
        public enum UnitPrefabType
        {
            None,
            Main,
            Target,
            Fixed,
        }

        /// <summary>
        /// ユニットのパラメータ用構造体
        /// </summary>
        [Serializable]
        public struct UnitParam
        {
            public UnitPrefabType type;
            public int id;
            public UnitModelAccessor prefab;
            public bool isFixMaleMotion;
            public bool isFixUnitFemale;
        }

        /// <summary>
        /// 武器のタイプ
        /// </summary>
        public enum WeaponPrefabType
        {
            None,
            Fixed,
            Select,
        }

        /// <summary>
        /// 武器のパラメータ用構造体
        /// </summary>
        [Serializable]
        public struct WeaponParam
        {
            public WeaponPrefabType type;
            public int unitId;
            public WeaponModelAccessor prefab;
        }

        /// <summary>
        /// 男アニメーション
        /// 男アニメーションがなければ女アニメーションを使う
        /// 使わないときはnull
        /// </summary>
        public AnimationClip maleAnimation;

        /// <summary>
        /// 女アニメーション
        /// 使わないときはnull
        /// </summary>
        public AnimationClip femaleAnimation;

        public bool isRobotAnimation;

        public SceneEffect sceneEffectPrefab;
        public bool isMultiSceneAnimation;
        /// <summary>
        /// Lists start empty rather than null, so a new asset's lists can be iterated without a
        /// null check.
        /// </summary>
        public List<SceneAnimationParam> multiSceneAnimations = new List<SceneAnimationParam>();

        public List<UnitParam> unitParams = new List<UnitParam>();
        public List<WeaponParam> weaponParams = new List<WeaponParam>();

        public AnimationClip GetBaseAnimation()
        {
            // Uses Unity's overloaded !=, so a missing or destroyed male clip also falls back to
            // the female clip, and the result is null when both are absent.
            return maleAnimation != null ? maleAnimation : femaleAnimation;
        }
    }
}
