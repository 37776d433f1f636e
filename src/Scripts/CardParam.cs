/*
 * Computes a card's four stats from the master maximum values, as a percentage set by level and
 * awakening. The UserCardDto overloads read level, awaken flag and limit break count from the
 * user's card, and each From variant swaps one of those for a given value. When the user card or
 * its tUserCard is null, the code uses level 1, no awakening and 0 limit breaks. The MCard
 * overloads take these factors directly, and every path ends in the four-argument Calc.
 */
using UnityEngine;

namespace Sentai
{
	public class CardParam
	{
		/// <summary>
		/// card itself must not be null, because mCard is read before Calc checks anything.
		/// </summary>
		public static int hp(UserCardDto card)
		{
			return Calc(card.mCard.hpMax, card);
		}

		public static int atk(UserCardDto card)
		{
			return Calc(card.mCard.atkMax, card);
		}

		public static int def(UserCardDto card)
		{
			return Calc(card.mCard.defMax, card);
		}

		public static int spd(UserCardDto card)
		{
			return Calc(card.mCard.spdMax, card);
		}

		private static int Calc(int maxParm, UserCardDto uCard)
		{
			if (uCard != null && uCard.tUserCard != null)
			{
				return Calc(maxParm, uCard.tUserCard.level, uCard.tUserCard.awakenFlag, uCard.limitBreakQuantity);
			}
			else
			{
				return Calc(maxParm, 1, 0, 0);
			}
		}

		public static int hpFromLevel(UserCardDto card, int level)
		{
			return CalcFromLevel(card.mCard.hpMax, level, card);
		}

		public static int atkFromLevel(UserCardDto card, int level)
		{
			return CalcFromLevel(card.mCard.atkMax, level, card);
		}

		public static int defFromLevel(UserCardDto card, int level)
		{
			return CalcFromLevel(card.mCard.defMax, level, card);
		}

		public static int spdFromLevel(UserCardDto card, int level)
		{
			return CalcFromLevel(card.mCard.spdMax, level, card);
		}

		/// <summary>
		/// The given level replaces the stored one; awakening and limit breaks still come from the
		/// user card.
		/// </summary>
		private static int CalcFromLevel(int maxParm, int level, UserCardDto uCard)
		{
			if (uCard != null && uCard.tUserCard != null)
			{
				return Calc(maxParm, level, uCard.tUserCard.awakenFlag, uCard.limitBreakQuantity);
			}
			else
			{
				return Calc(maxParm, level, 0, 0);
			}
		}

		public static int hpFromAwakenFlag(UserCardDto card, int awakenFlag)
		{
			return CalcFromAwakenFlag(card.mCard.hpMax, awakenFlag, card);
		}

		public static int atkFromAwakenFlag(UserCardDto card, int awakenFlag)
		{
			return CalcFromAwakenFlag(card.mCard.atkMax, awakenFlag, card);
		}

		public static int defFromAwakenFlag(UserCardDto card, int awakenFlag)
		{
			return CalcFromAwakenFlag(card.mCard.defMax, awakenFlag, card);
		}

		public static int spdFromAwakenFlag(UserCardDto card, int awakenFlag)
		{
			return CalcFromAwakenFlag(card.mCard.spdMax, awakenFlag, card);
		}

		private static int CalcFromAwakenFlag(int maxParm, int awakenFlag, UserCardDto uCard)
		{
			if (uCard != null && uCard.tUserCard != null)
			{
				return Calc(maxParm, uCard.tUserCard.level, awakenFlag, uCard.limitBreakQuantity);
			}
			else
			{
				return Calc(maxParm, 1, awakenFlag, 0);
			}
		}

		public static int hpFromLimitOverNum(UserCardDto card, int limitOverNum)
		{
			return CalcFromLimitOverNum(card.mCard.hpMax, limitOverNum, card);
		}

		public static int atkFromLimitOverNum(UserCardDto card, int limitOverNum)
		{
			return CalcFromLimitOverNum(card.mCard.atkMax, limitOverNum, card);
		}

		public static int defFromLimitOverNum(UserCardDto card, int limitOverNum)
		{
			return CalcFromLimitOverNum(card.mCard.defMax, limitOverNum, card);
		}

		public static int spdFromLimitOverNum(UserCardDto card, int limitOverNum)
		{
			return CalcFromLimitOverNum(card.mCard.spdMax, limitOverNum, card);
		}

		private static int CalcFromLimitOverNum(int maxParm, int limitOverNum, UserCardDto uCard)
		{
			if (uCard != null && uCard.tUserCard != null)
			{
				return Calc(maxParm, uCard.tUserCard.level, uCard.tUserCard.awakenFlag, limitOverNum);
			}
			else
			{
				return Calc(maxParm, 1, 0, limitOverNum);
			}
		}

		public static int hp(MCard card, int level = 1, int awakenFlag = 0, int limitOverNum = 0)
		{
			return Calc(card.hpMax, level, awakenFlag, limitOverNum);
		}

		public static int atk(MCard card, int level = 1, int awakenFlag = 0, int limitOverNum = 0)
		{
			return Calc(card.atkMax, level, awakenFlag, limitOverNum);
		}

		public static int def(MCard card, int level = 1, int awakenFlag = 0, int limitOverNum = 0)
		{
			return Calc(card.defMax, level, awakenFlag, limitOverNum);
		}

		public static int spd(MCard card, int level = 1, int awakenFlag = 0, int limitOverNum = 0)
		{
			return Calc(card.spdMax, level, awakenFlag, limitOverNum);
		}

		/// <summary>
		/// Example: maxParm 1000 at level 10, awakened, gives 35 + 45 + 20 = 100 percent, so the
		/// result is 1000. At level 1 without awakening it gives 350. Nothing caps percent, so an
		/// unawakened card above level 14 goes past the maximum stat. The float product is
		/// truncated toward zero.
		/// </summary>
		private static int Calc(int maxParm, int level, int awakenFlag, int limitOverNum)
		{
			// 計算式;
			// 最大 * (35 + 5*(レベル-1) + (覚醒 ? 20 : 0) + (限界突破 * 0)) / 100
			int percent = 35;
			percent += 5 * (level - 1);
			if (0 < awakenFlag)
			{
				percent += 20;
			}
			percent += 0 * limitOverNum;

			return (int)(maxParm * (((float)percent / 100)));
		}

		/// <summary>
		/// Example: limitLevel 50 with 2 limit breaks gives 52.
		/// </summary>
		public static int CalcLimitLevel(UserCardDto card)
		{
			return card.mCard.limitLevel + card.limitBreakQuantity;
		}
	}
}
