/*
 * Owns the shared card assets and reuses their heavy display objects. Card frames, emblems and
 * legendia models are instantiated from prefabs only when no pooled object fits, and the Despawn
 * methods park them under poolingRoot so they can be reused. The object survives scene loads
 * through DontDestroyOnLoad, so the pools carry over between scenes. Static helpers also build
 * asset bundle paths for illustrations, fetch those illustrations, map master rarity to
 * CardModel.Rarity and pick emblem base materials by character color. The helpers that touch pools
 * or inspector lists read the singleton Instance, so the manager must exist before they are
 * called.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// カードフレームとかは重いし、カードは大量に表示されるので全てのAssetを管理するマネージャー
	/// </summary>
	public class CardModelManager : SingletonMonoBehaviour<CardModelManager>
	{
		/// <summary>
		/// Inspector entry that pairs a character color with its emblem base material.
		/// </summary>
		[System.Serializable]
		private class EmblemBaseColor
		{
			public Character.Color color;
			public Material material;
		}

		[SerializeField]
		private List<EmblemBaseColor> emblemBaseColors;

		/// <summary>
		/// GetCardFrame indexes this list by CardModel.Rarity value, so entries must follow the
		/// enum order: entry 0 is Normal and entry 4 is Legend.
		/// </summary>
		[SerializeField]
		private List<CardFrameAccessor> cardPrefabs;
		[SerializeField]
		private EmblemAccessor emblemPrefab;
		[SerializeField]
		private LegendiaAccessor legendiaPrefab;

		[SerializeField]
		private Transform poolingRoot;

		/// <summary>
		/// Pooled objects are detached from their users. Frames are matched by rarity, while
		/// emblems and legendias are taken from the end of their lists.
		/// </summary>
		private List<CardFrameAccessor> poolingFrames = new List<CardFrameAccessor>();
		private List<EmblemAccessor> poolingEmblems = new List<EmblemAccessor>();
		private List<LegendiaAccessor> poolingLegendias = new List<LegendiaAccessor>();

		private void AwakeSingleton()
		{
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Adds the one bundle path a card's illustration needs, so it can be loaded ahead of time.
		/// Example: productId 42 gives cardillust/card_00042, because the {0:00000} format pads the
		/// number to five digits.
		/// </summary>
		public static void AddAssetPath(MCard card, ref List<string> path)
		{
			long chid = card.chid;
			MCharacter charData = MasterDataCharacter.GetCharacterData(chid);
			if (IsAnimationCard(card))
			{
				path.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.cardanimation, card.strCid));
			}
			else
			{
				path.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.textures, "cardillust/card_" + string.Format("{0:00000}", card.productId)));
			}
		}

		/// <summary>
		/// Uses the same path rule as GetCardIllust, so the path CardModel queues matches the asset
		/// that is looked up once the load finishes.
		/// </summary>
		public static string CardIllustAssetPath(MCard card, bool isSmall = false)
		{
			long chid = card.chid;
			MCharacter charData = MasterDataCharacter.GetCharacterData(chid);
			if (IsAnimationCard(card))
			{
				return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.cardanimation, card.strCid);
			}
			else if (isSmall)
			{
				return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.textures, "cardillustsmall/card_" + string.Format("{0:00000}", card.productId));
			}
			else
			{
				return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.textures, "cardillust/card_" + string.Format("{0:00000}", card.productId));
			}
		}

		/// <summary>
		/// A null legendia falls back to legendia_1.
		/// </summary>
		public static string LegendiaIllustAssetPath(MLegendia legendia)
		{
			if (legendia == null)
			{
				return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.textures, "legendia/legendia_" + 1);
			}
			return AssetBundleUtility.GetAssetBundlePath(AssetBundleType.textures, "legendia/legendia_" + legendia.lgdId);
		}

		/// <summary>
		/// アニメーションカードか調べる
		/// </summary>
		public static bool IsAnimationCard(MCard card)
		{
			if (card == null)
			{
				return false;
			}

			return false;
		}

		/// <summary>
		/// Master rarity counts from 1: 1 maps to Normal, 3 to Rare and 5 to Legend. Values of 0 or
		/// below clamp to Normal.
		/// </summary>
		public static CardModel.Rarity GetRarity(MCard card)
		{
			return (CardModel.Rarity)Mathf.Max(0, card.rarity - 1);
		}

		public static Material GetEmblemBaseMaterial(MCard card)
		{
			MCharacter charData = MasterDataCharacter.GetCharacterData(card.chid);
			return GetEmblemBaseMaterial((Character.Color)charData.color);
		}

		/// <summary>
		/// Falls back to the first list entry when no entry has the color, so emblemBaseColors must
		/// not be empty.
		/// </summary>
		public static Material GetEmblemBaseMaterial(Character.Color color)
		{
			EmblemBaseColor data = SingletonMonoBehaviour<CardModelManager>.Instance.emblemBaseColors.Find(x => x.color == color);
			// 特定のカラーがない時はNONEのカラーをセットする
			if (data == null)
			{
				data = SingletonMonoBehaviour<CardModelManager>.Instance.emblemBaseColors[0];
			}
			return data.material;
		}

		/// <summary>
		/// The frame is only re-parented and listed, not deactivated. The caller must stop using
		/// it, because GetCardFrame can hand it to another card.
		/// </summary>
		public static void DespawnCardFrame(CardFrameAccessor cardFrame)
		{
			cardFrame.transform.SetParent(SingletonMonoBehaviour<CardModelManager>.Instance.poolingRoot, false);
			SingletonMonoBehaviour<CardModelManager>.Instance.poolingFrames.Add(cardFrame);
		}

		public static void DespawnEmblem(EmblemAccessor emblemModel)
		{
			emblemModel.transform.SetParent(SingletonMonoBehaviour<CardModelManager>.Instance.poolingRoot, false);
			SingletonMonoBehaviour<CardModelManager>.Instance.poolingEmblems.Add(emblemModel);
		}
		public static void DespawnLegendia(LegendiaAccessor legendiaModel)
		{
			legendiaModel.transform.SetParent(SingletonMonoBehaviour<CardModelManager>.Instance.poolingRoot, false);
			SingletonMonoBehaviour<CardModelManager>.Instance.poolingLegendias.Add(legendiaModel);
		}

		public static CardFrameAccessor GetCardFrame(MCard card)
		{
			return GetCardFrame(CardModelManager.GetRarity(card));
		}

		/// <summary>
		/// Prefers a pooled frame of the same rarity. Otherwise it makes a new copy of the prefab
		/// and gives it the prefab's name, so the copy has no (Clone) suffix.
		/// </summary>
		public static CardFrameAccessor GetCardFrame(CardModel.Rarity rarity)
		{
			CardFrameAccessor retVal = SingletonMonoBehaviour<CardModelManager>.Instance.poolingFrames.Find(x => x.rarity == rarity);
			if (retVal != null)
			{
				SingletonMonoBehaviour<CardModelManager>.Instance.poolingFrames.Remove(retVal);
			}
			else
			{
				retVal = Instantiate(SingletonMonoBehaviour<CardModelManager>.Instance.cardPrefabs[(int)rarity]);
				retVal.name = SingletonMonoBehaviour<CardModelManager>.Instance.cardPrefabs[(int)rarity].name;
			}
			return retVal;
		}

		// アニメーションカード対応
		public static void DestroyAllPoolCardFrame()
		{
			// Destroys only pooled frames; frames currently held by a CardModel are left alone.
			// The null check skips entries whose objects were already destroyed.
			foreach (CardFrameAccessor crd in SingletonMonoBehaviour<CardModelManager>.Instance.poolingFrames)
			{
				if(crd != null)
				{
					UnityEngine.Object.Destroy(crd.gameObject);
				}
			}
			SingletonMonoBehaviour<CardModelManager>.Instance.poolingFrames.Clear();
		}

		/// <summary>
		/// Outputs either an animation instance or a texture, never both. A null texture is the
		/// case that makes CardModel queue a load and try again later.
		/// </summary>
		public static void GetCardIllust(MCard card, out CardAnimation cardAnimation, out Texture texture, bool isSmall = false)
		{
			if (IsAnimationCard(card))
			{
				texture = null;
				UnityEngine.GameObject origin = AssetBundleUtility.GetAsset<UnityEngine.GameObject>(AssetBundleType.cardanimation, card.strCid);
				if (origin == null)
				{
					cardAnimation = null;
					return; 
				}
				// 読み込んだデータはつねに新しいものにする
				UnityEngine.GameObject newObj = UnityEngine.GameObject.Instantiate(origin);
				newObj.name = origin.name;
				cardAnimation = newObj.GetComponent<CardAnimation>();
				if (cardAnimation == null)
				{
					return; 
				}
				cardAnimation.SetId(card.cid);
			}
			else
			{
				cardAnimation = null;
				string path;
				if (isSmall)
				{
					path = "cardillustsmall/card_" + string.Format("{0:00000}", card.productId);
				}
				else
				{
					path = "cardillust/card_" + string.Format("{0:00000}", card.productId);
				}
				texture = AssetBundleUtility.GetAsset<UnityEngine.Texture>(AssetBundleType.textures, path);
			}
		}

		/// <summary>
		/// Reuses the most recently despawned emblem first.
		/// </summary>
		public static EmblemAccessor GetEmblemModel()
		{		
			EmblemAccessor retVal = null;
			if (SingletonMonoBehaviour<CardModelManager>.Instance.poolingEmblems.Count > 0)
			{
				retVal = SingletonMonoBehaviour<CardModelManager>.Instance.poolingEmblems[SingletonMonoBehaviour<CardModelManager>.Instance.poolingEmblems.Count - 1];
				SingletonMonoBehaviour<CardModelManager>.Instance.poolingEmblems.RemoveAt(SingletonMonoBehaviour<CardModelManager>.Instance.poolingEmblems.Count - 1);
			}
			else
			{
				retVal = Instantiate(SingletonMonoBehaviour<CardModelManager>.Instance.emblemPrefab);
				retVal.name = SingletonMonoBehaviour<CardModelManager>.Instance.emblemPrefab.name;
			}
			return retVal;
		}
		public static LegendiaAccessor GetLegendiaModel()
		{
			LegendiaAccessor retVal = null;
			if (SingletonMonoBehaviour<CardModelManager>.Instance.poolingLegendias.Count > 0)
			{
				retVal = SingletonMonoBehaviour<CardModelManager>.Instance.poolingLegendias[SingletonMonoBehaviour<CardModelManager>.Instance.poolingLegendias.Count - 1];
				SingletonMonoBehaviour<CardModelManager>.Instance.poolingLegendias.RemoveAt(SingletonMonoBehaviour<CardModelManager>.Instance.poolingLegendias.Count - 1);
			}
			else
			{
				retVal = Instantiate(SingletonMonoBehaviour<CardModelManager>.Instance.legendiaPrefab);
				retVal.name = SingletonMonoBehaviour<CardModelManager>.Instance.legendiaPrefab.name;
			}
			return retVal;
		}

		/// <summary>
		/// Loads through ResourceManager rather than AssetBundleUtility, using the path from
		/// LegendiaIllustAssetPath.
		/// </summary>
		public static Texture GetLegendiaIllust(MLegendia legendia)
		{
			return ResourceManager.GetAsset<Texture>(LegendiaIllustAssetPath(legendia));
		}
	}
}
