/*
 * Shows one legendia illustration on a pooled LegendiaAccessor placed under this object.
 * SetLegendia fetches the accessor on first use and applies the colors. It then uses the
 * illustration if CardModelManager already has it; otherwise it queues a load with RetryGetTexture
 * as the callback. LoadFinishEvent fires once a texture is set, once the load callback runs, or at
 * once if the load is refused. LateUpdate passes later color and emission changes on to the
 * accessor.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

namespace Sentai
{
	public class LegendiaModel : CustomMonoBehaviour
	{
		[SerializeField]
		private UiModelBase.DrawMode drawMode = UiModelBase.DrawMode.Draw_UI;

		public MLegendia legendia{ get; private set; }

		public LegendiaAccessor legendiaModel { get; private set; }

		[NonSerialized]
		public Color color = new Color(1, 1, 1, 1);
		private Color colorCache = new Color(1, 1, 1, 1);
		[NonSerialized]
		public Color emission = new Color(0, 0, 0, 1);
		private Color emissionCache = new Color(0, 0, 0, 1);
		
		public Action LoadFinishEvent;


		public void SetLegendia(MLegendia legendia)
		{  
			// Setting the same legendia again returns here without firing LoadFinishEvent.
			if (this.legendia == legendia) return;

			if (legendiaModel == null) {
				legendiaModel = CardModelManager.GetLegendiaModel();
				legendiaModel.transform.SetParent (transform, false);
				legendiaModel.SetDrawMode (drawMode);
			}

			this.legendia = legendia;
			legendiaModel.SetColor(color);
			legendiaModel.SetEmission(emission);

			Texture texture = null;
			texture = CardModelManager.GetLegendiaIllust(legendia);
			if (texture != null) {
				legendiaModel.SetTexture (texture);

				if(LoadFinishEvent != null)
				{
					LoadFinishEvent();
				}
				return;
			}

			// The old texture is cleared so the previous illustration does not stay visible while
			// the new one loads.
			legendiaModel.SetTexture(null);
			string assetPath = CardModelManager.LegendiaIllustAssetPath(legendia);
			var callBackBool = CardTextureLoader.Instance.EnqueueCardTexture(assetPath, RetryGetTexture);

			if(callBackBool == false)
            {
				if(LoadFinishEvent != null)
				{
					LoadFinishEvent();
				}
            }
		}

		public void LateUpdate()
		{
			if (color != colorCache)
			{
				colorCache = color;
				if (legendiaModel != null)
				{
					legendiaModel.SetColor(color);
				}
			}

			if (emission != emissionCache)
			{
				emissionCache = emission;
				if (legendiaModel != null)
				{
					legendiaModel.SetEmission(emission);
				}
			}
		}

		public void SetDrawMode(UiModelBase.DrawMode drawMode)
		{
			if (this.drawMode != drawMode)
			{
				if (legendiaModel != null)
				{
					legendiaModel.SetDrawMode(drawMode);
				}
				this.drawMode = drawMode;
			}
		}

		/// <summary>
		/// Looks up the texture for whichever legendia is current when the load ends, so a later
		/// SetLegendia call changes which illustration gets applied. LoadFinishEvent fires even if
		/// the lookup still finds nothing.
		/// </summary>
		public void RetryGetTexture()
		{
			Texture texture = null;
			texture = CardModelManager.GetLegendiaIllust(legendia);
			if (texture != null) {
				legendiaModel.SetTexture (texture);
			}


			if (LoadFinishEvent != null) {
				LoadFinishEvent ();
			}
		}
	}
}
