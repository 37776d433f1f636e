/*
 * Title scene controller. Scene initialization makes sure the asset loader is ready, and a screen
 * tap starts login, first registering a temporary user when no saved uid or uuid exists. Login
 * queues user info and three DeckManager loads into one request pack. On success it goes to Home
 * once the tutorial is finished and to Opening otherwise; on failure the player can tap again.
 */
using UnityEngine;
using System.Collections;

namespace Sentai
{
	/// <summary>
	/// タイトル画面
	/// 画面タップでログインし、チュートリアルかホームへ進む
	/// </summary>
	public class TitleManager : SingletonMonoBehaviour<TitleManager>, SceneInitializer
	{
		private bool isLogin;

		IEnumerator SceneInitializer.Initialize()
		{
			//アセットバンドルのマニフェスト取得
			if (!AssetLoader.Initialized)
			{
				yield return StartCoroutine(DataInitilaize.InitAssetLoader(this));
			}
		}

		IEnumerator SceneInitializer.OnStart()
		{
			yield break;
		}

		//画面タップ
		public void OnClickScreen()
		{
			// Taps are ignored while a login is in flight, while a scene change runs, or before
			// the asset loader is initialized.
			if (isLogin || SceneManager.ChangingScene || !AssetLoader.Initialized)
			{
				return;
			}
			isLogin = true;
			AtomSoundManager.PlaySe(SeCue.button_touch);

			//初回は仮ユーザー登録してからログイン
			if (Data.Load(Data.Key.UID, -1) == -1 || string.IsNullOrEmpty(Data.Load(Data.Key.UUID, "")))
			{
				// Login is the success callback of the registration pack, so the normal login
				// follows only after registration succeeds.
				RequestQueuePack pack = Api.CreateReqeustQueuePack(Login, OnFailed);
				PlayerManager.RegistUserTemp(pack);
				Api.StartReqeustQueuePack(pack);
			}
			else
			{
				Login();
			}
		}

		private void Login()
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(OnLogin, OnFailed);
			PlayerManager.LoadUserInfo(pack);
			DeckManager.LoadDecks(pack);
			DeckManager.LoadLgds(pack);
			DeckManager.LoadCards(pack);
			Api.StartReqeustQueuePack(pack);
		}

		private void OnFailed(ErrorDto errorDto)
		{
			// Clearing the flag lets a later tap retry from the start.
			isLogin = false;
		}

		private void OnLogin()
		{
			Debug.Log("【ログイン】uid:" + Data.Load(Data.Key.UID, -1));

			// Home is reached through CheckDownloadAndSceneChange, while Opening uses a plain
			// scene change.
			if (TutorialManager.EndTutorial())
			{
				LoadManager.CheckDownloadAndSceneChange(SceneID.Title, SceneID.Home);
				return;
			}

			//チュートリアルのまだ終えていないステップから(オープニングが最初の動画から順に振り分ける)
			SceneChangeManager.SceneChange(SceneID.Title, SceneID.Opening);
		}
	}
}
