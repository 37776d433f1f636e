/*
 * Shakes the attached transform around a serialized rest pose. Shake arms a start delay, an
 * intensity and a decay. Update then jitters local position and rotation by random offsets each
 * frame while the intensity decays toward zero. When the intensity runs out it restores the rest
 * position and Euler angles. Magnification scales the jitter amplitude.
 */
using UnityEngine;

namespace Sentai
{
	public class CameraShake : CustomMonoBehaviour
	{
		#region//Member Variables

		private float _magnification = 1;
		public float Magnification
		{
			set
			{ 
				// The value is inverted and clamped to [0.1, 1.5]: 0.5 gives 1.0, 0 gives 1.5, and
				// 2 gives -0.5, which is clamped to 0.1.
				_magnification = 1.5f - value;
				if (_magnification <= 0.1f)
				{
					_magnification = 0.1f;
				}
				else if (_magnification >= 1.5f)
				{
					_magnification = 1.5f;
				}
			}
		}

		public float Intensity = 0.3f;

		public float Decay = 0.002f;

		[SerializeField]
		private Vector3			originPosition;
		[SerializeField]
		private Vector3			originEular;
		private Quaternion	originRotation;

		private float			shake_decay;
		private float			shake_intensity;
		private float			_shake_intensity;
		private float			shake_delay;

		private bool			isShake;

		#endregion//Member Variables

		#region//Member Functions

		static CameraShake			_instance;

		/// <summary>
		/// Update
		/// </summary>
		void Update()
		{
			if(isShake)
			{
				// The delay counts down first; because the test is >= 0, even the default delay of
				// 0 holds the shake back for one frame.
				if( shake_delay >= 0.0f )
				{
					shake_delay -= Time.deltaTime;
					return;
				}
				if(shake_intensity > 0)
				{
					_shake_intensity = shake_intensity * _magnification;
					transform.localPosition = originPosition + Random.insideUnitSphere * _shake_intensity;
					transform.localRotation = new Quaternion(
						originRotation.x + Random.Range(-_shake_intensity,_shake_intensity) * .2f,
						originRotation.y + Random.Range(-_shake_intensity,_shake_intensity) * .2f,
						originRotation.z + Random.Range(-_shake_intensity,_shake_intensity) * .2f,
						originRotation.w + Random.Range(-_shake_intensity,_shake_intensity) * .2f);

					// Decay is scaled to a 60 fps frame, so the drop per second does not depend on
					// frame rate: intensity 0.3 with decay 0.002 lasts 150 frames at 60 fps, about
					// 2.5 seconds.
					shake_intensity -= shake_decay * (60f * Time.deltaTime);
				}
				else
				{
					transform.localPosition = originPosition;
					transform.localEulerAngles = originEular;

					isShake = false;
				}
			}
		}

		/// <summary>
		/// 震度を更新
		/// </summary>
		public void Shake( float intensity, float decay, float delay = 0.0f )
		{
			if( 0.0f < intensity )
			{
				// The rest rotation is rebuilt from originEular on every accepted call, so the
				// jitter centres on the serialized angles.
				originRotation = Quaternion.Euler(originEular); 
				shake_intensity = intensity;
				shake_decay = decay;
				shake_delay = delay;
				isShake = true;
			}
			else 
			{
				// Zero or negative intensity cancels any running shake and snaps back to the rest
				// pose at once.
				transform.localPosition = originPosition;
				transform.localEulerAngles = originEular;
				isShake = false;
			}
		}

		#endregion//Member Functions
	}
}
