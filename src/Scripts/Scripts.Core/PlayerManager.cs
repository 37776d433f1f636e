/*
 * Holds the player's state in one singleton behind static properties. Most Load, Show and Request
 * methods only add a typed request to a RequestQueuePack the caller provides, and the attached
 * callback replaces the matching field when the response arrives. So the caller starts the pack
 * and reads the properties afterwards; only ReqeustUserName creates and starts its own pack. User
 * data goes through UpdateUserForm, which also saves the friend ID and the records. V energy is
 * never counted live: it is derived from the last received amount, its timestamp and the current
 * server-adjusted time.
 */
using System;
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// プレイヤーの情報(ユーザー情報・アイテム・プレゼント・フレンド・クイズ)
	/// </summary>
	public class PlayerManager
	{
		private UserHeaderDto userInfo = new UserHeaderDto();
		private List<UserItemDto> itemList = new List<UserItemDto>();
		private List<UserPresentDto> presentList = new List<UserPresentDto>();
		private List<LoginBonusDto> loginBonusList = new List<LoginBonusDto>();
		private List<FriendDto> friendList = new List<FriendDto>();
		private List<FriendDto> receiveFriendList = new List<FriendDto>();
		private List<FriendDto> sendFriendList = new List<FriendDto>();
		private List<FriendDto> recommendFriendList = new List<FriendDto>();
		private FriendDto searchFriend;
		private List<QuizDto> quizList = new List<QuizDto>();
		/// <summary>
		/// Holds the last judgeFlag from answerQuiz, or 0 when the response has no result.
		/// </summary>
		private int correctAnswer;
		private int heroPower;
		private int legendPoint;
		private int vStar;
		private bool bonusFlag;

		private PlayerManager() {}

		private static PlayerManager Instance
		{
			get { return Singleton<PlayerManager>.Instance; }
		}

		#region 参照

		public static UserHeaderDto UserInfo { get { return Instance.userInfo; } }
		/// <summary>
		/// Returns the same object as UserInfo.
		/// </summary>
		public static UserHeaderDto UserGem { get { return Instance.userInfo; } }
		public static List<UserItemDto> ItemList { get { return Instance.itemList; } }
		public static List<UserPresentDto> PresentList { get { return Instance.presentList; } }
		public static List<LoginBonusDto> LoginBonusList { get { return Instance.loginBonusList; } }
		public static List<FriendDto> FriendList { get { return Instance.friendList; } }
		public static List<FriendDto> ReceiveFriendList { get { return Instance.receiveFriendList; } }
		public static List<FriendDto> SendFriendList { get { return Instance.sendFriendList; } }
		public static List<FriendDto> RecommendFriendList { get { return Instance.recommendFriendList; } }
		public static FriendDto SearchFriend { get { return Instance.searchFriend; } }
		public static List<QuizDto> QuizList { get { return Instance.quizList; } }
		// 回答の判定(QuizResultDto.judgeFlag 1:正解)
		public static int isCorrectAnswer { get { return Instance.correctAnswer; } }
		public static int HeroPower { get { return Instance.heroPower; } }
		public static int LegendPoint { get { return Instance.legendPoint; } }
		public static int VStar { get { return Instance.vStar; } }
		// ログインボーナスを受け取ったログインか
		public static bool IsBonusFlag { get { return Instance.bonusFlag; } }
		// 起動後にお知らせを表示したか
		public static bool IsFirstInformation { get; set; }

		private static long ServerNowMsTime
		{
			// The local clock shifted by Request.differentMSec, in milliseconds, so that it can be
			// compared with server timestamps such as vEnergyMsTime.
			get { return TimeUtility.FromDateTime(DateTime.Now) + Request.differentMSec; }
		}

		private static long VEnergyRecoverMsec
		{
			// The recovery interval in milliseconds; a setting of 300 gives 300000 ms.
			get { return TextManager.GetExternalConstText("V_ENERGY_RECOVER_SECONDS", 300) * 1000L; }
		}

		/// <summary>
		/// 現在のVエナジー(受信後の経過時間で回復した分を含む)
		/// </summary>
		public static int VEnergy
		{
			get
			{
				UserHeaderDto info = Instance.userInfo;
				// At or above the maximum, the received value is returned as is, so a value above
				// the maximum is not cut down.
				if (info.vEnergyMax <= info.vEnergy) return info.vEnergy;
				// A timestamp in the future counts as zero elapsed time.
				long elapsed = Math.Max(0L, ServerNowMsTime - info.vEnergyMsTime);
				// Example: 3 of 10, 700000 ms elapsed and a 300000 ms interval give 3 + 2 = 5,
				// capped at the maximum.
				return (int)Math.Min(info.vEnergyMax, info.vEnergy + elapsed / VEnergyRecoverMsec);
			}
		}

		/// <summary>
		/// 次のVエナジー回復までの時間(ms)。満タンなら0
		/// </summary>
		public static long VEnergyRecoverTime
		{
			get
			{
				UserHeaderDto info = Instance.userInfo;
				// This compares against the derived VEnergy, so energy that has filled up through
				// recovery also returns 0.
				if (info.vEnergyMax <= VEnergy) return 0L;
				long elapsed = Math.Max(0L, ServerNowMsTime - info.vEnergyMsTime);
				// The time left in the current interval: 700000 ms elapsed with a 300000 ms
				// interval gives 300000 − 100000 = 200000 ms.
				return VEnergyRecoverMsec - elapsed % VEnergyRecoverMsec;
			}
		}

		public static int GetItemCount(long iid)
		{
			// The first entry with this ID decides the count; a missing item counts as 0.
			UserItemDto item = Instance.itemList.Find(x => x.iid == iid);
			return item != null ? item.quantity : 0;
		}

		public static bool IsItem(long iid)
		{
			return Instance.itemList.Exists(x => x.iid == iid);
		}

		// 所持カードの種類数
		public static int CardCount
		{
			get
			{
				// A set counts each card ID once, so two copies of one card count as one kind;
				// entries without tUserCard are skipped.
				HashSet<long> cids = new HashSet<long>();
				foreach (UserCardDto card in DeckManager.GetAllUserCard())
				{
					if (card.tUserCard != null) cids.Add(card.tUserCard.cid);
				}
				return cids.Count;
			}
		}

		public static int CardCountMax
		{
			get { return MasterDataCard.GetAllCardData().Count; }
		}

		public static float CardCountParsent
		{
			// Example: 30 owned kinds out of 120 gives 25. An empty master list gives 0 instead of
			// dividing by zero.
			get { return CardCountMax == 0 ? 0f : CardCount * 100f / CardCountMax; }
		}

		// 所持レジェンディアの種類数
		public static int LegendiaCount
		{
			get
			{
				HashSet<int> ids = new HashSet<int>();
				foreach (UserLgdDto lgd in DeckManager.GetAllUserLegendia())
				{
					if (lgd.tUserLegendia != null) ids.Add(lgd.tUserLegendia.lgdId);
				}
				return ids.Count;
			}
		}

		public static int LegendiaCountMax
		{
			get { return MasterDataLegendia.GetAllLegendiaData().Count; }
		}

		public static float LegendiaCountParsent
		{
			get { return LegendiaCountMax == 0 ? 0f : LegendiaCount * 100f / LegendiaCountMax; }
		}

		/// <summary>
		/// WebViewで開くURLにユーザーを識別するパラメータを付ける
		/// </summary>
		public static string AddURLParameter(string url)
		{
			// Uses "&" when the URL already has a query, so "page?a=1" becomes "page?a=1&uid=…".
			// The uid is -1 when none is saved.
			string separator = url.Contains("?") ? "&" : "?";
			return url + separator + "uid=" + Data.Load(Data.Key.UID, -1) + "&lang=" + ConfigSettings.Language;
		}

		#endregion

		#region ユーザー

		/// <summary>
		/// 仮ユーザー登録。受け取ったuid/uuidを保存する
		/// </summary>
		public static void RegistUserTemp(RequestQueuePack pack)
		{
			Api.AddReqeustQueueData<UserForm>(pack, new RegistUserTempDto(), (UserForm form) =>
			{
				// The IDs are saved only when both parts are present, but the header is applied
				// either way.
				if (form.userHeaderDto != null && !string.IsNullOrEmpty(form.uuid))
				{
					Data.Save<int>(Data.Key.UID, form.userHeaderDto.uid);
					Data.Save<string>(Data.Key.UUID, form.uuid);
				}
				UpdateUserForm(form);
			});
		}

		public static void LoadUserInfo(RequestQueuePack pack)
		{
			Api.AddReqeustQueueData<UserForm>(pack, new ShowUserInfoDto(), UpdateUserForm);
		}

		public static void LoadHeroPower(RequestQueuePack pack)
		{
			Api.AddReqeustQueueData<UserForm>(pack, new ShowUserHeroPowerDto(), (UserForm form) =>
			{
				Instance.heroPower = form.heroPower;
			});
		}

		public static void LoadUserVStar(RequestQueuePack pack)
		{
			Api.AddReqeustQueueData<UserForm>(pack, new ShowUserVStarDto(), (UserForm form) =>
			{
				Instance.vStar = form.vStar;
			});
		}

		public static void loginRequest(RequestQueuePack pack)
		{
			Api.AddReqeustQueueData<UserForm>(pack, new RegistLoginDto(), (UserForm form) =>
			{
				// Any positive flag means a bonus was granted on this login; a null bonus list
				// becomes an empty list.
				Instance.bonusFlag = 0 < form.bonusFlag;
				Instance.loginBonusList = form.listLoginBonusDto ?? new List<LoginBonusDto>();
				UpdateUserForm(form);
			});
		}

		public static void ReqeustUserName(string userName, Action complete)
		{
			// This pack is created and started here, and complete runs when it finishes.
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete);
			RegistUserNameDto dto = new RegistUserNameDto();
			dto.userName = userName;
			Api.AddReqeustQueueData<UserForm>(pack, dto, UpdateUserForm);
			Api.StartReqeustQueuePack(pack);
		}

		private static void UpdateUserForm(UserForm form)
		{
			// Each part is applied only when present, so a partial response keeps the other fields
			// unchanged.
			if (form.userHeaderDto != null)
			{
				Instance.userInfo = form.userHeaderDto;
				Data.Save<string>(Data.Key.FRIENDID, form.userHeaderDto.friendId);
			}
			if (form.listUserRecordDto != null)
			{
				ServerData.SetRecords(form.listUserRecordDto);
			}
			// Only a positive value is stored, so a 0 here keeps the earlier legend point.
			if (0 < form.legendPoint)
			{
				Instance.legendPoint = form.legendPoint;
			}
		}

		#endregion

		#region アイテム

		public static void LoadUserItem(RequestQueuePack pack)
		{
			Api.AddReqeustQueueData<ItemForm>(pack, new ShowItemBoxDto(), UpdateItem);
		}

		public static void useItem(RequestQueuePack pack, int iid, int quantity)
		{
			UseItemDto dto = new UseItemDto();
			dto.iid = iid;
			dto.quantity = quantity;
			Api.AddReqeustQueueData<ItemForm>(pack, dto, UpdateItem);
		}

		private static void UpdateItem(ItemForm form)
		{
			if (form.listUserItemDto != null)
			{
				// A null list keeps the old items rather than clearing them.
				Instance.itemList = form.listUserItemDto;
			}
		}

		#endregion

		#region プレゼント

		public static void LoadPresent(RequestQueuePack pack)
		{
			Api.AddReqeustQueueData<PresentForm>(pack, new ShowPresentDto(), UpdatePresent);
		}

		public static void LoadPresentRecord(RequestQueuePack pack)
		{
			Api.AddReqeustQueueData<PresentForm>(pack, new ShowPresentRecordDto(), UpdatePresent);
		}

		public static void ReceivePresent(RequestQueuePack pack, long id, Action<PresentForm> complete)
		{
			ReceivePresentDto dto = new ReceivePresentDto();
			dto.id = id;
			// The response goes straight to complete, so presentList is not refreshed by this
			// request.
			Api.AddReqeustQueueData<PresentForm>(pack, dto, complete);
		}

		public static void ReceiveAllPresent(RequestQueuePack pack, List<long> listId, Action<PresentForm> complete)
		{
			ReceiveAllPresentDto dto = new ReceiveAllPresentDto();
			dto.listId = listId;
			Api.AddReqeustQueueData<PresentForm>(pack, dto, complete);
		}

		private static void UpdatePresent(PresentForm form)
		{
			// A missing list becomes empty, so receiving everything leaves no stale presents.
			Instance.presentList = form.listUserPresentDto ?? new List<UserPresentDto>();
		}

		#endregion

		#region フレンド

		public static void showFriend(RequestQueuePack pack)
		{
			Api.AddReqeustQueueData<FriendForm>(pack, new ShowFriendDto(), (FriendForm form) =>
			{
				// Each friend list is replaced as a whole, and a null list becomes empty.
				Instance.friendList = form.listFriendDto ?? new List<FriendDto>();
			});
		}

		public static void ReceiveRequestFriend(RequestQueuePack pack)
		{
			Api.AddReqeustQueueData<FriendForm>(pack, new ShowReceivedFriendRequestDto(), (FriendForm form) =>
			{
				Instance.receiveFriendList = form.listFriendDto ?? new List<FriendDto>();
			});
		}

		public static void SendRequestFriend(RequestQueuePack pack)
		{
			Api.AddReqeustQueueData<FriendForm>(pack, new ShowSentFriendRequestDto(), (FriendForm form) =>
			{
				Instance.sendFriendList = form.listFriendDto ?? new List<FriendDto>();
			});
		}

		public static void RecommendFriendRequest(RequestQueuePack pack)
		{
			Api.AddReqeustQueueData<FriendForm>(pack, new RecommendFriendDto(), (FriendForm form) =>
			{
				Instance.recommendFriendList = form.listFriendDto ?? new List<FriendDto>();
			});
		}

		public static void SearchFriendRequest(RequestQueuePack pack, string friendId)
		{
			SearchFriendDto dto = new SearchFriendDto();
			dto.friendId = friendId;
			// The previous result is cleared right away, so until the response arrives, or if it
			// carries no friend, SearchFriend is null.
			Instance.searchFriend = null;
			Api.AddReqeustQueueData<FriendForm>(pack, dto, (FriendForm form) =>
			{
				Instance.searchFriend = form.friendDto;
			});
		}

		public static void RequestFriend(RequestQueuePack pack, int friendUid)
		{
			RequestFriendDto dto = new RequestFriendDto();
			dto.friendUid = friendUid;
			// There is no callback, so no local list changes; callers reload the friend lists to
			// see the effect.
			Api.AddReqeustQueueData<FriendForm>(pack, dto, null);
		}

		public static void ReleaseFriend(RequestQueuePack pack, int friendUid)
		{
			ReleaseFriendDto dto = new ReleaseFriendDto();
			dto.friendUid = friendUid;
			Api.AddReqeustQueueData<FriendForm>(pack, dto, null);
		}

		public static void RespondFriend(RequestQueuePack pack, int friendUid, int respondFlag)
		{
			RespondFriendDto dto = new RespondFriendDto();
			dto.friendUid = friendUid;
			dto.respondFlag = respondFlag;
			Api.AddReqeustQueueData<FriendForm>(pack, dto, null);
		}

		#endregion

		#region クイズ

		public static void challengeQuiz(RequestQueuePack pack, int quizClass)
		{
			ShowQuizDto dto = new ShowQuizDto();
			dto.quizClass = quizClass;
			Api.AddReqeustQueueData<QuizForm>(pack, dto, (QuizForm form) =>
			{
				// 出題がなければnull(QuizManagerが「クイズが存在しません」を表示)
				Instance.quizList = form.listQuizDto;
			});
		}

		public static void answerQuiz(RequestQueuePack pack, int quizId, int choice)
		{
			AnswerQuizDto dto = new AnswerQuizDto();
			dto.quizId = quizId;
			dto.choice = choice;
			Api.AddReqeustQueueData<QuizForm>(pack, dto, (QuizForm form) =>
			{
				// A missing result counts as 0. The legend point is copied without the positive
				// check used in UpdateUserForm, so 0 replaces the stored value.
				Instance.correctAnswer = form.quizResultDto != null ? form.quizResultDto.judgeFlag : 0;
				Instance.legendPoint = form.legendPoint;
			});
		}

		#endregion
	}
}
