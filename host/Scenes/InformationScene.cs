namespace Sentai.Host.Scenes
{
	// Information: the notices from the server, by tab; closing goes back to Home.
	public static class InformationScene
	{
		public static void Build()
		{
			SceneRoot root = SceneBuilder.Root("Information");
			InformationUi information = HomeScene.InformationUi(root.SsOverlayUiRoot);
			SceneBuilder.Set(root, "preLoadAssetSettingEventObjects", new[] { information.gameObject });
		}
	}
}
