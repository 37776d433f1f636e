/*
 * Static coroutines that set up startup state, each run through a caller-supplied MonoBehaviour so
 * they can start nested coroutines and wait for them. InitSession first requests a session and
 * then a connection through ApiUtility.RequestWaitFinished. It skips each step that the Api
 * singleton already reports as initialized, and it calls back once a connection is known to exist.
 * InitAssetLoader waits until AssetLoader.Initialize finishes.
 */
namespace Sentai
{
	using System.Collections;
	using UnityEngine;

	/// <summary>
	/// データを初期化するクラス.
	/// </summary>
	public class DataInitilaize
	{
		/// <summary>
		/// セッションを初期化する.
		/// </summary>
		/// <returns>コルーチン.</returns>
		/// <param name="behaviour">実行用 MonoBehaviour.</param>
		/// <param name="callback">コールバック.</param>
		public static IEnumerator InitSession(MonoBehaviour behaviour, System.Action<MonoBehaviour> callback = null)
		{
            //セッション情報取得 (login)
			if (!Api.Instance.IsSessionInitialized ())
			{
				// Yielding the started coroutine makes the session request finish before the
				// connection check below runs. Both result handlers are empty, so the outcome is
				// not inspected here.
				yield return behaviour.StartCoroutine (ApiUtility.RequestWaitFinished (
				                             behaviour,
				                             ApiID.InitSession,
				                             null,
				                             (successResponse, www) =>
				                             {
				},
				(key, www) =>
                {
				                             },
				                             string.Empty));
                
			}

            //コネクション情報取得 (chash)
			if (!Api.Instance.IsConnectionInitialized ())
			{
				// The connection request runs after the session step whatever that step's result
				// was, because nothing above stops on failure.
				yield return behaviour.StartCoroutine (ApiUtility.RequestWaitFinished (
				                            behaviour,
				                            ApiID.InitConnection,
				                            null,
				                            (successResponse, www) =>
				                            {
												// The callback fires only from the success handler,
												// so a failed connection request leaves it uncalled.
												if (callback != null) 
													callback(behaviour);

				},
				(key, www) =>
                {
				                            },
				                            string.Empty));
			}
			else if (callback != null)
			{
				// An existing connection skips the request and calls back at once with the same
				// behaviour.
				callback(behaviour);
			}



		}


		/// <summary>
		/// マスターデータを初期化する.
		/// </summary>
		/// <returns>コルーチン.</returns>
		public static IEnumerator InitMasterData()
		{
            yield break;

		}
		
		
		/// <summary>
		/// ユーザデータを初期化する.
		/// </summary>
		/// <returns>コルーチン.</returns>
		public static IEnumerator InitUserData()
		{
            yield break;
		}


		/// <summary>
		/// アセットローダーを初期化する.
		/// </summary>
		/// <returns>コルーチン.</returns>
		public static IEnumerator InitAssetLoader(MonoBehaviour behaviour)
		{
			// Starting the coroutine on the caller's behaviour and yielding it makes the caller
			// wait until asset loader setup completes.
			yield return behaviour.StartCoroutine (AssetLoader.Initialize ());
		}

	}
}
