/*
 * Builds the survival team check scene by adding a TeamCheckManager and, under the scene's overlay
 * UI root, a TeamCheckUi. It wires the give-up and back buttons to the UI's own click handlers,
 * then hands the UI to the manager's ui field.
 */
namespace Sentai.Host.Scenes
{
	// The survival's team check: the give-up and back buttons.
	public static class TeamCheckScene
	{
		public static void Build()
		{
			TeamCheckManager manager = SceneBuilder.Add<TeamCheckManager>("TeamCheckManager");
			SceneRoot root = SceneBuilder.Root("TeamCheck");
			TeamCheckUi ui = SceneBuilder.Add<TeamCheckUi>("TeamCheckUi", root.SsOverlayUiRoot);
			SceneBuilder.Set(ui, "giveUpButton", SceneBuilder.Button(ui.transform, "GiveUpButton", ui.OnClickGiveUp));
			SceneBuilder.Set(ui, "backButton", SceneBuilder.Button(ui.transform, "TeamCheckBackButton", ui.OnClickBack));
			SceneBuilder.Set(manager, "ui", ui);
		}
	}
}
