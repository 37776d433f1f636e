// Stands in for the game's server: each player's state, kept in memory (field names as the client's T* and Dto classes read them).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Sentai.Server
{
	public class TUserCard
	{
		public long id;
		public int uid;
		public long cid;
		public int level = 1;
		public int exp;
		public int awakenFlag;
		public int favoriteFlag;
		public int registQuantity = 1;
		public int bsLevel1 = 1, bsLevel2 = 1, bsLevel3 = 1, bsLevel4 = 1;
		public int ssLevel1 = 1, ssLevel2 = 1, skLevel1 = 1, skLevel2 = 1;
	}

	public class TUserDeck
	{
		public int uid;
		public int deckId;
		public int level = 1;
		public int exp;
		public string cardIds = string.Empty;
		public string legendiaIds = string.Empty;
		public long startCardId;
	}

	public class TUserLegendia
	{
		public long id;
		public int uid;
		public int lgdId;
		public int level = 1;
	}

	public class TUserMission
	{
		public int uid;
		public int missionId;
		public int quantity;
		public int clearFlag;
	}

	public class UserHeader
	{
		public int uid;
		public string name = string.Empty;
		public string friendId = string.Empty;
		public int level = 1;
		public int gemQuantity;
		public int payGemQuantity;
		public int manaQuantity;
		public int vEnergy;
		public int vEnergyMax;
		public long vEnergyMsTime;
		public int cardQuantityMax;
	}

	public class UserPresent
	{
		public long id;
		public string presentType;
		public long presentId;
		public int presentQuantity;
		public string reason;
		public long limitMsTime;
		public long receivedMsTime;
	}

	/// <summary>A battle started and not yet ended: what the clear will give.</summary>
	public class BattleSession
	{
		public int stageId;
		public JArray battles;
		public List<JObject> drops = new List<JObject>();
		public List<JObject> bossDrops = new List<JObject>();
	}

	public class ServerUser
	{
		public UserHeader header = new UserHeader();
		public string uuid;
		public string nonce;
		public string platform, platformId, deviceName;
		public string birthday;
		public string transferCode;
		public int exp;
		public int legendPoint;
		public int vStar;
		public long lastLoginMs;
		public int loginDays;
		public List<TUserCard> cards = new List<TUserCard>();
		public List<TUserLegendia> legendias = new List<TUserLegendia>();
		public List<TUserDeck> decks = new List<TUserDeck>();
		public SortedDictionary<int, int> items = new SortedDictionary<int, int>();
		public List<UserPresent> presents = new List<UserPresent>();
		public Dictionary<string, string> records = new Dictionary<string, string>();
		public Dictionary<int, long> clearStages = new Dictionary<int, long>();
		public Dictionary<int, int> missionFlags = new Dictionary<int, int>();
		public Dictionary<string, int> counters = new Dictionary<string, int>();
		public HashSet<int> friends = new HashSet<int>();
		public HashSet<int> sentRequests = new HashSet<int>();
		public HashSet<int> answeredQuiz = new HashSet<int>();
		public BattleSession battle;
		public string clientLog = string.Empty;

		public int Uid { get { return header.uid; } }

		public int Item(int iid) { int q; return items.TryGetValue(iid, out q) ? q : 0; }

		public int Count(string key) { int q; return counters.TryGetValue(key, out q) ? q : 0; }

		public void AddCount(string key, int n) { counters[key] = Count(key) + n; }

		public TUserDeck Deck(int deckId) { return decks.Find(d => d.deckId == deckId); }

		public TUserCard Card(long id) { return cards.Find(c => c.id == id); }

		public int Gems { get { return header.gemQuantity + header.payGemQuantity; } }

		/// <summary>Takes free gems first, then paid ones.</summary>
		public bool TakeGems(int n)
		{
			if (Gems < n) return false;
			int free = Math.Min(n, header.gemQuantity);
			header.gemQuantity -= free;
			header.payGemQuantity -= n - free;
			return true;
		}
	}

	/// <summary>
	/// All players. A registered player gets a uid, a uuid, the starting deck, items and gems (Game.json "start").
	/// </summary>
	public class UserStore
	{
		public const string CounterGasha = "GASHA", CounterClear = "CLEAR", CounterQuiz = "QUIZ", CounterLogin = "LOGIN";

		// TutorialManager.TutorialProgress, stored as records "Tutorial" + name
		public static readonly string[] TutorialSteps = { "Movie1", "Stage1_1", "Stage1_2", "Gasha", "DeckEdit", "CardLevelup", "Stage1_3", "Movie2" };

		private readonly Dictionary<int, ServerUser> users = new Dictionary<int, ServerUser>();
		private int nextUid = 100001;
		private long nextCardId = 1, nextLgdId = 1, nextPresentId = 1;

		public MasterStore Master { get; private set; }
		public GameData Game { get; private set; }
		// players registered by the client start past the tutorial (a setting of the console start, to try Home's jobs)
		public bool NewPlayersPastTutorial { get; set; }
		// players registered by the client also hold the test deck, every master card (the deck the test card list shows)
		public bool NewPlayersTestDeck { get; set; }
		public const int TestDeckId = 7;

		// draws and quiz picks; a test seeds it so its runs repeat
		public Random Random { get; set; } = new Random();

		public UserStore(MasterStore master, GameData game)
		{
			Master = master;
			Game = game;
			// players who are already there, for friends to find
			foreach (JObject npc in game.Objects("players"))
			{
				ServerUser user = Create((string)npc["name"], true);
				user.header.level = (int)npc["level"];
				user.lastLoginMs = Clock.NowMs;
			}
		}

		public IEnumerable<ServerUser> All { get { return users.Values; } }

		public ServerUser Find(int uid) { ServerUser u; return users.TryGetValue(uid, out u) ? u : null; }

		public ServerUser FindByFriendId(string friendId) { return users.Values.FirstOrDefault(u => u.header.friendId == friendId); }

		/// <summary>
		/// Registers a player. pastTutorial marks every tutorial step done and its stages cleared.
		/// </summary>
		public ServerUser Create(string name, bool pastTutorial)
		{
			JObject start = Game.Start;
			ServerUser user = new ServerUser();
			user.header.uid = nextUid++;
			user.uuid = Guid.NewGuid().ToString("N");
			user.header.name = name ?? string.Empty;
			user.header.friendId = (user.header.uid * 7919L % 900000000 + 100000000).ToString();
			user.header.gemQuantity = (int)start["gem"];
			user.header.manaQuantity = (int)start["mana"];
			user.header.cardQuantityMax = (int)start["cardMax"];
			user.vStar = (int)start["vStar"];
			user.header.vEnergyMax = VEnergyMax(1);
			user.header.vEnergy = user.header.vEnergyMax;
			user.header.vEnergyMsTime = Clock.NowMs;
			foreach (JObject item in start["items"]) user.items[(int)item["id"]] = (int)item["quantity"];
			users[user.Uid] = user;
			// A new player first holds the tutorial battles' own decks, the first one current.
			if (!pastTutorial)
				foreach (JObject stage in Master.Where("MStage", s => (int)s["chapterId"] == (int)start["tutorialChapterId"] && (int)s["deckId"] != (int)start["deckId"]))
					AddDeck(user, (int)stage["deckId"]);
			AddDeck(user, (int)start["deckId"]);
			if (pastTutorial)
			{
				foreach (string step in TutorialSteps) user.records["Tutorial" + step] = "true";
				foreach (JObject stage in Master.Where("MStage", s => (int)s["chapterId"] == (int)start["tutorialChapterId"]))
				{
					user.clearStages[(int)stage["stageId"]] = 60000;
				}
			}
			return user;
		}

		public int VEnergyMax(int level)
		{
			return (int)Game.Start["vEnergyMax"] + level - 1;
		}

		public long VEnergyRecoverMs
		{
			get { return long.Parse(Master.ConstValue("V_ENERGY_RECOVER_SECONDS", "300")) * 1000L; }
		}

		/// <summary>
		/// Counts the V energy recovered since vEnergyMsTime, as the client counts it.
		/// </summary>
		public void SettleEnergy(ServerUser user)
		{
			UserHeader h = user.header;
			long now = Clock.NowMs;
			if (h.vEnergy >= h.vEnergyMax)
			{
				h.vEnergyMsTime = now;
				return;
			}
			long gained = Math.Max(0L, now - h.vEnergyMsTime) / VEnergyRecoverMs;
			h.vEnergy = (int)Math.Min(h.vEnergyMax, h.vEnergy + gained);
			h.vEnergyMsTime = h.vEnergy >= h.vEnergyMax ? now : h.vEnergyMsTime + gained * VEnergyRecoverMs;
		}

		/// <summary>
		/// Gives a master deck with its first cards and legendia. False if the player holds it already.
		/// </summary>
		public bool AddDeck(ServerUser user, int deckId, List<TUserCard> newCards = null, List<TUserLegendia> newLgds = null)
		{
			JObject mDeck = Master.Find("MDeck", "deckId", deckId);
			if (mDeck == null || user.Deck(deckId) != null) return false;
			TUserDeck deck = new TUserDeck { uid = user.Uid, deckId = deckId };
			List<long> cardIds = new List<long>();
			foreach (string cid in JArray.Parse((string)mDeck["initCids"] ?? "[]").Values<string>())
			{
				TUserCard card = user.cards.Find(c => c.cid == long.Parse(cid)) ?? AddCard(user, long.Parse(cid), newCards);
				if (!cardIds.Contains(card.id)) cardIds.Add(card.id);
			}
			List<long> lgdIds = new List<long>();
			foreach (string lgdId in JArray.Parse((string)mDeck["initLgdIds"] ?? "[]").Values<string>())
			{
				TUserLegendia lgd = user.legendias.Find(l => l.lgdId == int.Parse(lgdId)) ?? AddLegendia(user, int.Parse(lgdId), newLgds);
				lgdIds.Add(lgd.id);
			}
			deck.cardIds = string.Join(",", cardIds);
			deck.legendiaIds = string.Join(",", lgdIds);
			long startCid = (long?)mDeck["initStartCid"] ?? 0;
			TUserCard start = user.cards.Find(c => c.cid == startCid && cardIds.Contains(c.id));
			deck.startCardId = start != null ? start.id : cardIds.FirstOrDefault();
			user.decks.Add(deck);
			return true;
		}

		public TUserCard AddCard(ServerUser user, long cid, List<TUserCard> added = null)
		{
			TUserCard card = new TUserCard { id = nextCardId++, uid = user.Uid, cid = cid };
			user.cards.Add(card);
			if (added != null) added.Add(card);
			return card;
		}

		public TUserLegendia AddLegendia(ServerUser user, int lgdId, List<TUserLegendia> added = null)
		{
			TUserLegendia lgd = new TUserLegendia { id = nextLgdId++, uid = user.Uid, lgdId = lgdId };
			user.legendias.Add(lgd);
			if (added != null) added.Add(lgd);
			return lgd;
		}

		public UserPresent AddPresent(ServerUser user, string type, long id, int quantity, string reason)
		{
			UserPresent present = new UserPresent
			{
				id = nextPresentId++, presentType = type, presentId = id, presentQuantity = quantity, reason = reason,
				limitMsTime = Clock.NowMs + 30L * 24 * 3600 * 1000
			};
			user.presents.Add(present);
			return present;
		}

		/// <summary>
		/// Hands a reward over: gems, items and legendia at once, a card as a new card or as one more of a held card.
		/// </summary>
		public JObject Give(ServerUser user, string type, long id, int quantity)
		{
			JObject drawn = null;
			switch (type)
			{
				case "GEM": user.header.gemQuantity += quantity; break;
				case "MANA": user.header.manaQuantity += quantity; break;
				case "ITEM": user.items[(int)id] = user.Item((int)id) + quantity; break;
				case "LGD": for (int i = 0; i < quantity; i++) AddLegendia(user, (int)id); break;
				case "CARD": for (int i = 0; i < quantity; i++) drawn = GiveCard(user, id); break;
				default: throw new ArgumentException("unknown reward type " + type);
			}
			return drawn;
		}

		/// <summary>
		/// A card drawn or given: new, or one more of a held card (limit break up to 4, then mana). Answers a DrawnCardDto.
		/// </summary>
		public JObject GiveCard(ServerUser user, long cid)
		{
			JObject drawn = new JObject();
			TUserCard held = user.cards.Find(c => c.cid == cid);
			int mana = 0;
			if (held == null)
			{
				drawn["beforeUserCardDto"] = null;
				held = AddCard(user, cid);
			}
			else
			{
				drawn["beforeUserCardDto"] = Dto.Card(held);
				if (held.registQuantity < 5) held.registQuantity++;
				else mana = 10 * ((int?)Master.Find("MCard", "cid", cid)?["rarity"] ?? 1);
				user.header.manaQuantity += mana;
			}
			drawn["afterUserCardDto"] = Dto.Card(held);
			drawn["manaQuantity"] = mana;
			drawn["coinQuantity"] = 0;
			return drawn;
		}
	}
}
