/*
 * Holds the legendias of the current deck in a singleton and gathers their effects. Release
 * conditions are checked again on every query because they depend on the live deck. Init must run
 * again after a deck change; until then queries use the list from the last Init, or an empty one.
 */
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// 現在のデッキに装備したレジェンディアと、その効果の集計
	/// </summary>
	public class LegendiaManager
	{
		private List<Legendia> legendias = new List<Legendia>();

		private LegendiaManager() {}

		private static LegendiaManager Instance
		{
			get { return Singleton<LegendiaManager>.Instance; }
		}

		/// <summary>
		/// 現在のデッキからレジェンディアを読み直す
		/// </summary>
		public static void Init()
		{
			List<Legendia> list = new List<Legendia>();
			List<UserLgdDto> lgds = DeckManager.GetCurrentDeckDia();
			for (int i = 0; lgds != null && i < lgds.Count; i++)
			{
				if (lgds[i] == null)
				{
					continue;
				}
				if (lgds[i].mLegendia == null)
				{
					// A record without master data gets one refresh attempt and is kept only if
					// that fills mLegendia.
					DeckManager.UpdateUserLgdDto(lgds[i]);
				}
				if (lgds[i].mLegendia != null)
				{
					list.Add(new Legendia(lgds[i]));
				}
			}
			// Built aside and assigned at the end, replacing the previous deck's legendias in one
			// step.
			Instance.legendias = list;
		}

		public static List<Legendia> GetLegendia()
		{
			// A copy, so callers can change the returned list without touching the manager's.
			return new List<Legendia>(Instance.legendias);
		}

		/// <summary>
		/// 解放条件を満たしたレジェンディアの数
		/// </summary>
		public static int GetEffectLegendiaNum()
		{
			return Instance.legendias.FindAll(x => x.CheckReleaseConditions()).Count;
		}

		/// <summary>
		/// 解放済みレジェンディアから、カード(nullならデッキ全体)に掛かる効果を集める
		/// </summary>
		public static List<MLegendiaEffect> GetEffects(Legendia.Effect effect, UserCardDto card = null)
		{
			List<MLegendiaEffect> list = new List<MLegendiaEffect>();
			foreach (Legendia legendia in Instance.legendias)
			{
				if (legendia.CheckReleaseConditions())
				{
					list.AddRange(legendia.GetEffects(effect, card));
				}
			}
			return list;
		}

		public static List<HvLegendia> GetEffects(HvLegendia.Effect effect, UserCardDto card)
		{
			List<HvLegendia> list = new List<HvLegendia>();
			foreach (Legendia legendia in Instance.legendias)
			{
				if (legendia.CheckReleaseConditions())
				{
					list.AddRange(legendia.GetHvEffects(effect, card));
				}
			}
			return list;
		}
	}

	public static class LegendiaUtility
	{
		/// <summary>
		/// 解放条件ごとの達成状況(判定できない条件も枠として返す)
		/// </summary>
		public static List<Legendia.LegendiaProgress> GetProgresses(MLegendia mLegendia)
		{
			List<Legendia.LegendiaProgress> list = new List<Legendia.LegendiaProgress>();
			foreach (int id in Legendia.ParseIds(mLegendia.lgdReleaseIds))
			{
				Legendia.LegendiaProgress progress = Legendia.GetProgress(MasterDataLegendiaCondition.GetLegendiaConditionData(id));
				// A null progress from an unknown condition becomes a blank entry with max 0, so
				// the list keeps one slot per release id.
				list.Add(progress ?? new Legendia.LegendiaProgress());
			}
			return list;
		}
	}
}
