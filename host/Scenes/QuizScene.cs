/*
 * Builds the quiz scene in code: a manager and root, a QuizUi under the overlay root, and an
 * Animator under the game root with seven clips. The UI gets the start screen, three difficulty
 * and three genre buttons, a help panel, the question area with four answers, the result objects
 * and an explanation dialog. Each tween is added disabled, so nothing moves until the UI turns it
 * on. A second controller, with Idle and StandUp, is handed to the UI instead of to any animator
 * here.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai.Host.Scenes
{
	// The quiz: a start screen (challenge counts per difficulty, legend points), the question monitor with four
	// answer buttons, and the result. The background animator plays the monitor's in/out and the result states.
	// A difficulty's ExplanationButton opens the explanation dialog (its tickets held), ExplanationCloseButton closes it.
	public static class QuizScene
	{
		public static void Build()
		{
			QuizManager manager = SceneBuilder.Add<QuizManager>("QuizManager");
			SceneRoot root = SceneBuilder.Root("Quiz", manager);
			QuizUi ui = SceneBuilder.Add<QuizUi>("QuizUi", root.SsOverlayUiRoot);
			Transform t = ui.transform;

			// The background animator lives under the game root, not the UI. Clip gets 0.5 for the
			// L monitor clips, 0.3 for the S ones, and 1 for Correct, Incorrect and Idle.
			Animator bg = SceneBuilder.Add<Animator>("QuizBg", root.GameRoot);
			bg.runtimeAnimatorController = new RuntimeAnimatorController(new[]
			{
				SceneBuilder.Clip("Monitor_L_In", 0.5f), SceneBuilder.Clip("Monitor_L_Out", 0.5f),
				SceneBuilder.Clip("Monitor_S_In", 0.3f), SceneBuilder.Clip("Monitor_S_Out", 0.3f),
				SceneBuilder.Clip("Correct", 1f), SceneBuilder.Clip("Incorrect", 1f), SceneBuilder.Clip("Idle", 1f),
			});
			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "bgAnimator", bg);

			GameObject start = SceneBuilder.Object("StartObject", t);
			// The tween is added disabled: a disabled MonoBehaviour gets no Update, so the fade
			// stays idle until it is enabled.
			start.AddComponent<uTweenAlpha>().enabled = false;
			SceneBuilder.Set(ui, "startObject", start);
			SceneBuilder.Set(ui, "DescriptionText", SceneBuilder.Add<Text>("DescriptionText", start.transform));
			SceneBuilder.Set(ui, "legendPoint", SceneBuilder.Add<Text>("LegendPoint", start.transform));
			SceneBuilder.Set(ui, "closeButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("CloseButton", t), ui.OnClickClose));
			SceneBuilder.Set(ui, "diaViewButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("DiaViewButton", t), ui.OnClickLegendiaView));
			SceneBuilder.Set(ui, "helpButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("HelpButton", t), ui.OnClickHelp));
			// The help panel holds the tutorial image and its own close button, which is stored on
			// the UI rather than on the panel.
			GameObject help = SceneBuilder.Object("HelpField", t, false);
			SceneBuilder.Add<Image>("TutorialImage", help.transform);
			SceneBuilder.Set(ui, "helpField", help);
			SceneBuilder.Set(ui, "helpCloseButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("HelpCloseButton", help.transform), ui.OnClickHelpClose));

			// difficulty: 初級 中級 上級, each with its challenge count and an explanation button
			GameObject difficulty = SceneBuilder.Object("DifficultyButtons", start.transform);
			var difficultyButtons = new Button[3];
			var difficultyNumbers = new Text[3];
			var explanations = new Button[3];
			// Three passes build the difficulties in order. no is copied per pass so each lambda
			// keeps its own value; the third button calls OnClickDifficultyButton(2) rather than
			// 3.
			for (int i = 0; i < 3; i++)
			{
				int no = i;
				difficultyButtons[i] = SceneBuilder.OnClick(SceneBuilder.Add<Button>("DifficultyButton" + i, difficulty.transform), () => ui.OnClickDifficultyButton(no));
				difficultyNumbers[i] = SceneBuilder.Add<Text>("Number", difficultyButtons[i].transform);
				// The explanation buttons sit beside the difficulty buttons, not inside them, and
				// get no listener here.
				explanations[i] = SceneBuilder.Add<Button>("ExplanationButton" + i, difficulty.transform);
			}
			// Two similar names: difficultyButtons gets the container object, and difficultyButton
			// gets the array of three buttons.
			SceneBuilder.Set(ui, "difficultyButtons", difficulty);
			SceneBuilder.Set(ui, "difficultyButton", difficultyButtons);
			SceneBuilder.Set(ui, "difficultyNumber", difficultyNumbers);
			SceneBuilder.Set(ui, "explanationButton", explanations);
			// The explanation dialog is built under the overlay root, outside QuizUi.
			SceneBuilder.Set(ui, "dialog", Explanation(root.SsOverlayUiRoot));

			// genre chance: three genres to choose from
			GameObject genres = SceneBuilder.Object("GenreButtons", start.transform, false);
			var genreButtons = new Button[3];
			var genreTexts = new Text[3];
			for (int i = 0; i < 3; i++)
			{
				int no = i;
				genreButtons[i] = SceneBuilder.OnClick(SceneBuilder.Add<Button>("GenreButton" + i, genres.transform), () => ui.OnClickGenreButton(no));
				genreTexts[i] = SceneBuilder.Add<Text>("Text", genreButtons[i].transform);
			}
			// Same split as the difficulties: GenreButtons is the container, GenreButton the array
			// of buttons and GenreText their labels.
			SceneBuilder.Set(ui, "GenreButtons", genres);
			SceneBuilder.Set(ui, "GenreButton", genreButtons);
			SceneBuilder.Set(ui, "GenreText", genreTexts);

			// the question and its four answers
			GameObject quiz = SceneBuilder.Object("QuizObject", t);
			SceneBuilder.Set(ui, "quizObject", quiz);
			SceneBuilder.Set(ui, "questionText", SceneBuilder.Add<Text>("QuestionText", quiz.transform));
			SceneBuilder.Set(ui, "LogoImage", SceneBuilder.Add<Image>("LogoImage", quiz.transform));
			SceneBuilder.Set(ui, "nowQuizDifficulty", SceneBuilder.Add<Text>("NowQuizDifficulty", quiz.transform));
			SceneBuilder.Set(ui, "nowQuizType", SceneBuilder.Add<Text>("NowQuizType", quiz.transform));
			var answers = new Button[4];
			var answerTexts = new Text[4];
			for (int i = 0; i < 4; i++)
			{
				int no = i;
				// The answer buttons hang off QuizUi directly, not off QuizObject. Each gets a
				// position tween and a scale tween, both disabled.
				answers[i] = SceneBuilder.OnClick(SceneBuilder.Add<Button>("AnswerButton" + i, t), () => ui.OnClickAnswerButton(no));
				answers[i].gameObject.AddComponent<uTweenAnchoredPosition>().enabled = false;
				answers[i].gameObject.AddComponent<uTweenScale>().enabled = false;
				answerTexts[i] = SceneBuilder.Add<Text>("Text", answers[i].transform);
			}
			SceneBuilder.Set(ui, "answerButton", answers);
			SceneBuilder.Set(ui, "answerText", answerTexts);

			// the result
			GameObject comment = SceneBuilder.Object("CommentObject", t, false);
			comment.AddComponent<uTweenAnchoredPosition>().enabled = false;
			SceneBuilder.Set(ui, "commentObject", comment);
			SceneBuilder.Set(ui, "commentText", SceneBuilder.Add<Text>("CommentText", comment.transform));
			SceneBuilder.Set(ui, "success", SceneBuilder.Add<Text>("Success", t, false));
			SceneBuilder.Set(ui, "failure", SceneBuilder.Add<Text>("Failure", t, false));
			SceneBuilder.Set(ui, "effectPrefab", SceneBuilder.Object("ConfettiEffect", t, false));
			// Effects and models are rooted under the game root, apart from the overlay UI that
			// holds the confetti object.
			SceneBuilder.Set(ui, "effectRoot", SceneBuilder.Object("EffectRoot", root.GameRoot).transform);
			SceneBuilder.Set(ui, "modelRoot", SceneBuilder.Object("ModelRoot", root.GameRoot).GetComponent<RectTransform>());
			// This separate Idle and StandUp controller goes to the UI and is not attached to any
			// Animator built here.
			SceneBuilder.Set(ui, "quizController", new RuntimeAnimatorController(new[] { SceneBuilder.Clip("Idle", 1f), SceneBuilder.Clip("StandUp", 1f) }));
		}

		// The explanation of a difficulty: its name and the tickets of it held, and the close.
		static HowToItemConfirmDialog Explanation(Transform parent)
		{
			// Level and Quantity are stored under capitalised names, as they stand.
			HowToItemConfirmDialog dialog = SceneBuilder.Dialog<HowToItemConfirmDialog>("HowToItemConfirmDialog", parent);
			SceneBuilder.Set(dialog, "Level", SceneBuilder.Add<Text>("Level", dialog.transform));
			SceneBuilder.Set(dialog, "Quantity", SceneBuilder.Add<Text>("Quantity", dialog.transform));
			SceneBuilder.Set(dialog, "closeButton", SceneBuilder.Button(dialog.transform, "ExplanationCloseButton", dialog.onClickClose));
			return dialog;
		}
	}
}
