/*
 * Drives the game through GameHarness from a booted player to the Home scene and checks what Home
 * shows and where its buttons lead: the header and deck, the login bonus and its present, options
 * kept across a restart, the notices and the banner. Each test owns its harness in a using block
 * and seeds the server's user through BootToHome's callback. It then alternates taps or direct
 * button invokes with RunUntil or RunFor, so simulated frames run before the scene is read. The
 * helpers find objects by name with GameObject.Find, so the assertions depend on the scene's
 * object names as written.
 */
using System.Linq;
using Sentai.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sentai.Tests
{
	public class HomeTests
	{
		/// <summary>
		/// Milliseconds in a day: 24 × 3600 × 1000 = 86,400,000; the L keeps the product a long,
		/// like Clock.NowMs and lastLoginMs.
		/// </summary>
		const long Day = 24L * 3600 * 1000;

		/// <summary>
		/// Answers the text of the first Text at or under the named object; the Assert fails with a
		/// readable message where Find would otherwise lead to a NullReferenceException, and Find
		/// sees active objects only.
		/// </summary>
		static string Shown(string name)
		{
			GameObject shown = GameObject.Find(name);
			Assert.True(shown != null, name + " not shown");
			return shown.GetComponentInChildren<Text>().text;
		}

		/// <summary>
		/// Answers the named dialog's T only when the object is found and its IsOpen holds, else
		/// null, so it can be polled inside RunUntil; the object must carry a T.
		/// </summary>
		static T Open<T>(string name) where T : BaseDialogUi
		{
			GameObject shown = GameObject.Find(name);
			return shown != null && shown.GetComponent<T>().IsOpen ? shown.GetComponent<T>() : null;
		}

		/// <summary>
		/// Reads the child's own activeSelf, not activeInHierarchy, so a child switched on under a
		/// hidden parent still counts; a missing child name makes Find return null and .gameObject
		/// throw.
		/// </summary>
		static bool Active(Component parent, string child)
		{
			return parent.transform.Find(child).gameObject.activeSelf;
		}

		// The saved player from the start to Home again, as BootToHome goes.
		static void BootSavedPlayerToHome(GameHarness game)
		{
			game.BootSavedPlayer();
			game.WaitForScene(SceneID.Home);
		}

		[Fact]
		public void HomeShowsThePlayersHeaderItemsAndDeck()
		{
			using (var game = new GameHarness())
			{
				// The callback sets up the server's user; each value set here is checked against
				// Home's texts below.
				ServerUser user = game.BootToHome("Momo", u =>
				{
					u.header.gemQuantity = 1234;
					u.header.manaQuantity = 567;
					u.items[243] = 2;
					u.items[245] = 1;
				});
				// The texts are read only once OpenFilter is gone, that is after the menus slid
				// in.
				Assert.True(game.RunUntil(() => GameObject.Find("OpenFilter") == null), "the menus did not slide in");

				Assert.Equal("Momo", Shown("UserName"));
				Assert.Equal("1234", Shown("VGem"));
				Assert.Equal("567", Shown("Mana"));
				// vEnergy is not seeded, so the expected text comes from the server's own value.
				Assert.Equal(user.header.vEnergy.ToString(), Shown("VEnergy"));
				Assert.Equal("3", Shown("ChallengeQuizCount"));
				Assert.Equal("1", Shown("ReceivablePresentCount"));
				// Find answers null for a missing or an inactive object, so the friend-request
				// badge must be either.
				Assert.Null(GameObject.Find("FriendRequestCount"));

				// Deck 1's cardIds is a comma-separated list, e.g. "11,12,13,14,15" gives
				// [11,12,13,14,15]; long.Parse throws on an empty entry.
				long[] deckCardIds = user.Deck(1).cardIds.Split(',').Select(long.Parse).ToArray();
				CardData[] cards = GameObject.Find("CardArea").GetComponentsInChildren<CardData>();
				Assert.Equal(5, cards.Length);
				Assert.Equal(5, cards.Select(c => c.uCard.tUserCard.id).Distinct().Count());
				Assert.All(cards, c => Assert.Contains(c.uCard.tUserCard.id, deckCardIds));
				// ModelRoot must hold five children, as many as the cards listed.
				Assert.Equal(5, GameObject.Find("ModelRoot").transform.childCount);

				// loginDays is not seeded in this test; after this login the server holds 1.
				Assert.Equal(1, user.loginDays);
			}
		}
			[Fact]
		public void LoginBonusShowsTheDayAndLandsInThePresentBox()
		{
			using (var game = new GameHarness())
			{
				// A last login one day back with loginDays 2 makes this login the third day: the
				// server raises loginDays to 3 and grants the day-3 present checked below.
				ServerUser user = game.BootToHome("Momo", u => { u.loginDays = 2; u.lastLoginMs = Clock.NowMs - Day; });
				LoginBonusUi bonus = null;
				// The assignment inside the lambda keeps the found dialog for the checks after the
				// wait.
				Assert.True(game.RunUntil(() => (bonus = Open<LoginBonusUi>("MonthlyLoginBonus")) != null), "no login bonus shown");
				game.RunFor(1);

				Assert.Equal("ログインボーナス", bonus.transform.Find("Title").GetComponent<Text>().text);
				Assert.Equal("2日", bonus.transform.Find("Remaining").GetComponent<Text>().text);
				LoginBonusData[] days = bonus.GetComponentsInChildren<LoginBonusData>();
				Assert.Equal(new[] { "1日目", "2日目", "3日目", "4日目", "5日目" }, days.Select(d => d.transform.Find("Day").GetComponent<Text>().text));
				// Days 1 to 3 carry the clear stamp, today included; only the third day has the
				// today frame.
				Assert.Equal(new[] { true, true, true, false, false }, days.Select(d => Active(d, "ClearStamp")));
				Assert.Equal(new[] { false, false, true, false, false }, days.Select(d => Active(d, "TodayFrame")));
				Assert.Equal("×1", days[2].transform.Find("Quantity").GetComponent<Text>().text);

				// Assert.Single fails unless the user holds exactly one present, so the bonus is
				// the only present and it waits in the box.
				UserPresent present = Assert.Single(user.presents);
				Assert.Equal("ITEM", present.presentType);
				Assert.Equal(1, present.presentId);
				Assert.Equal("ログインボーナス 3日目", present.reason);
				Assert.Equal(3, user.loginDays);
				Assert.Equal("1", Shown("ReceivablePresentCount"));

				// closed, the notices open next
				Assert.True(game.Tap("LoginBonusUi.onClickClose"));
				// Both must hold in the same frame: the bonus object hidden and the notices dialog
				// open.
				Assert.True(game.RunUntil(() => !bonus.gameObject.activeSelf && Open<BaseDialogUi>("InformationDialog") != null));
				Assert.NotNull(GameObject.Find("InformationUi"));
			}
		}

		[Fact]
		public void NoLoginBonusTwiceADay()
		{
			using (var game = new GameHarness())
			{
				// lastLoginMs set to now puts this login on the same day as the last one, so no
				// bonus is due and loginDays stays 1.
				ServerUser user = game.BootToHome("Momo", u => { u.loginDays = 1; u.lastLoginMs = Clock.NowMs; });
				Assert.True(game.RunUntil(() => Open<BaseDialogUi>("InformationDialog") != null), "the notices did not open");
				// Bonus dialogs may exist but none may be open; Assert.All also passes on an empty
				// array.
				Assert.All(Object.FindObjectsOfType<LoginBonusUi>(), b => Assert.False(b.IsOpen));
				Assert.Empty(user.presents);
				Assert.Equal(1, user.loginDays);
				Assert.Null(GameObject.Find("ReceivablePresentCount"));
			}
		}

		[Fact]
		public void OptionsChangeTheVolumesAndImageQualityKeptAcrossARestart()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Momo");
				Assert.True(game.Tap("HomeUi.OnClickOption"));
				Assert.True(game.RunUntil(() => Open<OptionMenu>("OptionMenu") != null));

				Assert.True(game.Tap("OptionMenu.OnClickSoundSetting"));
				Assert.True(game.RunUntil(() => Open<SoundSettingDialog>("SoundSettingDialog") != null));
				Slider bgm = GameObject.Find("BgmSlider").GetComponent<Slider>();
				Assert.Equal(1f, bgm.value);
				// Setting Slider.value fires its onValueChanged, which is how the volumes reach
				// AtomSoundManager without any tap.
				bgm.value = 0.3f;
				GameObject.Find("SeSlider").GetComponent<Slider>().value = 0.5f;
				Assert.Equal(0.3f, AtomSoundManager.BgmVolume);
				Assert.Equal(0.5f, AtomSoundManager.SeVolume);
				Assert.True(game.Tap("SoundSettingDialog.OnClickClose"));
				Assert.True(game.RunUntil(() => GameObject.Find("SoundSettingDialog") == null));

				Assert.True(game.Tap("OptionMenu.OnClickImageQuality"));
				Assert.True(game.RunUntil(() => Open<ImageQualityDialog>("ImageQualityDialog") != null));
				// The selected quality's button is not interactable; choosing Low moves that state
				// from Middle to Low.
				Assert.False(GameObject.Find("ImageQualityMiddle").GetComponent<Button>().interactable);
				GameObject.Find("ImageQualityLow").GetComponent<Button>().onClick.Invoke();
				Assert.Equal(OptionManager.ImageQuality.Low, OptionManager.ImageQualityOption);
				Assert.False(GameObject.Find("ImageQualityLow").GetComponent<Button>().interactable);
				Assert.True(GameObject.Find("ImageQualityMiddle").GetComponent<Button>().interactable);
				Assert.True(game.Tap("ImageQualityDialog.OnClickClose"));
				Assert.True(game.Tap("OptionMenu.OnClickClose"));
				Assert.True(game.RunUntil(() => GameObject.Find("OptionMenu") == null));

				// The restart boots from what was saved, so equal values afterwards show that the
				// options persisted.
				game.Restart();
				BootSavedPlayerToHome(game);
				Assert.Equal(0.3f, AtomSoundManager.BgmVolume);
				Assert.Equal(0.5f, AtomSoundManager.SeVolume);
				Assert.Equal(OptionManager.ImageQuality.Low, OptionManager.ImageQualityOption);
				Assert.True(game.Tap("HomeUi.OnClickOption"));
				Assert.True(game.Tap("OptionMenu.OnClickSoundSetting"));
				Assert.True(game.RunUntil(() => Open<SoundSettingDialog>("SoundSettingDialog") != null));
				Assert.Equal(0.3f, GameObject.Find("BgmSlider").GetComponent<Slider>().value);
			}
		}

		[Fact]
		public void InformationListsTheServersNoticesByTab()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Momo");
				Assert.True(game.Tap("HomeUi.OnClickInfomation"));
				game.WaitForScene(SceneID.Information);

				InformationData[] notices = GameObject.Find("InformationArea").GetComponentsInChildren<InformationData>();
				// The server's two notices, both unread with their newIcon on.
				Assert.Equal(new[] { "サービス開始のお知らせ", "レジェンドガシャ開催中" }, notices.Select(n => n.transform.Find("Title").GetComponent<Text>().text));
				Assert.All(notices, n => Assert.True(Active(n, "newIcon")));

				// a notice opened shows its message; closed, it is read and its message goes with it
				Assert.Null(Sentai.Host.Controls.Press(notices[0].gameObject));
				game.RunFor(1);
				Assert.Equal("レジェンドウォーズへようこそ！", Shown("InformationMainText"));
				Assert.Null(Sentai.Host.Controls.Press(GameObject.Find("InformationCloseButton")));
				game.RunFor(1);
				// Closing removes the detail and its text; only the opened notice is marked read,
				// so the second keeps its newIcon.
				Assert.Null(GameObject.Find("InformationDetail"));
				Assert.Null(GameObject.Find("InformationMainText"));
				Assert.False(Active(notices[0], "newIcon"));
				Assert.True(Active(notices[1], "newIcon"));

				// the event tab holds the event notice only; the other tab none
				GameObject.Find("Tab" + (int)InformationUi.Tabs.EventInformation).GetComponent<Button>().onClick.Invoke();
				game.RunFor(1);
				// The list is read through InfoData.title here, not through the shown texts.
				Assert.Equal(new[] { "サービス開始のお知らせ" }, GameObject.Find("InformationArea").GetComponentsInChildren<InformationData>().Select(n => n.InfoData.title));
				Assert.Null(GameObject.Find("NoneInformation"));
				GameObject.Find("Tab" + (int)InformationUi.Tabs.Other).GetComponent<Button>().onClick.Invoke();
				game.RunFor(1);
				// An empty tab lists nothing and shows NoneInformation instead.
				Assert.Empty(GameObject.Find("InformationArea").GetComponentsInChildren<InformationData>());
				Assert.NotNull(GameObject.Find("NoneInformation"));

				Assert.True(game.Tap("InformationUi.OnClickClose"));
				game.WaitForScene(SceneID.Home);
				Assert.Equal("Momo", Shown("UserName"));
			}
		}
			[Fact]
		public void BannerScrolledToTheEventOpensItsNotice()
		{
			using (var game = new GameHarness())
			{
				game.BootToHome("Momo");
				Assert.NotNull(GameObject.Find("BannerRightButton"));
				// RunFor lets the banner scroll run before the banner itself is tapped.
				Assert.True(game.Tap("HomeUi.OnClickBannerLeft"));
				game.RunFor(0.6f);
				Assert.True(game.Tap("HomeUi.OnClickBanner"));
				game.WaitForScene(SceneID.Information);
				game.RunFor(1);
				// The tap opens the information scene with the scrolled-to banner's notice already
				// open, its detail naming that notice.
				Assert.Equal("新カード登場！", Shown("InformationMainText"));
				Assert.Equal("レジェンドガシャ開催中", GameObject.Find("InformationDetail").GetComponent<InformationData>().InfoData.title);
			}
		}
	}
}
