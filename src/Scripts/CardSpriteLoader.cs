/*
 * Loads the current deck's card illustration bundles through ResourceManager, and builds sprites
 * from loaded card textures.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

namespace Sentai
{
	public class CardSpriteLoader : CustomMonoBehaviour, IPreLoadAssetSettingEvent
	{
		/// <summary>
		/// Both coroutines build the same path list, one entry per deck card through AddAssetPath,
		/// and wait until ResourceManager.LoadAssets finishes.
		/// </summary>
		public IEnumerator OnPreLoadAssetSetting()
		{
			List<UserCardDto> deck = DeckManager.GetDeck(SceneChangeManager.CurrentDeckIndex);

			List<string> pathList = new List<string>();
			for (int i = 0; i < deck.Count; i++)
			{
				CardModelManager.AddAssetPath(deck[i].mCard, ref pathList);
			}
			yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray(), null));
		}

		public IEnumerator LoadAssetSetting()
		{
			List<UserCardDto> deck = DeckManager.GetDeck(SceneChangeManager.CurrentDeckIndex);

			List<string> pathList = new List<string>();
			for (int i = 0; i < deck.Count; i++)
			{
				CardModelManager.AddAssetPath(deck[i].mCard, ref pathList);
			}
			yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray(), null));
		}

		/// <summary>
		/// The sprite rect is fixed at 586 by 720 pixels from the bottom-left corner with a
		/// centered pivot, so the texture must be at least that size.
		/// </summary>
		public static Sprite GetSprite(string cardId)
		{
			string assetPath = "assets/sentai/assetbundles/cards/" + cardId + ".png";
			assetPath = AssetBundles.AssetBundleManager.CombineAssetBundleExtension(assetPath);
			Texture2D texture = ResourceManager.GetAsset<Texture2D>(assetPath);
			return Sprite.Create(texture, new Rect(0, 0, 586, 720), new Vector2(0.5f, 0.5f));
		}
	}
}
