using System.Collections.Generic;
using System.Linq;
using Sentai.Host;
using Sentai.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sentai.Tests
{
	public class GashaTests
	{
		/// <summary>
		/// This name is both the shown gasha's name and the name of its button object.
		/// </summary>
		const string Legend = "レジェンドガシャ";

		static GashaUi OpenGasha(GameHarness game)
		{
			Assert.True(game.Tap("HomeUi.OnClickGasha"));
			game.WaitForScene(SceneID.Gasha);
			GashaUi ui = Object.FindObjectOfType<GashaUi>();
			// The previewed gasha info is set some frames after the scene is up.
			Assert.True(game.RunUntil(() => ui.showPreviewGashaInfo != null));
			return ui;
		}

		static string TextOf(Component owner, string name)
		{
			return owner.transform.Find(name).GetComponent<Text>().text;
		}

		// Taps the draw button and the confirm dialog's start; answers what the dialog showed as held.
		static string Draw(GameHarness game, string drawTap)
		{
			Assert.True(game.Tap(drawTap));
			// RunGashaButton appearing marks the confirm dialog as open, and the held count is
			// read before the start is tapped.
			Assert.True(game.RunUntil(() => GameObject.Find("RunGashaButton") != null));
			string held = TextOf(Object.FindObjectOfType<GashaConfirmDialogUi>(), "quantityText");
			Assert.True(game.Tap("GashaConfirmDialogUi.OnClickGashaStart"));
			return held;
		}

		// Taps the screen through each drawn card's show until the gasha screen is back; answers each result's card name.
		static List<string> TapThroughShow(GameHarness game, GashaUi ui)
		{
			var shown = new List<string>();
			Component last = null;
			Assert.True(game.RunUntil(() => ui.IsGashaProduction));
			// The screen is tapped every frame. A result counts only when it is a different object
			// from the one seen on the frame before, so a result shown for many frames counts
			// once.
			Assert.True(game.RunUntil(() =>
			{
				Component result = (Component)Object.FindObjectOfType<GetCardNormalResultUi>() ?? Object.FindObjectOfType<GetCardFusionResultUi>();
				if (result != null && result != last) shown.Add(TextOf(result, "nameText"));
				last = result;
				game.Tap("GashaUi.OnClickScreen");
				return !ui.IsGashaProduction;
			}));
			return shown;
		}

		static Dictionary<long, int> Held(ServerUser user)
		{
			// registQuantity is summed per cid, so stacked copies and separate entries both count.
			return user.cards.GroupBy(c => c.cid).ToDictionary(g => g.Key, g => g.Sum(c => c.registQuantity));
		}

		// The cards the server gave since `before`: each cid once per copy.
		static List<long> Gained(ServerUser user, Dictionary<long, int> before)
		{
			var gained = new List<long>();
			foreach (var held in Held(user))
			{
				int had;
				before.TryGetValue(held.Key, out had);
				// The count is now minus before. For example, 1 held before and 3 now adds the cid
				// twice.
				gained.AddRange(Enumerable.Repeat(held.Key, held.Value - had));
			}
			return gained;
		}

		[Fact]
		public void SingleDrawTakesGemsAndShowsTheDrawnCard()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Kiro");
				var before = Held(user);
				// the present box first: it leaves none of its objects over Home nor in the gasha's way
				Assert.Null(Controls.Press(GameObject.Find("BoxButton")));
				game.WaitForScene(SceneID.Present);
				Assert.Null(Controls.Press(GameObject.Find("CloseButton")));
				game.WaitForScene(SceneID.Home);
				// After the present box closes, the gasha's run button must not be left among the
				// controls.
				Assert.DoesNotContain("runGashaButton", Controls.Describe());
				GashaUi ui = OpenGasha(game);
				Assert.Equal(Legend, ui.showPreviewGashaInfo.name);

				// The player starts with 300 gems. One draw costs 30, which leaves 270.
				Assert.Equal("所持数：300", Draw(game, "GashaUi.OnClickSingleGasha"));
				List<string> shown = TapThroughShow(game, ui);

				Assert.Equal(270, user.Gems);
				long cid = Assert.Single(Gained(user, before));
				Assert.Single(shown);
				Assert.Contains(MasterDataCard.GetCardData(cid).name, shown[0]);
				Assert.NotNull(DeckManager.GetUserCardDataFromId(cid));
				Assert.Equal(270, PlayerManager.UserInfo.gemQuantity);
				// back on the gasha screen (the buttons before the draw gone at the frame's end), its series button counts the draws the gems still buy
				Assert.True(game.RunUntil(() => Object.FindObjectsOfType<GashaButtonData>().Count(b => b.name == Legend) == 1));
				// 270 gems at 30 per draw buy 9 more draws.
				Assert.Equal("9", TextOf(GameObject.Find(Legend).GetComponent<GashaButtonData>(), "Num"));
				// the same gasha stays shown, and its single draw again takes gems, not a ticket
				Assert.Equal(Legend, ui.showPreviewGashaInfo.name);
				Assert.Equal("所持数：270", Draw(game, "GashaUi.OnClickSingleGasha"));
				TapThroughShow(game, ui);
				Assert.Equal(240, user.Gems);
				Assert.Equal(1, user.Item(5));
			}
		}

		[Fact]
		public void MultipleDrawShowsEachOfTenCards()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Kiro");
				var before = Held(user);
				GashaUi ui = OpenGasha(game);

				Draw(game, "GashaUi.OnClickMultipleGasha");
				List<string> shown = TapThroughShow(game, ui);

				// Ten draws at 30 gems each use all 300.
				Assert.Equal(0, user.Gems);
				List<long> gained = Gained(user, before);
				Assert.Equal(10, gained.Count);
				Assert.Equal(10, shown.Count);
				// A shown text may hold more than the card name. Each text is therefore mapped to
				// the first gained card name it contains, and both sides are sorted.
				Assert.Equal(gained.Select(c => MasterDataCard.GetCardData(c).name).OrderBy(n => n),
					shown.Select(s => gained.Select(c => MasterDataCard.GetCardData(c).name).First(n => s.Contains(n))).OrderBy(n => n));
				Assert.True(game.SceneIsUp(SceneID.Gasha));
			}
		}

		[Fact]
		public void NotEnoughGemsOpensTheShopIntroductionAndChangesNothing()
		{
			using (var game = new GameHarness())
			{
				// 10 gems is less than the 30 a single draw costs.
				ServerUser user = game.BootToHome("Kiro", u => u.header.gemQuantity = 10);
				var before = Held(user);
				GashaUi ui = OpenGasha(game);

				Assert.Equal("所持数：10", Draw(game, "GashaUi.OnClickSingleGasha"));
				Assert.True(game.RunUntil(() => ShopIntroductionDialog.IsOpen));

				Assert.Equal("10個", TextOf(Object.FindObjectOfType<ShopIntroductionDialog>(), "vGemText"));
				Assert.Equal(10, user.Gems);
				Assert.Empty(Gained(user, before));
				Assert.False(ui.IsGashaProduction);

				Assert.True(game.Tap("ShopIntroductionDialog.OnClickCancel"));
				Assert.True(game.RunUntil(() => Object.FindObjectOfType<ShopIntroductionDialog>() == null));
				Assert.True(game.SceneIsUp(SceneID.Gasha));
			}
		}

		[Fact]
		public void FullCardBoxRefusesTheDrawWithTheServersMessage()
		{
			using (var game = new GameHarness())
			{
				// A box limit equal to the cards already held fills the box before the draw.
				ServerUser user = game.BootToHome("Kiro", u => u.header.cardQuantityMax = u.cards.Count);
				var before = Held(user);
				GashaUi ui = OpenGasha(game);

				Draw(game, "GashaUi.OnClickSingleGasha");
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen));

				Assert.Contains(Object.FindObjectOfType<SystemDialog>().GetComponentsInChildren<Text>(true), t => t.text == "カードの所持数が上限です。");
				Assert.False(ShopIntroductionDialog.IsOpen);
				// A refused draw leaves the gems at their starting 300.
				Assert.Equal(300, user.Gems);
				Assert.Empty(Gained(user, before));
				Assert.False(ui.IsGashaProduction);
			}
		}

		// A ticket draw with no ticket: the server refuses with the game's own message, and no gem shop is offered.
		[Fact]
		public void TicketDrawWithNoTicketSaysSo()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Kiro", u => u.items[5] = 0);
				var before = Held(user);
				GashaUi ui = OpenGasha(game);
				Assert.Null(Controls.Press(GameObject.Find("チケットガシャ")));
				Assert.True(game.RunUntil(() => ui.showPreviewGashaInfo.name == "チケットガシャ"));

				Draw(game, "GashaUi.OnClickSingleGasha");
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen));

				Assert.Contains(Object.FindObjectOfType<SystemDialog>().GetComponentsInChildren<Text>(true), t => t.text == "チケットが足りません。");
				Assert.False(ShopIntroductionDialog.IsOpen);
				Assert.Empty(Gained(user, before));
			}
		}

		// A player whose tutorial gasha is still to draw (the game leads there from Opening; here from Home, with the
		// limit-break guide already seen so it does not take the tutorial's place): only the free tutorial gasha is
		// open, the tutorial's messages lead through the draw and the present card (held too), then on to the deck for stage 3.
		[Fact]
		public void TutorialGashaIsFreeAndLeadsOnToTheDeck()
		{
			using (var game = new GameHarness())
			{
				// Removing the TutorialGasha record leaves the tutorial draw pending. The
				// limit-break record keeps that guide from taking the tutorial's place.
				ServerUser user = game.BootToHome("Kiro", u => { u.records.Remove("TutorialGasha"); u.records["Tutorial_Limitbreak"] = "true"; });
				var before = Held(user);
				GashaUi ui = OpenGasha(game);
				Assert.Equal(TutorialManager.TutorialGashaId, ui.showPreviewGashaInfo.gsid);
				Assert.Null(GameObject.Find("CloseButton"));
				Assert.Null(GameObject.Find("MultiGashaButton"));

				// The Tap result is ignored because the OK button may not be shown yet on a given
				// frame.
				Assert.True(game.RunUntil(() => { game.Tap("TutorialUi.OnClickOk"); return Object.FindObjectOfType<TutorialUi>() == null; }));
				Draw(game, "GashaUi.OnClickSingleGasha");
				Assert.True(game.RunUntil(() =>
				{
					// A tutorial OK is taken first, and the screen is tapped only on frames with
					// no OK.
					if (!game.Tap("TutorialUi.OnClickOk")) game.Tap("GashaUi.OnClickScreen");
					return SceneManager.CurrentSceneId == SceneID.DeckBrowse;
				}));

				// The tutorial draw is free, so the gems stay at 300.
				Assert.Equal(300, user.Gems);
				// Exactly these two cids are gained, one copy each.
				Assert.Equal(new List<long> { 1004, 2016 }, Gained(user, before));
				Assert.Equal("true", user.records["TutorialGasha"]);
				Assert.Equal(TutorialManager.TutorialStageId_3, SceneChangeManager.CurrentStageIndex);
			}
		}

		// The lineup button opens the shown gasha's lineup page in the web view.
		[Fact]
		public void LineupButtonOpensTheLineupPage()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Kiro");
				OpenGasha(game);

				Assert.Null(Controls.Press(GameObject.Find("LineupButton")));
				Assert.True(game.RunUntil(() => Object.FindObjectOfType<WebViewObject>() != null
					&& Object.FindObjectOfType<WebViewObject>().url.EndsWith("gasha/1001001_rate.html"), 10f));
			}
		}

		// The web view's close button shows only while the lineup page is open, and closes it.
		[Fact]
		public void WebViewCloseButtonClosesTheLineupPage()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Kiro");
				OpenGasha(game);
				Assert.DoesNotContain("webViewCloseButton", Controls.Describe());

				Assert.Null(Controls.Press(GameObject.Find("LineupButton")));
				// Three seconds of game time let the web view open before its close button is
				// looked for.
				game.RunFor(3f);
				Assert.True(WebViewManager.Instance.IsOpen);
				Assert.Null(Controls.Press(GameObject.Find("webViewCloseButton")));
				Assert.True(game.RunUntil(() => !WebViewManager.Instance.IsOpen, 10f));
				Assert.DoesNotContain("webViewCloseButton", Controls.Describe());
			}
		}

		// Each draw rolls the pool's last card, レジェンドガシャ's rarity-5 one.
		class LastCardRoll : System.Random
		{
			/// <summary>
			/// Only Next(int) is overridden, returning the last index. The other overloads keep the
			/// base random behavior.
			/// </summary>
			public override int Next(int maxValue) { return maxValue - 1; }
		}

		// The player's first legend card opens the review dialog after the show; either answer closes it.
		[Theory]
		[InlineData("ConsentButton")]
		[InlineData("RefusalButton")]
		public void FirstLegendCardOpensTheReviewDialogWhichIsAnswered(string answer)
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Kiro");
				// The roller is swapped in after BootToHome, so the player is still created with
				// the seeded random.
				game.Server.Users.Random = new LastCardRoll();
				GashaUi ui = OpenGasha(game);
				Draw(game, "GashaUi.OnClickSingleGasha");
				TapThroughShow(game, ui);
				GashaReviewDialogUi review = Object.FindObjectOfType<GashaReviewDialogUi>();
				Assert.True(game.RunUntil(() => review.gameObject.activeSelf, 10f));

				game.RunFor(1f);
				Assert.Null(Controls.Press(GameObject.Find(answer)));
				Assert.True(game.RunUntil(() => !review.gameObject.activeSelf, 10f));
			}
		}
	}
}
