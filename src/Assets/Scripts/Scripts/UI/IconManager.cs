/*
 * Maps an item type string to an item icon asset bundle path in a large or small size. It also
 * turns a loaded texture into a centered sprite covering the whole texture, or returns null when
 * none loads.
 */
using UnityEngine;

namespace Sentai
{
	public class IconManager : SingletonMonoBehaviour<IconManager>
	{
		public static Sprite GetItemIcon(string assetPass)
		{
			Texture2D texture = ResourceManager.GetAsset<Texture2D>(assetPass);
			if (texture != null)
			{
				return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
			return null;
		}

		public static string largeIconTextureAssetPath(string type, long iid = 0)
		{
			string path = string.Empty;
			// Only ITEM uses iid; for example, iid 5 gives l/item_5. GEM, CARD and LGD have fixed
			// names, and any other type, null included, falls back to l/item_1.
			switch (type)
			{
				case "ITEM":
					path = "l/item_" + iid;
					break;
				case "GEM":
					path = "l/item_vgem";
					break;
				case "CARD":
					path = "l/item_card";
					break;
				case "LGD":
					path = "l/item_dia";
					break;
				default:
					path = "l/item_1";
					break;
			}
			return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.itemicon, path);
		}

		public static string smallIconTextureAssetPath(string type, long iid = 0)
		{
			string path = string.Empty;
			// Same mapping as the large version, under the s/ folder.
			switch (type)
			{
				case "ITEM":
					path = "s/item_" + iid;
					break;
				case "GEM":
					path = "s/item_vgem";
					break;
				case "CARD":
					path = "s/item_card";
					break;
				case "LGD":
					path = "s/item_dia";
					break;
				default:
					path = "s/item_1";
					break;
			}
			return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.itemicon, path);
		}

	}
}
