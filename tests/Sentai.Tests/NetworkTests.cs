using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Sentai.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sentai.Tests
{
	// The rules every request and the master data go through (Request, Api, MasterData, Data), driven through the
	// game as it runs, with the server changing one answer at a time.
	public class NetworkTests
	{
		static string DialogText(GameHarness game, string part)
		{
			// (the dialog is asked for only once the resident scene holds it)
			Assert.True(game.RunUntil(() => SingletonMonoBehaviour<SystemDialog>.DoesInstanceExist() && SystemDialog.IsOpen, 30f), "no dialog");
			return SingletonMonoBehaviour<SystemDialog>.Instance.transform.Find(part).GetComponent<Text>().text;
		}

		// Taps the dialog's OK; answers the time of the tap.
		static float PressOk()
		{
			SingletonMonoBehaviour<SystemDialog>.Instance.transform.Find("buttonCenter").GetComponent<Button>().onClick.Invoke();
			return Time.time;
		}

		static JObject ErrorDto(int flag, int type, string title, string message)
		{
			return new JObject { ["errorFlag"] = flag, ["errorType"] = type, ["errorTitle"] = title, ["errorMessage"] = message };
		}

		static ServerUser BootToTitle(GameHarness game, string name)
		{
			ServerUser user = game.Server.Users.Create(name, true);
			game.SavePlayer(user);
			game.Boot();
			PassTerms(game);
			return user;
		}

		// The master data downloads in real time while simulated time runs: the caution dialog may take many frames.
		static void PassTerms(GameHarness game)
		{
			game.WaitForScene(SceneID.TermsOfService);
			game.TapWhenShown("ScreenCoverPCCButton", "TermsOfService.OnClickedPCC", 900f);
			game.WaitForScene(SceneID.Title);
		}

		// Outside the terms scene a clock five minutes off the server's, like the server's AUTHENTICATION_ERROR, shows
		// its dialog and OK leads back to the terms scene (errorFlag 3); a clock less than five minutes off is accepted.
		// So does an answer that carries only an error message.
		[Fact]
		public void ClockOffByFiveMinutesAndAuthenticationErrorLeadBackToTheTermsScene()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = BootToTitle(game, "Aoi");
				game.Server.AlterNext("UserAction.showUserInfo", a => { a["time"] = (long)a["time"] + 5 * 60 * 1000 + 2000; return a; });
				Assert.True(game.Tap("TitleManager.OnClickScreen"));
				Assert.Equal("時刻設定エラー", DialogText(game, "title"));
				PressOk();
				game.WaitForScene(SceneID.TermsOfService);
				Assert.Null(DeckManager.GetDeckData(SceneChangeManager.CurrentDeckIndex));

				PassTerms(game);
				game.Server.AlterNext("UserAction.showUserInfo", a => new JObject { ["errormsg"] = "Internal Server Error" });
				Assert.True(game.Tap("TitleManager.OnClickScreen"));
				Assert.Equal("エラーが発生しました。タイトル画面に戻ります。", DialogText(game, "message"));
				PressOk();
				game.WaitForScene(SceneID.TermsOfService);

				PassTerms(game);
				game.Server.WithState(u => user.uuid = "other-device");
				game.Server.AlterNext("UserAction.showUserInfo", a => { a["time"] = (long)a["time"] - 5 * 60 * 1000 + 10000; return a; });
				Assert.True(game.Tap("TitleManager.OnClickScreen"));
				Assert.Equal("認証エラー", DialogText(game, "title"));
				PressOk();
				game.WaitForScene(SceneID.TermsOfService);
				Assert.Equal(user.Uid, Data.Load(Data.Key.UID, -1));
			}
		}

		// In the terms scene errorFlag 4 resends the same pack after errorType % 10000 seconds, errorFlag 3 (here
		// SERVER_MAINTENANCE) after ten, and the clock check is skipped: the terms dialog follows.
		[Fact]
		public void TermsSceneResendsAfterTheFlagsWaitAndSkipsTheClockCheck()
		{
			using (var game = new GameHarness())
			{
				int sent = 0;
				game.Server.AlterNext("MasterAction.updateMasterSet", a =>
				{
					Interlocked.Increment(ref sent);
					return GameServer.Response(string.Empty, ErrorDto(4, 10003, "混雑中", "しばらくお待ちください。"), new JArray());
				});
				game.Server.AlterNext("MasterAction.updateMasterSet", a =>
				{
					Interlocked.Increment(ref sent);
					return GameServer.Response("SERVER_MAINTENANCE", ErrorDto(3, 0, "メンテナンス中", "ただいまメンテナンス中です。"), new JArray());
				});
				game.Server.AlterNext("MasterAction.updateMasterSet", a => { Interlocked.Increment(ref sent); a["time"] = (long)a["time"] + 60 * 60 * 1000; return a; });
				game.Boot();

				Assert.Equal("混雑中", DialogText(game, "title"));
				float ok = PressOk();
				Assert.True(game.RunUntil(() => Volatile.Read(ref sent) == 2, 10f));
				Assert.InRange(Time.time - ok, 3f, 4f);
				Assert.Equal("ただいまメンテナンス中です。", DialogText(game, "message"));
				ok = PressOk();
				Assert.True(game.RunUntil(() => Volatile.Read(ref sent) == 3, 20f));
				Assert.InRange(Time.time - ok, 10f, 11f);

				game.TapWhenShown("UseStartButton", "TermsOfService.OnClickedUseStart", 900f);
				Assert.False(SystemDialog.IsOpen);
				Assert.Equal(game.Server.Master.Version, Data.Load(Data.Key.MASTER_VERSION, -1));
			}
		}

		// A draw whose answer is lost after the server ran it: the connection error dialog, OK resends the same pack
		// (same retryid), and the server answers it without drawing or charging again.
		[Fact]
		public void DrawWhoseAnswerIsLostIsResentAndChargedOnce()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Momo");
				int gems = user.Gems, cards = user.cards.Count;
				Assert.True(game.Tap("HomeUi.OnClickGasha"));
				game.WaitForScene(SceneID.Gasha);
				GashaUi ui = Object.FindObjectOfType<GashaUi>();
				Assert.True(game.RunUntil(() => ui.showPreviewGashaInfo != null));
				game.Server.AlterNext("GashaAction.drawGasha", a => null);
				Assert.True(game.Tap("GashaUi.OnClickSingleGasha"));
				Assert.True(game.RunUntil(() => GameObject.Find("RunGashaButton") != null));
				Assert.True(game.Tap("GashaConfirmDialogUi.OnClickGashaStart"));

				Assert.Equal("通信エラー", DialogText(game, "title"));
				int charged = game.Server.WithState(u => gems - user.Gems), drawn = game.Server.WithState(u => user.cards.Count - cards);
				Assert.True(charged > 0);
				Assert.False(ui.IsGashaProduction);
				PressOk();
				Assert.True(game.RunUntil(() => ui.IsGashaProduction));
				Assert.Equal(gems - charged, game.Server.WithState(u => user.Gems));
				Assert.Equal(cards + drawn, game.Server.WithState(u => user.cards.Count));
			}
		}

		// A command's own errorDto stops the rest of its pack (the forms after it are not applied) and calls the pack's
		// onFailed: the title lets the player tap again and log in.
		[Fact]
		public void FormErrorStopsTheRestOfTheLoginPackAndTheTitleTriesAgain()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = BootToTitle(game, "Ki");
				// the login pack: user info, then the cards, legendias and decks
				game.Server.AlterNext("DeckAction.showUserHavingCard", a =>
				{
					a["returnData"][1]["errorDto"] = ErrorDto(1, 90001, "エラー", "カード情報を読めませんでした。");
					return a;
				});
				Assert.True(game.Tap("TitleManager.OnClickScreen"));
				Assert.Equal("カード情報を読めませんでした。", DialogText(game, "message"));
				Assert.Equal(user.Uid, PlayerManager.UserInfo.uid);
				Assert.Null(DeckManager.GetDeckData(SceneChangeManager.CurrentDeckIndex));

				PressOk();
				game.RunFor(1f);
				Assert.True(game.SceneIsUp(SceneID.Title));
				Assert.True(game.Tap("TitleManager.OnClickScreen"));
				game.WaitForScene(SceneID.Home);
				Assert.NotNull(DeckManager.GetDeckData(SceneChangeManager.CurrentDeckIndex));
			}
		}

		// After a restart the saved uid/uuid log the same player in, and a master table that fails its md5 check is
		// downloaded again although the saved master version is current.
		[Fact]
		public void RestartKeepsThePlayerAndDownloadsAgainMasterDataFailingItsMd5()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = game.BootToHome("Shiro");
				int users = game.Server.WithState(u => u.All.Count());
				string card = Path.Combine(Data.TempSavePath, "zip", LabelAttribute.GetLabel(EMasterIndex.CARD));
				byte[] good = File.ReadAllBytes(card);
				File.WriteAllBytes(card, good.Take(good.Length / 2).ToArray());

				game.Restart();
				game.Boot();
				PassTerms(game);
				Assert.Equal(good, File.ReadAllBytes(card));
				Assert.Equal(game.Server.Master.Version, Data.Load(Data.Key.MASTER_VERSION, -1));
				Assert.True(game.Tap("TitleManager.OnClickScreen"));
				game.WaitForScene(SceneID.Home);
				Assert.Equal(user.Uid, PlayerManager.UserInfo.uid);
				Assert.Equal(users, game.Server.WithState(u => u.All.Count()));
			}
		}
	}
}
