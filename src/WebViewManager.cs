/*
 * Opens an embedded web view, from an HTML name and content or from a URL, inside on-screen
 * margins, and closes it through a single scene-level singleton. The static OpenWebView overloads
 * save the frame rate and set it to 10. They then show the window, back and close button. They
 * also start a coroutine that waits, hands scaled margins and a scene-jump callback to
 * prepareWebView, then waits again. OnClickWebViewClose hides the UI at once and starts a
 * coroutine that restores the frame rate; only after that can a new view open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Sentai
{
		public class WebViewManager : SingletonMonoBehaviour<WebViewManager>
		{
				/// <summary>
				/// 利用規約.
				/// </summary>
				public const string tos = "利用規約_AND";

				/// <summary>
				/// 資金決済法.
				/// </summary>
				public const string settlement = "資金決済法_AND";

				/// <summary>
				/// 特定取引法.
				/// </summary>
				public const string transaction = "特定取引法_AND";

				/// <summary>
				/// サポートURL.
				/// </summary>
				public const string reference = "サポートURL_AND";

				/// <summary>
				/// コピーライト.
				/// </summary>
				public const string copyright = "コピーライト_AND";

				[SerializeField]
				private
				CanvasScaler
						canvas;
	
				[SerializeField]
				private Image
						webViewBack;

				[SerializeField]
				private
				Image
						webViewWindow;

				[SerializeField]
				private
				RectTransform
						screenSize;

				[SerializeField]
				private
				RectTransform
						bottomObject;

				[SerializeField]
				private
				RectTransform
						leftObject;

				[SerializeField]
				private
				RectTransform
						rightObject;

				[SerializeField]
				private
				RectTransform
						topObject;

				[SerializeField]
				private
				Button
						webViewCloseButton;

				[SerializeField]
				private
				PrepareHTMLWebView
						prepareWebView;

				/// <summary>
				/// WebViewが開いたかどうか
				/// </summary>
				private bool isOpen = false;

				/// <summary>
				/// WebView開いてるかどうか
				/// </summary>
				private bool
						isOpenLoading = false;

				/// <summary>
				/// 閉じたときフレームレートが低いので保存
				/// </summary>
				private
				int
						oldFrameRate;

				/// <summary>
				/// True from the moment an open call passes its guard until one second after the
				/// close coroutine starts.
				/// </summary>
				public bool IsOpen {
						get { return isOpen; }
				}
	
				/// <summary>
				/// Web view UI 生成
				/// </summary>
				/// <param name="htmlName">HTML name.</param>
				public static void OpenWebView (string htmlName, string strHTML)
				{
						// A second open while one is showing or still closing is ignored, so the
						// saved frame rate is not overwritten by the temporary value.
						if (SingletonMonoBehaviour<WebViewManager>.Instance.isOpen == true) {
								return;
						}

						// Stored on the instance so WebViewClose can restore it; a saved value of
						// zero is not restored.
						SingletonMonoBehaviour<WebViewManager>.Instance.oldFrameRate = Application.targetFrameRate;
						// フレームレートが低く、通信待ちがあるのでここで増やしておく
						Application.targetFrameRate = 10;
						
						// The coroutine runs on the singleton instance, while the window elements
						// below are shown in this same frame, before any page is loaded.
						SingletonMonoBehaviour<WebViewManager>.Instance.StartCoroutine (SingletonMonoBehaviour<WebViewManager>.Instance.WebViewOpen (htmlName, strHTML));
						
						SingletonMonoBehaviour<WebViewManager>.Instance.webViewWindow.gameObject.SetActive (true);
						SingletonMonoBehaviour<WebViewManager>.Instance.webViewCloseButton.gameObject.SetActive (true);
						SingletonMonoBehaviour<WebViewManager>.Instance.webViewBack.gameObject.SetActive (true);
						
						SingletonMonoBehaviour<WebViewManager>.Instance.isOpen = true;
				}

				/// <summary>
				/// WebView UI生成 URLで開く
				/// </summary>
				/// <param name="url">URL</param>
				public static void OpenWebView (string url)
				{
						if (SingletonMonoBehaviour<WebViewManager>.Instance.isOpen == true) {
								return;
						}
						
						SingletonMonoBehaviour<WebViewManager>.Instance.oldFrameRate = Application.targetFrameRate;
						// フレームレートが低く、通信待ちがあるのでここで増やしておく
						Application.targetFrameRate = 10;
						
						SingletonMonoBehaviour<WebViewManager>.Instance.StartCoroutine (SingletonMonoBehaviour<WebViewManager>.Instance.WebViewOpen (url));
						
						SingletonMonoBehaviour<WebViewManager>.Instance.webViewWindow.gameObject.SetActive (true);
						SingletonMonoBehaviour<WebViewManager>.Instance.webViewCloseButton.gameObject.SetActive (true);
						SingletonMonoBehaviour<WebViewManager>.Instance.webViewBack.gameObject.SetActive (true);
						
						SingletonMonoBehaviour<WebViewManager>.Instance.isOpen = true;
				}

				/// <summary>
				/// WebView閉じるボタン. シーンによって変える必要があるため、各シーンの処理で呼ぶ
				/// </summary>
				public void OnClickWebViewClose ()
				{
						// Closing is refused while an open coroutine is between its start and the
						// end of its final wait, about two seconds.
						if (SingletonMonoBehaviour<WebViewManager>.Instance.isOpenLoading == true) {
								return;
						}
						
						AtomSoundManager.PlaySe (SeCue.button_touch);
						SingletonMonoBehaviour<WebViewManager>.Instance.prepareWebView.CloseWebView ();
						
						SingletonMonoBehaviour<WebViewManager>.Instance.webViewCloseButton.gameObject.SetActive (false);
						SingletonMonoBehaviour<WebViewManager>.Instance.webViewBack.gameObject.SetActive (false);
						SingletonMonoBehaviour<WebViewManager>.Instance.webViewWindow.gameObject.SetActive (false);
						
						Debug.Log ("ガシャの説明用WebViewを閉じる");
						
						// Runs on this component; isOpen stays true until the coroutine finishes,
						// so reopening is blocked for a further second.
						StartCoroutine (WebViewClose ());
				}

				/// <summary>
				/// Webviewを開く
				/// </summary>
				/// <returns>The open.</returns>
				IEnumerator WebViewOpen (string htmlName, string strHTML)
				{
						isOpenLoading = true;

						// The web view is created one second after the UI appears, and loading is
						// reported finished one second after that.
						yield return new WaitForSeconds (1f);
				
						// スクリーンサイズと位置
			
						float rateW = ScreenManager.width / (float)SingletonMonoBehaviour<WebViewManager>.Instance.canvas.referenceResolution.x;
						// rateW and rateH scale from the canvas reference resolution to the
						// screen: a 1080-wide screen with a 720 reference gives 1.5.
						float rateH = ScreenManager.height / (float)SingletonMonoBehaviour<WebViewManager>.Instance.canvas.referenceResolution.y;

						// Margins come from the sizes of the edge objects, scaled and truncated to
						// whole pixels: a 20-wide left object at rate 1.5 gives 30.
						int left = (int)(SingletonMonoBehaviour<WebViewManager>.Instance.leftObject.sizeDelta.x * rateW);
						int right = (int)(SingletonMonoBehaviour<WebViewManager>.Instance.rightObject.sizeDelta.x * rateW);
			
						int top = (int)(SingletonMonoBehaviour<WebViewManager>.Instance.topObject.sizeDelta.y * rateH);
						int bottom = (int)(SingletonMonoBehaviour<WebViewManager>.Instance.bottomObject.sizeDelta.y * rateH);
			
						// Any string the web view passes back is used as a scene to jump to.
						SingletonMonoBehaviour<WebViewManager>.Instance.prepareWebView.OpenWebView (htmlName, strHTML, (string str) => {
								SceneChangeManager.jump (str);
						}, left, top, right, bottom);

						yield return new WaitForSeconds (1f);

						isOpenLoading = false;
				}

				/// <summary>
				/// Webviewを開く
				/// </summary>
				/// <returns>The open.</returns>
				IEnumerator WebViewOpen (string url)
				{
						// Same timing and margin steps as the HTML overload; only the source
						// handed to prepareWebView differs.
						isOpenLoading = true;
						
						yield return new WaitForSeconds (1f);
						
						// スクリーンサイズと位置
						
						float rateW = ScreenManager.width / (float)SingletonMonoBehaviour<WebViewManager>.Instance.canvas.referenceResolution.x;
						float rateH = ScreenManager.height / (float)SingletonMonoBehaviour<WebViewManager>.Instance.canvas.referenceResolution.y;
						
						int left = (int)(SingletonMonoBehaviour<WebViewManager>.Instance.leftObject.sizeDelta.x * rateW);
						int right = (int)(SingletonMonoBehaviour<WebViewManager>.Instance.rightObject.sizeDelta.x * rateW);
						
						int top = (int)(SingletonMonoBehaviour<WebViewManager>.Instance.topObject.sizeDelta.y * rateH);
						int bottom = (int)(SingletonMonoBehaviour<WebViewManager>.Instance.bottomObject.sizeDelta.y * rateH);
						
						SingletonMonoBehaviour<WebViewManager>.Instance.prepareWebView.OpenWebView (url, (string str) => {
							SceneChangeManager.jump (str);
						}, left, top, right, bottom);
						
						yield return new WaitForSeconds (1f);

						isOpenLoading = false;
				}

				IEnumerator WebViewClose ()
				{
						yield return new WaitForSeconds (1f);

						// A zero saved rate leaves the current rate of 10 in place.
						if (SingletonMonoBehaviour<WebViewManager>.Instance.oldFrameRate != 0) {
								Application.targetFrameRate = SingletonMonoBehaviour<WebViewManager>.Instance.oldFrameRate;
						}
			
						// Cleared only after the delay, so the static open calls keep refusing
						// until the close has finished.
						isOpen = false;
				}
		}
}
