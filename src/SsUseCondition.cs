/*
 * Decides whether a card may use a skill by splitting the skill's condition IDs on commas and
 * requiring each listed condition found in master data to hold.
 */
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// 身勝手スキル発動条件の判定
	/// condId 1: カードレベルが condArg1 以上, condId 2: 限界突破数が condArg1 以上. それ以外の条件は満たさない.
	/// </summary>
	public static class SsUseCondition
	{
		public static bool Check(UserCardDto card, int ssid)
		{
			MSkill skill = MasterDataSkill.GetSKillData(ssid);
			if (skill == null || string.IsNullOrEmpty(skill.ssUseCondIds))
			{
				return true;
			}
			// With "1,2" condition 1 is checked, then 2, stopping at the first that fails.
			foreach (string id in skill.ssUseCondIds.Split(','))
			{
				int condId;
				// Non-numeric entries, and IDs without a master row, are skipped rather than
				// failing the check.
				if (!int.TryParse(id, out condId)) continue;
				MSsUseCondition cond = MasterDataSsUseCondition.GetSsUseConditionData(condId);
				if (cond != null && !IsSatisfied(card, cond))
				{
					return false;
				}
			}
			return true;
		}

		private static bool IsSatisfied(UserCardDto card, MSsUseCondition cond)
		{
			int arg;
			// An unparsable condArg1 leaves arg at 0.
			int.TryParse(cond.condArg1, out arg);
			switch (cond.condId)
			{
			case 1:
				return card.tUserCard != null && card.tUserCard.level >= arg;
			case 2:
				return card.limitBreakQuantity >= arg;
			default:
				return false;
			}
		}
	}
}
