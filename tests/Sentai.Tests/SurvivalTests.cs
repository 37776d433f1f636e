using System.Linq;
using Sentai.Host;
using Sentai.Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Sentai.Tests
{
	public class SurvivalTests
	{
		static void Press(GameHarness game, string name)
		{
			// Waits up to ten seconds for the object to exist and for CannotTouch to give no
			// reason it can't be touched. The second argument names the control when the wait
			// fails.
			Assert.True(game.RunUntil(() => GameObject.Find(name) != null && PointerInput.CannotTouch(GameObject.Find(name)) == null, 10f), name + " not shown");
			// Press returns null when it acts and a non-null reason when it can't, as the closed
			// confirm below shows.
			Assert.Null(Controls.Press(GameObject.Find(name)));
		}

		static string Shown(string name)
		{
			GameObject o = GameObject.Find(name);
			// Null when the object isn't found, so an assert can tell "absent" from an empty text.
			return o != null ? o.GetComponent<Text>().text : null;
		}

		// The cards the survival party's frames show, in order.
		static long[] Party()
		{
			// Frames not found are skipped, so the array can be shorter than SURVIVAL_PARTY_COUNT,
			// and the order follows the frame index.
			return Enumerable.Range(0, PartyManager.SURVIVAL_PARTY_COUNT).Select(i => GameObject.Find("PartyCard" + i)).Where(c => c != null).Select(c => c.GetComponent<CardData>().uCard.tUserCard.cid).ToArray();
		}

		// Home → the Wars screen → the survival's top.
		static void ToSurvivalTop(GameHarness game)
		{
			Press(game, "WarsButton");
			game.WaitForScene(SceneID.WarsTop);
			Press(game, "SurvivalButton");
			game.WaitForScene(SceneID.SurvivalTop);
		}

		// The confirm dialog asked, then its OK: the stage takes the event.
		static void Confirm(GameHarness game, string button, string question)
		{
			Press(game, button);
			Assert.Equal(question, Shown("ConfirmText"));
			Press(game, "SurvivalOkButton");
			// One second lets the dialog close and the stage show its result before the texts are
			// read.
			game.RunFor(1f);
		}

		// A move takes its stamina and distance, a search or a rest its own; once the SSS energy is short of a
		// search's, the search is refused and the stage stays as it was.
		[Fact]
		public void SurvivalFromTheWarsScreenMovesSearchesAndIsRefusedForWantOfStamina()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Midori");
				ToSurvivalTop(game);
				Press(game, "SurvivalStartButton");
				game.WaitForScene(SceneID.Survival);
				// the seeded events: a move of 15 km, a rest that heals, then searches that drain the energy short of the goal
				Random.InitState(4838);
				// The seed is set after the scene loads and before the first confirm. A changed
				// seed changes every expected text below.
				Assert.Equal("15.6", Shown("Distance"));
				Assert.Equal("100", Shown("EnergyValue"));

				Confirm(game, "MoveButton", "目的地に向かって進みます。よろしいですか？");
				Assert.Equal("90", Shown("EnergyValue"));
				// 15.6 less the 15 km moved, in float arithmetic, is 0.6000004, not 0.6. The text
				// is the float's own ToString.
				Assert.Equal("0.6000004", Shown("Distance"));
				Assert.Contains("15km進みました。", Shown("ResultText"));
				Confirm(game, "RestButton", "休みます。よろしいですか？");
				// 90 + 20 would be 110; the energy shows 100, so a rest can't fill it past 100.
				Assert.Equal("100", Shown("EnergyValue"));
				Assert.Contains("SSSエナジーを20回復しました。", Shown("ResultText"));

				// Ten searches take the energy from 100 to 0.
				for (int i = 0; i < 10; i++) Confirm(game, "SearchButton", "探索します。よろしいですか？");
				Assert.Equal("0", Shown("EnergyValue"));
				// At 0 the search gets no confirm; a system dialog refuses it instead.
				Press(game, "SearchButton");
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen, 5f));
				Assert.Contains("SSSエナジーが足りません。", Object.FindObjectOfType<SystemDialog>().GetComponentsInChildren<Text>().Select(t => t.text));
				Press(game, "buttonCenter");
				game.RunFor(1f);
				Assert.Equal("0", Shown("EnergyValue"));
			}
		}

		// The survival party's legendia chosen in an empty slot and a card pressed out and another chosen in, decided, are
		// kept: back at the Wars screen (the party cleared) and in again, the card view loads them from the saved party;
		// a cancel keeps them too.
		[Fact]
		public void TheSurvivalPartyDecidedIsKeptWithItsLegendia()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Momo");
				ToSurvivalTop(game);
				// the shop seen first leaves no legendia icon of its own to answer the choice's
				Press(game, "SurvivalShopButton");
				game.WaitForScene(SceneID.Shop);
				Press(game, "BackButton");
				game.WaitForScene(SceneID.SurvivalTop);
				Press(game, "SurvivalEditButton");
				game.WaitForScene(SceneID.SurvivalCardView);
				// A new player's survival party shows eight cards.
				Assert.Equal(8, Party().Length);
				Assert.Null(GameObject.Find("SelectedLegendia0"));
				Press(game, "EmptyLegendiaButton0");
				Press(game, "LegendiaIcon");
				Assert.NotNull(GameObject.Find("SelectedLegendia0"));
				// the first card pressed is taken out, the choice it opens puts the ninth in
				long[] party = Party();
				Press(game, "PartyCard0");
				// A tenth of a second lets the frames redraw without the card taken out.
				game.RunFor(0.1f);
				Assert.Equal(party.Skip(1), Party());
				Assert.Null(GameObject.Find("SelectCard"));
				// First throws if every card in the choice is already in the party.
				CardData pick = GameObject.Find("SelectCardContent").GetComponentsInChildren<CardData>().First(c => !party.Contains(c.uCard.tUserCard.cid));
				Assert.Null(Controls.Press(pick.gameObject));
				// Expected order: the first card gone, the picked card added at the end.
				party = party.Skip(1).Concat(new[] { pick.uCard.tUserCard.cid }).ToArray();
				Assert.Equal(party, Party());
				Press(game, "SurvivalDecisionButton");
				game.WaitForScene(SceneID.SurvivalTop);

				Press(game, "SurvivalTopBackButton");
				game.WaitForScene(SceneID.WarsTop);
				Press(game, "SurvivalButton");
				game.WaitForScene(SceneID.SurvivalTop);
				Press(game, "SurvivalEditButton");
				game.WaitForScene(SceneID.SurvivalCardView);
				// The chosen legendia is the player's first.
				Assert.Equal(user.legendias[0].id, GameObject.Find("SelectedLegendia0").GetComponent<LegendiaIcon>().Legendia.tUserLegendia.id);
				Assert.Equal(party, Party());
				// A filled slot's empty-slot button is no longer interactable.
				Assert.False(GameObject.Find("EmptyLegendiaButton0").GetComponent<Button>().interactable);
				Press(game, "SurvivalCancelButton");
				game.WaitForScene(SceneID.SurvivalTop);
			}
		}

		// The player's button leads to the team check; its back returns to the stage, a give-up (confirmed) to the
		// survival's top with the stage reset, where the next start's move runs.
		[Fact]
		public void AGiveUpAtTheTeamCheckResetsTheStage()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Ao");
				ToSurvivalTop(game);
				Press(game, "SurvivalStartButton");
				game.WaitForScene(SceneID.Survival);
				Confirm(game, "MoveButton", "目的地に向かって進みます。よろしいですか？");
				Assert.Equal("90", Shown("EnergyValue"));
				Press(game, "PlayerButton");
				game.WaitForScene(SceneID.TeamCheck);
				Press(game, "TeamCheckBackButton");
				game.WaitForScene(SceneID.Survival);
				// Going to the team check and back leaves the energy as it was.
				Assert.Equal("90", Shown("EnergyValue"));
				Press(game, "PlayerButton");
				game.WaitForScene(SceneID.TeamCheck);
				Press(game, "GiveUpButton");
				Assert.True(game.RunUntil(() => SystemDialog.IsOpen, 5f));
				// buttonRight confirms the give-up.
				Press(game, "buttonRight");
				game.WaitForScene(SceneID.SurvivalTop);

				Press(game, "SurvivalStartButton");
				game.WaitForScene(SceneID.Survival);
				// The reset stage starts again from 100 energy and 15.6.
				Assert.Equal("100", Shown("EnergyValue"));
				Assert.Equal("15.6", Shown("Distance"));
				Confirm(game, "MoveButton", "目的地に向かって進みます。よろしいですか？");
				Assert.Equal("90", Shown("EnergyValue"));
				// Only the fixed part of the text is checked, since the distance here comes from
				// no set seed.
				Assert.Contains("km進みました。", Shown("ResultText"));
			}
		}

		// The top's reward and detail dialogs list their nodes; the map select and the shop (the survival's: the gem store
		// alone) return to the top, the top's back to the Wars screen.
		[Fact]
		public void TheSurvivalTopsDialogsAndScreensReturnToIt()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Kiiro");
				ToSurvivalTop(game);
				Press(game, "SurvivalRewardButton");
				Assert.Equal("ワッペンランク達成報酬", Shown("Title"));
				// The reward dialog lists five nodes.
				Assert.Equal(5, GameObject.Find("ScrollField").transform.childCount);
				Press(game, "SurvivalDialogCloseButton");
				Press(game, "SurvivalDetailButton");
				Assert.Equal("サバイバルレベル", Shown("Title"));
				// The detail list fills a moment after its title, so it is counted only after a
				// tenth of a second.
				game.RunFor(0.1f);
				Assert.Equal(10, GameObject.Find("ScrollField").transform.childCount);
				Press(game, "SurvivalDialogCloseButton");
				Assert.Null(GameObject.Find("SurvivalDialog"));

				Press(game, "MapSelectButton");
				game.WaitForScene(SceneID.MapSelect);
				Press(game, "MapSelectBackButton");
				game.WaitForScene(SceneID.SurvivalTop);
				Press(game, "SurvivalShopButton");
				game.WaitForScene(SceneID.Shop);
				Assert.Equal("ジェム", GameObject.Find("ShopTab0").GetComponentInChildren<Text>().text);
				// Shop items appear some time after the scene. This waits up to ten seconds for
				// one active item.
				Assert.True(game.RunUntil(() => Object.FindObjectsOfType<ShopItemData>().Any(d => d.gameObject.activeInHierarchy), 10f));
				Press(game, "BackButton");
				game.WaitForScene(SceneID.SurvivalTop);
				Press(game, "SurvivalTopBackButton");
				game.WaitForScene(SceneID.WarsTop);
			}
		}

		// A declined search: its confirm closes to scale zero, so its OK is neither listed nor pressable and the search is not made.
		[Fact]
		public void ADeclinedSearchIsNotMadeByTheClosedConfirmsOk()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Aka");
				ToSurvivalTop(game);
				Press(game, "SurvivalStartButton");
				game.WaitForScene(SceneID.Survival);
				Press(game, "SearchButton");
				// Half a second lets the confirm open so its OK is listed.
				game.RunFor(0.5f);
				Assert.Contains("SurvivalOkButton", Controls.Describe());
				Press(game, "SurvivalDialogBackButton");
				game.RunFor(1f);
				Assert.DoesNotContain("SurvivalOkButton", Controls.Describe());
				// The OK still exists under scale zero. Press returns a reason instead of acting.
				Assert.NotNull(Controls.Press(GameObject.Find("SurvivalOkButton")));
				game.RunFor(1f);
				Assert.Equal("100", Shown("EnergyValue"));
			}
		}
	}
}
