/*
 * Shows a URL in a WebViewObject on this object, creating the component if needed. HTML text is
 * first written to a file in the temporary cache folder and opened through its file URI.
 */
using System;
using System.IO;
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// WebViewにURL、または渡されたHTMLを書き出したファイルを表示する
	/// </summary>
	public class PrepareHTMLWebView : CustomMonoBehaviour
	{
		private WebViewObject webView;

		/// <summary>
		/// The component is looked up or added only once and then reused for every open and close.
		/// </summary>
		private WebViewObject GetWebView()
		{
			if (webView == null)
			{
				webView = GetComponent<WebViewObject>();
				if (webView == null)
				{
					webView = gameObject.AddComponent<WebViewObject>();
				}
			}
			return webView;
		}

		/// <summary>
		/// HTMLを一時フォルダに書き出して開く
		/// </summary>
		public void OpenWebView(string htmlName, string strHTML, Action<string> callback, int left, int top, int right, int bottom)
		{
			// A file with the same name is overwritten on each open, and null HTML is written as
			// an empty file.
			string path = Path.Combine(Application.temporaryCachePath, htmlName);
			File.WriteAllText(path, strHTML ?? string.Empty);
			OpenWebView(new Uri(path).AbsoluteUri, callback, left, top, right, bottom);
		}

		public void OpenWebView(string url, Action<string> callback, int left, int top, int right, int bottom)
		{
			WebViewObject view = GetWebView();
			// Init runs on every open with a wrapper, so a null callback is allowed and messages
			// from the page go to the latest caller.
			view.Init((string msg) =>
			{
				if (callback != null)
				{
					callback(msg);
				}
			}, false);
			view.LoadURL(url);
			view.SetMargins(left, top, right, bottom);
			view.SetVisibility(true);
		}

		public void CloseWebView()
		{
			// Closing only hides the view; the component stays and is reused on the next open.
			if (webView != null)
			{
				webView.SetVisibility(false);
			}
		}
	}
}
