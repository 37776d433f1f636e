using System.Collections.Generic;
using System.Linq;
using Sentai.Host;
using Sentai.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sentai.Tests
{
	public class StageSelectTests
	{
		const int Stage1 = 2021001, Stage2 = 2021002, Stage3 = 2021003, Movie = 2021004;

		// Home → the wars top → the story's stage select.
		static void ToStageSelect(GameHarness game)
		{
			Assert.True(game.Tap("HomeUi.OnClickWars"));
			game.WaitForScene(SceneID.WarsTop);
			Assert.True(GameObject.Find("StoryButton").activeInHierarchy);
			// No event button: only the story mode is offered.
			Assert.Null(GameObject.Find("EventButton"));
			Assert.True(game.Tap("WarsTopManager.OnClickMode(" + (int)Stage.Type.STORY + ")"));
			game.WaitForScene(SceneID.StageSelect);
		}

		// The stage and movie buttons shown, by their titles.
		static Dictionary<string, Button> Stages()
		{
			var shown = new Dictionary<string, Button>();
			// Titles are keys; a second button with the same title replaces the first.
			foreach (StageButtonData b in Object.FindObjectsOfType<StageButtonData>().Where(b => b.gameObject.activeInHierarchy))
				shown[b.transform.Find("StageTitle").GetComponent<Text>().text] = b.GetComponent<Button>();
			foreach (MovieButtonData b in Object.FindObjectsOfType<MovieButtonData>().Where(b => b.gameObject.activeInHierarchy))
				shown[b.transform.Find("StageTitle").GetComponent<Text>().text] = b.GetComponent<Button>();
			return shown;
		}

		static string Name(int stageId)
		{
			return MasterDataStage.GetStageData(stageId).name;
		}

		static string TextOf(string name)
		{
			return GameObject.Find(name).GetComponent<Text>().text;
		}

		static bool Shown(string name)
		{
			GameObject o = GameObject.Find(name);
			return o != null && o.activeInHierarchy;
		}

		// The stage detail's confirm (once the boss model has loaded, as the dialog waits for it) → the deck screen for the battle.
		static void ToDeck(GameHarness game)
		{
			game.RunFor(1f);
			Assert.True(game.Tap("StageDetailDialogUi.OnClickConfirm"));
			game.WaitForScene(SceneID.DeckBrowse);
			// The deck screen is reached to prepare a battle, not to browse decks.
			Assert.True(SceneChangeManager.PrepareBattle);
		}

		static void Clear(ServerUser user, params int[] stageIds)
		{
			foreach (int id in stageIds) user.clearStages[id] = 90000;
		}

		[Fact]
		public void StageChosenFromTheWarsStartsItsBattleWithTheDeck()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Akane");
				// Taken before the battle so the cost can be checked: 30 energy with a cost of 5
				// leaves 25.
				int energy = user.header.vEnergy;
				ToStageSelect(game);
				// A new player is offered only the first stage.
				Assert.Equal(new[] { Name(Stage1) }, Stages().Keys.ToArray());
				Assert.Equal("レジェンドウォーズ開幕", TextOf("StageExplainText"));

				// the first-clear rewards of the stage, then back to the list
				Object.FindObjectOfType<StageButtonData>().transform.Find("RewardButton").GetComponent<Button>().onClick.Invoke();
				Assert.True(game.RunUntil(() => Shown("StageRemunerationDialog")));
				Assert.Equal("Vジェム×10", GameObject.Find("FirstRemuneration0").GetComponentInChildren<Text>().text);
				// The line break tag is kept in the text as written.
				Assert.Equal("バッジ<br>マナ", TextOf("BossDropText"));
				Assert.True(game.Tap("StageRemunerationDialogUi.OnClickClose"));
				Assert.True(game.RunUntil(() => !Shown("StageRemunerationDialog")));

				Stages()[Name(Stage1)].onClick.Invoke();
				Assert.True(game.RunUntil(() => Shown("StageDetailDialog")));
				Assert.Equal(Name(Stage1), TextOf("StageDetailTitle"));
				Assert.Equal("戦士2-2(R)", TextOf("BossName"));
				Assert.Equal("4", TextOf("BossLv"));
				ToDeck(game);

				Assert.True(game.Tap("DeckBrowseUI.OnClickBattleStart"));
				game.WaitForScene(SceneID.Battle);
				Assert.Equal(Stage1, BattleStageManager.mStage.stageId);
				Assert.Equal(Stage1, user.battle.stageId);
				Assert.Equal(energy - (int)MasterDataStage.GetStageData(Stage1).energy, user.header.vEnergy);
			}
		}

		[Fact]
		public void AStageIsOfferedOnlyOnceThePreviousOneIsCleared()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Aoi", u => Clear(u, Stage1));
				ToStageSelect(game);
				// The titles are sorted because the dictionary's key order is not guaranteed.
				Assert.Equal(new[] { Name(Stage1), Name(Stage2) }.OrderBy(n => n), Stages().Keys.OrderBy(n => n));
				// The client's open stages must not yet include the third stage.
				Assert.False(WarsManager.GetOpenStageFromChapter(2021, Wars.StageDifficulty.NORMAL).Exists(s => s.stageId == Stage3));

				// cleared since: back to the wars top and in again, the next stage is offered
				Clear(user, Stage2);
				Assert.True(game.Tap("StageSelectUI.OnClickBack"));
				game.WaitForScene(SceneID.WarsTop);
				Assert.True(game.Tap("WarsTopManager.OnClickBack"));
				game.WaitForScene(SceneID.Home);
				ToStageSelect(game);
				Assert.Contains(Name(Stage3), Stages().Keys);
				// The movie opens only after the third stage is cleared.
				Assert.DoesNotContain(Name(Movie), Stages().Keys);

				// the tutorial's chapter is not among the story's chapters
				Assert.Equal(new[] { 2021 }, Object.FindObjectsOfType<ChapterButtonData>().Where(c => c.gameObject.activeInHierarchy).Select(c => c.GetChapterId()));
			}
		}

		[Fact]
		public void AMovieStageAsksThenPlaysItsCutScene()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Kiiro", u => Clear(u, Stage1, Stage2, Stage3));
				ToStageSelect(game);
				Assert.NotNull(Object.FindObjectsOfType<MovieButtonData>().FirstOrDefault(b => b.gameObject.activeInHierarchy));

				Stages()[Name(Movie)].onClick.Invoke();
				Assert.True(game.RunUntil(() => Shown("AskPlayMovieDialog")));
				Assert.False(Shown("StageDetailDialog"));
				Assert.True(game.Tap("AskPlayMovieDialogUi.onClickCancel"));
				Assert.True(game.RunUntil(() => !Shown("AskPlayMovieDialog")));
				// A cancelled movie starts nothing on the server.
				Assert.Null(user.battle);

				Stages()[Name(Movie)].onClick.Invoke();
				Assert.True(game.RunUntil(() => Shown("AskPlayMovieDialog")));
				Assert.True(game.Tap("AskPlayMovieDialogUi.onClickPlay"));
				Assert.True(game.RunUntil(() => SceneManager.CurrentSceneId == SceneID.CutSceneEvent && CutSceneEventManager.DoesInstanceExist()));
				Assert.Equal(Movie, SceneChangeManager.CurrentStageIndex);
				Assert.Equal(Movie, user.battle.stageId);
			}
		}

		// The movie stage's cut scene, given a line as its bundle's prefab would hold it (the engine's is blank): written a
		// character a second and shown a minute. The loader that holds it is kept over the scene change, as a resident one.
		static void GiveTheMovieALine(GameHarness game, string line)
		{
			// The same lowercased path is used to load the asset and to fetch it.
			string path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.cutscene, MasterDataStage.GetStageData(Movie).productionFile).ToLower();
			Object.DontDestroyOnLoad(ResourceManager.Instance.gameObject);
			bool loaded = false;
			// The coroutine runs on the resident loader so it survives the change to the cut
			// scene.
			ResourceManager.Instance.StartCoroutine(ResourceManager.LoadAsset(path, () => loaded = true));
			Assert.True(game.RunUntil(() => loaded));
			GameObject prefab = ResourceManager.GetAsset<GameObject>(path);
			CutSceneEventPart part = prefab.AddComponent<CutSceneEventPart>();
			part.messageList.Add(new CutSceneEventPart.CutSceneEventMessage { name = "レッド", message = line, dispTime = 60f, sendTime = 1f });
			prefab.GetComponent<CutSceneEvent>().eventParts.Add(part);
		}

		// The movie's line is written whole at a tap on its window, and SkipButton ends the cut scene at once: the stage is
		// cleared and the stage select is back.
		[Fact]
		public void AMovieLineIsHurriedAndItsCutSceneSkipped()
		{
			using (var game = new GameHarness())
			{
				const string line = "悪の軍団の影が迫っている。";
				ServerUser user = game.BootToHome("Kiiro", u => Clear(u, Stage1, Stage2, Stage3));
				ToStageSelect(game);
				GiveTheMovieALine(game, line);
				Stages()[Name(Movie)].onClick.Invoke();
				Assert.True(game.RunUntil(() => Shown("AskPlayMovieDialog")));
				Assert.True(game.Tap("AskPlayMovieDialogUi.onClickPlay"));
				// The window is waited for until writing has begun.
				Assert.True(game.RunUntil(() => Shown("NormalWindow") && TextOf("MessageText").Length > 0));

				Assert.Null(Controls.Press(GameObject.Find("NormalWindow")));
				// The line has 13 characters, which would take about 13 seconds at one a second.
				// Only the tap can have written it whole within 1.1 seconds.
				game.RunFor(1.1f);
				Assert.Equal(line, TextOf("MessageText"));
				Assert.Null(Controls.Press(GameObject.Find("SkipButton")));
				// Skipping, clearing and the scene change can take a while, hence the longer
				// limit.
				game.WaitForScene(SceneID.StageSelect, 30f);
				Assert.Null(user.battle);
				// A skipped movie still counts as cleared and leaves no battle open.
				Assert.True(user.clearStages.ContainsKey(Movie));
			}
		}

		// Home → the story's first stage → the deck screen for its battle.
		static void ToStage1Deck(GameHarness game)
		{
			ToStageSelect(game);
			Stages()[Name(Stage1)].onClick.Invoke();
			Assert.True(game.RunUntil(() => Shown("StageDetailDialog")));
			ToDeck(game);
		}

		// From the battle's deck screen by its legendia frame to the legendia list's battle tab, and the status dialog of the legendia.
		static void ToLegendiaStatus(GameHarness game, long legendia)
		{
			Assert.Null(Controls.Press(GameObject.Find("LegendiaFrame")));
			game.WaitForScene(SceneID.LegendiaCheck);
			LegendiaIcon icon = null;
			// Matched by the user's legendia id, not the master lgdId.
			Assert.True(game.RunUntil(() => (icon = Object.FindObjectsOfType<LegendiaIcon>().FirstOrDefault(i => i.Legendia != null && i.Legendia.tUserLegendia.id == legendia)) != null));
			Assert.Null(Controls.Press(icon.gameObject));
			Assert.True(game.RunUntil(() => Shown("LegendiaStatusDialog")));
		}

		// The legendia a player holds from the start in the deck, taken out from the deck's frame and set again, each
		// kept on the server; the battle starts with it.
		[Fact]
		public void LegendiaSetFromTheBattlesDeckStaysInTheDeck()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Momo");
				long held = user.legendias.Single().id;
				ToStage1Deck(game);
				// The held legendia starts in the deck. The first press takes it out, leaving
				// legendiaIds empty, and the second sets it back as its id alone. Swapping the two
				// values breaks the loop.
				foreach (string kept in new[] { "", held.ToString() })
				{
					ToLegendiaStatus(game, held);
					Assert.Null(Controls.Press(GameObject.Find("EquipButton")));
					game.WaitForScene(SceneID.DeckBrowse);
					Assert.Equal(kept, user.decks[0].legendiaIds);
				}
				// The client's current deck holds it too, so the battle starts with it.
				Assert.Contains(DeckManager.GetCurrentDeckData().listUserLgdDto, l => l.tUserLegendia.id == held);
				Assert.True(game.Tap("DeckBrowseUI.OnClickBattleStart"));
				game.WaitForScene(SceneID.Battle);
				Assert.Equal(Stage1, BattleStageManager.mStage.stageId);
			}
		}

		[Fact]
		public void LegendiaBeyondTheDecksFramesIsRefused()
		{
			using (var game = new GameHarness())
			{
				// With the legendia held from the start filling the deck's frames, equipping the
				// added one has no free frame.
				ServerUser user = game.BootToHome("Midori", u => game.Server.Users.AddLegendia(u, 3));
				string before = user.decks[0].legendiaIds;
				ToStage1Deck(game);
				ToLegendiaStatus(game, user.legendias.Last().id);
				Assert.Null(Controls.Press(GameObject.Find("EquipButton")));
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen), "no error dialog");
				Assert.Contains(Object.FindObjectOfType<SystemDialog>().GetComponentsInChildren<Text>(), t => t.text == "レジェンディアの枠がありません。");
				Assert.Equal(before, user.decks[0].legendiaIds);
				// A refusal keeps the player on the legendia list.
				Assert.Equal(SceneID.LegendiaCheck, SceneManager.CurrentSceneId);
			}
		}
	}
}
