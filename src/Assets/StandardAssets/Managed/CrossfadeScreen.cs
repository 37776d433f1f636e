/*
 * Crossfades the camera image with a snapshot of an earlier frame as a post effect.
 * StartCrossfadeControl renders this camera once into a temporary render texture and raises
 * isCrossfade. While the flag is set, OnRenderImage blends the live image with that snapshot
 * through the overlay shader pass chosen by blendMode. Crossfade drives intensity from 0 to 1 with
 * a coroutine and then calls EndCrossfadeControl. Callers can instead set intensity themselves
 * with CrossfadeControl between Start and End.
 */
using UnityEngine;
using System.Collections;

namespace Sentai
{
	using UnityStandardAssets.ImageEffects;

	/// <summary>
	/// 画面に対してクロスフェードを掛けるエフェクトがつけられた
	///  テクスチャクロスフェードを扱う
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class CrossfadeScreen : PostEffectsBase
	{
		#region//Define 

		public enum BlendMode
		{
			/// <summary>
			/// These values double as shader pass indices in OnRenderImage, so the overlay shader
			/// must define its passes in this order.
			/// </summary>
			AlphaBlend = 0,
			Mask = 1,
			Horizontal = 2,
			Vertical = 3,
		}

		#endregion//Define 

		#region//Member Variables

		BlendMode blendMode = BlendMode.AlphaBlend;

		//透過度
		float intensity = 0.0f;

		//フェード速度
		[System.NonSerialized]
		public float speed = 1.0f;

		//フェード時間
		float time;

		public Shader overlayShader = null;
		private Material overlayMaterial = null;

		//受け渡しに使用するテクスチャ
		RenderTexture texture;

		Texture mask;

		#endregion//Member Variables

		#region//Propertys

		public bool isCrossfade
		{
			get;
			private set;
		}

		#endregion//Propertys

		#region//Member Functions

		/// <summary>
		/// クロスフェードの開始
		/// </summary>
		/// <param name="blendMode">ブレンドモード</param>
		/// <param name="time">フェード時間</param>
		/// <param name="mask">テクスチャマスク</param>
		public void Crossfade( BlendMode blendMode, float time = 0.5f, Texture mask = null )
		{
			this.time = time;
			this.StartCrossfadeControl( blendMode, mask );
			StartCoroutine( this.CrossfadeLoop() );
		}

		/// <summary>
		/// シーン切り替えなどの途中経過をTimeScaleに関係なく処理する時に使用
		/// </summary>
		/// <param name="blendMode">ブレンドモード</param>
		/// <param name="mask">テクスチャマスク</param>
		public void StartCrossfadeControl( BlendMode blendMode, Texture mask = null )
		{
			// The flag is cleared before rendering the snapshot so OnRenderImage passes that
			// render straight through instead of blending it with the old texture.
			isCrossfade = false;
			Camera natigationCamera=GetComponent<Camera>();
			this.blendMode = blendMode;
			this.mask = mask;
			intensity = 0.0f;
			// An existing texture is reused, so a crossfade started before End overwrites the same
			// snapshot.
			if(texture== null)
			{
				texture = RenderTexture.GetTemporary(Screen.width, Screen.height);
			}
			natigationCamera.targetTexture = texture;
			natigationCamera.Render();
			natigationCamera.targetTexture = null;
			this.isCrossfade = true;
		}

		/// <summary>
		/// シーン切り替えなどの途中経過をTimeScaleに関係なく処理する時に使用
		/// </summary>
		/// <param name="intensity"> 0.0f = this | 1.0f = prev </param>
		public void CrossfadeControl( float intensity )
		{
			this.intensity = intensity;
		}


		/// <summary>
		/// シーン切り替えなどの途中経過をTimeScaleに関係なく処理する時に使用
		/// </summary>
		public void EndCrossfadeControl()
		{
			if(texture!=null){
				// The texture goes back to the temporary pool, and nulling the field lets the next
				// Start fetch a fresh one.
				RenderTexture.ReleaseTemporary(texture);
				texture =null;
			}
			this.isCrossfade = false;
		}

		#endregion//Member Functions

		private IEnumerator CrossfadeLoop()
		{
			do{
				// Example: time 0.5 and speed 1 at 60 fps add about 0.033 per frame and reach 1 in
				// about 30 frames. Time.deltaTime makes this follow timeScale, and the do-while
				// always runs at least one frame.
				this.intensity = Mathf.Min( 1.0f, this.intensity + Time.deltaTime * speed / time );
				yield return 0;
			}while( this.intensity<1.0f);
			this.EndCrossfadeControl();
			yield return 0;
		}


		/// <summary>
		/// シェーダ列やテクスチャリソースがデバイス上で実行出来ない事が分かった場合に、エフェクトを無効にする。
		/// </summary>
		/// <returns></returns>
		public override bool CheckResources()
		{
			// CheckSupport(false) asks for no depth texture; when the device is unsupported,
			// ReportAutoDisable reports it and OnRenderImage falls back to a plain copy.
			CheckSupport (false);
			overlayMaterial = CheckShaderAndCreateMaterial( overlayShader, overlayMaterial );

			if (!isSupported)
				ReportAutoDisable ();
			return isSupported;
		}

		/// <summary>
		/// レンダリング終了後
		/// </summary>
		private void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			// This runs every rendered frame, and it checks resources each time a crossfade is
			// active.
			if( !isCrossfade || !CheckResources() )
			{
				Graphics.Blit( source, destination );
				return;
			}
			Vector4 transform = new Vector4(1.0f, 0.0f, 0.0f, 1.0f);
			overlayMaterial.SetVector("_UV_Transform", transform);
			// The shader receives 1 - intensity; mask may be null when none was given to the
			// crossfade.
			overlayMaterial.SetFloat("_Intensity", 1.0f - intensity);
			overlayMaterial.SetTexture("_Blend", texture);
			overlayMaterial.SetTexture("_Mask", mask);
			Graphics.Blit(source, destination, overlayMaterial, (int)blendMode);
		}
	}
}
