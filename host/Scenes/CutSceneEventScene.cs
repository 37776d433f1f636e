namespace Sentai.Host.Scenes
{
	// A story event (the cut scene CutSceneEventManager.SetEvent named), then the scene set after it.
	public static class CutSceneEventScene
	{
		public static void Build()
		{
			CutSceneEventManager manager = SceneBuilder.Add<CutSceneEventManager>("CutSceneEventManager");
			SceneRoot root = SceneBuilder.Root("CutSceneEvent", manager, manager);
			SceneBuilder.Add<CutSceneEventUi>("CutSceneEventUi", root.SsOverlayUiRoot);
		}
	}
}
