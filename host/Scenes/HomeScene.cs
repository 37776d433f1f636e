using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// Home: the player's header, items and deck, and the information list it opens first.
	public static class HomeScene
	{
		public static void Build()
		{
			HomeManager manager = SceneBuilder.Add<HomeManager>("HomeManager");
			SceneRoot root = SceneBuilder.Root("Home", manager);
			HomeUi ui = SceneBuilder.Add<HomeUi>("HomeUi", root.SsOverlayUiRoot);
			SceneBuilder.Set(ui, "informationUi", InformationUi(ui.transform));
			GameObject presentCount = SceneBuilder.Object("ReceivablePresentCount", ui.transform);
			SceneBuilder.Add<Text>("Count", presentCount.transform);
			SceneBuilder.Set(ui, "ReceivablePresentCount", presentCount);
			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(root, "preLoadAssetSettingEventObjects", new[] { ui.gameObject });
		}

		// The information list as the Home and Information scenes hold it: a tab and a window per tab, a web view.
		public static InformationUi InformationUi(Transform parent)
		{
			InformationUi info = SceneBuilder.Add<InformationUi>("InformationUi", parent);
			int tabs = (int)Sentai.InformationUi.Tabs.Max;
			var tabObjects = new GameObject[tabs];
			var windows = new GameObject[tabs];
			for (int i = 0; i < tabs; i++)
			{
				tabObjects[i] = SceneBuilder.Object("Tab" + i, info.transform);
				SceneBuilder.Add<Text>("Label", tabObjects[i].transform);
				windows[i] = SceneBuilder.Object("WindowBG" + i, info.transform);
			}
			SceneBuilder.Set(info, "tabObject", tabObjects);
			SceneBuilder.Set(info, "windowBG", windows);
			SceneBuilder.Set(info, "informationPrefab", SceneBuilder.Add<InformationData>("InformationPrefab", info.transform).gameObject);
			InformationWebView webView = SceneBuilder.Add<InformationWebView>("InformationWebView", info.transform);
			webView.gameObject.AddComponent<WebViewObject>();
			SceneBuilder.Set(info, "informationWebView", webView);
			return info;
		}
	}
}
