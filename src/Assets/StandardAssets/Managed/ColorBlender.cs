/*
 * Blends a default color with an ordered list of color effects to produce one result color.
 * Effects are kept sorted by BlendType value as they are inserted. Update advances every effect
 * and drops the finished ones; only when something changed does it recompute color, applying each
 * effect in list order starting from defaultColor. isUpdate is a dirty flag, raised by adding,
 * removing or clearing effects, by changing defaultColor and by any effect whose color moved.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// 簡単にカラーを切り替えることを目的としたブレンダー
	/// 一定の法則でエフェクト用カラーを合成する（加算、ミックス、フェード）
	/// フェードの時には、初期化しっぱなしで使う
	/// フラッシュのときには、Add()からRemove()して使う
	/// 毎フレーム色を取得したい場合には、 Update()してから色を取得する色取得にコストがかかるので色を取得するのはAdd、Remove後のみが望ましい
	/// </summary>
	public class ColorBlender
	{
		public enum ColorEffectType : int
		{
			FadeOutIn = 0,	//フェードアウトフェードインエフェクト
			FadeOut,		//フェードアウトエフェクト
			FadeIn,			//フェードインエフェクト
			Gradient,		//グラデーションエフェクト
		}

		/// <summary>
		/// Declaration order is the layer order: effects are applied Add, Sub, Mul, AfterAdd,
		/// AfterSub, so the After types act on the already multiplied color.
		/// </summary>
		public enum BlendType : int
		{
			Add       ,		//加量計算
			Sub       ,		//減量計算
			Mul       ,		//乗算計算
			AfterAdd  ,		//加算後のレイヤーで使用するように設定されている加量計算
			AfterSub  ,		//減算後のレイヤーで使用するように設定されている減量計算
		}

		#region//Member Variables

		//デフォルトカラー
		private Color _defaultColor = Color.white;

		//カラーエフェクト
		private List<ColorEffect> colorEffects = new List<ColorEffect>();

		#endregion//Member Variables

		#region//Propertys

		/// <summary>
		/// カラーレイヤーの一番下に敷くカラー
		/// </summary>
		public Color defaultColor
		{
			get{ return _defaultColor; }
			set{ 
				_defaultColor = value;
				isUpdate = true;
			}
		}
		/// <summary>
		/// エフェクトの結果カラー
		/// </summary>
		public Color color
		{
			get;
			protected set;
		}
		/// <summary>
		/// カラーの結果が前回と違う場合のみTrue  Update関数で更新される
		/// </summary>
		public bool isUpdate
		{
			get;
			protected set;
		}

		#endregion//Propertys

		#region//Member Functions 

		public ColorBlender()
		{
			// Setting defaultColor through the property raises isUpdate, so the first Update
			// computes color; until then color holds default(Color).
			defaultColor = Color.white;
		}

		public ColorBlender( Color def )
		{
			defaultColor = def;
		}

		#region//Management ColorEffects

		/// <summary>
		/// 合成を行うカラーエフェクトを追加
		/// </summary>
		/// <param name="colorEffect">合成を行うカラーエフェクト</param>
		public void AddColorEffect( ColorEffect colorEffect )
		{
			//登録時にレイヤー順でソートする
			int index = colorEffects.FindIndex( x => (int)x.blendType > (int)colorEffect.blendType  );
			if( 0 <= index )
			{
				colorEffects.Insert( index, colorEffect );
			}
			else
			{
				colorEffects.Add( colorEffect );
			}
			isUpdate = true;
		}

		/// <summary>
		/// 単純な色名エフェクトを追加
		/// </summary>
		/// <param name="time">Time.</param>
		/// <param name="color">Color.</param>
		/// <param name="blendType">Blend type.</param>
		public ColorEffectGradient AddFlashEffect( float time, Color color, BlendType blendType = BlendType.Add )
		{
			// The gradient fades from the given color to clear over time seconds without looping,
			// so the effect removes itself once its time is used up. Pass the returned effect to
			// RemoveColorEffect to end it earlier.
			Gradient gradient = new Gradient();
			gradient.SetKeys(
				new GradientColorKey[] {
					new GradientColorKey(color, 0.0f),
					new GradientColorKey(Color.clear, 1.0f) 
				},
				new GradientAlphaKey[] {
					new GradientAlphaKey(color.a, 0.0f),
					new GradientAlphaKey(Color.clear.a, 1.0f),
				}
			);
			ColorEffectGradient cg = new ColorEffectGradient( time, gradient, false, blendType );
			//登録時にレイヤー順でソートする
			int index = colorEffects.FindIndex( x => (int)x.blendType > (int)blendType  );
			if( 0 <= index )
			{
				colorEffects.Insert( index, cg );
			}
			else
			{
				colorEffects.Add( cg );
			}
			isUpdate = true;
			return cg;
		}

		/// <summary>
		/// カラーエフェクトを削除
		/// </summary>
		/// <param name="colorEffect">削除を行うカラーエフェクト</param>
		public void RemoveColorEffect( ColorEffect colorEffect )
		{
			// Removal is by reference; an effect that is not in the list is ignored, but isUpdate
			// is still raised.
			colorEffects.Remove( colorEffect );
			isUpdate = true;
		}

		/// <summary>
		/// カラーエフェクトをクリア
		/// </summary>
		public void ClearColorEffect()
		{
			colorEffects.Clear();
			isUpdate = true;
		}
		#endregion//Management ColorEffects

		#region//Public Member Functions

		/// <summary>
		/// 登録が完了しているエフェクトの値を取得して反映する
		/// </summary>
		/// <returns>値が前回と異なる場合にはTrue</returns>
		public bool Update( float deltaTime )
		{
			// Effects are advanced before removal, so a gradient that reaches its end this frame
			// is dropped before blending and contributes nothing.
			int count = colorEffects.Count;
			for( int i = 0; i < count; i++ )
			{
				//エフェクトの値が変わっていたら更新にフラグが立つ
				if( colorEffects[i].Update( deltaTime ) ) { isUpdate = true; }
			}
			//エフェクトの削除判定
			colorEffects.RemoveAll( x => x.isRemove ); 
			//色の更新判定
			if( isUpdate )
			{
				//ブレンド適応処理
				color = defaultColor;
				count = colorEffects.Count;
				for( int i = 0; i < count; i++ )
				{
					// Channels, alpha included, are combined without clamping. For example,
					// default white plus an Add of (0.5, 0, 0, 0) gives red 1.5 before any later
					// Mul.
					switch (colorEffects[i].blendType)
					{
					case BlendType.Add:
					case BlendType.AfterAdd:
						color += colorEffects[i].color;
						break;
					case BlendType.Sub:
					case BlendType.AfterSub:
						color -= colorEffects[i].color;
						break;
					case BlendType.Mul:
						color *= colorEffects[i].color;
						break;
					}
				}
				// Clearing the flag here means later calls return false until something changes
				// again.
				isUpdate = false;
				return true;
			}
			return false;
		}

		#endregion//Member Functions

		#endregion//Member Functions

		#region//Class ColorBlender

		/// <summary>
		/// ColorBlenderで使用するカラーエフェクトの継承用
		/// </summary>
		public class ColorEffect
		{
			public BlendType blendType { get; protected set; }

			/// <summary>
			/// エフェクト用カラー
			/// </summary>
			public Color color { get; protected set; }

			/// <summary>
			/// エフェクトが終了しているかどうか
			/// </summary>
			public virtual bool isRemove { 
				// Base effects never finish, so a plain ColorEffect stays in the list until it is
				// removed explicitly.
				get { return false; }
			}

			public ColorEffect( Color color, BlendType blendType = BlendType.Mul )
			{
				this.color = color;
				this.blendType = blendType;
			}

			/// <summary>
			/// color keeps default(Color) until a subclass sets it; under the default Mul blend
			/// that zeroes every channel of the result.
			/// </summary>
			public ColorEffect( BlendType blendType = BlendType.Mul )
			{
				this.blendType = blendType;
			}

			/// <summary>
			/// 色の計算を行う（継承先で使用）
			/// </summary>
			protected virtual void UpdateColor( float deltaTime ){}

			/// <summary>
			/// 更新を行い、値に変化がある場合にはTrueを返す
			/// </summary>
			/// <returns>値が前回と異なる場合にはTrue</returns>
			public bool Update( float deltaTime ) 
			{
				// The color is snapshotted before the subclass step so the caller learns whether
				// this frame changed anything.
				Color col = color;
				UpdateColor( deltaTime );
				return col != color ? true : false;
			}
		}

		/// <summary>
		/// ColorBlenderのカラーを使用するエフェクト
		/// </summary>
		public class ColorBlenderEffect : ColorEffect
		{
			ColorBlender colorBlender;

			public ColorBlenderEffect( 
				ColorBlender colorBlender, BlendType blendType = BlendType.Mul
			)
				: base( blendType )
			{
				this.colorBlender = colorBlender;
				// This effect mirrors another blender's result. That blender is not updated here,
				// so it must be updated separately; its current color is copied on each Update.
				color = colorBlender.color;
			}

			/// <summary>
			/// ColorBlenderのカラーを取得
			/// </summary>
			protected override void UpdateColor (float deltaTime)
			{
				color = colorBlender.color;
			}
		}

		/// <summary>
		/// グラデーションエフェクト
		/// </summary>
		public class ColorEffectGradient : ColorEffect
		{
			protected float time;
			protected float totalTime;
			protected Gradient gradient;
			protected bool isLoop;

			public ColorEffectGradient( 
				float time, Gradient gradient, bool isLoop = false, BlendType blendType = BlendType.Mul 
			)
				: base( blendType )
			{
				this.totalTime = time;
				this.time = 0.0f;
				this.gradient = gradient;
				this.isLoop = isLoop;
			}

			public override bool isRemove {
				get {
					return ( 
						!isLoop && time >= totalTime
					); 
				}
			}

			/// <summary>
			/// 色の更新処理
			/// </summary>
			protected override void UpdateColor (float deltaTime)
			{
				// Looping wraps by one period; non-looping clamps at totalTime, which also makes
				// isRemove true. Example: totalTime 2, time 1.5, deltaTime 1. Looping gives 0.5
				// and evaluates at 0.25; non-looping gives 2 and evaluates at 1.
				this.time += deltaTime;
				if( this.time >= totalTime )
				{
					if( isLoop )
					{
						this.time -= totalTime;
					}
					else
					{
						this.time = totalTime;
					}
				}
				// A totalTime of zero or less evaluates the gradient at 0 instead of dividing by
				// zero.
				color = gradient.Evaluate(totalTime <= 0.0f ? 0.0f : this.time / totalTime);
			}
		}

		/// <summary>
		/// フェードエフェクト
		/// </summary>
		public class ColorEffectFader : ColorEffect
		{
			protected float time;
			protected float totalTime;
			protected bool isLoop;
			protected bool isReverse;
			protected Color oldColor;
			protected Color fadeColor;

			public ColorEffectFader( BlendType blendType = BlendType.Mul )
				: base( blendType )
			{
				// With both times at zero, UpdateColor does nothing until Fade is called.
				this.time = this.totalTime = 0.0f;
				this.color = Color.clear;
			}

			/// <summary>
			/// フェードの開始
			/// </summary>
			public void Fade( Color fadeColor, float time, bool isLoop = false )
			{
				// The fade starts from whatever color is current, so a new Fade continues from a
				// fade already in progress.
				this.oldColor = color;
				this.fadeColor = fadeColor;
				this.totalTime = time;
				this.time = 0.0f;
				this.isLoop = isLoop;
				this.isReverse = false;
			}

			protected override void UpdateColor (float deltaTime)
			{
				if( this.time < this.totalTime )
				{
					this.time += deltaTime;
					if( time >= totalTime ) { time = totalTime; }
					// Example: Fade(black, 1) from clear gives a color a quarter of the way from
					// clear to black after 0.25 s. Once time reaches totalTime, a non-looping fade
					// holds fadeColor and never removes itself.
					color = Color.Lerp( oldColor, fadeColor, totalTime <= 0.0f ? 0.0f : time / totalTime );
					if( isLoop && time == totalTime )
					{
						isReverse = !isReverse;
						// In loop mode time restarts at zero, so the next frame resumes from
						// oldColor.
						time = 0.0f;
					}
				}
			}
		}

		/// <summary>
		/// 点滅エフェクト
		/// </summary>
		public class FlashingEffectFader : ColorEffect
		{
			protected float repeatTime;
			protected Color from;
			protected Color to;
			protected Func<float> timeGetter;

			public FlashingEffectFader( Color from, Color to, float repeatTime, BlendType blendType = BlendType.Mul )
				: base( blendType )
			{
				this.color = from;
				this.from = from;
				this.to = to;
				this.repeatTime = repeatTime;
			}

			/// <summary>
			/// 時間の取得処理Functionを設定
			/// </summary>
			/// <param name="timeGetter">Time getter.</param>
			public void SetTimeGetter( Func<float> timeGetter )
			{
				this.timeGetter = timeGetter;
			}

			/// <summary>
			/// 時間の取得処理
			/// </summary>
			protected override void UpdateColor (float deltaTime)
			{
				// The effect is driven by absolute time rather than deltaTime: the function from
				// SetTimeGetter when one is set, otherwise Time.time.
				float time = timeGetter != null ? timeGetter() : UnityEngine.Time.time;
				// PingPong keeps the factor in [0, 1], and one from-to-from cycle takes twice
				// repeatTime; with repeatTime 1 and time 1.25 the factor is 0.75.
				color = Color.Lerp(from, to, repeatTime <= 0.0f ? 0.0f : Mathf.PingPong(time, repeatTime) / repeatTime);
			}
		}

		#endregion//Class ColorBlender
	}
}
