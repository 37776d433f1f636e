using System.Linq;
using com.adjust.sdk;
using Sentai.Host;
using Sentai.Server;
using UnityEngine;
using Xunit;

namespace Sentai.Tests
{
	public class DebugTests
	{
		// The debug menu opened by name: the account reset forgets the saved player, and game start goes to the
		// terms, which greet a new player, and on to the title, which registers one.
		[Fact]
		public void AccountResetThenGameStartRegistersANewPlayer()
		{
			using (var game = new GameHarness())
			{
				ServerUser old = game.Server.Users.Create("Old", true);
				game.SavePlayer(old);
				SceneStart.Open("Debug");
				Assert.True(game.RunUntil(() => SceneChangeManager.DoesInstanceExist() && GameObject.Find("UidText") != null));
				Assert.Equal(old.header.uid.ToString(), GameObject.Find("UidText").GetComponent<UnityEngine.UI.Text>().text);

				Assert.True(game.Tap("DebugManager.OnClickAccountResetButton"));
				// After the reset the screen shows -1, the same value Data.Load falls back to when
				// no UID is saved.
				Assert.Equal("-1", GameObject.Find("UidText").GetComponent<UnityEngine.UI.Text>().text);
				Assert.True(game.Tap("DebugManager.OnClickGameStartButton"));
				game.WaitForScene(SceneID.TermsOfService);
				game.TapWhenShown("UseStartButton", "TermsOfService.OnClickedUseStart");
				game.TapWhenShown("ScreenCoverPCCButton", "TermsOfService.OnClickedPCC");
				game.WaitForScene(SceneID.Title);
				Assert.True(game.Tap("TitleManager.OnClickScreen"));
				// The title saves a UID only once it has registered the player.
				Assert.True(game.RunUntil(() => Data.Load(Data.Key.UID, -1) != -1));

				ServerUser user = game.Server.Users.Find(Data.Load(Data.Key.UID, -1));
				Assert.NotNull(user);
				Assert.NotEqual(old.header.uid, user.header.uid);
				Assert.Equal(user.uuid, Data.Load(Data.Key.UUID, ""));
			}
		}

		// The debug menu's Adjust test, once the master data is loaded, sends the billing event by the token the external consts hold.
		[Fact]
		public void AdjustTestSendsTheBillingEvent()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Adjust");
				Assert.True(game.Tap("SceneChangeManager.jump(Debug)"));
				Assert.True(game.RunUntil(() => GameObject.Find("AdjustTest1Button") != null));
				// Counted before the press, so Single sees only this press's events and fails on
				// none or on more than one.
				int before = Adjust.Recorder.events.Count;
				Assert.Null(Controls.Press(GameObject.Find("AdjustTest1Button")));
				Assert.Equal("billing", Adjust.Recorder.events.Skip(before).Single().eventToken);
			}
		}
	}
}
