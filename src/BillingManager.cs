/*
 * PurchaseProduct saves the product ID to PlayerPrefs before it talks to the store, and saves the
 * order ID once one exists, so a run cut off mid-purchase leaves a marker that EvaluatePending can
 * pick up later. When StoreAnswersPaidForTests is empty, the marker is cleared and the purchase is
 * reported as cancelled. Otherwise InquireReceipt queues one server request with the order ID. Its
 * success path clears the marker and raises the receipt and purchase events; its failure path
 * raises a purchase failure, or the no-result event for a re-check.
 */
using System;
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// ストア課金の窓口。ストアの支払い結果をサーバーのレシート照会に通し、結果をイベントで返す。
	/// この環境のストアは支払いを受け付けないため、購入はキャンセルとして返る
	/// </summary>
	public class BillingManager
	{
		/// <summary>
		/// テスト専用: ストアが支払い済みと答えるときの注文ID(既定はnullで未払い)
		/// </summary>
		public static string StoreAnswersPaidForTests = null;

		/// <summary>
		/// The presence of this key alone marks an interrupted purchase; the transaction key is
		/// written only after a paid order ID exists.
		/// </summary>
		private const string PendingProductKey = "BillingPendingProduct";
		private const string PendingTransactionKey = "BillingPendingTransaction";

		/// <summary>
		/// Success events carry the order ID plus either the built receipt or the server's message;
		/// failure, cancel and error events carry a text reason.
		/// </summary>
		public static event Action<string, string> PurchaseReceiptSucceededEvent;
		public static event Action<string> PurchaseReceiptFailedEvent;
		public static event Action<string, string> PurchaseSucceededEvent;
		public static event Action<string> PurchaseCancelEvent;
		public static event Action ReceiptEvaluationNoneSucceededEvent;
		public static event Action<string> ErrorEvent;
		public static event Action<string> ApplePurchaseFailedEvent;
		public static event Action AskToBuyEvent;

		/// <summary>
		/// 購入処理が結果を受け取る前に中断されたか
		/// </summary>
		public static bool IsResponseInterruption()
		{
			return PlayerPrefs.HasKey(PendingProductKey);
		}

		/// <summary>
		/// ストアに登録された商品の表示価格。ストアが知らない商品はnull
		/// </summary>
		public static string GetProductPrice(string productId)
		{
			// A product counts as known only if ShopItemManager.BillingList has an entry with the
			// same platformProductId. Its price is formatted with thousands separators, so 1200
			// becomes "￥1,200".
			MBilling billing = ShopItemManager.BillingList.Find(x => x.platformProductId == productId);
			return billing != null ? "￥" + billing.price.ToString("N0") : null;
		}

		public static void PurchaseProduct(string productId)
		{
			// Unknown products are rejected before any pending key is written, so they can never
			// show up as interrupted purchases.
			if (GetProductPrice(productId) == null)
			{
				if (ErrorEvent != null) ErrorEvent("unknown product: " + productId);
				return;
			}

			// The product is saved and flushed before the store step, so IsResponseInterruption
			// can detect a run that stops anywhere after this point.
			PlayerPrefs.SetString(PendingProductKey, productId);
			PlayerPrefs.Save();

			if (string.IsNullOrEmpty(StoreAnswersPaidForTests))
			{
				// The marker is cleared before the cancel event is raised, so a listener that
				// checks for interruption sees none.
				ClearPending();
				if (PurchaseCancelEvent != null) PurchaseCancelEvent("purchase was not paid");
				return;
			}

			string transactionId = StoreAnswersPaidForTests;
			// The order ID is persisted before the server inquiry, so an interrupted inquiry can
			// be replayed by EvaluatePending with the same ID.
			PlayerPrefs.SetString(PendingTransactionKey, transactionId);
			PlayerPrefs.Save();
			InquireReceipt(productId, transactionId, true);
		}

		/// <summary>
		/// 中断された購入の結果をストアとサーバーに問い合わせ直す
		/// </summary>
		public static void EvaluatePending()
		{
			if (!IsResponseInterruption())
			{
				return;
			}
			string productId = PlayerPrefs.GetString(PendingProductKey);
			string transactionId = PlayerPrefs.GetString(PendingTransactionKey, string.Empty);
			// A saved product with no order ID means the run stopped before any payment was
			// recorded, so the purchase is dropped and reported as having no result.
			if (string.IsNullOrEmpty(transactionId))
			{
				// ストアに支払いの記録が無い
				ClearPending();
				if (ReceiptEvaluationNoneSucceededEvent != null) ReceiptEvaluationNoneSucceededEvent();
				return;
			}
			InquireReceipt(productId, transactionId, false);
		}

		/// <summary>
		/// レシートをサーバーに照会し、付与されたら完了とする
		/// </summary>
		private static void InquireReceipt(string productId, string transactionId, bool isPurchase)
		{
			// The receipt built from the product and order IDs is only handed to
			// PurchaseReceiptSucceededEvent; the request itself carries just the order ID.
			string receipt = JsonUtility.SerializeJson(new { productId = productId, orderId = transactionId }, false);
			// This is filled by the request callback and read by the completion callback; if it is
			// still null, the purchase event gets an empty message.
			ShopForm result = null;
			RequestQueuePack pack = Api.CreateReqeustQueuePack(() =>
			{
				// The pending keys are cleared only on success. Neither failure branch below
				// removes them, so IsResponseInterruption keeps reporting the purchase afterwards.
				ClearPending();
				if (PurchaseReceiptSucceededEvent != null) PurchaseReceiptSucceededEvent(transactionId, receipt);
				if (PurchaseSucceededEvent != null) PurchaseSucceededEvent(transactionId, result != null ? result.message : string.Empty);
			}, (ErrorDto error) =>
			{
				string message = error != null ? error.errorMessage : string.Empty;
				// isPurchase separates a fresh purchase, which reports the server's error message,
				// from a re-check, which only raises the no-result event.
				if (isPurchase)
				{
					if (PurchaseReceiptFailedEvent != null) PurchaseReceiptFailedEvent(message);
				}
				else if (ReceiptEvaluationNoneSucceededEvent != null)
				{
					ReceiptEvaluationNoneSucceededEvent();
				}
			});
			InquireBillingAndroidDto requestDto = new InquireBillingAndroidDto();
			requestDto.orderId = transactionId;
			Api.AddReqeustQueueData<ShopForm>(pack, requestDto, (ShopForm form) => { result = form; });
			Api.StartReqeustQueuePack(pack);
		}

		private static void ClearPending()
		{
			PlayerPrefs.DeleteKey(PendingProductKey);
			PlayerPrefs.DeleteKey(PendingTransactionKey);
			PlayerPrefs.Save();
		}
	}
}
