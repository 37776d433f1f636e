using System.Linq;
using Newtonsoft.Json.Linq;
using Sentai.Host;
using Sentai.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sentai.Tests
{
	// The quiz, the legendia list and my collection, from Home.
	public class QuizTests
	{
		/// <summary>
		/// Item ids of the beginner's and normal tickets. No test here gives the normal ticket, so
		/// the normal difficulty always lacks one.
		/// </summary>
		const int BeginnerTicket = 243, NormalTicket = 244;

		// Presses a button of the scene by its name, as the player's finger would.
		static void Press(GameHarness game, string buttonName)
		{
			// GameObject.Find sees only active objects. Waiting until the button is shown keeps
			// the lookup below from returning null while the scene is still building.
			Assert.True(game.RunUntil(() => Shown(buttonName)), buttonName + " not shown");
			GameObject.Find(buttonName).GetComponent<Button>().onClick.Invoke();
		}

		static bool Shown(string name)
		{
			GameObject go = GameObject.Find(name);
			return go != null && go.activeInHierarchy;
		}

		// A text of the screen (under the object of type T) by its object name, shown or not.
		static string TextOf<T>(string name) where T : Component
		{
			// Includes inactive children, so a text can be read before its panel appears. First
			// throws when no child has the name.
			return Object.FindObjectOfType<T>().GetComponentsInChildren<Text>(true).First(t => t.name == name).text;
		}

		/// <summary>
		/// Tickets are set before setUp runs, so a setUp that touches the same item overrides them.
		/// </summary>
		static ServerUser ToQuiz(GameHarness game, int tickets, System.Action<ServerUser> setUp = null)
		{
			ServerUser user = game.BootToHome("Quiz", u =>
			{
				u.items[BeginnerTicket] = tickets;
				if (setUp != null) setUp(u);
			});
			Assert.True(game.Tap("HomeUi.OnClickQuiz"));
			game.WaitForScene(SceneID.Quiz);
			return user;
		}

		// A beginner's quiz (the genre chance offers three: the first is taken); its master row on the server.
		static JObject ShowQuestion(GameHarness game)
		{
			Press(game, "DifficultyButton0");
			// The genre chance may or may not come up, so either screen ends the wait.
			Assert.True(game.RunUntil(() => Shown("GenreButton0") || Shown("QuestionText")));
			if (Shown("GenreButton0")) Press(game, "GenreButton0");
			Assert.True(game.RunUntil(() => Shown("QuestionText")));
			string question = TextOf<QuizUi>("QuestionText");
			// The question is matched to its master row by text alone. The first row with that
			// text is taken, and First throws if none has it.
			return game.Server.Game.Objects("quiz").First(q => (string)q["question"] == question);
		}

		// A player holding no ticket buys the beginner's tickets in the shop, then answers a beginner's quiz right.
		[Fact]
		public void TicketBoughtInTheShopPlaysAQuizWhoseRightAnswerGivesLegendPoints()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Quiz");
				Assert.True(game.Tap("HomeUi.OnClickShop"));
				game.WaitForScene(SceneID.Shop);
				ShopItemData product = null;
				// The lambda stores the match as it polls, so product holds the found item once
				// RunUntil succeeds.
				Assert.True(game.RunUntil(() => (product = Object.FindObjectsOfType<ShopItemData>().FirstOrDefault(d => d.gameObject.activeInHierarchy && d.IsGoods() && d.Goods.shopId == 104)) != null), "no quiz ticket in the shop");
				product.PressEvent();
				game.RunFor(0.5f);
				Assert.Contains("【Vジェム】を5個消費", string.Join("|", Object.FindObjectOfType<ProductDialogUi>().GetComponentsInChildren<Text>(true).Select(t => t.text)));
				Assert.True(game.Tap("ProductDialogUi.OnClickPurchase"));
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen, 10f));
				// The purchase gives three tickets to a player who held none, so 0 becomes 3.
				Assert.Equal(3, user.Item(BeginnerTicket));
				// The first active button of the system dialog is its close.
				Object.FindObjectOfType<SystemDialog>().GetComponentsInChildren<Button>().First(b => b.gameObject.activeInHierarchy).onClick.Invoke();
				game.RunFor(1f);
				Assert.True(game.Tap("ShopUi.OnClickClose"));
				game.WaitForScene(SceneID.Home);
				Assert.True(game.Tap("HomeUi.OnClickQuiz"));
				game.WaitForScene(SceneID.Quiz);
				Assert.Equal("3", TextOf<QuizUi>("Number"));
				JObject quiz = ShowQuestion(game);
				// quiz["answer"] is 1-based like the choice fields; the buttons count from 0. An
				// answer of 2 names choice2 and AnswerButton1.
				Assert.Equal((string)quiz["choice" + quiz["answer"]], GameObject.Find("AnswerButton" + ((int)quiz["answer"] - 1)).GetComponentInChildren<Text>().text);

				Press(game, "AnswerButton" + ((int)quiz["answer"] - 1));
				Assert.True(game.RunUntil(() => Shown("Success"), 20f));
				Assert.False(Shown("Failure"));
				int point = (int)quiz["point"];
				Assert.Equal(point, user.legendPoint);
				// "N0" groups thousands under the current culture, so 1500 points show as "1,500".
				Assert.Equal(point.ToString("N0"), TextOf<QuizUi>("LegendPoint"));
				Assert.Equal(2, user.Item(BeginnerTicket));
				// Only a right answer records the quiz as answered; the wrong-answer test expects
				// the list empty.
				Assert.Contains((int)quiz["quizId"], user.answeredQuiz);

				// the result ends by itself and the start screen comes back with the ticket spent
				Assert.True(game.RunUntil(() => Shown("DifficultyButton0"), 20f));
				// 3 bought, 1 spent: the counter reads 2.
				Assert.Equal("2", TextOf<QuizUi>("Number"));
			}
		}

		[Fact]
		public void WrongAnswerGivesNothingButSpendsTheTicket()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = ToQuiz(game, 1);
				JObject quiz = ShowQuestion(game);

				// With buttons 0 to 3, answer % 4 never equals answer - 1. An answer of 4 presses
				// button 0, and 2 presses button 2 where the right one is 1.
				Press(game, "AnswerButton" + ((int)quiz["answer"] % 4));
				Assert.True(game.RunUntil(() => Shown("Failure"), 20f));
				Assert.False(Shown("Success"));
				Assert.Equal(0, user.legendPoint);
				Assert.Equal("0", TextOf<QuizUi>("LegendPoint"));
				Assert.Equal(0, user.Item(BeginnerTicket));
				Assert.Empty(user.answeredQuiz);
			}
		}

		// No open quiz of a class: the screen says so. No ticket of a class: the server refuses, the error dialog shows.
		// No quiz was shown, so the screen's close asks for no give-up and leads Home.
		[Fact]
		public void ChallengeNeedsAnOpenQuizAndATicket()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = ToQuiz(game, 1, u =>
				{
					// Every class-1 quiz is marked answered, so the beginner's difficulty finds
					// none open.
					foreach (JObject q in game.Server.Game.Objects("quiz").Where(q => (int)q["quizClass"] == 1)) u.answeredQuiz.Add((int)q["quizId"]);
				});
				Press(game, "DifficultyButton0");
				Assert.True(game.RunUntil(() => TextOf<QuizUi>("DescriptionText") == "クイズが存在しません。", 10f));
				Assert.False(Shown("QuestionText"));

				Press(game, "DifficultyButton1");
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen, 10f), "no error dialog");
				Assert.Equal("挑戦できる回数がありません。", SingletonMonoBehaviour<SystemDialog>.Instance.transform.Find("message").GetComponent<Text>().text);
				// The extra time shows that no question turns up late after the refusal.
				game.RunFor(2f);
				Assert.False(Shown("QuestionText"));
				Assert.Equal(1, user.Item(BeginnerTicket));
				Assert.Equal(0, user.Item(NormalTicket));
				Assert.Equal(0, user.legendPoint);

				// The error dialog closed, then the screen's close.
				Object.FindObjectOfType<SystemDialog>().GetComponentsInChildren<Button>().First(b => b.gameObject.activeInHierarchy).onClick.Invoke();
				game.RunFor(1f);
				Press(game, "CloseButton");
				game.RunFor(1f);
				// Any dialog here would be the give-up question, which a screen that showed no
				// quiz must not ask.
				Assert.False(SystemDialog.IsOpen, "a give-up asked");
				game.WaitForScene(SceneID.Home);
			}
		}

		// A difficulty's explanation button opens the dialog naming it and the tickets held; its close closes it.
		[Fact]
		public void ExplanationDialogOpensAndCloses()
		{
			using (var game = new GameHarness())
			{
				ToQuiz(game, 2);
				Assert.True(game.RunUntil(() => Shown("ExplanationButton0")));
				// Controls.Press returns null when the press went through and otherwise the reason
				// it could not.
				Assert.Null(Controls.Press(GameObject.Find("ExplanationButton0")));
				Assert.True(game.RunUntil(() => Shown("ExplanationCloseButton"), 10f));
				Assert.Equal("初級：", TextOf<HowToItemConfirmDialog>("Level"));
				Assert.Equal("2回", TextOf<HowToItemConfirmDialog>("Quantity"));

				game.RunFor(1f);
				Assert.Null(Controls.Press(GameObject.Find("ExplanationCloseButton")));
				Assert.True(game.RunUntil(() => !Shown("HowToItemConfirmDialog"), 10f));
			}
		}

		static LegendiaIcon Icon(int lgdId)
		{
			return Object.FindObjectsOfType<LegendiaIcon>().FirstOrDefault(i => i.Legendia != null && i.Legendia.tUserLegendia.lgdId == lgdId);
		}

		// From the quiz, the legendia list: an icon per held legendia of the tab's type, the status of one with its release condition
		// (two Jakq cards in the deck), no deck button on this path; back leads to the quiz.
		[Fact]
		public void LegendiaListShowsHeldLegendiaAndTheirConditions()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = ToQuiz(game, 0, u => game.Server.Users.AddLegendia(u, 2));
				Press(game, "DiaViewButton");
				game.WaitForScene(SceneID.LegendiaCheck);

				// the normal tab: the held legendia of its type (the deck's legendia 1 is on the battle tab)
				Assert.Equal(new[] { 2 }, Object.FindObjectsOfType<LegendiaIcon>().Where(i => i.Legendia != null).Select(i => i.Legendia.tUserLegendia.lgdId));
				Assert.Equal("レジェンディア2", Icon(2).GetComponentsInChildren<Text>(true).First(t => t.name == "Name").text);
				var dialog = Object.FindObjectOfType<LegendiaStatusDialog>();
				// A status dialog may already be open on arrival. It is closed first so the dialog
				// checked below is the one the icon's click opens.
				if (dialog != null && dialog.IsOpen)
				{
					Press(game, "StatusCloseButton");
					Assert.True(game.RunUntil(() => !dialog.IsOpen, 5f));
				}

				// OnClick is called directly rather than through a button.
				Icon(2).OnClick();
				dialog = Object.FindObjectOfType<LegendiaStatusDialog>();
				Assert.True(game.RunUntil(() => dialog != null && dialog.IsOpen, 5f));
				Assert.Equal("レジェンディア2", TextOf<LegendiaStatusDialog>("NameText"));
				Assert.Equal("ジャッカーのカードを2枚編成", TextOf<LegendiaStatusDialog>("RDescription"));
				Assert.True(Shown("ConditionEmblem0"));
				Assert.Equal("2", TextOf<LegendiaStatusDialog>("ConditionCount0"));
				// Only one release condition: a second emblem would mean a second condition.
				Assert.False(Shown("ConditionEmblem1"));
				Assert.False(Shown("EquipButton"));

				Press(game, "StatusCloseButton");
				Assert.True(game.RunUntil(() => !dialog.IsOpen, 5f));
				Press(game, "BackButton");
				game.WaitForScene(SceneID.Quiz);
			}
		}

		// My collection counts the kinds of cards and legendia held against all there are.
		[Fact]
		public void MyCollectionShowsTheHeldCards()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Collector", u => game.Server.Users.AddCard(u, 1007));
				Assert.True(game.Tap("HomeUi.OnMyCollection"));
				game.WaitForScene(SceneID.MyCollection);

				// Kinds, not copies: two cards with the same cid count once.
				int kinds = user.cards.Select(c => c.cid).Distinct().Count();
				int all = game.Server.Master.Table("MCard").Count();
				Assert.Equal(kinds.ToString(), TextOf<MyCollectionUi>("CardCount"));
				Assert.Equal("/" + all, TextOf<MyCollectionUi>("CardCountMax"));
				// Kinds over all, to two places: 3 of 200 shows "1.50%".
				Assert.Equal((kinds * 100f / all).ToString("f2") + "%", TextOf<MyCollectionUi>("CardParsent"));
				Assert.Equal(user.legendias.Select(l => l.lgdId).Distinct().Count().ToString(), TextOf<MyCollectionUi>("LegendiaCount"));

				Press(game, "CloseButton");
				game.WaitForScene(SceneID.Home);
			}
		}
	}
}
