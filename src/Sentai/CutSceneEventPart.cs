/*
 * Plays one inspector-configured part of a cut scene. Init pre-creates the background, active
 * characters and any cut-in characters and backgrounds. LoadAssetPath adds the asset bundle paths
 * and BGM the part needs to lists shared across parts. ExecuteAction then changes BGM and
 * background, places and animates characters, and starts coroutines for fades, camera, sound
 * effects and messages. isEnd turns true only after every message has been shown, the camera
 * animation has stopped and any end fade has completed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sentai
{
	public class CutSceneEventPart : CustomMonoBehaviour
	{
		/// <summary>
		/// One line of dialogue: MessageLoop waits waitTime seconds, optionally swaps the cut-in,
		/// shows the text and waits for the message UI to report it finished.
		/// </summary>
		[System.Serializable]
		public class CutSceneEventMessage
		{
			public CutSceneMessageUi.MessageType messageType;
			public string name;
			[TextArea] public string message;
			public float dispTime;
			public float waitTime;
			public float sendTime;
			public bool isChangeCutin;
			public CutSceneCutinUi.CutinType cutinType;
			public string cutinCharacter;
			public string cutinBg;
			public Vector3 cutinPosition;
			public float cutinRotation;
		}

		[System.Serializable]
		public class CharacterDisplay
		{
			public string charaName;
			public bool enable;
			public Vector3 position;
			public float rotaiton;
		}

		/// <summary>
		/// time is the delay in seconds, counted from ExecuteAction, before PlaySe plays the cue.
		/// </summary>
		[System.Serializable]
		public class SeParam
		{
			public SeCue se;
			public float time;
		}

		public enum FadeType
		{
			None,
			ColorOut,
			ColorIn,
			ClossFade
		}

		/// <summary>
		/// fadeStartTime counts forward from the start for beginFade but backward from
		/// CalcTotalTime for endFade; with a total of 10 and an endFade start time of 2, the end
		/// fade begins at 8 seconds.
		/// </summary>
		[System.Serializable]
		public class FadeParam
		{
			public FadeType fadeType;
			public float fadeStartTime;
			public Color fadeColor = Color.white;
			public float fadeTime = 1;
		}

		/// <summary>
		/// Reset to false by ExecuteAction and set true as the last step of MessageLoop.
		/// </summary>
		public bool isEnd { get; private set; }

		public bool isChangeBgm;
		public BgmID bgmId;
		public bool isChangeBg;
		public string bgPrefab;
		public Sprite bgSprite;
		public CutSceneCameraAnimation cameraAnimation;
		/// <summary>
		/// False while an end fade is still pending; MessageLoop will not finish until it turns
		/// true.
		/// </summary>
		public bool isFadeEnd;

		public FadeParam beginFade = new FadeParam();
		public FadeParam endFade = new FadeParam();

		public List<SeParam> seList = new List<SeParam>();
		/// <summary>
		/// Each Transform's name is the character name, its localPosition and Y rotation give
		/// placement, and an optional CutSceneEventCharaMotion component supplies motion changes.
		/// </summary>
		public List<Transform> characterDisplayList = new List<Transform>();
		public List<CutSceneEventMessage> messageList = new List<CutSceneEventMessage>();

		/// <summary>
		/// 終話時間算出
		/// </summary>
		/// <returns></returns>
		public float CalcTotalTime()
		{
			// カメラ情報
			float cameraTime = 0;
			if(cameraAnimation != null)
			{
				cameraTime = cameraAnimation.GetTotalTime();
			}

			// メッセージ情報
			float eventTime = 0;
			int length = messageList.Count;
			for (int i = 0; i < length; i++)
			{
				eventTime += messageList[i].waitTime + messageList[i].dispTime;
			}

			// Messages count waitTime plus dispTime, not sendTime or any extra time the UI takes.
			// E.g. messages (1 + 3) and (0.5 + 2) give 6.5; with a 5-second camera the result is
			// 6.5.
			return Mathf.Max(eventTime, cameraTime);
		}

		/// <summary>
		/// データの展開
		/// </summary>
		/// <param name="pathList"></param>
		/// <param name="bgmList"></param>
		public void LoadAssetPath(ref List<string> pathList, ref List<BgmID> bgmList)
		{
			// キャラクター
			int length = characterDisplayList.Count;
			// Paths already in pathList or held by ResourceManager are skipped, so calling this
			// for several parts with the same lists adds no duplicates.
			for (int i = 0; i < length; i++)
			{
				// 非アクティブなら無視
				if(!characterDisplayList[i].gameObject.activeSelf)
				{
					continue;
				}

				var motion = characterDisplayList[i].GetComponent<CutSceneEventCharaMotion>();

				if (motion != null)
				{
					// 待機モーション
					string path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, motion.changeIdleMotion);
					// The path is built before the name check but is added only when the motion
					// name is non-empty.
					if (!string.IsNullOrEmpty(motion.changeIdleMotion) && motion.changeIdleMotion != string.Empty && !pathList.Contains(path) && !ResourceManager.Contains(path))
					{
						pathList.Add(path);
					}
				
					// モーション
					path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, motion.changeMotion);
					if (!string.IsNullOrEmpty(motion.changeMotion) && motion.changeMotion != string.Empty && !pathList.Contains(path) && !ResourceManager.Contains(path))
					{
						pathList.Add(path);
					}

					// 待機武器
					if(!string.IsNullOrEmpty(motion.changeIdleMotion))
					{
						path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, motion.changeIdleWeapon1);
						if (!string.IsNullOrEmpty(motion.changeIdleWeapon1) && !pathList.Contains(path) && !ResourceManager.Contains(path))
						{
							pathList.Add(path);
						}
						path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, motion.changeIdleWeapon2);
						if (!string.IsNullOrEmpty(motion.changeIdleWeapon2) && !pathList.Contains(path) && !ResourceManager.Contains(path))
						{
							pathList.Add(path);
						}
					}

					// モーション武器
					if (!string.IsNullOrEmpty(motion.changeMotion))
					{
						path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, motion.changeMotionWeapon1);
						if (!string.IsNullOrEmpty(motion.changeMotionWeapon1) && !pathList.Contains(path) && !ResourceManager.Contains(path))
						{
							pathList.Add(path);
						}
						path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, motion.changeMotionWeapon2);
						if (!string.IsNullOrEmpty(motion.changeMotionWeapon2) && !pathList.Contains(path) && !ResourceManager.Contains(path))
						{
							pathList.Add(path);
						}
					}
				}
			}

			// 背景
			if (isChangeBg && !string.IsNullOrEmpty(bgPrefab))
			{
				string path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.background, bgPrefab);
				if (!string.IsNullOrEmpty(bgPrefab) && !pathList.Contains(path) && !ResourceManager.Contains(path))
				{
					pathList.Add(path);
				}
			}

			// BGM
			if (isChangeBgm && bgmId != BgmID.NONE)
			{
				// bgmList gets no duplicate check, unlike pathList.
				bgmList.Add(bgmId);
			}
		}

		/// <summary>
		/// イベントパートの実行
		/// </summary>
		public void ExecuteAction()
		{
			// Cleared first so a replayed part reports running until its new MessageLoop ends.
			isEnd = false;

			// BGM切り替え
			if (isChangeBgm)
			{
				SceneChangeManager.PlayBgm(bgmId);
			}

			// 背景変更
			if (isChangeBg)
			{
				CutSceneEventManager.SetBaseBackground(bgPrefab);
				CutSceneEventUi.SetBackgroundSprite(bgSprite);
			}

			// キャラクター
			int length = characterDisplayList.Count;
			for (int i = 0; i < length; i++)
			{
				// Every listed character is enabled here, including ones whose GameObject is
				// inactive, which Init and LoadAssetPath skip.
				CutSceneEventManager.EnableCharacter(characterDisplayList[i].name, characterDisplayList[i].localPosition, characterDisplayList[i].localEulerAngles.y);

				var motion = characterDisplayList[i].GetComponent<CutSceneEventCharaMotion>();

				if(motion != null)
				{
					// The idle change applies when a motion name is given or the speed is zero or
					// more; a negative speed with an empty name leaves the idle motion alone.
					if(!string.IsNullOrEmpty(motion.changeIdleMotion) || motion.changeIdleMotionSpeed >= 0)
					{
						CutSceneEventManager.ChangeCharacterIdleMotion(characterDisplayList[i].name, motion.changeIdleMotion, motion.changeIdleWeapon1, motion.changeIdleWeapon2, motion.changeIdleMotionWait, motion.changeIdleMotionSpeed);
					}
					if (!string.IsNullOrEmpty(motion.changeMotion))
					{
						CutSceneEventManager.ChangeCharacterMotion(characterDisplayList[i].name, motion.changeMotion, motion.changeMotionWeapon1, motion.changeMotionWeapon2, motion.changeMotionWait, motion.changeMotionSpeed, motion.isReturnIdle);
					}
				}
			}

			// フェード
			if (beginFade.fadeType != FadeType.None)
			{
				StartCoroutine(FadeWait(beginFade, beginFade.fadeStartTime));
			}
			if (endFade.fadeType != FadeType.None)
			{
				isFadeEnd = false;
				// The end fade is timed against the full part length, and isFadeEnd stays false
				// until FadeWait finishes it.
				StartCoroutine(FadeWait(endFade, CalcTotalTime() - endFade.fadeStartTime, true));
			}
			else
			{
				// Without an end fade there is nothing to wait for, so MessageLoop may finish as
				// soon as messages and camera are done.
				isFadeEnd = true;
			}

			// カメラアニメーション
			if (cameraAnimation != null)
			{
				StartCoroutine(cameraAnimation.CameraAnimation());
			}

			// SE
			length = seList.Count;
			for (int i = 0; i < length; i++)
			{
				// Each cue gets its own coroutine, so all delays count from this moment in
				// parallel rather than one after another.
				StartCoroutine(PlaySe(seList[i]));
			}

			// メッセージ
			StartCoroutine(MessageLoop());
		}

		/// <summary>
		/// メッセージ表示ループ
		/// </summary>
		/// <returns></returns>
		IEnumerator MessageLoop()
		{
			// Messages run strictly in order; each one starts only after the previous one's UI
			// reports isEnd.
			int max = messageList.Count;
			for (int i = 0; i < max; i++)
			{
				// 開始
				if (messageList[i].waitTime > 0f)
				{
					yield return new WaitForSeconds(messageList[i].waitTime);
				}

				// カットイン表示
				if (messageList[i].isChangeCutin)
				{
					// The delegate is handed to SetCutinType and reads messageList[i] when the
					// cut-in UI invokes it.
					CutSceneEventUi.cutSceneCutinUi.SetCutinType(messageList[i].cutinType, delegate ()
					{
						CutSceneEventManager.SetCutinCharacter(messageList[i].cutinCharacter, messageList[i].cutinPosition, messageList[i].cutinRotation);
						CutSceneEventManager.SetCutinBackground(messageList[i].cutinBg);
					});
				}

				// メッセージ表示
				CutSceneEventUi.cutSceneMessageUi.Display(messageList[i].messageType, messageList[i].name, messageList[i].message, messageList[i].dispTime, messageList[i].sendTime);
				while (!CutSceneEventUi.cutSceneMessageUi.isEnd)
				{
					yield return 0;
				}
			}

			// カメラアニメーション
			while(cameraAnimation != null && !cameraAnimation.isEnd)
			{
				yield return 0;
			}

			// フェードが終わるまで
			while (!isFadeEnd)
			{
				yield return 0;
			}

			isEnd = true;
		}

		/// <summary>
		/// フェード管理
		/// </summary>
		/// <param name="fadeParam">フェードパラメータ</param>
		/// <param name="wait">フェード開始までウエイト</param>
		/// <param name="endCheck">終話チェック</param>
		/// <returns></returns>
		IEnumerator FadeWait(FadeParam fadeParam, float wait, bool endCheck = false)
		{
			// For the end fade, wait is CalcTotalTime minus fadeStartTime.
			yield return new WaitForSeconds(wait);

			Fade(fadeParam);

			// Polls the shared fade flag from CutSceneEventUi until the running fade reports done.
			while (CutSceneEventUi.isFading)
			{
				yield return 0;
			}

			// Only the end fade passes endCheck, so the begin fade never touches isFadeEnd.
			if (endCheck)
			{
				isFadeEnd = true;
			}
		}

		/// <summary>
		/// SE
		/// </summary>
		/// <param name="se"></param>
		/// <returns></returns>
		IEnumerator PlaySe(SeParam se)
		{
			// A None cue ends the coroutine at once, without waiting.
			if (se.se == SeCue.None)
			{
				yield break;
			}

			yield return new WaitForSeconds(se.time);

			AtomSoundManager.PlaySe(se.se);
		}

		void Fade(FadeParam fadeParam)
		{
			// FadeType.None matches no case and does nothing.
			switch (fadeParam.fadeType)
			{
				case FadeType.ColorIn:
					CutSceneEventUi.FadeIn(fadeParam.fadeTime, fadeParam.fadeColor);
					break;
				case FadeType.ColorOut:
					CutSceneEventUi.FadeOut(fadeParam.fadeTime, fadeParam.fadeColor);
					break;
				case FadeType.ClossFade:
					CutSceneEventManager.CrossFade(fadeParam.fadeTime);
					break;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			// 背景
			CutSceneEventManager.CreateBackground(bgPrefab, false);

			// キャラクター
			int length = characterDisplayList.Count;
			for (int i = 0; i < length; i++)
			{
				// 非アクティブなら無視
				if (!characterDisplayList[i].gameObject.activeSelf)
				{
					continue;
				}

				CutSceneEventManager.CreateCharacter(characterDisplayList[i].name, false);
			}

			// カットイン
			length = messageList.Count;
			for (int i = 0; i < length; i++)
			{
				// Cut-in characters and backgrounds are created with true, unlike the false used
				// for the main background and characters.
				if (messageList[i].isChangeCutin)
				{
					// キャラクター
					CutSceneEventManager.CreateCharacter(messageList[i].cutinCharacter, true);
					// 背景
					CutSceneEventManager.CreateBackground(messageList[i].cutinBg, true);
				}
			}
		}
	}
}
