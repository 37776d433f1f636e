/*
 * Keeps a persistent singleton that tracks loaded scenes by label in a static dictionary of
 * SceneData records and runs scene transitions as coroutines on its own instance. ChangeScene and
 * ChangeSceneTemporary fade out, raise onChangedScene, store the scene arguments and then run
 * Load. Load either restores a cached scene or loads a new one, and in the new case
 * CreateSceneData and SetupLoadedScene move the scene's roots under shared persistent parents and
 * preload its assets. Scenes on the built-in list load through Application level loading, while
 * others come from asset bundles, with download and loading progress sent to ProgressManager. The
 * static isLoading and changingScene flags refuse overlapping loads and transitions, and Cache
 * with onReturn lets a scene that was left temporarily be reactivated later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// シーン管理クラス
/// </summary>
namespace Sentai {
	/// <summary>
	/// Records and flags are static, so every caller shares one set of them; the instance hosts the
	/// coroutines and holds includeSceneIds and gameSceneRoot.
	/// </summary>
	public class SceneManager : SingletonMonoBehaviour<SceneManager> {

		/// <summary>
		/// 遷移が可能なシーンデータ
		/// </summary>
		private struct SceneData {
			/// <summary>
			/// SceneData is a struct, so a value read from sceneDataList is a copy; every method
			/// that changes a field (Cache, and the restore branches of Load and
			/// LoadAdditiveCoroutine) writes the copy back with sceneDataList[name] = data, and
			/// without that write-back the change is lost.
			/// </summary>
			public string name;
			public GameObject gameObject;
			public Transform gameRoot;
			public RectTransform ssOverlayUiRoot;		// ScreenSpaceOverlay Canvas
			public RectTransform ssCameraUiRoot;		// ScreenSpaceCamera canvas
			public RectTransform ssCameraUiForegroundRoot;	// ScreenSpaceCamera canvas　最前面表示用
			public Camera defaultSSCamera;
			public Camera modelCamera;
			public bool isAdditionalLayerSSCameraCanvas;
			/// <summary>
			/// Set by Cache; Load keeps such entries during its purge and restores them instead of
			/// registering a new record.
			/// </summary>
			public bool isSaved;
			/// <summary>
			/// Set only by LoadResident; resident entries are also kept by Load's purge.
			/// </summary>
			public bool isResident;
			/// <summary>
			/// Stored by Cache and invoked once the cached scene is restored by Load or
			/// LoadAdditiveCoroutine.
			/// </summary>
			public Action onReturn;
			public string[] preLoadAssets;
			public GameObject[] preLoadAssetSettingEventObjects;
			public GameObject sceneInitializerObject;
			public string initBgmPlaylist;
			public string initVoicePlaylist;
			public string masterAudioCustomEvent;

			/// <summary>
			/// Each of these helpers skips a null root, so SetActive can be called for any
			/// registered scene whatever roots it has.
			/// </summary>
			public void SetActiveGameRoot(bool active) {
				if (gameRoot != null) {
					gameRoot.gameObject.SetActive(active);
				}
			}
			
			public void SetActiveSSOverlayUiRoot(bool active) {
				if (ssOverlayUiRoot != null) {
					ssOverlayUiRoot.gameObject.SetActive(active);
				}
			}
			
			public void SetActiveSSCameraUiRoot(bool active) {
				if (ssCameraUiRoot != null) {
					ssCameraUiRoot.gameObject.SetActive(active);
				}
			}

			public void SetActiveSSCameraUiForegroundRoot(bool active) {
				if (ssCameraUiForegroundRoot != null) {
					ssCameraUiForegroundRoot.gameObject.SetActive(active);
				}
			}
		}
	


		// -------- use inspector -------
		private SceneID[] includeSceneIds;		// 自動生成なので修正しなくてよい
		public bool dispIndicator = true;
		// ------------------------------

		private readonly SceneID[] DefaultIncludeSceneIds =
			new SceneID[] { SceneID.AppBoot, SceneID.Resident, SceneID.TermsOfService, SceneID.Debug, SceneID.Title, SceneID.Load, SceneID.Battle };	// 起動時に読み込んでおくシーン


		/// <summary>
		/// Persistent parent created in AwakeSingleton; SetupLoadedScene moves each new scene's
		/// game root under it.
		/// </summary>
		private Transform gameSceneRoot;

		/// <summary>
		/// Replaced by ChangeScene and ChangeSceneTemporary before Load runs, so the entered scene
		/// can read it through SceneArgs while it initializes.
		/// </summary>
		private static object[] sceneArgs = new object[0];
		/// <summary>
		/// Single shared slot for built-in async loads: LoadScene and LoadResident assign it, and
		/// WaitFinishedLoad polls whichever operation was assigned last.
		/// </summary>
		private static AsyncOperation asyncOperation;
		/// <summary>
		/// Inactive holder under the manager's transform; cached scene roots are reparented here so
		/// they stop being active in the hierarchy without being destroyed.
		/// </summary>
		private static Transform cachedSceneParent = null;
		/// <summary>
		/// Keyed by the label string from LabelAttribute.GetLabel, not by SceneID, so every lookup
		/// converts the id first.
		/// </summary>
		private static Dictionary<string, SceneData> sceneDataList = new Dictionary<string, SceneData>();
		/// <summary>
		/// True while a load coroutine or LoadResident is in flight; IsLoadPossible,
		/// IsRemovePossible and IsCachePossible refuse work while it is set.
		/// </summary>
		private static bool isLoading = false;
		/// <summary>
		/// Set for the whole span of a transition coroutine, fades included; ChangeScene and
		/// ChangeSceneTemporary ignore calls while it is true.
		/// </summary>
		private static bool changingScene = false;
		private static SceneID prevSceneId = SceneID.None;
		private static SceneID currentSceneId = SceneID.None;
		private static SceneID nextSceneId = SceneID.TermsOfService;	// AndroidではアプリケーションNoPauseのため指定シーンから始める必要あり

		public static bool ChangingScene { get { return changingScene; } }
		public static SceneID PrevSceneId { get { return prevSceneId; } }
		public static SceneID CurrentSceneId { get { return currentSceneId; } }
		public static SceneID NextSceneId { get { return nextSceneId; } }
		public static string PrevSceneName { get { return LabelAttribute.GetLabel(prevSceneId); } }
		public static string CurrentSceneName { get { return LabelAttribute.GetLabel(currentSceneId); } }
		public static string NextSceneName { get { return LabelAttribute.GetLabel(nextSceneId); } }
		public static string CurrentApplicationSceneName { get { return Application.loadedLevelName; } }
		public static object[] SceneArgs { get { return sceneArgs; } }	// 遷移シーンに渡す引数
		public static bool IsLoading { get { return isLoading; } }
		public static bool DispIndicator { get { return SceneManager.Instance.dispIndicator; } set { SceneManager.Instance.dispIndicator = value; } }
		public static Action onChangedScene { get; set; }



		/// <summary>
		/// シーン管理クラスのシングルトンクラスとしての初期化処理
		/// </summary>
		void AwakeSingleton() {
			// Keeps the manager, and so every coroutine started on it, alive across non-additive
			// level loads.
			DontDestroyOnLoad(gameObject);
			Application.targetFrameRate = 60;		// Android用に60FPSを設定
			
			List<SceneID> includeSceneIdList = new List<SceneID>(DefaultIncludeSceneIds);
			List<SceneID> sceneIds = new List<SceneID>();
			// Filtering the enum's values against the default list gives includeSceneIds in enum
			// declaration order with no duplicates.
			foreach (SceneID i in System.Enum.GetValues(typeof(SceneID))) {     
				if (includeSceneIdList.Contains(i)) {
					sceneIds.Add(i);
				}
			}
			// LoadScene checks this array to choose between Application level loading and the
			// asset-bundle path.
			includeSceneIds = sceneIds.ToArray();

			// ゲームシーンルート
			GameObject gameSceneRootObj = new GameObject("GameSceneRoot");
			gameSceneRoot = gameSceneRootObj.transform;
			// With the root at the origin, unrotated and at unit scale, game roots reparented
			// under it keep local values equal to their world values.
			gameSceneRoot.position = Vector3.zero;
			gameSceneRoot.rotation = Quaternion.Euler (Vector3.zero);
			gameSceneRoot.localScale = Vector3.one;
			DontDestroyOnLoad (gameSceneRootObj);

			SetCachedSceneParent();
		}

		/// <summary>
		/// Lazily resolves cachedSceneParent by reusing a child named CachedScenes under the
		/// manager, or by creating one inactive and parenting it there; the static field keeps the
		/// result, so later calls do nothing.
		/// </summary>
		private static void SetCachedSceneParent() {
			if (cachedSceneParent == null) {
				cachedSceneParent = SceneManager.Instance.transform.FindChild("CachedScenes");
				if (cachedSceneParent == null) {
					GameObject cachedScenesObj = new GameObject("CachedScenes");
					cachedScenesObj.SetActive(false);
					cachedSceneParent = cachedScenesObj.transform;
					cachedSceneParent.parent = SceneManager.Instance.transform;
				}
			}
		}

		/// <summary>
		/// シーンを変更する
		/// </summary>
		/// <param name="sceneID">遷移先のシーンID</param>
		/// <param name="fade">シーン遷移時にフェードを行うかどうか</param>
		/// <param name="onFinish">シーン遷移のローディングの終了</param>
		/// <param name="cotinuePlayingBgm">BGM再生中にシーン遷移する場合に有効</param>
		/// <param name="args">遷移先のシーンに渡すオブジェクト</param>
		public static void ChangeScene(SceneID sceneID, bool fade, Action onFinish = null, bool cotinuePlayingBgm = false, params object[] args) {
			// A call made during a transition is dropped after a warning, not queued, and its
			// onFinish never runs.
			if (changingScene) {
				Debug.LogWarning("シーン遷移中にSceneChangeが呼ばれた");
				return;
			}
			// Runs on the singleton's MonoBehaviour because a static method cannot start a
			// coroutine by itself.
			SceneManager.Instance.StartCoroutine(ChangeSceneCoroutine(sceneID, fade, onFinish, cotinuePlayingBgm, args));
		}

		/// <summary>
		/// シーンを変更するコルーチン
		/// </summary>
		/// <param name="sceneID">遷移先のシーンID</param>
		/// <param name="fade">シーン遷移時にフェードを行うかどうか</param>
		/// <param name="onFinish">シーン遷移のローディングの終了</param>
		/// <param name="cotinuePlayingBgm">BGM再生中にシーン遷移する場合に有効</param>
		/// <param name="args">遷移先のシーンに渡すオブジェクト</param>
		private static IEnumerator ChangeSceneCoroutine(SceneID sceneID, bool fade, Action onFinish = null, bool cotinuePlayingBgm = false, params object[] args) {
			changingScene = true;
			
			// シーン遷移前フェードアウト
			if (fade) {
				FadeManager.FadeOut(1.0f);
				// Waits frame by frame until FadeManager reports the fade finished, so scene
				// objects are swapped while the screen is covered.
				while (FadeManager.Fading) {
					yield return 0;
				}
			}

			// シーン遷移前処理
			if (onChangedScene != null) {
				// Subscribers run before prevSceneId and currentSceneId change, so they still see
				// the outgoing scene as current.
				onChangedScene();
			}

			// The ids change before loading begins, so during Load CurrentSceneId already names
			// the destination.
			prevSceneId = currentSceneId;
			currentSceneId = sceneID;

			if (!cotinuePlayingBgm) {
				SceneManager.Instance.StartCoroutine (StopSoundCoroutine(2.0f));
			}
			
			// シーン引数設定
			sceneArgs = (args != null) ? args : new object[0];
			
			// シーン数読み込み & シーン追加ローディング
			yield return SceneManager.Instance.StartCoroutine(Load(sceneID));
			// 未使用アセットの解放を待つ
			AsyncOperation asyncOp = Resources.UnloadUnusedAssets();
			while(!asyncOp.isDone) yield return 0;

			// プログレス更新
			ProgressManager.UpdateLoadingProgress(0.8f);

			// シーン遷移後処理
			if (onFinish != null) {
				// When fade is true this runs while the screen is still faded out.
				onFinish();
			}
			
			// シーンフェードイン
			if (fade) {
				FadeManager.FadeIn(1.0f);
				while (FadeManager.Fading) {
					yield return 0;
				}
			}
			
			changingScene = false;
		}

		private static IEnumerator StopSoundCoroutine (float fadeOut) {
			yield break;
		}

		/// <summary>
		/// 現在表示しているシーンを破棄せずに新規のシーンに遷移する
		/// </summary>
		/// <param name="sceneID">遷移先のシーンID</param>
		/// <param name="fade">シーン遷移時にフェードを行うかどうか</param>
		/// <param name="onReturn">現在表示しているシーンに戻ったときに実行する処理</param>
		/// <param name="args">遷移先のシーンに渡すオブジェクト</param>
		public static void ChangeSceneTemporary(SceneID sceneID, bool fade, Action onReturn, params object[] args) {
			if (changingScene) {
				Debug.LogWarning("シーン遷移中にSceneCacheAndChangeが呼ばれた");
				return;
			}
			SceneManager.Instance.StartCoroutine(ChangeSceneTemporaryCoroutine(sceneID, fade, onReturn, args));
		}

		/// <summary>
		/// 現在表示しているシーンを破棄せずに新規のシーンに遷移するコルーチン
		/// </summary>
		/// <param name="sceneID">遷移先のシーンID</param>
		/// <param name="fade">シーン遷移時にフェードを行うかどうか</param>
		/// <param name="onReturn">現在表示しているシーンに戻ったときに実行する処理</param>
		/// <param name="args">遷移先のシーンに渡すオブジェクト</param>
		private static IEnumerator ChangeSceneTemporaryCoroutine(SceneID sceneID, bool fade, Action onReturn, params object[] args) {
			// Unlike ChangeSceneCoroutine, prevSceneId is left unchanged, no sound stop is started
			// and unused assets are not unloaded; the outgoing scene is parked, not destroyed.
			changingScene = true;
			
			// シーン遷移前
			if (fade) {
				FadeManager.FadeOut(1.0f);
				while (FadeManager.Fading) {
					yield return 0;
				}
			}

			// シーン遷移前処理
			if (onChangedScene != null) {
				onChangedScene();
			}

			// Cache moves the current scene's root under the inactive cachedSceneParent and flags
			// it isSaved, so the purge inside Load keeps it, and holds onReturn in its record
			// until that scene is restored; it has no effect while isLoading is true or when the
			// current scene has no record.
			Cache(SceneManager.CurrentSceneName, onReturn);
			currentSceneId = sceneID;
			
			// シーン引数設定
			sceneArgs = (args != null) ? args : new object[0];
			
			// シーン数読み込み & シーン追加読み込み
			yield return SceneManager.Instance.StartCoroutine(Load(sceneID));
			
			// シーンフェードイン
			if (fade) {
				FadeManager.FadeIn(1.0f);
				while (FadeManager.Fading) {
					yield return 0;
				}
			}
			
			changingScene = false;
		}

		/// <summary>
		///  指定したシーンの記録されているルートGameObjectを取得する
		/// </summary>
		/// <returns>シーンイベントを受け取るルートGameObject</returns>
		/// <param name="sceneName">シーン名</param>
		public static GameObject FindSceneObject(string sceneName) {
			SceneData data;
			// Cached scenes are found too; their root then sits under the inactive CachedScenes
			// holder.
			if (sceneDataList.TryGetValue(sceneName, out data)) {
				return data.gameObject;
			}
			Debug.LogError("シーンのルートGameObjectがありません!!");
			return null;
		}

		/// <summary>
		/// 対象のシーンをロードする
		/// </summary>
		public static IEnumerator Load(SceneID sceneId) {
			// A load started while another is running ends here immediately, after IsLoadPossible
			// logs an error.
			if (!IsLoadPossible) {
				yield break;
			}
			
			// The label is the dictionary key, and LoadScene also splits it to get the Unity scene
			// name.
			string sceneName = LabelAttribute.GetLabel(sceneId);
			SceneData loadedScene;
			
			// すでにシーンをロードしているかを確認する
			if (sceneDataList.TryGetValue(sceneName, out loadedScene)) {

				// Cacheされたシーンの場合、シーンを復元する
				if (loadedScene.isSaved) {

					// 親を設定してシーンを有効化
					SceneRoot.AwakeInactive = true;

				}
				// ロード済みシーンの場合、何もしない
				else {
					yield break;
				}
			}
			
			// キャッシュ、ロード済みシーン以外を破棄
			List<string> removeScenes = new List<string>();
			// Only resident and cached records survive; every other record is dropped from the
			// dictionary, though its GameObject is not destroyed here. Names are collected first
			// because a Dictionary cannot be modified while its Values are enumerated.
			foreach (var scene in sceneDataList.Values) {
				if (scene.isResident || scene.isSaved) {
					continue;
				}
				removeScenes.Add(scene.name);
			}
			
			int removeMax = removeScenes.Count;
			for (int i = 0; i < removeMax; ++i) {
				sceneDataList.Remove(removeScenes[i]);
			}
			
			//  シーン読み込み
			isLoading = true;
			// additive is false here, so for built-in scenes LoadScene uses LoadLevelAsync;
			// objects kept with DontDestroyOnLoad, such as the manager and gameSceneRoot, outlive
			// it.
			yield return SceneManager.Instance.StartCoroutine(LoadScene(sceneId, false));
			
			// AwakeInactive still being true means this call took the cached-restore case above;
			// it is cleared first so the next load starts from false.
			if (SceneRoot.AwakeInactive) {
				SceneRoot.AwakeInactive = false;
				
				// for Cache
				loadedScene.isSaved = false;
				loadedScene.gameObject.transform.parent = null;
				sceneDataList[sceneName] = loadedScene;
				if (loadedScene.onReturn != null) {
					loadedScene.onReturn();
				}
			} else {
				// シーンデータ作成
				var sceneData = CreateSceneData(sceneName);
				sceneDataList.Add(sceneName, sceneData);
				
				// シーンデータ追加
				yield return SceneManager.Instance.StartCoroutine(SetupLoadedScene(sceneData));
			}



			// Cleared only after setup and preloading finish, so IsLoadPossible keeps refusing
			// loads until then.
			isLoading = false;
		}

		/// <summary>
		/// 対象のシーンをAdditiveでロードする
		/// </summary>
		public static void LoadAdditive(SceneID sceneId, Action onFinished = null) {
			SceneManager.Instance.StartCoroutine(LoadAdditiveCoroutine(sceneId, onFinished));
		}

		/// <summary>
		/// 対象のシーンをAdditiveでロードする
		/// </summary>
		private static IEnumerator LoadAdditiveCoroutine(SceneID sceneId, Action onFinished) {
			
			string sceneName = LabelAttribute.GetLabel(sceneId);
			// Set before any check, so CurrentSceneId names this scene even when it was already
			// loaded.
			currentSceneId = sceneId;
			
			// Cache
			SceneData loadedScene;
			// An already loaded scene that is not cached finishes at once: onFinished runs and
			// isLoading is left untouched. Unlike Load, no other records are purged here.
			if (sceneDataList.TryGetValue(sceneName, out loadedScene)) {
				if (loadedScene.isSaved) {
					SceneRoot.AwakeInactive = true;
				} else {
					if (onFinished != null) {
						onFinished();
					}
					yield break;
				}
			}
			
			// シーン読み込み
			isLoading = true;
			// additive true keeps the scenes that are already open.
			yield return SceneManager.Instance.StartCoroutine(LoadScene(sceneId, true));

			// プログレス更新
			ProgressManager.UpdateLoadingProgress(0.4f);

			if (SceneRoot.AwakeInactive) {
				SceneRoot.AwakeInactive = false;
				
				// for Cache
				loadedScene.isSaved = false;
				loadedScene.gameObject.transform.parent = null;
				sceneDataList[sceneName] = loadedScene;
				if (loadedScene.onReturn != null) {
					loadedScene.onReturn();
				}
			} else {
				// シーンデータ作成
				SceneData sceneData = CreateSceneData(sceneName);
				sceneDataList.Add(sceneName, sceneData);
				
				// シーンデータ追加
				yield return SceneManager.Instance.StartCoroutine(SetupLoadedScene(sceneData));
			}

			// プログレス更新
			ProgressManager.UpdateLoadingProgress(0.6f);
			
			if (onFinished != null) {
				onFinished();
			}
			
			isLoading = false;
		}

		/// <summary>
		/// 対象のシーンをAdditiveでロードする(つまりSceneDataには登録しない)
		/// </summary>
		public static void LoadAdditiveNotManaged(SceneID sceneId, Action onFinished = null) {
			SceneManager.Instance.StartCoroutine(LoadAdditiveNotManagedCoroutine(sceneId, onFinished));
		}
		
		/// <summary>
		/// 対象のシーンをAdditiveでロードする(つまりSceneDataには登録しない)
		/// </summary>
		private static IEnumerator LoadAdditiveNotManagedCoroutine(SceneID sceneId, Action onFinished) {

			// The scene is loaded additively but no SceneData is created, so FindSceneObject,
			// SetActive, Remove and IsLoadedScene do not know it and its roots are not reparented.
			isLoading = true;
			yield return SceneManager.Instance.StartCoroutine(LoadScene(sceneId, true));
			
			if (onFinished != null) {
				onFinished();
			}
			
			isLoading = false;
		}
		
		/// <summary>
		/// シーンをロードする
		/// </summary>
		private static IEnumerator LoadScene(SceneID sceneId, bool additive) {

			string sceneLabelName = LabelAttribute.GetLabel(sceneId);
			string[] split = sceneLabelName.Split('/');
			// Only the last path segment is the Unity scene name: a label such as "Stage/Battle"
			// loads "Battle", while the full label is kept for the bundle path.
			string sceneName = split[split.Length - 1];

			List<SceneID> includeSceneIdList = new List<SceneID>(SceneManager.Instance.includeSceneIds);
			// Ids on the default include list load through Application level loading; any other id
			// is loaded from an asset bundle.
			if (includeSceneIdList.Contains(sceneId) == true) {
				if (!additive) {
					asyncOperation = Application.LoadLevelAsync(sceneName);
				} else {
					asyncOperation = Application.LoadLevelAdditiveAsync(sceneName);
				}
				yield return SceneManager.Instance.StartCoroutine(WaitFinishedLoad(null));
			} else {
				// load ASヘのロード
				while (!AssetLoader.Initialized || ResourceManager.isLoadingAsync) {
					yield return 0;
				}

				ResourceManager.isLoadingAsync = true;
				// The lowercased full label forms the bundle path; for the label "Stage/Battle" it
				// is "assets/sentai/scenes/stage/battle.unity" before the extension is combined.
				string sceneAssetBundle = "assets/sentai/scenes/" + sceneLabelName.ToLower() + ".unity";

				// ここでこの関数だけ拡張子が.ab固定なので直している
				sceneAssetBundle = AssetBundles.AssetBundleManager.CombineAssetBundleExtension(sceneAssetBundle);

				Coroutine coroutine = SceneManager.Instance.StartCoroutine(AssetLoader.LoadLevel(sceneAssetBundle, sceneName, additive));
				// The end-of-frame wait lets LoadLevel start before progress tracking begins; the
				// downloaded count is then reset so UpdateDownloadProgress counts from zero for
				// this scene, and downloads are enabled while it runs.
				yield return new WaitForEndOfFrame();
				SceneManager.Instance.StartCoroutine (UpdateDownloadProgress(sceneAssetBundle));
				AssetBundles.AssetBundleManager.ResetDownloadedCount();
				AssetBundles.AssetBundleManager.LockAddDownloadAsset = true;
				AssetBundles.AssetBundleManager.EnableDownload = true;
				yield return coroutine;
				// Once the level has loaded, the scene bundle is unloaded and both download flags
				// are restored, so later requests do not run with this scene's settings.
				AssetBundles.AssetBundleManager.UnloadAssetBundle(sceneAssetBundle);
				AssetBundles.AssetBundleManager.LockAddDownloadAsset = false;
				AssetBundles.AssetBundleManager.EnableDownload = false;

				ResourceManager.isLoadingAsync = false;
			}
		}

		/// <summary>
		/// 非同期ロードの終了を待つ
		/// </summary>
		private static IEnumerator WaitFinishedLoad(Action loaded) {
			// Polls until the operation reaches 0.9, the progress Unity reports when loading is
			// done and only activation remains; allowing activation then lets isDone become true.
			while (asyncOperation.progress < 0.9f) {
				yield return 0;
			}
			asyncOperation.allowSceneActivation = true;
			while (!asyncOperation.isDone) {
				yield return 0;
			}

			// The callback runs only after isDone, which is when LoadResident registers its
			// record.
			if (loaded != null)
				loaded ();
		}

		/// <summary>
		/// Runs alongside LoadScene's bundle load; after an end-of-frame wait it counts the bundle
		/// plus its dependencies, so 3 dependencies give a total of 4.
		/// </summary>
		public static IEnumerator UpdateDownloadProgress(string assetName) {
			yield return new WaitForEndOfFrame();
			
			// 表示するアセットバンドル数を取得
			int total = AssetBundles.AssetBundleManager.GetDependenciesNum(assetName)+1;
			yield return SceneManager.Instance.StartCoroutine(UpdateDownloadProgressCore(total));
		}

		/// <summary>
		/// Sums one plus the dependency count for each name, so bundles with 2 and 0 dependencies
		/// give 3 + 1 = 4.
		/// </summary>
		public static IEnumerator UpdateDownloadProgress(string[] assetNames) {
			yield return new WaitForEndOfFrame();
			
			// 表示するアセットバンドル数を取得
			int total = 0;
			for (int i=0; i<assetNames.Length; ++i) {
				total += AssetBundles.AssetBundleManager.GetDependenciesNum(assetNames[i])+1;
			}
			yield return SceneManager.Instance.StartCoroutine(UpdateDownloadProgressCore(total));
		}

		/// <summary>
		/// Each frame reads DownlodedCount and reports downloaded / total, so 2 of 4 gives 0.5; the
		/// loop ends only when the ratio reaches 1.0, which is then reported once more.
		/// </summary>
		private static IEnumerator UpdateDownloadProgressCore(int total) {

			// アセットバンドルのダウンロード
			float progress = 0.0f;
			int downloaded = 0;
			ProgressManager.UpdateDownloadingProgress(progress);
			while (progress < 1.0f) {
				downloaded = AssetBundles.AssetBundleManager.DownlodedCount;
				progress = (float)downloaded / total;
				ProgressManager.UpdateDownloadingProgress(progress);
				yield return 0;
			}
			ProgressManager.UpdateDownloadingProgress (1.0f);
		}

		/// <summary>
		/// シーンの表示をON/OFFする
		/// </summary>
		/// <param name="id">表示するシーンのID</param>
		/// <param name="active">ON/OFFの切り替え. Trueでオン</param>
		public static void SetActive(SceneID id, bool active) {
			// currentSceneId changes even when the scene has no record and nothing is shown or
			// hidden.
			string sceneName = LabelAttribute.GetLabel(id);
			currentSceneId = id;

			SceneData data;
			if (sceneDataList.TryGetValue(sceneName, out data)) {
				// All four roots are switched together wherever SetupLoadedScene moved them, so
				// one call shows or hides the scene's game and UI parts as a unit.
				data.SetActiveGameRoot(active);
				data.SetActiveSSOverlayUiRoot(active);
				data.SetActiveSSCameraUiRoot(active);
				data.SetActiveSSCameraUiForegroundRoot(active);
			}
		}

		/// <summary>
		/// 対象のシーンを破棄する(Residentを除く)
		/// </summary>
		public static void Remove(string sceneName) {
			if (!IsRemovePossible) {
				return;
			}
			SceneData data;
			// Destroys the record's root GameObject and drops the record; an unknown name does
			// nothing.
			if (sceneDataList.TryGetValue(sceneName, out data)) {
				Destroy(data.gameObject);
				sceneDataList.Remove(sceneName);
			}
		}

		/// <summary>
		/// 対象のシーンをキャッシュする
		/// </summary>
		public static void Cache(string sceneName, Action onReturn) {
			if (!IsCachePossible) {
				return;
			}

			SceneData data;
			if (sceneDataList.TryGetValue(sceneName, out data)) {
				// シーンをCachedSceneObj以下につけ替え
				data.gameObject.transform.parent = cachedSceneParent;
				data.isSaved = true;
				data.onReturn = onReturn;
				// Write-back needed because data is a struct copy.
				sceneDataList[sceneName] = data;
			}
		}
		
		/// <summary>
		/// Residentシーンを読み込む
		/// </summary>
		public static void LoadResident(SceneID sceneId) {
			if (!IsLoadPossible) {
				return;
			}
			
			string sceneName = LabelAttribute.GetLabel(sceneId);
			SceneData loadedScene;
			if (sceneDataList.TryGetValue(sceneName, out loadedScene)) {
				return;
			}
			
			// Starts the additive load and returns at once; isLoading stays true until
			// WaitFinishedLoad's callback registers the record with isResident true, which makes
			// Load's purge keep it. No SetupLoadedScene runs for resident scenes, and the label
			// goes to LoadLevelAdditiveAsync without LoadScene's path split.
			isLoading = true;
			asyncOperation = Application.LoadLevelAdditiveAsync(sceneName);
			SceneManager.Instance.StartCoroutine(WaitFinishedLoad(() => {
				SceneData sceneData = CreateSceneData(sceneName, true);
				sceneDataList.Add(sceneName, sceneData);
				isLoading = false;
			}));
		}
		
		/// <summary>
		/// シーンデータを作成する
		/// </summary>
		private static SceneData CreateSceneData(string sceneName, bool resident = false) {
			// Keeps the first non-null SceneRoot returned by GetNewInstances as the scene's root
			// and destroys the GameObject of every other entry, so each load yields one record.
			SceneRoot[] roots = SceneRoot.GetNewInstances();
			SceneRoot temp = null;
			List<SceneRoot> destroys = new List<SceneRoot>();

			// Getnewinstancesで手に入れたSceneRootのうち、最初のSceneRoot以外をデストロイ. なんか汚い.
			int rootsMax = roots.Length;
			for (int i = 0; i < rootsMax; ++i) {
				if (temp == null && roots[i] != null) {
					temp = roots[i];
				} else {
					destroys.Add(roots[i]);
				}
			}
			
			int destroysMax = destroys.Count;
			for (int i = 0; i < destroysMax; ++i) {
				Destroy(destroys[i].gameObject);
			}
			
			// Copies references and settings from that root into a fresh record; isSaved starts
			// false and isResident comes from the caller.
			SceneData sceneData = new SceneData();
			sceneData.name = sceneName;
			sceneData.gameObject = temp.gameObject;
			sceneData.gameRoot = temp.GameRoot;
			sceneData.ssOverlayUiRoot = temp.SsOverlayUiRoot;
			sceneData.ssCameraUiRoot = temp.SsCameraUiRoot;
			sceneData.ssCameraUiForegroundRoot = temp.SsCameraUiForegroundRoot;
			sceneData.defaultSSCamera = temp.DefaultSSCamera;
			sceneData.modelCamera = temp.ModelCamera;
			sceneData.isAdditionalLayerSSCameraCanvas = temp.IsAdditionalLayerSSCameraCanvas;
			sceneData.isSaved = false;
			sceneData.isResident = resident;
			sceneData.preLoadAssets = temp.PreLoadAssets;
			sceneData.preLoadAssetSettingEventObjects = temp.PreLoadAssetSettingEventObjects;
			sceneData.sceneInitializerObject = temp.SceneInitalizerObject;
			sceneData.initBgmPlaylist = temp.InitBgmPlayListName;
			sceneData.initVoicePlaylist = temp.InitVoicePlayListName;
			sceneData.masterAudioCustomEvent = temp.MasterAudioCustomEvent;
			return sceneData;
		}
		
		/// <summary>
		/// 指定したシーンがロードされているかどうか
		/// </summary>
		public static bool IsLoadedScene(SceneID id) {
			var sceneName = LabelAttribute.GetLabel (id);
			// Cached scenes count as loaded, since Cache keeps their records.
			if (sceneDataList.ContainsKey (sceneName)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Takes a nullable so a missing record ends the coroutine at once.
		/// </summary>
		private static IEnumerator SetupLoadedScene(SceneData? data) {

			if (!data.HasValue) {
				yield break;
			}
			
			// ゲームルート
			if (data.Value.gameRoot != null) {
				// gameSceneRoot is DontDestroyOnLoad, so the game objects moved here outlive later
				// non-additive loads.
				data.Value.gameRoot.parent = SceneManager.Instance.gameSceneRoot;
			}

			List<GameObject> deleteObjects = new List<GameObject>();
			
			// SSOverlayUiルート
			if (data.Value.ssOverlayUiRoot != null) {
				// The original parent object is recorded before reparenting and destroyed at the
				// end, after its child has moved out; SetAsFirstSibling draws the new UI behind UI
				// already under the shared root.
				Transform oldSSOverlayUiRootParent = data.Value.ssOverlayUiRoot.parent;
				data.Value.ssOverlayUiRoot.SetParent(UIManager.SsOverlayUiRoot);
				data.Value.ssOverlayUiRoot.SetAsFirstSibling();
				deleteObjects.Add(oldSSOverlayUiRootParent.gameObject);
			}
			
			if (data.Value.isAdditionalLayerSSCameraCanvas) {
				// Scenes flagged for an extra layer get their own background and foreground
				// canvases from LayerManager, registered under the scene name.
				LayerManager.LayerData layerData = LayerManager.AddLayer(data.Value.name);
				// SSCameraUiルート
				if (data.Value.ssCameraUiRoot != null) {
					Transform oldSSCameraUiRootParent = data.Value.ssCameraUiRoot.parent;
					Canvas oldCameraUiRootCanvas = oldSSCameraUiRootParent.GetComponent<Canvas>();
					data.Value.ssCameraUiRoot.SetParent(layerData.backgroundCanvas.gameObject.transform);
					data.Value.ssCameraUiRoot.SetAsFirstSibling();
					RectTransform rectTrans = data.Value.ssCameraUiRoot.GetComponent<RectTransform>();
					// Zero position, 0 to 1 anchors and zero anchoredPosition and sizeDelta
					// stretch the root to fill its new canvas exactly, whatever size it had in its
					// own scene.
					data.Value.ssCameraUiRoot.transform.localPosition = Vector3.zero;
					rectTrans.anchorMin = Vector2.zero;
					rectTrans.anchorMax = Vector2.one;
					rectTrans.localScale = Vector3.one;
					rectTrans.anchoredPosition = Vector2.zero;
					rectTrans.sizeDelta = Vector2.zero;
					deleteObjects.Add(oldSSCameraUiRootParent.gameObject);
				}

				// SSCameraUiフォアグラウンドルート
				if (data.Value.ssCameraUiForegroundRoot != null) {
					Transform oldSSCameraUiRootParent = data.Value.ssCameraUiForegroundRoot.parent;
					Canvas oldCameraUiRootCanvas = oldSSCameraUiRootParent.GetComponent<Canvas>();
					data.Value.ssCameraUiForegroundRoot.SetParent(layerData.foregroundCanvas.gameObject.transform);
					data.Value.ssCameraUiForegroundRoot.SetAsFirstSibling();
					RectTransform rectTrans = data.Value.ssCameraUiForegroundRoot.GetComponent<RectTransform>();
					// Same stretch-to-fill as the background root, applied to the foreground
					// canvas.
					data.Value.ssCameraUiForegroundRoot.transform.localPosition = Vector3.zero;
					rectTrans.anchorMin = Vector2.zero;
					rectTrans.anchorMax = Vector2.one;
					rectTrans.localScale = Vector3.one;
					rectTrans.anchoredPosition = Vector2.zero;
					rectTrans.sizeDelta = Vector2.zero;
					deleteObjects.Add(oldSSCameraUiRootParent.gameObject);
				}

				if (data.Value.modelCamera != null) {
					// Registered under the same scene name as the layer added above.
					LayerManager.SetModelCamera(data.Value.name, data.Value.modelCamera);
				}
			} else {
				// SSCameraUiルート
				if (data.Value.ssCameraUiRoot != null) {
					Transform oldSSCameraUiRootParent = data.Value.ssCameraUiRoot.parent;
					Canvas oldCameraUiRootCanvas = oldSSCameraUiRootParent.GetComponent<Canvas>();
					data.Value.ssCameraUiRoot.SetParent(UIManager.SsCameraUiRoot);
					data.Value.ssCameraUiRoot.SetAsFirstSibling();
					// The shared camera canvas takes the world camera from the scene's original
					// canvas when it had one, falling back to UIManager.DefaultRenderCamera.
					if(oldCameraUiRootCanvas != null && oldCameraUiRootCanvas.worldCamera != null) {
						UIManager.UiSsCameraRootCanvas.worldCamera = oldCameraUiRootCanvas.worldCamera;
					} else {
						UIManager.UiSsCameraRootCanvas.worldCamera = UIManager.DefaultRenderCamera;
					}
					RectTransform rectTrans = data.Value.ssCameraUiRoot.GetComponent<RectTransform>();
					data.Value.ssCameraUiRoot.transform.localPosition = Vector3.zero;
					rectTrans.anchorMin = Vector2.zero;
					rectTrans.anchorMax = Vector2.one;
					rectTrans.localScale = Vector3.one;
					rectTrans.anchoredPosition = Vector2.zero;
					rectTrans.sizeDelta = Vector2.zero;
					deleteObjects.Add(oldSSCameraUiRootParent.gameObject);
				}
			}
			
			// The scene's own default camera is destroyed with the old parents, and UIManager's
			// default render camera is set again in its place.
			if (data.Value.defaultSSCamera != null) {
				Camera oldSSOverlayUiRootParent = data.Value.defaultSSCamera;
				deleteObjects.Add(oldSSOverlayUiRootParent.gameObject);
				UIManager.Instance.SetDefaultRenderCamera();
			}
			
			// Destruction runs only after every root has moved and the old canvas's camera has
			// been read, so no reparented root goes with its old parent.
			for (int i = 0; i < deleteObjects.Count; ++i) {
				Destroy(deleteObjects[i]);
			}
			
			// プリロードアセットの登録
			if ( data.Value.preLoadAssets != null ) {
				if (data.Value.preLoadAssets.Length > 0) {
					ResourceManager.AddPreLoadAssets(data.Value.preLoadAssets);
				}
			}

			// プリロードアセットのロード
			yield return SceneManager.Instance.StartCoroutine(ResourceManager.LoadPreLoadAssets());
			ProgressManager.UpdateLoadingProgress(0.2f);

			// プリロード追加アセットのセットアップ
			if ( data.Value.preLoadAssetSettingEventObjects != null ) {
				if (data.Value.preLoadAssetSettingEventObjects.Length > 0) {
					int preLoadAssetSettingEventObjectsMax = data.Value.preLoadAssetSettingEventObjects.Length;
					for (int i = 0; i < preLoadAssetSettingEventObjectsMax; ++i) {
						List<Coroutine> coroutines = new List<Coroutine>();
						// ExecuteEvents.Execute calls the callback for each
						// IPreLoadAssetSettingEvent component on the object; every handler's
						// coroutine starts at once, so handlers on one object run concurrently,
						// and all are awaited before the next object starts.
						ExecuteEvents.Execute<IPreLoadAssetSettingEvent>(data.Value.preLoadAssetSettingEventObjects[i], null, (handler, eventData) => {
							coroutines.Add(SceneManager.Instance.StartCoroutine(handler.OnPreLoadAssetSetting()));
						});
						int coroutinesMax = coroutines.Count;
						for (int j = 0; j < coroutinesMax; ++j) {
							yield return coroutines[j];
						}
						// Progress rises from 0.2 to 0.7 in equal steps per object, so with 2
						// objects it reports 0.45 and then 0.7.
						ProgressManager.UpdateLoadingProgress(0.2f + 0.5f * ((float)(i + 1) / (float)preLoadAssetSettingEventObjectsMax));
					}
				}
			}
		}

		/// <summary>
		/// ロード処理実行可能かどうか
		/// </summary>
		public static bool IsLoadPossible {
			get {
				// Each read while loading logs an error, so checking this property has a side
				// effect; the two properties below behave the same.
				if (isLoading) {
					Debug.LogError("Scene読み込み中にLoadは実行できません.");
					return false;
				}
				return true;
			}
		}
		
		/// <summary>
		/// 削除処理実行可能かどうか
		/// </summary>
		public static bool IsRemovePossible {
			get {
				if (isLoading) {
					Debug.LogError("Scene読み込み中にRemoveは実行できません.");
					return false;
				}
				return true;
			}
		}
		
		/// <summary>
		/// キャッシュ処理実行可能かどうか
		/// </summary>
		public static bool IsCachePossible {
			get {
				if (isLoading) {
					Debug.LogError("Sceneの読み込み中にCacheを実行できません.");
					return false;
				}
				return true;
			}
		}
	}
}
