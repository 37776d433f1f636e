// Stands in for the game's server: runs a pack's commands (className.methodName) against the players' state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Sentai.Server
{
	/// <summary>
	/// One pack: each command answers the json its Form reads; a failing command answers its errorDto and ends the pack.
	/// </summary>
	public partial class CommandRunner
	{
		private readonly GameServer server;
		private readonly UserStore users;
		private readonly MasterStore master;
		private readonly GameData game;
		private ServerUser user;
		private JObject cmd;

		public CommandRunner(GameServer server)
		{
			this.server = server;
			users = server.Users;
			master = server.Master;
			game = server.Game;
		}

		public JObject Run(JObject pack)
		{
			JArray results = new JArray();
			int uid = (int?)pack["uid"] ?? -1;
			string uuid = (string)pack["uuid"] ?? string.Empty;
			if (uid != -1)
			{
				user = users.Find(uid);
				if (user == null || user.uuid != uuid)
				{
					return GameServer.Response("AUTHENTICATION_ERROR", Errors.Fatal("認証エラー", "ユーザー情報を確認できませんでした。タイトル画面に戻ります。"), results);
				}
				users.SettleEnergy(user);
			}
			foreach (JObject command in (pack["commands"] as JArray ?? new JArray()).OfType<JObject>())
			{
				cmd = command;
				string name = (string)command["className"] + "." + (string)command["methodName"];
				JObject form;
				try
				{
					if (user == null && name != "UserAction.registUserTemp" && name != "MasterAction.updateMasterSet")
					{
						return GameServer.Response("AUTHENTICATION_ERROR", Errors.Fatal("認証エラー", "ユーザー登録がありません。タイトル画面に戻ります。"), results);
					}
					form = Dispatch(name);
				}
				catch (CommandException e)
				{
					results.Add(new JObject { ["errorDto"] = Errors.Fail(e.Type, e.Message) });
					break;
				}
				form["errorDto"] = Errors.None();
				results.Add(form);
			}
			return GameServer.Response(string.Empty, Errors.None(), results);
		}

		private JObject Dispatch(string name)
		{
			switch (name)
			{
				case "UserAction.registUserTemp": return RegistUserTemp();
				case "UserAction.registNonce": return RegistNonce();
				case "UserAction.registUuid": return RegistUuid();
				case "UserAction.registUserPlatform": return RegistUserPlatform();
				case "UserAction.registUserName": return RegistUserName();
				case "UserAction.registBirthday": return RegistBirthday();
				case "UserAction.registClientLog": user.clientLog = Str("clientLog"); return new JObject();
				case "UserAction.addUserRecord": return AddUserRecord();
				case "UserAction.initUserDeck": return InitUserDeck();
				case "UserAction.showUserInfo": return UserForm();
				case "UserAction.showUserHeroPower": return new JObject { ["heroPower"] = HeroPower(user) };
				case "UserAction.showUserVStar": return new JObject { ["vStar"] = user.vStar };
				case "LoginAction.registLogin": return RegistLogin();
				case "TransferAction.registTransferCode": return RegistTransferCode();
				case "MasterAction.updateMasterSet": return UpdateMasterSet();
				case "ItemAction.showItemBox": return ItemForm();
				case "ItemAction.useItem": return UseItem();
				case "PresentAction.showPresent": return PresentForm(false);
				case "PresentAction.showPresentRecord": return PresentForm(true);
				case "PresentAction.receivePresent": return ReceivePresents(new List<long> { Long("id") });
				case "PresentAction.receiveAllPresent": return ReceivePresents(LongList("listId"));
				case "MissionAction.showMission": return MissionForm();
				case "MissionAction.receiveMissionReward": return ReceiveMissionReward();
				case "FriendAction.showFriend": return FriendList(user.friends);
				case "FriendAction.showReceivedRequest": return FriendList(users.All.Where(u => u.sentRequests.Contains(user.Uid)).Select(u => u.Uid));
				case "FriendAction.showSentRequest": return FriendList(user.sentRequests);
				case "FriendAction.recommendFriend": return RecommendFriend();
				case "FriendAction.searchFriend": return SearchFriend();
				case "FriendAction.requestFriend": return RequestFriend();
				case "FriendAction.respondFriend": return RespondFriend();
				case "FriendAction.releaseFriend": return ReleaseFriend();
				case "QuizAction.showQuiz": return ShowQuiz();
				case "QuizAction.answerQuiz": return AnswerQuiz();
				case "HomeAction.showHomeBanner": return ShowHomeBanner();
				case "InformationAction.showInformation": return ShowInformation();
				case "EventAction.showOpenEvent": return ShowOpenEvent();
				case "DeckAction.getAllDeckInfo":
				case "DeckAction.showHavingUserDeck": return new JObject { ["listUserDeckDto"] = Dto.Decks(user) };
				case "DeckAction.getDeckInfo":
				case "DeckAction.showUserDeck": return DeckForm(DeckOf(Int("deckId")));
				case "DeckAction.getUserHavingCard":
				case "DeckAction.showUserHavingCard": return new JObject { ["listUserCardDto"] = Dto.Cards(user.cards) };
				case "DeckAction.showUserHavingLegendia": return new JObject { ["listUserLegendiaDto"] = Dto.Lgds(user.legendias) };
				case "DeckAction.changeDeckCard": return ChangeDeckCards(new List<long> { Long("changeCardId") }, Int("changeFlag"));
				case "DeckAction.changeDeckCards": return ChangeDeckCards(LongList("changeCardIds"), Int("changeFlag"));
				case "DeckAction.setCard": return ExchangeDeckCards(One(Long("addId")), One(Long("removeId")));
				case "DeckAction.exchangeDeckCard": return ExchangeDeckCards(LongList("addIds"), LongList("removeIds"));
				case "DeckAction.changeDeckLgd": return ChangeDeckLgds(new List<long> { Long("changeLgdId") }, Int("changeFlag"));
				case "DeckAction.changeDeckLgds": return ChangeDeckLgds(LongList("changeLgdIds"), Int("changeFlag"));
				case "DeckAction.setLegendia": return ExchangeDeckLgds(One(Long("addLgdId")), One(Long("removeLgdId")));
				case "DeckAction.exchangeDeckLgd": return ExchangeDeckLgds(LongList("addIds"), LongList("removeIds"));
				case "DeckAction.changeStartCard":
				case "DeckAction.setStartCard": return SetStartCard();
				case "DeckAction.registFavoriteCard": return RegistFavoriteCard();
				case "DeckAction.registUserDeck": return RegistUserDeck();
				case "StrengthAction.showBadge": return ShowMaterials(2);
				case "StrengthAction.showAllBadge": return ShowMaterials(2);
				case "StrengthAction.showAwakenItem": return AwakenItems();
				case "StrengthAction.needItem": return NeedItem();
				case "StrengthAction.strengthenCard": return StrengthenCard();
				case "StrengthAction.awakenCard": return AwakenCard();
				case "StrengthAction.skillLevelUp": return SkillLevelUp();
				case "GashaAction.showAvailableGasha": return ShowAvailableGasha();
				case "GashaAction.drawGasha": return DrawGasha();
				case "ShopAction.showGoods":
				case "ShopAction.showBuyableGoods": return ShopForm(null);
				case "ShopAction.showEventGoods": return ShopForm(LongList("eventIds"));
				case "ShopAction.buyGoods": return BuyGoods();
				case "ShopAction.getRemainingCharge":
				case "ShopAction.showRemainingCharge": return RemainingCharge();
				case "ShopAction.recoverVEnergy": return RecoverVEnergy();
				case "InquiringAction.inquireBillingAndroid": return InquireBilling(Str("orderId"));
				case "InquiringAction.inquireBillingIos": return InquireBilling(Str("transactionId"));
				case "InquiringAction.inquireReceipt": return InquireBilling(Int("receiptPk").ToString(CultureInfo.InvariantCulture));
				case "BattleAction.registBattleStart": return RegistBattleStart();
				case "BattleAction.registBattleRestart": return RegistBattleRestart();
				case "BattleAction.registBattleClear": return RegistBattleClear();
			}
			throw new CommandException(Errors.Invalid, "このサーバーは " + name + " を扱いません。");
		}

		#region arguments

		private int Int(string key) { return (int?)cmd[key] ?? 0; }
		private long Long(string key) { return (long?)cmd[key] ?? 0; }
		private string Str(string key) { return (string)cmd[key]; }
		private List<long> LongList(string key) { return cmd[key] is JArray a ? a.Select(t => (long)t).ToList() : new List<long>(); }
		private static List<long> One(long id) { return id > 0 ? new List<long> { id } : new List<long>(); }

		private static void Require(bool condition, int type, string message)
		{
			if (!condition) throw new CommandException(type, message);
		}

		#endregion

		#region user

		private JObject RegistUserTemp()
		{
			user = users.Create(string.Empty, users.NewPlayersPastTutorial);
			if (users.NewPlayersTestDeck) users.AddDeck(user, UserStore.TestDeckId);
			JObject form = UserForm();
			form["uuid"] = user.uuid;
			return form;
		}

		private JObject RegistNonce()
		{
			user.nonce = Guid.NewGuid().ToString("N");
			JObject form = UserForm();
			form["nonce"] = user.nonce;
			return form;
		}

		// a new uuid for the nonce the server gave out
		private JObject RegistUuid()
		{
			Require(user.nonce != null && user.nonce == Str("nonce"), Errors.Invalid, "認証情報が正しくありません。");
			user.nonce = null;
			user.uuid = Guid.NewGuid().ToString("N");
			JObject form = UserForm();
			form["uuid"] = user.uuid;
			return form;
		}

		private JObject RegistUserPlatform()
		{
			user.platform = Str("platform");
			user.platformId = Str("platformId");
			user.deviceName = Str("deviceName");
			return UserForm();
		}

		private JObject RegistUserName()
		{
			string name = (Str("userName") ?? string.Empty).Trim();
			Require(name.Length > 0 && name.Length <= 12, Errors.Invalid, "名前は1〜12文字で入力してください。");
			user.header.name = name;
			return UserForm();
		}

		private JObject RegistBirthday()
		{
			DateTime date;
			Require(DateTime.TryParseExact(Str("birthday"), new[] { "yyyy/M/d", "yyyy/MM/dd", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
				&& date < DateTime.UtcNow, Errors.Invalid, "生年月日が正しくありません。");
			user.birthday = date.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
			return UserForm();
		}

		private JObject AddUserRecord()
		{
			string type = Str("type");
			Require(!string.IsNullOrEmpty(type), Errors.Invalid, "記録の種類がありません。");
			user.records[type] = Str("value") ?? string.Empty;
			return UserForm();
		}

		private JObject InitUserDeck()
		{
			if (user.decks.Count == 0) users.AddDeck(user, (int)game.Start["deckId"]);
			JObject form = UserForm();
			form["listUserDeckDto"] = Dto.Decks(user);
			form["listUserCardDto"] = Dto.Cards(user.cards);
			return form;
		}

		private JObject UserForm()
		{
			return new JObject
			{
				["userHeaderDto"] = JObject.FromObject(user.header),
				["listUserRecordDto"] = new JArray(user.records.Select(r => new JObject { ["type"] = r.Key, ["value"] = r.Value })),
				["legendPoint"] = user.legendPoint,
				["heroPower"] = HeroPower(user),
				["vStar"] = user.vStar,
			};
		}

		/// <summary>Strength of the first deck: each card's stats at its level.</summary>
		private int HeroPower(ServerUser who)
		{
			TUserDeck deck = who.decks.FirstOrDefault();
			if (deck == null) return 0;
			int power = 0;
			foreach (TUserCard card in Dto.Ids(deck.cardIds).Select(who.Card).Where(c => c != null))
			{
				JObject m = master.Find("MCard", "cid", card.cid);
				if (m == null) continue;
				int limit = Math.Max(2, (int)m["limitLevel"]);
				Func<string, int> stat = s => (int)m[s + "Min"] + ((int)m[s + "Max"] - (int)m[s + "Min"]) * (card.level - 1) / (limit - 1);
				power += (stat("hp") + stat("atk") + stat("def") + stat("spd")) / 10;
			}
			return power;
		}

		private JObject RegistLogin()
		{
			JObject form = new JObject { ["bonusFlag"] = 0, ["listLoginBonusDto"] = new JArray() };
			DateTime today = DateTime.UtcNow.Date;
			bool newDay = user.lastLoginMs == 0 || DateTimeOffset.FromUnixTimeMilliseconds(user.lastLoginMs).UtcDateTime.Date < today;
			user.lastLoginMs = Clock.NowMs;
			JObject bonus = game.Root["loginBonus"] as JObject;
			if (newDay)
			{
				user.loginDays++;
				user.AddCount(UserStore.CounterLogin, 1);
				if (bonus != null)
				{
					JArray days = (JArray)bonus["days"];
					int day = (user.loginDays - 1) % days.Count + 1;
					JObject dayBonus = (JObject)days[day - 1];
					foreach (JObject b in dayBonus["bonus"]) users.AddPresent(user, (string)b["type"], (long)b["id"], (int)b["quantity"], (string)bonus["name"] + " " + day + "日目");
					form["bonusFlag"] = 1;
					form["listLoginBonusDto"] = new JArray(new JObject
					{
						["name"] = bonus["name"], ["lbType"] = bonus["lbType"], ["day"] = day, ["awakenCid"] = 0,
						["remainingDays"] = days.Count - day,
						["listLoginBonusViewDto"] = new JArray(days.OfType<JObject>().Select(d => new JObject
						{
							["day"] = d["day"],
							["listBonusDto"] = new JArray(d["bonus"].Select(b => Dto.Bonus((string)b["type"], (long)b["id"], (int)b["quantity"]))),
						})),
					});
				}
			}
			JObject userForm = UserForm();
			userForm.Merge(form);
			return userForm;
		}

		private JObject RegistTransferCode()
		{
			user.transferCode = Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
			JObject form = UserForm();
			form["transferCode"] = user.transferCode;
			return form;
		}

		private JObject UpdateMasterSet()
		{
			int clientVersion = (int?)cmd.Root["msversion"] ?? -1;
			bool update = clientVersion != master.Version;
			return new JObject
			{
				["msVerId"] = master.Version,
				["isUpdateFlag"] = update ? 1 : 0,
				["listUpdateMaster"] = update ? new JArray(master.Labels.Select(l => l + "_" + master.Version)) : new JArray(),
			};
		}

		#endregion

		#region items and presents

		private JObject ItemForm()
		{
			return new JObject { ["listUserItemDto"] = new JArray(user.items.Where(i => i.Value > 0).Select(i => new JObject { ["iid"] = i.Key, ["quantity"] = i.Value })) };
		}

		// the awakening items (effect 3) the card takes, as the client compares them with those held
		private JObject AwakenItems()
		{
			int need = AwakenNeed(Long("cid"));
			JObject list = ShowMaterials(3);
			foreach (JObject item in list["listNeedItemDto"]) item["quantity"] = need;
			return list;
		}

		// item effect 1: V energy recovered by effectArg1 each
		private JObject UseItem()
		{
			int iid = Int("iid"), quantity = Int("quantity");
			JObject item = master.Find("MItem", "iid", iid);
			Require(item != null, Errors.NoData, "そのアイテムはありません。");
			Require(quantity > 0 && user.Item(iid) >= quantity, Errors.NotEnough, "アイテムが足りません。");
			JObject effect = master.Find("MItemEffect", "itemEffectId", (int)item["itemEffectId"]);
			Require((int)item["useFlag"] == 1 && effect != null && (int)effect["effectId"] == 1, Errors.Invalid, "このアイテムは使えません。");
			UserHeader h = user.header;
			Require(h.vEnergy < h.vEnergyMax, Errors.Invalid, "Vエナジーは満タンです。");
			h.vEnergy = Math.Min(h.vEnergyMax, h.vEnergy + int.Parse((string)effect["effectArg1"]) * quantity);
			if (h.vEnergy >= h.vEnergyMax) h.vEnergyMsTime = Clock.NowMs;
			user.items[iid] -= quantity;
			JObject form = ItemForm();
			form["userHeaderDto"] = JObject.FromObject(h);
			return form;
		}

		private JObject PresentForm(bool received)
		{
			long now = Clock.NowMs;
			IEnumerable<UserPresent> list = received
				? user.presents.Where(p => p.receivedMsTime > 0).OrderByDescending(p => p.receivedMsTime)
				: user.presents.Where(p => p.receivedMsTime == 0 && p.limitMsTime > now).OrderByDescending(p => p.id);
			return new JObject { ["listUserPresentDto"] = new JArray(list.Select(Dto.Present)) };
		}

		private JObject ReceivePresents(List<long> ids)
		{
			long now = Clock.NowMs;
			JArray drawn = new JArray();
			int count = 0;
			foreach (long id in ids)
			{
				UserPresent p = user.presents.Find(x => x.id == id && x.receivedMsTime == 0 && x.limitMsTime > now);
				Require(p != null || ids.Count > 1, Errors.NoData, "そのプレゼントは受け取れません。");
				if (p == null) continue;
				if (p.presentType == "CARD" && user.cards.Count + p.presentQuantity > user.header.cardQuantityMax && user.cards.All(c => c.cid != p.presentId))
				{
					Require(ids.Count > 1, Errors.Invalid, "カードの所持数が上限です。");
					continue;
				}
				JObject card = users.Give(user, p.presentType, p.presentId, p.presentQuantity);
				if (card != null) drawn.Add(card);
				p.receivedMsTime = now;
				count++;
			}
			JObject form = PresentForm(false);
			form["listDrawnCardDto"] = drawn;
			form["message"] = count + "件のプレゼントを受け取りました。";
			return form;
		}

		#endregion

		#region missions

		// clearCondType 1: clear the stage clearCondInfo; 2: draw gasha; 3: login days; 4: quiz correct; 5: stage clears (counts in clearCondInfo)
		private int MissionProgress(JObject m, out int need)
		{
			string info = (string)m["clearCondInfo"] ?? "1";
			int type = (int)m["clearCondType"];
			need = type == 1 ? 1 : int.Parse(info);
			switch (type)
			{
				case 1: return user.clearStages.ContainsKey(int.Parse(info)) ? 1 : 0;
				case 2: return user.Count(UserStore.CounterGasha);
				case 3: return user.Count(UserStore.CounterLogin);
				case 4: return user.Count(UserStore.CounterQuiz);
				case 5: return user.Count(UserStore.CounterClear);
			}
			return 0;
		}

		private JObject MissionForm()
		{
			JArray list = new JArray();
			foreach (JObject m in master.Table("MMission").OfType<JObject>())
			{
				int need, missionId = (int)m["missionId"];
				int done = Math.Min(MissionProgress(m, out need), need);
				int flag;
				if (!user.missionFlags.TryGetValue(missionId, out flag)) flag = done >= need ? 1 : 0;
				list.Add(new JObject
				{
					["missionId"] = missionId, ["title"] = m["title"], ["needQuantity"] = need, ["userQuantity"] = done,
					["tUserMission"] = JObject.FromObject(new TUserMission { uid = user.Uid, missionId = missionId, quantity = done, clearFlag = flag }),
					["mMission"] = m,
				});
			}
			return new JObject { ["listUserMissionDto"] = list };
		}

		private JObject ReceiveMissionReward()
		{
			foreach (long id in LongList("listMissionId"))
			{
				JObject m = master.Find("MMission", "missionId", id);
				Require(m != null, Errors.NoData, "そのミッションはありません。");
				int need;
				Require(!user.missionFlags.ContainsKey((int)id), Errors.Invalid, "この報酬は受け取り済みです。");
				Require(MissionProgress(m, out need) >= need, Errors.Invalid, "まだ報酬を受け取れません。");
				JObject reward = JObject.Parse((string)m["bonusInfo"]);
				users.AddPresent(user, (string)reward["type"], (long)reward["id"], (int)reward["quantity"], (string)m["title"]);
				user.missionFlags[(int)id] = 2;
			}
			return MissionForm();
		}

		#endregion

		#region friends

		private JObject FriendList(IEnumerable<int> uids)
		{
			return new JObject { ["listFriendDto"] = new JArray(uids.Select(users.Find).Where(u => u != null).Select(u => Dto.Friend(u, HeroPower(u)))) };
		}

		private int FriendMax { get { return (int)game.Start["friendMax"]; } }

		private JObject RecommendFriend()
		{
			IEnumerable<int> others = users.All.Where(u => u != user && !user.friends.Contains(u.Uid) && !user.sentRequests.Contains(u.Uid)
				&& !u.sentRequests.Contains(user.Uid)).OrderBy(u => Math.Abs(u.header.level - user.header.level)).Take(10).Select(u => u.Uid);
			return FriendList(others);
		}

		private JObject SearchFriend()
		{
			ServerUser other = users.FindByFriendId((Str("friendId") ?? string.Empty).Trim());
			Require(other != null && other != user, Errors.NoData, "該当するユーザーが見つかりませんでした。");
			return new JObject { ["friendDto"] = Dto.Friend(other, HeroPower(other)) };
		}

		private ServerUser Other()
		{
			ServerUser other = users.Find(Int("friendUid"));
			Require(other != null && other != user, Errors.NoData, "該当するユーザーが見つかりませんでした。");
			return other;
		}

		private JObject RequestFriend()
		{
			ServerUser other = Other();
			Require(!user.friends.Contains(other.Uid), Errors.Invalid, "既にフレンドです。");
			Require(user.friends.Count < FriendMax, Errors.Invalid, "フレンド数が上限です。");
			if (other.sentRequests.Remove(user.Uid)) MakeFriends(user, other);
			else user.sentRequests.Add(other.Uid);
			return FriendList(user.sentRequests);
		}

		// respondFlag 1: agree, 2: disagree, 3: cancel my own request
		private JObject RespondFriend()
		{
			ServerUser other = Other();
			int flag = Int("respondFlag");
			if (flag == 3)
			{
				Require(user.sentRequests.Remove(other.Uid), Errors.NoData, "申請がありません。");
				return FriendList(user.sentRequests);
			}
			Require(other.sentRequests.Remove(user.Uid), Errors.NoData, "申請がありません。");
			if (flag == 1)
			{
				Require(user.friends.Count < FriendMax, Errors.Invalid, "フレンド数が上限です。");
				MakeFriends(user, other);
			}
			return FriendList(user.friends);
		}

		private static void MakeFriends(ServerUser a, ServerUser b)
		{
			a.friends.Add(b.Uid);
			b.friends.Add(a.Uid);
			a.sentRequests.Remove(b.Uid);
			b.sentRequests.Remove(a.Uid);
		}

		private JObject ReleaseFriend()
		{
			ServerUser other = Other();
			Require(user.friends.Remove(other.Uid), Errors.NoData, "フレンドではありません。");
			other.friends.Remove(user.Uid);
			return FriendList(user.friends);
		}

		#endregion

		#region quiz, home, information, events

		// each quiz class has its challenge ticket (初級 243, 中級 244, 上級 245); an answer takes one
		private const int QuizTicketBase = 242;

		private JObject ShowQuiz()
		{
			int quizClass = Int("quizClass");
			Require(user.Item(QuizTicketBase + quizClass) > 0, Errors.NotEnough, "挑戦できる回数がありません。");
			List<JObject> open = game.Objects("quiz").Where(q => (int)q["quizClass"] == quizClass && !user.answeredQuiz.Contains((int)q["quizId"])).ToList();
			JArray list = new JArray(open.OrderBy(q => users.Random.Next()).Take(3).Select(q =>
			{
				JObject dto = (JObject)q.DeepClone();
				dto.Remove("answer");
				return dto;
			}));
			return list.Count > 0 ? new JObject { ["listQuizDto"] = list } : new JObject();
		}

		private JObject AnswerQuiz()
		{
			JObject quiz = game.Objects("quiz").FirstOrDefault(q => (int)q["quizId"] == Int("quizId"));
			Require(quiz != null, Errors.NoData, "そのクイズはありません。");
			int ticket = QuizTicketBase + (int)quiz["quizClass"];
			Require(user.Item(ticket) > 0, Errors.NotEnough, "挑戦できる回数がありません。");
			user.items[ticket]--;
			bool correct = Int("choice") == (int)quiz["answer"];
			if (correct && user.answeredQuiz.Add((int)quiz["quizId"]))
			{
				user.legendPoint += (int)quiz["point"];
				user.AddCount(UserStore.CounterQuiz, 1);
			}
			return new JObject
			{
				["quizResultDto"] = new JObject { ["judgeFlag"] = correct ? 1 : 0, ["message"] = correct ? "正解！" : "残念、不正解。正解は" + quiz["choice" + quiz["answer"]] + "。" },
				["legendPoint"] = user.legendPoint,
			};
		}

		private IEnumerable<JObject> Current(string name)
		{
			long now = Clock.NowMs;
			return game.Objects(name).Where(o => ((long?)o["beginTime"] ?? 0) <= now && now < ((long?)o["endTime"] ?? long.MaxValue));
		}

		private JObject ShowHomeBanner()
		{
			return new JObject { ["listHomeBannerDto"] = new JArray(Current("homeBanner").OrderBy(b => (int)b["listOrder"])) };
		}

		private JObject ShowInformation()
		{
			return new JObject { ["listTInformation"] = new JArray(Current("information").OrderBy(b => (int)b["listOrder"])) };
		}

		private JObject ShowOpenEvent()
		{
			return new JObject
			{
				["openEventDto"] = new JObject
				{
					["listEventDto"] = new JArray(Current("events")),
					["listClearStageDto"] = new JArray(user.clearStages.Select(c => new JObject { ["stageId"] = c.Key, ["clearMsTime"] = c.Value })),
				},
			};
		}

		#endregion
	}
}
