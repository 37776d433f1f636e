using System.Linq;
using Sentai.Host;
using Sentai.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sentai.Tests
{
	public class DojoPartyTests
	{
		const int DojoStage = 2041001;

		static bool Shown(string name)
		{
			GameObject o = GameObject.Find(name);
			return o != null && o.activeInHierarchy;
		}

		// Home → the wars top → the dojo's stage select → the stage's detail → the dojo's party.
		static void ToDojoParty(GameHarness game)
		{
			Assert.True(game.Tap("HomeUi.OnClickWars"));
			game.WaitForScene(SceneID.WarsTop);
			Assert.True(Shown("DojoButton"));
			Assert.True(game.Tap("WarsTopManager.OnClickMode(" + (int)Stage.Type.DOJO + ")"));
			game.WaitForScene(SceneID.StageSelect);
			// Single() needs exactly one active stage button, so a second stage listed in the dojo
			// fails the test here.
			StageButtonData stage = Object.FindObjectsOfType<StageButtonData>().Single(b => b.gameObject.activeInHierarchy);
			Assert.Equal(MasterDataStage.GetStageData(DojoStage).name, stage.transform.Find("StageTitle").GetComponent<Text>().text);
			stage.GetComponent<Button>().onClick.Invoke();
			Assert.True(game.RunUntil(() => Shown("StageDetailDialog")));
			game.RunFor(1f);
			Assert.True(game.Tap("StageDetailDialogUi.OnClickConfirm"));
			game.WaitForScene(SceneID.DojoParty);
		}

		// The cards the party frames show, in order (0 for an empty frame).
		static long[] PartyShown()
		{
			return Enumerable.Range(0, PartyManager.DOJO_PARTY_COUNT).Select(i =>
			{
				GameObject card = GameObject.Find("PartyCard" + i);
				// A cid of 0 marks an empty frame, so a real card with cid 0 could not be told
				// apart from an empty one.
				return card != null && card.activeInHierarchy ? card.GetComponent<CardData>().uCard.tUserCard.cid : 0;
			}).ToArray();
		}

		// The battle's player units' cards (the battle places them in its own order).
		static long[] BattleParty()
		{
			// The cids are sorted, so the comparison does not depend on where the battle places
			// its units. Callers sort their expected list the same way, and duplicate cids are
			// kept.
			return BattleManager.GetBattleUnits(BattleUnit.UnitType.Player).Select(u => u.card.tUserCard.cid).OrderBy(c => c).ToArray();
		}

		[Fact]
		public void DojoPartyChosenFromTheWarsStartsItsBattle()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Shiro");
				// Energy is read before the battle starts so that the check after it can require
				// exactly one stage cost to be taken. For example, 50 energy and a cost of 10 must
				// leave 40.
				int energy = user.header.vEnergy;
				ToDojoParty(game);
				// a first visit: the player's first five cards
				long[] first = user.cards.Take(PartyManager.DOJO_PARTY_COUNT).Select(c => c.cid).ToArray();
				Assert.Equal(first, PartyShown());

				var errors = new System.Collections.Generic.List<string>();
				// Only LogType.Exception is collected. The list is asserted empty once the battle
				// loop ends.
				Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception) errors.Add(text); };
				Assert.True(game.Tap("DojoPartyUi.OnClickBattleStart"));
				game.WaitForScene(SceneID.Battle);
				Assert.Equal(DojoStage, BattleStageManager.mStage.stageId);
				Assert.Equal(DojoStage, user.battle.stageId);
				Assert.Equal(energy - (int)MasterDataStage.GetStageData(DojoStage).energy, user.header.vEnergy);
				// Units are placed over several frames, so the count is waited for before the
				// contents are compared.
				Assert.True(game.RunUntil(() => BattleParty().Length == first.Length));
				Assert.Equal(first.OrderBy(c => c), BattleParty());

				// A party battle: as each unit's turn comes, its first skill pressed, then an enemy, to the clear
				// and its reward window; the scene's camera and skill choice throw nothing.
				float end = Time.time + 300f;
				// The loop relies on STAGE_END ordering after every in-battle sequence type. It
				// also stops after 300 s of game time even if the stage never ends.
				while (SequenceManager.GetCurrentSequenceType() < SequenceManager.SequenceType.STAGE_END && Time.time < end)
				{
					// The wait is bounded by the time left. A timeout, or a stage end with no
					// skill button, leaves the loop, and the reward window check then decides the
					// result.
					if (!game.RunUntil(() => Shown("BattleSkillButton0") || SequenceManager.GetCurrentSequenceType() >= SequenceManager.SequenceType.STAGE_END, end - Time.time)) break;
					if (!Shown("BattleSkillButton0")) break;
					Assert.Null(Controls.Press(GameObject.Find("BattleSkillButton0")));
					// First() throws if no enemy has hp left, so an enemy is pressed only while
					// one is alive.
					Assert.Null(Controls.Press(BattleManager.GetBattleUnits(BattleUnit.UnitType.Enemy).First(u => u.hp > 0).gameObject));
					game.RunFor(0.2f);
				}
				Assert.Empty(errors);
				Assert.True(game.RunUntil(() => Shown("RewardCloseButton"), 30f), "no reward window");
				Assert.Contains(DojoStage, user.clearStages.Keys);
			}
		}

		// A member taken out and another chosen in its frame: a cancel keeps the saved party, a battle start fights
		// with the new one and keeps it for the next visit.
		[Fact]
		public void ThePartyChangedIsKeptOnlyWhenItsBattleStarts()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Kuro");
				long[] first = user.cards.Take(PartyManager.DOJO_PARTY_COUNT).Select(c => c.cid).ToArray();
				// The player needs at least DOJO_PARTY_COUNT + 1 cards. The card right after the
				// first party is the spare, which is not in the party.
				long spare = user.cards[PartyManager.DOJO_PARTY_COUNT].cid;
				ToDojoParty(game);
				Replace(game, 0, spare);
				Assert.Equal(new[] { spare }.Concat(first.Skip(1)), PartyShown());

				Assert.True(game.Tap("DojoPartyUi.OnClickCancel"));
				game.WaitForScene(SceneID.StageSelect);
				Assert.True(game.Tap("StageSelectUI.OnClickBack"));
				game.WaitForScene(SceneID.WarsTop);
				Assert.True(game.Tap("WarsTopManager.OnClickBack"));
				game.WaitForScene(SceneID.Home);
				ToDojoParty(game);
				// After the cancel, the frames show the first party again, so the replacement was
				// not saved.
				Assert.Equal(first, PartyShown());

				Replace(game, 0, spare);
				Assert.True(game.Tap("DojoPartyUi.OnClickBattleStart"));
				game.WaitForScene(SceneID.Battle);
				long[] chosen = new[] { spare }.Concat(first.Skip(1)).ToArray();
				Assert.True(game.RunUntil(() => BattleParty().Length == chosen.Length));
				Assert.Equal(chosen.OrderBy(c => c), BattleParty());
			}
		}

		// A frame left empty and a legendia chosen: the battle starts with the four members left, and the party
		// kept for the next visit holds the legendia.
		[Fact]
		public void ThePartyStartsWithAFrameLeftEmptyAndKeepsItsLegendia()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Midori");
				long[] first = user.cards.Take(PartyManager.DOJO_PARTY_COUNT).Select(c => c.cid).ToArray();
				ToDojoParty(game);
				// Frame 4 is emptied. Take(4) agrees with first.Length - 1 only while
				// DOJO_PARTY_COUNT is 5.
				Assert.Null(Controls.Press(GameObject.Find("PartyCard4")));
				Assert.Null(Controls.Press(GameObject.Find("EmptyLegendiaButton")));
				Assert.True(game.RunUntil(() => Shown("SelectDiaDialog")));
				Assert.Null(Controls.Press(GameObject.Find("SelectDiaContent").GetComponentInChildren<LegendiaIcon>().gameObject));

				Assert.True(game.Tap("DojoPartyUi.OnClickBattleStart"));
				game.WaitForScene(SceneID.Battle);
				Assert.True(game.RunUntil(() => BattleParty().Length == first.Length - 1));
				Assert.Equal(first.Take(4).OrderBy(c => c), BattleParty());
				// The first legendia icon offered is expected to be the player's first legendia.
				Assert.Equal(user.legendias[0].id, PartyManager.GetPartyLegendia().Single().tUserLegendia.id);
			}
		}

		// The frame's card pressed leaves it empty; the empty frame opens the choice of the cards not in the party.
		static void Replace(GameHarness game, int frame, long cid)
		{
			GameObject card = GameObject.Find("PartyCard" + frame);
			Assert.Null(Controls.Press(card));
			// activeSelf rather than activeInHierarchy: the card object itself must be switched
			// off, not just hidden by a parent.
			Assert.False(card.activeSelf);
			Assert.Null(Controls.Press(GameObject.Find("EmptyCardButton" + frame)));
			Assert.True(game.RunUntil(() => Shown("SelectCardDialog")));
			Assert.Null(GameObject.Find("SelectCard"));
			CardData[] offered = GameObject.Find("SelectCardContent").GetComponentsInChildren<CardData>();
			// PartyShown reads the frames while the dialog is open, and the emptied frame reads 0
			// there.
			Assert.DoesNotContain(offered, c => PartyShown().Contains(c.uCard.tUserCard.cid));
			CardData pick = offered.Single(c => c.uCard.tUserCard.cid == cid);
			Assert.Null(Controls.Press(pick.gameObject));
			// The wait lets the caller read the frames only after the chooser has closed.
			Assert.True(game.RunUntil(() => !Shown("SelectCardDialog")));
		}
	}
}
