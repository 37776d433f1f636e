/*
 * Wraps AssetBundleManager in two singletons. AssetLoader turns its load operations into
 * coroutines that return, instantiate or decode assets. ResourceManager keeps loaded objects in a
 * cache keyed by path, and other code reads that cache through GetAsset. AssetLoader.Initialize
 * has to finish first, because it loads the manifest and hooks up the download error dialog.
 * ResourceManager's three load coroutines wait on the static isLoadingAsync flag so that only one
 * batch runs at a time, and each one turns LockAddDownloadAsset and EnableDownload on for its work
 * and off afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Sentai
{
	public class AssetLoader : SingletonMonoBehaviour<AssetLoader> {
		/// <summary>
		/// Set to true only at the very end of Initialize, after the manifest operation has been
		/// waited on.
		/// </summary>
		private bool initialized = false;

	    /// <summary>
	    /// Callers can poll this before loading; it stays false while Initialize is still running.
	    /// </summary>
	    public static bool Initialized {
	        get { return Instance.initialized; }
	    }

	    // Use this for initialization
		IEnumerator Start () {
			yield break;
		}

		//asset bundleの初期化を行うコルーチン
		public static IEnumerator Initialize()
		{
			// Coroutines started on Instance stop if its GameObject is destroyed, so keeping it
			// across scene loads lets loads outlive the scene that began them.
			DontDestroyOnLoad(Instance.gameObject);

			// ブラウザビルドではAssetBundleManagerが対象プラットフォーム毎のサブフォルダから
			// アセットバンドルをロードするようになっているのでプラットフォーム名を取得します
			// プラットフォームごとのアセットバンドルのフォルダ名の取得
			string platformFolderForAssetBundles = AssetBundles.Utility.GetPlatformName();

			// AssetBundleManagerの初期化を実行するコルーチンを呼び出す
			// ※yieldではここでのコルーチンの処理の完了を待ちます
			// マニフェストファイルのダウンロード、設定
			AssetBundles.AssetBundleManager.LockAddDownloadAsset = true;
			// Downloads are allowed only while the manifest loads; both flags are turned back off
			// once that operation ends.
			AssetBundles.AssetBundleManager.EnableDownload = true;
			// A failed download opens the retry dialog, and pressing its button turns
			// EnableDownload back on three seconds later.
			AssetBundles.AssetBundleManager.DownloadErrorEvent = Instance.OpenDownloadErrorDialog;

			AssetBundles.AssetBundleLoadManifestOperation request = AssetBundles.AssetBundleManager.Initialize(platformFolderForAssetBundles);
			// With a null operation there is nothing to wait for, but the flags are still reset
			// and initialized is still set.
			if (request != null)
			{
				yield return Instance.StartCoroutine (request);
			}

			AssetBundles.AssetBundleManager.LockAddDownloadAsset = false;
			AssetBundles.AssetBundleManager.EnableDownload = false;

			Instance.initialized = true;
		}

		//　汎用Loadメソッド（GameObject）
		public static IEnumerator Load(string assetBundlePath, string assetPath)
		{
			// 必要なアセットバンドルのロードを開始します
			// ※LoadAssetAsyncは要求した状態を表すAssetBundleLoadAssetOperationを返します
			AssetBundles.AssetBundleLoadAssetOperation request = AssetBundles.AssetBundleManager.LoadAssetAsync (assetBundlePath, assetPath, typeof(Object));
			// With no operation there is nothing to instantiate, so the coroutine ends at once.
			if (request == null) {
				yield break;
			}

			// ロードの完了を待ちます
			// ※yieldではアセットバンドル1つ ロードのコルーチンの完了を待機します
			yield return Instance.StartCoroutine (request);

			// アセットバンドルからロードしたPrefabのインスタンスを生成します
			GameObject prefab = request.GetAsset<GameObject> ();

			// 該当アセットが見つからない場合は処理を抜けます
			if (prefab != null) {
				// The clone goes into the active scene and the caller gets no reference to it.
				GameObject.Instantiate (prefab);
			}
		}

		//　汎用Loadメソッド（Class）
        public static IEnumerator Load<T>(string assetBundlePath, string assetPath, System.Action<Object, string> finishedAssetLoad) where T : Object
        {
            // The bundle is always requested as Object; T only chooses the type that GetAsset
            // returns.
            AssetBundles.AssetBundleLoadAssetOperation request = AssetBundles.AssetBundleManager.LoadAssetAsync(assetBundlePath, assetPath, typeof(Object));
            if (request == null)  {
                yield break;
            }

            yield return Instance.StartCoroutine(request);

            T asset = request.GetAsset<T>();

            // The callback runs whenever an operation existed, with whatever GetAsset returned,
            // and gets assetPath back so that one handler can serve several loads.
            if (finishedAssetLoad != null) {
                finishedAssetLoad(asset, assetPath);
            }
        }

        //　C#バイナリ directry load
        public static IEnumerator LoadTexture(string assetBundlePath, string assetPath, int width, int height, TextureFormat format, bool mipmap, System.Action<Object, string> finishedAssetLoad)
        {
            AssetBundles.AssetBundleLoadAssetOperation request = AssetBundles.AssetBundleManager.LoadAssetAsync(assetBundlePath, assetPath, typeof(Object));
            if (request == null) {
                yield break;
            }

            yield return Instance.StartCoroutine(request);

            TextAsset asset = request.GetAsset<TextAsset>();

            //load assetbundle from memory
            Texture2D tex = new Texture2D(width, height, format, mipmap);
            // The image is stored as raw PNG or JPG bytes in a TextAsset; LoadImage may replace
            // the size and format given to the constructor.
            tex.LoadImage(asset.bytes);

            if (finishedAssetLoad != null) 
            {
                finishedAssetLoad(tex, assetPath);
            }
        }

        /// <summary>
        /// Instance method, so its coroutines run on this loader rather than through Instance.
        /// </summary>
        public IEnumerator LoadAssetBundleInAssetBudnle<T>(string assetBundlePath, string assetPath, System.Action<Object, string> finishedAssetLoad) where T : Object
        {
            string assetBundleName = assetBundlePath;
            // Every ".unity3d" in the path is replaced, so "chara/foo.unity3d" becomes
            // "chara/fooaia.unity3d", the wrapper bundle.
            assetBundleName = assetBundleName.Replace(".unity3d", "aia.unity3d");

            string[] splited = assetBundlePath.Split(new char[]{'/'});
            // The last path segment without its extension names the inner asset, so
            // "chara/foo.unity3d" gives "foo".
            string originalAssetBundleName = splited[splited.Length-1];
            originalAssetBundleName = originalAssetBundleName.Replace(".unity3d", string.Empty);

            // Loads the TextAsset named after the original bundle from the wrapper; its bytes hold
            // a whole AssetBundle.
            AssetBundles.AssetBundleLoadAssetOperation request = AssetBundles.AssetBundleManager.LoadAssetAsyncAIA(assetBundleName, originalAssetBundleName, typeof(Object));
            if (request == null) {
                yield break;
            }
            yield return StartCoroutine(request);

            //================================================================
            // 暗号化されたデータを取得する
            //================================================================
            TextAsset textAsset = request.GetAsset<TextAsset>();
            byte[] encryptedData = textAsset.bytes;
            //================================================================
            // 複合化されたデータを取得する
            //================================================================
            byte[] decryptedData = encryptedData;
            //================================================================
            // メモリからAssetBundleを作成する
            //================================================================
            AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(decryptedData);
            // The inner bundle is built from memory asynchronously, and its assetBundle property
            // is read only after the request completes.
            yield return acr;

            AssetBundle bundle = acr.assetBundle;

            // AssetBundleから必要なアセットを取得する
            T asset = bundle.LoadAsset<T>(assetPath);
            // Unload(false) releases the bundle but keeps the asset just loaded alive, so the
            // asset stays usable and the bundle can load nothing more.
            bundle.Unload(false);

            if (finishedAssetLoad != null) 
            {
                finishedAssetLoad(asset, assetPath);
            }
        }

		//レベルロードをおこなうコルーチン
		// （管理シーン機能を使わずに、addtiveもおこなわずにやりたい時はこのコルーチンを使うとよい)
		//汎用LoadLevelメソッド
		public static IEnumerator LoadLevel(string assetBundleName, string levelName, bool isAdditive)
		{
			// 必要なアセットバンドルのロードを開始
			// ※LoadLevelAsyncは要求した状態を表すAssetBundleLoadOperationを返します
			AssetBundles.AssetBundleLoadOperation request = AssetBundles.AssetBundleManager.LoadLevelAsync(assetBundleName, levelName, isAdditive);
			// A null operation means no scene is loaded and the caller resumes at once.
			if (request == null)
				yield break;

			// ロードの完了を待ちます
			yield return Instance.StartCoroutine (request);
		}

		// addtiveでシーンを追加するだけの非同期ローディング
		// 戻り値：なし
		// 引数の内容：　アセットバンドル名、　ロードするレベル名を引数に取る
		public static IEnumerator LoadLevelAdditive(string assetBundleName, string levelName)
		{
			// Identical to LoadLevel with isAdditive set to true.
			yield return Instance.StartCoroutine(LoadLevel(assetBundleName, levelName, true));
		}

		//全てのダウンロード可能なアセットを開始し終了します．
		public static IEnumerator DownloadAllAssetBundles ()
		{
			//全てのアセットを取得
			AssetBundleData[] assetDataArray = MasterDataAssetList.GetAllAssetData ();

			// ダウンロードを行うコルーチンを管理する
			List<Coroutine> coroutines = new List<Coroutine>();
			List<string> unloadPaths = new List<string> ();

            ProgressManager.UpdateDownloadingProgress (0f);

			// ダウンロードを行う
			int length = assetDataArray.Length;
			// Walks the master list from last to first; each entry is read at index length-1-i.
			for (int i = 0; i < length; i++) 
			{
				// includeAssetsが指定されていない場合は存在しないので無視
				if( assetDataArray[length-1-i].includeAssets.Count == 0 ) continue;

				// dynamicに受け取るデータは何もしない
                // 問答無用
                if (0 <= assetDataArray[length - 1 - i].assetBundleName.IndexOf("/animationclip/") ||
                    0 <= assetDataArray[length - 1 - i].assetBundleName.IndexOf("/unit/") ||
                    0 <= assetDataArray[length - 1 - i].assetBundleName.IndexOf("/weapon/") ||
                    0 <= assetDataArray[length - 1 - i].assetBundleName.IndexOf("/sceneanimationparam/") ||
                    0 <= assetDataArray[length - 1 - i].assetBundleName.IndexOf("/sceneeffect/") ||
                    0 <= assetDataArray[length - 1 - i].assetBundleName.IndexOf("/sceneparticle/") ||
                    0 <= assetDataArray[length - 1 - i].assetBundleName.IndexOf("/background/") ||
                    0 <= assetDataArray[length - 1 - i].assetBundleName.IndexOf("/cutscene/") ||
                    0 <= assetDataArray[length - 1 - i].assetBundleName.IndexOf("/gashabanner/") ||
                    0 <= assetDataArray[length - 1 - i].assetBundleName.IndexOf("/gashabutton/") ||
                    0 <= assetDataArray[length - 1 - i].assetBundleName.IndexOf("/homebanner/") ||
                    0 <= assetDataArray[length - 1 - i].assetBundleName.IndexOf("/tutorial/") ||
                    0 <= assetDataArray[length - 1 - i].assetBundleName.IndexOf("/uibackground/") ||
                    0 <= assetDataArray[length - 1 - i].assetBundleName.IndexOf("/warsbanner/"))
				{
					// Bundles under these folders are left out of the bulk pass.
					continue;
				}

				// デバイスに保存されているのでロード
				string path = assetDataArray[length-1-i].assetBundleName;
				// Only the first included asset is named. The callback is null, so the loaded
				// object is thrown away, and the point of the call is the bundle fetch it
				// triggers.
				string assetPath = assetDataArray [length-1-i].includeAssets[0].assetName;

				coroutines.Add (Instance.StartCoroutine ( Load<Object> (path, assetPath, null)) );
				unloadPaths.Add (path);

				// Starts at most one new load per frame, so the requests are spread over frames.
				yield return new WaitForEndOfFrame ();
			}

			// ダウンロード数
			int size = AssetBundles.AssetBundleManager.DownloadAssetBundleNum();

			// The progress maximum comes from the manager's own count of bundles to download, not
			// from the number of loads started.
			ProgressManager.SetMaxStatusForUpdateDownloadingProgress (size);

			// ダウンロード待ち
			for( int i = 0; i < size; i++ )
			{
                // Yielding a Coroutine suspends until that load has finished.
                yield return coroutines[i];
			}

			// 解放
			int max = unloadPaths.Count;
			for (int i = 0; i < max; i++) {
				// Bundles are unloaded only after the waits, by the same names that were used to
				// load them.
				AssetBundles.AssetBundleManager.UnloadAssetBundle (unloadPaths[i]);
			}

			ProgressManager.UpdateDownloadingProgress (1f);
		}
                
		/// <summary>
		/// Its signature matches DownloadErrorEvent. The error text and headers are not shown; the
		/// dialog text comes from TextManager, with Japanese fallbacks.
		/// </summary>
		public void OpenDownloadErrorDialog(string error, Dictionary<string, string> resposeHeaders)
		{
			SystemDialog.OpenDialogOneButton (
				TextManager.GetExternalConstText ("ASSETBUNDLE_DOWNLOADING_ERROR_TITLE","ダウンロードエラー"),
				TextManager.GetExternalConstText ("ASSETBUNDLE_DOWNLOADING_ERROR_MESSAGE","エラーが発生しました。\n通信状態の良い場所でリトライしてください。"),
				() => {
					// Closing the dialog starts the delayed re-enable, which lets the manager
					// retry.
					StartCoroutine(SetEnableDownload());
					SystemDialog.CloseDialog();
				});	
		}

		private IEnumerator SetEnableDownload()
		{
			// The three-second pause comes before downloads are allowed again.
			yield return new WaitForSeconds(3f);
			AssetBundles.AssetBundleManager.EnableDownload = true;
		}			
	}

	/// <summary>
	/// ResourceManager マスタデータにのっているもののみ
	/// </summary>
	public class ResourceManager : SingletonMonoBehaviour<ResourceManager> {

		/// <summary>
		/// Keyed by the path without its bundle extension. A null value marks a load that
		/// LoadAssets has scheduled but not yet finished.
		/// </summary>
		private Dictionary<string, Object> resources = new Dictionary<string, Object> ();
		/// <summary>
		/// Queue for LoadPreLoadAssets. AddPreLoadAsset rejects duplicates, and the list is cleared
		/// after each run.
		/// </summary>
		private List<string> preLoadAssetPaths = new List<string> ();
		/// <summary>
		/// True while a batch is loading; it is exposed through Loading.
		/// </summary>
		private bool loading = false;
		private int cacheUnitNum = 50;
		private List<string> unitAssets = new List<string> ();

		/// <summary>
		/// Counts how many times each path was asked for, including hits on paths already cached.
		/// UnloadAssets evicts the lowest counts first, and the counts stay after eviction.
		/// </summary>
		private Dictionary<string, int> frequencyOfUse = new Dictionary<string, int> ();

		// ロードの開始 ResourceManager OK
		public static IEnumerator LoadAsset(string assetBundlePath, System.Action finishedLoad, bool isUnit = false)
		{
            // Waits one frame at a time until any other batch clears the shared flag.
            while (isLoadingAsync) {
                yield return 0;
            }

            // Checking and setting the flag happen with no yield in between, so two coroutines on
            // the main thread cannot both pass the wait.
            isLoadingAsync = true;

			// A cache hit skips loading entirely, but the callback still runs and the use is still
			// counted.
			if (Instance.resources.ContainsKey (assetBundlePath) == false) {

				Instance.loading = true;
				// The extension is added only to the bundle name; the asset name and the cache key
				// stay as the plain path.
				string path = AssetBundles.AssetBundleManager.CombineAssetBundleExtension(assetBundlePath);

				// The downloaded count is reset so that progress for this load starts from zero.
				AssetBundles.AssetBundleManager.ResetDownloadedCount();
				AssetBundles.AssetBundleManager.LockAddDownloadAsset = true;
				AssetBundles.AssetBundleManager.EnableDownload = true;

                yield return Instance.StartCoroutine (AssetLoader.Load<Object> (path, assetBundlePath, (Object obj, string abpath)=>{

					resetShader(obj);
					// abpath is the assetBundlePath passed in as the asset name, so the key equals
					// the path checked above.
					Instance.resources.Add (abpath, obj);
				}));

				// The bundle is released right after its asset is cached, and the cached object
				// stays alive.
				AssetBundles.AssetBundleManager.UnloadAssetBundle (path);

				Instance.loading = false;
				AssetBundles.AssetBundleManager.LockAddDownloadAsset = false;
				AssetBundles.AssetBundleManager.EnableDownload = false;
			}

			if (finishedLoad != null) {
				finishedLoad ();
			}

			// The flag is released before the use count is updated; nothing yields between the two
			// steps.
			isLoadingAsync = false;

			if (Instance.frequencyOfUse.ContainsKey (assetBundlePath)) {
				Instance.frequencyOfUse [assetBundlePath]++;
			} else {
				Instance.frequencyOfUse.Add (assetBundlePath, 1);
			}
		}

		/// <summary>
		/// Shared lock for LoadAsset, LoadAssets and LoadPreLoadAssets; each waits on it and clears
		/// it when done.
		/// </summary>
		public static bool isLoadingAsync = false;

		public static IEnumerator LoadAssets(string[] assetBundlePaths, System.Action finishedLoad = null)
		{
			// ただし、ProgressBarが見えなくなった時、ダウンロードを止めたいのか、ダウンロードし続けたいのか
			// ここは挙動を選択する

            while(isLoadingAsync)
            {
                yield return 0;
            }
            isLoadingAsync = true;
            // Paired with DecDownloadCount at the end of this coroutine.
            ProgressManager.IncDownloadCount ();

            ProgressManager.UpdateDownloadingProgress(0);

            Instance.StartCoroutine(SceneManager.UpdateDownloadProgress(Instance.preLoadAssetPaths.ToArray()));

            AssetBundles.AssetBundleManager.ResetDownloadedCount();
            AssetBundles.AssetBundleManager.LockAddDownloadAsset = true;
            AssetBundles.AssetBundleManager.EnableDownload = true;

			List<string> unloadPaths = new List<string>();
			List<Coroutine> coroutines = new List<Coroutine>();

			Instance.loading = true;

			for (int i = 0; i < assetBundlePaths.Length; i++)
			{
				var path = AssetBundles.AssetBundleManager.CombineAssetBundleExtension(assetBundlePaths[i]);

                // Paths that are already cached or scheduled are skipped. The null placeholder
                // added below also skips repeats within the same array, so ["a","b","a"] loads "a"
                // once.
                if (Instance.resources.ContainsKey(assetBundlePaths[i]))
                {
                    continue;
                }

                Instance.resources.Add (assetBundlePaths [i], null);

				// アセットを取得
				coroutines.Add(Instance.StartCoroutine(AssetLoader.Load<Object> (path, assetBundlePaths [i], (Object obj, string abpath)=>{
					resetShader(obj);
					// The indexer is used instead of Add because the placeholder key already
					// exists.
					Instance.resources[abpath] = obj;
				})));

				unloadPaths.Add(path);

                // Progress is updated and a frame yielded on every fifth path. With 12 paths it
                // reports 0, 5/12 ≈ 0.42 and 10/12 ≈ 0.83 at i = 0, 5 and 10.
                if (i % 5 == 0)
                {
                    // 通常のprogressを更新する
                    ProgressManager.UpdateDownloadingProgress((float)i / (float)assetBundlePaths.Length);
                    yield return 0;
                }
			}

            ProgressManager.UpdateDownloadingProgress(1f);
            int size = AssetBundles.AssetBundleManager.DownloadAssetBundleNum ();
			ProgressManager.SetMaxStatusForUpdateDownloadingProgress (size);

			int max = coroutines.Count;
			for (int i = 0; i < max; i++) 
			{
				// Waits for each started load in the order it was started.
				yield return coroutines[i];
			}

			// 解放
			max = unloadPaths.Count;
			for (int i = 0; i < max; i++) {
				AssetBundles.AssetBundleManager.UnloadAssetBundle (unloadPaths[i]);
			}

			Instance.loading = false;
			AssetBundles.AssetBundleManager.LockAddDownloadAsset = false;
			AssetBundles.AssetBundleManager.EnableDownload = false;

			// The callback runs after every load has finished and its bundle has been unloaded.
			if (finishedLoad != null) {
				finishedLoad ();
			}

			// Every entry in the array is counted, including skipped and repeated ones, so
			// ["a","a"] raises "a" by 2.
			for (int i = 0; i < assetBundlePaths.Length; i++) 
			{
				if (Instance.frequencyOfUse.ContainsKey (assetBundlePaths [i])) {
					Instance.frequencyOfUse [assetBundlePaths [i]]++;
				} else {
					Instance.frequencyOfUse.Add (assetBundlePaths [i], 1);
				}
			}

            ProgressManager.UpdateDownloadingProgress(1f);
            ProgressManager.DecDownloadCount();
            isLoadingAsync = false;
        }

		public static IEnumerator LoadPreLoadAssets()
		{
            // An empty queue returns before taking the lock or touching progress.
            if (Instance.preLoadAssetPaths.Any() == false)
            {
                yield break;
            }

            while (isLoadingAsync)
            {
                yield return 0;
            }
            isLoadingAsync = true;

            Instance.StartCoroutine(SceneManager.UpdateDownloadProgress(Instance.preLoadAssetPaths.ToArray()));

            AssetBundles.AssetBundleManager.ResetDownloadedCount();
            AssetBundles.AssetBundleManager.LockAddDownloadAsset = true;
            AssetBundles.AssetBundleManager.EnableDownload = true;

            List<string> unloadPaths = new List<string>();

            Instance.loading = true;

			for (int i = 0; i < Instance.preLoadAssetPaths.Count; i++)
			{
				// Loads run one at a time, each waited on, with no cache check, so a path that is
				// already cached is loaded again and overwritten through the indexer.
				var path = AssetBundles.AssetBundleManager.CombineAssetBundleExtension(Instance.preLoadAssetPaths[i]);

				// アセットを取得
				yield return Instance.StartCoroutine(AssetLoader.Load<Object> (path, Instance.preLoadAssetPaths[i], (Object obj, string abpath)=>{
					resetShader(obj);
					Instance.resources[abpath] = obj;
				}));

				unloadPaths.Add(path);

				// Gives one extra frame between consecutive loads.
				yield return 0;
			}

			// 解放
			int max = unloadPaths.Count;
			for (int i = 0; i < max; i++) {
				AssetBundles.AssetBundleManager.UnloadAssetBundle (unloadPaths[i]);
			}

			AssetBundles.AssetBundleManager.LockAddDownloadAsset = false;
			AssetBundles.AssetBundleManager.EnableDownload = false;

			Instance.loading = false;
			// The lock is released before the use counts are updated and the queue is cleared;
			// none of those steps yields.
			isLoadingAsync = false;

			for (int i = 0; i < Instance.preLoadAssetPaths.Count; i++) {
				if (Instance.frequencyOfUse.ContainsKey (Instance.preLoadAssetPaths [i])) {
					Instance.frequencyOfUse [Instance.preLoadAssetPaths [i]]++;
				} else {
					Instance.frequencyOfUse.Add (Instance.preLoadAssetPaths [i], 1);
				}
			}

			// Clearing the queue makes the next call return early unless new paths are added.
			Instance.preLoadAssetPaths.Clear ();
		}

		/// <summary>
		/// Only GameObjects are changed, inactive children's renderers included; other objects pass
		/// through untouched.
		/// </summary>
		private static void resetShader(object obj){

            if (obj is GameObject)
            {
                Renderer[] rs = (obj as GameObject).GetComponentsInChildren<Renderer>(true);

                for (int i = 0, count = rs.Length; i < count; i++)
                {
                    for (int j = 0, count2 = rs[i].sharedMaterials.Length; j < count2; j++)
                    {
                        if (rs[i].sharedMaterials[j] != null &&
                        rs[i].sharedMaterials[j].shader != null)
                        {
                            // Each material's shader is replaced with the one that Shader.Find
                            // returns for the same name in the running player.
                            rs[i].sharedMaterials[j].shader = Shader.Find(rs[i].sharedMaterials[j].shader.name);
                        }
                    }
                }
            }
		}

		// アンロードの開始
		public static void UnloadAssets()
		{
            // Keeps at most 30 cached entries. With 45 entries, tmp is 15 and the 15 least-used
            // paths that are present in the cache are evicted.
            int num = Instance.resources.Count;
            int unloadNum = 30;
            if(unloadNum < num)
            {
                int tmp = num - unloadNum;
                var sortList = from x in Instance.frequencyOfUse
                              orderby x.Value ascending
                              select x;

                foreach (var x in sortList)
                {
                    // Counted paths that are no longer cached are skipped and do not count toward
                    // tmp.
                    if (Instance.resources.ContainsKey(x.Key))
                    {
                        Instance.resources[x.Key] = null;
                        Instance.resources.Remove(x.Key);

                        tmp--;

                        if(tmp <= 0)
                        {
                            break;
                        }
                    }
                }
            }

            // Unity frees assets that nothing references any more, including objects just dropped
            // from the cache.
            Resources.UnloadUnusedAssets();
		}

		public static bool Contains(string path)
		{
			// Also true for a path that LoadAssets has scheduled but not finished loading.
			return Instance.resources.ContainsKey (path);
		}

		// 取得
		public static Type GetAsset<Type>(string path) where Type : Object
		{
			Type ret = null;
			// Returns null when the path is missing, still loading, or holds an object of another
			// type.
			if (Instance.resources.ContainsKey (path)) {

				ret = Instance.resources [path] as Type;
			}
			return ret;
		}

		public static void AddPreLoadAsset(string path)
		{
			// Duplicates are ignored, so each path is queued at most once.
			if (Instance.preLoadAssetPaths.Contains (path) == false) {
				Instance.preLoadAssetPaths.Add (path);
			}
		}

		public static void AddPreLoadAssets(string[] paths)
		{
			for (int i = 0; i < paths.Length; i++) {
				AddPreLoadAsset (paths [i]);
			}
		}

		public static void RemovePreLoadAsset(string path)
		{
			if (Instance.preLoadAssetPaths.Contains (path)) {
				Instance.preLoadAssetPaths.Remove (path);
			}
		}

		public static void RemovePreLoadAssets(string[] paths)
		{
			for (int i = 0; i < paths.Length; i++) {
				RemovePreLoadAsset (paths [i]);
			}
		}

		public static void ClearPreLoadAssets()
		{
			Instance.preLoadAssetPaths.Clear ();
		}

		public static void SetCacheUnitNum(int num)
		{
			Instance.cacheUnitNum = num;
		}

        public static bool Loading
        {
            // Reflects the loading field, which the three ResourceManager load coroutines set and
            // clear.
            get { return Instance.loading; }
        }
	}
}
