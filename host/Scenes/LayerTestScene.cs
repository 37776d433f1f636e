namespace Sentai.Host.Scenes
{
	// The layer test: its back button (LayterTest.OnClickBack) goes to the terms.
	public static class LayerTestScene
	{
		public static void Build()
		{
			SceneRoot root = SceneBuilder.Root("LayerTest");
			LayterTest test = SceneBuilder.Add<LayterTest>("LayterTest", root.SsOverlayUiRoot);
			SceneBuilder.Button(test.transform, "BackButton", test.OnClickBack);
		}
	}
}
