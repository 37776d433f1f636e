/*
 * Runs the client's server calls one at a time. EnqueueRequestPack appends a RequestQueuePack to
 * the singleton's queue and, when it is the only entry, starts RequestCoroutine, which works
 * through the queue in order. For each pack, RequestCoroutine can wait first, then runs
 * RequestAPI, which repeats RequestCore while a timeout asks for a retry. It then either calls
 * onSuccess or shows an error dialog and applies the recovery chosen by the error flag:
 * re-enqueue, delayed re-enqueue, or a move to the terms-of-service scene. RequestCore polls the
 * WWW download against a timeout for each attempt, checks clock drift and server error codes, and
 * on success feeds each returned item to the matching entry of pack.queue by reflection. The
 * static errorOccur flag and the pack's retry, rError and requestCount fields carry results
 * between these coroutines, and the remaining classes are serializable request and response DTOs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Sentai
{
    /// <summary>
    /// A singleton MonoBehaviour, so the coroutines have a host object. All queue state lives on
    /// the one instance reached through SingletonMonoBehaviour&lt;Request&gt;.Instance.
    /// </summary>
    public class Request : SingletonMonoBehaviour<Request>
    {
        /// <summary>
        /// FIFO of pending packs. The pack being processed stays at the head (Peek first, Dequeue
        /// at the end of its iteration), so Count does not drop to zero mid-request and
        /// EnqueueRequestPack does not start a second RequestCoroutine.
        /// </summary>
        private Queue<RequestQueuePack> requestQueuePacks
            = new Queue<RequestQueuePack>();

        /// <summary>
        /// Static flag shared by RequestAPI and RequestCore. RequestAPI clears it before each pack,
        /// and every error branch in RequestCore sets it, which ends the retry loop even if
        /// pack.retry is true.
        /// </summary>
        private static bool errorOccur = false;
        /// <summary>
        /// Server clock minus local clock, rewritten by SetDifferentTime for each response that
        /// parses into ResponseBase. RequestCore rejects a response once the magnitude of this
        /// value reaches 5 * 60 * 1000 = 300000.
        /// </summary>
        public static long differentMSec { get; protected set; }

        /// <summary>
        /// Entry point for callers and for the recovery paths inside RequestCoroutine. The pack
        /// object itself is queued, so fields that RequestCoroutine resets on retry are the
        /// caller's own object.
        /// </summary>
        public static void EnqueueRequestPack(RequestQueuePack pack)
        {
            Request tempInstance = SingletonMonoBehaviour<Request>.Instance;
            tempInstance.requestQueuePacks.Enqueue(pack);

            // Starts processing only when the queue was empty before this call. Example: with an
            // empty queue, enqueue A and Count becomes 1, so the coroutine starts; enqueue B while
            // A runs and Count becomes 2, so B only waits and the same coroutine handles it after
            // A is dequeued.
            if (tempInstance.requestQueuePacks.Count == 1)
            {
                // The load mode and connect count are raised once for each run of the coroutine;
                // DecConnectCount at the end of RequestCoroutine is the matching decrement.
                ProgressManager.SetLoadMode(
                    LoadMode.Short);
                ProgressManager.IncConnectCount();

                // リクエストリストに追加して最初のリクエストだったらactiveにして処理開始。それ以外は登録するだけ
                errorOccur = false;
                tempInstance.StartCoroutine(tempInstance.RequestCoroutine());
            }
        }

        /// <summary>
        /// Processes packs until the queue is empty. A failing pack does not stop the loop: the
        /// pack is dequeued either way and the next one starts.
        /// </summary>
        IEnumerator RequestCoroutine()
        {
            Request tempInstance = SingletonMonoBehaviour<Request>.Instance;
            RequestQueuePack queuePack;

            while (tempInstance.requestQueuePacks.Count > 0)
            {
                // Uses Peek rather than Dequeue; keeping the pack in the queue during its request
                // is what blocks a parallel coroutine.
                queuePack = tempInstance.requestQueuePacks.Peek();
                // 指定時間待機 0指定時はスルー
                if (0 < queuePack.waitSecond)
                {
                    yield return new WaitForSeconds(queuePack.waitSecond);
                    // The delay is consumed once. Recovery cases 3 and 4 set waitSecond again
                    // before re-enqueuing the same pack object.
                    queuePack.waitSecond = 0;
                }

                // API要求リクエスト
                yield return tempInstance.StartCoroutine(RequestAPI(queuePack));
                // RequestAPI reports failure only through pack.rError, so a null rError after its
                // retry loop means success.
                if (queuePack.rError != null)
                {
                    // エラー処理
                    System.Action errorAction = () =>
                    {
                        // onFailed runs before the store redirect and before the flag-based
                        // recovery, so the caller's handler still sees rError set; cases 2 to 4
                        // null it only afterwards.
                        if (queuePack.onFailed != null)
                        {
                            queuePack.onFailed(queuePack.rError);
                        }

                        // API連携アプリバージョンが古いエラーの場合
                        // ストアへのアプリ更新をうながす。
                        if (queuePack.rError.errorType == ErrorTypeConst.ERR_API_ANDROID_VER_UP)
                        {
                            // An app-version error opens a store link that is looked up through
                            // TextManager.GetExternalConstText with a key and a built-in default;
                            // the iOS branch below does the same with its own key.
                            Application.OpenURL(
                                TextManager.GetExternalConstText(
                                    "GOOGLE_PLAY_URL",
                                    "market://details?id=com.example.herogame")
                            );
                        }
                        else if (queuePack.rError.errorType == ErrorTypeConst.ERR_API_IOS_VER_UP)
                        {
                            Application.OpenURL(
                                TextManager.GetExternalConstText(
                                    "APP_STORE_URL",
                                    "http://appstore.com/example.herogame")
                            );
                        }

                        // errorFlag selects the recovery. Each retry branch clears rError,
                        // requestCount, finished and retry before re-enqueuing, so the pack runs
                        // as a fresh request starting from the first timeout entry. Any other
                        // value, including 0 and 1, does nothing more.
                        switch (queuePack.rError.errorFlag)
                        {
                            case 3:
                                // 自動再ログインは抑制する。
                                // タイトル画面に移動する。
                                // ユーザ識別子取得失敗,ユーザ識別子不整合の可能性は
                                // 自動ログインに任せる。
                                if (SceneManager.CurrentSceneId == SceneID.TermsOfService) {
                                    // When the user is already on the terms-of-service scene, the
                                    // scene is not changed; the same pack is retried after a
                                    // 10-second wait, applied by the Peek branch of
                                    // RequestCoroutine.
                                    queuePack.waitSecond = 10;
                                    queuePack.rError = null;
                                    queuePack.requestCount = 0;
                                    queuePack.finished = false;
                                    queuePack.retry = false;
                                    // The same pack object is queued again, so a caller holding it
                                    // sees finished reset to false until the retry completes.
                                    EnqueueRequestPack(queuePack);

                                    break;


                                } else {
                                    // Calls DecLoadCount repeatedly until IsLoading reports false,
                                    // so the load counter is at zero before the scene change.
                                    while (ProgressManager.IsLoading) {
                                        ProgressManager.DecLoadCount();
                                    }
                                    // On any other scene the user moves to the terms-of-service
                                    // scene and the pack is not re-enqueued, so its request is
                                    // dropped.
                                    SceneChangeManager.SceneChange(SceneManager.CurrentSceneId, SceneID.TermsOfService);
                                    break;
                                }

                            case 2:
                                // 再試行処理。
                                queuePack.rError = null;
                                queuePack.requestCount = 0;
                                queuePack.finished = false;
                                queuePack.retry = false;
                                // Re-enqueue trace: when errorAction runs synchronously
                                // (noneErrorDialog true), the pack is still at the head, so Count
                                // becomes 2, no new coroutine starts, and the current loop reaches
                                // the copy after dequeuing the original. When errorAction runs
                                // after the queue has emptied, Count becomes 1 and a new coroutine
                                // starts.
                                EnqueueRequestPack(queuePack);

                                break;

                            case 4:
                                // 指定秒数後にリトライする。
                                queuePack.waitSecond = queuePack.rError.errorType % 10000;
                                queuePack.rError = null;
                                queuePack.requestCount = 0;
                                queuePack.finished = false;
                                queuePack.retry = false;
                                EnqueueRequestPack(queuePack);

                                break;

                            default:
                                // 処理なし
                                break;
                        }
                    };

                    // The OK button closes the system dialog and passes errorAction to
                    // SystemDialog.CloseDialog, so on the dialog path onFailed and the recovery
                    // switch are tied to that button.
                    UnityEngine.Events.UnityAction onOkButton = () =>
                    {
                        SystemDialog.CloseDialog(errorAction);
                    };
                    // With noneErrorDialog set, no dialog is shown and errorAction runs
                    // immediately, before the pack is dequeued.
                    if (queuePack.noneErrorDialog == false)
                    {
                        // Gem and energy shortages open their own shop or recovery dialogs
                        // instead. Those three branches do not reference errorAction, so for these
                        // error types this code does not reach onFailed or the retry switch.
                        if (queuePack.rError.errorType == ErrorTypeConst.ERR_GASHA_GEM)
                        {
                            ShopIntroductionDialog.OpenDialog();
                        }
                        else if (queuePack.rError.errorType == ErrorTypeConst.ERR_SHOP_GEM)
                        {
                            ShopIntroductionDialog.OpenDialog();
                        }
                        else if (queuePack.rError.errorType == ErrorTypeConst.ERR_BATTLE_V_ENERGY)
                        {
                            RecoverVenergyDialog.OpenDialog();
                        }
                        else
                        {
                            SystemDialog.OpenDialogOneButton(
                                queuePack.rError.errorTitle,
                                queuePack.rError.errorMessage,
                                onOkButton);
                        }

                        // エラー発生時は大会の再戦フラグはクリアする
                        Data.Save(Data.Key.RESTART_STATE,
                            new Restart(0));
                    }
                    else
                    {
                        errorAction();
                    }
                }
                else
                {
                    // onSuccess is optional and runs after RequestCore has already called the
                    // Complete callback for each returned item.
                    if (queuePack.onSuccess != null)
                    {
                        queuePack.onSuccess();
                    }
                }
                // The pack leaves the queue only here, after its callbacks and after any
                // synchronous re-enqueue has added its copy behind it.
                tempInstance.requestQueuePacks.Dequeue();
            }

            // リクエストキューを全て削除
            tempInstance.requestQueuePacks.Clear();

            // Pairs with IncConnectCount in EnqueueRequestPack and is reached once the queue is
            // empty.
            ProgressManager.DecConnectCount();
            yield break;
        }

        // APIリクエスト実行
        IEnumerator RequestAPI(RequestQueuePack pack)
        {
            // Runs the network attempts for one pack. Each pass builds a fresh WWW and waits for
            // RequestCore. The loop repeats only when RequestCore set pack.retry (a timeout under
            // the retry limit) without raising errorOccur.
            errorOccur = false;
            while (true)
            {
                // retry is cleared before each attempt, so only the latest attempt's outcome
                // decides whether to loop again.
                pack.retry = false;
                if (pack.method == RequestMethod.Get)
                {
                    // A null body makes WWW issue a GET; passing paramData in the else branch
                    // makes it a POST with the same headers. The using block disposes the WWW
                    // after RequestCore is done with it.
                    using (WWW www = new WWW(pack.url, null, pack.header))
                    {
                        yield return StartCoroutine(RequestCore(www, pack));
                    }
                }
                else
                {
                    using (WWW www = new WWW(pack.url, pack.paramData, pack.header))
                    {
                        yield return StartCoroutine(RequestCore(www, pack));
                    }
                }

                // リトライを行わないなら抜ける
                if (errorOccur || !pack.retry)
                {
                    break;
                }
            }
            // Set whether the pack succeeded or failed; only rError tells the two apart.
            pack.finished = true;
        }

        /// <summary>
        /// Sorts one attempt into four outcomes. A transport error or an unparseable body gives
        /// flag 2. A timeout either retries or gives flag 2. A parsed response yields a flag-3
        /// error for an errormsg key or clock drift, an error carried in the server's errorDto, or
        /// success. requestCount is incremented at the end in every case.
        /// </summary>
        IEnumerator RequestCore(WWW www, RequestQueuePack pack)
        {
            // タイムアウトチェック
            bool isTimeout = false;
            float startTime = Time.time;

            int errorCode = -1;
            string errorMessage = string.Empty;

            // Polls once per frame end; checking isDone against Time.time enforces the timeout
            // without blocking the main thread.
            while (!www.isDone)
            {
                // TIME OUTチェック countがAPI.ApiTimeOutSecondsを超えてる場合は最後を使う
                if (startTime + Api.ApiTimeOutSeconds[
                    pack.requestCount < Api.ApiTimeOutSeconds.Length ?
                        pack.requestCount : Api.ApiTimeOutSeconds.Length - 1] < Time.time)
                {
                    // requestCount selects the timeout entry in Api.ApiTimeOutSeconds, clamped to
                    // the last entry. Example: with three entries, attempts with requestCount 0, 1
                    // and 2 use entries 0, 1 and 2, and requestCount 5 still uses entry 2.
                    isTimeout = true;
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
            // エラー判定
            if (!string.IsNullOrEmpty(www.error))
            {
                // A WWW error string is checked before the timeout flag and is not retried in
                // place; flag 2 leaves the retry to the re-enqueue in RequestCoroutine.
                errorCode = -1;

                ErrorDto errorDto = new ErrorDto();
                errorDto.errorFlag = 2;
                errorDto.errorTitle = "通信エラー";
                errorDto.errorMessage = "通信に失敗しました。電波の良い所で再度試してください。";
                pack.rError = errorDto;
                errorOccur = true;
            }
            else if (isTimeout)
            {
                errorCode = 1000;
                errorMessage = JsonUtility.CreateJsonSimple("errormsg", "Time Out");

                // Retry-limit trace: if Api.Retry were 2, timeouts at requestCount 0 and 1 retry
                // in place, and a third timeout at requestCount 2 becomes a flag-2 error. That
                // allows at most three attempts for each enqueue.
                if (pack.requestCount < Api.Retry)
                {
                    // リトライする
                    pack.retry = true;
                }
                else
                {
                    ErrorDto errorDto = new ErrorDto();
                    errorDto.errorFlag = 2;
                    errorDto.errorTitle = "タイムアウト";
                    errorDto.errorMessage = "通信に失敗しました。電波の良い所で再度試してください。";
                    pack.rError = errorDto;

                    errorOccur = true;
                }
            }
            else
            {
                // API受信成功
                string json = ApiUtility.DecodeZipBase64(www.bytes);

                // Logs the whole decoded response body.
                Debug.Log(json);
                // 暗号化が中途半端なデータでパース
                if (JsonUtility.IsParseJson(json))
                {
                    // A top-level errormsg key maps to flag 3, which moves the user to the
                    // terms-of-service scene or, if already there, retries after 10 seconds.
                    Dictionary<string, object> errorDic = JsonUtility.ParseJson(json);
                    if (errorDic.ContainsKey("errormsg"))
                    {
                        errorMessage = (string)errorDic["errormsg"];

                        ErrorDto errorDto = new ErrorDto();
                        errorDto.errorFlag = 3;
                        errorDto.errorTitle = "エラー";
                        errorDto.errorMessage = "エラーが発生しました。タイトル画面に戻ります。";
                        pack.rError = errorDto;
                        errorOccur = true;
                    }
                    else
                    {
                        // サーバーから返されたJSONのパース
                        var response = JsonUtility.DeserializeJson<ResponseBase>(json);

                        // differentMSec is updated before any error code is checked, so the clock
                        // check applies to every response that reaches this branch.
                        SetDifferentTime(response.time);

                        var maxTime = 5 * 60 * 1000;
                        // The clock check runs first and is skipped only on the terms-of-service
                        // scene. A drift of 300000 or more in either direction turns the response
                        // into a flag-3 error, even if the server returned data.
                        if (maxTime <= Math.Abs(differentMSec) &&
                            SceneManager.CurrentSceneId != SceneID.TermsOfService) {
                            ErrorDto errorDto = new ErrorDto();
                            errorDto.errorFlag = 3;
                            errorDto.errorTitle =
                                TextManager.GetExternalConstText(
                                    "TIME_SETTING_ERROR_DIALOG_TITLE",
                                    "時刻設定エラー");
                            errorDto.errorMessage =
                                TextManager.GetExternalConstText(
                                    "TIME_SETTING_ERROR_DIALOG_MESSAGE",
                                    "お使いの端末の時間が正確ではありません。本アプリは、時間が正確でないと遊べません。正確な時刻にあわせてからアプリを再起動してください。");
                            pack.rError = errorDto;
                            errorOccur = true;
                        } else if (response.errorcode == "SERVER_MAINTENANCE") {
                            Debug.Log("SERVER_MAINTENANCE");
                            pack.rError = response.errorDto;
                            errorOccur = true;
                        } else if (response.errorcode == "AUTHENTICATION_ERROR") {
                            Debug.Log("AUTHENTICATION_ERROR");
                            pack.rError = response.errorDto;
                            errorOccur = true;
                        } else if (response.errorcode == "DIFFERENT_FROM_APP_VERSION") {
                            Debug.Log("DIFFERENT_FROM_APP_VERSION");
                            pack.rError = response.errorDto;
                            errorOccur = true;
                        } else if (response.errorcode == "DIFFERENT_FROM_DB_VERSION") {
                            Debug.Log("DIFFERENT_FROM_DB_VERSION");
                            pack.rError = response.errorDto;
                            errorOccur = true;
                        } else if (response.errorcode == "RETRY_EXECUTING") {
                            Debug.Log("RETRY_EXECUTING");
                            pack.rError = response.errorDto;
                            errorOccur = true;
                        } else if (response.errorcode == "RETRY_EXECUTED_NOCACHED") {
                            Debug.Log("RETRY_EXECUTED_NOCACHED");
                            pack.rError = response.errorDto;
                            errorOccur = true;
                        } else if (0 < response.errorDto.errorFlag) {
                            Debug.Log("UNKNOWN");
                            pack.rError = response.errorDto;
                            errorOccur = true;
                        } else {
                            // returnData is matched by position with pack.queue. The caller must
                            // enqueue one handler object per command, in the same order, and
                            // pack.queue must hold at least returnData.Length entries.
                            for (int i = 0; i < response.returnData.Length; i++)
                            {
                                // リストデータを引き出して
                                object data = pack.queue.Dequeue();
                                // Handlers are called through reflection. Each queued object's
                                // type needs public instance methods named DeserializeJson (taking
                                // one returnData element) and Complete (taking the result), and
                                // neither may be overloaded, or Type.GetMethod with only a name
                                // cannot choose between them.
                                System.Type type = data.GetType();
                                var dJson = type.GetMethod("DeserializeJson");

                                var form = dJson.Invoke(
                                             data,
                                             new object[] { response.returnData[i] });

                                // 戻りデータを処理
                                BaseForm bForm = form as BaseForm;
                                // The deserialized form must be a BaseForm. A positive errorFlag
                                // on an item stops the loop before that item's Complete runs;
                                // earlier items have already completed, and later entries stay in
                                // pack.queue.
                                if (0 < bForm.errorDto.errorFlag)
                                {
                                    pack.rError = bForm.errorDto;
                                    errorOccur = true;
                                    break;
                                }

                                // コールバック。Completeを呼び出す
                                var oComp = type.GetMethod("Complete");

                                oComp.Invoke(data, new object[] { form });
                            }
                        }
                    }
                }
                else
                {
                    ErrorDto errorDto = new ErrorDto();
                    errorDto.errorFlag = 2;
                    errorDto.errorTitle = "通信エラー";
                    errorDto.errorMessage = "通信に失敗しました。電波の良い所で再度試してください。";
                    pack.rError = errorDto;
                    errorOccur = true;
                }
            }

            // Counted on every attempt, including successful ones. It drives both the timeout
            // index and the retry limit, and each re-enqueue in RequestCoroutine resets it to 0.
            pack.requestCount++;

            yield break;
        }

        private void SetDifferentTime(long serverTime)
        {
            // Local time comes from DateTime.Now through TimeUtility.FromDateTime. The difference
            // is positive when the server is ahead; for example, a server value of 1000500 and a
            // local value of 1000000 give differentMSec 500.
            var exeTime = TimeUtility.
                FromDateTime(System.DateTime.Now);
            differentMSec = serverTime - exeTime;
        }
    }

    #region REQUEST_DTO

    /// <summary>
    /// Envelope for one call. commands carries the command DTOs, and uid, uuid, retryid and
    /// msversion default to -1 or empty strings when unset.
    /// </summary>
    [Serializable]
    public class RequestBase
    {
        public RequestTemplate[] commands;
        public int uid = -1;
        public string uuid = string.Empty;
        public string retryid = string.Empty;
        public string appversion = "1.0.1";
        public string appversion_org = "1.0.1";
        public int msversion = -1;
    }

    /// <summary>
    /// Base of the command DTOs. Each subclass constructor sets className and methodName, so adding
    /// a command means a new subclass that fills both and declares its arguments as public fields.
    /// </summary>
    [Serializable]
    public class RequestTemplate
    {
        public string className;
        public string methodName;
    }

    /// <summary>
    /// The type and value strings are the only arguments sent with this UserAction command.
    /// </summary>
    [Serializable]
    public class AddUserRecordDto : RequestTemplate
    {
        public string type;
        public string value;
        public AddUserRecordDto()
        {
            className = "UserAction";
            methodName = "addUserRecord";
        }
    }

    /// <summary>
    /// Sends the chosen answer as an integer choice next to quizId; QuizDto below carries the four
    /// choice texts.
    /// </summary>
    [Serializable]
    public class AnswerQuizDto : RequestTemplate
    {
        public int quizId;
        public int choice;
        public AnswerQuizDto()
        {
            className = "QuizAction";
            methodName = "answerQuiz";
        }
    }

    /// <summary>
    /// listNeedItemDto holds NeedItemDto entries, which are RequestTemplate subclasses themselves,
    /// so each entry also carries its own StrengthAction and needItem names alongside iid and
    /// quantity.
    /// </summary>
    [Serializable]
    public class AwakenCardDto : RequestTemplate
    {
        public long cardId;
        public List<NeedItemDto> listNeedItemDto;
        public AwakenCardDto()
        {
            className = "StrengthAction";
            methodName = "awakenCard";
        }
    }

    /// <summary>
    /// Groups a list of BonusDto entries under one category number with a message.
    /// </summary>
    [Serializable]
    public class BattleBonusDto
    {
        public int category;
        public List<BonusDto> listBonusDto;
        public string message;
    }

    /// <summary>
    /// Keeps bonuses in three separate BonusDto lists and holds the clear times as longs, matching
    /// ClearStageDto.clearMsTime.
    /// </summary>
    [Serializable]
    public class BattleClearDto
    {
        public List<BonusDto> listDropBonusDto;
        public List<BonusDto> listBossBonusDto;
        public List<BonusDto> listStageClearBonusDto;
        public long clearMsTime;
        public long bestClearMsTime;
        public bool isUpdateClearTime;
        public UserDeckDto levelUpUserDeckDto;
    }

    /// <summary>
    /// One battle in a stage; listEnemyDto holds the enemies, each wrapping a UserCardDto.
    /// </summary>
    [Serializable]
    public class BattleDto
    {
        public int battleId;
        public int type;
        public string bgFile;
        public List<EnemyDto> listEnemyDto;
    }

    /// <summary>
    /// Start response for a stage: the energy values before and after, and the battles as a
    /// BattleDto list that nests EnemyDto lists in turn.
    /// </summary>
    [Serializable]
    public class BattleStartDto
    {
        public int beforeEnergy;
        public int afterEnergy;
        public int stageId;
        public List<BattleDto> listBattleDto;
        public string dropInfo;
    }

    /// <summary>
    /// Bundles the user's header with card, lgd and deck lists in one object.
    /// </summary>
    [Serializable]
    public class BattleUserDto
    {
        public UserHeaderDto userHeaderDto;
        public List<UserCardDto> listUserCardDto;
        public List<UserLgdDto> listUserLgdDto;
        public List<UserDeckDto> listUserDeckDto;
    }

    /// <summary>
    /// Shared reward shape, reused by BattleBonusDto, BattleClearDto, EnemyDto and
    /// LoginBonusViewDto.
    /// </summary>
    [Serializable]
    public class BonusDto
    {
        public string type;
        public long id;
        public int quantity;
        public int rarity;
    }

    /// <summary>
    /// Holds a card id, name, level and eqIid for one boss.
    /// </summary>
    [Serializable]
    public class BossInfoDto
    {
        public long cid;
        public string name;
        public int level;
        public int eqIid;
    }

    /// <summary>
    /// Each entry carries a rate and a rateFrom..rateTo pair as integers, plus leftNum and
    /// quantity.
    /// </summary>
    [Serializable]
    public class BoxGashaDto
    {
        public long cid;
        public int quantity;
        public int leftNum;
        public int rate;
        public int rateFrom;
        public int rateTo;
    }

    /// <summary>
    /// Buys quantity units of the goods identified by shopId; shopId matches the long field of the
    /// same name in GoodsDto.
    /// </summary>
    [Serializable]
    public class BuyGoodsDto : RequestTemplate
    {
        public long shopId;
        public int quantity;
        public BuyGoodsDto()
        {
            className = "ShopAction";
            methodName = "buyGoods";
        }
    }

    /// <summary>
    /// Names a single card through changeCardId; ChangeDeckCardsDto below sends a list under a
    /// separate method name.
    /// </summary>
    [Serializable]
    public class ChangeDeckCardDto : RequestTemplate
    {
        public int deckId;
        public long changeCardId;
        public int changeFlag;
        public ChangeDeckCardDto()
        {
            className = "DeckAction";
            methodName = "changeDeckCard";
        }
    }
	
    /// <summary>
    /// List form of ChangeDeckCardDto, with the same deckId and changeFlag fields.
    /// </summary>
    [Serializable]
    public class ChangeDeckCardsDto : RequestTemplate
    {
        public int deckId;
        public List<long> changeCardIds;
        public int changeFlag;
        public ChangeDeckCardsDto()
        {
            className = "DeckAction";
            methodName = "changeDeckCards";
        }
    }
	
    /// <summary>
    /// Single-lgd counterpart of ChangeDeckCardDto, with changeLgdId as a long.
    /// </summary>
    [Serializable]
    public class ChangeDeckLgdDto : RequestTemplate
    {
        public int deckId;
        public long changeLgdId;
        public int changeFlag;
        public ChangeDeckLgdDto()
        {
            className = "DeckAction";
            methodName = "changeDeckLgd";
        }
    }

    /// <summary>
    /// List form of ChangeDeckLgdDto under the changeDeckLgds method name.
    /// </summary>
    [Serializable]
    public class ChangeDeckLgdsDto : RequestTemplate
    {
        public int deckId;
        public List<long> changeLgdIds;
        public int changeFlag;
        public ChangeDeckLgdsDto()
        {
            className = "DeckAction";
            methodName = "changeDeckLgds";
        }
    }

    /// <summary>
    /// addId is a long here, while SetStartCardDto below sends an int addId under a different
    /// method name.
    /// </summary>
    [Serializable]
    public class ChangeStartCardDto : RequestTemplate
    {
        public int deckId;
        public long addId;
        public ChangeStartCardDto()
        {
            className = "DeckAction";
            methodName = "changeStartCard";
        }
    }

    /// <summary>
    /// Pairs a stage id with a clear time in a long; OpenEventDto carries a list of these.
    /// </summary>
    [Serializable]
    public class ClearStageDto
    {
        public int stageId;
        public long clearMsTime;
    }

    /// <summary>
    /// gdid is the only argument sent with this GashaAction command.
    /// </summary>
    [Serializable]
    public class DrawGashaDto : RequestTemplate
    {
        public int gdid;
        public DrawGashaDto()
        {
            className = "GashaAction";
            methodName = "drawGasha";
        }
    }

    /// <summary>
    /// Holds the card state before and after a draw, plus mana and coin quantities.
    /// </summary>
    [Serializable]
    public class DrawnCardDto
    {
        public UserCardDto beforeUserCardDto;
        public UserCardDto afterUserCardDto;
        public int manaQuantity;
        public int coinQuantity;
    }
    
    /// <summary>
    /// bossFlag and idx are plain integers; the enemy itself is a UserCardDto, and dropBonusDto
    /// reuses BonusDto.
    /// </summary>
    [Serializable]
    public class EnemyDto
    {
        public int bossFlag;
        public int idx;
        public UserCardDto enemyCardDto;
        public BonusDto dropBonusDto;
        public int actionId;
    }

    /// <summary>
    /// Flattens enemy and drop fields into one object instead of nesting UserCardDto and BonusDto
    /// as EnemyDto does.
    /// </summary>
    [Serializable]
    public class EnemyInfoDto
    {
        public int enemyType;
        public int idx;
        public long cid;
        public string name;
        public int level;
        public int eqIid;
        public int actionId;
        public string type;
        public long id;
        public int quantity;
    }

    /// <summary>
    /// errorFlag drives recovery in RequestCoroutine: 2 re-enqueues at once, 3 goes to the
    /// terms-of-service scene (or retries after 10 seconds there), and 4 re-enqueues after
    /// errorType % 10000 seconds. RequestCore treats a positive server errorFlag as failure.
    /// errorType is compared with ErrorTypeConst values for store links and special dialogs, and
    /// errorTitle and errorMessage fill the system dialog.
    /// </summary>
    [Serializable]
    public class ErrorDto
    {
        public int errorFlag;
        public int errorType;
        public string errorTitle;
        public string errorMessage;
    }

    /// <summary>
    /// Times are held as longs. listRankText nests RankTextDto, which nests EventTextDto, and
    /// mChapter embeds an MChapter object.
    /// </summary>
    [Serializable]
    public class EventDto
    {
        public int eventPk;
        public int eventId;
        public string name;
        public int chapterId;
        public long beginTime;
        public long endTime;
        public long closeTime;
        public int weekFlag;
        public string urlInfo;
        public int categoryOrder;
        public int listOrder;
        public int orderFlag;
        public int shopFlag;
        public string resalseInfo;
        public List<RankTextDto> listRankText;
        public MChapter mChapter;
    }

    [Serializable]
    public class EventTextDto
    {
        public string type;
        public long id;
        public string text;
    }

    /// <summary>
    /// Adds and removes several cards in one command through the addIds and removeIds lists.
    /// </summary>
    [Serializable]
    public class ExchangeDeckCardDto : RequestTemplate
    {
        public int deckId;
        public List<long> addIds;
        public List<long> removeIds;
        public ExchangeDeckCardDto()
        {
            className = "DeckAction";
            methodName = "exchangeDeckCard";
        }
    }
	
    /// <summary>
    /// Lgd counterpart of ExchangeDeckCardDto, with the same pair of id lists.
    /// </summary>
    [Serializable]
    public class ExchangeDeckLgdDto : RequestTemplate
    {
        public int deckId;
        public List<long> addIds;
        public List<long> removeIds;
        public ExchangeDeckLgdDto()
        {
            className = "DeckAction";
            methodName = "exchangeDeckLgd";
        }
    }

    /// <summary>
    /// friendUid is an int, and lastLoginTime is a long like the other time fields in this file.
    /// </summary>
    [Serializable]
    public class FriendDto
    {
        public int friendUid;
        public string name;
        public int heroPower;
        public long lastLoginTime;
        public int sRank;
        public int sPoint;
        public long cid;
    }

    /// <summary>
    /// Each entry pairs a cost (value type, id and quantity) with the amount the user holds, a
    /// drawable count and an optional bonus.
    /// </summary>
    [Serializable]
    public class GashaDrawInfoDto
    {
        public int gdid;
        public string valueType;
        public int valueId;
        public int valueQuantity;
        public int havingValueQuantity;
        public int drawableQuantity;
        public string bonusType;
        public int bonusId;
        public int bonusQuantity;
        public string description;
    }

    [Serializable]
    public class GashaDropCardDto
    {
        public long cid;
    }

    /// <summary>
    /// Groups listGashaDrawInfoDto with listCid card ids, display URLs and asset file names.
    /// </summary>
    [Serializable]
    public class GashaInfoDto
    {
        public string name;
        public string descriptionUrl;
        public string gashaRateUrl;
        public List<long> listCid;
        public List<GashaDrawInfoDto> listGashaDrawInfoDto;
        public int gsid;
        public string musicFile;
        public string salesFile;
        public int listOrder;
    }

    /// <summary>
    /// Takes no arguments; the class and method names alone make up the command.
    /// </summary>
    [Serializable]
    public class GetAllDeckInfoDto : RequestTemplate
    {
        public GetAllDeckInfoDto()
        {
            className = "DeckAction";
            methodName = "getAllDeckInfo";
        }
    }

    /// <summary>
    /// deckId is the only argument, unlike GetAllDeckInfoDto above.
    /// </summary>
    [Serializable]
    public class GetDeckInfoDto : RequestTemplate
    {
        public int deckId;
        public GetDeckInfoDto()
        {
            className = "DeckAction";
            methodName = "getDeckInfo";
        }
    }

    [Serializable]
    public class GetRemainingChargeDto : RequestTemplate
    {
        public GetRemainingChargeDto()
        {
            className = "ShopAction";
            methodName = "getRemainingCharge";
        }
    }

    [Serializable]
    public class GetUserHavingCardDto : RequestTemplate
    {
        public GetUserHavingCardDto()
        {
            className = "DeckAction";
            methodName = "getUserHavingCard";
        }
    }

    [Serializable]
    public class GoodsDto
    {
        public long shopId;
        public string name;
        public string description;
        public string goodsInfo;
        public string valueInfo;
        public string limitedInfo;
        public int remainingGoods;
        public int salesGoodsFlag;
        public string salesGoodsMsg;
        public int listOrder;
    }

    [Serializable]
    public class HomeBannerDto
    {
        public string imgFile;
        public string url;
        public long beginTime;
        public long endTime;
        public int listOrder;
    }

    [Serializable]
    public class InitUserDeckDto : RequestTemplate
    {
        public InitUserDeckDto()
        {
            className = "UserAction";
            methodName = "initUserDeck";
        }
    }

    /// <summary>
    /// Sends orderId under InquiringAction; the iOS variant below sends transactionId instead.
    /// </summary>
    [Serializable]
    public class InquireBillingAndroidDto : RequestTemplate
    {
        public string orderId;
        public InquireBillingAndroidDto()
        {
            className = "InquiringAction";
            methodName = "inquireBillingAndroid";
        }
    }

    [Serializable]
    public class InquireBillingIosDto : RequestTemplate
    {
        public string transactionId;
        public InquireBillingIosDto()
        {
            className = "InquiringAction";
            methodName = "inquireBillingIos";
        }
    }

    /// <summary>
    /// Takes receiptPk as an int under the same InquiringAction class.
    /// </summary>
    [Serializable]
    public class InquireReceiptDto : RequestTemplate
    {
        public int receiptPk;
        public InquireReceiptDto()
        {
            className = "InquiringAction";
            methodName = "inquireReceipt";
        }
    }

    [Serializable]
    public class LgdHvEffectArgDto
    {
        public int level;
        public string value;
    }

    /// <summary>
    /// listLoginBonusViewDto holds one LoginBonusViewDto per day, each with its own BonusDto list.
    /// </summary>
    [Serializable]
    public class LoginBonusDto
    {
        public string name;
        public int lbType;
        public int day;
        public long awakenCid;
        public int remainingDays;
        public List<LoginBonusViewDto> listLoginBonusViewDto;
    }

    [Serializable]
    public class LoginBonusViewDto
    {
        public int day;
        public List<BonusDto> listBonusDto;
    }

    /// <summary>
    /// Extends RequestTemplate even though it is sent nested inside AwakenCardDto rather than as a
    /// top-level command.
    /// </summary>
    [Serializable]
    public class NeedItemDto : RequestTemplate
    {
        public int iid;
        public int quantity;
        public NeedItemDto()
        {
            className = "StrengthAction";
            methodName = "needItem";
        }
    }

    /// <summary>
    /// Carries the deck together with the card and lgd lists next to newDeckFlag.
    /// </summary>
    [Serializable]
    public class NewDeckDto
    {
        public bool newDeckFlag;
        public UserDeckDto userDeckDto;
        public List<UserLgdDto> listUserLgdDto;
        public List<UserCardDto> listUserCardDto;
    }

    /// <summary>
    /// Pairs the event list with the stages already cleared.
    /// </summary>
    [Serializable]
    public class OpenEventDto
    {
        public List<EventDto> listEventDto;
        public List<ClearStageDto> listClearStageDto;
    }

    /// <summary>
    /// Holds the four choice texts as separate fields, choice1 to choice4.
    /// </summary>
    [Serializable]
    public class QuizDto
    {
        public int quizId;
        public int quizClass;
        public int sid;
        public string question;
        public string choice1;
        public string choice2;
        public string choice3;
        public string choice4;
        public int category;
        public int point;
        public string bonusInfo;
    }

    /// <summary>
    /// Holds an integer judgeFlag and a message string.
    /// </summary>
    [Serializable]
    public class QuizResultDto
    {
        public int judgeFlag;
        public string message;
    }

    [Serializable]
    public class RankTextDto
    {
        public int rank;
        public List<EventTextDto> listEventText;
    }

    /// <summary>
    /// Sends a list of long ids, while ReceivePresentDto below sends a single id.
    /// </summary>
    [Serializable]
    public class ReceiveAllPresentDto : RequestTemplate
    {
        public List<long> listId;
        public ReceiveAllPresentDto()
        {
            className = "PresentAction";
            methodName = "receiveAllPresent";
        }
    }

    /// <summary>
    /// Mission ids are ints here, unlike the long present ids.
    /// </summary>
    [Serializable]
    public class ReceiveMissionRewardDto : RequestTemplate
    {
        public List<int> listMissionId;
        public ReceiveMissionRewardDto()
        {
            className = "MissionAction";
            methodName = "receiveMissionReward";
        }
    }

    [Serializable]
    public class ReceivePresentDto : RequestTemplate
    {
        public long id;
        public ReceivePresentDto()
        {
            className = "PresentAction";
            methodName = "receivePresent";
        }
    }

    [Serializable]
    public class RecommendFriendDto : RequestTemplate
    {
        public RecommendFriendDto()
        {
            className = "FriendAction";
            methodName = "recommendFriend";
        }
    }

    [Serializable]
    public class RecoverVEnergyDto : RequestTemplate
    {
        public RecoverVEnergyDto()
        {
            className = "ShopAction";
            methodName = "recoverVEnergy";
        }
    }

    /// <summary>
    /// battleRecord is sent as a single string together with the stage and continue counts.
    /// </summary>
    [Serializable]
    public class RegistBattleClearDto : RequestTemplate
    {
        public int stageId;
        public int battleFlag;
        public string battleRecord;
        public int continueQuantity;
        public RegistBattleClearDto()
        {
            className = "BattleAction";
            methodName = "registBattleClear";
        }
    }

    /// <summary>
    /// stageId is the only argument.
    /// </summary>
    [Serializable]
    public class RegistBattleRestartDto : RequestTemplate
    {
        public int stageId;
        public RegistBattleRestartDto()
        {
            className = "BattleAction";
            methodName = "registBattleRestart";
        }
    }

    /// <summary>
    /// retryFlag is an int sent next to stageId.
    /// </summary>
    [Serializable]
    public class RegistBattleStartDto : RequestTemplate
    {
        public int stageId;
        public int retryFlag;
        public RegistBattleStartDto()
        {
            className = "BattleAction";
            methodName = "registBattleStart";
        }
    }

    /// <summary>
    /// The birthday is sent as a string.
    /// </summary>
    [Serializable]
    public class RegistBirthdayDto : RequestTemplate
    {
        public string birthday;
        public RegistBirthdayDto()
        {
            className = "UserAction";
            methodName = "registBirthday";
        }
    }

    /// <summary>
    /// Sends clientLog as a single string.
    /// </summary>
    [Serializable]
    public class RegistClientLogDto : RequestTemplate
    {
        public string clientLog;
        public RegistClientLogDto()
        {
            className = "UserAction";
            methodName = "registClientLog";
        }
    }

    /// <summary>
    /// favoriteFlag is an int sent with the card id.
    /// </summary>
    [Serializable]
    public class RegistFavoriteCardDto : RequestTemplate
    {
        public long id;
        public int favoriteFlag;
        public RegistFavoriteCardDto()
        {
            className = "DeckAction";
            methodName = "registFavoriteCard";
        }
    }

    [Serializable]
    public class RegistLoginDto : RequestTemplate
    {
        public RegistLoginDto()
        {
            className = "LoginAction";
            methodName = "registLogin";
        }
    }

    /// <summary>
    /// Takes no arguments; RegistUuidDto below sends nonce and signature strings.
    /// </summary>
    [Serializable]
    public class RegistNonceDto : RequestTemplate
    {
        public RegistNonceDto()
        {
            className = "UserAction";
            methodName = "registNonce";
        }
    }

    [Serializable]
    public class RegistTransferCodeDto : RequestTemplate
    {
        public RegistTransferCodeDto()
        {
            className = "TransferAction";
            methodName = "registTransferCode";
        }
    }

    [Serializable]
    public class RegistUserDeckDto : RequestTemplate
    {
        public int deckId;
        public RegistUserDeckDto()
        {
            className = "DeckAction";
            methodName = "registUserDeck";
        }
    }

    [Serializable]
    public class RegistUserNameDto : RequestTemplate
    {
        public string userName;
        public RegistUserNameDto()
        {
            className = "UserAction";
            methodName = "registUserName";
        }
    }

    /// <summary>
    /// Sends the platform, platform id and device name as three strings.
    /// </summary>
    [Serializable]
    public class RegistUserPlatformDto : RequestTemplate
    {
        public string platform;
        public string platformId;
        public string deviceName;
        public RegistUserPlatformDto()
        {
            className = "UserAction";
            methodName = "registUserPlatform";
        }
    }

    [Serializable]
    public class RegistUserTempDto : RequestTemplate
    {
        public RegistUserTempDto()
        {
            className = "UserAction";
            methodName = "registUserTemp";
        }
    }

    [Serializable]
    public class RegistUuidDto : RequestTemplate
    {
        public string nonce;
        public string signature;
        public RegistUuidDto()
        {
            className = "UserAction";
            methodName = "registUuid";
        }
    }

    [Serializable]
    public class ReleaseFriendDto : RequestTemplate
    {
        public int friendUid;
        public ReleaseFriendDto()
        {
            className = "FriendAction";
            methodName = "releaseFriend";
        }
    }

    /// <summary>
    /// Holds userAge and remainingCharge as ints.
    /// </summary>
    [Serializable]
    public class RemainingChargeDto
    {
        public int userAge;
        public int remainingCharge;
    }

    [Serializable]
    public class RequestFriendDto : RequestTemplate
    {
        public int friendUid;
        public RequestFriendDto()
        {
            className = "FriendAction";
            methodName = "requestFriend";
        }
    }

    /// <summary>
    /// respondFlag is an int sent with the friend's uid.
    /// </summary>
    [Serializable]
    public class RespondFriendDto : RequestTemplate
    {
        public int friendUid;
        public int respondFlag;
        public RespondFriendDto()
        {
            className = "FriendAction";
            methodName = "respondFriend";
        }
    }

    /// <summary>
    /// friendId is a string, unlike the int friendUid used by the other friend commands.
    /// </summary>
    [Serializable]
    public class SearchFriendDto : RequestTemplate
    {
        public string friendId;
        public SearchFriendDto()
        {
            className = "FriendAction";
            methodName = "searchFriend";
        }
    }

    /// <summary>
    /// addId and removeId are ints here.
    /// </summary>
    [Serializable]
    public class SetCardDto : RequestTemplate
    {
        public int deckId;
        public int addId;
        public int removeId;
        public SetCardDto()
        {
            className = "DeckAction";
            methodName = "setCard";
        }
    }

    /// <summary>
    /// Lgd counterpart of SetCardDto, with addLgdId and removeLgdId.
    /// </summary>
    [Serializable]
    public class SetLegendiaDto : RequestTemplate
    {
        public int deckId;
        public int addLgdId;
        public int removeLgdId;
        public SetLegendiaDto()
        {
            className = "DeckAction";
            methodName = "setLegendia";
        }
    }

    [Serializable]
    public class SetStartCardDto : RequestTemplate
    {
        public int deckId;
        public int addId;
        public SetStartCardDto()
        {
            className = "DeckAction";
            methodName = "setStartCard";
        }
    }

    /// <summary>
    /// Holds the goods as a GoodsDto list and the product ids as a separate string list.
    /// </summary>
    [Serializable]
    public class ShopDto
    {
        public int eventId;
        public string name;
        public List<GoodsDto> listGoodsDto;
        public List<string> listProductId;
        public int salesShopFlag;
        public string salesShopMsg;
    }

    /// <summary>
    /// Takes no arguments; ShowBadgeDto below narrows the request to one cid.
    /// </summary>
    [Serializable]
    public class ShowAllBadgeDto : RequestTemplate
    {
        public ShowAllBadgeDto()
        {
            className = "StrengthAction";
            methodName = "showAllBadge";
        }
    }

    [Serializable]
    public class ShowAvailableGashaDto : RequestTemplate
    {
        public ShowAvailableGashaDto()
        {
            className = "GashaAction";
            methodName = "showAvailableGasha";
        }
    }

    [Serializable]
    public class ShowAwakenItemDto : RequestTemplate
    {
        public long cid;
        public ShowAwakenItemDto()
        {
            className = "StrengthAction";
            methodName = "showAwakenItem";
        }
    }

    [Serializable]
    public class ShowBadgeDto : RequestTemplate
    {
        public long cid;
        public ShowBadgeDto()
        {
            className = "StrengthAction";
            methodName = "showBadge";
        }
    }

    /// <summary>
    /// Takes no arguments; ShowEventGoodsDto below filters by a list of event ids.
    /// </summary>
    [Serializable]
    public class ShowBuyableGoodsDto : RequestTemplate
    {
        public ShowBuyableGoodsDto()
        {
            className = "ShopAction";
            methodName = "showBuyableGoods";
        }
    }

    [Serializable]
    public class ShowEventGoodsDto : RequestTemplate
    {
        public List<int> eventIds;
        public ShowEventGoodsDto()
        {
            className = "ShopAction";
            methodName = "showEventGoods";
        }
    }

    [Serializable]
    public class ShowFriendDto : RequestTemplate
    {
        public ShowFriendDto()
        {
            className = "FriendAction";
            methodName = "showFriend";
        }
    }

    [Serializable]
    public class ShowGoodsDto : RequestTemplate
    {
        public ShowGoodsDto()
        {
            className = "ShopAction";
            methodName = "showGoods";
        }
    }

    [Serializable]
    public class ShowHavingUserDeckDto : RequestTemplate
    {
        public ShowHavingUserDeckDto()
        {
            className = "DeckAction";
            methodName = "showHavingUserDeck";
        }
    }

    [Serializable]
    public class ShowHomeBannerDto : RequestTemplate
    {
        public ShowHomeBannerDto()
        {
            className = "HomeAction";
            methodName = "showHomeBanner";
        }
    }

    [Serializable]
    public class ShowInformationDto : RequestTemplate
    {
        public ShowInformationDto()
        {
            className = "InformationAction";
            methodName = "showInformation";
        }
    }

    /// <summary>
    /// Takes no arguments; the ItemAction class and showItemBox method make up the whole command.
    /// </summary>
    [Serializable]
    public class ShowItemBoxDto : RequestTemplate
    {
        public ShowItemBoxDto()
        {
            className = "ItemAction";
            methodName = "showItemBox";
        }
    }
    #endregion
}
