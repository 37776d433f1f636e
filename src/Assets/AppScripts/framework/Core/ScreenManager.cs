/*
 * Exposes the current screen size in pixels, read from Unity's Screen on each access.
 */
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// 画面サイズ(ピクセル)
	/// </summary>
	public static class ScreenManager
	{
		public static int width {
			get { return Screen.width; }
		}

		public static int height {
			get { return Screen.height; }
		}
	}
}
