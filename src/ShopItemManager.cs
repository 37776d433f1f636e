/*
 * Keeps, in one singleton instance, the shop list last received from the server and the billing
 * products read from master data. The show requests queue an API call with UpdateShop as handler,
 * which replaces the cached list with the response; the lookups below only read that cache, so
 * before any response they see no shops. Purchases hand their response to the caller instead.
 * BillingList stays empty until LoadBillingItems runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// ショップの商品(ゲーム内通貨で買うもの)と課金商品の管理
	/// </summary>
	public class ShopItemManager
	{
		/// <summary>
		/// goodsInfo/valueInfo/limitedInfoの中身
		/// </summary>
		[Serializable]
		public class ItemJson
		{
			public string type;
			public int id;
			public int quantity;
		}

		private List<ShopDto> shopDtoList = new List<ShopDto>();
		private List<MBilling> billingList = new List<MBilling>();

		/// <summary>
		/// Instances are reached only through Singleton&lt;ShopItemManager&gt;.Instance.
		/// </summary>
		private ShopItemManager() {}

		private static ShopItemManager Instance
		{
			get { return Singleton<ShopItemManager>.Instance; }
		}

		public static List<ShopDto> ShopDtoList
		{
			get { return Instance.shopDtoList; }
		}

		/// <summary>
		/// この端末のストアで扱う有効な課金商品
		/// </summary>
		public static List<MBilling> BillingList
		{
			get { return Instance.billingList; }
		}

		/// <summary>
		/// 課金マスターから端末のプラットフォームの有効な商品を読む
		/// </summary>
		public static void LoadBillingItems()
		{
			// Every platform other than the iPhone player, editor and desktop included, is treated
			// as android.
			string platform = Application.platform.ToString() == "IPhonePlayer" ? "ios" : "android";
			List<MBilling> all = MasterDataBilling.GetAllBillingData();
			List<MBilling> list = new List<MBilling>();
			for (int i = 0; all != null && i < all.Count; i++)
			{
				MBilling billing = all[i];
				// Kept only when enableFlag is 1 and the platform is empty (any platform) or
				// matches ignoring case, so "iOS" passes on an iPhone.
				if (billing.enableFlag == 1 && (string.IsNullOrEmpty(billing.platform) || string.Equals(billing.platform, platform, StringComparison.OrdinalIgnoreCase)))
				{
					list.Add(billing);
				}
			}
			// Ascending price, so prices 980, 120, 480 become 120, 480, 980.
			list.Sort((a, b) => a.price - b.price);
			// A new list is assigned rather than edited, so a reload drops products no longer
			// enabled.
			Instance.billingList = list;
		}

		public static void ReqeustShowGoods(Action complete)
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete, null);
			Api.AddReqeustQueueData<ShopForm>(pack, new ShowGoodsDto(), UpdateShop);
			Api.StartReqeustQueuePack(pack);
		}

		public static void ReqeustShowEventGoods(Action complete, int eventId)
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete, null);
			ShowEventGoodsDto requestDto = new ShowEventGoodsDto();
			requestDto.eventIds = new List<int>() { eventId };
			Api.AddReqeustQueueData<ShopForm>(pack, requestDto, UpdateShop);
			Api.StartReqeustQueuePack(pack);
		}

		/// <summary>
		/// 商品購入。購入結果を受けてから所持品を取り直し、completeを呼ぶ
		/// </summary>
		public static void ReqeustBuyGoods(long shopId, int quantity, Action complete, Action<ShopForm> buyComplete)
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete, null);
			BuyGoodsDto requestDto = new BuyGoodsDto();
			requestDto.shopId = shopId;
			requestDto.quantity = quantity;
			// The buy response goes to buyComplete, not UpdateShop, so a purchase leaves the
			// cached shop list as it was.
			Api.AddReqeustQueueData<ShopForm>(pack, requestDto, buyComplete);
			// User info and items are added to the same pack after the purchase request, so both
			// are fetched again with it.
			PlayerManager.LoadUserInfo(pack);
			PlayerManager.LoadUserItem(pack);
			Api.StartReqeustQueuePack(pack);
		}

		private static void UpdateShop(ShopForm shopForm)
		{
			// A response without a shop list leaves an empty list rather than null, so
			// GetShopCount and the finders never meet null.
			List<ShopDto> list = shopForm.listShopDto != null ? shopForm.listShopDto : new List<ShopDto>();
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].listGoodsDto != null)
				{
					// Goods in each shop are ordered by ascending listOrder; a shop whose goods
					// list is null keeps it null.
					list[i].listGoodsDto.Sort((a, b) => a.listOrder - b.listOrder);
				}
			}
			Instance.shopDtoList = list;
		}

		public static int GetShopCount()
		{
			return Instance.shopDtoList.Count;
		}

		public static List<int> GetEventIdList()
		{
			// One entry per cached shop in order; two shops with the same eventId give it twice.
			return Instance.shopDtoList.ConvertAll(x => x.eventId);
		}

		public static ShopDto GetGoodsListFromEventId(int eventId)
		{
			// The first shop with that eventId, or null when none matches.
			return Instance.shopDtoList.Find(x => x.eventId == eventId);
		}

		public static string GetShopNameFromEventId(int eventId)
		{
			ShopDto shop = GetGoodsListFromEventId(eventId);
			return shop != null ? shop.name : string.Empty;
		}

		/// <summary>
		/// 支払いに使うアイテムのID
		/// </summary>
		public static List<int> GetItemIdList()
		{
			List<int> ids = new List<int>();
			// valueInfo is read as one ItemJson, unlike goodsInfo's array; only "ITEM" entries
			// count, each ID once.
			ForEachGoods(goods => AddItemId(ids, JsonUtility.DeserializeJson<ItemJson>(goods.valueInfo)));
			return ids;
		}

		/// <summary>
		/// 商品として手に入るアイテムのID
		/// </summary>
		public static List<int> GetGoodsItemIdList()
		{
			List<int> ids = new List<int>();
			ForEachGoods(goods =>
			{
				// An array, so one goods can yield several IDs; a null result adds nothing.
				ItemJson[] items = JsonUtility.DeserializeJson<ItemJson[]>(goods.goodsInfo);
				for (int i = 0; items != null && i < items.Length; i++)
				{
					AddItemId(ids, items[i]);
				}
			});
			return ids;
		}

		private static void ForEachGoods(Action<GoodsDto> action)
		{
			foreach (ShopDto shop in Instance.shopDtoList)
			{
				if (shop.listGoodsDto == null)
				{
					continue;
				}
				foreach (GoodsDto goods in shop.listGoodsDto)
				{
					action(goods);
				}
			}
		}

		private static void AddItemId(List<int> ids, ItemJson item)
		{
			// Types other than "ITEM" are ignored, and Contains keeps each ID once.
			if (item != null && item.type == "ITEM" && !ids.Contains(item.id))
			{
				ids.Add(item.id);
			}
		}
	}
}
