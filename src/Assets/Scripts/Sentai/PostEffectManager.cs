/*
 * Switches camera effects: a motion or radial blur with a timed ramp-in and ramp-out, a crossfade,
 * and grayscale and negative filters. Starting one blur disables the other. Blur state moves None
 * → BlurStart → Blur → BlurEnd → None, and Update scales intensity linearly by
 * blurTime/totalBlurTime using timeControl's deltaTime. The start and end blur calls return at
 * once when image quality is Low.
 */
namespace Sentai
{
	using UnityEngine;

	/// <summary>
	/// ポストエフェクト管理.
	/// </summary>
	public class PostEffectManager : MonoBehaviour
	{
		/// <summary>
		/// クロスフェード.
		/// </summary>
		[SerializeField]
		private CrossfadeScreen						crossfade;
		
		/// <summary>
		/// モーションブラー.
		/// </summary>
	    [SerializeField]
		private UnityStandardAssets.ImageEffects.MotionBlur			motionBlur;
		
		/// <summary>
		/// ラジアルブラー.
		/// </summary>
	    [SerializeField]
		private CameraFilterPack_Blur_Radial_Fast 					radialBlur;

		/// <summary>
		/// グレースケール Pack.
		/// </summary>
	    [SerializeField]
		private CameraFilterPack_Color_GrayScale 					grayScale;

		/// <summary>
		/// ネガティブ Pack.
		/// </summary>
	    [SerializeField]
		private CameraFilterPack_Color_Invert						negaFilter;

	    
		/// <summary>
		/// ブラーの状態.
		/// </summary>
		private enum BlurState
		{
			None				= 0,
			BlurStart			= 1,
			Blur				= 2,
			BlurEnd				= 3,
		};

		/// <summary>
		/// ブラーの状態.
		/// </summary>
		private BlurState	blurState		= BlurState.None;

		/// <summary>
		/// ブラー時間.
		/// </summary>
		private float		blurTime		= 0.0f;

		/// <summary>
		/// ブラー総時間.
		/// </summary>
		private float		totalBlurTime	= 0.0f;

		/// <summary>
		/// ブラー度.
		/// </summary>
		private float		blurIntensity	= 0.0f;

		/// <summary>
		/// タイムコントロール.
		/// </summary>
		[System.NonSerialized]
		public TimeControl timeControl		= new TimeControl();


		/// <summary>
		/// モーションブラーをかける.
		/// </summary>
		/// <param name="time">時間.</param>
		/// <param name="pow">強度.</param>
		public void StartMotionBlur(float time, float pow)
		{
			if (OptionManager.ImageQualityOption == OptionManager.ImageQuality.Low)
			{
				return;
			}

			motionBlur.enabled	= true;
			radialBlur.enabled	= false;
			
			blurTime			= 0.0f;
			totalBlurTime		= time;
			
			// The motion blur target is 0.8 × pow, so pow 1 gives a blurAmount of 0.8.
			blurIntensity		= 0.8f * pow;
			
			// A zero time applies full intensity at once and goes straight to Blur. That skips the
			// ramp, so Update never divides by a zero totalBlurTime.
			if (time == 0.0f)
			{
				blurState			= BlurState.Blur;
				motionBlur.blurAmount	= blurIntensity;
			}
			else
			{
				blurState			= BlurState.BlurStart;
				motionBlur.blurAmount	= 0.0f;
			}
		}
		
		/// <summary>
		/// ラジアルブラーをかける.
		/// </summary>
		/// <param name="time">時間.</param>
		/// <param name="pow">強度.</param>
		public void StartRadialBlur(float time, float pow)
		{
			if (OptionManager.ImageQualityOption == OptionManager.ImageQuality.Low)
			{
				return;
			}

			radialBlur.enabled	= true;
			motionBlur.enabled	= false;
			
			blurTime			= 0.0f;
			totalBlurTime		= time;
			
			// The radial target is pow × 0.1, so pow 5 gives 0.5. Each write goes to both the
			// instance Intensity and the static ChangeValue.
			blurIntensity		= pow * 0.1f;

			if (time == 0.0f)
			{
				blurState					= BlurState.Blur;
				radialBlur.Intensity		= CameraFilterPack_Blur_Radial_Fast.ChangeValue = blurIntensity;
			}
			else
			{
				blurState					= BlurState.BlurStart;
				radialBlur.Intensity		= CameraFilterPack_Blur_Radial_Fast.ChangeValue = 0.0f;
			}
		}
		
		/// <summary>
		/// ブラーを解除
		/// </summary>
		/// <param name="time">時間.</param>
		public void EndBlur(float time)
		{
			if (OptionManager.ImageQualityOption == OptionManager.ImageQuality.Low)
			{
				return;
			}

			// Only an active or ramping blur can be ended, so calls during BlurEnd or None are
			// ignored.
			if (blurState == BlurState.BlurStart || blurState == BlurState.Blur)
			{
				// The ramp-out starts from full intensity, because blurTime equals the new
				// totalBlurTime. The fade length is now the end time, not the start time.
				blurTime		= totalBlurTime = time;

				if (time == 0.0f) {
					motionBlur.enabled	= false;
					radialBlur.enabled	= false;
					
					blurState		= BlurState.None;
				}
				else
				{
					blurState		= BlurState.BlurEnd;
				}
			}
		}
		
        /// <summary>
        /// クロスフェードで画面を暗転させる
        /// </summary>
        /// <param name="time">時間.</param>
        public void Crossfade(float time)
		{
			// Alpha-blend crossfade over the given time, with no completion callback.
			crossfade.Crossfade(CrossfadeScreen.BlendMode.AlphaBlend, time, null);
		}
		
        /// <summary>
        /// グレースケールの有効化フラグをセットする
        /// </summary>
        /// <param name="isEnable">グレースケール有効フラグ.</param>
        public void SetGrayScale(bool isEnable)
		{
			grayScale.enabled		= isEnable;
		}

		/// <summary>
		/// ネガティブの有効化フラグをセットする
		/// </summary>
		/// <param name="isEnable">ネガティブ有効フラグ.</param>
		public void SetNega(bool isEnable)
		{
			negaFilter.enabled		= isEnable;
		}

		
		/// <summary>
		/// Update.
		/// </summary>
        public void Update()
		{
			if (blurState == BlurState.BlurStart)
			{
				// The clamp caps the ratio at 1. For example, with time 0.5, pow 1 and deltaTime
				// 0.1, blurAmount goes 0.16, 0.32, … and reaches 0.8 on the fifth frame, which
				// switches the state to Blur.
				blurTime		= Mathf.Min(totalBlurTime, blurTime + timeControl.deltaTime);
				
				if(motionBlur.enabled)
				{
					motionBlur.blurAmount	= (blurIntensity * blurTime / totalBlurTime);
				}
				if(radialBlur.enabled)
				{	
					radialBlur.Intensity	= CameraFilterPack_Blur_Radial_Fast.ChangeValue = (blurIntensity * blurTime / totalBlurTime);
				}

				if (blurTime >= totalBlurTime)
				{
					blurState = BlurState.Blur;
				}
			}
			else if (blurState == BlurState.BlurEnd)
			{
				// This check runs before the intensity is written, so the frame after blurTime
				// hits 0 disables both effects. The writes below are then skipped.
				if (blurTime <= 0.0f)
				{
					motionBlur.enabled	= false;
					radialBlur.enabled	= false;
					blurState = BlurState.None;
				}
				
				if(motionBlur.enabled)
				{
					motionBlur.blurAmount	= (blurIntensity * blurTime / totalBlurTime);
				}
				if(radialBlur.enabled)
				{
					radialBlur.Intensity	= CameraFilterPack_Blur_Radial_Fast.ChangeValue = (blurIntensity * blurTime / totalBlurTime);
				}
				
				// Decrementing after the write means the first BlurEnd frame still shows full
				// intensity.
				blurTime					= Mathf.Max(0.0f, blurTime - timeControl.deltaTime);
			}
		}

		/// <summary>
		/// クリア.
		/// </summary>
		public void Clear()
		{
			// At Low quality EndBlur returns early, but grayscale and negative are still turned
			// off.
			EndBlur(0);

			SetGrayScale(false);

			SetNega(false);
		}
	}
}
