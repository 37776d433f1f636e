using System.Collections.Generic;
using System.Reflection;
using Sentai.Host;
using Sentai.Server;
using UnityEngine;
using Xunit;

namespace Sentai.Tests
{
	public class BattleTests
	{
		const int Stage = 2021001;

		// The stage chosen as the stage select's confirm leaves it (stage, its deck, the deck screen), then the
		// deck screen's battle start button.
		static void StartStage(GameHarness game, int stageId)
		{
			MStage stage = MasterDataStage.GetStageData(stageId);
			SceneChangeManager.CurrentStageIndex = stageId;
			SceneChangeManager.CurrentDeckIndex = stage.deckId;
			DeckManager.SetEditDeckNo(stage.deckId);
			SceneChangeManager.AddDeckFlag = true;
			SceneChangeManager.SceneChange(SceneID.Home, SceneID.DeckBrowse);
			game.WaitForScene(SceneID.DeckBrowse);
			Assert.True(game.Tap("DeckBrowseUI.OnClickBattleStart"));
		}

		static List<BattleCardUi> Hand()
		{
			return new List<BattleCardUi>(HandsUi.HandsRoot.GetComponentsInChildren<BattleCardUi>());
		}

		static int EnemyHp()
		{
			int hp = 0;
			foreach (BattleUnit unit in BattleManager.GetBattleUnits(BattleUnit.UnitType.Enemy)) hp += unit.hp;
			return hp;
		}

		// A card of the hand that the player can play now: lit, with an action up and the soul it costs.
		static BattleCardUi Playable()
		{
			if (!HandsUi.EnableDeal) return null;
			return Hand().Find(c =>
			{
				BattleCard.ActionType type = BattleManager.GetUpActionType(c.BattleCard);
				return type != BattleCard.ActionType.NONE && BattleCardManager.CanUse(c.BattleCard, type);
			});
		}

		// A new player's first stage opened, its hand dealt for the choice of the first sentai.
		static void ToTheSentaiChoice(GameHarness game)
		{
			game.BootToHome("Akane");
			StartStage(game, Stage);
			game.WaitForScene(SceneID.Battle);
			Assert.True(game.RunUntil(() => Playable() != null, 60f), "no sentai to choose");
		}

		static bool StageOver()
		{
			return SequenceManager.GetCurrentSequenceType() >= SequenceManager.SequenceType.STAGE_END;
		}

		// The player plays each card as soon as it can act, until the stage ends.
		static bool Fight(GameHarness game, float maxSeconds)
		{
			float end = Time.time + maxSeconds;
			while (Time.time < end)
			{
				if (GameObject.Find("LegendMemoryCloseButton") != null) game.Tap("LegendMemoryUi.OnClickClose");
				if (!game.RunUntil(() => StageOver() || Playable() != null, end - Time.time)) return false;
				if (StageOver()) return true;
				Controls.Flick(Playable().gameObject, "up");
				game.RunFor(0.2f);
			}
			return false;
		}

		static void PressDialogButton()
		{
			var dialog = Object.FindObjectOfType<SystemDialog>();
			var button = (UnityEngine.UI.Button)typeof(SystemDialog).GetField("buttonCenter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dialog);
			button.onClick.Invoke();
		}

		static string TextOf(string name)
		{
			return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
		}

		[Fact]
		public void StageIsFoughtToItsClearAndTheRewardsLand()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Akane");
				MStage stage = MasterDataStage.GetStageData(Stage);
				int energy = user.header.vEnergy, gems = user.header.gemQuantity, mana = user.header.manaQuantity, badges = user.Item(2), exp = user.exp;
				StartStage(game, Stage);
				game.WaitForScene(SceneID.Battle);
				Assert.Equal(Stage, user.battle.stageId);
				Assert.Equal(energy - (int)stage.energy, user.header.vEnergy);

				// A flick shows the card's detail, which slides away as the card is played (the finger lands on the card's face).
				var errors = new List<string>();
				Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception || text.StartsWith("Coroutine")) errors.Add(text); };
				Assert.True(Fight(game, 400f), "the stage did not end: " + SequenceManager.GetCurrentSequenceType() + ", enemy hp " + EnemyHp() + ", deck hp " + BattleManager.DeckHp
					+ ", units " + string.Join(",", BattleManager.GetBattleUnits(BattleUnit.UnitType.Player).ConvertAll(u => u.hp)) + ", hand " + string.Join(",", Hand().ConvertAll(c => BattleManager.GetUpActionType(c.BattleCard))) + ", deal " + HandsUi.EnableDeal);
				Assert.Equal(SequenceManager.SequenceType.STAGE_END, SequenceManager.GetCurrentSequenceType());
				Assert.Equal(0, EnemyHp());
				Assert.True(game.RunUntil(() => GameObject.Find("RewardCloseButton") != null, 30f), "no reward window");

				// The result: the clear and its rewards (drops, first-clear bonus, exp) kept on the server and shown.
				Assert.Equal("ステージクリア", TextOf("TitleText"));
				Assert.Equal(4, GameObject.Find("Rewards").transform.childCount);
				Assert.Equal(new[] { "×10", "×2", "×1", "×50" }, System.Array.ConvertAll(GameObject.Find("Rewards").GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text));
				Assert.Empty(errors);
				Assert.True(user.clearStages.ContainsKey(Stage));
				Assert.Null(user.battle);
				Assert.Equal(gems + 10, user.header.gemQuantity);
				Assert.Equal(mana + 50, user.header.manaQuantity);
				Assert.Equal(badges + 3, user.Item(2));
				Assert.Equal(exp + stage.exp, user.exp);

				// From the deck screen the game leads back to Home.
				Assert.True(game.Tap("RewardUi.OnClickClose"));
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen, 10f), "no return dialog");
				PressDialogButton();
				game.WaitForScene(SceneID.Home);
			}
		}

		// Home's hero power messages, closed as they come (after the login bonus and the notices), grant auto at the
		// auto message; in the stage the auto button, pressed at the opening sentai choice, takes that choice and each
		// later one (none stays up 10 s), and plays the hand and the combos until the clear.
		// The first chapter's third stage fells the units again and again: the player's first deck keeps the hand at the
		// five auto waits for through each sentai change, and the draws (seed 5) bring a super skill's name box.
		[Fact]
		public void AutoEarnedAtHomeFightsTheStageToItsClear()
		{
			const int Stage = 2021003;
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Akane");
				UnityEngine.Random.InitState(5);
				Assert.True(game.RunUntil(() =>
				{
					if (!game.Tap("LoginBonusUi.onClickClose") && !game.Tap("InformationUi.OnClickClose") && SystemDialog.IsOpen) PressDialogButton();
					return user.records.ContainsKey("AUTO_OK") && !SystemDialog.IsOpen;
				}, 60f), "auto not granted");
				StartStage(game, Stage);
				game.WaitForScene(SceneID.Battle);
				Assert.True(game.RunUntil(() => BattleComboManager.isChangeMode && GameObject.Find("DeckAutoOffButton") != null, 60f), "no opening choice");
				Assert.True(game.Tap("BattleUiControl.OnDeckAutoButton"));
				Assert.True(DeckAutoManager.IsAutoMode);

				int changes = 0;
				float changeFrom = -1f, longest = 0f;
				bool skill = false;
				Assert.True(game.RunUntil(() =>
				{
					if (GameObject.Find("LegendMemoryCloseButton") != null) game.Tap("LegendMemoryUi.OnClickClose");
					if (BattleComboManager.isChangeMode && changeFrom < 0f) { changeFrom = Time.time; changes++; }
					else if (!BattleComboManager.isChangeMode) changeFrom = -1f;
					if (changeFrom >= 0f) longest = Mathf.Max(longest, Time.time - changeFrom);
					skill |= BattleManager.UIControl.skillTextUi.gameObject.activeInHierarchy;
					return StageOver();
				}, 400f), "the stage did not end on auto: " + SequenceManager.GetCurrentSequenceType() + ", enemy hp " + EnemyHp() + ", deck hp " + BattleManager.DeckHp + ", change choice up " + longest + " s");
				Assert.Equal(SequenceManager.SequenceType.STAGE_END, SequenceManager.GetCurrentSequenceType());
				Assert.Equal(0, EnemyHp());
				Assert.True(game.RunUntil(() => GameObject.Find("RewardCloseButton") != null, 30f), "no reward window");
				Assert.True(user.clearStages.ContainsKey(Stage));
				Assert.True(changes > 1 && longest < 10f && skill, changes + " changes, the longest " + longest + " s, skill " + skill);
			}
		}

		// One act of tutorial stage 1 as README's lines do it: the guide's words read, the trigger pulled in a pinch, V
		// when it can be pressed, else the card the lesson names (dealt first) flicked up.
		static void Lesson(GameHarness game)
		{
			if (GameObject.Find("buttonOk") != null) Controls.Line("press buttonOk");
			else if (TutorialUi.IsActive()) Controls.Line("press TutorialUi");
			else if (BattleManager.UIControl.pinchModeUi.IsPinchMode) Controls.Line("flick SentaiChangeUi left");
			else if (BattleComboManager.GetSentaiComboState() == BattleComboManager.State.ENABLE) Controls.Line("press ComboButton");
			else if (HandsUi.EnableDeal) Controls.Line("flick BattleCardUiPrefab(Clone)#1 up");
			game.RunFor(0.5f);
		}

		// Tutorial stage 1: after the V combo the pinch's banner calls for the sentai change and the deck loses 1% of its
		// HP a second; the trigger pulled, the change plays the pinch's end clip, whose end event ends the pinch, and the
		// HP stops falling.
		[Fact]
		public void TheSentaiChangeEndsThePinch()
		{
			using (var game = new GameHarness())
			{
				game.NewPlayerThroughTheTitle();
				game.WaitForScene(SceneID.Battle);
				PinchModeUi pinch = BattleManager.UIControl.pinchModeUi;
				Assert.True(game.RunUntil(() => { if (!pinch.IsPinchMode) Lesson(game); return pinch.IsPinchMode; }, 400f), "no pinch");
				int hp = BattleManager.DeckHp;
				Assert.True(game.RunUntil(() => BattleManager.DeckHp < hp, 30f), "the pinch took no HP");

				Assert.True(game.RunUntil(() => { Lesson(game); return BattleComboManager.isChangeMode; }, 30f), "no sentai change");
				Assert.True(game.RunUntil(() => !pinch.IsPinchMode, 5f), "the pinch stayed on");
				hp = BattleManager.DeckHp;
				game.RunFor(5f);
				Assert.True(BattleManager.DeckHp >= hp, "the HP still falls");

				// a skill's deck damage at a rate of the HP lost (here 50%) takes half of what the pinch took
				int lost = BattleManager.DeckMaxHp - BattleManager.DeckHp;
				Assert.True(lost > 1);
				BattleUnit unit = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player).Find(u => u.hp > 0);
				var rate = new Skill.Effect { effect = new MSkillEffect { effectId = (int)Skill.EffectType.DAMAGE_DECK_HP_RATE_INV, effectArg1 = "50" } };
				var result = new BSDHPDamageResult(unit, unit, rate);
				result.Init();
				Assert.Equal(lost / 2, result.damage);
			}
		}

		// A chain of two or more, as its event ends, pools its points and plays the medals' clip, whose events light the
		// V button; then the points flow into the gauge. Points that fill it leave the button lit, not charging, and
		// its press fires the V. In the pinch that follows the button is hidden, and a chain's points still flow.
		static void Chain(GameHarness game, int points)
		{
			List<BattleUnit> units = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
			int before = BattleComboManager.comboPoint;
			BattleComboManager.AddComboPointPool(points);
			BattleManager.UIControl.PlaySentaiComboMedalAnimation(new List<BattleUnit> { units[0], units[0] });
			Assert.True(game.RunUntil(() => !BattleComboManager.isComboPoolPoint, 20f), "the pooled points did not flow");
			Assert.True(BattleComboManager.comboPoint >= System.Math.Min(before + points, BattleComboManager.GetComboMaxPoint()));
		}

		[Fact]
		public void ChainPointsFlowIntoTheVGaugeAndAFullGaugeFiresTheV()
		{
			using (var game = new GameHarness())
			{
				ToTheSentaiChoice(game);
				Controls.Flick(Playable().gameObject, "up");
				Assert.True(game.RunUntil(() => BattleManager.GetBattleUnits(BattleUnit.UnitType.Player).Count > 0 && !BattleManager.IsActiveBattleEvent(false), 30f), "no unit entered");
				Chain(game, BattleComboManager.GetComboMaxPoint());

				float lit = Time.time;
				Assert.True(game.RunUntil(() =>
				{
					if (BattleComboManager.GetSentaiComboState() != BattleComboManager.State.ENABLE) lit = Time.time;
					return Time.time - lit > 5f;
				}, 30f), "the V did not stay lit: " + BattleComboManager.GetSentaiComboState());
				Assert.True(Controls.Line("press ComboButton"));
				Assert.True(game.RunUntil(() => BattleComboManager.isStigmaMode, 30f), "no V and pinch");
				Assert.False(BattleManager.UIControl.comboButton.IsActive);
				Chain(game, BattleChainManager.GetCurrentChainComboPoint(new List<BattleUnit>(new BattleUnit[2])));
			}
		}

		// A chain that has passed its hand-over check takes no next chain: a chain card flicked in the frame after it
		// finds no chain to join and stays in the hand, and the battle goes on to its clear.
		[Fact]
		public void AChainPastItsHandOverCheckTakesNoNextChain()
		{
			using (var game = new GameHarness())
			{
				ToTheSentaiChoice(game);
				Controls.Flick(Playable().gameObject, "up");
				var errors = new List<string>();
				Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception) errors.Add(text); };
				const BindingFlags field = BindingFlags.Instance | BindingFlags.NonPublic;
				BattleChainAttackEvent chain = null;
				BattleCardUi next = null;
				for (int tries = 0; next == null && tries < 5; tries++)
				{
					Assert.True(game.RunUntil(() => Playable() != null && !BattleManager.IsActiveBattleEvent(false) && BattleCardManager.Cost >= BattleCardManager.CostMax, 60f), "no soul for a chain");
					Controls.Flick(Playable().gameObject, "up");
					game.RunFor(0.1f);
					chain = (BattleChainAttackEvent)typeof(BattleChainManager).GetField("newestChainEvent", field).GetValue(BattleChainManager.Instance);
					next = Hand().Find(c => BattleChainManager.isChainSuccess(c.BattleCard) && BattleCardManager.CanUse(c.BattleCard, BattleManager.GetUpActionType(c.BattleCard)));
				}
				Assert.NotNull(next);

				// The check passed, the chain nests its legend memory event.
				Assert.True(game.RunUntil(() => typeof(BattleEvent).GetField("nestBattleEvent", field).GetValue(chain) != null, 10f), "the chain did not pass its check");
				BattleCard card = next.BattleCard;
				Controls.Flick(next.gameObject, "up");
				Assert.Contains(card, BattleCardManager.GetHands());
				Assert.True(Fight(game, 400f), "the stage did not end: " + string.Join("|", errors));
				Assert.Equal(0, EnemyHp());
				Assert.Empty(errors);
			}
		}

		// In a deck battle the legendia detail button, held, shows the deck's legendias (each its name and effect), and
		// let go it hides them.
		[Fact]
		public void HoldingTheLegendiaDetailShowsTheDecksLegendias()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Akane");
				StartStage(game, Stage);
				game.WaitForScene(SceneID.Battle);
				Assert.True(game.RunUntil(() => Playable() != null, 60f), "no hand dealt");
				Assert.Null(Controls.Press(GameObject.Find("DeckLegendiaDetailButton"), 2f));
				game.RunFor(1f);
				var shown = System.Array.ConvertAll(GameObject.Find("OrbDetailList").GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text);
				Assert.NotEmpty(shown);
				Assert.Equal(LegendiaManager.GetLegendia().ConvertAll(l => l.uLegendia.mLegendia.name + "\n" + l.uLegendia.mLegendia.eDescription).ToArray(), shown);
				game.RunFor(1.5f);
				Assert.Null(GameObject.Find("OrbDetailListUi"));
			}
		}

		[Fact]
		public void WhenThePlayersUnitsAllFallAnEntryCardBringsANewUnitIn()
		{
			using (var game = new GameHarness())
			{
				ToTheSentaiChoice(game);
				List<BattleUnit> units = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
				// The sentai chosen is one that the hand holds another ranger of (five cards of the deck's four sentai).
				Controls.Flick(Hand().Find(c => Hand().Exists(o => o.BattleCard.card.mSentai.sid == c.BattleCard.card.mSentai.sid
					&& o.BattleCard.card.mCharacter.chid != c.BattleCard.card.mCharacter.chid)).gameObject, "up");
				Assert.True(game.RunUntil(() => units.Count > 0 && SequenceManager.GetCurrentSequenceType() == SequenceManager.SequenceType.BATTLE, 30f), "no unit entered");

				// The player waits while the enemies strike: the field falls, and the deck battle goes on.
				Assert.True(game.RunUntil(() => BattleManager.GetExtinction(BattleUnit.UnitType.Player), 300f), "the units did not fall");
				BattleUnit fallen = units[0];
				Assert.False(fallen.unitGauge.gameObject.activeSelf);
				Assert.True(game.RunUntil(() => !Object.FindObjectOfType<BattleManager>().isExtinction, 10f), "the fall was not dealt with");
				Assert.Equal(SequenceManager.SequenceType.BATTLE, SequenceManager.GetCurrentSequenceType());

				// A card of the field's sentai whose ranger is not on the field enters when flicked up.
				System.Func<BattleCardUi> entry = () =>
				{
					return !HandsUi.EnableDeal ? null : Hand().Find(card => BattleManager.GetUpActionType(card.BattleCard) == BattleCard.ActionType.APPEARANCE
						&& BattleCardManager.CanUse(card.BattleCard, BattleCard.ActionType.APPEARANCE)
						&& !units.Exists(u => u.card.mCharacter.chid == card.BattleCard.card.mCharacter.chid));
				};
				Assert.True(game.RunUntil(() => entry() != null, 60f), "no entry card could be played");
				BattleCard played = entry().BattleCard;
				int count = units.Count;
				Controls.Flick(entry().gameObject, "up");
				Assert.True(game.RunUntil(() => units.Count == count + 1, 30f), "no new unit entered");
				BattleUnit entered = units.Find(u => u.battleCard == played);
				Assert.NotNull(entered);
				Assert.True(entered.hp > 0);
				Assert.True(entered.unitGauge.gameObject.activeInHierarchy);
				Assert.False(BattleManager.GetExtinction(BattleUnit.UnitType.Player));
				Assert.DoesNotContain(Hand(), c => c.BattleCard == played);
				Assert.Equal(SequenceManager.SequenceType.BATTLE, SequenceManager.GetCurrentSequenceType());
			}
		}

		// The cards dealt while an enemy's skill name is shown are held, and can be played once it closes.
		[Fact]
		public void CardsDealtDuringAnEnemySkillNameCanBePlayedAfterIt()
		{
			using (var game = new GameHarness())
			{
				ToTheSentaiChoice(game);

				// The first sentai enters and the deck's last card is dealt while the enemy names its skill.
				Controls.Flick(Playable().gameObject, "up");
				BattleManager.GetBattleUnits(BattleUnit.UnitType.Enemy)[0].UseBattleSkill(3);
				SkillTextUi skillText = BattleManager.UIControl.skillTextUi;
				Assert.True(game.RunUntil(() => skillText.IsPlayingAnim, 30f), "no skill name shown");
				Assert.False(HandsUi.EnableDeal);
				Assert.True(game.RunUntil(() => !skillText.IsPlayingAnim && Hand().Count == BattleCardManager.HAND_NUM && !HandsUi.IsDrawingCard, 30f), "the hand was not dealt");

				Assert.True(game.RunUntil(() => Playable() != null, 30f), "no card can be played");
				BattleCardUi card = Playable();
				int soul = BattleCardManager.Cost;
				Controls.Flick(card.gameObject, "up");
				Assert.True(game.RunUntil(() => !BattleCardManager.GetHands().Contains(card.BattleCard), 5f), "the card was not played");
				Assert.True(BattleCardManager.Cost < soul);
			}
		}

		[Fact]
		public void GivingUpEndsTheBattleWithoutAClearOrRewards()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Akane");
				int gems = user.header.gemQuantity, mana = user.header.manaQuantity, badges = user.Item(2), exp = user.exp;
				StartStage(game, Stage);
				game.WaitForScene(SceneID.Battle);
				Assert.True(game.RunUntil(() => Hand().Count == BattleCardManager.HAND_NUM && HandsUi.EnableDeal, 60f), "no hand dealt");
				int energy = user.header.vEnergy;

				game.TapWhenShown("PauseButton", "BattleUiControl.OnPauseButton", 30f);
				game.TapWhenShown("PauseRetireButton", "BattleUiControl.OnPauseReturnTitleButton", 5f);
				game.TapWhenShown("RetireButton", "RetireDialog.onClickRetire", 5f);

				Assert.True(game.RunUntil(() => user.battle == null, 10f), "the battle was not ended on the server");
				Assert.Equal(SequenceManager.SequenceType.GAME_OVER, SequenceManager.GetCurrentSequenceType());
				Assert.Equal(BattleRequest.Flag.BATTLE_GAME_OVER, SequenceManager.endCond);
				Assert.False(user.clearStages.ContainsKey(Stage));
				Assert.Equal(new[] { gems, mana, badges, exp, energy }, new[] { user.header.gemQuantity, user.header.manaQuantity, user.Item(2), user.exp, user.header.vEnergy });
				Assert.False(GameObject.Find("PauseScreen") != null);

				// After the game over's lesson, its retry leads back to the deck screen; nothing of the battle runs on there.
				var errors = new List<string>();
				Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception) errors.Add(text); };
				Assert.True(game.RunUntil(() => { game.Tap("TutorialUi.OnClickOk"); return GameObject.Find("GameOverRetryButton") != null; }, 20f), "no game over");
				Assert.True(game.Tap("GameOverUi.OnClickRetry"));
				game.WaitForScene(SceneID.DeckBrowse);
				Assert.Empty(errors);
				Assert.False(SingletonMonoBehaviour<BattleManager>.DoesInstanceExist());

				// Given up at the opening choice (上フリックでメイン戦隊をえらべ！), the next battle still deals its hand.
				game.RunFor(2f);
				Assert.True(Controls.Line("press BattleStartButton"));
				game.WaitForScene(SceneID.Battle);
				Assert.True(game.RunUntil(() => Hand().Count == BattleCardManager.HAND_NUM && HandsUi.EnableDeal, 60f), "no hand dealt after the give-up");
			}
		}

		[Fact]
		public void NotEnoughVEnergyOpensTheRecoverDialogAndTakesNothing()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Akane");
				user.header.vEnergy = (int)MasterDataStage.GetStageData(Stage).energy - 1;
				user.header.vEnergyMsTime = Clock.NowMs;
				int gems = user.header.gemQuantity;
				StartStage(game, Stage);

				Assert.True(game.RunUntil(() => RecoverVenergyDialog.IsOpen, 10f), "recover dialog not shown");
				game.RunFor(2f);
				Assert.Equal(SceneID.DeckBrowse, SceneManager.CurrentSceneId);
				Assert.Equal((int)MasterDataStage.GetStageData(Stage).energy - 1, user.header.vEnergy);
				Assert.Equal(gems, user.header.gemQuantity);
				Assert.True(user.battle == null || user.battle.stageId != Stage);
				Assert.Equal(0, Data.Load<Restart>(Data.Key.RESTART_STATE, new Restart(0)).stageId);

				// Cancelling closes the dialog and leaves the player where they were.
				Assert.True(game.Tap("RecoverVenergyDialog.OnClickCancel"));
				Assert.True(game.RunUntil(() => !RecoverVenergyDialog.IsOpen, 5f));
				Assert.Equal(SceneID.DeckBrowse, SceneManager.CurrentSceneId);
			}
		}
	}
}
