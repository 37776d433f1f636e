/*
 * Converts a camera's field of view between vertical and horizontal degrees using the screen
 * aspect, through tan(h/2) = tan(v/2) × aspect.
 */
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// 画面のアスペクト比による垂直・水平視野角(度)の変換
	/// </summary>
	public static class CameraFieldViewControl
	{
		private static float Aspect {
			get {
				int height = ScreenManager.height;
				// A zero height falls back to an aspect of 1. Example: 1920×1080 gives 1.78, which
				// turns a 60° vertical view into about 91.5° horizontal.
				return (height > 0) ? (float)ScreenManager.width / height : 1f;
			}
		}

		/// <summary>
		/// 垂直視野角から水平視野角を取得する
		/// </summary>
		public static float GetHorizontalFov(float verticalFov)
		{
			float half = verticalFov * 0.5f * Mathf.Deg2Rad;
			return 2f * Mathf.Atan(Mathf.Tan(half) * Aspect) * Mathf.Rad2Deg;
		}

		/// <summary>
		/// 水平視野角から垂直視野角を取得する
		/// </summary>
		public static float GetVerticalFov(float horizontalFov)
		{
			float half = horizontalFov * 0.5f * Mathf.Deg2Rad;
			return 2f * Mathf.Atan(Mathf.Tan(half) / Aspect) * Mathf.Rad2Deg;
		}
	}
}
