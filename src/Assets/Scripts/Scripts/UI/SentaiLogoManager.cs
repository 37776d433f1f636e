/*
 * Supplies sentai logos, emblems, HP covers and gadget flash sprites. Small logos and emblems come
 * straight from serialized lists indexed by sentai id. The large logo, HP cover and gadget flashes
 * are loaded from asset bundles through paths built from the two-digit id. Large logos are cached
 * per id in the singleton instance; the other bundle loads are not cached.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
	public class SentaiLogoManager : SingletonMonoBehaviour<SentaiLogoManager>
	{
		/// <summary>
		/// Indexed directly by sentai id, so list position must match the id; an id past the end
		/// throws.
		/// </summary>
		[SerializeField] private List<Sprite> sentaiLogos = null;
		[SerializeField] private List<Sprite> sentaiEmblems = null;
		[SerializeField] private List<Sprite> sentaiClearEmblems = null;

		/// <summary>
		/// Holds only successful loads, so an id whose texture failed to load is tried again on
		/// each call.
		/// </summary>
		private Dictionary<int, Sprite> logoSprites = new Dictionary<int, Sprite>();

		public static Sprite GetSentaiLogoSmall(int sentaiId)
		{
			return Instance.sentaiLogos[sentaiId];
		}

		public static Sprite GetSentaiEmblem(int sentaiId)
		{
			return Instance.sentaiEmblems[sentaiId];
		}

		public static Sprite GetSentaiClearEmblem(int sentaiId)
		{
			return Instance.sentaiClearEmblems[sentaiId];
		}

		/// <summary>
		/// A null entry gives a null texture instead of an exception, but an out-of-range id still
		/// throws.
		/// </summary>
		public static Texture GetSentaiEmblemTexture(int sentaiId)
		{
			if (Instance.sentaiEmblems[sentaiId] != null)
			{
				return Instance.sentaiEmblems[sentaiId].texture;
			}
			return null;
		}

		public static Texture GetSentaiClearEmblemTexture(int sentaiId)
		{
			if (Instance.sentaiClearEmblems[sentaiId] != null)
			{
				return Instance.sentaiClearEmblems[sentaiId].texture;
			}
			return null;
		}

		public static Sprite GetSentaiLogo(int sentaiId)
		{
			Sprite sprite;

			// A cache hit returns the same Sprite object each time, so all callers share it.
			if (Instance.logoSprites.TryGetValue(sentaiId, out sprite))
			{
				return sprite;
			}
			else
			{
				Texture2D texture = ResourceManager.GetAsset<Texture2D>(LogoTextureAssetPath(sentaiId));
				if (texture != null)
				{
					Sprite s = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
					Instance.logoSprites.Add(sentaiId, s);
					return s;
				}
			}
			return null;
		}

		/// <summary>
		/// Resolves the card's character through its chid and uses that character's sid, giving the
		/// same path as the int overload for that sid.
		/// </summary>
		public static string LogoTextureAssetPath(MCard card)
		{
			long cID = card.chid;
			MCharacter chara = MasterDataCharacter.GetCharacterData(cID);
			string path = string.Format("{0:D2}_logo", chara.sid);
			return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.logo, path);
		}

		public static string LogoTextureAssetPath(int sid)
		{
			// D2 pads to two digits: sid 7 gives 07_logo and sid 21 gives 21_logo.
			string path = string.Format("{0:D2}_logo", sid);
			return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.logo, path);
		}

		public static Sprite GetSentaiHpCover(int sentaiId)
		{
			// Tries the asset as a Sprite first. If that fails, it loads the same path as a
			// Texture2D and wraps it in a centered full-size sprite.
			Sprite sprite = ResourceManager.GetAsset<Sprite>(HpCoverTextureAssetPath(sentaiId));
			if (sprite != null)
			{
				return sprite;
			}

			Texture2D texture = ResourceManager.GetAsset<Texture2D>(HpCoverTextureAssetPath(sentaiId));
			if (texture != null)
			{
				return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
			return null;
		}

		public static string HpCoverTextureAssetPath(int sid)
		{
			// HP cover, red flash and yellow flash names all use the hpcover bundle type; sid 7
			// gives ch07_gadgetskin.
			string path = string.Format("ch{0:D2}_gadgetskin", sid);
			return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.hpcover, path);
		}

		public static Sprite GetSentaiGadgetFlashRed(int sentaiId)
		{
			// There is no Texture2D fallback here, unlike the HP cover, so an asset stored only as
			// a texture gives null.
			Sprite sprite = ResourceManager.GetAsset<Sprite>(GadgetFlashTextureRedAssetPath(sentaiId));
			if (sprite != null)
			{
				return sprite;
			}
			return null;
		}

		public static Sprite GetSentaiGadgetFlashYellow(int sentaiId)
		{
			Sprite sprite = ResourceManager.GetAsset<Sprite>(GadgetFlashTextureYellowAssetPath(sentaiId));
			if (sprite != null)
			{
				return sprite;
			}
			return null;
		}

		public static string GadgetFlashTextureRedAssetPath(int sid)
		{
			string path = string.Format("ch{0:D2}_gadgetflash_re", sid);
			return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.hpcover, path);
		}

		public static string GadgetFlashTextureYellowAssetPath(int sid)
		{
			string path = string.Format("ch{0:D2}_gadgetflash_ye", sid);
			return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.hpcover, path);
		}
	}
}
