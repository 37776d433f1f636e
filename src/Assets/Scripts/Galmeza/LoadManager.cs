/*
 * Decides whether a scene change must go through the Load scene. When asset bundles or voice cpk
 * files need downloading, CheckDownloadAndSceneChange stores the destination and switches to the
 * Load scene. Otherwise it binds the cpk files, loads sounds and changes scene directly. In the
 * Load scene, Initialize downloads bundles when needed and binds the cpk files, and OnStart moves
 * on to the stored destination once the current change has settled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sentai
{
	public class LoadManager : SingletonMonoBehaviour<LoadManager>, SceneInitializer
	{
		/// <summary>
		/// Static so the destination chosen before switching to the Load scene is still available
		/// to the Load scene's instance.
		/// </summary>
		private static SceneID nextSceneId;

		IEnumerator SceneInitializer.Initialize()
		{
			// AssetBundleのダウンロード
			if (CheckDownloadAssetBundel())
			{
				ProgressManager.IncDownloadCount();
				yield return StartCoroutine(AssetLoader.DownloadAllAssetBundles());

				// ダウンロードが終わったタイミングで、バージョンを再設定する.
				MExternalConst resourceConst = MasterDataExternalConst.GetExternalConstData("RESOURCE_VERSION");
				string resourceConstValue = resourceConst != null ? resourceConst.value : "trunk";
				// Saving the master's version makes the next CheckDownloadAssetBundel comparison
				// equal, so the same bundles are not downloaded again.
				Data.Save (Data.Key.RESOURCE_VERSION, resourceConstValue);
				yield return new WaitForSeconds(0.2f);
				ProgressManager.DecDownloadCount();
				yield return new WaitForSeconds(0.5f);
			}
			yield return StartCoroutine(downloadCpk());
		}

		IEnumerator SceneInitializer.OnStart()
		{
			StartCoroutine(NextScene());
			yield break;
		}
			
		void Start()
		{
		}

		public static void CheckDownloadAndSceneChange(SceneID currentScene, SceneID nextScene)
		{
			// AssetBundleか、ボイスデータ(cpk)か、どちらか一発でダウンロード処理にひっかかったら、Load画面に遷移する.
			if (CheckDownloadAssetBundel() || CheckDownloadCpk())
			{
				nextSceneId = nextScene;
				SceneChangeManager.SceneChange(currentScene, SceneID.Load);
			}
			else
			{
				SingletonMonoBehaviour<LoadManager>.Instance.StartCoroutine(SingletonMonoBehaviour<LoadManager>.Instance.downloadCpk(() => 
					{
						SceneChangeManager.SceneChange(currentScene, nextScene);
					}
				));
			}
		}
		private static System.Collections.Generic.List<MCpkFile> GetCpkFileData(bool beforeTutorial)
		{
			var cpkList = new System.Collections.Generic.List<MCpkFile>();

			System.Collections.Generic.List<MCpkFile> cpkAllList = MasterDataCpkFile.GetAllCpkFileData ();
			// Before the tutorial ends only files with useFlag 0 or less are listed, and
			// afterwards useFlag 1 files are added; e.g. a useFlag 1 file is skipped during the
			// tutorial.
			int flag = beforeTutorial ? 0 : 1;
			int count = cpkAllList.Count;
			for (int i = 0; i < count; i++)
			{
				if (cpkAllList [i].useFlag <= flag){
					cpkList.Add (cpkAllList [i]);
				}
			}

			return (cpkList);
		}
		
		private IEnumerator downloadCpk(System.Action callback = null)
		{
			System.Collections.Generic.List<MCpkFile> cpkFiles = GetCpkFileData(!TutorialManager.EndTutorial());
			
			yield return StartCoroutine(CriFsManager.LoadAndBindAll(this, cpkFiles, true, null));

			AtomSoundManager.AddBgm(BgmCueSheet.Tutorial, true);
			// The tutorial BGM sheet is always added, the main one only once the tutorial is over.
			if (TutorialManager.EndTutorial()) {
				AtomSoundManager.AddBgm(BgmCueSheet.Bgm, true);
			}
			//Load common acb
			AtomSoundManager.LoadSe (SeCueSheet.Common, true);



			if (callback != null) {
				callback();
			}
		}
		

		private static bool CheckDownloadAssetBundel()
		{
			// A download is needed only when a download URL is set, the tutorial is finished and
			// the saved version differs from the master's.
			if (string.IsNullOrEmpty(AssetBundles.AssetBundleManager.AssetBundleDownloadingURL) == false)
			{
				// チュートリアル中は処理をしない.
				if (TutorialManager.EndTutorial())
				{
					string resourceVersion = Data.Load (Data.Key.RESOURCE_VERSION, string.Empty);
					MExternalConst resourceConst = MasterDataExternalConst.GetExternalConstData("RESOURCE_VERSION");
					string resourceConstValue = resourceConst != null ? resourceConst.value : "trunk";
					if(resourceConstValue != resourceVersion)
					{
						return (true);
					}
				}
			}
			return (false);
		}

		private static bool CheckDownloadCpk()
		{
			System.Collections.Generic.List<MCpkFile> cpkFiles = GetCpkFileData(!TutorialManager.EndTutorial());
			int download = CriFsManager.GetDownloadSize(cpkFiles);
			if (0 < download) {
				return (true);
			}
			return (false);
		}

		private IEnumerator NextScene()
		{
			// Waits for the change into the Load scene to finish before requesting the next one.
			while(SceneManager.ChangingScene)
			{
				yield return 0;
			}
			// ダウンロードが終わった.
			// 要求されたシーンに遷移する.
			SceneChangeManager.SceneChange(SceneID.Load, nextSceneId);
		}
	}
}
