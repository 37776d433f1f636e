/*
 * Wraps a pooled model with a single mesh. SetTexture swaps the mesh's texture, and SetColor and
 * SetEmission set the default colors of two ColorBlender instances. Update advances both blenders
 * by a TimeControl delta and writes a color to the material only when its blender reports a
 * change. Despawn clears the texture and returns the model to CardModelManager.
 */
using UnityEngine;

namespace Sentai
{
	public class LegendiaAccessor : UiModelBase
	{
		[SerializeField]
		private MeshRenderer diaRenderer;

		private ColorBlender color = new ColorBlender(Color.white);
		private ColorBlender emission = new ColorBlender(Color.black);
		private TimeControl timeControl = new TimeControl();

		public void SetTexture(Texture texture)
		{   
			if (diaRenderer != null && diaRenderer.material != null) {
				diaRenderer.material.mainTexture = texture;
			}
		}

		public void SetColor(Color color)
		{
			this.color.defaultColor = color;
		}

		public void SetEmission(Color emission)
		{
			this.emission.defaultColor = emission;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Despawn()
		{
			diaRenderer.material.mainTexture = null;
			CardModelManager.DespawnLegendia(this);
		}

        public void Update()
        {
            float time = timeControl.deltaTime;

            if (color.Update(time))
            {
                diaRenderer.material.color = color.color;
            }
            if (emission.Update(time))
            {
                // The emission color is set through a hashed property ID from ModelUtility, not
                // through a property name.
                int propertyId = ModelUtility.GetHash(MaterialParamHash._Emission);
				diaRenderer.material.SetColor(propertyId, emission.color);
            }
        }
	}
}
