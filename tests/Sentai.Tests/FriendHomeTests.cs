using System.Linq;
using Sentai.Host;
using Sentai.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sentai.Tests
{
	public class FriendHomeTests
	{
		// Two players (or more) who are friends on the server; the second, name, reaches the Friend scene from Home.
		static ServerUser ToFriends(GameHarness game, ServerUser friend, string name, params ServerUser[] others)
		{
			// setUp runs before the player is saved and booted, so the friendships exist on the
			// server before the game logs in. Each link is added on both sides.
			ServerUser user = game.BootToHome(name, u =>
			{
				foreach (ServerUser f in others.Prepend(friend))
				{
					u.friends.Add(f.Uid);
					f.friends.Add(u.Uid);
				}
			});
			Assert.True(game.Tap("HomeUi.OnClickFriend"));
			game.WaitForScene(SceneID.Friend);
			return user;
		}

		static bool Listed(string name)
		{
			return Object.FindObjectsOfType<FriendData>().Any(d => d.gameObject.activeInHierarchy
				&& d.GetComponentsInChildren<Text>(true).Any(t => t.text == name));
		}

		static GameObject RemoveButton(FriendData node)
		{
			return node.transform.Find("RemoveButton").gameObject;
		}

		// The names of the friend list, top first.
		static string[] Order()
		{
			// Only entries under NormalArea count. Each entry's name is taken as Aoi or Kiro, and
			// First() throws on an entry showing neither name.
			return Object.FindObjectsOfType<FriendData>().Where(d => d.gameObject.activeInHierarchy && d.transform.parent.name == "NormalArea")
				.OrderBy(d => d.transform.GetSiblingIndex())
				.Select(d => d.GetComponentsInChildren<Text>(true).Select(t => t.text).First(t => t == "Aoi" || t == "Kiro")).ToArray();
		}

		// The friend screen shows the player's own friend id, as the server's user header gave it at login.
		[Fact]
		public void FriendScreenShowsTheOwnFriendId()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Shiro");
				Assert.True(game.Tap("HomeUi.OnClickFriend"));
				game.WaitForScene(SceneID.Friend);
				Assert.Equal(user.header.friendId, GameObject.Find("FriendId").GetComponent<Text>().text);
			}
		}

		// The list's SortDropdown orders it by hero power (Aoi's cards are stronger) or by last login (Kiro came later).
		[Fact]
		public void FriendListSortsByHeroPowerOrLastLogin()
		{
			using (var game = new GameHarness())
			{
				ServerUser aoi = game.Server.Users.Create("Aoi", true);
				// Every card at level 20 gives Aoi the higher hero power.
				aoi.cards.ForEach(c => c.level = 20);
				// Aoi's last login is 3,600,000 ms (one hour) before Kiro's.
				aoi.lastLoginMs = Clock.NowMs - 3600000;
				ServerUser kiro = game.Server.Users.Create("Kiro", true);
				kiro.lastLoginMs = Clock.NowMs;
				ToFriends(game, kiro, "Shiro", aoi);
				// The list fills over frames after its fetch, so both entries are waited for.
				Assert.True(game.RunUntil(() => Order().Length == 2, 10f));
				// The default order, option 0, is by hero power, so Aoi comes first.
				Assert.Equal(new[] { "Aoi", "Kiro" }, Order());

				// Option 1 is last login with the most recent first, so Kiro comes first.
				Assert.True(Controls.Line("choose SortDropdown 1"));
				game.RunFor(0.5f);
				Assert.Equal(new[] { "Kiro", "Aoi" }, Order());
				Assert.True(Controls.Line("choose SortDropdown 0"));
				game.RunFor(0.5f);
				Assert.Equal(new[] { "Aoi", "Kiro" }, Order());
			}
		}

		// A friend entry's home button opens FriendHome: five cards of the current deck (FriendHomeUi's provisional cards)
		// and their models; back returns to the list.
		[Fact]
		public void FriendHomeShowsTheDeckAndBackReturnsToTheList()
		{
			using (var game = new GameHarness())
			{
				ServerUser friend = game.Server.Users.Create("Aoi", true);
				ServerUser user = ToFriends(game, friend, "Shiro");
				Assert.True(Listed("Aoi"));

				Assert.Null(Controls.Press(GameObject.Find("HomeButton")));
				game.WaitForScene(SceneID.FriendHome);
				FriendCardData[] cards = Object.FindObjectsOfType<FriendCardData>().Where(c => c.gameObject.activeInHierarchy).ToArray();
				long[] deck = DeckManager.GetCurrentDeck().Select(c => c.mCard.cid).ToArray();
				// Five distinct ids mean five different cards, not one card shown five times.
				Assert.Equal(5, cards.Select(c => c.Id).Distinct().Count());
				Assert.All(cards, c => Assert.Contains(c.Id, deck));
				Assert.All(cards, c => Assert.Contains(user.cards, u => u.cid == c.Id));
				Assert.Null(GameObject.Find("CardPrefab"));
				Transform models = SceneManager.FindSceneObject("FriendHome").GetComponent<SceneRoot>().GameRoot.Find("ModelRoot");
				// Models load over frames, and one model is expected per card shown.
				Assert.True(game.RunUntil(() => models.gameObject.activeInHierarchy && models.childCount == cards.Length, 10f));

				Assert.Null(Controls.Press(GameObject.Find("BackButton")));
				game.WaitForScene(SceneID.Friend);
				Assert.True(Listed("Aoi"));
				Assert.Contains(friend.Uid, user.friends);
			}
		}

		// The list's option shows each entry's remove button; removing drops the friend on both sides and from the list.
		[Fact]
		public void RemovedFriendLeavesBothSidesAndTheList()
		{
			using (var game = new GameHarness())
			{
				ServerUser friend = game.Server.Users.Create("Aoi", true);
				ServerUser user = ToFriends(game, friend, "Shiro");
				FriendData node = Object.FindObjectsOfType<FriendData>().First(d => d.gameObject.activeInHierarchy);
				// The remove button stays hidden until the option button is pressed.
				Assert.False(RemoveButton(node).activeSelf);

				Assert.Null(Controls.Press(GameObject.Find("OptionButton")));
				Assert.True(RemoveButton(node).activeSelf);
				Assert.Null(Controls.Press(RemoveButton(node)));
				Assert.True(game.RunUntil(() => PlayerManager.FriendList.Count == 0 && !Listed("Aoi"), 10f));
				Assert.Empty(user.friends);
				Assert.Empty(friend.friends);
				// A text under FriendUi reads "0" once the last friend is gone.
				Assert.Contains("0", Object.FindObjectOfType<FriendUi>().GetComponentsInChildren<Text>(true).Select(t => t.text));
			}
		}

		// A friend who has already dropped the player: removing answers the game's error and the server keeps both lists as they were.
		[Fact]
		public void RemovingAFriendAlreadyGoneShowsTheError()
		{
			using (var game = new GameHarness())
			{
				ServerUser friend = game.Server.Users.Create("Aoi", true);
				ServerUser user = ToFriends(game, friend, "Shiro");
				// The links are dropped on the server only; the client still lists Aoi. Because &&
				// short-circuits, the assert holds only if both links existed and both were
				// removed.
				Assert.True(game.Server.WithState(u => u.Find(user.Uid).friends.Remove(friend.Uid) && u.Find(friend.Uid).friends.Remove(user.Uid)));

				Assert.Null(Controls.Press(GameObject.Find("OptionButton")));
				Assert.Null(Controls.Press(GameObject.Find("RemoveButton")));
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen, 10f), "no dialog");
				Assert.Contains(Object.FindObjectOfType<SystemDialog>().GetComponentsInChildren<Text>(true), t => t.text.Contains("フレンドではありません"));
				// Both lists stay empty: the refused removal added nothing back.
				Assert.Empty(user.friends);
				Assert.Empty(friend.friends);
			}
		}
	}
}
