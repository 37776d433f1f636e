/*
 * Builds the shop scene under its SceneRoot's overlay UI root. That covers the ShopUi with its
 * back button, scroll area, item template and four header tabs, then the product, birthday,
 * birthday confirmation and parental consent dialogs. Each tab's pieces go into five lists indexed
 * by tab number, so the lists keep the same length and order. ShopManager reaches everything
 * through the fields set at the end. Choices fills the birthday dropdowns with one option per
 * whole number in a range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai.Host.Scenes
{
	// The shop: a tab per shop (ShopTab0…, each wired to ShopUi.OnClickTab), a product per goods or gem product
	// (ShopItemData.PressEvent), the product dialog (ProductDialogUi.OnClickPurchase), and the birthday, birthday
	// confirmation and parental consent dialogs the gem purchase asks for.
	public static class ShopScene
	{
		/// <summary>
		/// The number of tabs built, and so the length of each of the five tab lists.
		/// </summary>
		const int Tabs = 4;

		public static void Build()
		{
			ShopManager manager = SceneBuilder.Add<ShopManager>("ShopManager");
			SceneRoot root = SceneBuilder.Root("Shop", manager);
			Transform uiRoot = root.SsOverlayUiRoot;

			ShopUi ui = SceneBuilder.Add<ShopUi>("ShopUi", uiRoot);
			SceneBuilder.Set(ui, "backButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("BackButton", ui.transform), ui.OnClickClose));
			GameObject shopBG = SceneBuilder.Object("ShopBG", ui.transform);
			SceneBuilder.Set(ui, "shopBG", shopBG);
			ShopScrollRect scroll = SceneBuilder.Add<ShopScrollRect>("ShopScroll", shopBG.transform);
			SceneBuilder.Set(ui, "shopArea", SceneBuilder.Object("ShopArea", scroll.transform));
			// ShopItem is made under ShopBG, not in ShopArea; it is the object stored as
			// shopPrefab.
			ShopItemData item = SceneBuilder.Add<ShopItemData>("ShopItem", shopBG.transform);
			SceneBuilder.Set(item, "legendiaIcon", SceneBuilder.Add<LegendiaIcon>("LegendiaIcon", item.transform));
			SceneBuilder.Set(ui, "shopPrefab", item.gameObject);
			SceneBuilder.Set(ui, "userInfoDispUi", SceneBuilder.Add<UserInfoDispUi>("UserInfo", ui.transform));
			var enableTabs = new List<GameObject>();
			var disableTabs = new List<GameObject>();
			var names = new List<Text>();
			var enableNames = new List<Text>();
			var saleIcons = new List<GameObject>();
			for (int i = 0; i < Tabs; i++)
			{
				// A copy taken on each pass so that each tab's lambda captures its own index.
				// Capturing i instead would make every tab call OnClickTab(4), the loop's final
				// value.
				int index = i;
				// the tab is its name: the game hides a tab it doesn't fill by hiding its name
				Button tab = SceneBuilder.OnClick(SceneBuilder.Add<Button>("ShopTab" + i, ui.transform), () => ui.OnClickTab(index));
				names.Add(tab.gameObject.AddComponent<Text>());
				enableTabs.Add(SceneBuilder.Object("Enable", tab.transform));
				enableNames.Add(SceneBuilder.Add<Text>("Name", enableTabs[i].transform));
				disableTabs.Add(SceneBuilder.Object("Disable", tab.transform));
				// SaleIcon starts inactive. In all five lists, entry i belongs to ShopTab i.
				saleIcons.Add(SceneBuilder.Object("SaleIcon", tab.transform, false));
			}
			SceneBuilder.Set(ui, "enableTabList", enableTabs);
			SceneBuilder.Set(ui, "disableTabList", disableTabs);
			SceneBuilder.Set(ui, "headerTabNameList", names);
			SceneBuilder.Set(ui, "headerEnableTabNameList", enableNames);
			SceneBuilder.Set(ui, "saleIcons", saleIcons);
			SceneBuilder.Set(ui, "billingBack", SceneBuilder.Object("BillingBack", ui.transform, false));

			// held shown with its window at scale zero: a tab change closes it before it was ever opened
			ProductDialogUi product = SceneBuilder.Dialog<ProductDialogUi>("ProductDialog", uiRoot);
			product.gameObject.SetActive(true);
			Transform window = product.transform.Find("Window");
			// Scale zero keeps the active window invisible until something scales it up.
			window.localScale = Vector3.zero;
			SceneBuilder.Set(product, "purchaseButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("PurchaseButton", window), product.OnClickPurchase));
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("CloseButton", window), product.OnClickClose);
			BirthdayDialog birthday = SceneBuilder.Dialog<BirthdayDialog>("BirthdayDialog", uiRoot);
			// Year options run from 1900 through the current year inclusive, so option k is year
			// 1900 + k. Month option k is month k + 1. Day always has 31 options, whatever the
			// month.
			SceneBuilder.Set(birthday, "yearDropdown", Choices("Year", birthday.transform, 1900, System.DateTime.Today.Year));
			SceneBuilder.Set(birthday, "monthDropdown", Choices("Month", birthday.transform, 1, 12));
			SceneBuilder.Set(birthday, "dayDropdown", Choices("Day", birthday.transform, 1, 31));
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("OkButton", birthday.transform), birthday.OnClickOk);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("CancelButton", birthday.transform), birthday.OnClickCancel);
			BirthdayConfirmationDialog confirmation = SceneBuilder.Dialog<BirthdayConfirmationDialog>("BirthdayConfirmationDialog", uiRoot);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("YesButton", confirmation.transform), confirmation.OnClickYes);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("NoButton", confirmation.transform), confirmation.OnClickNo);
			ParentalConsentDialog consent = SceneBuilder.Dialog<ParentalConsentDialog>("ParentalConsentDialog", uiRoot);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("ConsentButton", consent.transform), consent.OnClickConsent);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("DoNotBuyButton", consent.transform), consent.OnClickDoNotBuy);

			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "productDialogUi", product);
			SceneBuilder.Set(manager, "birthdayDialog", birthday);
			SceneBuilder.Set(manager, "birthdayConfirmationDialog", confirmation);
			SceneBuilder.Set(manager, "parentalConsentDialog", consent);
			// The shop's window tween is built on the ShopUi's own transform.
			SceneBuilder.Set(manager, "windowTweenUi", SceneBuilder.WindowTween(ui.transform));
		}

		static Dropdown Choices(string name, Transform parent, int first, int last)
		{
			Dropdown dropdown = SceneBuilder.Add<Dropdown>(name, parent);
			// The range includes last: first 1 and last 12 add 12 options. If last is below first,
			// nothing is added.
			for (int i = first; i <= last; i++) dropdown.options.Add(new Dropdown.OptionData(i.ToString()));
			return dropdown;
		}
	}
}
