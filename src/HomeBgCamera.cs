/*
 * Applies the home background's lighting, or a flat white ambient when no background is set. It
 * does so when a background is assigned and again right before each cull of the camera it is
 * attached to.
 */
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// ホーム背景を描画するカメラ. 描画前に背景のライトを設定する.
	/// </summary>
	public class HomeBgCamera : CustomMonoBehaviour
	{
		BackgroundModelAccessor background;

		public void SetBackground(BackgroundModelAccessor background)
		{
			this.background = background;
			SetupLight();
		}

		void OnPreCull()
		{
			// RenderSettings is global, so the lighting is reapplied before every render of this
			// camera in case something else changed it in between.
			SetupLight();
		}

		private void SetupLight()
		{
			if(background != null)
			{
				background.SetupLight();
			}
			else
			{
				RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
				RenderSettings.ambientLight = Color.white;
				RenderSettings.ambientIntensity = 1.0f;
			}
		}
	}
}
