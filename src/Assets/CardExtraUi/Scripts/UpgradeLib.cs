/*
 * Static helpers for card level-up experience. They build a card's cumulative experience table
 * from master rows, read level spans and thresholds from it, count how many levels a gain crosses,
 * and compute an item's experience for a card. The level methods index the table GetExpTable
 * returns, where entry level − 1 holds the total needed to leave that level.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sentai
{
	public class UpgradeLib
	{
		/// <summary>
		/// 現在のレベルに到達した時に獲得できる経験値を取得する.
		/// </summary>
		/// <returns>The now level next exp.</returns>
		/// <param name="expTable">Exp table.</param>
		/// <param name="nowLevel">Now level.</param>
		public static int GetNowLevelNextExp(List<MCardLevelUp> expTable, int nowLevel)
		{
			int index = nowLevel - 1;
			if (expTable.Count <= index)
			{
				return 0;
			}
			// With totals [100, 250, 450], level 2 gives 250 − 100 = 150 and level 1 gives 100 −
			// 0. Level 4 is past the table and returns 0.
			return expTable[index].totalExp - CalcLevelPrevExp(expTable, nowLevel);
		}

		/// <summary>
		/// 現在のレベルに到達した時点で既に獲得しているトータル経験値を計算して返す.
		/// </summary>
		/// <returns>The level prev exp.</returns>
		/// <param name="expTable">Exp table.</param>
		/// <param name="nowLevel">Now level.</param>
		public static int CalcLevelPrevExp(List<MCardLevelUp> expTable, int nowLevel)
		{
			int index = nowLevel - 2;
			if (index < 0)
			{
				return 0;
			}
			// For level 3 this returns expTable[1].totalExp, for example 250. Levels 1 and below
			// return 0.
			return expTable[nowLevel - 2].totalExp;
		}

		/// <summary>
		/// レベルアップ経験値数から、レベルアップ回数を取得する
		/// </summary>
		/// <returns>The card levelup.</returns>
		/// <param name="expTable">Exp table.</param>
		/// <param name="addExp">Add exp.</param>
		/// <param name="nowExp">Now exp.</param>
		/// <param name="levelNow">Level now.</param>
		/// <param name="levelMax">Level max.</param>
		public static int CountCardLevelup(List<MCardLevelUp> expTable, float addExp, float nowExp, int levelNow, int levelMax)
		{
			int count = 0;


			float tmpTotalExp = nowExp;

			float postTotalExp = tmpTotalExp + addExp;
			// Counts consecutive thresholds from the current level and stops at the first one not
			// met. With totals [100, 250, 450], nowExp 120, addExp 200, levelNow 2 and levelMax 4,
			// the sum is 320. Since 320 ≥ 250 it counts one, then 320 < 450 stops it, giving 1.
			// The table needs at least levelMax − 1 entries.
			for (int i = levelNow - 1; i < levelMax - 1; i++)
			{
				float checkExp = expTable[i].totalExp;
				if (postTotalExp >= checkExp)
				{
					count++;
				}
				else
				{
					break;
				}
			}

			return count;
		}

		public static List<MCardLevelUp> GetExpTable(UserCardDto card, List<MCardLevelUp> levelUpList)
		{
			List<MCardLevelUp> expTable = new List<MCardLevelUp>();
			int rarity = card.mCard.rarity;
			int lvTable = card.mCard.lvTable;
			// Collects rows for levels 1 up to one below the limit that match the card's rarity
			// and level table, in level order. With exactly one match per level, the index equals
			// level − 1.
			for (int i = 1; i < CardParam.CalcLimitLevel(card); ++i)
			{
				for (int j = 0, size = levelUpList.Count; j < size; ++j)
				{
					if (levelUpList[j].level == i && levelUpList[j].rarity == rarity && levelUpList[j].lvTable == lvTable)
					{
						expTable.Add(levelUpList[j]);
					}
				}
			}
			return expTable;
		}

		public static int CalcExp(UserCardDto currentCard, MItem mItem, MItemEffect mItemEffect)
		{
			int exp = 0;
			// effectArg1 is the base amount, effectArg2 names a target as CHARA(id) or SENTAI(id),
			// and effectArg3 is a multiplier. For example, base "100" with "CHARA(12)" and "1.5"
			// gives 150 for a card whose chid is 12, and 100 otherwise. The product is truncated
			// to an int.
			int baseExp = int.Parse(mItemEffect.effectArg1);
			// 特定のキャラまたは特定のシリーズの場合
			if (mItemEffect.effectArg2 != null && mItemEffect.effectArg3 != null)
			{
				if (mItemEffect.effectArg2.Contains("CHARA"))
				{
					// カード登録時のキャラでチェック
					string chid = mItemEffect.effectArg2.Substring("CHARA".Length);
					// Substring drops the keyword's length from the front, so the keyword is
					// expected at the start. The parentheses are then stripped to leave the
					// numeric id for long.Parse.
					char[] trims = { '(', ')' };
					for (int i = 0, len = trims.Length; i < len; ++i)
					{
						chid = chid.Replace(trims[i].ToString(), string.Empty);
					}
					// 特定のキャラの場合の反映
					if (currentCard.mCard.chid == long.Parse(chid))
					{
						exp = (int)(baseExp * double.Parse(mItemEffect.effectArg3));
					}
					else
					{
						exp = baseExp;
					}
				}
				else if (mItemEffect.effectArg2.Contains("SENTAI"))
				{
					// 戦隊IDでチェック
					string sentaiID = mItemEffect.effectArg2.Substring("SENTAI".Length);
					char[] trims = { '(', ')' };
					for (int i = 0, len = trims.Length; i < len; ++i)
					{
						sentaiID = sentaiID.Replace(trims[i].ToString(), string.Empty);
					}
					// 特定の戦隊の場合の反映
					if (currentCard.mCharacter.sid == long.Parse(sentaiID))
					{
						exp = (int)(baseExp * double.Parse(mItemEffect.effectArg3));
					}
					else
					{
						exp = baseExp;
					}
				}
			}
			else
			{
				exp = baseExp;
			}
			return exp;
		}
	}
}
