using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The debug menu: the server, uid, uuid and ad id shown; the server buttons (the servers of SENTAI_SERVER_URL),
	// account reset, asset bundle update and cache delete, cpk delete, data delete, the Adjust test events and game start.
	public static class DebugScene
	{
		public static void Build()
		{
			SceneRoot root = SceneBuilder.Root("Debug");
			DebugManager debug = SceneBuilder.Add<DebugManager>("DebugManager", root.SsOverlayUiRoot);
			foreach (string text in new[] { "serverText", "uidText", "uuidText", "idfaText" })
				SceneBuilder.Set(debug, text, SceneBuilder.Add<Text>(char.ToUpper(text[0]) + text.Substring(1), debug.transform));
			SceneBuilder.Button(debug.transform, "Server1Button", debug.OnClickServer1Button);
			SceneBuilder.Button(debug.transform, "Server2Button", debug.OnClickServer2Button);
			SceneBuilder.Button(debug.transform, "Server3Button", debug.OnClickServer3Button);
			SceneBuilder.Button(debug.transform, "Server4Button", debug.OnClickServer4Button);
			SceneBuilder.Button(debug.transform, "Server5Button", debug.OnClickServer5Button);
			SceneBuilder.Button(debug.transform, "AccountResetButton", debug.OnClickAccountResetButton);
			SceneBuilder.Button(debug.transform, "AssetBundleUpdateButton", debug.OnClickAssetBundleUpdateButton);
			SceneBuilder.Button(debug.transform, "AssetBundleDeleteButton", debug.OnClickAssetBundleDeleteButton);
			SceneBuilder.Button(debug.transform, "CpkDeleteButton", debug.OnClickCpkDeleteButton);
			SceneBuilder.Button(debug.transform, "DataDeleteButton", debug.OnClickDataDeleteButton);
			SceneBuilder.Button(debug.transform, "GameStartButton", debug.OnClickGameStartButton);
			SceneBuilder.Button(debug.transform, "AdjustTest1Button", debug.OnClickAdjustTest1Button);
			SceneBuilder.Button(debug.transform, "AdjustTest2Button", debug.OnClickAdjustTest2Button);
			SceneBuilder.Button(debug.transform, "AdjustTest3Button", debug.OnClickAdjustTest3Button);
		}
	}
}
