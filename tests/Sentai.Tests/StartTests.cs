/*
 * Tests of the game's start, each run in its own GameHarness and disposed with it. They cover a
 * new player going from the title to the first tutorial cutscene with client save data matching
 * the server's user. They cover a player past the tutorial reaching Home with name, mana, deck and
 * archives in place. They also check that the host's control lines act only on shown, interactable
 * buttons.
 */
using System.Collections.Generic;
using System.Linq;
using Sentai.Host;
using Sentai.Server;
using Xunit;

namespace Sentai.Tests
{
	public class StartTests
	{
		/// <summary>
		/// Yields the text of every Text under the Home UI, inactive ones included, and reads it
		/// afresh on each enumeration.
		/// </summary>
		static System.Collections.Generic.IEnumerable<string> HomeTexts(HomeUi home)
		{
			foreach (UnityEngine.UI.Text text in home.GetComponentsInChildren<UnityEngine.UI.Text>(true)) yield return text.text;
		}

		[Fact]
		public void NewPlayerReachesTheTutorialsFirstStage()
		{
			using (var game = new GameHarness())
			{
				game.NewPlayerThroughTheTitle();
				Assert.True(game.RunUntil(() => SceneManager.CurrentSceneId == SceneID.CutSceneEvent && CutSceneEventManager.DoesInstanceExist()));

				// The saved UID, or -1 when absent, finds the server user, whose UUID must equal
				// the saved one.
				int uid = Data.Load(Data.Key.UID, -1);
				ServerUser user = game.Server.Users.Find(uid);
				Assert.NotNull(user);
				Assert.Equal(user.uuid, Data.Load(Data.Key.UUID, ""));
				Assert.Equal(TutorialManager.TutorialStageId_Movie1, SceneChangeManager.CurrentStageIndex);
				Assert.Equal(TutorialManager.TutorialStageId_Movie1, user.battle.stageId);
			}
		}

		[Fact]
		public void PlayerPastTheTutorialReachesHome()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Akane");

				Assert.Equal(user.header.uid, PlayerManager.UserInfo.uid);
				HomeUi home = UnityEngine.Object.FindObjectOfType<HomeUi>();
				Assert.NotNull(home);
				Assert.Contains(HomeTexts(home), t => t == "Akane");
				// Mana must appear exactly as its decimal string, so a formatted value such as one
				// with separators would fail.
				Assert.Contains(HomeTexts(home), t => t == user.header.manaQuantity.ToString());
				Assert.NotNull(DeckManager.GetDeckData(SceneChangeManager.CurrentDeckIndex));

				// the archives are in place; of those marked for a platform, only this (standalone) player's are asked for
				Assert.Equal(0, CriFsManager.GetDownloadSize(MasterDataCpkFile.GetAllCpkFileData()));
				// Each archive name is measured as a one-entry list, so its size is counted alone.
				Assert.Equal(new[] { 1, 0 }, new[] { "se@pc.cpk", "se@and.cpk" }.Select(name => CriFsManager.GetDownloadSize(new List<MCpkFile> { new MCpkFile { type = "SE", name = name } })));
			}
		}

		// The host's lines reach only a shown, interactable control; a line it can't carry out changes nothing and throws nothing.
		[Fact]
		public void TheHostPressesOnlyShownInteractableControls()
		{
			using (var game = new GameHarness())
			{
				game.Boot();
				Assert.True(game.RunUntil(() => UnityEngine.GameObject.Find("UseStartButton") != null));
				UnityEngine.UI.Button useStart = UnityEngine.GameObject.Find("UseStartButton").GetComponent<UnityEngine.UI.Button>();
				// Malformed or unusable lines still return true; passing the line as the message
				// names whichever one fails.
				foreach (string line in new[] { "press ScreenCoverPCCButton", "press", "press UseStartButton#2", "slide UseStartButton x", "flick UseStartButton sideways", "type UseStartButton 1" })
					Assert.True(Controls.Line(line), line);
				Assert.False(Taps.Tap("Nothing.Here(1)"));
				// With the button disabled, the press is still accepted but must not bring up the
				// cover within two seconds.
				useStart.interactable = false;
				Assert.True(Controls.Line("press UseStartButton"));
				game.RunFor(2f);
				Assert.Null(UnityEngine.GameObject.Find("ScreenCoverPCCButton"));

				useStart.interactable = true;
				// Once re-enabled, the same press brings up the cover within five seconds, and
				// pressing the cover leads to the title.
				Assert.True(Controls.Line("press UseStartButton"));
				Assert.True(game.RunUntil(() => UnityEngine.GameObject.Find("ScreenCoverPCCButton") != null, 5f));
				Assert.True(Controls.Line("press ScreenCoverPCCButton"));
				game.WaitForScene(SceneID.Title);
			}
		}
	}
}
