/*
 * Runs the mission scene. During Initialize, back-key handling is off while mission and event data
 * are requested in one request pack, and the coroutine polls each frame until that pack's callback
 * sets isComplete. It then runs MissionUi's own Initialize and loads the common cue sheet. OnStart
 * turns on back-key handling and plays the zoom-in window tween. Closing plays a cancel sound and
 * resets the UI tabs, then changes scene: to stage select (with a stage type chosen from the
 * selected event id) when an event id is set, or to home otherwise.
 */
using System.Collections;
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// ミッション管理クラス
	/// </summary>
	public class MissionManager : SingletonMonoBehaviour<MissionManager>, SceneInitializer
	{
		[SerializeField]
		private MissionUi ui = null;	//!< ミッションUI
		[SerializeField]
		private GameObject UIAll;//!< まるごとUI
		[SerializeField]
		private GameObject missionNode;//!< 選択テストオブジェクト
		[SerializeField]
		private GameObject Content;//!< スクロールビュー
		[SerializeField]
		private GameObject popupContent;//!< ポップアップ先

		[SerializeField]
		private WindowTweenUi windowTweenUi = null; //!< 画面ズームイン演出クラス
		private string missionFlag;//!< ミッション種別
		/// <summary>
		/// Set only by Complete, the request pack callback; Initialize waits on it before building
		/// the UI.
		/// </summary>
		private bool isComplete;//!< 読み込み完了フラグ
		/// <summary>
		/// False throughout Initialize and set true in OnStart, so BackKeyInput ignores the escape
		/// key until the scene has started.
		/// </summary>
		private bool backKeyStart;//!< バックキー受付フラグ
		#region Unity methods

		IEnumerator SceneInitializer.Initialize()
		{
			backKeyStart = false;
			//読み込み中判定を初期化
			isComplete = false;

			// Cleared before loading; MissionUi.Initialize sets it back to true once the tab
			// headers exist.
			SceneChangeManager.isCreateMissionHeader = false;

			// ミッション情報を取得
			RequestQueuePack pack = Api.CreateReqeustQueuePack(Complete);
			// Mission and event requests share one pack, so Complete runs once for both rather
			// than once per request.
			AllMissionManager.RequestShowMission(pack);
			WarsManager.RequestShowEvent(pack);
			Api.StartReqeustQueuePack(pack);
			// 終わるまで処理を止める
			while (!isComplete)
			{
				yield return new WaitForEndOfFrame();
			}
			// The UI reads the mission lists fetched above, so it is built only after the wait
			// loop ends.
			yield return StartCoroutine(ui.Initialize());

			//セシート読み込み
			AtomSoundManager.LoadSe(SeCueSheet.Common, true);

		}
		IEnumerator SceneInitializer.OnStart()
		{
			backKeyStart = true;

			windowTweenUi.WindowTween();
			yield break;
		}
		/// <summary>
		/// ローディング処理が完了した時のコールバック関数
		/// </summary>
		private void Complete()
		{
			// 自分で動かすのはここまで
			isComplete = true;
		}

		private void Update()
		{
		}

		/// <summary>
		/// Latches a held escape key so that one press closes once; it is cleared when the key is
		/// released.
		/// </summary>
		bool isPushBackKey = false;
		/// <summary>
		/// Ignores input before OnStart and while a system dialog is open; otherwise an escape
		/// press acts like the close button.
		/// </summary>
		private void BackKeyInput()
		{
			if (!backKeyStart)
			{
				return;
			}

			if (SystemDialog.IsOpen)
			{
				return;
			}
			if (Input.GetKey(KeyCode.Escape))
			{
				if (!isPushBackKey)
				{
					OnClickClose();
					isPushBackKey = true;
				}
			}
			else
			{
				isPushBackKey = false;
			}
		}

		/// <summary>
		/// 有効になった時のコールバック関数
		/// </summary>
		private void OnEnable()
		{
			// UIイベント登録
			ui.OnClickCloseEvent += OnClickClose;
			
		}

		/// <summary>
		/// 無効になった時のコールバック関数
		/// </summary>
		private void OnDisable()
		{
			// UIイベント解除
			ui.OnClickCloseEvent -= OnClickClose;
		}
		#endregion //!<Unity methods

		/// <summary>
		/// 閉じるボタンクリックコールバック関数
		/// </summary>
		private void OnClickClose()
		{
			AtomSoundManager.PlaySe(SeCue.button_cancel);
			// Returns the UI to tab 0 and removes its tab headers and badges before leaving.
			ui.ResetPosition();
			// A positive id means the screen was opened for one event chapter, and its hundreds
			// range picks the stage type to return to: below 100 is STORY, 250 gives EVENT, 950
			// gives DEBUG. Ids 100–199, 500–899 or 1000 and up leave selectWarsPattern as it was.
			if (SceneChangeManager.selectMissionEventId > 0)
			{
				if (SceneChangeManager.selectMissionEventId < 100)
				{
					SceneChangeManager.selectWarsPattern = Stage.Type.STORY;
				}
				else if (SceneChangeManager.selectMissionEventId >= 200 && SceneChangeManager.selectMissionEventId < 300)
				{
					SceneChangeManager.selectWarsPattern = Stage.Type.EVENT;
				}
				else if (SceneChangeManager.selectMissionEventId >= 300 && SceneChangeManager.selectMissionEventId < 400)
				{
					SceneChangeManager.selectWarsPattern = Stage.Type.KIRISAKU;
				}
				else if (SceneChangeManager.selectMissionEventId >= 400 && SceneChangeManager.selectMissionEventId < 500)
				{
					SceneChangeManager.selectWarsPattern = Stage.Type.DOJO;
				}
				else if (SceneChangeManager.selectMissionEventId >= 900 && SceneChangeManager.selectMissionEventId < 1000)
				{
					SceneChangeManager.selectWarsPattern = Stage.Type.DEBUG;
				}
				// The event id and chapter are cleared so that a later visit from home shows the
				// default daily and achievement tabs.
				SceneChangeManager.selectMissionEventId = 0;
				SceneChangeManager.selectChapterId = -1;
				SceneChangeManager.SceneChange(SceneID.Mission, SceneID.StageSelect);
			}
			else
			{
				SceneChangeManager.SceneChange(SceneID.Mission, SceneID.Home);
			}
		}
	}
}
