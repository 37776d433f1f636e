/*
 * Wraps asset bundle loading as an IEnumerator so a coroutine can yield on it; each MoveNext calls
 * Update and keeps waiting until Update reports done. Subclasses poll AssetBundleManager for the
 * named bundle and, once it is available, start a scene load or load one asset. A download error
 * reported by the manager ends the operation instead. The manifest variant also installs the
 * loaded manifest in the manager.
 */
using UnityEngine;
using System.Collections;

namespace Sentai.AssetBundles
{
	/// <summary>
	/// アセットバンドルの読み込み要求. コルーチンとして待つと完了まで進む.
	/// </summary>
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public object Current {
			get { return null; }
		}

		public bool MoveNext() {
			// Inverted because MoveNext returns true while there is still more to wait for.
			return !Update();
		}

		public void Reset() {
		}

		/// <summary>進める. 完了していればtrue</summary>
		public abstract bool Update();

		public abstract bool IsDone();
	}

	/// <summary>
	/// アセットバンドルからシーンを読み込む
	/// </summary>
	public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
	{
		protected string assetBundleName;
		protected string levelName;
		protected bool isAdditive;
		protected string downloadingError;
		protected AsyncOperation request;

		public AssetBundleLoadLevelOperation(string assetBundleName, string levelName, bool isAdditive) {
			this.assetBundleName = assetBundleName;
			this.levelName = levelName;
			this.isAdditive = isAdditive;
		}

		public override bool Update() {
			// The bundle is polled only until a scene load has started or an error is known; later
			// calls only report progress.
			if (request == null && downloadingError == null) {
				LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(assetBundleName, out downloadingError);
				if (bundle != null) {
					request = isAdditive ? Application.LoadLevelAdditiveAsync(levelName) : Application.LoadLevelAsync(levelName);
				} else if (downloadingError != null) {
					Debug.LogError(downloadingError);
				}
			}
			return IsDone();
		}

		public override bool IsDone() {
			if (request == null) {
				// Before the scene load starts, the operation counts as done only after an error.
				return downloadingError != null;
			}
			return request.isDone;
		}
	}

	/// <summary>
	/// アセットバンドルからアセットを読み込む
	/// </summary>
	public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		public abstract T GetAsset<T>() where T : Object;
	}

	public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
	{
		protected string assetBundleName;
		protected string assetName;
		protected System.Type type;
		protected string downloadingError;
		protected Object asset;
		protected bool loaded;

		public AssetBundleLoadAssetOperationFull(string assetBundleName, string assetName, System.Type type) {
			this.assetBundleName = assetBundleName;
			this.assetName = assetName;
			this.type = type;
		}

		public override T GetAsset<T>() {
			// Null until loaded, and also when the asset is missing or is not a T.
			return asset as T;
		}

		public override bool Update() {
			if (!loaded && downloadingError == null) {
				LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(assetBundleName, out downloadingError);
				if (bundle != null) {
					asset = bundle.assetBundle.LoadAsset(assetName, type);
					// loaded is set even when LoadAsset returned null, so a missing asset still
					// finishes the operation.
					loaded = true;
				} else if (downloadingError != null) {
					Debug.LogError(downloadingError);
				}
			}
			return IsDone();
		}

		public override bool IsDone() {
			return loaded || downloadingError != null;
		}
	}

	/// <summary>
	/// プラットフォームのマニフェストを読み込み、AssetBundleManagerに設定する
	/// </summary>
	public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
	{
		public AssetBundleLoadManifestOperation(string assetBundleName, string assetName, System.Type type)
			: base(assetBundleName, assetName, type) {
		}

		public override bool Update() {
			// The previous state is kept so the manifest goes to the manager only on the call
			// where loading completes.
			bool wasLoaded = loaded;
			bool done = base.Update();
			if (loaded && !wasLoaded) {
				AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest>();
			}
			return done;
		}
	}
}
