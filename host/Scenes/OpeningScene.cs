/*
 * Builds the opening scene: the manager and UI first, then a root given both. A background image
 * and three dialogs follow under the overlay root: the name input with its field and OK button,
 * and the two deck dialogs. Each is handed to the manager.
 */
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// Between tutorial steps: the player's first decks are added, then OpeningManager leads to the next step not done.
	public static class OpeningScene
	{
		public static void Build()
		{
			OpeningManager manager = SceneBuilder.Add<OpeningManager>("OpeningManager");
			OpeningUi ui = SceneBuilder.Add<OpeningUi>("OpeningUi");
			SceneRoot root = SceneBuilder.Root("Opening", manager, ui);
			// The UI exists before the root, so it is moved under the overlay root afterwards;
			// false keeps its local position, rotation and scale rather than its world ones.
			ui.transform.SetParent(root.SsOverlayUiRoot, false);
			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "backgroundImage", SceneBuilder.Add<Image>("BackgroundImage", root.SsOverlayUiRoot).gameObject);
			NameInputDialog nameInput = SceneBuilder.Dialog<NameInputDialog>("NameInputDialog", root.SsOverlayUiRoot);
			SceneBuilder.Set(nameInput, "inputField", SceneBuilder.Add<InputField>("NameInputField", nameInput.transform));
			SceneBuilder.Set(nameInput, "okButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("NameInputOkButton", nameInput.transform), nameInput.OnClickOk));
			SceneBuilder.Set(manager, "nameInputDialog", nameInput);
			SceneBuilder.Set(manager, "addDeckDialog", SceneBuilder.Dialog<AddDeckDialog>("AddDeckDialog", root.SsOverlayUiRoot));
			SceneBuilder.Set(manager, "nonAddDeckDialog", SceneBuilder.Dialog<NonAddDeckDialog>("NonAddDeckDialog", root.SsOverlayUiRoot));
		}
	}
}
