using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Sentai.Host;
using Sentai.Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sentai.Tests
{
	public class ShopTests
	{
		const string Gem60 = "com.example.herogame.gem60";

		static ServerUser ToShop(GameHarness game, string name)
		{
			ServerUser user = game.BootToHome(name);
			Assert.True(game.Tap("HomeUi.OnClickShop"));
			game.WaitForScene(SceneID.Shop);
			return user;
		}

		static ShopItemData Product(GameHarness game, System.Func<ShopItemData, bool> which)
		{
			ShopItemData found = null;
			Assert.True(game.RunUntil(() => (found = Object.FindObjectsOfType<ShopItemData>().FirstOrDefault(d => d.gameObject.activeInHierarchy && which(d))) != null), "product not shown");
			return found;
		}

		// Taps a product, then the product dialog's purchase button.
		static void Buy(GameHarness game, ShopItemData product)
		{
			product.PressEvent();
			game.RunFor(0.5f);
			Assert.True(game.Tap("ProductDialogUi.OnClickPurchase"));
		}

		/// <summary>
		/// The tab's index is the event id's place in the event list. An absent id gives -1, no
		/// ShopTab-1 is found, and the click throws.
		/// </summary>
		static void TabTo(GameHarness game, int eventId)
		{
			int index = ShopItemManager.GetEventIdList().IndexOf(eventId);
			GameObject.Find("ShopTab" + index).GetComponent<Button>().onClick.Invoke();
			game.RunFor(0.5f);
		}

		static SystemDialog WaitForDialog(GameHarness game)
		{
			Assert.True(game.RunUntil(() => SystemDialog.IsOpen), "no dialog");
			return Object.FindObjectOfType<SystemDialog>();
		}

		static string Texts(Component c)
		{
			return string.Join("|", c.GetComponentsInChildren<Text>(true).Select(t => t.text));
		}

		static void CloseDialog(GameHarness game, SystemDialog dialog)
		{
			dialog.GetComponentsInChildren<Button>().First(b => b.gameObject.activeInHierarchy).onClick.Invoke();
			game.RunFor(1f);
		}

		[Fact]
		public void BuyingGoodsWithGemsTakesTheGemsAndGivesTheGoods()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = ToShop(game, "Midori");
				int gems = user.header.gemQuantity, tickets = user.Item(5);
				ShopItemData ticket = Product(game, d => d.IsGoods() && d.Goods.shopId == 103);
				// The first non-empty text of the product is its name.
				Assert.Equal("ガシャチケット", Texts(ticket).Split('|').First(t => t.Length > 0));

				// After a tab switch, the first tap on a product opens its dialog, which names its price.
				TabTo(game, 2);
				// Tab 0 is left and entered again so the press below is the first after a switch.
				// The product is then looked up afresh.
				TabTo(game, 0);
				ticket = Product(game, d => d.IsGoods() && d.Goods.shopId == 103);
				Assert.Null(Controls.Press(ticket.gameObject));
				game.RunFor(0.5f);
				ProductDialogUi dialog = Object.FindObjectOfType<ProductDialogUi>();
				Assert.True(dialog != null && dialog.IsOpen, "the product dialog did not open");
				Assert.Contains("【Vジェム】を25個消費して購入します", Texts(dialog));
				// The purchase is pressed through the same text command a player's session would
				// send.
				Assert.True(Controls.Line("press PurchaseButton"));
				SystemDialog done = WaitForDialog(game);
				Assert.Contains("ガシャチケットを1個購入しました。", Texts(done));
				// The price shown above is taken once: 100 gems become 75.
				Assert.Equal(gems - 25, user.header.gemQuantity);
				Assert.Equal(tickets + 1, user.Item(5));

				CloseDialog(game, done);
				// The header's gem counter is updated only after the dialog closes, hence the
				// wait.
				Assert.True(game.RunUntil(() => Texts(Object.FindObjectOfType<UserInfoDispUi>()).Contains((gems - 25).ToString())));
				// The client's own item count follows the server's.
				Assert.Equal(tickets + 1, PlayerManager.GetItemCount(5));
			}
		}

		// Too few gems: the server refuses with ERR_SHOP_GEM, the game opens its shop introduction and nothing changes;
		// its purchase button leads to the gem tab, where a purchase asks the birthday first and, unpaid, ends cancelled.
		[Fact]
		public void NotEnoughGemsLeadsToTheGemShopWhereAnUnpaidPurchaseGivesNothing()
		{
			using (var game = new GameHarness())
			{
				ServerUser user = ToShop(game, "Kiiro");
				// 10 gems are below the 25 the same product costs in the gem purchase test, so the
				// server refuses it.
				game.Server.WithState(u => user.header.gemQuantity = 10);
				Buy(game, Product(game, d => d.IsGoods() && d.Goods.shopId == 103));
				Assert.True(game.RunUntil(() => ShopIntroductionDialog.IsOpen));
				Assert.False(SystemDialog.IsOpen);
				Assert.Equal(10, user.header.gemQuantity);
				// No SHOP_103 purchase is counted when the server refuses.
				Assert.Equal(0, user.Count("SHOP_103"));

				Assert.True(game.Tap("ShopIntroductionDialog.OnClickPurchase"));
				ShopItemData gem60 = Product(game, d => d.IsBilling() && d.Billing.platformProductId == Gem60);
				Assert.Contains("￥120", Texts(gem60));

				Buy(game, gem60);
				BirthdayDialog birthday = Object.FindObjectOfType<BirthdayDialog>();
				Assert.True(birthday.IsOpen);
				Dropdown[] fields = birthday.GetComponentsInChildren<Dropdown>(true);
				// Indexes count from 0: month index 1 with day index 29 asks for 30 February, and
				// OK leaves the dialog open.
				fields[1].value = 1;
				fields[2].value = 29;
				Assert.True(game.Tap("BirthdayDialog.OnClickOk"));
				Assert.True(birthday.IsOpen);
				// The year list starts at 1900, so index 90 is 1990. Month index 4 and day index 9
				// give 10 May, as the confirmation shows.
				fields[0].value = 1990 - 1900;
				fields[1].value = 4;
				fields[2].value = 9;
				Assert.True(game.Tap("BirthdayDialog.OnClickOk"));
				game.RunFor(0.5f);
				BirthdayConfirmationDialog confirm = Object.FindObjectOfType<BirthdayConfirmationDialog>();
				Assert.True(confirm.IsOpen);
				Assert.Contains("1990年5月10日", Texts(confirm));
				Assert.True(game.Tap("BirthdayConfirmationDialog.OnClickYes"));

				// With no paid answer set for the store, the purchase ends cancelled.
				SystemDialog cancelled = WaitForDialog(game);
				Assert.Contains("購入キャンセル", Texts(cancelled));
				Assert.Equal("1990/05/10", user.birthday);
				// A birthday in 1990 is an adult's, so no parental consent is asked.
				Assert.DoesNotContain(Object.FindObjectsOfType<ParentalConsentDialog>(), d => d.IsOpen);
				Assert.Equal(0, user.header.payGemQuantity);
				Assert.Equal(10, user.header.gemQuantity);
				CloseDialog(game, cancelled);
				// A cancelled purchase must leave no interrupted billing for the next start to
				// resume.
				Assert.False(BillingManager.IsResponseInterruption());
			}
		}

		// A minor gives the birthday and is asked for parental consent; an order the store and the server answer paid
		// grants its gems once: the same order again is refused.
		[Fact]
		public void GemsArePaidOnlyWhenTheStoreAndTheServerAnswerPaid()
		{
			using (var game = new GameHarness())
			{
				// The paid answer is static and would outlive this test; finally clears it whether
				// the asserts pass or not.
				try
				{
					ServerUser user = ToShop(game, "Momo");
					TabTo(game, 2);
					ShopItemData gem60 = Product(game, d => d.IsBilling() && d.Billing.platformProductId == Gem60);

					// The store answers this order id paid. The server grants gems only when it
					// too holds the order as paid.
					BillingManager.StoreAnswersPaidForTests = "GPA.0001";
					Buy(game, gem60);
					BirthdayDialog birthday = Object.FindObjectOfType<BirthdayDialog>();
					// Only the year is set; month and day stay at their first entries, giving 1
					// January 2012, a minor.
					birthday.GetComponentsInChildren<Dropdown>(true)[0].value = 2012 - 1900;
					Assert.True(game.Tap("BirthdayDialog.OnClickOk"));
					game.RunFor(0.5f);
					Assert.True(game.Tap("BirthdayConfirmationDialog.OnClickYes"));
					Assert.True(game.RunUntil(() => Object.FindObjectsOfType<ParentalConsentDialog>().Any(d => d.IsOpen)));
					Assert.Equal("2012/01/01", user.birthday);
					// The order is marked paid on the server before consent, since the grant is
					// checked after consent.
					game.Server.MarkOrderPaid("GPA.0001", Gem60);
					Assert.True(game.Tap("ParentalConsentDialog.OnClickConsent"));
					Assert.True(game.RunUntil(() => user.header.payGemQuantity == 60));
					// Client and server both end at 60 paid gems from 0.
					Assert.True(game.RunUntil(() => PlayerManager.UserGem.payGemQuantity == 60));
					Assert.False(BillingManager.IsResponseInterruption());

					// The birthday is already known, so only consent is asked. The store answers
					// the same order id again and the server refuses it.
					Buy(game, Product(game, d => d.IsBilling() && d.Billing.platformProductId == Gem60));
					Assert.True(game.RunUntil(() => Object.FindObjectsOfType<ParentalConsentDialog>().Any(d => d.IsOpen)));
					Assert.True(game.Tap("ParentalConsentDialog.OnClickConsent"));
					Assert.Contains("購入を確認できませんでした。", Texts(WaitForDialog(game)));
					// The repeat adds nothing: still 60.
					Assert.Equal(60, user.header.payGemQuantity);
				}
				finally
				{
					BillingManager.StoreAnswersPaidForTests = null;
				}
			}
		}

		// Each shop the server fills has its tab; the tab left unfilled is hidden with its name and can't be pressed,
		// nor can the product dialog's purchase, its window scaled to nothing, before a product is chosen.
		[Fact]
		public void TheShopListsOnlyItsFilledTabsAndNoPurchaseBeforeAProduct()
		{
			using (var game = new GameHarness())
			{
				ToShop(game, "Aoi");
				Product(game, d => d.IsGoods());
				// The screen is described once; the asserts below up to the last check this one
				// snapshot.
				string screen = Controls.Describe();
				Assert.Contains("Button ShopTab2 \"第1章交換所\"", screen);
				Assert.DoesNotContain("ShopTab3", screen);
				// transform.Find reaches the inactive tab, so the hidden tab exists yet a press of
				// it is refused with a reason.
				Assert.NotNull(Controls.Press(Object.FindObjectOfType<ShopUi>().transform.Find("ShopTab3").gameObject));
				Assert.DoesNotContain("PurchaseButton", screen);
				// nor the blanks the engine would make for its unset buttons, the web view's close or the loading tips
				foreach (string blank in new[] { "Button backButton", "Button purchaseButton", "webViewCloseButton", "\"Tips\"" })
					Assert.DoesNotContain(blank, screen);
				// GameObject.Find returns the purchase button, so it is active; the press is
				// refused only because its window has zero scale.
				Assert.Equal("it is scaled to nothing", Controls.Press(GameObject.Find("PurchaseButton")));
			}
		}

		// The player searches another by friend id and sends a request; the other accepts; of two requests received, the
		// player approves one and denies the other by their rows; both friends show in the list.
		[Fact]
		public void FriendRequestAcceptedShowsInTheList()
		{
			using (var game = new GameHarness())
			{
				ServerUser other = game.Server.Users.Create("Aoi", true);
				ServerUser midori = game.Server.Users.Create("Midori", true), kuro = game.Server.Users.Create("Kuro", true);
				// Both other players have sent a request to the new player before it boots, so two
				// requests wait for it.
				ServerUser user = game.BootToHome("Shiro", u => { midori.sentRequests.Add(u.Uid); kuro.sentRequests.Add(u.Uid); });
				Assert.True(game.Tap("HomeUi.OnClickFriend"));
				game.WaitForScene(SceneID.Friend);

				GameObject.Find("SearchText").GetComponent<InputField>().text = other.header.friendId;
				Assert.True(game.Tap("FriendUi.OnClickSearch"));
				FriendSearchDialogUi search = null;
				Assert.True(game.RunUntil(() => (search = Object.FindObjectOfType<FriendSearchDialogUi>()) != null && search.IsOpen));
				Assert.Contains("Aoi", Texts(search));
				Assert.Null(Controls.Press(GameObject.Find("RequestButton")));
				// The search dialog closes and the client's sent list holds exactly the one
				// request.
				Assert.True(game.RunUntil(() => !search.IsOpen && PlayerManager.SendFriendList.Count == 1));
				Assert.Contains(other.Uid, user.sentRequests);
				Assert.Contains(Object.FindObjectsOfType<FriendData>(), d => d.gameObject.activeInHierarchy && Texts(d).Contains("Aoi"));

				// Flag 1 accepts; the friendship is then kept on both sides.
				Respond(game, other, user, 1);
				Assert.Contains(user.Uid, other.friends);
				Assert.Contains(other.Uid, user.friends);

				Assert.Null(Controls.Press(GameObject.Find("ReceiveRequestButton")));
				// Approving Midori leaves one received request, which is Kuro's.
				Assert.Null(Press(Shown().First(d => Texts(d).Contains("Midori")), "ApprovalButton"));
				Assert.True(game.RunUntil(() => PlayerManager.ReceiveFriendList.Count == 1, 10f));
				game.RunFor(0.5f);
				// Single fails unless exactly one Kuro row is listed.
				Assert.Null(Press(Shown().Single(d => Texts(d).Contains("Kuro")), "DenialButton"));
				Assert.True(game.RunUntil(() => PlayerManager.ReceiveFriendList.Count == 0, 10f));
				Assert.Contains(midori.Uid, user.friends);
				Assert.DoesNotContain(kuro.Uid, user.friends);
				// A denial also removes the request from the sender's side.
				Assert.Empty(kuro.sentRequests);

				Assert.True(game.Tap("FriendUi.OnClickClose"));
				game.WaitForScene(SceneID.Home);
				Assert.True(game.Tap("HomeUi.OnClickFriend"));
				game.WaitForScene(SceneID.Friend);
				Assert.Contains(Object.FindObjectsOfType<FriendData>(), d => d.gameObject.activeInHierarchy && Texts(d).Contains("Aoi"));
				// The list's count shows 2: Aoi and Midori.
				Assert.Contains("2", Texts(Object.FindObjectOfType<FriendUi>()).Split('|'));
			}
		}

		// The players listed on the Friend screen.
		static FriendData[] Shown()
		{
			return Object.FindObjectsOfType<FriendData>().Where(d => d.gameObject.activeInHierarchy).ToArray();
		}

		// Presses a listed player's button by its name.
		static string Press(FriendData row, string button)
		{
			return Controls.Press(row.transform.Find(button).gameObject);
		}

		// A search for an unknown id shows the game's error and no request is kept; a request sent from the recommended
		// list leaves the rest of that list shown, and cancelled from the sent list empties it; back on the friend list its
		// option shows again; a request answered no makes no friends.
		[Fact]
		public void UnknownIdCancelledAndRefusedRequestsMakeNoFriends()
		{
			using (var game = new GameHarness())
			{
				ServerUser other = game.Server.Users.Create("Kuro", true);
				game.Server.Users.Create("Midori", true);
				ServerUser user = game.BootToHome("Gin");
				Assert.True(game.Tap("HomeUi.OnClickFriend"));
				game.WaitForScene(SceneID.Friend);

				GameObject.Find("SearchText").GetComponent<InputField>().text = "NO-SUCH-ID";
				Assert.True(game.Tap("FriendUi.OnClickSearch"));
				// A failed search sends no request.
				Assert.Contains("見つかりませんでした", Texts(WaitForDialog(game)));
				Assert.Empty(user.sentRequests);

				Assert.True(game.Tap("FriendUi.OnClickRecommendUser(2)"));
				Assert.True(game.RunUntil(() => Shown().Any(d => Texts(d).Contains("Midori")), 10f));
				Assert.Null(Press(Shown().First(d => Texts(d).Contains("Kuro")), "RequestButton"));
				Assert.True(game.RunUntil(() => PlayerManager.SendFriendList.Count == 1, 10f));
				game.RunFor(0.5f);
				Assert.Contains(Shown(), d => Texts(d).Contains("Midori"));
				// Only the requested player leaves the recommended list.
				Assert.DoesNotContain(Shown(), d => Texts(d).Contains("Kuro"));
				Assert.Contains(other.Uid, user.sentRequests);

				Assert.True(game.Tap("FriendUi.OnClickSendRequest(3)"));
				game.RunFor(0.5f);
				Assert.True(Texts(Shown().Single()).Contains("Kuro"));
				Assert.Null(Press(Shown().Single(), "CancelButton"));
				Assert.True(game.RunUntil(() => PlayerManager.SendFriendList.Count == 0, 10f));
				game.RunFor(0.5f);
				Assert.Empty(Shown());
				Assert.Equal(FriendUi.ShowType.SENDED, Object.FindObjectOfType<FriendUi>().CurrentShow);
				Assert.Empty(user.sentRequests);
				Assert.True(game.Tap("FriendUi.OnClickFriendList(1)"));
				Assert.NotNull(GameObject.Find("OptionButton"));

				// The request is put back straight into the server's state so the other player has
				// one to refuse.
				Assert.True(game.Server.WithState(u => u.Find(user.Uid).sentRequests.Add(other.Uid)));
				// Flag 2 refuses: the request goes and no friendship is made.
				Respond(game, other, user, 2);
				Assert.Empty(user.sentRequests);
				Assert.Empty(user.friends);
				Assert.Empty(other.friends);
			}
		}

		// The other player answers the request through the server as its client would.
		static void Respond(GameHarness game, ServerUser other, ServerUser requester, int respondFlag)
		{
			// The same command pack a client sends, as the other player with its own uid and uuid.
			var pack = new JObject
			{
				["uid"] = other.Uid, ["uuid"] = other.uuid,
				["commands"] = new JArray(new JObject { ["className"] = "FriendAction", ["methodName"] = "respondFriend", ["friendUid"] = requester.Uid, ["respondFlag"] = respondFlag }),
			};
			// The request is packed with no password; the answer comes back packed with
			// ConnectPassword.
			byte[] answer = GameServer.Unzip(game.Server.Answer(GameServer.Zip(Encoding.UTF8.GetBytes(pack.ToString()), null, "request")), GameServer.ConnectPassword);
			// errorType 0 is taken as success; any other value fails the test.
			Assert.Equal(0, (int)JObject.Parse(Encoding.UTF8.GetString(answer))["returnData"][0]["errorDto"]["errorType"]);
		}
	}
}
