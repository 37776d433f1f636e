/*
 * Decides what a deck-equipped legendia grants by reading id lists from its master record, looking
 * each id up in the condition, target or effect tables, and counting the current deck. GetEffects
 * needs activation conditions and targets to pass before it filters effects by kind. GetHvEffects
 * instead needs the current stage type to match, then picks each effect's argument by the user's
 * level. HvLegendia pairs a hyper-awakening effect row with that argument.
 */
using System;
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// デッキに装備したレジェンディア。解放条件・発動条件・効果対象をマスターから判定する
	/// </summary>
	public class Legendia
	{
		/// <summary>効果種別ID(MLegendiaEffect.effectId)</summary>
		public enum Effect
		{
			HP_UP = 1,
			ATK_UP = 2,
			DEF_UP = 3,
			SPD_UP = 4,
			CRT_UP = 5,
			RESIST_DEBUFF = 6,
			COUNTER = 7,
			DECK_HP_UP = 101,
			DECK_RECOVERY_COMBO = 102,
			SENTAICHANGE_DECK_RECOVERY = 103,
			SENTAICHANGE_BUFF = 104,
			COMBO_POINT_UP_CHAIN = 105,
			SOUL_UP_COMBO = 106,
			CHANGE_COMBO_SKILL = 107,
			GUARD_SHUFFLE_DAMAGE = 201,
			GUARD_ENTRY_COUNTER = 202,
			GUARD_COMBO_GAUGE = 203,
		}

		/// <summary>条件種別ID(MLegendiaCondition.condId)</summary>
		public enum Condition
		{
			SENTAI_CARD_COUNT = 1,	// 編成に戦隊(condArg1)のカードがcondArg2枚以上
			CARD_COUNT = 2,			// 編成のカードがcondArg1枚以上
		}

		/// <summary>対象種別ID(MLegendiaTarget.targetId)</summary>
		public enum Target
		{
			ALL = 1,		// 全カード
			SENTAI = 2,		// 戦隊(targetArg3)のカード
			CARD = 3,		// カード(targetArg3)
		}

		/// <summary>
		/// 解放条件の達成状況
		/// </summary>
		public class LegendiaProgress
		{
			/// <summary>
			/// -1 means no sentai is tied to the condition; only SENTAI_CARD_COUNT sets it.
			/// </summary>
			public int badgeSentaiId = -1;
			public int current;
			public int max;

			/// <summary>
			/// A max of 0 counts as cleared even with an empty deck, so a blank progress from
			/// LegendiaUtility also shows as clear.
			/// </summary>
			public bool IsClear { get { return max <= current; } }
		}

		public UserLgdDto uLegendia { get; private set; }

		public Legendia(UserLgdDto uLegendia)
		{
			this.uLegendia = uLegendia;
		}

		/// <summary>
		/// 解放条件を全て満たしているか
		/// </summary>
		public bool CheckReleaseConditions()
		{
			return CheckConditions(uLegendia.mLegendia.lgdReleaseIds);
		}

		/// <summary>
		/// 発動条件を満たしていれば、カード(nullならデッキ全体)に掛かる指定種別の効果を返す
		/// </summary>
		public List<MLegendiaEffect> GetEffects(Effect effect, UserCardDto card)
		{
			List<MLegendiaEffect> list = new List<MLegendiaEffect>();
			MLegendia m = uLegendia.mLegendia;
			// Conditions and targets are checked once for the whole legendia; if either fails, no
			// effect of any kind is returned.
			if (!CheckConditions(m.lgdCondIds) || !CheckTargets(m.lgdTargetIds, card))
			{
				return list;
			}
			foreach (int id in ParseIds(m.lgdEffectIds))
			{
				MLegendiaEffect e = MasterDataLegendiaEffect.GetLegendiaEffectData(id);
				if (e != null && e.effectId == (int)effect)
				{
					list.Add(e);
				}
			}
			return list;
		}

		/// <summary>
		/// ハイパー覚醒効果。対象ステージ種別の戦闘中のみ、レジェンディアのレベル(枠数まで)に応じて掛かる
		/// </summary>
		public List<HvLegendia> GetHvEffects(HvLegendia.Effect effect, UserCardDto card)
		{
			List<HvLegendia> list = new List<HvLegendia>();
			MLegendia m = uLegendia.mLegendia;
			MStage stage = BattleStageManager.mStage;
			// With no current stage, a different stage type, or a card outside the hyper targets,
			// the list stays empty.
			if (stage == null || stage.stgType != m.hvStgType || !CheckTargets(m.lgdHvTargetIds, card))
			{
				return list;
			}
			// Level falls back to 0 without user progress and is then capped per effect, e.g.
			// level 5 with limitLevel 3 looks up the arguments for 3.
			int level = uLegendia.tUserLegendia != null ? uLegendia.tUserLegendia.level : 0;
			foreach (int id in ParseIds(m.lgdHvEffectIds))
			{
				MLegendiaHvEffect e = MasterDataLegendiaHvEffect.GetLegendiaHvEffectData(id);
				if (e == null || e.effectId != (int)effect)
				{
					continue;
				}
				LgdHvEffectArgDto arg = HvLegendia.GetArg(e, Math.Min(level, e.limitLevel));
				if (arg != null)
				{
					list.Add(new HvLegendia(e, arg));
				}
			}
			return list;
		}

		public static List<int> ParseIds(string ids)
		{
			List<int> list = new List<int>();
			if (string.IsNullOrEmpty(ids))
			{
				return list;
			}
			// Mixed separators are accepted and blank or non-numeric pieces are dropped, so "3| x
			// ,5" gives [3, 5].
			foreach (string s in ids.Split('|', ',', '/'))
			{
				int id;
				if (int.TryParse(s.Trim(), out id))
				{
					list.Add(id);
				}
			}
			return list;
		}

		/// <summary>
		/// A null or empty id string means no conditions and returns true; an id whose condition is
		/// missing or of an unknown kind fails the whole check.
		/// </summary>
		public static bool CheckConditions(string condIds)
		{
			foreach (int id in ParseIds(condIds))
			{
				LegendiaProgress progress = GetProgress(MasterDataLegendiaCondition.GetLegendiaConditionData(id));
				if (progress == null || !progress.IsClear)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 条件の達成状況を今のデッキから数える。判定できない条件はnull
		/// </summary>
		public static LegendiaProgress GetProgress(MLegendiaCondition cond)
		{
			if (cond == null)
			{
				return null;
			}
			List<UserCardDto> deck = DeckManager.GetCurrentDeck() ?? new List<UserCardDto>();
			LegendiaProgress progress = new LegendiaProgress();
			switch ((Condition)cond.condId)
			{
				case Condition.SENTAI_CARD_COUNT:
					int sid = int.Parse(cond.condArg1);
					progress.badgeSentaiId = sid;
					progress.max = int.Parse(cond.condArg2);
					// Null slots and cards without character data are skipped, e.g. three cards of
					// the sentai against a condArg2 of 2 gives 3/2, which is clear.
					progress.current = deck.FindAll(x => x != null && x.mCharacter != null && x.mCharacter.sid == sid).Count;
					return progress;
				case Condition.CARD_COUNT:
					progress.max = int.Parse(cond.condArg1);
					progress.current = deck.FindAll(x => x != null).Count;
					return progress;
			}
			// Unknown condition kinds return null, which CheckConditions treats as not met.
			return null;
		}

		private static bool CheckTargets(string targetIds, UserCardDto card)
		{
			List<int> ids = ParseIds(targetIds);
			// A null card asks about the whole deck and an empty target list means no restriction;
			// both pass.
			if (card == null || ids.Count == 0)
			{
				return true;
			}
			foreach (int id in ids)
			{
				MLegendiaTarget t = MasterDataLegendiaTarget.GetLegendiaTargetData(id);
				if (t == null)
				{
					continue;
				}
				switch ((Target)t.targetId)
				{
					case Target.ALL:
						return true;
					case Target.SENTAI:
						if (card.mCharacter != null && card.mCharacter.sid.ToString() == t.targetArg3) return true;
						break;
					case Target.CARD:
						if (card.mCard != null && card.mCard.cid.ToString() == t.targetArg3) return true;
						break;
				}
			}
			// The first matching target wins; if none match, including when every id is missing
			// from the table, the card is excluded.
			return false;
		}
	}

	/// <summary>
	/// レジェンディアのハイパー覚醒効果と、覚醒段階に応じた引数
	/// </summary>
	public class HvLegendia
	{
		/// <summary>効果種別ID(MLegendiaHvEffect.effectId)</summary>
		public enum Effect
		{
			HP_UP = 1,
			ATK_UP = 2,
			DEF_UP = 3,
			SPD_UP = 4,
			BUFF_UP = 5,
			RESIST_DEBUFF = 6,
		}

		public MLegendiaHvEffect hvEffect { get; private set; }
		public LgdHvEffectArgDto arg { get; private set; }

		public HvLegendia(MLegendiaHvEffect hvEffect, LgdHvEffectArgDto arg)
		{
			this.hvEffect = hvEffect;
			this.arg = arg;
		}

		/// <summary>
		/// effectArg1は段階ごとの引数のJSON配列。段階以下で最も高いものを使う
		/// </summary>
		public static LgdHvEffectArgDto GetArg(MLegendiaHvEffect e, int level)
		{
			if (string.IsNullOrEmpty(e.effectArg1))
			{
				return null;
			}
			LgdHvEffectArgDto[] args = JsonUtility.DeserializeJson<LgdHvEffectArgDto[]>(e.effectArg1);
			LgdHvEffectArgDto found = null;
			// Picks the highest entry at or below level, e.g. entries for 1, 3 and 5 with level 4
			// give the 3 entry; below every entry, the result is null.
			for (int i = 0; args != null && i < args.Length; i++)
			{
				if (args[i].level <= level && (found == null || found.level < args[i].level))
				{
					found = args[i];
				}
			}
			return found;
		}
	}
}
