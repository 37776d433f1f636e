/*
 * Shows a web page inside the area of this object's RectTransform. Update recomputes the screen
 * margins around that area every frame and applies them. Open lowers the frame rate and loads a
 * URL, and Close hides the page and restores the saved rate.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Sentai
{
	public class InformationWebView : CustomMonoBehaviour
	{
		[SerializeField]
		private RectTransform leftObject;

		[SerializeField]
		private RectTransform topObject;

		[SerializeField]
		private RectTransform rightObject;

		[SerializeField]
		private RectTransform bottomObject;

		/// <summary>
		/// 幅サイズ
		/// </summary>
		private int left = 0;
		private int top = 0;
		private int right = 0;
		private int bottom = 0;

		private int oldFrameRate = 0;

		private bool isOpen = false;
		public bool IsOpen
		{
			get{
				return isOpen;
			}
		}

		private void Update()
		{
			CanvasScaler scaler = UIManager.UiSsOverlayRootCanvas.GetComponent<CanvasScaler>();

			int width = ScreenManager.width;
			int height = ScreenManager.height;

			var cornor = new Vector3[4];
			var rt = GetComponent<RectTransform>();
			rt.GetWorldCorners(cornor);

			// Corners come back bottom-left, top-left, top-right, bottom-right, so each margin is
			// a distance to a screen edge; e.g. screen width 1080 and bottom-right x 1000 give a
			// right margin of 80.
			left = (int)cornor[0].x;
			right = (int)(width-cornor[3].x);
			top = (int)(height-cornor[1].y);
			bottom = (int)(cornor[0].y);


			var webview = GetComponent<WebViewObject>();
			webview.SetMargins(left, top, right, bottom);
		}

		public IEnumerator Open(string url)
		{
			//webを開いている間は10に
			oldFrameRate = Application.targetFrameRate;
			Application.targetFrameRate = 10;
			yield return new WaitForSeconds(1f);
			WebViewObject webview = GetComponent<WebViewObject>();
			webview.Init(delegate (string msg) {
				SceneChangeManager.jump(msg);
				Debug.Log(msg);
			}, false);
			webview.LoadURL(PlayerManager.AddURLParameter(url));

			webview.SetMargins(left, top, right, bottom);

			webview.SetVisibility(true);
			yield return new WaitForSeconds(1f);

			isOpen = true;
		}

		public IEnumerator Close()
		{
			yield return new WaitForSeconds(1f);
			WebViewObject webview = GetComponent<WebViewObject>();
			webview.SetVisibility(false);
			yield return new WaitForSeconds(1f);
			// oldFrameRate stays 0 until Open has saved a rate, so in that case the frame rate is
			// left as it is.
			if (oldFrameRate != 0) {
				Application.targetFrameRate = oldFrameRate;
			}
			isOpen = false;
		}
	}
}
