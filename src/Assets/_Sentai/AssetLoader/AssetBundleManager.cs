/*
 * Loads asset bundles over HTTP and counts references to them. Each load request either raises the
 * count of a bundle already loaded or of a pending download; only the first request starts a
 * Download coroutine on the singleton. FinishDownload turns the pending count into a
 * LoadedAssetBundle, stores an error, or unloads the bundle at once if every reference was
 * released during the download. Manifest dependencies are loaded and counted with each bundle and
 * remembered for UnloadAssetBundle. Names pass through RemapVariantName; until Initialize's
 * manifest is set, dependencies and variants are skipped.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sentai.AssetBundles
{
	/// <summary>
	/// 読み込み済みのアセットバンドルと参照数
	/// </summary>
	public class LoadedAssetBundle
	{
		public AssetBundle assetBundle;
		/// <summary>
		/// The number of outstanding loads; UnloadAssetBundleInternal unloads the bundle when this
		/// reaches 0.
		/// </summary>
		public int referencedCount;

		public LoadedAssetBundle(AssetBundle assetBundle, int referencedCount) {
			this.assetBundle = assetBundle;
			this.referencedCount = referencedCount;
		}
	}

	/// <summary>
	/// アセットバンドルのダウンロード・読み込み・解放を管理する
	/// </summary>
	public class AssetBundleManager : SingletonMonoBehaviour<AssetBundleManager>
	{
		public const string AssetBundleExtension = ".unity3d";

		private static string downloadingURL;
		private static string[] activeVariants = new string[0];
		private static AssetBundleManifest manifest;
		private static Dictionary<string, LoadedAssetBundle> loadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
		private static Dictionary<string, int> downloadingAssetBundles = new Dictionary<string, int>();	// ダウンロード中の参照数
		/// <summary>
		/// Kept until a new load of the same name clears it; while it exists, GetLoadedAssetBundle
		/// returns null for that bundle and for any bundle that depends on it.
		/// </summary>
		private static Dictionary<string, string> downloadingErrors = new Dictionary<string, string>();
		/// <summary>
		/// Maps a bundle to its remapped dependency names, so an unload releases the same keys the
		/// load counted.
		/// </summary>
		private static Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();
		private static int downloadedCount;
		private static AssetBundleData[] containAssetDataSource;
		/// <summary>
		/// Built from containAssetDataSource and rebuilt only when GetAllAssetData returns a
		/// different array reference.
		/// </summary>
		private static HashSet<string> containAssetNames;

		/// <summary>ダウンロード失敗時の通知(エラー, レスポンスヘッダー). 設定されていれば再び有効化されるまで待って再試行する</summary>
		public static Action<string, Dictionary<string, string>> DownloadErrorEvent;

		/// <summary>trueの間に終わったダウンロードをDownlodedCountに数える</summary>
		public static bool LockAddDownloadAsset { get; set; }

		/// <summary>falseの間はダウンロードを始めない</summary>
		public static bool EnableDownload { get; set; }

		public static int DownlodedCount {
			get { return downloadedCount; }
		}

		/// <summary>ダウンロード元(プラットフォーム名のフォルダまで)</summary>
		public static string AssetBundleDownloadingURL {
			get {
				if (downloadingURL == null) {
					// Built once on first read. Setting it to null makes the next read build it
					// again.
					downloadingURL = Api.InitApiServerUrl + "assetbundles/" + Utility.GetPlatformName() + "/";
				}
				return downloadingURL;
			}
			set { downloadingURL = value; }
		}

		/// <summary>有効なバリアント(後の要素ほど優先)</summary>
		public static string[] ActiveVariants {
			get { return activeVariants; }
			set { activeVariants = value ?? new string[0]; }
		}

		public static AssetBundleManifest AssetBundleManifestObject {
			get { return manifest; }
			set { manifest = value; }
		}

		private void AwakeSingleton() {
			DontDestroyOnLoad(gameObject);
		}

		public static string CombineAssetBundleExtension(string assetBundleName) {
			// An ordinal suffix test: "chara.unity3d" stays as it is, and "chara" becomes
			// "chara.unity3d".
			if (assetBundleName.EndsWith(AssetBundleExtension, StringComparison.Ordinal)) {
				return assetBundleName;
			}
			return assetBundleName + AssetBundleExtension;
		}

		public static void ResetDownloadedCount() {
			downloadedCount = 0;
		}

		/// <summary>ダウンロード中のアセットバンドル数</summary>
		public static int DownloadAssetBundleNum() {
			return downloadingAssetBundles.Count;
		}

		public static int GetDependenciesNum(string assetBundleName) {
			if (manifest == null) {
				return 0;
			}
			// Returns 0 while no manifest is set.
			return manifest.GetAllDependencies(RemapVariantName(assetBundleName)).Length;
		}

		/// <summary>アセットリストに含まれるアセット(またはアセットバンドル)かどうか</summary>
		public static bool GetContainAssetName(string assetName) {
			AssetBundleData[] assets = MasterDataAssetList.GetAllAssetData();
			if (assets != containAssetDataSource || containAssetNames == null) {
				containAssetDataSource = assets;
				// Case-insensitive, so "Chara" and "chara" match the same entry.
				containAssetNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				if (assets != null) {
					foreach (AssetBundleData data in assets) {
						containAssetNames.Add(data.assetBundleName);
						foreach (IncludeAssetData include in data.includeAssets) {
							containAssetNames.Add(include.assetName);
						}
					}
				}
			}
			// The name is checked as given and with the bundle extension added.
			return containAssetNames.Contains(assetName) || containAssetNames.Contains(CombineAssetBundleExtension(assetName));
		}

		/// <summary>
		/// マニフェストの読み込みを始める
		/// </summary>
		public static AssetBundleLoadManifestOperation Initialize(string manifestAssetBundleName) {
			// Skips the dependency lookup, since the manifest that provides dependencies is the
			// thing being loaded.
			LoadAssetBundle(manifestAssetBundleName, true);
			return new AssetBundleLoadManifestOperation(manifestAssetBundleName, "AssetBundleManifest", typeof(AssetBundleManifest));
		}

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type) {
			// The name is remapped before counting, so the load and UnloadAssetBundle work on the
			// same key.
			assetBundleName = RemapVariantName(assetBundleName);
			LoadAssetBundle(assetBundleName, false);
			return new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type);
		}

		/// <summary>アセットバンドルに入ったアセットバンドルの読み込み(バリアントは使わない)</summary>
		public static AssetBundleLoadAssetOperation LoadAssetAsyncAIA(string assetBundleName, string assetName, Type type) {
			// The name is used as given, with no variant lookup.
			LoadAssetBundle(assetBundleName, false);
			return new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type);
		}

		public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive) {
			assetBundleName = RemapVariantName(assetBundleName);
			LoadAssetBundle(assetBundleName, false);
			return new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive);
		}

		/// <summary>
		/// 読み込み済みのアセットバンドルを取得する. 依存先が揃うまではnull
		/// </summary>
		public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error) {
			// A failed bundle returns null with error set to its message. Otherwise error starts
			// as null.
			if (downloadingErrors.TryGetValue(assetBundleName, out error)) {
				return null;
			}
			LoadedAssetBundle bundle;
			if (!loadedAssetBundles.TryGetValue(assetBundleName, out bundle)) {
				return null;
			}
			string[] deps;
			// Any dependency that is still pending or has failed makes this return null; a failed
			// dependency's message is passed out through error.
			if (dependencies.TryGetValue(assetBundleName, out deps)) {
				foreach (string dep in deps) {
					if (downloadingErrors.TryGetValue(dep, out error)) {
						return null;
					}
					if (!loadedAssetBundles.ContainsKey(dep)) {
						return null;
					}
				}
			}
			return bundle;
		}

		public static void UnloadAssetBundle(string assetBundleName) {
			assetBundleName = RemapVariantName(assetBundleName);
			UnloadAssetBundleInternal(assetBundleName);
			string[] deps;
			if (dependencies.TryGetValue(assetBundleName, out deps)) {
				int count;
				// The dependency record is dropped only when the bundle is neither loaded nor
				// pending with a positive count.
				if (!loadedAssetBundles.ContainsKey(assetBundleName) && (!downloadingAssetBundles.TryGetValue(assetBundleName, out count) || count <= 0)) {
					dependencies.Remove(assetBundleName);
				}
				// Each dependency is released once, matching the single increment LoadDependencies
				// gave it.
				foreach (string dep in deps) {
					UnloadAssetBundleInternal(dep);
				}
			}
		}

		private static void LoadAssetBundle(string assetBundleName, bool isLoadingManifest) {
			LoadAssetBundleInternal(assetBundleName);
			if (!isLoadingManifest) {
				LoadDependencies(assetBundleName);
			}
		}

		private static void LoadAssetBundleInternal(string assetBundleName) {
			LoadedAssetBundle bundle;
			if (loadedAssetBundles.TryGetValue(assetBundleName, out bundle)) {
				bundle.referencedCount++;
				return;
			}
			int count;
			// A pending bundle only gains a count; no second download starts.
			if (downloadingAssetBundles.TryGetValue(assetBundleName, out count)) {
				downloadingAssetBundles[assetBundleName] = count + 1;
				return;
			}
			// Clears an earlier failure so that this load tries the download again.
			downloadingErrors.Remove(assetBundleName);
			downloadingAssetBundles.Add(assetBundleName, 1);
			Instance.StartCoroutine(Download(assetBundleName));
		}

		private static void LoadDependencies(string assetBundleName) {
			if (manifest == null) {
				return;
			}
			string[] deps = manifest.GetAllDependencies(assetBundleName);
			if (deps.Length == 0) {
				return;
			}
			for (int i = 0; i < deps.Length; i++) {
				deps[i] = RemapVariantName(deps[i]);
				// Names are remapped in place before counting, and the remapped array is stored
				// below, replacing any earlier entry.
				LoadAssetBundleInternal(deps[i]);
			}
			dependencies[assetBundleName] = deps;
		}

		private static IEnumerator Download(string assetBundleName) {
			while (true) {
				// Checked every frame. Downloads wait until EnableDownload is set to true,
				// including after an error has paused them.
				while (!EnableDownload) {
					yield return null;
				}

				string url = AssetBundleDownloadingURL + assetBundleName;
				WWW www = new WWW(url);
				while (!www.isDone) {
					yield return null;
				}

				if (!string.IsNullOrEmpty(www.error)) {
					if (DownloadErrorEvent != null) {
						// 再び有効化されたら再試行
						EnableDownload = false;
						DownloadErrorEvent(www.error, www.responseHeaders);
						// With a handler set, the bundle stays pending with no error stored, and
						// the loop waits to try again. Without one, the failure is stored and the
						// coroutine ends.
						continue;
					}
					FinishDownload(assetBundleName, null, "Failed downloading bundle " + assetBundleName + " from " + url + ": " + www.error);
					yield break;
				}

				// The downloaded bytes are turned into a bundle asynchronously; a null result
				// means the data was not a valid bundle.
				AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(www.bytes);
				while (!request.isDone) {
					yield return null;
				}
				if (request.assetBundle == null) {
					FinishDownload(assetBundleName, null, assetBundleName + " is not a valid asset bundle.");
				} else {
					FinishDownload(assetBundleName, request.assetBundle, null);
				}
				yield break;
			}
		}

		private static void FinishDownload(string assetBundleName, AssetBundle assetBundle, string error) {
			int count;
			if (!downloadingAssetBundles.TryGetValue(assetBundleName, out count)) {
				count = 0;
			}
			downloadingAssetBundles.Remove(assetBundleName);

			if (error != null) {
				downloadingErrors[assetBundleName] = error;
			} else if (count > 0) {
				// The pending count becomes the reference count; for example, two requests made
				// during the download give 2.
				loadedAssetBundles[assetBundleName] = new LoadedAssetBundle(assetBundle, count);
			} else {
				// ダウンロード中に解放された
				assetBundle.Unload(false);
			}

			// Counted only while LockAddDownloadAsset is true. Progress is then updated with the
			// number of downloads still pending.
			if (LockAddDownloadAsset) {
				downloadedCount++;
				if (ProgressManager.MaxStatusForUpdateDownloadingProgress > 0) {
					ProgressManager.UpdateDownloadingProgressFromMaxAndCurrent(DownloadAssetBundleNum());
				}
			}
		}

		private static void UnloadAssetBundleInternal(string assetBundleName) {
			LoadedAssetBundle bundle;
			if (loadedAssetBundles.TryGetValue(assetBundleName, out bundle)) {
				if (--bundle.referencedCount <= 0) {
					// Unload(false) frees the bundle but keeps the objects already loaded from it.
					bundle.assetBundle.Unload(false);
					loadedAssetBundles.Remove(assetBundleName);
				}
				return;
			}
			int count;
			if (downloadingAssetBundles.TryGetValue(assetBundleName, out count) && count > 0) {
				// A pending bundle's count is lowered but never below 0. The download still runs,
				// and FinishDownload unloads the bundle if the count is 0 by then.
				downloadingAssetBundles[assetBundleName] = count - 1;
			}
		}

		/// <summary>
		/// 有効なバリアントのアセットバンドル名に置き換える
		/// </summary>
		private static string RemapVariantName(string assetBundleName) {
			// Without a manifest or any active variants, the name stays as it is.
			if (manifest == null || activeVariants.Length == 0) {
				return assetBundleName;
			}
			// バリアント付きの名前は「アセットバンドル名.バリアント」
			string best = null;
			int bestIndex = -1;
			foreach (string name in manifest.GetAllAssetBundlesWithVariant()) {
				int dot = name.LastIndexOf('.');
				if (dot < 0 || name.Substring(0, dot) != assetBundleName) {
					continue;
				}
				int index = Array.IndexOf(activeVariants, name.Substring(dot + 1));
				if (index > bestIndex) {
					bestIndex = index;
					// The part after the last dot is the variant. For example, with activeVariants
					// {"sd", "hd"}, "chara.hd" at index 1 wins over "chara.sd" at index 0.
					// Variants not in the list get -1 and are never picked.
					best = name;
				}
			}
			// With no matching variant, the name is returned unchanged.
			return best ?? assetBundleName;
		}
	}
}
