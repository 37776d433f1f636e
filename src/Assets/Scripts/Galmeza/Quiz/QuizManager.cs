/*
 * Runs the quiz scene: it loads the user's items before the UI is set up, then reacts to the
 * events QuizUi raises and steps through background animator clips. Each phase is a method stored
 * in sequence, which Update calls every frame. Each waiting phase returns early until layer 0 of
 * bgAnimator has finished the state named in animatorName. Every handler that assigns a waiting
 * phase first starts a monitor clip through MonitorIn or MonitorOut, so animatorName already names
 * the clip that phase waits for. isQuiz marks a quiz in progress and decides whether closing
 * leaves the scene or asks to give up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
public class QuizManager : SingletonMonoBehaviour<QuizManager>, SceneInitializer {

    [SerializeField]
    private QuizUi ui;
    [SerializeField]
    private Animator bgAnimator;

    /// <summary>
    /// Name of the layer-0 state most recently started by MonitorIn or MonitorOut, for example
    /// "Monitor_L_In"; the waiting steps compare against it.
    /// </summary>
    private string animatorName;

    /// <summary>
    /// Value passed to OnClickAnswerButton: 1 counts as correct, and the give-up path passes -1.
    /// </summary>
    private int answer;
    private bool isSuccess;

    /// <summary>
    /// Step polled once per frame by Update; null means no animation is being waited on.
    /// </summary>
    private System.Action sequence;

    /// <summary>
    /// Stays false from Initialize until OnStart, so the back key is ignored while the scene loads.
    /// </summary>
    private bool backKeyStart;
    /// <summary>
    /// Remembers that Escape is still held, so one press triggers OnClickClose only once.
    /// </summary>
    private bool isPushBackKey;

    // クイズ表示中か
    public bool IsQuiz
    {
        get { return isQuiz; }
    }
    private bool isQuiz;

    // クイズのジャンル番号
    public int SelectIndex
    {
        get { return selectIndex; }
        set { selectIndex = value; }
    }
    private int selectIndex;

    IEnumerator SceneInitializer.Initialize()
    {
        backKeyStart = false;

        // The request pack's completion callback clears this flag; the loop below waits on it one
        // frame at a time.
        bool isLoading = true;
        var pack = Api.CreateReqeustQueuePack(
            () =>
            {
                isLoading = false;
            },
            null);

        // ユーザーアイテム情報取得
        PlayerManager.LoadUserItem(pack);

        Api.StartReqeustQueuePack(pack);

        while (isLoading)
        {
            yield return 0;
        }

        // Runs after the item load because QuizUi.Initialize fills the difficulty counts from
        // PlayerManager.ItemList.
        yield return StartCoroutine(ui.Initialize());

        // サウンドのロード
        AtomSoundManager.LoadSe(SeCueSheet.Common, true);

        SceneChangeManager.PlayBgm(BgmID.Quiz);
    }

    IEnumerator SceneInitializer.OnStart()
    {
        backKeyStart = true;
        yield break;
    }

    private void Update()
    {
        if (sequence != null)
        {
            sequence();
        }

    }

    private void BackKeyInput()
    {
        if (!backKeyStart)
        {
            return;
        }
        if (SystemDialog.IsOpen)
        { // ダイアログが開いているときにキーが有効になると、挙動がおかしくなる対策
            return;
        }
        // Edge detection: the close action fires on the first frame the key is down, and the flag
        // resets only after the key is released.
        if (Input.GetKey(KeyCode.Escape))
        {
            if (!isPushBackKey)
            {
                OnClickClose();
                isPushBackKey = true;
            }
        }
        else
        {
            isPushBackKey = false;
        }
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable, so a disabled manager receives
    /// no UI events.
    /// </summary>
    private void OnEnable()
    {
        ui.OnClickCloseEvent += OnClickClose;
        ui.OnClickLegendiaViewEvent += OnClickLegendiaView;
        ui.OnClickDifficultyButtonEvent += OnClickDifficultyButton;
        ui.OnClickAnswerButtonEvent += OnClickAnswerButton;
        ui.OnQuizResultEndEvent += OnQuizResultEnd;
        // The genre event carries an int, so it binds to the OnClickGenreButton(int) overload.
        ui.OnClickGenreButtonEvent += OnClickGenreButton;
    }

    private void OnDisable()
    {
        ui.OnClickCloseEvent -= OnClickClose;
        ui.OnClickLegendiaViewEvent -= OnClickLegendiaView;
        ui.OnClickDifficultyButtonEvent -= OnClickDifficultyButton;
        ui.OnClickAnswerButtonEvent -= OnClickAnswerButton;
        ui.OnQuizResultEndEvent -= OnQuizResultEnd;
        ui.OnClickGenreButtonEvent -= OnClickGenreButton;
    }

    /// <summary>
    /// Outside a quiz this leaves for the home scene; during a quiz, including the genre choice, it
    /// asks for confirmation instead.
    /// </summary>
    private void OnClickClose()
    {
        if (!IsQuiz)
        {
            AtomSoundManager.PlaySe(SeCue.button_cancel);
            SceneChangeManager.SceneChange(SceneID.Quiz, SceneID.Home);

        }
        else // ギブアップ確認ダイアログ
        {
            SystemDialog.OpenDialogTwoButtons("確認", "ギブアップしますか？", OnQuizEndCheckOk, OnQuizEndCheckCancel);
        }
    }

    // クイズやめるの OK
    private void OnQuizEndCheckOk()
    {
        // Giving up is handled as answer -1, which is not 1, so it takes the incorrect and result
        // path like a wrong answer.
        OnClickAnswerButton(-1);
        SystemDialog.CloseDialog();
    }

    // クイズやめるの CANCEL
    private void OnQuizEndCheckCancel()
    {
        SystemDialog.CloseDialog();
    }

    private void OnClickLegendiaView()
    {
        SceneChangeManager.LegendiaCheckReturnScene = SceneID.Quiz;
        SceneChangeManager.AddDeckFlag = false;
        SceneChangeManager.SceneChange(SceneID.Quiz,SceneID.LegendiaCheck);
    }

    // 難易度ボタンが押されたら選択した難度のクイズを開始
    private void OnClickDifficultyButton()
    {
        // QuizUi raises this only after the challenge request has refreshed
        // PlayerManager.QuizList.
        StartQuiz();
    }

    // ジャンルボタンが押されたらクイズ開始アニメーション
    private void OnClickGenreButton()
    {
        MonitorIn();
        sequence = OpenQuizAnimation;
    }

    // 回答釦が押されたらクイズ終了アニメーション
    private void OnClickAnswerButton(int no)
    {
        // Layer 0 plays the large monitor-out while Correct or Incorrect plays on layer 1;
        // CloseQuizAnimation waits only on layer 0.
        ui.DispQuizText(false);
        MonitorOut();
        answer = no;
        if(answer == 1)
        {
            isSuccess = true;
            Correct();
        }
        else
        {
            isSuccess = false;
            Incorrect();
        }

        sequence = CloseQuizAnimation;
    }

    // クイズジャンルボタンが押されたらクイズ開始アニメーション
    private void OnClickGenreButton(int no)
    {
        // The chosen genre index becomes the question index later passed to ui.StartQuiz.
        selectIndex = no;
        ui.DispStartObject(false);
        MonitorIn(true);
        sequence = OpenQuizAnimation;
    }

    // 戦績画面終了
    private void OnQuizResultEnd()
    {
        ui.EndQuiz();
        // Uses the small monitor, matching the small monitor-in that CloseQuizAnimation started
        // for the result.
        MonitorOut(false);
        ui.CommentAnimation(false);
        sequence = CloseResultAnimation;
    }

    // チャレンジボタンを押して出題された問題があるならクイズ開始アニメーション
    // なければ「クイズがありません」を表示
    private void StartQuiz()
    {
        // With exactly 3 quizzes the genre choice is shown and the quiz starts only on a genre
        // button. Any other positive count starts question 0 at once. A null or empty list clears
        // isQuiz and shows the no-quiz message.
        isQuiz = true;
        if (PlayerManager.QuizList != null && PlayerManager.QuizList.Count > 0)
        {
            if (PlayerManager.QuizList.Count == 3)
            {
                ui.showChanceTime();
            }
            else if (PlayerManager.QuizList.Count > 0)
            {
                ui.DispStartObject(false);
                MonitorIn();
                selectIndex = 0;
                sequence = OpenQuizAnimation;
            }
        }
        else
        {
            isQuiz = false;
            ui.emptyQuiz();
        }

    }

    // 正解演出
    private void Correct()
    {
        bgAnimator.Play("Correct", 1, 0f);
    }

    // 不正解演出
    private void Incorrect()
    {
        bgAnimator.Play("Incorrect", 1, 0f);
    }

    /// <summary>
    /// Builds the state name from size and direction: MonitorIn(true) gives "Monitor_L_In" and
    /// MonitorOut(false) gives "Monitor_S_Out". The clip restarts from time 0 on layer 0.
    /// </summary>
    private void MonitorIn(bool isLarge = true)
    {
        animatorName = @"Monitor_" + (isLarge ? "L" : "S") + @"_In";
        bgAnimator.Play(animatorName, 0, 0f);
    }

    private void MonitorOut(bool isLarge = true)
    {
        animatorName = @"Monitor_" + (isLarge ? "L" : "S") + @"_Out";
        bgAnimator.Play(animatorName, 0, 0f);
    }

    // クイズ開始アニメーション
    private void OpenQuizAnimation()
    {
        // Right after Play the animator can still report the previous state, so the step waits for
        // the named state and then for normalizedTime to reach 1.0.
        if (!bgAnimator.GetCurrentAnimatorStateInfo(0).IsName(animatorName))
        {
            return;
        }

        var normalizedTime = bgAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;

        if (normalizedTime < 1.0f)
        {
            return;
        }

        ui.StartQuiz(selectIndex);
        ui.DispQuizText(true);
        sequence = null;
        AtomSoundManager.PlaySe(SeCue.quiz_jingle);
    }

    // クイズ終了アニメーション
    private void CloseQuizAnimation()
    {
        if (!bgAnimator.GetCurrentAnimatorStateInfo(0).IsName(animatorName))
        {
            return;
        }

        var normalizedTime = bgAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;

        if (normalizedTime < 1.0f)
        {
            return;
        }
        // Chains two clips: after the large monitor closes, the small one opens and the result
        // step waits on it.
        MonitorIn(false);
        sequence = OpenResultAnimation;
    }

    // 戦績画面表示
    private void OpenResultAnimation()
    {
        if (!bgAnimator.GetCurrentAnimatorStateInfo(0).IsName(animatorName))
        {
            return;
        }

        var normalizedTime = bgAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;

        if (normalizedTime < 1.0f)
        {
            return;
        }

        // isSuccess was set from the answer in OnClickAnswerButton.
        if (isSuccess)
        {
            ui.DispSuccess();
        }
        else
        {
            ui.DispFailure();
        }
        sequence = null;
    }

    // 戦績画面終了
    private void CloseResultAnimation()
    {
        if(!bgAnimator.GetCurrentAnimatorStateInfo(0).IsName(animatorName))
        {
            return;
        }

        var normalizedTime = bgAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;

        if (normalizedTime < 1.0f)
        {
            return;
        }

        // Returns to the start menu, resets layer 1 to Idle, cross-fades the models to idle over
        // 0.5 seconds and ends the quiz state.
        ui.DispStartObject(true);
        sequence = null;
        bgAnimator.Play("Idle", 1, 0f);
        ui.PlayAnimation(AnimatorHash.Idle, 0.5f);
        isQuiz = false;
    }
}
}
