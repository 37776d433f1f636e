/*
 * Builds the map select scene: its manager, a root and a MapSelectUi whose back button is stored
 * on the UI before the UI is handed to the manager.
 */
namespace Sentai.Host.Scenes
{
	// The survival's map select: its back button.
	public static class MapSelectScene
	{
		public static void Build()
		{
			MapSelectManager manager = SceneBuilder.Add<MapSelectManager>("MapSelectManager");
			SceneRoot root = SceneBuilder.Root("MapSelect");
			MapSelectUi ui = SceneBuilder.Add<MapSelectUi>("MapSelectUi", root.SsOverlayUiRoot);
			SceneBuilder.Set(ui, "backButton", SceneBuilder.Button(ui.transform, "MapSelectBackButton", ui.OnClickBack));
			SceneBuilder.Set(manager, "ui", ui);
		}
	}
}
