/*
 * Builds the survival stage scene. A SurvivalUi under the overlay UI root gets its action buttons
 * and a route spline, with a player button moved along that spline by a SplineController. It also
 * gets status texts, an energy gauge, and an inactive result and filter. A SurvivalDialog then
 * gets a window that starts at scale zero and holds the hint, confirm text, and OK and back
 * buttons. The manager reaches the UI and the dialog through its ui and survivalDialog fields.
 */
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai.Host.Scenes
{
	// A survival stage: the move, search, rest, item, back and check point buttons, the player's button walking the
	// route (its model above it), the stage's texts and SSS energy gauge, the result and the confirm dialog (its window
	// scaled in and out, the hint, the question, OK and back).
	public static class SurvivalScene
	{
		public static void Build()
		{
			SurvivalManager manager = SceneBuilder.Add<SurvivalManager>("SurvivalManager");
			SceneRoot root = SceneBuilder.Root("Survival");
			Transform t = root.SsOverlayUiRoot;
			SurvivalUi ui = SceneBuilder.Add<SurvivalUi>("SurvivalUi", t);
			Transform u = ui.transform;
			SceneBuilder.Set(ui, "moveButton", SceneBuilder.Button(u, "MoveButton", ui.OnClickMove));
			SceneBuilder.Set(ui, "searchButton", SceneBuilder.Button(u, "SearchButton", ui.OnClickSearch));
			SceneBuilder.Set(ui, "restButton", SceneBuilder.Button(u, "RestButton", ui.OnClickRest));
			SceneBuilder.Set(ui, "itemButton", SceneBuilder.Button(u, "ItemButton", ui.OnClickItem));
			SceneBuilder.Set(ui, "backButton", SceneBuilder.Button(u, "SurvivalBackButton", ui.OnClickBack));
			SceneBuilder.Set(ui, "checkPointButton", SceneBuilder.Button(u, "CheckPointButton", ui.OnClickCheckPoint));

			CurvyUISpline route = SceneBuilder.Add<CurvyUISpline>("Route", u);
			Button player = SceneBuilder.Button(route.transform, "PlayerButton", ui.OnClickPlayer);
			// The controller sits on the player button and points at Route, so the button itself
			// moves along the spline. The button is also Route's child.
			SplineController walker = player.gameObject.AddComponent<SplineController>();
			walker.Spline = route;
			SceneBuilder.Set(ui, "curve", route);
			SceneBuilder.Set(ui, "playerButton", player);
			SceneBuilder.Set(ui, "playerSplineController", walker);
			// ModelRoot is a child of the player button, so the model travels with it.
			SceneBuilder.Set(ui, "modelRoot", SceneBuilder.Object("ModelRoot", player.transform).transform);
			// A controller with one-second Idle and Run clips is stored on the UI; no Animator is
			// created for it here.
			SceneBuilder.Set(ui, "runtimeAnimatorController", new RuntimeAnimatorController(new[] { SceneBuilder.Clip("Idle", 1f), SceneBuilder.Clip("Run", 1f) }));

			SceneBuilder.Set(ui, "stageText", SceneBuilder.Add<Text>("StageName", u));
			SceneBuilder.Set(ui, "timeZoneText", SceneBuilder.Add<Text>("TimeZone", u));
			SceneBuilder.Set(ui, "conditionText", SceneBuilder.Add<Text>("Condition", u));
			SceneBuilder.Set(ui, "daysText", SceneBuilder.Add<Text>("Days", u));
			SceneBuilder.Set(ui, "distanceText", SceneBuilder.Add<Text>("Distance", u));
			SceneBuilder.Set(ui, "energyText", SceneBuilder.Add<Text>("Energy", u));
			// The gauge's image and value text are its own children.
			FilledGauge gauge = SceneBuilder.Add<FilledGauge>("EnergyGauge", u);
			SceneBuilder.Set(gauge, "gaugeImage", SceneBuilder.Add<Image>("Gauge", gauge.transform));
			SceneBuilder.Set(gauge, "valueText", SceneBuilder.Add<Text>("EnergyValue", gauge.transform));
			SceneBuilder.Set(ui, "energyGauge", gauge);
			GameObject result = SceneBuilder.Object("Result", u, false);
			SceneBuilder.Set(ui, "resultObject", result);
			SceneBuilder.Set(ui, "resultText", SceneBuilder.Add<Text>("ResultText", result.transform));
			// The filter starts inactive; the field holds its GameObject.
			SceneBuilder.Set(ui, "filter", SceneBuilder.Add<Image>("Filter", u, false).gameObject);
			SceneBuilder.Set(manager, "ui", ui);

			SurvivalDialog dialog = SceneBuilder.Add<SurvivalDialog>("SurvivalDialog", t);
			uTweenScale window = SceneBuilder.Tween<uTweenScale>("SurvivalDialogWindow", dialog.transform, 0.2f);
			// Scale zero hides the window while the dialog object stays active. The 0.2-second
			// scale tween lives on that window, whose GameObject is stored as
			// survivalDialogObject.
			window.transform.localScale = Vector3.zero;
			Transform w = window.transform;
			SceneBuilder.Set(dialog, "survivalDialogObject", window.gameObject);
			GameObject hint = SceneBuilder.Object("Hint", w);
			SceneBuilder.Set(dialog, "hintObject", hint);
			SceneBuilder.Set(dialog, "hintText", SceneBuilder.Add<Text>("HintText", hint.transform));
			// The confirm text sits directly in the window, outside Hint, so it stays visible when
			// the hint is hidden.
			SceneBuilder.Set(dialog, "confirmText", SceneBuilder.Add<Text>("ConfirmText", w));
			SceneBuilder.Set(dialog, "okButton", SceneBuilder.Button(w, "SurvivalOkButton", dialog.OnClickOk));
			SceneBuilder.Set(dialog, "backButton", SceneBuilder.Button(w, "SurvivalDialogBackButton", dialog.OnClickBack));
			SceneBuilder.Set(manager, "survivalDialog", dialog);
		}
	}
}
