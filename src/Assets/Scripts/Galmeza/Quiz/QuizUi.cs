/*
 * Builds and drives the quiz screen: the start menu with its difficulty, genre and help controls,
 * the question with its answer buttons, the success or failure result, and a row of character
 * models. Button handlers either raise events for QuizManager or run coroutines. Each coroutine
 * sends a request pack through Api, yields every frame until the pack's callback clears a flag,
 * then refreshes from PlayerManager before raising its event. Initialize records the answer-button
 * positions, loads the help image, fills the item counts and spawns the models. After a result
 * appears, Update counts down resultTime, then raises OnQuizResultEndEvent every frame until
 * EndQuiz clears dispResult.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai
{
public class QuizUi : MonoBehaviour {

    [SerializeField]
    private HowToItemConfirmDialog dialog;
    // クイズ
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button diaViewButton;
    [SerializeField]
    private Button helpButton;
    [SerializeField]
    private Button helpCloseButton;
    [SerializeField]
    private GameObject helpField;
    [SerializeField]
    private GameObject startObject;
    [SerializeField]
    private GameObject quizObject;
    [SerializeField]
    private Text DescriptionText;
    [SerializeField]
    private Button[] explanationButton;
    [SerializeField]
    private GameObject difficultyButtons;
    [SerializeField]
    private Button[] difficultyButton;
    [SerializeField]
    private Text[] difficultyNumber;
    [SerializeField]
    private GameObject GenreButtons;
    [SerializeField]
    private Button[] GenreButton;
    [SerializeField]
    private Text[] GenreText;
    [SerializeField]
    private Button[] answerButton;
    [SerializeField]
    private Text[] answerText;
    [SerializeField]
    private GameObject commentObject;
    [SerializeField]
    private Text commentText;
    [SerializeField]
    private Image LogoImage;
    [SerializeField]
    private Text questionText;
    [SerializeField]
    private Text legendPoint;
    [SerializeField]
    private Text nowQuizDifficulty;
    [SerializeField]
    private Text nowQuizType;
    [SerializeField]
    private Text success;
    [SerializeField]
    private Text failure;
    [SerializeField]
    private GameObject effectPrefab;
    [SerializeField]
    private Transform effectRoot;
    [SerializeField]
    private RectTransform modelRoot;
    [SerializeField]
    private RuntimeAnimatorController quizController;
    /// <summary>
    /// Seconds the result stays on screen before Update raises OnQuizResultEndEvent.
    /// </summary>
    [SerializeField]
    private float resultTime = 3.0f;
    [SerializeField]
    private int effectCount = 15;
    /// <summary>
    /// Effect spawn area in effectRoot's local space: X between -3.5 and 3.5, Y between 2 and 4.5,
    /// and Z taken at random from effectPositionZ.
    /// </summary>
    [SerializeField]
    private float minEffectPositionX = -3.5f;
    [SerializeField]
    private float maxEffectPositionX = 3.5f;
    [SerializeField]
    private float minEffectPositionY = 2f;
    [SerializeField]
    private float maxEffectPositionY = 4.5f;
    [SerializeField]
    private float[] effectPositionZ = { -1.0f, 0.0f, 1.0f };
    [SerializeField]
    private float effectCreateInterval = 1.3f;

    /// <summary>
    /// Index 0 is the start prompt, 1 the genre-choice prompt, and 2 the no-quiz message.
    /// </summary>
    private string[] description = {"レジェンドについての知識を深め、レジェンダイヤの力を解き放ちましょう。\n挑戦するクイズを選んでください。",
                                    "ジャンル選択チャンス！ 次のジャンルから選択してください。",
                                    "クイズが存在しません。" };

    /// <summary>
    /// Indexed by category - 1, so quiz categories are expected to run from 1 to 6.
    /// </summary>
    private string[] quizCategory = { "ストーリー", "メンバー", "敵", "武器と必殺技", "マシーン", "ロボ" };

    /// <summary>
    /// Index matches the difficulty button index. setChallengeNum maps these labels to item ids,
    /// and QuizUpdate receives index + 1.
    /// </summary>
    private string[] quizDifficulty = { "初級", "中級", "上級" };

    /// <summary>
    /// Item ids looked up in PlayerManager.ItemList, one per difficulty.
    /// </summary>
    const int biginnerItemId = 243;
    const int normalItemId = 244;
    const int seniorItemId = 245;

    /// <summary>
    /// Static, so the value survives a reload of the scene.
    /// </summary>
    private static int difficultyIndex = 0;

    private QuizData dispData;
    private QuizData quizData;

    /// <summary>
    /// Set by SetupQuestion for the question on screen and sent with the answer by AnswerCheck.
    /// </summary>
    private static int quizId;

    /// <summary>
    /// True while a result is shown; it gates the countdown in Update and the loop in EffectCreate.
    /// </summary>
    private bool dispResult;

    private float timer;

    /// <summary>
    /// Legend points last shown; AnswerCheck compares against it to decide whether to play the
    /// count sound.
    /// </summary>
    private int tempLegendPoint;

    /// <summary>
    /// Resting position of the comment panel, taken in Awake before any tween moves it.
    /// </summary>
    private Vector2 commentPos;
    /// <summary>
    /// Original anchored position of the chosen answer button, restored when its close tween
    /// finishes.
    /// </summary>
    private Vector2 answerButtonPos;
    /// <summary>
    /// Local positions recorded in Initialize and restored by StartQuiz for each new question.
    /// </summary>
    private Vector3[] buttonDefaultPos;

    /// <summary>
    /// Index of the last answer chosen, used by AnswerButtonCloseAnimation; it stays -1 until an
    /// answer is made.
    /// </summary>
    private int answerIndex = -1;

    /// <summary>
    /// Models spawned by ModelCreate, in the same order as the slots in ModelPosition.
    /// </summary>
    private List<GameObject> modelObjectList = new List<GameObject>();

    /// <summary>
    /// Character ids whose models are spawned; its five entries match the five slots in
    /// ModelPosition.
    /// </summary>
    private string[] strId = { "03bl", "04gr", "21sl", "34re", "33pi", };

    static Dictionary<string, int> dkg;

    // 閉じる釦が押されたとき
    public event System.Action OnClickCloseEvent;
    // レジェンド画面へ
    public event System.Action OnClickLegendiaViewEvent;
    // 難易度釦が押されたとき
    public event System.Action OnClickDifficultyButtonEvent;
    // ジャンル釦が押されたとき
    public event System.Action<int> OnClickGenreButtonEvent;
    // 回答釦が押されたとき
    public event System.Action<int> OnClickAnswerButtonEvent;
    // 戦績表示が終わったとき
    public event System.Action OnQuizResultEndEvent;

    /// <summary>
    /// Records the comment panel's position before anything can move it.
    /// </summary>
    private void Awake()
    {
        startObject.SetActive(false);
        commentPos = commentObject.GetComponent<RectTransform>().anchoredPosition;
    }

    private void Update()
    {
        if(dispResult)
        {
            if(timer>0.0f)
            {
                timer -= Time.deltaTime;
            }
            else
            {
                // Fires on each frame once the timer has run out; it stops only when a handler
                // calls EndQuiz and clears dispResult.
                if(OnQuizResultEndEvent != null)
                {
                    OnQuizResultEndEvent();
                }
            }
        }
    }

    public IEnumerator Initialize()
    {
        // Must run before any tween moves the answer buttons, because StartQuiz restores these
        // positions.
        buttonDefaultPos = new Vector3[answerButton.Length];

        for( int counter = 0; counter < answerButton.Length; counter ++)
        {
            buttonDefaultPos[counter] = answerButton[counter].transform.localPosition;
        }
        DispStartObject(true);
        DispQuizText(false);
        EndQuiz();

        var pathList = new List<string>();
        pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorial, "tutorial4"));

        // If the help texture loads, a sprite covering the whole texture with a centred pivot goes
        // into helpField's TutorialImage child; otherwise the image is left unchanged.
        yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray(), () =>
                {
                    var texture = ResourceManager.GetAsset<Texture2D>(pathList[0]);
                    if (texture != null)
                    {
                        var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                        helpField.transform.FindChild("TutorialImage").gameObject.GetComponent<Image>().sprite = sprite;
                    }
                }));

        DispStartObject(true);
        setChallengeNum();
        // Not waited on, so the models may still be loading when Initialize finishes.
        StartCoroutine(ModelCreate());

        AtomSoundManager.PlaySe(SeCue.quiz_jingle);
    }

    // 閉じる
    public void OnClickClose()
    {
        if (OnClickCloseEvent != null)
        {
            OnClickCloseEvent();
        }
    }

    public void OnClickHelp()
    {
        helpField.SetActive(true);
    }

    public void OnClickHelpClose()
    {
        helpField.SetActive(false);
    }

    // レジェンド画面へ
    public void OnClickLegendiaView()
    {
        if (OnClickLegendiaViewEvent != null)
        {
            OnClickLegendiaViewEvent();
        }
        AtomSoundManager.PlaySe(SeCue.button_touch);
    }

    // 難易度ボタンが押された
    public void OnClickDifficultyButton(int no)
    {
        // Example: button 0 shows the first label, and QuizUpdate(1) then looks up the beginner
        // item.
        difficultyIndex = no;
        nowQuizDifficulty.text = quizDifficulty[no];
        StartCoroutine(QuizUpdate(no + 1));


    }

    // クイズジャンルボタンが押されたらクイズ開始アニメーション
    public void OnClickGenreButton(int no)
    {
        if (OnClickGenreButtonEvent != null)
        {
            OnClickGenreButtonEvent(no);
        }
        AtomSoundManager.PlaySe(SeCue.button_touch);
    }

    // 回答釦が押された
    public void OnClickAnswerButton(int no)
    {
        StartCoroutine(AnswerCheck(quizId, no));
        AnswerButtonMoveAnimation(no);
        AtomSoundManager.PlaySe(SeCue.button_touch);
    }

    /// <summary>
    /// Shows the count of the item tied to each difficulty and wires that difficulty's explanation
    /// button to a dialog. It is called again after every answer.
    /// </summary>
    private void setChallengeNum()
    {
        int iid = 0;
        for (var counter = 0; counter < difficultyButton.Length; counter++)
        {
            switch (quizDifficulty[counter])
            {
                case "初級":
                    iid = biginnerItemId;
                    break;
                case "中級":
                    iid = normalItemId;
                    break;
                case "上級":
                    iid = seniorItemId;
                    break;
                default:
                    break;
            }
            int quantity = 0;

            // A missing item leaves the quantity at 0.
            var userItemDto = PlayerManager.ItemList.Find((UserItemDto item) =>
            {
                return item.iid == iid;
            });
            if (userItemDto != null) quantity = userItemDto.quantity;

            // Counts of 100 or more show "99"; for example 150 shows "99", while 42 shows "42".
            difficultyNumber[counter].text = (quantity < 100) ? quantity.ToString() : "99";
            int no = counter;
            // no and quantity are declared inside the loop, so each listener keeps its own
            // button's values.
            explanationButton[counter].onClick.AddListener(() =>
            {
                dialog.Initialize(no, quantity);
                dialog.OpenDialog();
            });
        }
    }

    /// <summary>
    /// 1 selects the beginner item, 2 the normal item, and any other value the senior item. The
    /// item lookup only chooses between the touch and cancel sounds; the challenge request is sent
    /// either way.
    /// </summary>
    IEnumerator QuizUpdate(int no)
    {
        int iid = 0;
        if(no == 1)
        {
            iid = biginnerItemId;
        }
        else if(no == 2)
        {
            iid = normalItemId;
        }
        else
        {
            iid = seniorItemId;
        }

        var userItemDto = PlayerManager.ItemList.Find((UserItemDto item) =>
        {
            return item.iid == iid;
        });
        if (userItemDto != null)
            AtomSoundManager.PlaySe(SeCue.button_touch);
        else
            AtomSoundManager.PlaySe(SeCue.button_cancel);

        bool isLoading = true;
        var pack = Api.CreateReqeustQueuePack(
             () =>
             {
                 isLoading = false;
             },
             null);

        // QUIZ取得API
        PlayerManager.challengeQuiz(pack, no);

        Api.StartReqeustQueuePack(pack);

        while (isLoading)
        {
            yield return 0;
        }

        // Raised only after the request finishes, so QuizManager reads a fresh
        // PlayerManager.QuizList.
        if (OnClickDifficultyButtonEvent != null)
        {
            OnClickDifficultyButtonEvent();
        }
    }

    IEnumerator AnswerCheck(int qId, int answer)
    {
        bool isLoading = true;
        // The answer request sends the button index + 1, so button 0 is sent as 1. The same pack
        // also reloads items and user info, so the counts and LegendPoint are current once it
        // completes.
        var pack = Api.CreateReqeustQueuePack(
             () =>
             {
                 isLoading = false;
             },
             null);

        // QUIZの回答API
        PlayerManager.answerQuiz(pack, qId, answer+1);

        // ユーザー情報取得
        PlayerManager.LoadUserItem(pack);
        PlayerManager.LoadUserInfo(pack);

        Api.StartReqeustQueuePack(pack);

        while (isLoading)
        {
            yield return 0;
        }


        // Redraws the item counts from the reloaded item list.
        setChallengeNum();
        if (OnClickAnswerButtonEvent != null)
        {
            // QuizManager treats 1 as correct and any other value as incorrect.
            OnClickAnswerButtonEvent(PlayerManager.isCorrectAnswer);
        }

        // The sound plays only when the reloaded points exceed the last shown value.
        if (tempLegendPoint < PlayerManager.LegendPoint)
        {
            AtomSoundManager.PlaySe(SeCue.legend_count);
            Debug.Log("*** レジェンドポイント加算音");
        }

        tempLegendPoint = PlayerManager.LegendPoint;

        legendPoint.text = PlayerManager.LegendPoint.ToString("N0");
    }

    /// <summary>
    /// Runs as soon as the button is pressed, while AnswerCheck is still waiting on the server.
    /// </summary>
    private void AnswerButtonMoveAnimation(int answer)
    {
        answerIndex = answer;
        // Keeps the start position so the close animation can put the button back.
        answerButtonPos = answerButton[answer].GetComponent<RectTransform>().anchoredPosition;

        var answerButtonTween = answerButton[answer].GetComponent<uTweenAnchoredPosition>();
        answerButtonTween.from = answerButtonPos;
        // The chosen button slides to (0, 150); every button is locked and all the others are
        // hidden.
        answerButtonTween.to = new Vector2(0.0f, 150.0f);

        for (var j = 0; j < answerButton.Length; j++)
        {
            answerButton[j].interactable = false;
            if (j != answer)
            {
                answerButton[j].gameObject.SetActive(false);
            }
        }

        answerButtonTween.enabled = true;
        answerButtonTween.RePlay(PlayDirection.Forward);
    }

    /// <summary>
    /// Shrinks the chosen button from full size to zero in 0.2 seconds. When it finishes, it
    /// restores the button's scale and position, removes the finish listeners so they do not pile
    /// up, and hides the button.
    /// </summary>
    private void AnswerButtonCloseAnimation()
    {
        var answerButtonTween = answerButton[answerIndex].GetComponent<uTweenScale>();
        answerButtonTween.from = Vector3.one;
        answerButtonTween.to = Vector3.zero;
        answerButtonTween.duration = 0.2f;

        answerButtonTween.onFinished.AddListener(() =>
        {
            answerButtonTween.enabled = false;
            answerButtonTween.transform.localScale = Vector3.one;
            answerButtonTween.GetComponent<RectTransform>().anchoredPosition = answerButtonPos;
            answerButtonTween.onFinished.RemoveAllListeners();
            answerButtonTween.gameObject.SetActive(false);
        });

        answerButtonTween.enabled = true;
        answerButtonTween.RePlay(PlayDirection.Forward);
    }

    public void CommentAnimation(bool active)
    {
        // The panel always moves between its resting spot and 200 units above it; for example, a
        // rest of (0, -300) gives (0, -100).
        var commentTween = commentObject.GetComponent<uTweenAnchoredPosition>();

        commentTween.from = commentPos;
        var to = commentTween.from;
        to.y += 200.0f;
        commentTween.to = to;

        if (active)
        {
            commentObject.SetActive(true);
            commentText.text  ="解説文";
            commentTween.enabled = true;
            commentTween.RePlay(PlayDirection.Forward);
        }
        else
        {
            // When hidden, the panel slides back in reverse, then closes the answer button and
            // removes this listener.
            commentTween.onFinished.AddListener(() =>
            {
                AnswerButtonCloseAnimation();
                commentObject.SetActive(false);
                commentTween.onFinished.RemoveAllListeners();
            });
            commentTween.Play(PlayDirection.Reverse);
        }
    }

    /// <summary>
    /// Showing plays the start menu's alpha tween from the beginning; hiding deactivates the menu
    /// at once.
    /// </summary>
    private void StartObjectAnimation(bool active)
    {
        if (active)
        {
            var tW = startObject.GetComponent<uTweenAlpha>();

            startObject.SetActive (true);
            tW.enabled = true;
            tW.RePlay(PlayDirection.Forward);
        }
        else
        {
            startObject.SetActive(false);
        }
    }

    public void emptyQuiz()
    {
        DescriptionText.text = description[2];
    }

    // クイズをはじめるアニメーションが終わったら呼び出し
    public void StartQuiz(int no)
    {
        // Fills in the question, then re-enables every answer button and restores its recorded
        // position and full scale.
        SetupQuestion(no);

        for (var j = 0; j < answerButton.Length; j++)
        {
            answerButton[j].gameObject.SetActive(true);
            answerButton[j].interactable = true;

            var answerButtonTween = answerButton[j].GetComponent<uTweenScale>();
            answerButtonTween.enabled = false;

            answerButton[j].transform.localPosition = buttonDefaultPos[j];
            answerButton[j].transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Hides and locks all answer buttons, hides both result labels and stops the result countdown.
    /// </summary>
    public void EndQuiz()
    {
        for (var j = 0; j < answerButton.Length; j++)
        {
            answerButton[j].gameObject.SetActive(false);
            answerButton[j].interactable = false;
        }

        success.gameObject.SetActive(false);
        failure.gameObject.SetActive(false);
        dispResult = false;

    }

    // スタートボタンが押されたら表示
    public void DispStartObject(bool enable)
    {
        // Also resets tempLegendPoint, so the count sound compares against the value shown here.
        legendPoint.text = PlayerManager.LegendPoint.ToString("N0");
        tempLegendPoint = PlayerManager.LegendPoint;

        DescriptionText.text = description[0];

        StartObjectAnimation(enable);
        closeButton.gameObject.SetActive(enable);
        difficultyButtons.SetActive(enable);
        // Genre buttons are hidden here whether enable is true or false; only showChanceTime shows
        // them.
        GenreButtons.SetActive(false);
        diaViewButton.gameObject.SetActive(enable);
        helpButton.gameObject.SetActive(enable);

        DescriptionText.text = description[0];
    }

    public void showChanceTime()
    {
        AtomSoundManager.PlaySe(SeCue.quiz_select);

        difficultyButtons.SetActive(false);
        GenreButtons.SetActive(true);
        DescriptionText.text = description[1];

        for (var i = 0; i < GenreText.Length; i++)
        {
            // Label i comes from quiz i's category, so PlayerManager.QuizList needs at least
            // GenreText.Length entries. QuizManager calls this only when the list holds 3 quizzes.
            GenreText[i].text = quizCategory[PlayerManager.QuizList[i].category - 1];
        }
    }

    // クイズを表示
    public void SetupQuestion(int index = 0)
    {
        // index selects the question in PlayerManager.QuizList; it is 0 or a genre button's index.
        QuizDto quizDto = PlayerManager.QuizList[index];
        quizId = quizDto.quizId;
        LogoImage.sprite = SentaiLogoManager.GetSentaiLogoSmall(quizDto.sid);
        questionText.text = quizDto.question;
        answerText[0].text = quizDto.choice1;
        answerText[1].text = quizDto.choice2;
        answerText[2].text = quizDto.choice3;
        answerText[3].text = quizDto.choice4;
        // Category 1 is shown as the first entry of quizCategory.
        nowQuizType.text = quizCategory[quizDto.category - 1];
    }

    // クイズの戦績を表示
    public void DispSuccess()

    {
        // Starts the countdown, an effect stream that lasts while dispResult is true, the comment
        // panel, and the models' StandUp animation.
        success.gameObject.SetActive(true);
        dispResult = true;
        timer = resultTime;

        StartCoroutine(EffectCreate());
        CommentAnimation(true);

        PlayAnimation(AnimatorHash.StandUp, 0);
        AtomSoundManager.PlaySe(SeCue.quiz_success);
    }

    /// <summary>
    /// Failure starts the same countdown but no effects, comment or model animation.
    /// </summary>
    public void DispFailure()
    {
        failure.gameObject.SetActive(true);
        dispResult = true;
        timer = resultTime;

        AtomSoundManager.PlaySe(SeCue.quiz_failure);
    }

    public void DispQuizText(bool enable)
    {
        quizObject.SetActive(enable);
    }

    public IEnumerator EffectCreate()
    {
        // Spawns one effect every 0.05 seconds at a random point in the configured area, and stops
        // once dispResult is false.
        while(dispResult) {
            var effect = Instantiate(effectPrefab);
            effect.transform.SetParent(effectRoot, false);
            effect.transform.localPosition = new Vector3(Random.Range(minEffectPositionX, maxEffectPositionX), Random.Range(minEffectPositionY, maxEffectPositionY), effectPositionZ[Random.Range(0, effectPositionZ.Length)]);

            yield return new WaitForSeconds(0.05f);
        }
    }

    
    // モデル生成
    IEnumerator ModelCreate()
    {
        // Models from an earlier call are destroyed before new ones are made.
        var max = 0;
        // 初回表示でなければ一度消去
        if(modelObjectList.Count > 0)
        {
            // 現在のオブジェクト数を取得
            max = modelObjectList.Count;
            for( var i = 0; i < max; i++)
            {
                Destroy(modelObjectList[i]);
            }
            // 消去
            modelObjectList.Clear();
        }

        // Each character adds three paths (its model plus two shared clips), so five ids give 15
        // paths for one batch load.
        var pathList = new List<string>();
        // モデル数取得
        max = strId.Length;
        
        // アセットバンドルのロード
        for(var i = 0; i < max; i++)
        {
            // キャラクターデータ取得
            var character = MasterDataCharacter.GetCharacterData(strId[i]);
            var modelName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.unit, character.model);
            var motionName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "quiz_Idling_joint");
            var standMotionName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "quiz_stand_joint");

           
            pathList.Add(modelName);
            pathList.Add(motionName);
            pathList.Add(standMotionName);
        }

        // The paths are rebuilt after loading because only the loaded assets are kept, not these
        // strings.
        yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray(), null));

        max = strId.Length;

        // モデル生成
        for(var i = 0; i < max; i++)
        {
            var character = MasterDataCharacter.GetCharacterData(strId[i]);

            var modelName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.unit, character.model);
            var motionName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "quiz_Idling_joint");
            var standMotionName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, "quiz_stand_joint");

            var model = Instantiate(ResourceManager.GetAsset<GameObject>(modelName));
            var modelAccessor = model.GetComponent<UnitModelAccessor>();

            model.transform.SetParent(modelRoot, false);
            // Each model gets its own override controller based on quizController, so its Idle and
            // StandUp clips can be replaced.
            var overrideController = new AnimatorOverrideController();
            overrideController.runtimeAnimatorController = quizController;

            modelAccessor.SetController(overrideController);

            var clip = ResourceManager.GetAsset<AnimationClip>(motionName);
            modelAccessor.SetAnimation("Idle", clip);

            clip = ResourceManager.GetAsset<AnimationClip>(standMotionName);
            modelAccessor.SetAnimation("StandUp", clip);

            // The list order fixes each model's slot in ModelPosition.
            modelObjectList.Add(model);
        }
        ModelPosition();
    }

    // モデル調整
    private void ModelPosition()
    {
        // Slot i uses x[i], z[i] and rotateY[i]; for example, the first model stands at (3.9, 0.1,
        // -1.9), turned 300 degrees. The arrays hold five slots.
        float[] x       = {  3.9f,  2.3f, 0.0f, -2.3f,  -3.9f };
        float[] z       = { -1.9f, -3.6f, -4.1f, -3.6f, -1.9f };
        float[] rotateY = {300f,340f,0f,20f,60f};
        var rank = 0;
        var count= modelObjectList.Count;
        for(var i = 0; i < count; i++)
        {
            // 位置セット
            modelObjectList[i].transform.localPosition = new Vector3(x[rank],0.1f,z[rank]);
            // 回転セット
            modelObjectList[i].transform.localRotation = Quaternion.Euler(0.0f,rotateY[rank],0.0f);
            // 光らせる
            var UA = modelObjectList[i].GetComponent<UnitModelAccessor>();
            // Adds a white additive flash lasting 0.5 to each placed model.
            UA.emission.AddFlashEffect(0.5f, Color.white, ColorBlender.BlendType.Add);
            rank++;
        }
    }

    // モデル立たせ
    public void PlayAnimation(AnimatorHash hash,float fadeTime = 0.0f)
    {
        // A fadeTime above zero cross-fades, as with the 0.5 seconds used when a result closes;
        // zero, as for StandUp, switches at once.
        var modelCount = modelObjectList.Count;

        // モデル数数える
        for (var i = 0; i < modelCount; i++)
        {
            // アニメーションさせる
            var UA = modelObjectList[i].GetComponent<UnitModelAccessor>();
            if (fadeTime > 0.0f)
            {
                UA.ClossFadeAnimation(AnimatorUtility.GetHash(hash),fadeTime);
            }
            else
            {
                UA.PlayAnimation(AnimatorUtility.GetHash(hash));
            }

        }
    }
}
}
