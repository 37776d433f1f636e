/*
 * Picks a random line of dialogue from master data for a character and a situation type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sentai
{
	public class Serif
	{
		public enum Type
		{
			NONE = 0,
			CRITICAL, // クリティカル時
			HOME, // 待機時
			ENTRY, // 入場時
		}
		
		public Serif() {}
		
		/// <param name="charaId">キャラクターID</param>
		/// <param name="type">Type</param>
		/// <returns>セリフ</returns>
		public static string getSerif(long charaId, Serif.Type type)
		{
			// 主人公も戦隊も同じ処理
			List<MSerif> serifs = MasterDataSerif.GetSerifDataFromCharaID(charaId, (int)type);
			// When no line matches, this returns an empty string rather than null. Otherwise each
			// entry is equally likely.
			if(serifs == null || serifs.Count == 0) return string.Empty;
			return serifs[Random.Range(0, serifs.Count)].serif;
		}
	}
}
