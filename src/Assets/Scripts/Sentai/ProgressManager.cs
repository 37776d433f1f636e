/*
 * Drives the shared loading, connecting and downloading indicators plus a common background bar.
 * Callers bracket work with Inc/Dec count pairs, and each indicator shows when its count rises
 * from zero and hides when it returns to zero, so overlapping operations share one display.
 * Loading and connecting also drive the background bar, which appears while either count is
 * positive. Each Progress child forwards its animation events here. SetHelp shows a random tip and
 * can start a coroutine that scatters card illustrations over the help panel.
 */
namespace Sentai
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// ローディング、ダウンロード進行表示管理.
	/// </summary>
	public class ProgressManager : SingletonMonoBehaviour<ProgressManager>
	{
		/// <summary>進行度.</summary>
		[SerializeField]
		private Progress	loading			= null;

		/// <summary>接続中状態の進行度.</summary>
		[SerializeField]
		private Progress	connecting		= null;

		/// <summary>ダウンロード中状態の進行度.</summary>
		[SerializeField]
		private Progress	downloading		= null;

		/// <summary>進行度背景バー.</summary>
        [SerializeField]
		private Progress 	progressBg		= null;

		/// <summary>ヘルプ.</summary>
		[SerializeField]
		private GameObject 	helpBg			= null;

		/// <summary>ヘルプテキスト.</summary>
		[SerializeField]
		private Text		helpText		= null;

		/// <summary>loading状態の進行度.</summary>
		[SerializeField]
		private Animator	loadingAnim		= null;

		/// <summary>connecting状態の進行度.</summary>
		[SerializeField]
		private Animator	connectingAnim	= null;

		/// <summary>downloading状態の進行度.</summary>
		[SerializeField]
		private Animator	downloadingAnim	= null;

		/// <summary>進行度背景バー.</summary>
		[SerializeField]
		private Animator	progressBgAnim	= null;

		/// <summary>カードイラストプレハブ.</summary>
		[SerializeField]
		private ProgressCardIllust progressCardIllustPrefab = null;

		/// <summary>ローディング状態時のオブジェクト.</summary>
		private GameObject 	loadingObj		= null;

		/// <summary>接続中状態時のオブジェクト.</summary>
		private GameObject 	connectingObj	= null;

		/// <summary>ダウンロード状態時のオブジェクト.</summary>
		private GameObject 	downloadingObj	= null;

		/// <summary>進行度背景バーのオブジェクト.</summary>
		private GameObject 	progressBgObj	= null;
		
        /// <summary>モード.</summary>
        private LoadMode 	mode 			= LoadMode.Long;


		/// <summary>ロード時にインクリメントされるカウント.</summary>
		private int 		loadCount			= 0;

		/// <summary>接続時にインクリメントされるカウント.</summary>
		private int 		connectCount		= 0;

		/// <summary>ダウンロード時にインクリメントされるカウント.</summary>
		private int 		downloadCount		= 0;

		/// <summary>
		/// Loop flag for CreateProgressCardIllust. SetHelp sets it when starting the coroutine and
		/// clears it when hiding help, which ends the loop at its next check.
		/// </summary>
		private bool		isCardIllustAnimation = false;
		/// <summary>登場アニメ名.</summary>
		private static readonly string AppearAnim		= "Appear";
		/// <summary>退場アニメ名.</summary>
		private static readonly string DisappearAnim	= "Disappear";
		/// <summary>インジケータ―アニメ名.</summary>
		private static readonly string IndicatorAnim	= "Indicator";

		/// <summary>
		/// ローディング中か.
		/// </summary>
		/// <value><c>true</c> if this instance is loading; otherwise, <c>false</c>.</value>
		public static bool IsLoading
		{
			// True from the first IncLoadCount until the matching last DecLoadCount brings the
			// count back to zero.
			get { return Instance.loadCount > 0; }
		}

		/// <summary>
		/// 接続中か.
		/// </summary>
		/// <value><c>true</c> if this instance is connecting; otherwise, <c>false</c>.</value>
		public static bool IsConnetcting
		{
			get { return Instance.connectCount > 0; }
		}

		private void AwakeSingleton()
		{
			Init();
		}

        /// <summary>
        /// 初期化処理.
        /// </summary>
        private void Init()
        {
            // ローディング初期化.
            loadingAnim.speed = 0f;
            // Routes this indicator's animation events to the handlers below. The same wiring
            // repeats for each of the four Progress objects.
            loading.StartAppearEvent = OnStartAppearLoading;
            loading.FinishAppearEvent = OnFinishAppearLoading;
            loading.StartDisappearEvent = OnStartDisappearLoading;
            loading.FinishDisappearEvent = OnFinishDisappearLoading;
            loadingObj = loading.gameObject;

            // 接続中を初期化.
            connectingAnim.speed = 0f;
            connecting.StartAppearEvent = OnStartAppearConnecting;
            connecting.FinishAppearEvent = OnFinishAppearConnecting;
            connecting.StartDisappearEvent = OnStartDisappearConnecting;
            connecting.FinishDisappearEvent = OnFinishDisappearConnecting;
            connectingObj = connecting.gameObject;

            // ダウンロード中を初期化.
            downloadingAnim.speed = 0f;
            downloading.StartAppearEvent = OnStartAppearDownloading;
            downloading.FinishAppearEvent = OnFinishAppearDownloading;
            downloading.StartDisappearEvent = OnStartDisappearDownloading;
            downloading.FinishDisappearEvent = OnFinishDisappearDownloading;
            downloadingObj = downloading.gameObject;

            // 進行度背景バーを初期化.
            progressBgAnim.speed = 0f;
            progressBg.StartAppearEvent = OnStartAppearProgressBg;
            progressBg.FinishAppearEvent = OnFinishAppearProgressBg;
            progressBg.StartDisappearEvent = OnStartDisappearProgressBg;
            progressBg.FinishDisappearEvent = OnFinishDisappearProgressBg;
            progressBgObj = progressBg.gameObject;

            // すべてを非アクティブにする.
            loadingObj.SetActive(false);
            connectingObj.SetActive(false);
            downloadingObj.SetActive(false);
            progressBgObj.SetActive(false);
        }
        
        /// <summary>
        /// ローディング背景の表示を変更する.
        /// </summary>
        /// <param name="loadMode">読み込み時のモード.</param>
        public static void SetLoadMode(LoadMode loadMode)
		{
			Instance.mode = loadMode;

            // Both cases set background alpha to 1, so either mode gives a fully opaque
            // background. Any other enum value leaves alpha as it was.
            switch (loadMode)
            {
                case LoadMode.Short:
                    Instance.loading.SetBgAlpha(1.0f);
                    break;
                case LoadMode.Long:
                    Instance.loading.SetBgAlpha(1.0f);
                    break;
            }
		}
        
        /// <summary>
        /// ローディングのヘルプ表示のON/OFF
        /// </summary>
        /// <param name="disp">ON/OFFフラグ.</param>
        /// <param name="datas">カードイラスト用アセットデータ.</param>
        public static void SetHelp(bool disp, List<IncludeAssetData> datas = null)
		{
            // Tips come from an external text constant holding a JSON string array. An empty value
            // falls back to the single entry "Tips".
            string text = TextManager.GetExternalConstText("ProgressTipsText", string.Empty);

            string[] tipsText = new string[] { "Tips" };
            if (!text.Equals(string.Empty))
            {
                tipsText = JsonUtility.DeserializeJson<string[]>(text);
            }
			// A tip is picked even when hiding. Integer Random.Range excludes the max, so any
			// index from 0 to Length−1 can come up. An empty deserialized array makes this index
			// throw.
			Instance.helpText.text = tipsText[Random.Range (0,tipsText.Length)];
            
            Instance.helpBg.SetActive(disp);

            // Each call that shows help with at least one asset starts a new illustration
            // coroutine, and all of them share the same flag.
            if (disp && datas != null && 0 < datas.Count)
            {
                Instance.isCardIllustAnimation = true;

                Instance.StartCoroutine(Instance.CreateProgressCardIllust(tipsText, datas));
            }
            // Hiding only clears the flag. Illustrations already created stay as children of
            // helpBg, which is now inactive.
            if (!disp)
            {
                Instance.isCardIllustAnimation = false;
            }
		}

        /// <summary>
        /// プログレスのカードイラスト生成
        /// </summary>
        /// <param name="tipsText"> ヒント文.</param>
        /// <param name="datas">  データ</param>
        /// <returns>コルーチン.</returns>
        public IEnumerator CreateProgressCardIllust(string[] tipsText, List<IncludeAssetData> datas)
        {
            // Holds the illustrations placed by this coroutine for the duplicate and overlap
            // checks. Destroyed entries compare equal to null in Unity and are skipped.
            List<ProgressCardIllust> lists = new List<ProgressCardIllust>();

            while (isCardIllustAnimation)
            {
                // カードイラストをインスタンス化
                var progressCardIllust = Instantiate(progressCardIllustPrefab);

                // カードイラスト名をランダムに取り出す.
                string assetName = string.Empty;
                int selectCount = 0; // 無限ループ防止用カウント.
                bool isSelected = false;
                // Draws random asset names until one passes the display check and is not shown by
                // a live illustration from this run. If none qualifies, isSelected stays false.
                while (true)
                {
                    // Pre-increment allows exactly 10000 attempts, and attempts rejected by the
                    // display check still count.
                    if (10000 < ++selectCount)
                    {
                        break;
                    }
                    bool isBreak = true;
                    assetName = datas[UnityEngine.Random.Range(0, datas.Count)].assetName;

                    // 表示するかチェック.
                    if (!MasterDataAssetList.CheckLoadDisplayCardIllust(assetName, null))
                    {
                        continue;
                    }

                    int max = lists.Count;
                    for (int i = 0; i < max; ++i)
                    {
                        if (lists[i] != null && lists[i].gameObject != null && lists[i].cardname == assetName)
                        {
                            isBreak = false;
                            break;
                        }
                    }
                    if (isBreak)
                    {
                        isSelected = true;
                        break;
                    }
                }
                // When no name qualifies, for example because every eligible asset is already on
                // screen, the spare instance is destroyed and the coroutine retries after 2
                // seconds.
                if (!isSelected)
                {
                    Destroy(progressCardIllust.gameObject);
                    yield return new WaitForSeconds(2.0f);
                    continue;
                }

                progressCardIllust.Init(assetName);
                // Parenting under helpBg makes the positions below local to the help panel.
                progressCardIllust.gameObject.transform.parent = SingletonMonoBehaviour<ProgressManager>.Instance.helpBg.transform;

                // 被らないようにランダムな位置を設定
                int count = 0; // 無限ループ防止用カウント.
                float x = 0;
                float y = 0;
                // Random positions with x in −420..420 and y in −150..100 are retried until no
                // live illustration lies within the thresholds on both axes.
                while (true)
                {
                    bool isBreak = true;
                    x = UnityEngine.Random.Range(-420f, 420f);
                    y = UnityEngine.Random.Range(-150f, 100f);

                    float threshold_x = 300f;   // この値以上離れていたらかぶってないと判断する.
                    float threshold_y = 250f;   // この値以上離れていたらかぶってないと判断する.


                    // Illustrations are checked newest first, and both thresholds drop by 50 after
                    // each live one that does not overlap. The newest needs 300×250 of clearance,
                    // the next 250×200, and so on. From the sixth newest on, the y threshold is 0
                    // or below, so those never count as overlapping.
                    for (int i = 0; i < lists.Count; ++i)
                    {
                        ProgressCardIllust p = lists[lists.Count - 1 - i];
                        if (p != null && p.gameObject != null)
                        {
                            if (Mathf.Abs(p.transform.localPosition.x - x) < threshold_x)
                            {
                                if (Mathf.Abs(p.transform.localPosition.y - y) < threshold_y)
                                {
                                    isBreak = false;
                                    break;
                                }
                            }

                            // かぶらない値を下げて最後にはかぶるようにする.
                            threshold_x -= 50;
                            threshold_y -= 50;
                        }
                    }
                    if (isBreak)
                    {
                        break;
                    }

                    count++;
                    // After 10000 rejected tries, the last drawn position is used anyway and a
                    // warning is logged.
                    if (10000 < count)
                    {
                        Debug.LogWarning("無限ループの可能性あり");
                        break;
                    }
                }
                progressCardIllust.transform.localPosition = new Vector3(x, y, 0);
                
                lists.Add(progressCardIllust);
                
                // One illustration every 2 seconds, and the flag is rechecked only after this
                // wait.
                yield return new WaitForSeconds(2.0f);

                // The tip text changes on every second illustration added, about every 4 seconds
                // while placements succeed.
                if( lists.Count % 2 == 0)
                    Instance.helpText.text = tipsText[Random.Range (0,tipsText.Length)];
            }
        }
        
        /// <summary>
        /// Loadカウントを加算する
        /// </summary>
        public static void IncLoadCount()
		{
			// 0からあげるときから分かるようにしたい.
			if (Instance.loadCount == 0)
			{
				// Runs before the increment, so only the transition from 0 to 1 shows the
				// indicator.
				Loading(true);
			}

			++Instance.loadCount;
			Instance.loadCount = Mathf.Clamp(Instance.loadCount, 0, int.MaxValue);
			// Called on every increment, so the background's appear trigger is set each time, not
			// only on the first.
			Instance.SetActiveCommonBg(true);
		}
		
        /// <summary>
        /// Loadカウントを減らす
        /// </summary>
        public static void DecLoadCount()
		{
			--Instance.loadCount;
			// The clamp keeps an unmatched Dec at 0, but that call still re-hides the indicator
			// and requests the background's disappear.
			Instance.loadCount = Mathf.Clamp(Instance.loadCount, 0, int.MaxValue);
			if (Instance.loadCount == 0)
			{
				Loading(false);
			}
			// The disappear trigger is set only when the load and connect counts are both zero, as
			// checked in SetActiveCommonBg.
			Instance.SetActiveCommonBg(false);
		}
		
		
		
		/// <summary>
		/// Connectカウントを加算する
		/// </summary>
		public static void IncConnectCount()
		{
			// 0からあげるときから分かるようにしたい.
			if (Instance.connectCount == 0)
			{
				Connecting(true);
			}
			
			++Instance.connectCount;
			Instance.connectCount = Mathf.Clamp(Instance.connectCount, 0, int.MaxValue);
			Instance.SetActiveCommonBg(true);
		}
		
		/// <summary>
		/// Connectカウントを減らす
		/// </summary>
		public static void DecConnectCount()
		{
			--Instance.connectCount;
			Instance.connectCount = Mathf.Clamp(Instance.connectCount, 0, int.MaxValue);
			if (Instance.connectCount == 0)
			{
				Connecting(false);
			}
			Instance.SetActiveCommonBg(false);
		}

		
		/// <summary>
		/// Dounloadカウントを加算する
		/// </summary>
		public static void IncDownloadCount()
		{
			// nullなシーンが表示されてるかもしれないので、そのときは対応してスルー.
			if (!SingletonMonoBehaviour<ProgressManager>.DoesInstanceExist ())
			{
				// Without an instance, Inc and Dec calls are dropped entirely, so they are not
				// counted later either.
				return;
			}
			
			// 0からあげるときから分かるようにしたい.
			if (Instance.downloadCount == 0)
			{
				Downloading(true);
			}
			
			// Unlike load and connect, download counting does not touch the common background.
			++Instance.downloadCount;
			Instance.downloadCount = Mathf.Clamp(Instance.downloadCount, 0, int.MaxValue);
		}
		
		/// <summary>
		/// Dounloadカウントを減らす
		/// </summary>
		public static void DecDownloadCount()
		{
			// nullなシーンが表示されてるかもしれないので、そのときは対応してスルー.
			if (!SingletonMonoBehaviour<ProgressManager>.DoesInstanceExist ())
			{
				return;
			}
			
			--Instance.downloadCount;
			Instance.downloadCount = Mathf.Clamp(Instance.downloadCount, 0, int.MaxValue);
			if (Instance.downloadCount == 0)
			{
				Downloading(false);
			}
		}
		
		
		/// <summary>
		/// オブジェクトの表示非表示を制御する.
		/// </summary>
		/// <param name="active">表示非表示.</param>
		private void SetActiveCommonBg(bool active)
		{
			// Speed 10 plays the background's appear or disappear quickly. The finish handlers
			// below later set it to 2 or stop it at 0.
			Animator anim = Instance.progressBgAnim;
			
			anim.speed = 10f;
			
			// Appears when asked and either count is positive, and disappears only when asked and
			// both are zero. A hide request while the other counter is still positive changes
			// nothing but the speed.
			if ((active && (Instance.loadCount > 0 || Instance.connectCount > 0)))
			{
				Instance.progressBgObj.SetActive(true);
				anim.SetTrigger (AppearAnim);
			}
			else if ((!active && Instance.loadCount <= 0 && Instance.connectCount <= 0))
			{
				anim.SetTrigger (DisappearAnim);
			}
		}
		
		
		
		/// <summary>
		/// ローディング表示非表示.
		/// </summary>
		/// <param name="disp">ローディング表示フラグ.</param>
		public static void Loading(bool disp)
		{
			// Toggles the object directly with no animation. OnFinishDisappearLoading performs the
			// same deactivation when a disappear animation ends.
			Instance.loadingObj.SetActive(disp);
		}
		
        /// <summary>
        /// 進行度を更新する.
        /// </summary>
        /// <param name="val">値(0～1).</param>
        public static void UpdateLoadingProgress(float val)
		{
			Instance.loading.SetProgressValue(val);
		}
		
		/// <summary>
		/// ローディング開始時に呼ばれる.
		/// </summary>
		private void OnStartAppearLoading()
		{
		}
		
		/// <summary>
		/// ローディング終了時に呼ばれる.
		/// </summary>
		private void OnFinishAppearLoading()
		{
			// After the appear animation ends, the animator keeps running at speed 2.
			loadingAnim.speed = 2.0f;
		}
		
		/// <summary>
		/// ローディング開始時に呼ばれる.
		/// </summary>
		private void OnStartDisappearLoading()
		{
		}
		
		/// <summary>
		/// ローディング終了時に呼ばれる.
		/// </summary>
		private void OnFinishDisappearLoading()
		{
			loadingAnim.speed = 0.0f;
			// Stops the animator and hides the object once its disappear animation has played.
			Instance.loadingObj.SetActive(false);
		}
		
		
		
		/// <summary>
		/// 接続中表示非表示.
		/// </summary>
		/// <param name="disp">接続中表示フラグ.</param>
		public static void Connecting(bool disp)
		{
			Instance.connectingObj.SetActive(disp);
		}
		
		/// <summary>
		/// 接続中開始時に呼ばれる.
		/// </summary>
		private void OnStartAppearConnecting()
		{
		}
		
		/// <summary>
		/// 接続中終了時に呼ばれる.
		/// </summary>
		private void OnFinishAppearConnecting()
		{
			connectingAnim.speed = 2.0f;
		}
		
		private void OnStartDisappearConnecting()
		{
		}
		
		private void OnFinishDisappearConnecting()
		{
			connectingAnim.speed = 0.0f;
			Instance.connectingObj.SetActive(false);
		}
		
		
		
        /// <summary>
        /// 進行度を更新する.
        /// </summary>
        /// <param name="val">値(0～1).</param>
        public static void UpdateDownloadingProgress(float val)
		{
			// nullなシーンが表示されてるかもしれないので、そのときは対応してスルー.
			if (!SingletonMonoBehaviour<ProgressManager>.DoesInstanceExist ())
			{
				return;
			}
			
			// Progress.SetProgressValue clamps the value to 0..1 and ignores a missing slider.
			Instance.downloading.SetProgressValue (val);
		}
		
		/// <summary>
		/// 進行度計算の分母となる値.
		/// </summary>
		public static float MaxStatusForUpdateDownloadingProgress { get; protected set; }
		
		/// <summary>
		/// 分母用の値を保持しておく.
		/// </summary>
		/// <param name="max">値.</param>
		public static void SetMaxStatusForUpdateDownloadingProgress(float max)
		{
			// Stored statically, so it must be set, and be non-zero, before
			// UpdateDownloadingProgressFromMaxAndCurrent is used.
			MaxStatusForUpdateDownloadingProgress = max;
		}
		
		/// <summary>
		/// 減らした量を受け取り、進行度を更新する.
		/// </summary>
		/// <param name="val">値.</param>
		public static void UpdateDownloadingProgressFromMaxAndCurrent(float val)
		{
			// val is the amount still remaining. For example, max 200 and val 50 give (200 − 50) /
			// 200 = 0.75 progress.
			UpdateDownloadingProgress ( ((MaxStatusForUpdateDownloadingProgress - val) / MaxStatusForUpdateDownloadingProgress ) );
		}
		
		
		/// <summary>
		/// ダウンロード中表示非表示.
		/// </summary>
		/// <param name="disp">ダウンロード中表示フラグ.</param>
		public static void Downloading(bool disp)
		{
			// Toggles the object directly. OnFinishDisappearDownloading deactivates it the same
			// way after an animation.
			Instance.downloadingObj.SetActive(disp);
		}
		
		private void OnStartAppearDownloading()
		{
		}
		
		private void OnFinishAppearDownloading()
		{
			downloadingAnim.speed = 2.0f;
		}
		
		private void OnStartDisappearDownloading()
		{
		}
		
		private void OnFinishDisappearDownloading()
		{
			downloadingAnim.speed = 0.0f;
			Instance.downloadingObj.SetActive(false);
		}
		
		
		
		private void OnStartAppearProgressBg()
		{
		}
		
		private void OnFinishAppearProgressBg()
		{
			// The background animator runs at speed 2 once its appear animation ends.
			progressBgAnim.speed = 2.0f;
		}
		
		private void OnStartDisappearProgressBg()
		{
		}
		
		private void OnFinishDisappearProgressBg()
		{
			progressBgAnim.speed = 0.0f;
			// Stops the background animator and hides the bar after its disappear animation.
			Instance.progressBgObj.SetActive(false);
		}
		
	}
}
