namespace Sentai.Host.Scenes
{
	// The boot scene: AppBoot loads Resident and goes on to the terms of service.
	public static class AppBootScene
	{
		public static void Build()
		{
			SceneBuilder.Add<AppBoot>("AppBoot");
		}
	}
}
