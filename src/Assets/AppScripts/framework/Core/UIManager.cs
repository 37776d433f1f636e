/*
 * Sets up the persistent UI root when the singleton awakes. It prepares a default render camera
 * and two canvases, one screen-space-overlay and one screen-space-camera. Each canvas gets a
 * CanvasScaler and a full-stretch root RectTransform beneath it. Anything left unassigned in the
 * inspector is created, while assigned objects are reparented and reconfigured. Static properties
 * expose these objects through the singleton, and SetDefaultRenderCamera points the camera canvas
 * back at the default camera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai {
	/// <summary>
	/// 常駐するUIのルート. 各シーンのUIルートはロード時にこの下へ付け替えられる.
	/// </summary>
	public class UIManager : SingletonMonoBehaviour<UIManager> {

		[SerializeField]
		private Camera defaultRenderCamera;
		[SerializeField]
		private Canvas uiSsOverlayRootCanvas;		// ScreenSpaceOverlay Canvas
		[SerializeField]
		private Canvas uiSsCameraRootCanvas;		// ScreenSpaceCamera Canvas
		[SerializeField]
		private RectTransform ssOverlayUiRoot;
		[SerializeField]
		private RectTransform ssCameraUiRoot;

		public static Camera DefaultRenderCamera { get { return Instance.defaultRenderCamera; } }
		public static Canvas UiSsOverlayRootCanvas { get { return Instance.uiSsOverlayRootCanvas; } }
		public static Canvas UiSsCameraRootCanvas { get { return Instance.uiSsCameraRootCanvas; } }
		public static RectTransform SsOverlayUiRoot { get { return Instance.ssOverlayUiRoot; } }
		public static RectTransform SsCameraUiRoot { get { return Instance.ssCameraUiRoot; } }

		private void AwakeSingleton() {
			DontDestroyOnLoad(gameObject);

			if (defaultRenderCamera == null) {
				defaultRenderCamera = new GameObject("DefaultRenderCamera").AddComponent<Camera>();
			}
			// The camera is parented under this object so that it persists with it across scene
			// loads.
			defaultRenderCamera.transform.SetParent(transform, false);

			uiSsOverlayRootCanvas = SetupCanvas(uiSsOverlayRootCanvas, "UiSsOverlayRootCanvas", RenderMode.ScreenSpaceOverlay);
			uiSsCameraRootCanvas = SetupCanvas(uiSsCameraRootCanvas, "UiSsCameraRootCanvas", RenderMode.ScreenSpaceCamera);
			// The roots are set up after their canvases because SetupRoot parents each root under
			// its canvas's transform.
			ssOverlayUiRoot = SetupRoot(ssOverlayUiRoot, "SsOverlayUiRoot", uiSsOverlayRootCanvas);
			ssCameraUiRoot = SetupRoot(ssCameraUiRoot, "SsCameraUiRoot", uiSsCameraRootCanvas);

			// This runs last, once both the camera and the camera canvas exist.
			SetDefaultRenderCamera();
		}

		/// <summary>
		/// カメラCanvasの描画カメラを既定のカメラに戻す
		/// </summary>
		public void SetDefaultRenderCamera() {
			uiSsCameraRootCanvas.worldCamera = defaultRenderCamera;
		}

		private Canvas SetupCanvas(Canvas canvas, string name, RenderMode mode) {
			if (canvas == null) {
				canvas = new GameObject(name, typeof(RectTransform)).AddComponent<Canvas>();
			}
			canvas.transform.SetParent(transform, false);
			canvas.renderMode = mode;
			// A scaler is added only when none exists, so one configured in the inspector keeps
			// its settings.
			if (canvas.GetComponent<CanvasScaler>() == null) {
				canvas.gameObject.AddComponent<CanvasScaler>();
			}
			return canvas;
		}

		private static RectTransform SetupRoot(RectTransform root, string name, Canvas canvas) {
			if (root == null) {
				root = new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
			}
			root.SetParent(canvas.transform, false);
			// Anchors spanning 0 to 1 with a zero sizeDelta make the root fill its canvas exactly.
			root.anchorMin = Vector2.zero;
			root.anchorMax = Vector2.one;
			root.sizeDelta = Vector2.zero;
			return root;
		}
	}
}
