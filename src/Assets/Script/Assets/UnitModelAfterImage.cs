/*
 * Singleton component holding a per-texture material cache, a battle time control and the "_Alpha"
 * shader property ID.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sentai
{
    public class UnitModelAfterImage : SingletonMonoBehaviour<UnitModelAfterImage>
    {
        /// <summary>
        /// キー : モデル差し替い用テクスチャ
        /// 現在は、SetTextureされるテクスチャの解像度が、モデルの解像度と同じ想定
        /// </summary>
        private Dictionary<Texture, Material> _materials = new Dictionary<Texture, Material>();

        /// <summary>
        /// Static shortcut that reaches the cache through the singleton Instance.
        /// </summary>
        private static Dictionary<Texture, Material> materials { get { return Instance._materials; } }

        private TimeControl time = new BattleTimeControl(false);

        static readonly int alphaHash = Shader.PropertyToID("_Alpha");
    }
}
