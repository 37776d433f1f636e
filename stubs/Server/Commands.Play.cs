// Stands in for the game's server: decks, strengthening, gasha, shop and billing, battles.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Sentai.Server
{
	public partial class CommandRunner
	{
		#region decks

		private TUserDeck DeckOf(int deckId)
		{
			TUserDeck deck = user.Deck(deckId);
			Require(deck != null, Errors.NoData, "そのデッキはありません。");
			return deck;
		}

		private JObject DeckForm(TUserDeck deck)
		{
			return new JObject { ["listUserDeckDto"] = new JArray(Dto.Deck(user, deck)) };
		}

		private int CardMax(TUserDeck deck)
		{
			JObject lv = master.Where("MDeckLevelUp", r => (int)r["deckId"] == deck.deckId && (int)r["level"] == deck.level).FirstOrDefault();
			return lv != null ? (int)lv["cardMax"] : 20;
		}

		private int LgdMax(TUserDeck deck)
		{
			JObject lv = master.Where("MDeckLevelUp", r => (int)r["deckId"] == deck.deckId && (int)r["level"] == deck.level).FirstOrDefault();
			return lv != null ? (int)lv["lgdSlotMax"] : 3;
		}

		// changeFlag 1: add, 2: remove
		private JObject ChangeDeckCards(List<long> ids, int changeFlag)
		{
			return changeFlag == 1 ? ExchangeDeckCards(ids, new List<long>()) : ExchangeDeckCards(new List<long>(), ids);
		}

		private JObject ExchangeDeckCards(List<long> add, List<long> remove)
		{
			TUserDeck deck = DeckOf(Int("deckId"));
			List<long> ids = Dto.Ids(deck.cardIds);
			foreach (long id in remove)
			{
				Require(ids.Remove(id), Errors.NoData, "そのカードはデッキにありません。");
			}
			foreach (long id in add)
			{
				TUserCard card = user.Card(id);
				Require(card != null, Errors.NoData, "そのカードは持っていません。");
				Require(!ids.Contains(id) && ids.All(x => user.Card(x).cid != card.cid), Errors.Invalid, "同じカードは入れられません。");
				ids.Add(id);
			}
			Require(ids.Count > 0, Errors.Invalid, "デッキのカードを0枚にはできません。");
			Require(ids.Count <= CardMax(deck), Errors.Invalid, "デッキに入るカードの上限です。");
			deck.cardIds = string.Join(",", ids);
			if (!ids.Contains(deck.startCardId)) deck.startCardId = ids[0];
			return DeckForm(deck);
		}

		private JObject ChangeDeckLgds(List<long> ids, int changeFlag)
		{
			return changeFlag == 1 ? ExchangeDeckLgds(ids, new List<long>()) : ExchangeDeckLgds(new List<long>(), ids);
		}

		private JObject ExchangeDeckLgds(List<long> add, List<long> remove)
		{
			TUserDeck deck = DeckOf(Int("deckId"));
			List<long> ids = Dto.Ids(deck.legendiaIds);
			foreach (long id in remove)
			{
				Require(ids.Remove(id), Errors.NoData, "そのレジェンディアはデッキにありません。");
			}
			foreach (long id in add)
			{
				Require(user.legendias.Exists(l => l.id == id), Errors.NoData, "そのレジェンディアは持っていません。");
				Require(!ids.Contains(id), Errors.Invalid, "既にデッキに入っています。");
				ids.Add(id);
			}
			Require(ids.Count <= LgdMax(deck), Errors.Invalid, "レジェンディアの枠がありません。");
			deck.legendiaIds = string.Join(",", ids);
			return DeckForm(deck);
		}

		private JObject SetStartCard()
		{
			TUserDeck deck = DeckOf(Int("deckId"));
			long id = Long("addId");
			Require(Dto.Ids(deck.cardIds).Contains(id), Errors.NoData, "そのカードはデッキにありません。");
			deck.startCardId = id;
			return DeckForm(deck);
		}

		private JObject RegistFavoriteCard()
		{
			TUserCard card = user.Card(Long("id"));
			Require(card != null, Errors.NoData, "そのカードは持っていません。");
			card.favoriteFlag = Int("favoriteFlag") != 0 ? 1 : 0;
			return new JObject { ["listUserCardDto"] = Dto.Cards(user.cards) };
		}

		// a deck opens when its limitLevel is reached
		private JObject RegistUserDeck()
		{
			int deckId = Int("deckId");
			JObject mDeck = master.Find("MDeck", "deckId", deckId);
			Require(mDeck != null, Errors.NoData, "そのデッキはありません。");
			Require(user.header.level >= (int)mDeck["limitLevel"], Errors.Invalid, "まだこのデッキは使えません。");
			List<TUserCard> cards = new List<TUserCard>();
			List<TUserLegendia> lgds = new List<TUserLegendia>();
			bool added = users.AddDeck(user, deckId, cards, lgds);
			return new JObject
			{
				["newDeckDto"] = new JObject
				{
					["newDeckFlag"] = added, ["userDeckDto"] = Dto.Deck(user, user.Deck(deckId)),
					["listUserCardDto"] = Dto.Cards(cards), ["listUserLgdDto"] = Dto.Lgds(lgds),
				},
				["registUserDeckDto"] = new JObject { ["deckId"] = deckId, ["className"] = "DeckAction", ["methodName"] = "registUserDeck" },
			};
		}

		#endregion

		#region strengthening

		private TUserCard CardArg()
		{
			TUserCard card = user.Card(Long("cardId"));
			Require(card != null, Errors.NoData, "そのカードは持っていません。");
			return card;
		}

		private JObject MCard(long cid)
		{
			JObject m = master.Find("MCard", "cid", cid);
			Require(m != null, Errors.NoData, "カードの情報がありません。");
			return m;
		}

		private JObject NeedItemJson(int iid, int quantity)
		{
			return new JObject { ["iid"] = iid, ["quantity"] = quantity, ["className"] = "StrengthAction", ["methodName"] = "needItem" };
		}

		// items whose effect is effectId (2: card exp, 3: awakening), with the quantity held
		private JObject ShowMaterials(int effectId)
		{
			JArray list = new JArray();
			foreach (JObject item in master.Table("MItem").OfType<JObject>())
			{
				JObject effect = master.Find("MItemEffect", "itemEffectId", (int)item["itemEffectId"]);
				if (effect != null && (int)effect["effectId"] == effectId) list.Add(NeedItemJson((int)item["iid"], user.Item((int)item["iid"])));
			}
			return new JObject { ["listNeedItemDto"] = list };
		}

		private JObject NeedItem()
		{
			return new JObject { ["listNeedItemDto"] = new JArray(NeedItemJson(Int("iid"), user.Item(Int("iid")))) };
		}

		// material items consumed, each paying manaPerItem; answers the sum of their effectArg1 for effectId
		private int TakeMaterials(int effectId, int manaPerItem = 0)
		{
			int total = 0;
			List<KeyValuePair<int, int>> take = new List<KeyValuePair<int, int>>();
			foreach (JObject need in (cmd["listNeedItemDto"] as JArray ?? new JArray()).OfType<JObject>())
			{
				int iid = (int)need["iid"], quantity = (int)need["quantity"];
				if (quantity <= 0) continue;
				JObject item = master.Find("MItem", "iid", iid);
				JObject effect = item != null ? master.Find("MItemEffect", "itemEffectId", (int)item["itemEffectId"]) : null;
				Require(effect != null && (int)effect["effectId"] == effectId, Errors.Invalid, "この素材は使えません。");
				Require(user.Item(iid) >= quantity, Errors.NotEnough, "素材が足りません。");
				total += int.Parse((string)effect["effectArg1"]) * quantity;
				take.Add(new KeyValuePair<int, int>(iid, quantity));
			}
			Require(take.Count > 0, Errors.Invalid, "素材を選んでください。");
			int mana = manaPerItem * take.Sum(t => t.Value);
			Require(user.header.manaQuantity >= mana, Errors.NotEnough, "マナが足りません。");
			user.header.manaQuantity -= mana;
			foreach (KeyValuePair<int, int> t in take) user.items[t.Key] -= t.Value;
			return total;
		}

		// each badge costs StrengtheningMana (the client's rule: MExternalConst, else 50)
		private int BadgeMana()
		{
			JObject row = master.Where("MExternalConst", r => (string)r["type"] == "StrengtheningMana").FirstOrDefault();
			return row != null ? int.Parse((string)row["value"], CultureInfo.InvariantCulture) : 50;
		}

		// exp from the badges, paying mana per badge; MCardLevelUp of the card's rarity and lvTable holds for each level the
		// total exp that leaves it (as the client's UpgradeLib reads it)
		private JObject StrengthenCard()
		{
			TUserCard card = CardArg();
			JObject m = MCard(card.cid);
			int limit = (int)m["limitLevel"] + (card.awakenFlag != 0 ? 10 : 0);
			Require(card.level < limit, Errors.Invalid, "これ以上レベルは上がりません。");
			List<JObject> table = master.Where("MCardLevelUp", r => (int)r["lvTable"] == (int)m["lvTable"] && (int)r["rarity"] == (int)m["rarity"]).OrderBy(r => (int)r["level"]).ToList();
			int exp = card.exp + TakeMaterials(2, BadgeMana());
			int level = card.level;
			foreach (JObject row in table)
			{
				int lv = (int)row["level"];
				if (lv >= level && lv < limit && exp >= (int)row["totalExp"]) level = lv + 1;
			}
			card.level = level;
			JObject top = table.LastOrDefault(r => (int)r["level"] < limit);
			card.exp = top != null && level >= limit ? Math.Min(exp, (int)top["totalExp"]) : exp;
			return new JObject { ["afterUserCardDto"] = Dto.Card(card) };
		}

		private JObject AwakenCard()
		{
			TUserCard card = CardArg();
			Require(card.awakenFlag == 0, Errors.Invalid, "既に覚醒しています。");
			int level = int.Parse(master.ConstValue("EvolutionLevel", "5"));
			Require(card.level >= level, Errors.Invalid, "レベルが" + level + "になると覚醒できます。");
			Require(TakeMaterials(3) >= AwakenNeed(card.cid), Errors.NotEnough, "覚醒素材が足りません。");
			card.awakenFlag = 1;
			return new JObject { ["afterUserCardDto"] = Dto.Card(card) };
		}

		// the awakening items a card takes: awakenMaterial times its rarity
		private int AwakenNeed(long cid)
		{
			return (int)game.Start["awakenMaterial"] * (int)MCard(cid)["rarity"];
		}

		// skillColumnName names a TUserCard skill level (bsLevel1 … skLevel2); each level costs the V stars and mana the
		// client shows (SkullLevelUpUseVStar, SkullLevelUpUseMana: MExternalConst, else 1 and 50)
		private JObject SkillLevelUp()
		{
			TUserCard card = CardArg();
			string column = Str("skillColumnName") ?? string.Empty;
			System.Reflection.FieldInfo field = typeof(TUserCard).GetField(column);
			Require(field != null && field.FieldType == typeof(int) && column.Contains("Level"), Errors.Invalid, "そのスキルはありません。");
			int level = (int)field.GetValue(card);
			Require(level < (int)game.Start["skillLevelMax"], Errors.Invalid, "これ以上スキルレベルは上がりません。");
			int stars = int.Parse(master.ConstValue("SkullLevelUpUseVStar", "1")), mana = int.Parse(master.ConstValue("SkullLevelUpUseMana", "50"));
			Require(user.vStar >= stars, Errors.NotEnough, "Vスターが足りません。");
			Require(user.header.manaQuantity >= mana, Errors.NotEnough, "マナが足りません。");
			user.header.manaQuantity -= mana;
			field.SetValue(card, level + 1);
			user.vStar -= stars;
			return new JObject { ["afterUserCardDto"] = Dto.Card(card) };
		}

		#endregion

		#region gasha

		private bool TutorialGashaDone { get { string v; return user.records.TryGetValue("TutorialGasha", out v) && v == "true"; } }

		private IEnumerable<JObject> OpenGasha()
		{
			return game.Objects("gasha").Where(g => ((bool?)g["tutorial"] ?? false) != TutorialGashaDone);
		}

		private int Having(string type, int id)
		{
			return type == "GEM" ? user.Gems : type == "ITEM" ? user.Item(id) : 0;
		}

		// in the order the client shows them: highest listOrder first (the client takes the first as the one shown)
		private JObject ShowAvailableGasha()
		{
			JArray list = new JArray();
			foreach (JObject g in OpenGasha().OrderByDescending(g => (int)g["listOrder"]))
			{
				list.Add(new JObject
				{
					["name"] = g["name"], ["descriptionUrl"] = g["descriptionUrl"], ["gashaRateUrl"] = g["gashaRateUrl"],
					["listCid"] = new JArray(g["pool"].Select(p => p["cid"])),
					["listGashaDrawInfoDto"] = new JArray(g["draws"].OfType<JObject>().Select(d => new JObject
					{
						["gdid"] = d["gdid"], ["valueType"] = d["valueType"], ["valueId"] = d["valueId"], ["valueQuantity"] = d["valueQuantity"],
						["havingValueQuantity"] = Having((string)d["valueType"], (int)d["valueId"]),
						["drawableQuantity"] = d["drawableQuantity"], ["bonusType"] = null, ["bonusId"] = 0, ["bonusQuantity"] = 0,
						["description"] = d["description"],
					})),
					["gsid"] = g["gsid"], ["musicFile"] = g["musicFile"], ["salesFile"] = null, ["listOrder"] = g["listOrder"],
				});
			}
			return new JObject { ["listGashaInfoDto"] = list };
		}

		// takes the price, then draws drawableQuantity cards from the pool by rate (and gives its present)
		private JObject DrawGasha()
		{
			int gdid = Int("gdid");
			JObject gasha = OpenGasha().FirstOrDefault(g => g["draws"].Any(d => (int)d["gdid"] == gdid));
			Require(gasha != null, Errors.NoData, "そのガシャは開催していません。");
			JObject draw = gasha["draws"].OfType<JObject>().First(d => (int)d["gdid"] == gdid);
			string valueType = (string)draw["valueType"];
			int price = (int)draw["valueQuantity"], valueId = (int)draw["valueId"], times = (int)draw["drawableQuantity"];
			Require(user.cards.Count + times <= user.header.cardQuantityMax, Errors.Invalid, "カードの所持数が上限です。");
			if (valueType == "GEM") Require(user.TakeGems(price), Errors.GashaGem, "ジェムが足りません。");
			else
			{
				Require(user.Item(valueId) >= price, Errors.NotEnough, "チケットが足りません。");
				user.items[valueId] -= price;
			}
			List<JObject> pool = gasha["pool"].OfType<JObject>().ToList();
			int total = pool.Sum(p => (int)p["rate"]);
			JArray drawn = new JArray();
			for (int i = 0; i < times; i++)
			{
				int roll = users.Random.Next(total);
				JObject hit = pool.First(p => (roll -= (int)p["rate"]) < 0);
				drawn.Add(users.GiveCard(user, (long)hit["cid"]));
			}
			// the tutorial gasha's present (TUTORIAL_PRESENT_CARD, which the client shows after the draw) is held too
			if ((bool?)gasha["tutorial"] ?? false)
			{
				string present = master.ConstValue("TUTORIAL_PRESENT_CARD", "40re103");
				users.GiveCard(user, (long)master.Where("MCard", c => (string)c["strCid"] == present).First()["cid"]);
			}
			user.AddCount(UserStore.CounterGasha, times);
			return new JObject { ["listDrawnCardDto"] = drawn };
		}

		#endregion

		#region shop and billing

		private JObject GoodsDto(JObject goods)
		{
			int limit = (int?)goods["limit"] ?? 0;
			return new JObject
			{
				["shopId"] = goods["shopId"], ["name"] = goods["name"], ["description"] = goods["description"],
				["goodsInfo"] = goods["give"].ToString(Newtonsoft.Json.Formatting.None),
				["valueInfo"] = goods["cost"].ToString(Newtonsoft.Json.Formatting.None),
				["limitedInfo"] = limit > 0 ? new JObject { ["type"] = "LIMIT", ["id"] = 0, ["quantity"] = limit }.ToString(Newtonsoft.Json.Formatting.None) : "null",
				["remainingGoods"] = limit > 0 ? limit - user.Count("SHOP_" + goods["shopId"]) : -1,
				["salesGoodsFlag"] = 0, ["salesGoodsMsg"] = null, ["listOrder"] = goods["listOrder"],
			};
		}

		private JObject ShopForm(List<long> eventIds)
		{
			JArray list = new JArray();
			foreach (JObject shop in game.Objects("shops").Where(s => eventIds == null || eventIds.Contains((long)s["eventId"])))
			{
				list.Add(new JObject
				{
					["eventId"] = shop["eventId"], ["name"] = shop["name"],
					// a shop sells goods for gems and items, or (without goods) the store's gem products
					["listGoodsDto"] = shop["goods"] != null ? new JArray(shop["goods"].OfType<JObject>().Select(GoodsDto)) : null,
					["listProductId"] = shop["goods"] == null
						? new JArray(master.Where("MBilling", b => (int)b["enableFlag"] == 1).Select(b => b["platformProductId"]).Distinct())
						: null,
					["salesShopFlag"] = 0, ["salesShopMsg"] = null,
				});
			}
			return new JObject { ["listShopDto"] = list };
		}

		private JObject BuyGoods()
		{
			long shopId = Long("shopId");
			int quantity = Math.Max(1, Int("quantity"));
			JObject goods = game.Objects("shops").SelectMany(s => (s["goods"] ?? new JArray()).OfType<JObject>()).FirstOrDefault(g => (long)g["shopId"] == shopId);
			Require(goods != null, Errors.NoData, "その商品はありません。");
			int limit = (int?)goods["limit"] ?? 0;
			Require(limit <= 0 || user.Count("SHOP_" + shopId) + quantity <= limit, Errors.Invalid, "購入できる数を超えています。");
			JObject cost = (JObject)goods["cost"];
			string type = (string)cost["type"];
			int price = (int)cost["quantity"] * quantity;
			if (type == "GEM") Require(user.TakeGems(price), Errors.ShopGem, "ジェムが足りません。");
			else if (type == "MANA")
			{
				Require(user.header.manaQuantity >= price, Errors.NotEnough, "マナが足りません。");
				user.header.manaQuantity -= price;
			}
			else
			{
				Require(user.Item((int)cost["id"]) >= price, Errors.NotEnough, "アイテムが足りません。");
				user.items[(int)cost["id"]] -= price;
			}
			foreach (JObject g in goods["give"]) users.Give(user, (string)g["type"], (long)g["id"], (int)g["quantity"] * quantity);
			user.AddCount("SHOP_" + shopId, quantity);
			return new JObject { ["message"] = goods["name"] + "を" + quantity + "個購入しました。" };
		}

		private int Age()
		{
			DateTime birthday;
			if (!DateTime.TryParseExact(user.birthday, "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthday)) return 0;
			DateTime today = DateTime.UtcNow.Date;
			int age = today.Year - birthday.Year;
			return birthday.AddYears(age) > today ? age - 1 : age;
		}

		private string MonthKey { get { return "CHARGE_" + DateTime.UtcNow.ToString("yyyyMM", CultureInfo.InvariantCulture); } }

		// a month's charge limit: 5000 under 16, 10000 under 20, none (-1) from 20
		private JObject RemainingCharge()
		{
			int age = Age();
			int limit = age < 16 ? 5000 : age < 20 ? 10000 : -1;
			return new JObject { ["remainingChargeDto"] = new JObject { ["userAge"] = age, ["remainingCharge"] = limit < 0 ? -1 : Math.Max(0, limit - user.Count(MonthKey)) } };
		}

		private JObject RecoverVEnergy()
		{
			UserHeader h = user.header;
			Require(h.vEnergy < h.vEnergyMax, Errors.Invalid, "Vエナジーは満タンです。");
			Require(user.TakeGems((int)game.Start["recoverGem"]), Errors.ShopGem, "ジェムが足りません。");
			h.vEnergy = h.vEnergyMax;
			h.vEnergyMsTime = Clock.NowMs;
			return new JObject { ["message"] = "Vエナジーを回復しました。", ["userHeaderDto"] = JObject.FromObject(h) };
		}

		// unpaid unless a test marked the order paid; a paid order grants its product's paid gems once
		private JObject InquireBilling(string orderId)
		{
			string productId = null;
			Require(orderId != null && server.PaidOrders.TryGetValue(orderId, out productId), Errors.Unpaid, "購入を確認できませんでした。");
			server.PaidOrders.Remove(orderId);
			JObject product = master.Where("MBilling", b => (string)b["platformProductId"] == productId).FirstOrDefault();
			Require(product != null, Errors.NoData, "その商品はありません。");
			JObject info = JObject.Parse((string)product["productInfo"]);
			user.header.payGemQuantity += (int)info["quantity"];
			user.AddCount(MonthKey, (int)product["price"]);
			// the client reads the message as the items given (ShopItemManager.ItemJson[])
			return new JObject { ["message"] = new JArray(info).ToString(Newtonsoft.Json.Formatting.None), ["userHeaderDto"] = JObject.FromObject(user.header) };
		}

		#endregion

		#region battle

		private JObject Stage(int stageId)
		{
			JObject stage = master.Find("MStage", "stageId", stageId);
			Require(stage != null && game.Root["battles"]?[stageId.ToString(CultureInfo.InvariantCulture)] != null, Errors.BattleNoData, "そのステージはありません。");
			return stage;
		}

		private JObject StartDto(BattleSession session, int before)
		{
			JArray battles = new JArray();
			foreach (JObject b in session.battles)
			{
				int idx = 0;
				battles.Add(new JObject
				{
					["battleId"] = b["battleId"], ["type"] = b["type"], ["bgFile"] = b["bgFile"],
					["listEnemyDto"] = new JArray(b["enemies"].OfType<JObject>().Select(e => new JObject
					{
						["bossFlag"] = e["bossFlag"], ["idx"] = idx++, ["actionId"] = e["actionId"],
						["enemyCardDto"] = Dto.Card(new TUserCard { cid = (long)e["cid"], level = (int)e["level"] }),
						["dropBonusDto"] = e["drop"] != null ? Dto.Bonus((string)e["drop"]["type"], (long)e["drop"]["id"], (int)e["drop"]["quantity"]) : Dto.Bonus("NONE", 0, 0),
					})),
				});
			}
			return new JObject
			{
				["beforeEnergy"] = before, ["afterEnergy"] = user.header.vEnergy, ["stageId"] = session.stageId,
				["listBattleDto"] = battles, ["dropInfo"] = master.Find("MStage", "stageId", session.stageId)["dropInfo"],
			};
		}

		private JObject RegistBattleStart()
		{
			int stageId = Int("stageId");
			JObject stage = Stage(stageId);
			TUserDeck deck = user.decks.FirstOrDefault();
			Require(deck != null && Dto.Ids(deck.cardIds).Count > 0, Errors.BattleDeckCard, "デッキにカードがありません。");
			int energy = (int)stage["energy"], before = user.header.vEnergy;
			Require(user.header.vEnergy >= energy, Errors.BattleVEnergy, "Vエナジーが足りません。");
			if (user.header.vEnergy >= user.header.vEnergyMax) user.header.vEnergyMsTime = Clock.NowMs;
			user.header.vEnergy -= energy;
			BattleSession session = new BattleSession { stageId = stageId, battles = (JArray)game.Root["battles"][stageId.ToString(CultureInfo.InvariantCulture)] };
			foreach (JObject e in session.battles.SelectMany(b => b["enemies"]).OfType<JObject>())
			{
				if (e["drop"] == null) continue;
				if ((int)e["bossFlag"] != 0) session.bossDrops.Add((JObject)e["drop"]);
				else session.drops.Add((JObject)e["drop"]);
			}
			user.battle = session;
			return new JObject { ["battleStartDto"] = StartDto(session, before) };
		}

		private JObject RegistBattleRestart()
		{
			int stageId = Int("stageId");
			Require(user.battle != null && user.battle.stageId == stageId, Errors.BattleRestart, "再開できるバトルがありません。");
			return new JObject
			{
				["battleStartDto"] = StartDto(user.battle, user.header.vEnergy),
				["battleUserDto"] = new JObject
				{
					["userHeaderDto"] = JObject.FromObject(user.header), ["listUserCardDto"] = Dto.Cards(user.cards),
					["listUserLgdDto"] = Dto.Lgds(user.legendias), ["listUserDeckDto"] = Dto.Decks(user),
				},
			};
		}

		// battleFlag 1 (clear) and 7 (boss clear) give the drops, the clear bonuses and exp; any flag ends the battle
		private JObject RegistBattleClear()
		{
			int stageId = Int("stageId"), flag = Int("battleFlag");
			Require(user.battle != null && user.battle.stageId == stageId, Errors.BattleFinish, "このバトルは終了しています。");
			BattleSession session = user.battle;
			user.battle = null;
			JObject stage = Stage(stageId);
			JObject clear = new JObject
			{
				["listDropBonusDto"] = new JArray(), ["listBossBonusDto"] = new JArray(), ["listStageClearBonusDto"] = new JArray(),
				["clearMsTime"] = 0, ["bestClearMsTime"] = 0, ["isUpdateClearTime"] = false, ["levelUpUserDeckDto"] = null,
			};
			if (flag != 1 && flag != 7) return new JObject { ["battleClearDto"] = clear };

			foreach (JObject d in session.drops) clear["listDropBonusDto"].Value<JArray>().Add(Reward(d));
			foreach (JObject d in session.bossDrops) clear["listBossBonusDto"].Value<JArray>().Add(Reward(d));
			bool first = !user.clearStages.ContainsKey(stageId);
			string bonus = (string)stage[first ? "firstBonusInfo" : "clearBonusInfo"];
			foreach (JObject b in string.IsNullOrEmpty(bonus) ? new JArray() : JArray.Parse(bonus)) clear["listStageClearBonusDto"].Value<JArray>().Add(Reward(b));

			long ms = ClearMs();
			long best;
			bool better = !user.clearStages.TryGetValue(stageId, out best) || (ms > 0 && ms < best);
			if (better) user.clearStages[stageId] = best = ms;
			clear["clearMsTime"] = ms;
			clear["bestClearMsTime"] = best;
			clear["isUpdateClearTime"] = better;
			user.AddCount(UserStore.CounterClear, 1);

			int exp = (int)stage["exp"];
			user.exp += exp;
			int level = 1 + user.exp / 100;
			if (level > user.header.level)
			{
				user.header.level = level;
				user.header.vEnergyMax = users.VEnergyMax(level);
				user.header.vEnergy = Math.Max(user.header.vEnergy, user.header.vEnergyMax);
			}
			TUserDeck deck = user.decks.First();
			int deckMax = master.Where("MDeckLevelUp", r => (int)r["deckId"] == deck.deckId).Select(r => (int)r["level"]).DefaultIfEmpty(1).Max();
			deck.exp += exp;
			int deckLevel = Math.Min(deckMax, 1 + deck.exp / 100);
			if (deckLevel > deck.level)
			{
				deck.level = deckLevel;
				clear["levelUpUserDeckDto"] = Dto.Deck(user, deck);
			}
			return new JObject { ["battleClearDto"] = clear };
		}

		private JObject Reward(JObject r)
		{
			users.Give(user, (string)r["type"], (long)r["id"], (int)r["quantity"]);
			// a tutorial's legendia is set into the deck of the stage that teaches it
			if (r["deckId"] != null)
			{
				TUserDeck deck = user.Deck((int)r["deckId"]);
				deck.legendiaIds = string.Join(",", Dto.Ids(deck.legendiaIds).Concat(new[] { user.legendias.Last().id }));
			}
			int rarity = (string)r["type"] == "CARD" ? (int?)master.Find("MCard", "cid", (long)r["id"])?["rarity"] ?? 0 : 0;
			return Dto.Bonus((string)r["type"], (long)r["id"], (int)r["quantity"], rarity);
		}

		// the battle record's CLEAR_TIME, in seconds
		private long ClearMs()
		{
			try
			{
				JObject record = JObject.Parse(Str("battleRecord") ?? "{}");
				return record["CLEAR_TIME"] != null ? (long)((double)record["CLEAR_TIME"] * 1000) : 0;
			}
			catch (Newtonsoft.Json.JsonException)
			{
				return 0;
			}
		}

		#endregion
	}
}
