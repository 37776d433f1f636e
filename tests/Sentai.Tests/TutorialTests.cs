using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;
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

		// The tutorial's message is read: a tap on the message (the whole text first, then the next line), or OK under a picture;
		// a reader taking readSeconds over a line taps once it is shown whole and read.
		static bool ReadTutorial(float readSeconds = 0f)
		{
			if (!TutorialUi.IsActive()) return false;
			TutorialUi ui = TutorialUi.Instance;
			if (Field<GameObject>(ui, "imageObject").activeSelf) ui.OnClickOk();
			else if (Field<GameObject>(ui, "messageObject").activeSelf && (readSeconds <= 0f || Time.time > Field<float>(ui, "timeElapsed") + Field<float>(ui, "timeUntilDisplay") + readSeconds)) ui.OnPointerClick(new PointerEventData(EventSystem.current));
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

		// A lesson's message or picture is up.
		static bool Reading()
		{
			return TutorialUi.IsActive() && (Field<GameObject>(TutorialUi.Instance, "imageObject").activeSelf || Field<GameObject>(TutorialUi.Instance, "messageObject").activeSelf);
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
				// the first decks' answers carry their registration but not the decks: the game fills them in and goes on
				game.Server.AlterNext("DeckAction.registUserDeck", a =>
				{
					foreach (JToken form in a["returnData"]) if (form["newDeckDto"] is JObject newDeck) newDeck["userDeckDto"] = null;
					return a;
				});
				ServerUser user = StartNewPlayer(game);
				Assert.Equal(202, DeckManager.GetDeckData(202).tUserDeck.deckId);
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

		// A later start of a player in the tutorial goes, through the Opening (which gives the first decks), to the first
		// step the server has not recorded.
		[Fact]
		public void LaterStartGoesOnAtTheFirstTutorialStepNotDone()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = StartNewPlayer(game);
				user.records["Tutorial" + TutorialManager.TutorialProgress.Stage1_1] = "true";
				Restart(game);
				game.WaitForScene(SceneID.Battle);
				Assert.Equal(TutorialManager.TutorialStageId_2, user.battle.stageId);
				Assert.Equal(TutorialManager.TutorialStageId_2, BattleStageManager.mStage.stageId);
				Assert.NotNull(user.Deck(201));
				Assert.NotNull(user.Deck(202));
			}
		}

		// A new player plays the tutorial from the title as each lesson asks: stage 1's two battles (the named cards flicked
		// up, the V button, the sentai change trigger pulled left), stage 2's combos until the soul runs short, its sentai
		// change and V, then the free tutorial gasha, the deck edit and level-up lessons, stage 3, the second movie, to Home;
		// each step is recorded on the server.
		[Fact]
		public void NewPlayerPlaysTheWholeTutorialToHome()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = StartNewPlayer(game);
				int gems = user.header.gemQuantity;
				var played = new List<string>();
				float soulShort = -1;
				bool drawn = false;
				var taught = new HashSet<TutorialManager.TutorialType>();
				Assert.True(game.RunUntil(() =>
				{
					taught.UnionWith(TutorialManager.flags);
					if (ReadTutorial(1f)) { }
					else if (game.SceneIsUp(SceneID.Battle)) PlayBattle(game, played);
					else if (SceneManager.CurrentSceneId != SceneID.Gasha) { }
					else if (GameObject.Find("RunGashaButton") != null) drawn = game.Tap("GashaConfirmDialogUi.OnClickGashaStart");
					else if (!drawn) game.Tap("GashaUi.OnClickSingleGasha");
					else game.Tap("GashaUi.OnClickScreen");
					if (soulShort < 0 && TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo8)) soulShort = BattleCardManager.Cost;
					game.RunFor(0.3f);
					return game.SceneIsUp(SceneID.DeckBrowse) && TutorialUi.IsActive() && TutorialUi.Instance.IsCompleteDisplayText;
				}, 1200f), "deck lesson not reached: scene " + SceneManager.CurrentSceneId + " " + SequenceManager.GetCurrentSequenceType() + " tutorial " + TutorialUi.IsActive() + " scale " + BattleTimeControl.WorldTotalTimeScale + " enemies " + (BattleManager.Instance != null ? string.Join("/", BattleManager.GetBattleUnits(BattleUnit.UnitType.Enemy).ConvertAll(u => u.hp)) : "") + ", lessons " + string.Join(", ", TutorialManager.flags) + ", played " + string.Join(" ", played));

				Assert.Equal(new[] { "40re101", "40bl101", "40ye101", "40gr101", "40wh101", "V", "trigger", "21re002", "21bl001", "21ye001", "21gr001", "21pi001", "V",
					"09re002", "09bl001", "09bk001", "21re002", "21bl001", "09ye001", "21ye001", "36ye001", "trigger", "40re101", "40bl101", "40ye101", "40gr101", "40wh101", "V slash" }, played.ToArray());
				foreach (TutorialManager.TutorialType lesson in new[] { TutorialManager.TutorialType.TutorialStageMainNanori, TutorialManager.TutorialType.TutorialStageVComboEnd,
					TutorialManager.TutorialType.TutorialStageBattle2SentaiChange, TutorialManager.TutorialType.TutorialStageBattle2VComboEnd, TutorialManager.TutorialType.TutorialStageBattle2Victory,
					TutorialManager.TutorialType.TutorialStage2Combo8, TutorialManager.TutorialType.TutorialStage2SentaiChange2, TutorialManager.TutorialType.TutorialStage2VComboTouch,
					TutorialManager.TutorialType.TutorialGashaEnd, TutorialManager.TutorialType.TutorialDeckEdit })
					Assert.Contains(lesson, taught);
				// The soul left when the lesson says it ran short is below the next main sentai card's cost.
				Assert.InRange(soulShort, 0, MasterDataCard.GetCardData(2001).cost - 1);
				foreach (TutorialManager.TutorialProgress step in new[] { TutorialManager.TutorialProgress.Stage1_1, TutorialManager.TutorialProgress.Stage1_2, TutorialManager.TutorialProgress.Gasha })
					Assert.Equal("true", user.records["Tutorial" + step]);
				Assert.False(user.records.ContainsKey("Tutorial" + TutorialManager.TutorialProgress.DeckEdit));
				Assert.True(user.clearStages.ContainsKey(TutorialManager.TutorialStageId_2));
				Assert.Equal("ここがデッキ編成画面だ。", Shown());
				Assert.Equal(TutorialManager.TutorialStageId_3, SceneChangeManager.CurrentStageIndex);
				Assert.Single(user.cards, c => c.cid == 1004);
				Assert.Equal(gems + 10, user.header.gemQuantity);

				// Stage 3's hand is drawn at random: a set seed deals the HERO Juoh Eagle before the enemy falls.
				UnityEngine.Random.InitState(1);

				// The deck lesson, each control pressed once its lesson points at it: the Juohger emblem, its cards, the
				// new HERO Juoh Eagle (the held N one swapped out), the deck; then the eagle strengthened by holding its
				// badge button, its status closed and the battle started.
				var steps = new Queue<(TutorialManager.TutorialType lesson, System.Func<GameObject> control, float hold)>(new (TutorialManager.TutorialType, System.Func<GameObject>, float)[]
				{
					(TutorialManager.TutorialType.TutorialDeckEdit, () => System.Array.Find(Object.FindObjectsOfType<EmblemModel>(), e => e.SentaiId == 40)?.gameObject, 0f),
					(TutorialManager.TutorialType.TutorialDeckEdit2, () => GameObject.Find("SentaiCardButton"), 0f),
					(TutorialManager.TutorialType.TutorialDeckEdit3, () => DeckTests.Icon(2016)?.gameObject, 0f),
					(TutorialManager.TutorialType.TutorialDeckEdit4, () => GameObject.Find("buttonRight"), 0f),
					(TutorialManager.TutorialType.TutorialDeckEdit6, () => GameObject.Find("AddDeckButton"), 0f),
					(TutorialManager.TutorialType.TutorialDeckEdit8, () => DeckTests.Icon(2016)?.gameObject, 0f),
					(TutorialManager.TutorialType.TutorialDeckEdit9, () => GameObject.Find("BadgeButton0"), 3f),
					(TutorialManager.TutorialType.TutorialDeckEdit10, () => GameObject.Find("CloseButton"), 0f),
					(TutorialManager.TutorialType.TutorialDeckEdit11, () => GameObject.Find("BattleStartButton"), 0f),
				});
				Assert.True(game.RunUntil(() =>
				{
					if (ReadTutorial(1f) || Reading() || steps.Count == 0 || !TutorialManager.flags.Contains(steps.Peek().lesson)) { }
					else if (steps.Peek().control() != null)
					{
						var step = steps.Dequeue();
						Assert.Null(Controls.Press(step.control(), step.hold));
					}
					game.RunFor(0.3f);
					return steps.Count == 0 && game.SceneIsUp(SceneID.Battle);
				}, 300f), "deck lesson stopped before " + (steps.Count > 0 ? steps.Peek().lesson.ToString() : "the battle") + " in " + SceneManager.CurrentSceneId);
				Assert.Equal("true", user.records["Tutorial" + TutorialManager.TutorialProgress.DeckEdit]);
				Assert.Equal("true", user.records["Tutorial" + TutorialManager.TutorialProgress.CardLevelup]);
				var eagle = user.cards.Find(c => c.cid == 2016);
				Assert.True(eagle.level > 1);
				string[] deck = user.Deck(101).cardIds.Split(',');
				Assert.Contains(eagle.id.ToString(), deck);
				Assert.DoesNotContain(user.cards.Find(c => c.cid == 2001).id.ToString(), deck);
				Assert.Equal(TutorialManager.TutorialStageId_3, user.battle.stageId);

				// Stage 3: the HERO Juoh Eagle's SUPERSKILL by a right flick where the lesson says, cards to the clear; the
				// second movie and its bonus, the name asked and registered, Home; started again, the game goes to Home.
				played.Clear();
				Assert.True(game.RunUntil(() =>
				{
					if (ReadTutorial(1f)) { }
					else if (game.SceneIsUp(SceneID.Battle)) PlayBattle(game, played);
					else foreach (string button in new[] { "ResumeButton", "buttonCenter" })
						if (GameObject.Find(button) != null) Controls.Press(GameObject.Find(button));
					game.RunFor(0.3f);
					return GameObject.Find("NameInputField") != null;
				}, 1200f), "name input not reached: scene " + SceneManager.CurrentSceneId + " " + SequenceManager.GetCurrentSequenceType() + " tutorial " + TutorialUi.IsActive() + ", lessons " + string.Join(", ", TutorialManager.flags) + ", played " + string.Join(" ", played));
				Assert.Contains("40re103 right", played);
				Assert.Equal("true", user.records["Tutorial" + TutorialManager.TutorialProgress.Stage1_3]);
				Assert.Equal("true", user.records["Tutorial" + TutorialManager.TutorialProgress.Movie2]);
				Controls.Line("type NameInputField レッド");
				Assert.Null(Controls.Press(GameObject.Find("NameInputOkButton")));
				game.WaitForScene(SceneID.Home);
				Assert.Equal("レッド", user.header.name);

				Restart(game);
				game.WaitForScene(SceneID.Home);
			}
		}

		// The game started again with the same player: the caution, the title.
		static void Restart(GameHarness game)
		{
			game.Restart();
			game.BootSavedPlayer();
		}

		// What a lesson of the battle asks, done as a finger would: the trigger pulled left when the lesson says so, the V
		// button pressed where the lesson points, the card it names flicked right when it says so, else the card the lesson
		// names (any usable card once none is named) flicked up.
		static void PlayBattle(GameHarness game, List<string> played)
		{
			if (SequenceManager.GetCurrentSequenceType() >= SequenceManager.SequenceType.STAGE_END)
			{
				if (GameObject.Find("RewardCloseButton") != null) game.Tap("RewardUi.OnClickClose");
				return;
			}
			TutorialUi ui = TutorialUi.Instance;
			SentaiChangeUi change = BattleManager.UIControl.sentaiChangeUi;
			if (Field<GameObject>(ui, "descriptionBigGameObject").activeInHierarchy && Field<UnityEngine.UI.Text>(ui, "descriptionBigText").text.Contains("トリガー"))
			{
				if (change.CanTriggerTouch() != 0) return;
				// the lesson leaves the game stopped, so no enemy's attack is under way as the hand waits for the change
				Assert.Equal(0f, BattleTimeControl.gameTimeScale);
				Assert.Null(Controls.Flick(change.gameObject, "left"));
				played.Add("trigger");
				return;
			}
			if (Field<GameObject>(ui, "naviAnimation").activeSelf && BattleManager.UIControl.comboButton.IsActive && BattleComboManager.GetSentaiComboState() == BattleComboManager.State.ENABLE)
			{
				Assert.Null(Controls.Press(BattleManager.UIControl.comboButton.gameObject));
				// V, or "V slash" where a legendia turns it into another skill
				played.Add(LegendiaManager.GetEffects(Legendia.Effect.CHANGE_COMBO_SKILL).Count > 0 ? "V slash" : "V");
				return;
			}
			string named = Field<string>(HandsUi.Instance, "canDealCard");
			var hand = new List<BattleCardUi>(HandsUi.HandsRoot.GetComponentsInChildren<BattleCardUi>());
			if (Field<GameObject>(ui, "descriptionBigGameObject").activeInHierarchy && Field<UnityEngine.UI.Text>(ui, "descriptionBigText").text.Contains("右フリック"))
			{
				BattleCardUi ss = hand.Find(c => c.BattleCard.card.mCard.strCid == named);
				if (ss == null) return;
				played.Add(named + " right");
				Assert.Null(Controls.Flick(ss.gameObject, "right"));
				return;
			}
			if (!HandsUi.EnableDeal || TutorialUi.IsActive()) return;
			BattleCardUi card = hand.Find(c =>
			{
				BattleCard.ActionType type = BattleManager.GetUpActionType(c.BattleCard);
				return type != BattleCard.ActionType.NONE && BattleCardManager.CanUse(c.BattleCard, type) && (named == "" || named == c.BattleCard.card.mCard.strCid);
			});
			if (card == null) return;
			played.Add(card.BattleCard.card.mCard.strCid);
			Assert.Null(Controls.Flick(card.gameObject, "up"));
		}
	}
}
