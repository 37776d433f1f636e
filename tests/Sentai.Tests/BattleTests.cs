using System.Collections.Generic;
using Sentai.Server;
using UnityEngine;
using UnityEngine.EventSystems;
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

		// A flick up on a card of the hand, as the event system delivers the drag to the card.
		static void FlickUp(BattleCardUi card)
		{
			var image = (UnityEngine.UI.Image)typeof(BattleCardUi).GetField("cardImage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(card);
			var e = new PointerEventData(EventSystem.current) { pressPosition = new Vector2(300, 100), position = new Vector2(300, 100) };
			e.pointerCurrentRaycast = new RaycastResult { gameObject = image.gameObject };
			card.OnPointerDown(e);
			card.OnInitializePotentialDrag(e);
			card.OnBeginDrag(e);
			e.position = new Vector2(300, 100 + Screen.height);
			card.OnDrag(e);
			card.OnEndDrag(e);
			card.OnPointerUp(e);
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

		[Fact]
		public void StageBattleStartsAndTheFirstCardStrikes()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Akane");
				int energy = user.header.vEnergy;
				StartStage(game, Stage);
				game.WaitForScene(SceneID.Battle);

				Assert.Equal(Stage, user.battle.stageId);
				Assert.Equal(energy - (int)MasterDataStage.GetStageData(Stage).energy, user.header.vEnergy);
				Assert.True(game.RunUntil(() => GameObject.Find("LegendMemoryCloseButton") != null || Hand().Count == BattleCardManager.HAND_NUM && HandsUi.EnableDeal, 30f));
				if (GameObject.Find("LegendMemoryCloseButton") != null) Assert.True(game.Tap("LegendMemoryUi.OnClickClose"));
				Assert.True(game.RunUntil(() => Hand().Count == BattleCardManager.HAND_NUM && HandsUi.EnableDeal, 30f));

				int enemyHp = EnemyHp();
				BattleCardUi first = Hand().Find(c => BattleManager.GetUpActionType(c.BattleCard) != BattleCard.ActionType.NONE);
				Assert.NotNull(first);
				FlickUp(first);
				Assert.True(game.RunUntil(() => EnemyHp() < enemyHp, 30f), "the card's attack did no damage");
				Assert.Equal(SequenceManager.SequenceType.BATTLE, SequenceManager.GetCurrentSequenceType());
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

		[Fact]
		public void OpeningMovieLeadsToTheFirstTutorialBattle()
		{
			using (var game = new GameHarness())
			{
				game.Boot();
				game.WaitForScene(SceneID.TermsOfService);
				game.TapWhenShown("UseStartButton", "TermsOfService.OnClickedUseStart");
				game.TapWhenShown("ScreenCoverPCCButton", "TermsOfService.OnClickedPCC");
				game.WaitForScene(SceneID.Title);
				Assert.True(game.Tap("TitleManager.OnClickScreen"));
				game.WaitForScene(SceneID.Battle);

				ServerUser user = game.Server.Users.Find(Data.Load(Data.Key.UID, -1));
				Assert.True(user.clearStages.ContainsKey(TutorialManager.TutorialStageId_Movie1));
				Assert.Equal(TutorialManager.TutorialStageId_1, user.battle.stageId);
				Assert.Equal(TutorialManager.TutorialStageId_1, SceneChangeManager.CurrentStageIndex);
				Assert.Equal(TutorialManager.TutorialStageId_1, BattleStageManager.mStage.stageId);
				// The stage's first tutorial message is shown over the dealt hand.
				Assert.True(game.RunUntil(() => TutorialUi.IsActive() && Hand().Count == BattleCardManager.HAND_NUM, 30f), "tutorial message not shown over the hand");
			}
		}
	}
}
