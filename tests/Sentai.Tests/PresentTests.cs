/*
 * Checks the present box and mission rewards end to end, on screen and in the server's user state.
 * Presents are added on the server after Home is up, then the present scene is opened and its list
 * polled. ListedPresents and Listed give the screen's count of waiting presents, Waiting the
 * server's, so each test compares the two before and after a receive. Missions are reached from
 * Home, and their receive buttons add a reward present rather than paying out directly. Error
 * cases (expired, already received, tapped twice) are checked by the error dialog's text and by
 * the server state staying unpaid.
 */
using System.Collections.Generic;
using System.Linq;
using Sentai.Host;
using Sentai.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sentai.Tests
{
	public class PresentTests
	{
		/// <summary>
		/// Only active rows count, so hidden rows are left out; the null check drops destroyed
		/// components.
		/// </summary>
		static PresentData[] ListedPresents()
		{
			return GameObject.Find("PresentArea").GetComponentsInChildren<PresentData>().Where(p => p != null && p.gameObject.activeSelf).ToArray();
		}

		/// <summary>
		/// Polls without throwing: false until PresentManager exists and PresentArea is found, then
		/// true only at exactly count rows.
		/// </summary>
		static bool Listed(int count)
		{
			return PresentManager.DoesInstanceExist() && GameObject.Find("PresentArea") != null && ListedPresents().Length == count;
		}

		/// <summary>
		/// The true argument includes texts of inactive children, so a row's hidden texts match
		/// too.
		/// </summary>
		static IEnumerable<string> Texts(Component c)
		{
			return c.GetComponentsInChildren<Text>(true).Select(t => t.text);
		}

		static void OpenPresentBox(GameHarness game)
		{
			Assert.True(game.Tap("HomeUi.OnClickBox"));
			game.WaitForScene(SceneID.Present);
		}

		/// <summary>
		/// Counts on the server the presents not yet received (receivedMsTime 0) whose limit lies
		/// after now; e.g. two fresh presents and one with limit NowMs − 1 count 2.
		/// </summary>
		static int Waiting(ServerUser user)
		{
			return user.presents.Count(p => p.receivedMsTime == 0 && p.limitMsTime > Clock.NowMs);
		}

		static void Receive(PresentData present)
		{
			// Presses the row's ReceiveButton object; the Assert needs Press to answer null.
			Assert.Null(Controls.Press(present.transform.Find("ReceiveButton").gameObject));
		}

		static void OpenAchievements(GameHarness game)
		{
			// The achievements tab is found by its object name アチーブメント; the wait ends once at
			// least one mission node is built.
			Assert.True(game.RunUntil(() => GameObject.Find("アチーブメント") != null));
			GameObject.Find("アチーブメント").GetComponent<Button>().onClick.Invoke();
			Assert.True(game.RunUntil(() => GameObject.Find("MissionArea").GetComponentsInChildren<MissionNodeData>().Length > 0));
		}

		static MissionNodeData Node(string title)
		{
			// StartsWith lets a title with trailing text match, e.g. ステージを5回クリア with its (0/5)
			// progress; null when no node matches.
			return GameObject.Find("MissionArea").GetComponentsInChildren<MissionNodeData>().FirstOrDefault(n => n.transform.Find("Title").GetComponent<Text>().text.StartsWith(title));
		}

		static Button ReceiveButton(MissionNodeData node)
		{
			return node.transform.Find("ReceiveButton").GetComponent<Button>();
		}

		static Text ReceiveDialogMessage()
		{
			// The receive dialog must exist, or this throws.
			return Object.FindObjectOfType<PresentReceiveDialog>().transform.Find("Message").GetComponent<Text>();
		}

		[Fact]
		public void ReceivingOnePresentMovesItIntoThePlayersState()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Akane");
				// The reason shows in the row as its text plus 報酬です。, e.g. イベント gives イベント報酬です。,
				// which is how rows are found below.
				game.Server.Users.AddPresent(user, "GEM", 0, 50, "イベント");
				game.Server.Users.AddPresent(user, "ITEM", 2, 3, "ミッション");
				// Counts taken before the receive; waiting includes any presents the user already
				// held.
				int gems = user.header.gemQuantity, items = user.Item(2), waiting = Waiting(user);

				OpenPresentBox(game);
				Assert.True(game.RunUntil(() => Listed(waiting)));
				PresentData gem = ListedPresents().First(p => Texts(p).Contains("イベント報酬です。"));
				Assert.Contains("50", Texts(gem));

				Receive(gem);
				// The row leaving the list and the dialog showing are checked in the same poll.
				Assert.True(game.RunUntil(() => Listed(waiting - 1) && ReceiveDialogMessage().gameObject.activeInHierarchy));
				Assert.Equal("1件のプレゼントを受け取りました。", ReceiveDialogMessage().text);
				Assert.DoesNotContain(ListedPresents(), p => Texts(p).Contains("イベント報酬です。"));
				// The gem present pays 50 into both the server's header and the client's UserInfo;
				// the item present is untouched.
				Assert.Equal(gems + 50, user.header.gemQuantity);
				Assert.Equal(gems + 50, PlayerManager.UserInfo.gemQuantity);
				Assert.Equal(items, user.Item(2));
				Assert.Equal(waiting - 1, Waiting(user));
			}
		}

		[Fact]
		public void ReceiveAllButCardsThenAllEmptiesTheBox()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Akane");
				game.Server.Users.AddPresent(user, "ITEM", 2, 3, "ミッション");
				game.Server.Users.AddPresent(user, "CARD", 1011, 1, "イベント");
				int items = user.Item(2), waiting = Waiting(user);
				Assert.DoesNotContain(user.cards, c => c.cid == 1011);

				OpenPresentBox(game);
				Assert.True(game.RunUntil(() => Listed(waiting)));
				// All but the CARD present is received: waiting − 1 presents, e.g. 2 − 1 = 1 in
				// the message, and the card's row is the one left.
				Assert.True(game.Tap("PresentUi.OnClickReceiveNotCard"));
				Assert.True(game.RunUntil(() => Listed(1) && ReceiveDialogMessage().gameObject.activeInHierarchy));
				Text message = ReceiveDialogMessage();
				Assert.Equal((waiting - 1) + "件のプレゼントを受け取りました。", message.text);
				Assert.Contains("イベント報酬です。", Texts(ListedPresents()[0]));
				Assert.Equal(items + 3, user.Item(2));
				Assert.DoesNotContain(user.cards, c => c.cid == 1011);

				// The receive dialog must be closed before the next receive.
				Assert.True(game.Tap("PresentReceiveDialog.OnClickClose"));
				Assert.True(game.RunUntil(() => !message.gameObject.activeInHierarchy));
				Assert.True(game.Tap("PresentUi.OnClickAllReceive"));
				Assert.True(game.RunUntil(() => Listed(0) && GameObject.Find("PresentNodata") != null));
				Assert.Equal("受け取り可能なプレゼントがありません", GameObject.Find("PresentNodata").GetComponent<Text>().text);
				Assert.Contains(user.cards, c => c.cid == 1011);
				// the new card is shown, tapped through, then the dialog
				for (int i = 0; i < 20 && !message.gameObject.activeInHierarchy; i++)
				{
					game.RunFor(1);
					// Tap's result is not asserted, as the new-card screen may already be gone; at
					// most 20 rounds of one second.
					game.Tap("GetNewCardLoopUi.OnClickScreen");
				}
				Assert.True(message.gameObject.activeInHierarchy);
				Assert.Equal("1件のプレゼントを受け取りました。", message.text);
				Assert.Equal(0, Waiting(user));
			}
		}

		[Fact]
		public void ReceivedHistoryListsWhatWasReceived()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Akane");
				// Both presents are marked received on the server, a second apart, the item the
				// later one.
				game.Server.Users.AddPresent(user, "GEM", 0, 50, "イベント").receivedMsTime = Clock.NowMs - 1000;
				game.Server.Users.AddPresent(user, "ITEM", 2, 3, "ミッション").receivedMsTime = Clock.NowMs;

				OpenPresentBox(game);
				Assert.True(game.Tap("PresentUi.OnClickReceiveHistory"));
				game.WaitForScene(SceneID.ReceiveHistory);
				Assert.True(game.RunUntil(() => GameObject.Find("HistoryArea") != null && GameObject.Find("HistoryArea").GetComponentsInChildren<HistoryData>().Length == 2));
				HistoryData[] listed = GameObject.Find("HistoryArea").GetComponentsInChildren<HistoryData>();
				// The later receipt is listed first, so the history runs newest first.
				Assert.Contains("ミッション報酬です。", Texts(listed[0]));
				Assert.Contains("3", Texts(listed[0]));
				Assert.Contains("イベント報酬です。", Texts(listed[1]));
				// HistoryNodata must be absent while the history has rows.
				Assert.False(GameObject.Find("HistoryNodata") != null);

				Assert.True(game.Tap("ReceiveHistoryUi.OnClickClose"));
				game.WaitForScene(SceneID.Present);
			}
		}

		[Fact]
		public void PresentAlreadyReceivedOrExpiredIsRefused()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Akane");
				UserPresent gem = game.Server.Users.AddPresent(user, "GEM", 0, 50, "イベント");
				UserPresent item = game.Server.Users.AddPresent(user, "ITEM", 2, 3, "ミッション");
				// A limit 1 ms in the past expires this present: Waiting leaves it out and the box
				// does not list it.
				game.Server.Users.AddPresent(user, "ITEM", 5, 1, "期限切れ").limitMsTime = Clock.NowMs - 1;
				int gems = user.header.gemQuantity, items = user.Item(2), waiting = Waiting(user);

				OpenPresentBox(game);
				Assert.True(game.RunUntil(() => Listed(waiting)));
				Assert.DoesNotContain(ListedPresents(), p => Texts(p).Contains("期限切れ報酬です。"));

				// expires while listed
				item.limitMsTime = Clock.NowMs - 1;
				// The row is still on screen but its server limit has passed, so the server
				// refuses: no items paid and receivedMsTime stays 0.
				Receive(ListedPresents().First(p => Texts(p).Contains("ミッション報酬です。")));
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen));
				Assert.Contains("そのプレゼントは受け取れません。", Texts(Object.FindObjectOfType<SystemDialog>()));
				Assert.Equal(items, user.Item(2));
				Assert.Equal(0, item.receivedMsTime);
				// The error dialog must carry exactly one button, or Single throws.
				Object.FindObjectOfType<SystemDialog>().GetComponentsInChildren<Button>().Single().onClick.Invoke();
				Assert.True(game.RunUntil(() => !SystemDialog.IsOpen));

				// tapped twice before the answer
				PresentData listed = ListedPresents().First(p => Texts(p).Contains("イベント報酬です。"));
				// Two presses before the answer: gems rise by 50 once and the second press gets
				// the refusal dialog.
				Receive(listed);
				Receive(listed);
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen));
				Assert.Contains("そのプレゼントは受け取れません。", Texts(Object.FindObjectOfType<SystemDialog>()));
				Assert.Equal(gems + 50, user.header.gemQuantity);
				Assert.NotEqual(0, gem.receivedMsTime);
			}
		}

		[Fact]
		public void AchievedMissionIsReceivedIntoThePresentBox()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Akane");
				// This clear record on the server lets the 第1章その1をクリア node offer its receive
				// button.
				user.clearStages[2021001] = 60000;
				int gems = user.header.gemQuantity, presents = user.presents.Count;

				Assert.True(game.Tap("HomeUi.OnClickMission"));
				game.WaitForScene(SceneID.Mission);
				// The daily tab has none and says so; the achievements' list hides that notice.
				Assert.True(game.RunUntil(() => GameObject.Find("NoMission") != null));
				OpenAchievements(game);
				Assert.Null(GameObject.Find("NoMission"));
				MissionNodeData cleared = Node("第1章その1をクリア");
				Assert.True(ReceiveButton(cleared).gameObject.activeInHierarchy);

				Assert.Null(Controls.Press(ReceiveButton(cleared).gameObject));
				// The list is rebuilt after the receive, so the wait looks for a node with that
				// title that is a different object from the one pressed, and for missionFlags key
				// 1 on the server.
				Assert.True(game.RunUntil(() => user.missionFlags.ContainsKey(1) && Node("第1章その1をクリア") != null && Node("第1章その1をクリア") != cleared));
				Assert.True(game.RunUntil(() => GameObject.Find("MissionRewardDialog") != null));
				Assert.Equal("Vジェム × 20", GameObject.Find("MissionRewardDialog").transform.Find("RewardText").GetComponent<Text>().text);
				Assert.Contains("完了", Texts(Node("第1章その1をクリア")));
				Assert.False(ReceiveButton(Node("第1章その1をクリア")).gameObject.activeInHierarchy);

				// The reward is appended as the last present with the mission's title as reason;
				// gems are unchanged until it is received from the box.
				UserPresent reward = user.presents.Last();
				Assert.Equal(presents + 1, user.presents.Count);
				Assert.Equal("GEM", reward.presentType);
				Assert.Equal(20, reward.presentQuantity);
				Assert.Equal("第1章その1をクリア", reward.reason);
				Assert.Equal(gems, user.header.gemQuantity);
			}
		}

		[Fact]
		public void MissionIsNotReceivedTwiceNorBeforeItIsAchieved()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Akane");
				user.clearStages[2021001] = 60000;
				int presents = user.presents.Count;

				Assert.True(game.Tap("HomeUi.OnClickMission"));
				game.WaitForScene(SceneID.Mission);
				OpenAchievements(game);
				// A mission not achieved has no active receive button, and a counted one shows its
				// progress, here (0/5).
				Assert.False(ReceiveButton(Node("ガシャを1回引く")).gameObject.activeInHierarchy);
				Assert.Contains("ステージを5回クリア(0/5)", Texts(Node("ステージを5回クリア")));

				Button receive = ReceiveButton(Node("第1章その1をクリア"));
				// Two invokes on the same button before the answer: one reward present only, the
				// second refused with an already-received message.
				receive.onClick.Invoke();
				receive.onClick.Invoke();
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen));
				Assert.Contains("この報酬は受け取り済みです。", Texts(Object.FindObjectOfType<SystemDialog>()));
				Assert.Equal(presents + 1, user.presents.Count);
				Assert.Equal(2, user.missionFlags[1]);
			}
		}
	}
}
