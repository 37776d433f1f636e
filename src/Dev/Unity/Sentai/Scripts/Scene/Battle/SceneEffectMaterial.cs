/*
 * Plain holder of a name hash, hidden in the Inspector, and a base material.
 */
using UnityEngine;

namespace Sentai
{
    /// <summary>
    /// シーン用のマテリアル一式を管理するクラス
    /// </summary>
    public class SceneEffectMaterial
    {
        [HideInInspector] public int nameHash;
        public Material baseMaterial;
    }
}
