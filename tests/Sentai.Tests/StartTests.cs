using Sentai.Server;
using Xunit;

namespace Sentai.Tests
{
	public class StartTests
	{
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
				Assert.Contains(HomeTexts(home), t => t == user.header.manaQuantity.ToString());
				Assert.NotNull(DeckManager.GetDeckData(SceneChangeManager.CurrentDeckIndex));
			}
		}
	}
}
