/*
 * Maps the running platform to the folder name used for asset bundles, with Android and iOS named
 * explicitly.
 */
using UnityEngine;

namespace Sentai.AssetBundles
{
	public class Utility
	{
		/// <summary>
		/// アセットバンドルのプラットフォーム別フォルダ名
		/// </summary>
		public static string GetPlatformName()
		{
			switch (Application.platform) {
			case RuntimePlatform.Android:
				return "Android";
			case RuntimePlatform.IPhonePlayer:
				return "iOS";
			default:
				return Application.platform.ToString();
			}
		}
	}
}
