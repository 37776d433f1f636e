/*
 * Loads a cut scene prefab and the assets it lists, runs it to completion, and then ends the
 * battle stage and moves to the next scene. SetEvent stores the cut scene name and next scene in
 * static fields before this scene loads. LoadAssets then loads and instantiates the event, and
 * StartEvent and EventLoop poll it until it reports the end. While it plays, the event drives the
 * static helpers here to build characters and backgrounds, swap motions and move the camera; these
 * reach the shared singleton instance. EndEvent reports the clear to the server, shows any reward,
 * fades out, changes scene and tears everything down through RemoveAll.
 */
using Ionic.Zip;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sentai
{
    public class CutSceneEventManager : SingletonMonoBehaviour<CutSceneEventManager>, UnityEngine.EventSystems.IEventSystemHandler, IPreLoadAssetSettingEvent, SceneInitializer
    {
		/// <summary>
		/// In the editor, when no cut scene name was set through SetEvent, LoadAssets uses
		/// debugCutSceneEvent if it is assigned and otherwise loads the prefab named here.
		/// </summary>
		public string debugLoadCutScene;
		public CutSceneEvent debugCutSceneEvent;

		private CutSceneEvent cutSceneEvent;
		/// <summary>
		/// Characters and backgrounds are keyed by the hash code of their name, so creating one a
		/// second time under the same name is a no-op. The base and cut-in sets are kept apart and
		/// are parented under baseRoot and cutinRoot.
		/// </summary>
		private Dictionary<int, UnitObject> baseCharacters = new Dictionary<int, UnitObject>();
		private Dictionary<int, UnitObject> cutinCharacters = new Dictionary<int, UnitObject>();
		private Dictionary<int, BackgroundModelAccessor> baseBgList = new Dictionary<int, BackgroundModelAccessor>();
		private Dictionary<int, BackgroundModelAccessor> cutinBgList = new Dictionary<int, BackgroundModelAccessor>();
		[SerializeField] private Transform baseRoot;
		[SerializeField] private Transform cutinRoot;
		[SerializeField] private CutSceneCamera baseCamera;
		/// <summary>
		/// Transform that CameraTargetLookAt points the base camera at; it is moved with
		/// CameraTargetPosition.
		/// </summary>
		[SerializeField] private Transform cameraTarget;
		/// <summary>
		/// Rig the base camera is attached to while CameraParentMode is on, so that moving or
		/// rotating this transform carries the camera with it.
		/// </summary>
		[SerializeField] private Transform cameraParent;
		[SerializeField] private CutSceneCamera cutinCamera;
		[SerializeField] private PostEffectManager postEffectManager;
		[SerializeField] private RuntimeAnimatorController baseUnitController;
		[SerializeField] private RewardDialogUi resultDialogUi;
		[SerializeField] private CutSceneScreenTouchUi cutSceneScreenTouchUi;

		[NonSerialized] public int currentEventItemIndex;
		[NonSerialized] public int currentEventPartIndex;

		private RenderTexture cutinTexture;
		/// <summary>
		/// True while the base camera is a child of cameraParent; CameraParentMode compares against
		/// it so that repeated calls with the same value do nothing.
		/// </summary>
		private bool cameraParentMode;

		private enum CameraMode
		{
			Normal,
			LookAt,
			Parent,
		}

		/// <summary>
		/// Pairs a spawned unit with the time scale to use when it idles. EnableCharacter and the
		/// return to idle after an event motion restore this value, and ChangeCharacterIdleMotion
		/// overwrites it.
		/// </summary>
		private class UnitObject
		{
			public UnitModelAccessor unit;
			public float idleSpeed;

			public UnitObject(UnitModelAccessor unit, float speed)
			{
				this.unit = unit;
				this.idleSpeed = speed;
			}
		}

		/// <summary>
		/// Static so that a value set through SetEvent before this scene loads is still there when
		/// LoadAssets runs. An empty name in the editor selects the debug path.
		/// </summary>
		private static string loadCutScene = string.Empty;
		private static SceneID nextSceneId = SceneID.TermsOfService;

		IEnumerator SceneInitializer.OnStart()
		{
			yield break;
		}

		public bool isWaitLoop { get { return isWait; } }

		public bool isWait { get; private set; }

		/// <summary>
		/// Only resets the part index; loading and playback begin in LoadAssets.
		/// </summary>
		public IEnumerator Initialize()
		{
			currentEventPartIndex = 0;
			yield break;
		}

		/// <summary>
		/// Called before the cut scene scene is loaded. The nextScene default here differs from the
		/// static field's initial value, so callers that never call SetEvent keep the field's
		/// default.
		/// </summary>
		public static void SetEvent(string cutSceneName, SceneID nextScene = SceneID.Battle)
		{
			loadCutScene = cutSceneName;
			nextSceneId = nextScene;
		}

		public void Start()
		{
		}

		/// <summary>
		/// Entered either when EventLoop sees the event finish or from OnSkipButton. It ends the
		/// stage on the server, shows any clear reward, fades out and picks the next scene before
		/// destroying the spawned objects.
		/// </summary>
		public IEnumerator EndEvent()
		{
			cutSceneScreenTouchUi.TimeScaleInit();
			// Runs the full ending outside the editor, and in the editor only when a cut scene was
			// set through SetEvent. A debug run in the editor only fades out and stays in the
			// scene.
			if (!Application.isEditor || !string.IsNullOrEmpty(loadCutScene))
			{
				CutSceneEventUi.cutSceneCutinUi.SetCutinType(CutSceneCutinUi.CutinType.None);
				CutSceneEventUi.cutSceneMessageUi.Display(CutSceneMessageUi.MessageType.Normal, string.Empty, string.Empty, 0f, 0f);

				BattleClearDto clearForm = null;
				// The response arrives asynchronously; clearForm stays null until the callback
				// sets it, and the non-tutorial path below polls it every frame.
				BattleRequest.End(SceneChangeManager.CurrentStageIndex, BattleRequest.Flag.BATTLE_CLEAR, 0.0f,
					form =>
					{
						clearForm = form.battleClearDto;
					});

				//チュートリアル　OP後用　チュートリアルゴリアス登場前のバトル
				if(SceneChangeManager.CurrentStageIndex == TutorialManager.TutorialStageId_Movie1)
				{
					// This branch does not wait for the clear response. Switching the stage index
					// to the first tutorial stage makes the check after the fade pick the branch
					// that starts that battle.
					SceneChangeManager.CurrentStageIndex = TutorialManager.TutorialStageId_1;
					SceneChangeManager.selectWarsPattern = Stage.Type.TUTORIAL;
				}
				else
				{
					// ステージ報酬があれば表示する
					bool isNext = true;
					// バトルクリアレスポンスを待つ
					while (clearForm == null)
					{
						yield return 0;
					}
					// A reward is shown only when the bonus list has at least one entry and its
					// first entry's type is not "NONE"; otherwise isNext stays true and the loop
					// below falls straight through.
					if (clearForm.listStageClearBonusDto != null && 0 < clearForm.listStageClearBonusDto.Count && clearForm.listStageClearBonusDto[0].type != "NONE")
					{
						isNext = false;
						// ダイアログを表示する
						StartCoroutine(ResourceManager.LoadAssets(resultDialogUi.getIconPath(clearForm.listStageClearBonusDto),
							() =>
							{
								resultDialogUi.Initialize("アイテム獲得", clearForm.listStageClearBonusDto, () => { isNext = true; });
								resultDialogUi.OpenDialog();
							}));
					}


					// バトルクリアアイテムを表示したり
					while (isNext == false)
					{
						yield return 0;
					}
				}

				// The scene change below starts only after the half-second fade has finished.
				FadeManager.FadeOut(0.5f);
				while (FadeManager.Fading)
				{
					yield return 0;
				}

				if(SceneChangeManager.CurrentStageIndex == TutorialManager.TutorialStageId_1)
				{
					// The battle start request runs first, and its callback changes the scene, so
					// the scene changes only once the request completes.
					BattleRequest.Start(SceneChangeManager.CurrentStageIndex, 0, () => { SceneChangeManager.SceneChange(SceneID.CutSceneEvent, nextSceneId); });
				}
				else if(SceneChangeManager.CurrentStageIndex == TutorialManager.TutorialStageId_Movie2)
				{
					// The second string in each call is the text used when the external constant
					// cannot be found. Confirming the dialog checks for the remaining downloads
					// and then changes the scene.
					string title = TextManager.GetExternalConstText("TUTORIAL_GASHA_END_TITLE","データダウンロード");
					string message = TextManager.GetExternalConstText("TUTORIAL_GASHA_END_MESSAGE", "残りのデータをダウンロードします。");
					SystemDialog.OpenDialogOneButton(title, message, () => {
						SystemDialog.CloseDialog();
						LoadManager.CheckDownloadAndSceneChange(SceneID.CutSceneEvent, nextSceneId);
					});
				}
				else
				{
					SceneChangeManager.SceneChange(SceneID.CutSceneEvent, nextSceneId);
				}

				// Runs right after the scene change is requested, and for the download branch
				// before the dialog is even confirmed.
				RemoveAll();
			}
			else
			{
				FadeManager.FadeOut(0.5f);
				while (FadeManager.Fading)
				{
					yield return 0;
				}
			}
		}

		/// <summary>
		/// Returns LoadAssets unstarted, so the caller decides when it runs; loading finishes by
		/// calling StartEvent.
		/// </summary>
		public IEnumerator OnPreLoadAssetSetting()
		{
			return LoadAssets();
		}

		/// <summary>
		/// Callback passed to the CPK binding on the editor debug path; it adds the regular BGM and
		/// common sound effect sheets once the files are bound.
		/// </summary>
		void CriInstallComplete()
		{
			AtomSoundManager.AddBgm(BgmCueSheet.Bgm, true);
			AtomSoundManager.LoadSe(SeCueSheet.Common, true);
		}

		/// <summary>
		/// Chooses the event source, loads its asset bundle, loads every asset the event lists and
		/// then starts playback. If the prefab has no CutSceneEvent component, it logs an error and
		/// stops here, so StartEvent is never called.
		/// </summary>
		public IEnumerator LoadAssets()
		{
			string cutSceneName = loadCutScene;

			this.cutSceneEvent = null;
			// Editor-only setup for running this scene directly. It chooses a debug event or name,
			// creates the master data managers that later lookups need, loads the startup sound
			// sheets and binds every CPK file before continuing.
			if (Application.isEditor && string.IsNullOrEmpty(loadCutScene))
			{
				if (debugCutSceneEvent != null)
				{
					cutSceneEvent = debugCutSceneEvent;
				}
				else if (!string.IsNullOrEmpty(debugLoadCutScene))
				{
					cutSceneName = debugLoadCutScene;
				}

				// デバッグ用にマスターデータマネージャーを生成
				MsgPackData<MasterDataExternalConst, MExternalConst>.CreateInstance(EMasterIndex.EXTERNAL_CONST);
				// デバッグ用にマスターデータマネージャーを生成
				MsgPackData<MasterDataCpkFile, MCpkFile>.CreateInstance(EMasterIndex.CPK_FILE);

				AtomSoundManager.AddBgm(BgmCueSheet.Startup, false);
				AtomSoundManager.LoadSe(SeCueSheet.Startup, false);
				List<MCpkFile> cpkFiles = MasterDataCpkFile.GetAllCpkFileData();
				yield return StartCoroutine(CriFsManager.LoadAndBindAll(this, cpkFiles, true, CriInstallComplete));
			}

			// A debug event assigned in the inspector skips the bundle load entirely. Otherwise
			// the prefab is loaded by name and placed under this manager, which lets RemoveAll
			// destroy it later.
			if (cutSceneEvent == null)
			{
				// イベントプレハブを読み込む
				string path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.cutscene, cutSceneName);
				// The bundle path is lower-cased before it is used as the key for both loading and
				// GetAsset.
				path = path.ToLower();
				yield return StartCoroutine(ResourceManager.LoadAsset(path, null));
				GameObject cutSceneObject = Instantiate(ResourceManager.GetAsset<GameObject>(path));
				cutSceneObject.transform.SetParent(transform, false);
				cutSceneEvent = cutSceneObject.GetComponent<CutSceneEvent>();

				if (cutSceneEvent == null)
				{
					Debug.LogError("カットシーンイベント読み込み失敗");
					yield break;
				}
			}

			List<string> pathList = new List<string>();
			List<BgmID> bgmList = new List<BgmID>();
			// The event fills both lists with what it needs. Only pathList is loaded here, and it
			// must finish before StartEvent so that the Create* helpers can fetch these assets
			// synchronously.
			cutSceneEvent.LoadAssetPath(ref pathList, ref bgmList);
			yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray()));

			StartEvent();
		}

		private void CreateCutinTexture()
		{
		}

		private void ReleaseCutinTexture()
		{
		}

		/// <summary>
		/// Clears both camera backgrounds and destroys every spawned character, background and the
		/// event object. It then empties the dictionaries so that a later event can create objects
		/// under the same names again.
		/// </summary>
		private void RemoveAll()
		{
			// ベースカメラのテクスチャを削除する
			SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.SetBackground(null);
			SingletonMonoBehaviour<CutSceneEventManager>.Instance.cutinCamera.SetBackground(null);

			// 作成したキャラオブジェクトを削除する
			foreach (var c in baseCharacters.Values)
			{
				// Entries can hold units or backgrounds that are already destroyed, so each one is
				// checked before Destroy.
				if (c.unit != null)
					Destroy(c.unit.gameObject);
			}
			foreach (var c in cutinCharacters.Values)
			{
				if (c.unit != null)
					Destroy(c.unit.gameObject);
			}
			foreach (var c in baseBgList.Values)
			{
				if (c != null)
					Destroy(c.gameObject);
			}
			foreach (var c in cutinBgList.Values)
			{
				if (c != null)
					Destroy(c.gameObject);
			}

			// リストを初期化する
			baseCharacters.Clear();
			cutinCharacters.Clear();
			baseBgList.Clear();
			cutinBgList.Clear();

			// Clears the wait flag so that no stale wait from a stopped Wait coroutine remains.
			isWait = false;

			Destroy(cutSceneEvent.gameObject);
			cutSceneEvent = null;

			ReleaseCutinTexture();
		}

		/// <summary>
		/// Stops the coroutines on this manager, EventLoop and any pending EndEvent included, and
		/// every coroutine on the event's components. This halts all running steps, motions and
		/// camera moves before the BGM is stopped and EndEvent starts again from its beginning.
		/// </summary>
		public void OnSkipButton()
		{
			AtomSoundManager.PlaySe(SeCue.button_cancel);
			StopAllCoroutines();
			if (cutSceneEvent != null)
			{
				MonoBehaviour[] list = cutSceneEvent.GetComponentsInChildren<MonoBehaviour>();
				for (int i = 0, count = list.Length; i < count; ++i)
				{
					list[i].StopAllCoroutines();
				}
			}
			SceneChangeManager.PlayBgm(BgmID.None);
			StartCoroutine(EndEvent());
		}

		public string SaveEvent(string text)
		{
			return string.Empty;
		}

		/// <summary>
		/// cutSceneEvent must already be set by LoadAssets; Init runs before the loop so that the
		/// event is prepared when StartEventLoop is called.
		/// </summary>
		public void StartEvent()
		{
			CreateCutinTexture();

			cutSceneEvent.Init();
			StartCoroutine(EventLoop());
		}

		/// <summary>
		/// Polls the event's isEnd flag once per frame and hands over to EndEvent once it turns
		/// true.
		/// </summary>
		public IEnumerator EventLoop()
		{
			cutSceneEvent.StartEventLoop();

			while (cutSceneEvent.isEnd != true)
			{
				yield return 0;
			}

			StartCoroutine(EndEvent());
		}

		private static void SetPosition(Transform trans, Vector3 position)
		{
			trans.localPosition = position;
		}

		/// <summary>
		/// Moves the local position over time seconds. The ratio time/totalTime starts at 1 and
		/// falls toward 0, and since Lerp takes the target first, an eased value of 1 gives the
		/// start and 0 the target. For example, with time 2 after 0.5 s the raw ratio is 0.75. The
		/// final line snaps exactly onto the target. A time of 0 or less sets the target at once.
		/// </summary>
		private static IEnumerator MovePosition(Transform trans, Vector3 position, float time, uTools.EaseType easeType = uTools.EaseType.linear)
		{
			float totalTime = time;
			Vector3 basePosition = trans.localPosition;
			while (time > 0.0f)
			{
				float easeTime = uTools.EaseManager.EasingFromType(0.0f, 1.0f, time / totalTime, easeType);
				trans.localPosition = Vector3.Lerp(position, basePosition, easeTime);
				time = time - Time.deltaTime;
				yield return 0;
			}

			trans.localPosition = position;

			yield break;
		}

		private static void SetRotation(Transform trans, Vector3 rotate)
		{
			trans.localEulerAngles = rotate;
		}

		/// <summary>
		/// Interpolates the Euler angle components one by one from the current local angles, which
		/// Unity reports in the range 0 to 360. A move from 350 to 10 on one axis therefore sweeps
		/// through 180 rather than through 0.
		/// </summary>
		private static IEnumerator MoveRotation(Transform trans, Vector3 rotate, float time, uTools.EaseType easeType = uTools.EaseType.linear)
		{
			float totalTime = time;
			Vector3 baseRoatate = trans.localEulerAngles;
			while (time > 0.0f)
			{
				float easeTime = uTools.EaseManager.EasingFromType(0.0f, 1.0f, time / totalTime, easeType);
				trans.localEulerAngles = Vector3.Lerp(rotate, baseRoatate, easeTime);
				time = time - Time.deltaTime;
				yield return 0;
			}

			trans.localEulerAngles = rotate;

			yield break;
		}

		/// <summary>
		/// Same as MoveRotation, but the caller chooses the starting Euler angles, so a sweep such
		/// as -10 to 10 can be written without the 0 to 360 wrap of the current angles.
		/// </summary>
		private static IEnumerator MoveEularRotation(Transform trans, Vector3 startRotate, Vector3 endRotate, float time, uTools.EaseType easeType = uTools.EaseType.linear)
		{
			float totalTime = time;
			Vector3 baseRoatate = startRotate;
			while (time > 0.0f)
			{
				float easeTime = uTools.EaseManager.EasingFromType(0.0f, 1.0f, time / totalTime, easeType);
				trans.localEulerAngles = Vector3.Lerp(endRotate, baseRoatate, easeTime);
				time = time - Time.deltaTime;
				yield return 0;
			}

			trans.localEulerAngles = endRotate;

			yield break;
		}

		/// <summary>
		/// Needs a loaded event and its preloaded assets. It builds a unit from the event's
		/// character data with its own override controller wrapping baseUnitController, sets its
		/// idle clip, speed and weapons, and leaves it inactive under the base or cut-in root until
		/// it is enabled.
		/// </summary>
		public static void CreateCharacter(string charaName, bool isCutin)
		{
			int key = charaName.GetHashCode();
			Dictionary<int, UnitObject> targetList = isCutin ? SingletonMonoBehaviour<CutSceneEventManager>.Instance.cutinCharacters : SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCharacters;
			if (targetList.ContainsKey(key))
			{
				return;
			}

			CutSceneEvent.CharacterData charaData = SingletonMonoBehaviour<CutSceneEventManager>.Instance.cutSceneEvent.GetCharacterData(charaName);

			GameObject unitPrefab = AssetBundleUtility.GetAsset<GameObject>(AssetBundleType.unit, charaData.modelName);
			GameObject unitObject = Instantiate(unitPrefab);
			UnitModelAccessor unit = unitObject.GetComponent<UnitModelAccessor>();
			// キャラクターのルートタイプでベースは周りのオブジェクトが動くので等速コントローラー
			AnimatorOverrideController controller = new AnimatorOverrideController();
			controller.runtimeAnimatorController = SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseUnitController;
			unit.SetController(controller);

			AnimationClip idleAnimation = AssetBundleUtility.GetAsset<AnimationClip>(AssetBundleType.animationclip, charaData.motionName);
			unit.SetAnimation("Idle", idleAnimation);

			unit.timeControl.timeScale = charaData.motionSpeed;

			unitObject.transform.SetParent(isCutin ? SingletonMonoBehaviour<CutSceneEventManager>.Instance.cutinRoot : SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseRoot, false);
			unitObject.gameObject.SetActive(false);

			// Weapons from the character data are tied to the Idle state, the first in slot 0 and
			// the second in slot 1.
			int _id = AnimatorHash.Idle.GetHash();
			if (!string.IsNullOrEmpty(charaData.weapon1Name))
			{
				GameObject weaponPrefab = AssetBundleUtility.GetAsset<GameObject>(AssetBundleType.weapon, charaData.weapon1Name);
				GameObject weaponObject = Instantiate(weaponPrefab);
				WeaponModelAccessor weapon = weaponObject.GetComponent<WeaponModelAccessor>();
				unit.AddWeapon(charaData.weapon1Name, weapon);
				unit.SetAnimationWeaponDisplay(_id, charaData.weapon1Name, 0);
			}
			if (!string.IsNullOrEmpty(charaData.weapon2Name))
			{
				GameObject weaponPrefab = AssetBundleUtility.GetAsset<GameObject>(AssetBundleType.weapon, charaData.weapon2Name);
				GameObject weaponObject = Instantiate(weaponPrefab);
				WeaponModelAccessor weapon = weaponObject.GetComponent<WeaponModelAccessor>();
				unit.AddWeapon(charaData.weapon2Name, weapon);
				unit.SetAnimationWeaponDisplay(_id, charaData.weapon2Name, 1);
			}

			unit.PlayAnimation(AnimatorHash.Idle.GetHash(), 0.0f);

			targetList.Add(key, new UnitObject(unit, charaData.motionSpeed));
		}

		/// <summary>
		/// Only base characters can be changed; an unknown name or a cut-in character is ignored.
		/// The change itself runs as a coroutine on the singleton so that the delay can be
		/// honoured.
		/// </summary>
		public static void ChangeCharacterIdleMotion(string charaName, string motionName, string weapon1 = "", string weapon2 = "", float delay = 0.0f, float speed = 1.0f)
		{
			int key = charaName.GetHashCode();
			if (!SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCharacters.ContainsKey(key))
			{
				return;
			}

			UnitObject unit = SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCharacters[key];

			SingletonMonoBehaviour<CutSceneEventManager>.Instance.StartCoroutine(ChangeCharacterIdleMotion(unit, motionName, weapon1, weapon2, delay, speed));
		}

		/// <summary>
		/// Unlike the idle change, the clip and weapon setup happen right away, and only playback
		/// waits for the delay. An unknown character or a clip that cannot be found returns without
		/// changing anything.
		/// </summary>
		public static void ChangeCharacterMotion(string charaName, string motionName, string weapon1, string weapon2, float delay, float speed, bool isReturnIdle)
		{
			int key = charaName.GetHashCode();
			if (!SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCharacters.ContainsKey(key))
			{
				return;
			}

			UnitObject unit = SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCharacters[key];

			AnimationClip motionClip = AssetBundleUtility.GetAsset<AnimationClip>(AssetBundleType.animationclip, motionName);
			if (motionClip == null)
			{
				return;
			}

			unit.unit.SetAnimation("Event", motionClip);
			int _id = AnimatorHash.Event.GetHash();

			// Clears the weapon assignment of the Event state before applying this motion's
			// weapons, so weapons from an earlier event motion do not carry over.
			unit.unit.ResetAnimationWeaponDisplay(_id);
			if (!string.IsNullOrEmpty(weapon1))
			{
				// Each weapon model is instantiated only the first time a unit needs it and is
				// reused later.
				if (!unit.unit.ContaintsWeapon(weapon1))
				{
					GameObject weaponPrefab = AssetBundleUtility.GetAsset<GameObject>(AssetBundleType.weapon, weapon1);
					GameObject weaponObject = Instantiate(weaponPrefab);
					WeaponModelAccessor weapon = weaponObject.GetComponent<WeaponModelAccessor>();
					unit.unit.AddWeapon(weapon1, weapon);
				}
				unit.unit.SetAnimationWeaponDisplay(_id, weapon1, 0);
			}
			if (!string.IsNullOrEmpty(weapon2))
			{
				if (!unit.unit.ContaintsWeapon(weapon2))
				{
					GameObject weaponPrefab = AssetBundleUtility.GetAsset<GameObject>(AssetBundleType.weapon, weapon2);
					GameObject weaponObject = Instantiate(weaponPrefab);
					WeaponModelAccessor weapon = weaponObject.GetComponent<WeaponModelAccessor>();
					unit.unit.AddWeapon(weapon2, weapon);
				}
				unit.unit.SetAnimationWeaponDisplay(_id, weapon2, 1);
			}

			SingletonMonoBehaviour<CutSceneEventManager>.Instance.StartCoroutine(ChangeCharacterMotion(unit, delay, speed, isReturnIdle));
		}

		/// <summary>
		/// An empty motionName keeps the current idle clip and only applies the speed. A negative
		/// speed leaves both the time scale and the stored idle speed unchanged.
		/// </summary>
		private static IEnumerator ChangeCharacterIdleMotion(UnitObject unit, string motionName, string weapon1, string weapon2, float delay, float speed)
		{
			if (delay > 0.0f)
			{
				yield return new WaitForSeconds(delay);
			}

			if (!string.IsNullOrEmpty(motionName))
			{
				int id = AnimatorHash.Idle.GetHash();
				AnimationClip motionClip = AssetBundleUtility.GetAsset<AnimationClip>(AssetBundleType.animationclip, motionName);
				unit.unit.SetAnimation("Idle", motionClip);

				unit.unit.ResetAnimationWeaponDisplay(id);

				if (!string.IsNullOrEmpty(weapon1))
				{
					if (!unit.unit.ContaintsWeapon(weapon1))
					{
						GameObject weaponPrefab = AssetBundleUtility.GetAsset<GameObject>(AssetBundleType.weapon, weapon1);
						GameObject weaponObject = Instantiate(weaponPrefab);
						WeaponModelAccessor weapon = weaponObject.GetComponent<WeaponModelAccessor>();
						unit.unit.AddWeapon(weapon1, weapon);
					}
					unit.unit.SetAnimationWeaponDisplay(id, weapon1, 0);
				}
				if (!string.IsNullOrEmpty(weapon2))
				{
					if (!unit.unit.ContaintsWeapon(weapon2))
					{
						GameObject weaponPrefab = AssetBundleUtility.GetAsset<GameObject>(AssetBundleType.weapon, weapon2);
						GameObject weaponObject = Instantiate(weaponPrefab);
						WeaponModelAccessor weapon = weaponObject.GetComponent<WeaponModelAccessor>();
						unit.unit.AddWeapon(weapon2, weapon);
					}
					unit.unit.SetAnimationWeaponDisplay(id, weapon2, 1);
				}

				unit.unit.PlayAnimation(id, 0.0f);
			}

			if (speed >= 0.0f)
			{
				// Also stores the speed as idleSpeed, so later returns to idle and EnableCharacter
				// use it.
				unit.unit.timeControl.timeScale = unit.idleSpeed = speed;
			}
		}

		/// <summary>
		/// Plays the prepared Event clip at the given speed. With isReturnIdle it waits until the
		/// normalized time passes 1, then restores the stored idle speed and cross-fades back to
		/// Idle over 0.5.
		/// </summary>
		private static IEnumerator ChangeCharacterMotion(UnitObject unit, float delay, float speed, bool isReturnIdle)
		{
			if (delay > 0.0f)
			{
				yield return new WaitForSeconds(delay);
			}

			unit.unit.timeControl.timeScale = speed;

			unit.unit.PlayAnimation(AnimatorHash.Event.GetHash(), 0.0f);

			if (isReturnIdle)
			{
				while (unit.unit.GetActiveAnimationNormalizeTime() <= 1.0f)
				{
					yield return 0;
				}

				unit.unit.timeControl.timeScale = unit.idleSpeed;
				unit.unit.ClossFadeAnimation(AnimatorHash.Idle.GetHash(), 0.5f, 0.0f);
			}
		}

		/// <summary>
		/// Shows a base character at a local position with a yaw-only rotation and resets its speed
		/// to the stored idle speed, which undoes any speed left by an event motion.
		/// </summary>
		public static void EnableCharacter(string charaName, Vector3 position, float rotation)
		{
			int key = charaName.GetHashCode();
			if (!SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCharacters.ContainsKey(key))
			{
				return;
			}

			UnitModelAccessor chara = SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCharacters[key].unit;
			chara.gameObject.SetActive(true);
			chara.transform.localPosition = position;
			chara.transform.localEulerAngles = new Vector3(0.0f, rotation, 0.0f);
			chara.timeControl.timeScale = SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCharacters[key].idleSpeed;
		}

		public static void DisableCharacter(string charaName)
		{
			int key = charaName.GetHashCode();
            if (!SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCharacters.ContainsKey(key))
            {
                return;
            }

            UnitModelAccessor chara = SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCharacters[key].unit;
            chara.gameObject.SetActive(false);
        }

		/// <summary>
		/// Hides every cut-in character, then shows the named one. An unknown name leaves all of
		/// them hidden.
		/// </summary>
		public static void SetCutinCharacter(string charaName, Vector3 position, float rotation)
		{
			foreach (UnitObject c in SingletonMonoBehaviour<CutSceneEventManager>.Instance.cutinCharacters.Values)
			{
				c.unit.gameObject.SetActive(false);
			}

			int key = charaName.GetHashCode();
			if (SingletonMonoBehaviour<CutSceneEventManager>.Instance.cutinCharacters.ContainsKey(key))
			{
				UnitModelAccessor chara = SingletonMonoBehaviour<CutSceneEventManager>.Instance.cutinCharacters[key].unit;
				chara.gameObject.SetActive(true);
				chara.transform.localPosition = position;
				chara.transform.localEulerAngles = new Vector3(0.0f, rotation, 0.0f);
			}
		}

		/// <summary>
		/// An empty name or a name already created does nothing. New backgrounds start inactive
		/// until SetBaseBackground or SetCutinBackground selects them.
		/// </summary>
		public static void CreateBackground(string prefabName, bool isCutin = false)
		{
			if (string.IsNullOrEmpty(prefabName))
			{
				return;
			}

			Dictionary<int, BackgroundModelAccessor> targetList = isCutin ? SingletonMonoBehaviour<CutSceneEventManager>.Instance.cutinBgList : SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseBgList;

			int key = prefabName.GetHashCode();
			if (targetList.ContainsKey(key))
			{
				return;
			}

			GameObject bgPrefab = AssetBundleUtility.GetAsset<GameObject>(AssetBundleType.background, prefabName);
			GameObject bgObject = Instantiate(bgPrefab);
			BackgroundModelAccessor bg = bgObject.GetComponent<BackgroundModelAccessor>();

			targetList.Add(key, bg);

			bg.transform.SetParent(isCutin ? SingletonMonoBehaviour<CutSceneEventManager>.Instance.cutinRoot : SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseRoot, false);
			bg.gameObject.SetActive(false);
		}

		/// <summary>
		/// Hides every base background first. An empty name stops there and leaves the camera's
		/// background as it was, while a name that was never created clears the camera's
		/// background.
		/// </summary>
		public static void SetBaseBackground(string prefabName)
		{
			foreach (BackgroundModelAccessor b in SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseBgList.Values)
			{
				b.gameObject.SetActive(false);
			}

			if (string.IsNullOrEmpty(prefabName))
			{
				return;
			}

			int key = prefabName.GetHashCode();
			if(!SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseBgList.ContainsKey(key))
            {
                SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.SetBackground(null);
                return;
            }
            BackgroundModelAccessor bg = SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseBgList[key];
			bg.gameObject.SetActive(true);
			SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.SetBackground(bg);
		}

		/// <summary>
		/// Same rules as SetBaseBackground, applied to the cut-in backgrounds and the cut-in
		/// camera.
		/// </summary>
		public static void SetCutinBackground(string prefabName)
		{
			foreach (BackgroundModelAccessor b in SingletonMonoBehaviour<CutSceneEventManager>.Instance.cutinBgList.Values)
			{
				b.gameObject.SetActive(false);
			}

			if (string.IsNullOrEmpty(prefabName))
			{
				return;
			}

			int key = prefabName.GetHashCode();
            if (!SingletonMonoBehaviour<CutSceneEventManager>.Instance.cutinBgList.ContainsKey(key))
            {
                SingletonMonoBehaviour<CutSceneEventManager>.Instance.cutinCamera.SetBackground(null);
                return;
            }
            BackgroundModelAccessor bg = SingletonMonoBehaviour<CutSceneEventManager>.Instance.cutinBgList[key];
			bg.gameObject.SetActive(true);
			SingletonMonoBehaviour<CutSceneEventManager>.Instance.cutinCamera.SetBackground(bg);
		}

		private void EffectCreate(string prefabName, Vector3 position, Vector3 rotation)
		{
			GameObject effectPrefab = AssetBundleUtility.GetAsset<GameObject>(AssetBundleType.effects, prefabName);
			EffectPlayer effect = EffectManager.CreateEffect(effectPrefab, position, Quaternion.Euler(rotation));
		}

		/// <summary>
		/// When enabled, the rig is first moved to the camera's world pose and the camera is
		/// parented with its world pose kept, so its local pose relative to the rig starts at the
		/// origin and moving the rig moves the camera. When disabled, the camera goes back under
		/// this manager, keeping its current world pose.
		/// </summary>
		public static void CameraParentMode(bool isEnable)
		{
			if (SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraParentMode != isEnable)
			{
				SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraParentMode = isEnable;
				if (isEnable)
				{
					SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraParent.position = SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.transform.position;
					SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraParent.rotation = SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.transform.rotation;
					SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.transform.SetParent(SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraParent, true);
				}
				else
				{
					SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.transform.SetParent(SingletonMonoBehaviour<CutSceneEventManager>.Instance.transform, true);
				}
			}
		}

		public static void CameraPosition(Vector3 position)
		{
			SetPosition(SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.transform, position);
		}

		public static IEnumerator CameraPosition(Vector3 position, float time, uTools.EaseType easeType = uTools.EaseType.linear)
		{
			return MovePosition(SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.transform, position, time, easeType);
		}

		public static void CameraRotation(Vector3 rotate)
		{
			SetRotation(SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.transform, rotate);
		}

		public static IEnumerator CameraRotation(Vector3 rotate, float time, uTools.EaseType easeType = uTools.EaseType.linear)
		{
			return MoveRotation(SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.transform, rotate, time, easeType);
		}

		public static void CameraTargetPosition(Vector3 position)
		{
			SetPosition(SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraTarget, position);
		}

		public static IEnumerator CameraTargetPosition(Vector3 position, float time, uTools.EaseType easeType = uTools.EaseType.linear)
		{
			return MovePosition(SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraTarget, position, time, easeType);
		}

		public static void CameraTargetLookAt()
		{
			SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.transform.LookAt(SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraTarget);
		}

		/// <summary>
		/// Keeps the camera aimed at cameraTarget every frame for time seconds. While lerpTime is
		/// above 0 it slerps back toward the rotation held at the start by an eased ratio that
		/// falls from 1, so the aim blends in from the old view. For example, with lerpTime 1 after
		/// 0.5 s the raw ratio is 0.5. A lerpTime of 0 aims straight away. The last line aims
		/// exactly once the time ends.
		/// </summary>
		public static IEnumerator CameraTargetLookAt(float lerpTime, float time, uTools.EaseType easeType = uTools.EaseType.linear)
		{
			float totalTime = time;
			float totalLerpTime = lerpTime;
			Quaternion rotate = SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.transform.rotation;
			while (time > 0.0f)
			{
				SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.transform.LookAt(SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraTarget);

				if (lerpTime > 0.0f)
				{
					float easeTime = uTools.EaseManager.EasingFromType(0.0f, 1.0f, lerpTime / totalLerpTime, easeType);
					SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.transform.rotation = Quaternion.Slerp(SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.transform.rotation, rotate, easeTime);
				}

				time = time - Time.deltaTime;
				lerpTime = lerpTime - Time.deltaTime;
				yield return 0;
			}

			SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.transform.LookAt(SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraTarget);
			yield break;
		}

		public static void CameraParentPosition(Vector3 position)
		{
			SetPosition(SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraParent, position);
		}

		public static IEnumerator CameraParentPosition(Vector3 position, float time, uTools.EaseType easeType = uTools.EaseType.linear)
		{
			return MovePosition(SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraParent, position, time, easeType);
		}

		public static void CameraParentRotation(Vector3 rotate)
		{
			SetRotation(SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraParent, rotate);
		}

		public static IEnumerator CameraParentRotation(Vector3 rotate, float time, uTools.EaseType easeType = uTools.EaseType.linear)
		{
			return MoveRotation(SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraParent, rotate, time, easeType);
		}

		public static IEnumerator CameraParentEulerRotation(Vector3 startRotate, Vector3 endRotate, float time, uTools.EaseType easeType = uTools.EaseType.linear)
		{
			return MoveEularRotation(SingletonMonoBehaviour<CutSceneEventManager>.Instance.cameraParent, startRotate, endRotate, time, easeType);
		}

		public static void CameraFoV(float fov)
		{
			SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.SetFov(fov);
		}

		/// <summary>
		/// Starts from the camera's current field of view. Each frame SetFov is given the target
		/// and the field of view is then written with the interpolated value, using the same
		/// falling ratio as MovePosition. After the loop SetFov sets the target.
		/// </summary>
		public static IEnumerator CameraFoV(float fov, float time, uTools.EaseType easeType = uTools.EaseType.linear)
		{
			float totalTime = time;
			float baseFov = SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.cam.fieldOfView;
			while (time > 0.0f)
			{
				float easeTime = uTools.EaseManager.EasingFromType(0.0f, 1.0f, time / totalTime, easeType);
				SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.SetFov(fov);
				SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.cam.fieldOfView = Mathf.Lerp(fov, baseFov, easeTime);
				time = time - Time.deltaTime;
				yield return 0;
			}

			SingletonMonoBehaviour<CutSceneEventManager>.Instance.baseCamera.SetFov(fov);

			yield break;
		}

		private void FadeIn(float time)
		{
			FadeManager.FadeIn(time);
		}

		private void FadeOut(float time)
		{
			FadeManager.FadeOut(time);
		}

		private void RadialBlur(float time, float pow)
		{
			postEffectManager.StartRadialBlur(0.0f, pow);
			postEffectManager.EndBlur(time);
		}

		public static void CrossFade(float time)
		{
			SingletonMonoBehaviour<CutSceneEventManager>.Instance.postEffectManager.Crossfade(time);
		}

		/// <summary>
		/// isWait stays true for the given seconds and can be read through isWait or isWaitLoop. If
		/// the coroutine is stopped early, the flag stays true until RemoveAll clears it.
		/// </summary>
		private IEnumerator Wait(float time = 0.0f)
		{
			isWait = true;
			yield return new WaitForSeconds(time);
			isWait = false;
		}
    }
}
