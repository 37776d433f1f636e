/*
 * Serializable response containers, one per group of server commands, each carrying its payload
 * fields next to the inherited errorDto. BaseForm builds errorDto in its field initializer, so a
 * newly constructed form never holds null there. Callers pick the form type that matches the
 * request they sent; ServerData, for instance, reads UserForm.listUserRecordDto after adding a
 * record.
 */
using System;
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// コマンド一つ分の戻りデータ
	/// </summary>
	[Serializable]
	public class BaseForm
	{
		public ErrorDto errorDto = new ErrorDto();
	}

	[Serializable]
	public class BattleForm : BaseForm
	{
		public BattleStartDto battleStartDto;
		public BattleClearDto battleClearDto;
		public BattleUserDto battleUserDto;
	}

	[Serializable]
	public class DeckForm : BaseForm
	{
		public List<UserCardDto> listUserCardDto;
		public List<UserLgdDto> listUserLegendiaDto;
		public List<UserDeckDto> listUserDeckDto;
		public NewDeckDto newDeckDto;
		public RegistUserDeckDto registUserDeckDto;
	}

	[Serializable]
	public class FriendForm : BaseForm
	{
		public List<FriendDto> listFriendDto;
		public FriendDto friendDto;
	}

	[Serializable]
	public class GashaForm : BaseForm
	{
		public List<GashaInfoDto> listGashaInfoDto;
		public List<DrawnCardDto> listDrawnCardDto;
	}

	[Serializable]
	public class HomeForm : BaseForm
	{
		public List<HomeBannerDto> listHomeBannerDto;
	}

	[Serializable]
	public class InformationForm : BaseForm
	{
		public List<TInformation> listTInformation;
	}

	[Serializable]
	public class ItemForm : BaseForm
	{
		public List<UserItemDto> listUserItemDto;
	}

	[Serializable]
	public class MasterForm : BaseForm
	{
		public int msVerId;
		public int isUpdateFlag;
		/// <summary>
		/// Names of master data come back as plain strings, next to msVerId and isUpdateFlag in the
		/// same response.
		/// </summary>
		public List<string> listUpdateMaster;
	}

	[Serializable]
	public class PresentForm : BaseForm
	{
		public List<UserPresentDto> listUserPresentDto;
		/// <summary>
		/// Same DrawnCardDto element type as GashaForm.listDrawnCardDto, so code that shows drawn
		/// cards can take either form's list.
		/// </summary>
		public List<DrawnCardDto> listDrawnCardDto;
		public string message;
	}

	[Serializable]
	public class QuizForm : BaseForm
	{
		public List<QuizDto> listQuizDto;
		public QuizResultDto quizResultDto;
		public int legendPoint;
	}

	[Serializable]
	public class ShopForm : BaseForm
	{
		public List<ShopDto> listShopDto;
		public RemainingChargeDto remainingChargeDto;
		public string message;
	}

	[Serializable]
	public class StrengthForm : BaseForm
	{
		public UserCardDto afterUserCardDto;
		/// <summary>
		/// Same NeedItemDto element type that the StrengthenCardDto request sends in its own
		/// listNeedItemDto.
		/// </summary>
		public List<NeedItemDto> listNeedItemDto;
	}

	[Serializable]
	public class UserForm : BaseForm
	{
		public UserHeaderDto userHeaderDto;
		/// <summary>
		/// Passed to ServerData.SetRecords after a record update; when null, ServerData stores only
		/// the single key it sent.
		/// </summary>
		public List<UserRecordDto> listUserRecordDto;
		public List<LoginBonusDto> listLoginBonusDto;
		public int bonusFlag;
		public int heroPower;
		public int legendPoint;
		public int vStar;
		public string uuid;
	}
}
