/*
 * Sends tracking events to the Adjust SDK using event tokens read from external constants; when no
 * token is found it only logs a warning and sends nothing.
 */
using UnityEngine;
using com.adjust.sdk;

namespace Sentai
{
	/// <summary>
	/// 計測イベントをAdjustへ送る
	/// </summary>
	public static class AdjustManager
	{
		/// <summary>
		/// 名前のイベントを送る。トークンは外部定数「AdjustToken_名前」
		/// </summary>
		public static void AddEvent(string eventName)
		{
			// An event named "Login" would need the constant "AdjustToken_Login"; the empty
			// default makes a missing entry fail the check below.
			string token = TextManager.GetExternalConstText("AdjustToken_" + eventName, string.Empty);
			if (string.IsNullOrEmpty(token))
			{
				Debug.LogWarning("Adjust token not found: " + eventName);
				return;
			}
			Adjust.trackEvent(new AdjustEvent(token));
		}

		/// <summary>
		/// 課金イベントを送る。商品のトークンが無ければ共通の課金トークンを使う
		/// </summary>
		public static void AddBillingEvent(string token, double price, string currency, string transactionId = null)
		{
			if (string.IsNullOrEmpty(token))
			{
				// The shared billing token also replaces a token passed as an empty string.
				token = TextManager.GetExternalConstText("AdjustToken_Billing", string.Empty);
			}
			if (string.IsNullOrEmpty(token))
			{
				Debug.LogWarning("Adjust billing token not found");
				return;
			}
			AdjustEvent adjustEvent = new AdjustEvent(token);
			adjustEvent.setRevenue(price, currency);
			if (!string.IsNullOrEmpty(transactionId))
			{
				adjustEvent.setTransactionId(transactionId);
			}
			Adjust.trackEvent(adjustEvent);
		}
	}
}
