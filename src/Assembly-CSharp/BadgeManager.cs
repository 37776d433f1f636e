using System.Collections.Generic;
using UnityEngine;


namespace Sentai
{
	/// <summary>
	/// バッジマネージャ
	/// </summary>
	public class BadgeManager
	{
		private BadgeManager(){}

		public static BadgeManager Instance { 
			get { return Singleton<BadgeManager>.Instance; }
		}


		/// <summary>
		/// バッジ追加
		/// </summary>
		/// <param name="num">数</param>
		/// <param name="mCard">カードデータ</param>
		public static void AddBadge( int num, MCard mCard )
		{
			// Badges are kept per sentai (sid), not per card, so cards of the same sentai share
			// one count.
			MCharacter mCharacter = MasterDataCharacter.GetCharacterData( mCard.chid );
			AddBadge( num, mCharacter.sid);
		}
		/// <summary>
		/// バッジ追加
		/// </summary>
		/// <param name="num">数</param>
		/// <param name="sid">戦隊番号</param>
		public static void AddBadge( int num, int sid )
		{
			// Gaining badges writes num to both the spendable key and the lifetime SUM key.
			// UseBadge writes only to the spendable key, so nothing in this class lowers the SUM
			// value.
			BattleRecordManager.Save<int>("MEDAL_SENTAI_"+ sid, num, 0);
			BattleRecordManager.Save<int>("SUM_MEDAL_SENTAI_"+ sid, num, 0);
		}

		/// <summary>
		/// バッジ使用
		/// </summary>
		/// <param name="num">数</param>
		/// <param name="mCard">カードデータ</param>
		public static void UseBadge( int num, MCard mCard )
		{
			MCharacter mCharacter = MasterDataCharacter.GetCharacterData( mCard.chid );
			UseBadge( num, mCharacter.sid);
		}
		/// <summary>
		/// バッジ使用
		/// </summary>
		/// <param name="num">数</param>
		/// <param name="sid">戦隊番号</param>
		public static void UseBadge( int num, int sid )
		{
			// The negated amount is written without checking it against GetBadge, so the caller
			// must make sure enough badges are held.
			BattleRecordManager.Save<int>("MEDAL_SENTAI_"+ sid, -num, 0);
		}

		/// <summary>
		/// 獲得バッジ数
		/// </summary>
		/// <param name="mCard">カードデータ</param>
		/// <returns></returns>
		public static int GetBadge(MCard mCard)
		{
			MCharacter mCharacter = MasterDataCharacter.GetCharacterData( mCard.chid );
			return GetBadge(mCharacter.sid);
		}
		/// <summary>
		/// 獲得バッジ数
		/// </summary>
		/// <param name="sid">戦隊番号</param>
		/// <returns></returns>
		public static int GetBadge( int sid )
		{
			// 0 when nothing has been recorded for this sid.
			return BattleRecordManager.Load<int>("MEDAL_SENTAI_"+ sid, 0);
		}
		/// <summary>
		/// 獲得バッジ総数
		/// </summary>
		/// <param name="sid">戦隊番号</param>
		/// <returns></returns>
		public static int GetSumBadge(int sid)
		{
			return BattleRecordManager.Load<int>("SUM_MEDAL_SENTAI_"+ sid, 0);
		}
		/// <summary>
		/// 全バッジ数
		/// </summary>
		/// <returns></returns>
		public static int GetAllBadge()
		{
			// Only sids present in master data are summed. An empty list gives 0, and badges
			// stored under other sids are not counted.
			List<MSentai> list = MasterDataSentai.GetAllSentaiData();

			int num = 0;
			int size = list.Count;
			for (int i = 0; i < size; i++){
				num += GetBadge(list[i].sid);
			}

			return num;
		}
		/// <summary>
		/// 全バッジ総数
		/// </summary>
		/// <returns></returns>
		public static int GetAllSumBadge()
		{
			List<MSentai> list = MasterDataSentai.GetAllSentaiData();

			int num = 0;
			int size = list.Count;
			for (int i = 0; i < size; i++){
				num += GetSumBadge(list[i].sid);
			}

			return num;
		}
	}
}
