// Stands in for the game's server: the answer pieces, named as the client's Dto and Form fields.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Sentai.Server
{
	public static class Errors
	{
		// ErrorTypeConst on the client
		public const int BattleVEnergy = 20001, BattleConsumeItem = 20002, BattleDeckCard = 20003, BattleRepeat = 20004,
			BattleFinish = 20005, BattleRestart = 20006, BattleNoData = 20007, GashaGem = 30001, ShopGem = 40001;
		// the server's own kinds (no dialog of their own on the client)
		public const int NoData = 90001, Invalid = 90002, NotEnough = 90003, Unpaid = 90004;

		public static JObject None() { return Make(0, 0, string.Empty, string.Empty); }

		// errorFlag 1: shown, nothing more; 3: back to the title
		public static JObject Fail(int type, string message) { return Make(1, type, "エラー", message); }

		public static JObject Fatal(string title, string message) { return Make(3, 0, title, message); }

		private static JObject Make(int flag, int type, string title, string message)
		{
			return new JObject { ["errorFlag"] = flag, ["errorType"] = type, ["errorTitle"] = title, ["errorMessage"] = message };
		}
	}

	/// <summary>A command's failure: becomes that command's errorDto.</summary>
	public class CommandException : System.Exception
	{
		public int Type { get; private set; }
		public CommandException(int type, string message) : base(message) { Type = type; }
	}

	public static class Dto
	{
		public static JObject Card(TUserCard card)
		{
			return new JObject { ["tUserCard"] = JObject.FromObject(card), ["limitBreakQuantity"] = card.registQuantity - 1, ["vgId"] = 0 };
		}

		public static JArray Cards(IEnumerable<TUserCard> cards) { return new JArray(cards.Select(Card)); }

		public static JObject Lgd(TUserLegendia lgd) { return new JObject { ["tUserLegendia"] = JObject.FromObject(lgd) }; }

		public static JArray Lgds(IEnumerable<TUserLegendia> lgds) { return new JArray(lgds.Select(Lgd)); }

		public static List<long> Ids(string list)
		{
			return string.IsNullOrEmpty(list) ? new List<long>() : list.Split(',').Select(long.Parse).ToList();
		}

		public static JObject Deck(ServerUser user, TUserDeck deck)
		{
			List<long> cardIds = Ids(deck.cardIds), lgdIds = Ids(deck.legendiaIds);
			return new JObject
			{
				["tUserDeck"] = JObject.FromObject(deck),
				["friendQuantity"] = user.friends.Count,
				["listUserCardDto"] = Cards(cardIds.Select(user.Card).Where(c => c != null)),
				["listUserLgdDto"] = Lgds(lgdIds.Select(id => user.legendias.Find(l => l.id == id)).Where(l => l != null)),
			};
		}

		public static JArray Decks(ServerUser user) { return new JArray(user.decks.Select(d => Deck(user, d))); }

		public static JObject Present(UserPresent p) { return JObject.FromObject(p); }

		public static JObject Bonus(string type, long id, int quantity, int rarity = 0)
		{
			return new JObject { ["type"] = type, ["id"] = id, ["quantity"] = quantity, ["rarity"] = rarity };
		}

		public static JObject Friend(ServerUser other, int heroPower)
		{
			TUserDeck deck = other.decks.FirstOrDefault();
			TUserCard leader = deck != null ? other.Card(deck.startCardId) : null;
			return new JObject
			{
				["friendUid"] = other.Uid, ["name"] = other.header.name, ["heroPower"] = heroPower,
				["lastLoginTime"] = other.lastLoginMs, ["sRank"] = other.header.level, ["sPoint"] = other.exp,
				["cid"] = leader != null ? leader.cid : 0,
			};
		}
	}
}
