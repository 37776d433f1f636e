/*
 * Gathers shared constants and small rule helpers. The enums have numeric values that match fields
 * in master and server data. Card comparers are used for sorting lists. Weapon helpers give
 * attribute names and range. Skill helpers parse comma-separated id lists from skill records.
 * ParseIds feeds the effect lookup and the limit-break level filter, and the charge-time
 * calculation is built on that filter.
 */
using System;
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>報酬種別(MissionReward.type などの値)</summary>
	public static class RewardType
	{
		public const string GEM = "GEM";
		public const string ITEM = "ITEM";
		public const string CARD = "CARD";
		public const string LGD = "LGD";
	}

	/// <summary>フレンド申請への応答(RespondFriendDto.respondFlag)</summary>
	public enum ResponseFlag
	{
		AGREE = 1,		// 承認
		DISAGREE = 2,	// 拒否
		CANCEL = 3,		// 自分の申請を取り消し
	}

	/// <summary>再開状態</summary>
	public static class RestartState
	{
		/// <summary>
		/// Exposes Restart.State.NONE under this name.
		/// </summary>
		public const Restart.State None = Restart.State.NONE;
	}

	/// <summary>フレンド一覧の表示種別(FriendUi.ShowType と同じ値)</summary>
	public enum FriendShowType
	{
		/// <summary>
		/// Starts at 1; the members after it follow as 2, 3 and 4.
		/// </summary>
		FRIEND = 1,
		RECOMMEND,
		SendRequest,
		ReceiveRequest,
	}

	/// <summary>ミッションの達成状態(TUserMission.clearFlag)</summary>
	public enum MISSION_FLAG
	{
		NOT_RECIVED = 0,	// 未達成
		CAN_RECIVE = 1,		// 報酬受取可能
		ACHIEVEMENT = 2,	// 報酬受取済み
	}

	/// <summary>カードのレアリティ(MCard.rarity)</summary>
	public enum CARD_RARITY
	{
		/// <summary>
		/// N is 1, so rarities run from 1 to 6, and a higher value comes first in
		/// Sort.CompareRareDesc.
		/// </summary>
		N = 1,
		N_PLUS,
		R,
		H,
		L,
		V,
	}

	public enum SortType
	{
		Number,
		Ranged,
		Cost,
		Rare,
		Lv,
	}

	public class DeckCardList
	{
		/// <summary>DeckManager.GetSortList の並び順</summary>
		public static class CardSortTypeNo
		{
			public const int SENTAI = 0;
			public const int COST = 1;
			public const int RARE = 2;
			public const int LEVEL = 3;
			public const int REGIST = 4;
			public const int KAKUSEI = 5;	// 並べ替えなし
		}
	}

	/// <summary>カードの並べ替え</summary>
	public static class Sort
	{
		// 戦隊の表示順、同じ戦隊ならカード番号順
		public static int CompareSentaiDesc(UserCardDto a, UserCardDto b)
		{
			// Cards with no sentai get int.MaxValue, so they sort after every card that has one.
			// Ties within a sentai fall back to ascending card number, with missing master data
			// counted as 0.
			int orderA = a.mSentai != null ? a.mSentai.listOrder : int.MaxValue;
			int orderB = b.mSentai != null ? b.mSentai.listOrder : int.MaxValue;
			if (orderA != orderB) return orderA.CompareTo(orderB);
			return CardNo(a).CompareTo(CardNo(b));
		}

		public static int CompareCostDesc(UserCardDto a, UserCardDto b)
		{
			// The arguments are swapped so that higher cost comes first, and equal costs fall back
			// to sentai order. Example: with a at cost 5 and b at cost 3, 3.CompareTo(5) gives -1,
			// so a is placed first.
			int result = Cost(b).CompareTo(Cost(a));
			return result != 0 ? result : CompareSentaiDesc(a, b);
		}

		public static int CompareRareDesc(UserCardDto a, UserCardDto b)
		{
			// Same pattern as cost: higher rarity first, then sentai order.
			int result = Rarity(b).CompareTo(Rarity(a));
			return result != 0 ? result : CompareSentaiDesc(a, b);
		}

		public static int CompareLvDesc(UserCardDto a, UserCardDto b)
		{
			// Reads tUserCard directly, so both cards must carry a user record.
			int result = b.tUserCard.level.CompareTo(a.tUserCard.level);
			return result != 0 ? result : CompareSentaiDesc(a, b);
		}

		// 新しく入手した順
		public static int CompareRegistDesc(UserCardDto a, UserCardDto b)
		{
			// Higher user-card ids come first, and there is no tie-break.
			return b.tUserCard.id.CompareTo(a.tUserCard.id);
		}

		/// <summary>
		/// Missing master data counts as 0 for card number, cost and rarity.
		/// </summary>
		private static int CardNo(UserCardDto card) { return card.mCard != null ? card.mCard.cardNo : 0; }
		private static int Cost(UserCardDto card) { return card.mCard != null ? card.mCard.cost : 0; }
		private static int Rarity(UserCardDto card) { return card.mCard != null ? card.mCard.rarity : 0; }
	}

	/// <summary>天候</summary>
	public enum ConditionType
	{
		Sunny = 0,
		Cloud,
		Rain,
		Snow,
	}

	public class Wars
	{
		/// <summary>難易度(MStage.rank)</summary>
		public enum StageDifficulty
		{
			NORMAL = 1,
			HARD = 2,
			HELL = 3,
		}
	}

	public class Stage
	{
		/// <summary>ステージ種別(イベントの区分)。ラベルはレジェンディアの効果モード表示(MLegendia.hvStgType、0は全モード)</summary>
		public enum Type
		{
			/// <summary>
			/// ALL is 0, the members from STORY on follow as 1 to 5, and DEBUG jumps to 9.
			/// </summary>
			[Label("全モード")] ALL = 0,
			[Label("ストーリー")] STORY = 1,
			[Label("チュートリアル")] TUTORIAL,
			[Label("イベント")] EVENT,
			[Label("キリサク")] KIRISAKU,
			[Label("道場")] DOJO,
			[Label("デバッグ")] DEBUG = 9,
		}

		/// <summary>出撃デッキの決め方(MStage.mode)</summary>
		public enum Mode
		{
			DECK = 1,	// 自分のデッキ
			SELECT = 2,	// 出撃メンバー選択
		}
	}

	public class Item
	{
		/// <summary>特別な扱いをするアイテムID(MItem.iid)</summary>
		public enum Id
		{
			MANA = 1,
		}
	}

	public class Weapon
	{
		/// <summary>武器属性(MCard.bswAttribute*)</summary>
		public enum Attribute
		{
			NONE = 0,
			SWORD,
			AXE,
			SPEAR,
			DUAL_WIELD,
			GUN,
			BOW,
		}

		public enum Range
		{
			SHORT,
			LONG,
		}

		/// <summary>
		/// Indexed by the Attribute value; index 0 is NONE and holds an empty name.
		/// </summary>
		private static readonly string[] AttributeNames = { "", "剣", "斧", "槍", "二刀", "銃", "弓" };

		public static string getAttributeName(Attribute attribute, string prefix, string suffix)
		{
			int index = (int)attribute;
			// NONE and any value outside the table return an empty string, with no prefix or
			// suffix. Example: AXE (2) with prefix "[" and suffix "]" gives "[斧]".
			if (index <= 0 || AttributeNames.Length <= index) return string.Empty;
			return prefix + AttributeNames[index] + suffix;
		}

		public static Range getRange(Attribute attribute)
		{
			// Only GUN and BOW count as long range; every other attribute, NONE included, is
			// short.
			return (attribute == Attribute.GUN || attribute == Attribute.BOW) ? Range.LONG : Range.SHORT;
		}
	}

	public class Skill
	{
		/// <summary>発動対象(MSkill.target)</summary>
		public enum TargetType
		{
			SELF = 1,
			ENEMY = 2,
			ENEMY_ALL = 3,
			PLAYER = 4,
			PLAYER_ALL = 5,
			ALL = 6,
		}

		/// <summary>スキル効果種別(MSkillEffect.effectId)</summary>
		public enum EffectType
		{
			DAMAGE = 1,
			DAMAGE_ALL = 2,
			DAMAGE_PLURAL = 3,
			DAMAGE_OVERKILL = 4,
			SP_DAMAGE = 5,
			SP_DAMAGE_ALL = 6,
			SP_DAMAGE_PLURAL = 7,
			SP_DAMAGE_BY_HENSHIN_TYPE = 8,
			SP_DAMAGE_ALL_BY_HENSHIN_TYPE = 9,
			DAMGE_HP = 10,
			DAMGE_CURR_ATK = 11,
			DAMAGE_LEVEL = 12,
			POWER_DEFICIT_DAMAGE = 13,
			DAMAGE_DECK_HP = 14,
			DAMAGE_DECK_HP_RATE = 15,
			DAMAGE_DECK_HP_RATE_INV = 16,
			HEAL = 20,
			HEAL_ALL = 21,
			HEAL_DECK_HP = 22,
			INVALID_DECK_DAMAGE = 23,
			ACTION_UP = 30,
			ACTION_DOWN = 31,
			BUFF = 32,
			BUFF_ALL = 33,
			DEBUFF = 34,
			DEBUFF_ALL = 35,
			DRAW = 40,
			DISCARD_ATTRIBUTE = 41,
			DECK_BOTTOM = 42,
			DECK_BOTTOM_ATTRIBUTE = 43,
			DECK_BOTTOM_TYPE = 44,
			DECK_BOTTOM_CHANGE_TYPE = 45,
			DECK_BOTTOM_CHANGE_TYPE_OR_ATTR = 46,
			SC_GAUGE_UP = 50,
			SC_GAUGE_DOWN = 51,
			COMBO_GAUGE_UP = 52,
			COMBO_GAUGE_DOWN = 53,
			SOUL_UP = 54,
			FIELD_EFFECT = 60,
			RECOVER_DEBUFF = 70,
			RECOVER_DEBUFF_ALL = 71,
			RECOVER_DEBUFF_GUARD = 72,
			RECOVER_DEBUFF_GUARD_SELF = 73,
			RECOVER_DEBUFF_GUARD_ALL = 74,
			RECOVER_DEBUFF_EVADE_SELF = 75,
			RECOVER_DEBUFF_EVADE_ENEMY = 76,
			RECOVER_DEBUFF_EVADE_ENEMY_ALL = 77,
			RECOVER_DEBUFF_EVADE_ALL = 78,
			RECOVER_DEBUFF_COUNTER_ENEMY = 79,
			RECOVER_DEBUFF_COUNTER_ENEMY_ALL = 80,
			RECOVER_DEBUFF_COUNTER_OPEN_SELF = 81,
			RECOVER_DEBUFF_COUNTER_OPEN_ALL = 82,
		}

		/// <summary>限界突破スキルレベルの効果種別(MSkillLevel.effectId)</summary>
		public enum LevelEffect
		{
			CT_DOWN = 1,
			BUFF_UP = 2,
		}

		/// <summary>スキルの効果一つ分</summary>
		public class Effect
		{
			public MSkill skill;
			public MSkillEffect effect;
		}

		/// <summary>
		/// Splits a comma-separated id string and silently drops entries that aren't integers:
		/// "3,x,5" gives [3, 5], and null or empty gives an empty list. int.TryParse accepts
		/// surrounding whitespace, so "3, 5" also parses.
		/// </summary>
		private static List<int> ParseIds(string ids)
		{
			List<int> list = new List<int>();
			if (string.IsNullOrEmpty(ids)) return list;
			foreach (string id in ids.Split(','))
			{
				int value;
				if (int.TryParse(id, out value)) list.Add(value);
			}
			return list;
		}

		public static int getEffectNum(MSkill skill)
		{
			// Counts parsed ids rather than resolved effects, so an id with no master record still
			// counts.
			return skill == null ? 0 : ParseIds(skill.skillEffectIds).Count;
		}

		public static Effect getEffect(MSkill skill, int index)
		{
			// The id list is parsed again on every call, and skill must not be null here, unlike
			// in getEffectNum. An index out of range returns null. An unknown effect id gives an
			// Effect whose effect field is null.
			List<int> ids = ParseIds(skill.skillEffectIds);
			if (index < 0 || ids.Count <= index) return null;
			Effect effect = new Effect();
			effect.skill = skill;
			effect.effect = MasterDataSkillEffect.GetSkillEffectData(ids[index]);
			return effect;
		}

		/// <summary>
		/// スキルレベルまでに解放された限界突破効果のうち指定種別のもの(skillLevelIds の i 番目が Lv i+2)
		/// </summary>
		public static List<MSkillLevel> GetLevelEffect(LevelEffect type, MSkill skill, int level)
		{
			List<MSkillLevel> result = new List<MSkillLevel>();
			if (skill == null) return result;
			List<int> ids = ParseIds(skill.skillLevelIds);
			// The i-th id unlocks at level i + 2, so level 1 unlocks none and level 3 unlocks the
			// first two. The loop stops as soon as that bound is passed.
			for (int i = 0; i < ids.Count && i + 2 <= level; i++)
			{
				MSkillLevel data = MasterDataSkillLevel.GetSkillLevelData(ids[i]);
				if (data != null && data.effectId == (int)type) result.Add(data);
			}
			return result;
		}

		// チャージタイム(限界突破で短縮)
		public static int getChargeTime(MSkill skill, int level)
		{
			int ct = skill.ct;
			foreach (MSkillLevel data in GetLevelEffect(LevelEffect.CT_DOWN, skill, level))
			{
				int down;
				// Each CT_DOWN entry subtracts its numeric effectArg1, and non-numeric values are
				// ignored. Example: ct 5 with reductions of 2 and 4 gives -1, which is raised to 1
				// on return.
				if (int.TryParse(data.effectArg1, out down)) ct -= down;
			}
			return Math.Max(1, ct);
		}
	}
}
