/*
 * Wraps a pooled emblem model made of a base mesh and an emblem mesh. Callers set each mesh's
 * texture and shader, and store base and emission colors as the default colors of two ColorBlender
 * instances. Despawn clears both textures and hands the object back to CardModelManager, so a
 * reused copy starts without the previous emblem.
 */
using UnityEngine;

namespace Sentai
{
    public class EmblemAccessor : UiModelBase
    {
        [SerializeField]
        private MeshRenderer emblemBaseRenderer;

        [SerializeField]
        private MeshRenderer emblemRenderer;

        private ColorBlender color = new ColorBlender(Color.white);
        private ColorBlender emission = new ColorBlender(Color.black);

        public void SetEmblemBaseTexture(Texture texture)
        {
            // Renderer.material gives this renderer its own material instance, so changing the
            // texture here does not affect other renderers that share the material asset.
            emblemBaseRenderer.material.mainTexture = texture;
        }

        public void SetEmblemTexture(Texture texture)
        {
            emblemRenderer.material.mainTexture = texture;
        }

        public void SetColor(Color color)
        {
            this.color.defaultColor = color;
        }

        public void SetEmission(Color emission)
        {
            this.emission.defaultColor = emission;
        }

        public void SetShader(Shader shader)
        {
            emblemRenderer.material.shader = shader;
			emblemBaseRenderer.material.shader = shader;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Despawn()
        {
            emblemBaseRenderer.material.mainTexture = null;
            emblemRenderer.material.mainTexture = null;
            CardModelManager.DespawnEmblem(this);
        }
    }
}
