using System.Collections.Generic;
using System.Linq;
using Sentai.Host;
using Sentai.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sentai.Tests
{
	public class DeckTests
	{
		static List<long> DeckCids(ServerUser user)
		{
			// The deck stores the player's card ids, not cids; each is mapped to its card's cid,
			// in the stored order.
			return user.Deck(1).cardIds.Split(',').Select(id => user.Card(long.Parse(id)).cid).ToList();
		}

		// The player's deck 1 holds exactly these cards (held ones, or new ones given).
		static void SetDeck(GameHarness game, ServerUser user, params long[] cids)
		{
			Sentai.Server.TUserDeck deck = user.Deck(1);
			// Cards not held are added first. The start card is the first cid's card, so at least
			// one cid is needed.
			deck.cardIds = string.Join(",", cids.Select(cid => Held(game, user, cid).id));
			deck.startCardId = Held(game, user, cids[0]).id;
		}

		static Sentai.Server.TUserCard Held(GameHarness game, ServerUser user, long cid)
		{
			// The first held card of that cid; a cid given twice maps to the same held card.
			return user.cards.FirstOrDefault(c => c.cid == cid) ?? game.Server.Users.AddCard(user, cid);
		}

		// The shown icon of a card in the scene's card list.
		internal static CardData Icon(long cid)
		{
			// Icons without a card are skipped. With no match this gives null, and callers taking
			// .gameObject then throw.
			return Object.FindObjectsOfType<CardData>().FirstOrDefault(c => c.uCard != null && c.uCard.tUserCard.cid == cid);
		}

		static long[] ShownCids()
		{
			// Sorted, so the checks ignore the order the screen shows.
			return Object.FindObjectsOfType<CardData>().Where(c => c.uCard != null).Select(c => c.uCard.tUserCard.cid).OrderBy(c => c).ToArray();
		}

		static string[] DialogTexts()
		{
			// Inactive texts are included as well.
			return Object.FindObjectOfType<SystemDialog>().GetComponentsInChildren<Text>(true).Select(t => t.text).ToArray();
		}

		// Home to the deck screen as stage select's deck edit button leads there (current deck, adding allowed).
		static void OpenDeck(GameHarness game)
		{
			SceneChangeManager.CurrentStageIndex = 0;
			SceneChangeManager.AddDeckFlag = true;
			SceneChangeManager.SceneChange(SceneID.Home, SceneID.DeckBrowse);
			game.WaitForScene(SceneID.DeckBrowse);
		}

		// The deck's empty emblem slot → the sentai filter → that sentai's held cards, checked ones going into the deck.
		static void PickFromSentai(GameHarness game, int sentaiId)
		{
			Assert.Null(Controls.Press(GameObject.Find("EmptyEmblemButton")));
			game.WaitForScene(SceneID.MyCardSentaiSelect);
			// First throws if no emblem frame of that sentai is shown.
			SentaiEmblemFrame frame = Object.FindObjectsOfType<SentaiEmblemFrame>().First(f => f.SentaiId == sentaiId);
			Assert.Null(Controls.Press(frame.gameObject));
			game.WaitForScene(SceneID.CardListSelect);
		}

		// Home's strengthening list → the card's status dialog, opened on its info view with a button per badge kind.
		static InfoViewUi OpenCardInfo(GameHarness game, long cid)
		{
			Assert.True(game.Tap("HomeUi.OnClickStrengthening"));
			game.WaitForScene(SceneID.CardListSelect);
			Assert.Null(Controls.Press(Icon(cid).gameObject));
			Assert.True(game.RunUntil(() => StatusOpen() && Object.FindObjectOfType<InfoViewUi>() != null, 10f), "no status dialog");
			return Object.FindObjectOfType<InfoViewUi>();
		}

		// The card's status dialog is shown and open (it is built closed).
		static bool StatusOpen()
		{
			var status = Object.FindObjectOfType<CardStatusDialogUi>();
			return status != null && status.IsOpen;
		}

		static string Shown(Component view, string name)
		{
			return view.transform.Find(name).GetComponent<Text>().text;
		}

		// The shown control of that name pressed (the first if several).
		static void Press(GameHarness game, string name)
		{
			Assert.True(game.RunUntil(() => GameObject.Find(name) != null, 10f), name + " not shown");
			Assert.Null(Controls.Press(GameObject.Find(name)));
		}

		// The card names the list shows, in its order, as `screen` lists them.
		static string[] ListedCards()
		{
			// The text between a line's first '[' and its closing ']': from "CardIcon(Clone) [X]"
			// it takes X.
			return Controls.Describe().Split('\n').Where(l => l.Contains("CardIcon(Clone)")).Select(l => l.Substring(l.IndexOf('[') + 1).TrimEnd().TrimEnd(']')).ToArray();
		}

		// The finger held on a badge button for the given time, then lifted (nothing if the button is not interactable).
		static void HoldBadge(GameHarness game, UpgradeBadgeButton badge, float seconds)
		{
			// Press's result is not asserted, as the button may be disabled.
			Controls.Press(badge.gameObject, seconds);
			// One tenth of a second more, so the hold's end has passed.
			game.RunFor(seconds + 0.1f);
		}

		// A sentai taken out of the deck by its emblem, and put back by the empty slot: its held cards checked in the
		// sentai's list go into the deck; the deck screen shows them.
		[Fact]
		public void HeldCardGoesIntoTheDeck()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Deck", u =>
				{
					SetDeck(game, u, 1001, 1002, 1003, 1005);
					Held(game, u, 1007);
				});
				OpenDeck(game);
				Assert.Equal(new long[] { 1001, 1002, 1003, 1005 }, ShownCids());
				Assert.True(Controls.Line("press SentaiEmblem#2"));
				Assert.Equal(2, Object.FindObjectOfType<SentaiEditDialog>().SentaiId);
				Assert.Null(Controls.Press(GameObject.Find("SentaiRemoveButton")));
				// Removing sentai 2 leaves three cards: 1005 is the only one of the four that
				// goes.
				Assert.True(game.RunUntil(() => DeckCids(user).Count == 3, 10f));
				Assert.Equal(new long[] { 1001, 1002, 1003 }, ShownCids());

				PickFromSentai(game, 2);
				Assert.Equal(user.cards.Where(c => c.cid >= 1005 && c.cid <= 1008).Select(c => c.cid).OrderBy(c => c), ShownCids());
				Assert.Null(Controls.Press(Icon(1005).gameObject));
				Assert.Null(Controls.Press(Icon(1007).gameObject));
				Assert.True(game.Tap("CardListSelectUi.OnClickAddDeck"));
				game.WaitForScene(SceneID.DeckBrowse);

				// Sorted, as the deck's stored order is not under test.
				Assert.Equal(new long[] { 1001, 1002, 1003, 1005, 1007 }, DeckCids(user).OrderBy(c => c));
				Assert.Equal(new long[] { 1001, 1002, 1003, 1005, 1007 }, ShownCids());
			}
		}

		// A 13th card into the full 12-card deck, and the deck's last card taken out: the server refuses, its
		// message shows in the system dialog and the deck stays as it was.
		[Fact]
		public void DeckBeyondItsLimitsIsRefused()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Full", u =>
				{
					// Twelve cards, the deck's limit.
					SetDeck(game, u, 1001, 1002, 1003, 1004, 1009, 1010, 1011, 1012, 2011, 2012, 2013, 2014);
					Held(game, u, 1007);
				});
				List<long> before = DeckCids(user);
				Assert.Equal(12, before.Count);
				OpenDeck(game);
				PickFromSentai(game, 2);
				Assert.Null(Controls.Press(Icon(1007).gameObject));
				Assert.True(game.Tap("CardListSelectUi.OnClickAddDeck"));
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen, 10f), "no error dialog");
				Assert.Contains("デッキに入るカードの上限です。", DialogTexts());
				Assert.Equal(before, DeckCids(user));
			}
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Last", u => SetDeck(game, u, 1001));
				OpenDeck(game);
				Assert.Null(Controls.Press(Icon(1001).gameObject));
				Assert.True(game.RunUntil(StatusOpen, 10f));
				Assert.True(game.Tap("CardStatusDialogUi.OnClickDeckButton"));
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen, 10f), "no error dialog");
				Assert.Contains("デッキのカードを0枚にはできません。", DialogTexts());
				Assert.Equal(new List<long> { 1001 }, DeckCids(user));
				Assert.Equal(new long[] { 1001 }, ShownCids());
			}
			// A second card of one character is not added beside the first: the game asks to switch, and switching
			// puts in the new one instead.
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Twin", u =>
				{
					SetDeck(game, u, 1001, 1003, 1005);
					Held(game, u, 1007);
					Held(game, u, 1008);
				});
				OpenDeck(game);
				PickFromSentai(game, 2);
				Assert.Null(Controls.Press(Icon(1007).gameObject));
				// A second card of the same character, which brings up the switch dialog.
				Assert.Null(Controls.Press(Icon(1008).gameObject));
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen, 10f), "no switch dialog");
				Assert.Contains(DialogTexts(), t => t.StartsWith("既に同一キャラクターが選択されています"));
				// buttonRight switches: 1008 goes in and 1007 leaves the pick.
				Object.FindObjectOfType<SystemDialog>().GetComponentsInChildren<Button>().First(b => b.name == "buttonRight").onClick.Invoke();
				Assert.True(game.RunUntil(() => !SystemDialog.IsOpen, 10f));
				Assert.True(game.Tap("CardListSelectUi.OnClickAddDeck"));
				game.WaitForScene(SceneID.DeckBrowse);
				Assert.Equal(new long[] { 1001, 1003, 1005, 1008 }, DeckCids(user).OrderBy(c => c));
			}
		}
		// Holding the exp badge button strengthens the card: each badge used costs 50 mana on the server, the card's
		// level rises there and the info view shows it.
		[Fact]
		public void BadgesStrengthenACard()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Strong");
				Sentai.Server.TUserCard card = user.cards.First(c => c.cid == 1001);
				InfoViewUi info = OpenCardInfo(game, 1001);
				Assert.Equal("1/15", Shown(info, "lvText"));
				UpgradeBadgeButton badge = info.GetComponentsInChildren<UpgradeBadgeButton>()[0];
				Assert.True(badge.GetComponent<Button>().interactable);

				HoldBadge(game, badge, 1.5f);
				Assert.True(game.RunUntil(() => card.level > 1 && Shown(info, "lvText") == card.level + "/15", 10f), "level not shown");
				// The player starts with 5 badges and 1000 mana. Each badge used costs 50 mana and
				// gives 30 exp: with 3 used, 850 mana and 90 exp.
				int used = 5 - user.Item(2);
				Assert.True(used > 0);
				Assert.Equal(1000 - 50 * used, user.header.manaQuantity);
				Assert.Equal(30 * used, card.exp);
				Assert.Equal(user.Item(2) + "個", Shown(badge, "Count"));
			}
		}

		// Without 50 mana the badge button is disabled and holding it spends nothing; mana spent elsewhere while the
		// dialog is open is refused by the server with its message, and neither badges nor mana are taken.
		[Fact]
		public void NotEnoughManaStrengthensNothing()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Poor", u => u.header.manaQuantity = 40);
				InfoViewUi info = OpenCardInfo(game, 1001);
				UpgradeBadgeButton badge = info.GetComponentsInChildren<UpgradeBadgeButton>()[0];
				// 40 mana is below the 50 one badge needs.
				Assert.False(badge.GetComponent<Button>().interactable);
				HoldBadge(game, badge, 1.5f);
				game.RunFor(1f);
				Assert.Equal(new[] { 1, 5, 40 }, new[] { user.cards.First(c => c.cid == 1001).level, user.Item(2), user.header.manaQuantity });
				Assert.Equal("1/15", Shown(info, "lvText"));
			}
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Spent");
				InfoViewUi info = OpenCardInfo(game, 1001);
				UpgradeBadgeButton badge = info.GetComponentsInChildren<UpgradeBadgeButton>()[0];
				// Lowered on the server after the view is built, so the button is still enabled
				// and only the server refuses.
				user.header.manaQuantity = 40;
				HoldBadge(game, badge, 1.5f);
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen, 10f), "no error dialog");
				Assert.Contains("マナが足りません。", DialogTexts());
				Assert.Equal(new[] { 1, 5, 40 }, new[] { user.cards.First(c => c.cid == 1001).level, user.Item(2), user.header.manaQuantity });
			}
		}

		// The skill tab lists the card's skills; a skill's level-up button opens its dialog, and levelling up spends a V
		// star and 50 mana on the server and the view shows the new level; with no V star left the game refuses.
		[Fact]
		public void SkillLevelsUpWhileVStarsLast()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Skill", u => u.vStar = 1);
				Sentai.Server.TUserCard card = user.cards.First(c => c.cid == 1001);
				OpenCardInfo(game, 1001);
				Press(game, "SkillTabButton");
				// Two rounds: the first levels up, the second is refused for want of V stars. Both
				// see level 2, no V star and 950 mana, the 1000 less one 50.
				for (int i = 0; i < 2; i++)
				{
					SkillViewDataUi skill = Object.FindObjectsOfType<SkillViewDataUi>().First(d => d.SkillIndex == 0);
					Assert.Null(Controls.Press(skill.transform.Find("SkillLevelUpButton").gameObject));
					Press(game, "SkillLevelUpExecButton");
					Assert.True(game.RunUntil(() => SystemDialog.IsOpen, 10f), "no dialog");
					Assert.Contains(i == 0 ? "スキルレベルが上がりました" : "Vスターが足りません", DialogTexts());
					// The same values on both rounds: the refusal takes nothing.
					Assert.Equal(new[] { 2, 0, 950 }, new[] { card.bsLevel1, user.vStar, user.header.manaQuantity });
					Press(game, "buttonCenter");
					game.RunFor(0.5f);
				}
				Assert.Equal("2/5", Object.FindObjectsOfType<SkillViewDataUi>().First(d => d.SkillIndex == 0).transform.Find("LevelText").GetComponent<Text>().text);
			}
		}

		// A super skill at level 2 keeps its charge time (必殺斬り 3) and holds its level 2 buff power-up.
		[Fact]
		public void SkillLevelTwoKeepsItsChargeTime()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("SkillCt", u => u.cards.First(c => c.cid == 1001).ssLevel1 = 2);
				OpenCardInfo(game, 1001);
				Press(game, "SkillTabButton");
				Assert.True(game.RunUntil(() => Object.FindObjectsOfType<SkillViewDataUi>().Any(d => d.SkillIndex == 4), 10f), "no super skill");
				SkillViewDataUi skill = Object.FindObjectsOfType<SkillViewDataUi>().First(d => d.SkillIndex == 4);
				Assert.Equal("3", skill.transform.Find("ChargeTimeText").GetComponent<Text>().text);
				// Single: exactly one buff power-up at level 2.
				Assert.Single(Skill.GetLevelEffect(Skill.LevelEffect.BUFF_UP, skill.SkillData, 2));
			}
		}

		// A card at level 5 is awakened on the awaken tab: the crystal it takes (1 of 1 held) is spent on the server.
		[Fact]
		public void AwakeningSpendsTheCrystal()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Awaken", u => u.cards.First(c => c.cid == 1001).level = 5);
				Sentai.Server.TUserCard card = user.cards.First(c => c.cid == 1001);
				OpenCardInfo(game, 1001);
				Press(game, "AwakenTabButton");
				Assert.True(game.RunUntil(() => GameObject.Find("AwakenButton") != null && GameObject.Find("AwakenButton").GetComponent<Button>().interactable, 10f));
				Assert.Equal("1/1", GameObject.Find("AwakeMaterials").GetComponentInChildren<Text>().text);
				Press(game, "AwakenButton");
				Press(game, "buttonRight");
				Assert.True(game.RunUntil(() => card.awakenFlag == 1, 10f), "not awakened");
				// Of the one crystal held ("1/1"), none is left.
				Assert.Equal(0, user.Item(4));
			}
		}

		// Home's card list and the deck screen sort their cards by the dropdown's order: by cost, and newest first.
		[Fact]
		public void CardListsSortByTheChosenOrder()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Sort");
				Assert.True(game.Tap("HomeUi.OnClickStrengthening"));
				game.WaitForScene(SceneID.CardListSelect);
				Assert.True(Controls.Line("choose SortDropdown 1"));
				game.RunFor(0.5f);
				Assert.Equal(new[] { "戦士1-1(N)", "戦士1-2(N)", "ゴーカイレッド(N)", "ゴーカイブルー(N)", "ゴーカイイエロー(N)", "ジュウオウイーグル(N)",
					"ジュウオウシャーク(N)", "ジュウオウライオン(N)", "ガオレッド(N)", "ガオブルー(N)", "ガオイエロー(N)" }, ListedCards());
				Assert.True(Controls.Line("choose SortDropdown 4"));
				game.RunFor(0.5f);
				Assert.Equal(new[] { "ガオイエロー(N)", "ガオブルー(N)", "ガオレッド(N)", "ゴーカイイエロー(N)", "ゴーカイブルー(N)", "ゴーカイレッド(N)",
					"ジュウオウライオン(N)", "ジュウオウシャーク(N)", "ジュウオウイーグル(N)", "戦士1-2(N)", "戦士1-1(N)" }, ListedCards());
			}
			using (var game = new GameHarness())
			{
				game.BootToHome("DeckSort", u => SetDeck(game, u, 2011, 1001, 2006));
				OpenDeck(game);
				Assert.Equal(new[] { "戦士1-1(N)", "ガオレッド(N)", "ゴーカイレッド(N)" }, ListedCards());
				Assert.True(Controls.Line("choose SortDropdown 1"));
				game.RunFor(0.5f);
				Assert.Equal(new[] { "戦士1-1(N)", "ゴーカイレッド(N)", "ガオレッド(N)" }, ListedCards());
				Assert.True(Controls.Line("choose SortDropdown 4"));
				game.RunFor(0.5f);
				Assert.Equal(new[] { "ガオレッド(N)", "ゴーカイレッド(N)", "戦士1-1(N)" }, ListedCards());
			}
		}

		// The card list's top bar and level-up dialog go with the screen: back on Home, neither is listed.
		[Fact]
		public void CardListLeavesNothingOnHome()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Strays");
				Assert.True(game.Tap("HomeUi.OnClickStrengthening"));
				game.WaitForScene(SceneID.CardListSelect);
				Press(game, "CardListCloseButton");
				game.WaitForScene(SceneID.Home);
				Assert.Null(GameObject.Find("levelUpButton"));
				Assert.Empty(Object.FindObjectsOfType<TopWindowUi>());
			}
		}

		// The card's status dialog, opened from Home's card list, holds the HOME button, which goes back to Home.
		[Fact]
		public void CardStatusHomeButtonGoesHome()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Kiro");
				OpenCardInfo(game, 1001);
				game.RunFor(2f);
				// Contains is case-sensitive: this looks for "homeButton", which the "HomeButton"
				// pressed next does not match.
				Assert.DoesNotContain("homeButton", Controls.Describe());
				Press(game, "HomeButton");
				game.WaitForScene(SceneID.Home);
			}
		}
	}
}
