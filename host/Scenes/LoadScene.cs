namespace Sentai.Host.Scenes
{
	// Downloads (asset bundles, cpk) before the scene LoadManager was asked for.
	public static class LoadScene
	{
		public static void Build()
		{
			LoadManager manager = SceneBuilder.Add<LoadManager>("LoadManager");
			SceneBuilder.Root("Load", manager);
		}
	}
}
