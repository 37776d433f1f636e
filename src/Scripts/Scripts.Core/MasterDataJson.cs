/*
 * Reads master tables shipped as JSON under Resources/Master and caches each in a static field on
 * first use. MasterJsonLoader returns an empty new T when the asset is missing or blank, so
 * lookups then give null or defaults instead of failing. The asset list also decides which card
 * illustrations may be shown, by matching asset names against card string ids.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// アプリに同梱する json マスター(Resources/Master/*)の読み込み
	/// </summary>
	public static class MasterJsonLoader
	{
		public static T Load<T>(string name) where T : new()
		{
			TextAsset asset = Resources.Load("Master/" + name) as TextAsset;
			if (asset == null || string.IsNullOrEmpty(asset.text))
			{
				return new T();
			}
			return JsonUtility.DeserializeJson<T>(asset.text);
		}
	}

	public class MasterDataWeapon
	{
		private static List<MasterWeapon> weapons;

		public static MasterWeapon GetWeaponData(int id)
		{
			if (weapons == null)
			{
				// A missing Weapon list becomes an empty list so that Find below works. The cache
				// is filled once and not reloaded.
				weapons = MasterJsonLoader.Load<MasterWeaponJson>("Weapon").Weapon ?? new List<MasterWeapon>();
			}
			return weapons.Find(x => x.id == id);
		}
	}

	public class MasterDataWeaponExpTable
	{
		private static List<MasterWeaponExpTable> table;

		// 成長タイプの経験値表で到達しているレベル
		public static int GetWeaponLevel(int experience, int growthType)
		{
			if (table == null)
			{
				table = MasterJsonLoader.Load<List<MasterWeaponExpTable>>("WeaponExpTable");
			}
			// Picks the highest level whose experience threshold is met for the growth type,
			// starting from 1, whatever the row order. Example: with rows for level 2 at 100 and
			// level 3 at 250, an experience of 180 gives level 2.
			int level = 1;
			foreach (MasterWeaponExpTable row in table)
			{
				if (row.type == growthType && row.experience <= experience && level < row.level)
				{
					level = row.level;
				}
			}
			return level;
		}
	}

	public class MasterDataLocalizedText
	{
		private static Dictionary<string, MasterLocalizedText> texts;

		public static string GetLabelText(string key, LanguageID language)
		{
			if (texts == null)
			{
				texts = new Dictionary<string, MasterLocalizedText>();
				List<MasterLocalizedText> list = MasterJsonLoader.Load<LocalizedTextJson>("LocalizedText").LocalizedText;
				if (list != null)
				{
					// When keys repeat, the last entry is kept.
					foreach (MasterLocalizedText text in list) texts[text.key] = text;
				}
			}
			MasterLocalizedText data;
			if (key == null || !texts.TryGetValue(key, out data)) return null;
			switch (language)
			{
				case LanguageID.English: return data.english;
				case LanguageID.Chinese: return data.chineseKantai;
				case LanguageID.ChineseTW: return data.chineseHantai;
				case LanguageID.Korean: return data.korean;
				// Any other language falls back to the Japanese text.
				default: return data.japanese;
			}
		}
	}

	/// <summary>
	/// アセットバンドルの一覧(Resources/Master/AssetList)
	/// </summary>
	public class MasterDataAssetList
	{
		private const string CardBundlePrefix = "cards";

		private static AssetBundleData[] assets;

		public static AssetBundleData[] GetAllAssetData()
		{
			if (assets == null)
			{
				// A missing AssetList loads as an empty list, which gives an empty array.
				assets = MasterJsonLoader.Load<List<AssetBundleData>>("AssetList").ToArray();
			}
			return assets;
		}

		// カードイラストのバンドルから一つ
		public static AssetBundleData GetRandomCardAssetData()
		{
			List<AssetBundleData> cards = new List<AssetBundleData>();
			foreach (AssetBundleData data in GetAllAssetData())
			{
				if (data.assetBundleName != null && data.assetBundleName.StartsWith(CardBundlePrefix)) cards.Add(data);
			}
			// With no card bundles, an empty AssetBundleData is returned instead of null.
			if (cards.Count == 0) return new AssetBundleData();
			return cards[Random.Range(0, cards.Count)];
		}

		/// <summary>
		/// カードイラストを表示してよいか。マスターにあるカード(cards 指定時はその中)のイラストだけ表示する
		/// </summary>
		public static bool CheckLoadDisplayCardIllust(string assetName, List<UserCardDto> cards)
		{
			if (string.IsNullOrEmpty(assetName)) return false;
			// Matching is a case-insensitive substring test: the asset name must contain the
			// card's strCid.
			string name = assetName.ToLower();
			if (cards != null)
			{
				return cards.Exists(x => x.mCard != null && !string.IsNullOrEmpty(x.mCard.strCid) && name.Contains(x.mCard.strCid.ToLower()));
			}
			return MasterDataCard.GetAllCardData().Exists(x => !string.IsNullOrEmpty(x.strCid) && name.Contains(x.strCid.ToLower()));
		}
	}
}
