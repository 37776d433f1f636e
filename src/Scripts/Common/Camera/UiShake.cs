/*
 * Jitters a RectTransform around the zero anchored position with a random offset each frame, and
 * the offset's size decays until the shake ends and the transform snaps back to zero. Shake starts
 * or strengthens a shake, but only when the new intensity is above the one still running.
 * Magnification scales every offset.
 */
using UnityEngine;

namespace Sentai
{
	public class UiShake : CustomMonoBehaviour
	{
		RectTransform rectTransform;
		Vector3 originPosition;
		Quaternion originRotation;
		float shake_decay;
		float shake_intensity;
		float _shake_intensity;
		bool isShake;

		static CameraShake _instance;

		float _magnification = 1f;

		public float Intensity = 0.3f;
		public float Decay = 0.002f;

		public float Magnification {
			set {
				// The value is inverted and clamped to 0.1 to 1.5. For example, 1 gives 0.5, 0
				// gives 1.5, and 2 gives 0.1.
				_magnification = 1.5f - value;
				if (_magnification <= 0.1f) {
					_magnification = 0.1f;
				} else if(_magnification >= 1.5f){
					_magnification = 1.5f;
				}
			}
		}

		void Awake()
		{
			if (rectTransform == null)
			{
				rectTransform = transform as RectTransform;
			}
		}

		void Update()
		{
			if (isShake)
			{
				if (shake_intensity > 0)
				{
					_shake_intensity = shake_intensity * _magnification;
					rectTransform.anchoredPosition3D = originPosition + UnityEngine.Random.insideUnitSphere * _shake_intensity;

					// Scaling by 60 * deltaTime makes Decay a per-frame amount at 60 fps. For
					// example, 0.3 with 0.002 per frame lasts about 150 frames.
					shake_intensity -= shake_decay * (60 * Time.deltaTime);


				}
				else
				{
					rectTransform.anchoredPosition3D = Vector3.zero;
					rectTransform.localEulerAngles = Vector3.zero;
					isShake = false;
				}
			}
		}

		public void Shake(float intensity, float decay)
		{
			if (shake_intensity < intensity)
			{
				originPosition = Vector3.zero;
				originRotation = Quaternion.identity;
				shake_intensity = intensity;
				shake_decay = decay;
				isShake = true;
			}
		}


		public void Shake()
		{
			if (shake_intensity < Intensity)
			{
				originPosition = Vector3.zero;
				originRotation = Quaternion.identity;
				shake_intensity = Intensity;
				shake_decay = Decay;
				isShake = true;
			}
		}
	}
}
