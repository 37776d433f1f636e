// Stands in for the Standard Assets image effects: effect bases keeping their settings; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class PostEffectsBase : MonoBehaviour
	{
		protected bool isSupported = true;

		protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
		{
			if (s == null)
			{
				Debug.Log("Missing shader in " + ToString());
				return null;
			}
			return m2Create != null ? m2Create : new Material(s);
		}

		public virtual bool CheckResources()
		{
			Debug.LogWarning("CheckResources () for " + ToString() + " should be overwritten.");
			return isSupported;
		}

		protected bool CheckSupport(bool needDepth)
		{
			// This always returns true and ignores needDepth, whereas Standard Assets checks the
			// device's image-effect and depth support.
			isSupported = true;
			return isSupported;
		}

		protected void ReportAutoDisable()
		{
			Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
		}
	}

	public class MotionBlur : PostEffectsBase
	{
		public float blurAmount = 0.8f;
		public bool extraBlur = false;
	}
}
