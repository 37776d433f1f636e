/*
 * Builds asset bundle paths for gasha banners and button icons from a gasha id, and turns a loaded
 * texture into a sprite. All members are static and use no instance state.
 */
using UnityEngine;

namespace Sentai
{
	public class GashaLogoManager : SingletonMonoBehaviour<GashaLogoManager>
	{
		public static Sprite GetGashaBanner(string assetPass)
		{
			Texture2D texture = ResourceManager.GetAsset<Texture2D>(assetPass);
			if (texture != null)
			{
				// The sprite covers the whole texture with its pivot at the center; a missing
				// texture returns null.
				return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
			return null;
		}

		public static string largeBannerTextureAssetPath(int gashaId)
		{
			// For gashaId 12 the name is banner_m/gasha_banner_12; the small version sits under
			// banner_s and adds an _s suffix.
			return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.gashabanner, "banner_m/gasha_banner_" + gashaId);
		}

		public static string smallBannerTextureAssetPath(int gashaId)
		{
			return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.gashabanner, "banner_s/gasha_banner_" + gashaId + "_s");
		}

		public static string gashaButtonIconTextureAssetPath(int gashaId)
		{
			return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.gashabutton, "gasha_button_" + gashaId);
		}

	}
}
