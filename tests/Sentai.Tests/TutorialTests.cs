using System.Collections.Generic;
using System.Reflection;
using Sentai.Host;
using Sentai.Server;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Sentai.Tests
{
	public class TutorialTests
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, Fields).GetValue(target);
		}

		// The tutorial's message is read: a tap on the message (the whole text first, then the next line), or OK under a picture.
		static bool ReadTutorial()
		{
			if (!TutorialUi.IsActive()) return false;
			TutorialUi ui = TutorialUi.Instance;
			if (Field<GameObject>(ui, "imageObject").activeSelf) ui.OnClickOk();
			else if (Field<GameObject>(ui, "messageObject").activeSelf) ui.OnPointerClick(new PointerEventData(EventSystem.current));
			else return false;
			return true;
		}

		// A new player from the start: terms, title, the opening movie, tutorial stage 1.
		static ServerUser StartNewPlayer(GameHarness game)
		{
			game.NewPlayerThroughTheTitle();
			game.WaitForScene(SceneID.Battle);
			return game.Server.Users.Find(Data.Load(Data.Key.UID, -1));
		}

		static string Shown()
		{
			return Field<UnityEngine.UI.Text>(TutorialUi.Instance, "messageText").text;
		}

		// The opening movie is recorded on the server, then tutorial stage 1's first lesson is read line by line.
		[Fact]
		public void NewPlayerIsTaughtTheFirstTutorialBattle()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = StartNewPlayer(game);
				Assert.Equal("true", user.records["Tutorial" + TutorialManager.TutorialProgress.Movie1]);
				Assert.False(user.records.ContainsKey("Tutorial" + TutorialManager.TutorialProgress.Stage1_1));
				Assert.Equal(TutorialManager.TutorialStageId_1, user.battle.stageId);

				// The lesson's lines, each typed out, then shown whole on a tap and passed on the next.
				string[] lines = TutorialManager.GetTutorialMessage(TutorialManager.TutorialType.TutorialStageStart_1);
				var read = new List<string>();
				Assert.True(game.RunUntil(() => TutorialUi.IsActive() && Field<GameObject>(TutorialUi.Instance, "messageObject").activeSelf, 30f), "no tutorial message");
				while (TutorialUi.IsActive())
				{
					if (Field<GameObject>(TutorialUi.Instance, "messageObject").activeSelf && !TutorialUi.Instance.IsCompleteDisplayText)
					{
						ReadTutorial();
						game.RunFor(0.1f);
						read.Add(Shown());
					}
					ReadTutorial();
					game.RunFor(0.3f);
				}
				Assert.Equal(System.Array.FindAll(lines, l => l.EndsWith("。") || l.EndsWith("！")), read.ToArray());
				Assert.Contains(TutorialManager.TutorialType.TutorialStageStart_1, TutorialManager.flags);
			}
		}

		// Between tutorial steps the Opening gives the first decks and leads to the first step the server has not recorded.
		[Fact]
		public void OpeningLeadsToTheFirstTutorialStepNotDone()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = StartNewPlayer(game);
				user.records["Tutorial" + TutorialManager.TutorialProgress.Stage1_1] = "true";
				SceneChangeManager.SceneChange(SceneID.Battle, SceneID.Opening);
				game.WaitForScene(SceneID.Battle);
				Assert.Equal(TutorialManager.TutorialStageId_2, user.battle.stageId);
				Assert.Equal(TutorialManager.TutorialStageId_2, BattleStageManager.mStage.stageId);
				Assert.NotNull(user.Deck(201));
				Assert.NotNull(user.Deck(202));
			}
		}

		// With both tutorial battles recorded, the Opening leads to the tutorial gasha: a free draw, then the deck edit lesson.
		[Fact]
		public void AfterTheTutorialBattlesTheFreeGashaLeadsToTheDeckLesson()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = StartNewPlayer(game);
				user.records["Tutorial" + TutorialManager.TutorialProgress.Stage1_1] = "true";
				user.records["Tutorial" + TutorialManager.TutorialProgress.Stage1_2] = "true";
				int gems = user.header.gemQuantity;
				Assert.DoesNotContain(user.cards, c => c.cid == 1004);
				SceneChangeManager.SceneChange(SceneID.Battle, SceneID.Opening);
				game.WaitForScene(SceneID.Gasha);
				Assert.Equal(TutorialManager.TutorialGashaId, SceneChangeManager.gashaSeriesID);

				bool drawn = false;
				Assert.True(game.RunUntil(() =>
				{
					if (ReadTutorial()) { }
					else if (SceneManager.CurrentSceneId != SceneID.Gasha) { }
					else if (GameObject.Find("RunGashaButton") != null) game.Tap("GashaConfirmDialogUi.OnClickGashaStart");
					else if (!drawn) drawn = game.Tap("GashaUi.OnClickSingleGasha");
					else game.Tap("GashaUi.OnClickScreen");
					game.RunFor(0.3f);
					return game.SceneIsUp(SceneID.DeckBrowse) && TutorialUi.IsActive() && TutorialUi.Instance.IsCompleteDisplayText;
				}, 120f), "deck lesson not shown");

				Assert.Equal("ここがデッキ編成画面だ。", Shown());
				Assert.Equal(TutorialManager.TutorialStageId_3, SceneChangeManager.CurrentStageIndex);
				Assert.Equal("true", user.records["Tutorial" + TutorialManager.TutorialProgress.Gasha]);
				Assert.False(user.records.ContainsKey("Tutorial" + TutorialManager.TutorialProgress.DeckEdit));
				Assert.Equal(gems, user.header.gemQuantity);
				Assert.Single(user.cards, c => c.cid == 1004);
			}
		}

		// Tutorial stage 1 is fought to its clear: only the card the lesson names can be played, each lesson in turn;
		// the clear records the step on the server, the victory lesson and the reward follow, and the Opening leads to stage 2.
		[Fact]
		public void FirstTutorialBattleIsFoughtToItsClearAndLeadsToTheSecond()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = StartNewPlayer(game);
				var played = new List<string>();
				bool opening = false;
				var taught = new List<TutorialManager.TutorialType>();
				Assert.True(game.RunUntil(() =>
				{
					if (ReadTutorial()) { }
					else if (game.SceneIsUp(SceneID.Battle) && SequenceManager.GetCurrentSequenceType() < SequenceManager.SequenceType.STAGE_END && HandsUi.EnableDeal)
					{
						string named = Field<string>(HandsUi.Instance, "canDealCard");
						BattleCardUi card = new List<BattleCardUi>(HandsUi.HandsRoot.GetComponentsInChildren<BattleCardUi>()).Find(c =>
						{
							BattleCard.ActionType type = BattleManager.GetUpActionType(c.BattleCard);
							return type != BattleCard.ActionType.NONE && BattleCardManager.CanUse(c.BattleCard, type) && (named == "" || named == c.BattleCard.card.mCard.strCid);
						});
						if (card != null)
						{
							played.Add(card.BattleCard.card.mCard.strCid);
							Controls.Flick(card.gameObject, "up");
						}
					}
					else if (GameObject.Find("RewardCloseButton") != null) game.Tap("RewardUi.OnClickClose");
					game.RunFor(0.3f);
					if (!opening && SceneManager.CurrentSceneId == SceneID.Opening)
					{
						opening = true;
						taught.AddRange(TutorialManager.flags);
					}
					return opening && game.SceneIsUp(SceneID.Battle);
				}, 400f), "stage 2 not reached; stage 1 cleared: " + user.records.ContainsKey("Tutorial" + TutorialManager.TutorialProgress.Stage1_1) + ", scene " + SceneManager.CurrentSceneId + ", sequence " + SequenceManager.GetCurrentSequenceType());
				Assert.Equal(TutorialManager.TutorialStageId_2, BattleStageManager.mStage.stageId);

				Assert.Equal(new[] { "40re101", "40bl101", "40ye101", "40gr101" }, played.GetRange(0, 4).ToArray());
				Assert.True(user.clearStages.ContainsKey(TutorialManager.TutorialStageId_1));
				Assert.Equal("true", user.records["Tutorial" + TutorialManager.TutorialProgress.Stage1_1]);
				Assert.Contains(TutorialManager.TutorialType.TutorialStageCombo4, taught);
				Assert.Contains(TutorialManager.TutorialType.TutorialStageBattle2Victory, taught);
				Assert.Contains(TutorialManager.TutorialType.TutorialStageStart_2, TutorialManager.flags);
				Assert.False(user.records.ContainsKey("Tutorial" + TutorialManager.TutorialProgress.Stage1_2));
			}
		}
	}
}
