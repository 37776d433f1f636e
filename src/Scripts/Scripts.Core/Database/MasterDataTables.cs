/*
 * Defines lookup tables over downloaded master data, one class per record type, each a singleton
 * built on MsgPackData. Most getters scan the record list and return the first match or null. The
 * card, skill and external-constant tables build dictionaries in OnLoad so that their lookups go
 * by key. Some helpers combine tables: counting cards per sentai through the character table,
 * building a starting user card for a card the user may not own, and picking the largest chain
 * that a team's units cover.
 */
using System.Collections.Generic;

namespace Sentai
{
	public class MasterDataCard : MsgPackData<MasterDataCard, MCard>
	{
		/// <summary>
		/// These indexes are filled by OnLoad. When ids repeat, the later record wins, because the
		/// indexer overwrites the earlier one.
		/// </summary>
		private Dictionary<long, MCard> byCid = new Dictionary<long, MCard>();
		private Dictionary<string, MCard> byStrCid = new Dictionary<string, MCard>();

		protected override void OnLoad()
		{
			foreach (MCard card in records)
			{
				byCid[card.cid] = card;
				// Cards with no string id are left out of the string index, so they can be found
				// only by numeric cid.
				if (!string.IsNullOrEmpty(card.strCid)) byStrCid[card.strCid] = card;
			}
		}

		public static MCard GetCardData(long cid)
		{
			MCard card;
			// The lookup goes through Instance rather than Records because the indexes live on the
			// instance. An unknown cid returns null.
			return Instance.byCid.TryGetValue(cid, out card) ? card : null;
		}

		public static MCard GetCardData(string strCid)
		{
			MCard card;
			// The string index is tried first. Failing that, a purely numeric string such as
			// "1001" is parsed and looked up by cid, so both id forms resolve. Null input, or
			// input that is neither indexed nor numeric, returns null.
			if (strCid != null && Instance.byStrCid.TryGetValue(strCid, out card)) return card;
			long cid;
			return long.TryParse(strCid, out cid) ? GetCardData(cid) : null;
		}

		public static List<MCard> GetAllCardData()
		{
			// Returns the table's own record list rather than a copy, so any change a caller makes
			// to it changes the table.
			return Records;
		}

		/// <summary>
		/// 未所持でも表示できるよう初期状態のユーザーカードを作る
		/// </summary>
		public static UserCardDto GetUserCardData(string strCid)
		{
			MCard mCard = GetCardData(strCid);
			if (mCard == null) return null;

			// Builds a user-card record with every level at 1 and a registered quantity of 1, then
			// passes the DTO through DeckManager.UpdateUserCardDto before returning it. An unknown
			// id returns null before anything is built.
			TUserCard tUserCard = new TUserCard();
			tUserCard.cid = mCard.cid;
			tUserCard.level = 1;
			tUserCard.registQuantity = 1;
			tUserCard.bsLevel1 = tUserCard.bsLevel2 = tUserCard.bsLevel3 = tUserCard.bsLevel4 = 1;
			tUserCard.ssLevel1 = tUserCard.ssLevel2 = tUserCard.skLevel1 = tUserCard.skLevel2 = 1;

			UserCardDto card = new UserCardDto();
			card.tUserCard = tUserCard;
			DeckManager.UpdateUserCardDto(card);
			return card;
		}

		// 戦隊に属するカードの枚数
		public static int GetSentaiCount(int sid)
		{
			// Scans every card and resolves its character with a linear search, so the cost grows
			// with cards times characters. Cards whose character is missing are not counted.
			int count = 0;
			foreach (MCard card in Records)
			{
				MCharacter chara = MasterDataCharacter.GetCharacterData(card.chid);
				if (chara != null && chara.sid == sid) count++;
			}
			return count;
		}
	}

	public class MasterDataCharacter : MsgPackData<MasterDataCharacter, MCharacter>
	{
		public static MCharacter GetCharacterData(long chid)
		{
			// Linear search; returns null when no character matches.
			return Records.Find(x => x.chid == chid);
		}

		public static MCharacter GetCharacterData(string strChid)
		{
			return Records.Find(x => x.strChid == strChid);
		}
	}

	public class MasterDataSentai : MsgPackData<MasterDataSentai, MSentai>
	{
		public static MSentai GetSentaiData(int sid)
		{
			return Records.Find(x => x.sid == sid);
		}

		// 表示順に並べた戦隊
		public static List<MSentai> GetAllSentaiData()
		{
			// Sorts a copy, so the table's own order is untouched. The order is ascending
			// listOrder: orders 3, 1, 2 come back as 1, 2, 3. The comparer subtracts the orders,
			// which is correct while their difference fits in an int.
			List<MSentai> list = new List<MSentai>(Records);
			list.Sort((a, b) => a.listOrder - b.listOrder);
			return list;
		}

		public static int GetSentaiIDFromListOrder(int listOrder)
		{
			MSentai sentai = Records.Find(x => x.listOrder == listOrder);
			// Returns 0 when no sentai has that order.
			return sentai != null ? sentai.sid : 0;
		}

		public static int GetSentaiListOrderFromSentaiId(int sid)
		{
			MSentai sentai = GetSentaiData(sid);
			return sentai != null ? sentai.listOrder : 0;
		}
	}

	public class MasterDataSkill : MsgPackData<MasterDataSkill, MSkill>
	{
		private Dictionary<int, MSkill> bySkillId = new Dictionary<int, MSkill>();

		protected override void OnLoad()
		{
			// When skill ids repeat, the last record is kept.
			foreach (MSkill skill in records) bySkillId[skill.skillId] = skill;
		}

		public static MSkill GetSKillData(int skillId)
		{
			MSkill skill;
			return Instance.bySkillId.TryGetValue(skillId, out skill) ? skill : null;
		}
	}

	/// <summary>
	/// Has no lookups of its own; it only loads and holds records.
	/// </summary>
	public class MasterDataSkillCondition : MsgPackData<MasterDataSkillCondition, MSkillCondition> {}

	public class MasterDataSkillEffect : MsgPackData<MasterDataSkillEffect, MSkillEffect>
	{
		public static MSkillEffect GetSkillEffectData(int skillEffectId)
		{
			return Records.Find(x => x.skillEffectId == skillEffectId);
		}
	}

	public class MasterDataSkillLevel : MsgPackData<MasterDataSkillLevel, MSkillLevel>
	{
		public static MSkillLevel GetSkillLevelData(int skillLevelId)
		{
			return Records.Find(x => x.skillLevelId == skillLevelId);
		}
	}

	public class MasterDataWeaponMotion : MsgPackData<MasterDataWeaponMotion, MWeaponMotion>
	{
		public static MWeaponMotion GetWeaponMotionData(int wmid)
		{
			return Records.Find(x => x.wmid == wmid);
		}
	}

	public class MasterDataSerif : MsgPackData<MasterDataSerif, MSerif>
	{
		// キャラクターの使用場面(useFlag)毎のセリフ
		public static List<MSerif> GetSerifDataFromCharaID(long chid, int type)
		{
			// Returns every line for that character and use type in master order, which may be an
			// empty list.
			return Records.FindAll(x => x.chid == chid && x.useFlag == type);
		}
	}

	public class MasterDataChain : MsgPackData<MasterDataChain, MChain>
	{
		/// <summary>
		/// 連携するユニットのキャラクター(target 1)または戦隊(それ以外)が対象を全て含む連携のうち、最も多い人数のもの
		/// </summary>
		public static MChain GetChainDataFromBattleUnit(List<BattleUnit> units)
		{
			// Collects the distinct character and sentai ids of units that have a card and a
			// character. Units without them are skipped here but still count toward units.Count
			// below.
			HashSet<long> chids = new HashSet<long>();
			HashSet<long> sids = new HashSet<long>();
			foreach (BattleUnit unit in units)
			{
				if (unit.card == null || unit.card.mCharacter == null) continue;
				chids.Add(unit.card.mCharacter.chid);
				sids.Add(unit.card.mCharacter.sid);
			}

			MChain result = null;
			foreach (MChain chain in Records)
			{
				// A chain that needs more members than there are units is skipped.
				if (units.Count < chain.quantity) continue;
				HashSet<long> set = chain.target == 1 ? chids : sids;
				// A target id of 0 is an unused slot and always matches. Every non-zero id must be
				// present in the chosen set.
				long[] targets = { chain.targetId1, chain.targetId2, chain.targetId3 };
				bool match = true;
				foreach (long id in targets)
				{
					if (id != 0 && !set.Contains(id)) match = false;
				}
				// Keeps the matching chain with the highest quantity. On a tie the earlier record
				// stays, because the comparison is strict. Example: if a 2-member chain and a
				// 3-member chain both match three units, the 3-member chain is returned. When
				// nothing matches, the result is null.
				if (match && (result == null || result.quantity < chain.quantity)) result = chain;
			}
			return result;
		}
	}

	public class MasterDataLegendia : MsgPackData<MasterDataLegendia, MLegendia>
	{
		public static MLegendia GetLegendiaData(long lgdId)
		{
			return Records.Find(x => x.lgdId == lgdId);
		}

		public static List<MLegendia> GetAllLegendiaData()
		{
			// Returns the table's own list rather than a copy.
			return Records;
		}
	}

	public class MasterDataLegendiaCondition : MsgPackData<MasterDataLegendiaCondition, MLegendiaCondition>
	{
		public static MLegendiaCondition GetLegendiaConditionData(int lgdCondId)
		{
			return Records.Find(x => x.lgdCondId == lgdCondId);
		}
	}

	public class MasterDataLegendiaEffect : MsgPackData<MasterDataLegendiaEffect, MLegendiaEffect>
	{
		public static MLegendiaEffect GetLegendiaEffectData(int lgdEffectId)
		{
			return Records.Find(x => x.lgdEffectId == lgdEffectId);
		}
	}

	public class MasterDataLegendiaHvEffect : MsgPackData<MasterDataLegendiaHvEffect, MLegendiaHvEffect>
	{
		public static MLegendiaHvEffect GetLegendiaHvEffectData(int lgdHvEffectId)
		{
			return Records.Find(x => x.lgdHvEffectId == lgdHvEffectId);
		}
	}

	public class MasterDataLegendiaTarget : MsgPackData<MasterDataLegendiaTarget, MLegendiaTarget>
	{
		public static MLegendiaTarget GetLegendiaTargetData(int lgdTargetId)
		{
			return Records.Find(x => x.lgdTargetId == lgdTargetId);
		}
	}

	public class MasterDataLegendiaLevelUp : MsgPackData<MasterDataLegendiaLevelUp, MLegendiaLevelUp> {}

	public class MasterDataClass : MsgPackData<MasterDataClass, MClass>
	{
		public static MClass GetClassData(int classId)
		{
			return Records.Find(x => x.classId == classId);
		}
	}

	public class MasterDataPassive : MsgPackData<MasterDataPassive, MPassive>
	{
		public static MPassive GetPassiveData(int psvId)
		{
			return Records.Find(x => x.psvId == psvId);
		}
	}

	public class MasterDataPassiveCondition : MsgPackData<MasterDataPassiveCondition, MPassiveCondition>
	{
		public static MPassiveCondition GetPassiveConditionData(int psvCondId)
		{
			return Records.Find(x => x.psvCondId == psvCondId);
		}
	}

	public class MasterDataPassiveEffect : MsgPackData<MasterDataPassiveEffect, MPassiveEffect>
	{
		public static MPassiveEffect GetPassiveEffectData(int psvEffectId)
		{
			return Records.Find(x => x.psvEffectId == psvEffectId);
		}
	}

	public class MasterDataStage : MsgPackData<MasterDataStage, MStage>
	{
		public static MStage GetStageData(int stageId)
		{
			return Records.Find(x => x.stageId == stageId);
		}

		public static List<MStage> GetAllStageData()
		{
			return Records;
		}
	}

	public class MasterDataChapter : MsgPackData<MasterDataChapter, MChapter>
	{
		public static MChapter GetChapterData(int chapterId)
		{
			return Records.Find(x => x.chapterId == chapterId);
		}
	}

	public class MasterDataDeck : MsgPackData<MasterDataDeck, MDeck>
	{
		public static MDeck GetDeckData(int deckId)
		{
			return Records.Find(x => x.deckId == deckId);
		}
	}

	public class MasterDataDeckLevelUp : MsgPackData<MasterDataDeckLevelUp, MDeckLevelUp>
	{
		public static MDeckLevelUp GetDeckLevelUpData(int deckId, int level)
		{
			// Both the deck id and the level must match.
			return Records.Find(x => x.deckId == deckId && x.level == level);
		}
	}

	public class MasterDataItem : MsgPackData<MasterDataItem, MItem>
	{
		public static MItem GetItemData(long iid)
		{
			return Records.Find(x => x.iid == iid);
		}
	}

	public class MasterDataItemEffect : MsgPackData<MasterDataItemEffect, MItemEffect>
	{
		public static MItemEffect GetItemEffectData(int itemEffectId)
		{
			return Records.Find(x => x.itemEffectId == itemEffectId);
		}
	}

	public class MasterDataMission : MsgPackData<MasterDataMission, MMission> {}

	public class MasterDataCardLevelUp : MsgPackData<MasterDataCardLevelUp, MCardLevelUp>
	{
		public static List<MCardLevelUp> GetAllCardLevelUpData()
		{
			return Records;
		}
	}

	public class MasterDataExternalConst : MsgPackData<MasterDataExternalConst, MExternalConst>
	{
		private Dictionary<string, MExternalConst> byType = new Dictionary<string, MExternalConst>();

		protected override void OnLoad()
		{
			foreach (MExternalConst data in records)
			{
				// Records with a null type can't be looked up and are skipped. When types repeat,
				// the last record is kept.
				if (data.type != null) byType[data.type] = data;
			}
		}

		public static MExternalConst GetExternalConstData(string type)
		{
			MExternalConst data;
			// A null type returns null instead of reaching the dictionary, which would throw on a
			// null key.
			return type != null && Instance.byType.TryGetValue(type, out data) ? data : null;
		}
	}

	public class MasterDataCpkFile : MsgPackData<MasterDataCpkFile, MCpkFile>
	{
		public static List<MCpkFile> GetAllCpkFileData()
		{
			return Records;
		}
	}

	public class MasterDataBilling : MsgPackData<MasterDataBilling, MBilling>
	{
		public static List<MBilling> GetAllBillingData()
		{
			return Records;
		}
	}

	public class MasterDataVGadget : MsgPackData<MasterDataVGadget, MVGadget>
	{
		public static MVGadget GetVGadgetData(int vgId)
		{
			return Records.Find(x => x.vgId == vgId);
		}
	}

	public class MasterDataVGadgetEffect : MsgPackData<MasterDataVGadgetEffect, MVGadgetEffect>
	{
		public static MVGadgetEffect GetVGadgetEffectData(int vgEffectId)
		{
			return Records.Find(x => x.vgEffectId == vgEffectId);
		}
	}

	public class MasterDataSpecialEffect : MsgPackData<MasterDataSpecialEffect, MSpecialEffect>
	{
		// ステージの章で有効なスペシャル効果
		public static List<MSpecialEffect> GetStageSpecialEffectData(MStage stage)
		{
			// A null stage gives an empty list, so the type filter in
			// GetStageSpecialEffectDataFromType also works without a stage.
			if (stage == null) return new List<MSpecialEffect>();
			// Effects are tied to the stage's chapter, so every stage in a chapter shares the same
			// effects.
			return Records.FindAll(x => x.chapterId == stage.chapterId);
		}

		public static List<MSpecialEffect> GetStageSpecialEffectDataFromType(MStage stage, int effectId)
		{
			return GetStageSpecialEffectData(stage).FindAll(x => x.effectId == effectId);
		}
	}

	public class MasterDataHeroPowerMsg : MsgPackData<MasterDataHeroPowerMsg, MHeroPowerMsg>
	{
		// 戦力値の順
		public static List<MHeroPowerMsg> GetAllMessageData()
		{
			List<MHeroPowerMsg> list = new List<MHeroPowerMsg>(Records);
			// Returns a sorted copy in ascending heroPower.
			list.Sort((a, b) => a.heroPower.CompareTo(b.heroPower));
			return list;
		}
	}

	public class MasterDataSsUseCondition : MsgPackData<MasterDataSsUseCondition, MSsUseCondition>
	{
		public static MSsUseCondition GetSsUseConditionData(int ssUseCondId)
		{
			return Records.Find(c => c.ssUseCondId == ssUseCondId);
		}
	}

	/// <summary>
	/// マスターで使う値のラベル
	/// </summary>
	public class MasterDataDefineLabel
	{
		/// <summary>
		/// These hold the same strings as RewardType.
		/// </summary>
		public class ItemType
		{
			public const string GEM = "GEM";
			public const string ITEM = "ITEM";
			public const string CARD = "CARD";
			public const string LGD = "LGD";
		}
	}
}
