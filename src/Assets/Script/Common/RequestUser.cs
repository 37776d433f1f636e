/*
 * Request types derive from RequestTemplate and only set className and methodName in their
 * constructor, naming the server action and method to call; their extra public fields are the
 * parameters sent with it. The other serializable classes hold data only: classes such as
 * TUserCard and TUserDeck hold user-owned values, Dto classes such as UserCardDto bundle one of
 * them with related master objects like MCard, and MissionReward holds one reward entry. None of
 * them contain logic.
 */
using System;
using System.Collections.Generic;

namespace Sentai
{
	#region REQUEST_DTO

	[Serializable]
	public class ShowPresentDto : RequestTemplate
	{
		/// <summary>
		/// For requests with no fields, like this one, the two strings are everything the
		/// constructor sets up; a new request type needs its own matching pair.
		/// </summary>
		public ShowPresentDto()
		{
			className = "PresentAction";
			methodName = "showPresent";
		}
	}

	[Serializable]
	public class ShowPresentRecordDto : RequestTemplate
	{
		public ShowPresentRecordDto()
		{
			className = "PresentAction";
			methodName = "showPresentRecord";
		}
	}

	[Serializable]
	public class ShowQuizDto : RequestTemplate
	{
		public int quizClass;
		public ShowQuizDto()
		{
			className = "QuizAction";
			methodName = "showQuiz";
		}
	}

	[Serializable]
	public class ShowReceivedFriendRequestDto : RequestTemplate
	{
		public ShowReceivedFriendRequestDto()
		{
			className = "FriendAction";
			methodName = "showReceivedRequest";
		}
	}

	[Serializable]
	public class ShowRemainingChargeDto : RequestTemplate
	{
		public ShowRemainingChargeDto()
		{
			className = "ShopAction";
			methodName = "showRemainingCharge";
		}
	}

	[Serializable]
	public class ShowSentFriendRequestDto : RequestTemplate
	{
		public ShowSentFriendRequestDto()
		{
			className = "FriendAction";
			methodName = "showSentRequest";
		}
	}

	[Serializable]
	public class ShowUserDeckDto : RequestTemplate
	{
		public int deckId;
		public ShowUserDeckDto()
		{
			className = "DeckAction";
			methodName = "showUserDeck";
		}
	}

	[Serializable]
	public class ShowUserHavingCardDto : RequestTemplate
	{
		public ShowUserHavingCardDto()
		{
			className = "DeckAction";
			methodName = "showUserHavingCard";
		}
	}

	[Serializable]
	public class ShowUserHavingLegendiaDto : RequestTemplate
	{
		public ShowUserHavingLegendiaDto()
		{
			className = "DeckAction";
			methodName = "showUserHavingLegendia";
		}
	}

	[Serializable]
	public class ShowUserHeroPowerDto : RequestTemplate
	{
		public ShowUserHeroPowerDto()
		{
			className = "UserAction";
			methodName = "showUserHeroPower";
		}
	}

	[Serializable]
	public class ShowUserInfoDto : RequestTemplate
	{
		public ShowUserInfoDto()
		{
			className = "UserAction";
			methodName = "showUserInfo";
		}
	}

	[Serializable]
	public class ShowUserVStarDto : RequestTemplate
	{
		public ShowUserVStarDto()
		{
			className = "UserAction";
			methodName = "showUserVStar";
		}
	}

	[Serializable]
	public class SkillLevelUpDto : RequestTemplate
	{
		/// <summary>
		/// The card is addressed by a long id, the same type as TUserCard.id, and the skill by a
		/// column name string rather than a number.
		/// </summary>
		public long cardId;
		public string skillColumnName;
		public SkillLevelUpDto()
		{
			className = "StrengthAction";
			methodName = "skillLevelUp";
		}
	}

	[Serializable]
	public class StrengthenCardDto : RequestTemplate
	{
		public long cardId;
		public List<NeedItemDto> listNeedItemDto;
		public StrengthenCardDto()
		{
			className = "StrengthAction";
			methodName = "strengthenCard";
		}
	}

	/// <summary>
	/// Element type of InformationForm.listTInformation; category and messageFlag are plain ints
	/// with no checks here.
	/// </summary>
	[Serializable]
	public class TInformation
	{
		public int id;
		public int category;
		public string title;
		public string message;
		public int messageFlag;
	}

	/// <summary>
	/// id and cid are long while uid is int, so keep those types when matching cards across DTOs;
	/// the skill levels are separate int fields, not an array.
	/// </summary>
	[Serializable]
	public class TUserCard
	{
		public long id;
		public int uid;
		public long cid;
		public int level;
		public int exp;
		public int awakenFlag;
		public int favoriteFlag;
		public int registQuantity;
		public int bsLevel1;
		public int bsLevel2;
		public int bsLevel3;
		public int bsLevel4;
		public int ssLevel1;
		public int ssLevel2;
		public int skLevel1;
		public int skLevel2;
	}

	[Serializable]
	public class TUserDeck
	{
		public int deckId;
		public int level;
		/// <summary>
		/// Both id lists are strings that start empty rather than null, so string calls on a
		/// freshly built deck need no null check.
		/// </summary>
		public string cardIds = string.Empty;
		public string legendiaIds = string.Empty;
		public long startCardId;
	}

	[Serializable]
	public class TUserLegendia
	{
		public long id;
		public int lgdId;
		public int level;
	}

	[Serializable]
	public class TUserMission
	{
		public int clearFlag;
	}

	[Serializable]
	public class UpdateMasterSetDto : RequestTemplate
	{
		public UpdateMasterSetDto()
		{
			className = "MasterAction";
			methodName = "updateMasterSet";
		}
	}

	[Serializable]
	public class UseItemDto : RequestTemplate
	{
		/// <summary>
		/// iid and quantity mirror UserItemDto, so an owned item entry supplies both parameters
		/// directly.
		/// </summary>
		public int iid;
		public int quantity;
		public UseItemDto()
		{
			className = "ItemAction";
			methodName = "useItem";
		}
	}

	/// <summary>
	/// Shared card wrapper: DeckForm, StrengthForm.afterUserCardDto, UserDeckDto and
	/// BattleStageManager.GetAllEnemyCard all pass this same type around.
	/// </summary>
	[Serializable]
	public class UserCardDto
	{
		public TUserCard tUserCard;
		public int limitBreakQuantity;
		public int vgId;
		public MCard mCard;
		public MCharacter mCharacter;
		public MSentai mSentai;
		public MVGadget mVGadget;
	}

	/// <summary>
	/// Holds a deck both as its TUserDeck row and as lists of UserCardDto and UserLgdDto, plus
	/// master data for the deck and its level-up.
	/// </summary>
	[Serializable]
	public class UserDeckDto
	{
		public TUserDeck tUserDeck;
		public int friendQuantity;
		public List<UserCardDto> listUserCardDto;
		public List<UserLgdDto> listUserLgdDto;
		public MDeck mDeck;
		public MDeckLevelUp mDeckLevelUp;
	}

	[Serializable]
	public class UserHeaderDto
	{
		/// <summary>
		/// gemQuantity and payGemQuantity are separate counts; vEnergy is paired with vEnergyMax
		/// and with the millisecond time below.
		/// </summary>
		public int uid;
		public string name;
		public string friendId;
		public int gemQuantity;
		public int payGemQuantity;
		public int manaQuantity;
		public int vEnergy;
		public int vEnergyMax;
		// vEnergy を数えた時刻(ms)
		public long vEnergyMsTime;
	}

	[Serializable]
	public class UserItemDto
	{
		public int iid;
		public int quantity;
	}

	[Serializable]
	public class UserLgdDto
	{
		public TUserLegendia tUserLegendia;
		public MLegendia mLegendia;
	}

	[Serializable]
	public class UserMissionDto
	{
		public int missionId;
		public string title;
		public int needQuantity;
		public int userQuantity;
		public TUserMission tUserMission;
		public MMission mMission;
	}

	/// <summary>
	/// limitMsTime and receivedMsTime are longs, like vEnergyMsTime in UserHeaderDto, so they hold
	/// millisecond values without overflow.
	/// </summary>
	[Serializable]
	public class UserPresentDto
	{
		public long id;
		public string presentType;
		public long presentId;
		public int presentQuantity;
		public string reason;
		public long limitMsTime;
		public long receivedMsTime;
	}

	/// <summary>
	/// ServerData.SetRecords uses type as the dictionary key and value as JSON text that
	/// ServerData.Get later deserializes, so a value that does not parse as the requested type
	/// makes Get return its default.
	/// </summary>
	[Serializable]
	public class UserRecordDto
	{
		public string type;
		public string value;
	}

	#endregion

	/// <summary>
	/// ミッション報酬(MMission.bonusInfo の json)
	/// </summary>
	[Serializable]
	public class MissionReward
	{
		/// <summary>
		/// id is a string here, unlike the numeric ids on the other classes, while quantity is an
		/// int.
		/// </summary>
		public string type;
		public string id;
		public int quantity;
	}
}
