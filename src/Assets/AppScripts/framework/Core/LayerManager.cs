/*
 * Keeps a registry of named UI layers on a singleton that survives scene loads. Each layer is a
 * root object holding a background and a foreground camera-space canvas, plus an optional model
 * camera whose depth places it between those canvases. AddLayer creates layers on demand and
 * returns an existing one for a repeated name. SetActive toggles a layer, and SetModelCamera
 * attaches a camera, creating the layer first if needed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sentai {
	/// <summary>
	/// シーンごとのカメラCanvasのレイヤー. 後から追加したレイヤーほど手前に描画する.
	/// </summary>
	public class LayerManager : SingletonMonoBehaviour<LayerManager> {

		public class LayerData {
			public string name;
			public GameObject root;
			public Canvas backgroundCanvas;		// モデルより奥のUI
			public Canvas foregroundCanvas;		// モデルより手前のUI
			public Camera modelCamera;
		}

		private const int SortingOrderStep = 10;

		private Dictionary<string, LayerData> layers = new Dictionary<string, LayerData>();

		private void AwakeSingleton() {
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// レイヤーを追加する(同名のレイヤーがあればそれを返す)
		/// </summary>
		public static LayerData AddLayer(string name) {
			LayerData data;
			if (Instance.layers.TryGetValue(name, out data)) {
				return data;
			}
			// Nothing here removes a layer, so Count only grows and orders stay distinct. The
			// first layer gets background 10 and foreground 15, the second 20 and 25.
			int order = (Instance.layers.Count + 1) * SortingOrderStep;
			data = new LayerData();
			data.name = name;
			data.root = new GameObject(name);
			data.root.transform.SetParent(Instance.transform, false);
			data.backgroundCanvas = CreateCanvas(data.root.transform, "BackgroundCanvas", order);
			data.foregroundCanvas = CreateCanvas(data.root.transform, "ForegroundCanvas", order + SortingOrderStep / 2);
			Instance.layers.Add(name, data);
			return data;
		}

		/// <summary>
		/// レイヤーの表示をON/OFFする
		/// </summary>
		public static void SetActive(string name, bool active) {
			LayerData data;
			// An unknown layer name is ignored.
			if (!Instance.layers.TryGetValue(name, out data)) {
				return;
			}
			data.root.SetActive(active);
			if (data.modelCamera != null) {
				data.modelCamera.enabled = active;
			}
		}

		/// <summary>
		/// レイヤーの背景と前景の間に描画するモデル用カメラを設定する
		/// </summary>
		public static void SetModelCamera(string name, Camera camera) {
			LayerData data = AddLayer(name);
			data.modelCamera = camera;
			if (camera != null) {
				// The depth rises by one per layer above the default camera: +1 for the first
				// layer (order 10), +2 for the second (order 20).
				camera.depth = UIManager.DefaultRenderCamera.depth + data.backgroundCanvas.sortingOrder / SortingOrderStep;
				// The camera follows the layer's own active flag, so a camera set on a hidden
				// layer stays off until SetActive shows it.
				camera.enabled = data.root.activeSelf;
			}
		}

		private static Canvas CreateCanvas(Transform parent, string name, int sortingOrder) {
			Canvas canvas = new GameObject(name, typeof(RectTransform)).AddComponent<Canvas>();
			canvas.transform.SetParent(parent, false);
			canvas.renderMode = RenderMode.ScreenSpaceCamera;
			// Every layer canvas renders through UIManager's default camera, so UIManager's
			// instance must be available when a layer is created.
			canvas.worldCamera = UIManager.DefaultRenderCamera;
			canvas.sortingOrder = sortingOrder;
			return canvas;
		}
	}
}
