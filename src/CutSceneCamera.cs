/*
 * Renders a cut-scene camera by hand when it has a target texture. It sets up lighting from the
 * background, or a flat white ambient fallback, just before culling, and turns the background
 * lights off after the image is blitted.
 */
using UnityEngine;

namespace Sentai
{
	public class CutSceneCamera : CustomMonoBehaviour 
	{
		public Camera cam;

		BackgroundModelAccessor background;
			
		public void SetBackground(BackgroundModelAccessor background)
		{
			this.background = background;
		}

		void LateUpdate()
		{
			// A manual render happens only when a render texture is assigned.
			if(cam.targetTexture != null)
			{
				cam.Render();
			}
		}

		void OnPreCull()
		{
			if(background != null)
			{
				background.SetupLight();
			}
			else
			{
				RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
				RenderSettings.ambientLight = UnityEngine.Color.white;
				RenderSettings.ambientIntensity = 1.0f;
			}
		}

		void OnRenderImage(RenderTexture src, RenderTexture dest)
		{
			Graphics.Blit(src, dest);

			// This closes the lighting opened in OnPreCull, so the background lights stay on only
			// around this camera's image.
			if(background != null)
			{
				background.OffLight();
			}
		}

		public void SetFov(float fov)
		{
			cam.fieldOfView = CameraFieldViewControl.GetHorizontalFov(fov);
		}
	}
}
