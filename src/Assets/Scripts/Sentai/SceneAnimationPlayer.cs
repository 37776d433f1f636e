/*
 * Plays a scripted scene by stepping time itself and posing two Animators at a whole 60 fps frame
 * on each Update. One animator carries the models flagged male and the other the rest, while the
 * base clip's animation events run as commands for sounds, effects, blur, trails and visibility.
 * Init loads the named clip, attaches the camera, wraps both animators in override controllers and
 * reads the SceneAnimationParam from the clip. Callers register unit and weapon prefabs through
 * AddMainUnit, AddTargetUnit and AddWeapon before Play, which spawns the models, binds the clips
 * and fires the frame-0 events. Update advances playTime, runs the events it crosses and chains
 * the parts of a multi-part scene. Stop and Clear tear down what was spawned, and Clear also drops
 * the registered prefabs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sentai
{
	public class SceneAnimationPlayer : MonoBehaviour
	{
		/// <summary>
		/// Units and weapons whose male flag is set are parented under this animator's transform,
		/// so its "Play" clip drives them.
		/// </summary>
		[SerializeField]
		protected Animator _maleAnimator = default(Animator);
		public Animator maleAnimator
		{
			get	{ return _maleAnimator; }
		}

		/// <summary>
		/// Receives the female clip, or the male clip when the param has no femaleAnimation.
		/// </summary>
		[SerializeField]
		protected Animator _femaleAnimator = default(Animator);
		public Animator femaleAnimator
		{
			get	{ return _femaleAnimator; }
		}


		/// <summary>
		/// Init reparents the scene camera here at zero local position, turned 180 degrees about Y.
		/// </summary>
		[SerializeField]
		protected Transform cameraRoot = default(Transform);


		/// <summary>
		/// Update advances playTime by deltaTime * 0.5 * animationSpeed, so the default of 2 plays
		/// at timeControl's own rate. Init gives the post effects the same 0.5 * animationSpeed
		/// scale.
		/// </summary>
		[SerializeField]
		protected float animationSpeed = 2f;

		/// <summary>
		/// CreateTrail clones this once for each weapon instance that has both named bones.
		/// </summary>
		[SerializeField]
		protected MeleeWeaponTrail trailPrefab = default(MeleeWeaponTrail);

		/// <summary>
		/// Active only while StartTexBG has set a sprite.
		/// </summary>
		[SerializeField]
		protected Canvas bgCanvas = default(Canvas);

		[SerializeField]
		protected UnityEngine.UI.Image bgImage = default(UnityEngine.UI.Image);
		
		/// <summary>
		/// A registered candidate model. A UnitParam of type Main or Target picks one of these by
		/// its position in the matching list.
		/// </summary>
		[Serializable]
		public struct ModelPrefabParam
		{
			public UnitModelAccessor prefab;
			public Character.Color colorType;
			public bool isMale;
		}

		// 更新元となるデータ
		SceneAnimationParam sceneAnimationParam = null;

		// 更新に使用するデータ
		SceneAnimationParam playSceneAnimationParam = null;
		
		// シーンエフェクト
		SceneEffect sceneEffect = null;

		/// <summary>
		/// Created once in Init. Play only swaps the clip bound to the "Play" state.
		/// </summary>
		AnimatorOverrideController maleOverrideController = null;
		AnimatorOverrideController femaleOverrideController = null;
		
		/// <summary>
		/// baseBackground and robotBackground come from SetBackground. background is whichever one
		/// Play last made visible, and IsDrawMap toggles it.
		/// </summary>
		BackgroundModelAccessor baseBackground = null;
		BackgroundModelAccessor robotBackground = null;
		BackgroundModelAccessor background = null;


		Camera sceneCamera = null;
		PostEffectManager postEffectManager = null;

		/// <summary>
		/// Ids of units placed under the male animator. SetWeaponModel reads it to pick a weapon's
		/// animator, and sceneEffect.Init receives it.
		/// </summary>
		HashSet<int> unitsMaleFlags = new HashSet<int>();
		/// <summary>
		/// Unit ids whose registered color isn't NONE. Both sets are rebuilt on every Play, so ids
		/// don't repeat within one run.
		/// </summary>
		Dictionary<int, Character.Color> unitsColors = new Dictionary<int, Character.Color>();


		// Transformの破棄用
		List<GameObject> maleObjects = new List<GameObject>();
		/// <summary>
		/// Together with maleObjects, this holds every unit and weapon spawned under the animators.
		/// Play, Stop and Clear destroy them.
		/// </summary>
		List<GameObject> femaleObjects = new List<GameObject>();

		/// <summary>
		/// Indexed by position in unitParams (and weaponParams for weaponObjects). A slot stays
		/// null when no prefab resolved.
		/// </summary>
		List<UnitModelAccessor> unitObjects = new List<UnitModelAccessor>();
		List<WeaponModelAccessor> weaponObjects = new List<WeaponModelAccessor>();

		/// <summary>
		/// Keyed by GetHashCode of the source prefab's name, not the "chN" instance name, so an
		/// event can reach every instance of one prefab. For example, two units spawned from the
		/// same prefab share one list.
		/// </summary>
		Dictionary<int, List<UnitModelAccessor>> unitNameObjects = new Dictionary<int, List<UnitModelAccessor>>();
		Dictionary<int, List<WeaponModelAccessor>> weaponNameObjects = new Dictionary<int, List<WeaponModelAccessor>>();

		/// <summary>
		/// Filled only by the Add methods and emptied only by Clear, so registrations survive Stop
		/// and repeated Play.
		/// </summary>
		List<ModelPrefabParam> mainUnitPrefabs = new List<ModelPrefabParam>();
		List<ModelPrefabParam> targetUnitPrefabs = new List<ModelPrefabParam>();
		List<WeaponModelAccessor> weaponPrefabs = new List<WeaponModelAccessor>();


		/// <summary>
		/// Seconds per frame at 60 fps. Every frame number here is round(time / animationSpf); for
		/// example, 0.5 s is frame 30.
		/// </summary>
		float animationSpf = 1f / 60f;
		/// <summary>
		/// The base clip's events, sorted by time, so EventTimeFilter yields them in time order.
		/// </summary>
		List<AnimationEvent> animationEvents = new List<AnimationEvent>();
		/// <summary>
		/// Effects spawned by StartScenePEffect, grouped by the id in their fourth parameter (0
		/// when it is absent).
		/// </summary>
		Dictionary<int, List<EffectPlayer>> effects = new Dictionary<int, List<EffectPlayer>>();

		/// <summary>
		/// Playbacks grouped by the loop id given as PlaySE's second parameter, so StopSE can stop
		/// them together.
		/// </summary>
		Dictionary<string, List<CriAtomExPlayback>> loopSes = new Dictionary<string, List<CriAtomExPlayback>>();

		float playTime;

		public bool isPlaying { get; private set; }
		public bool isPause { get; private set; }
		/// <summary>
		/// Reads 0 whenever playback isn't running. The setter moves playTime directly and does
		/// nothing while stopped.
		/// </summary>
		public int frame
		{
			get
			{
				if (isPlaying)
				{
					return Mathf.RoundToInt(playTime / animationSpf);
				}
				else
				{
					return 0;
				}
			}
			
			set
			{
				if (isPlaying)
				{
					playTime = value * animationSpf;
				}
			}
		}
		/// <summary>
		/// Base clip length in frames; for example, a 2.5 s clip gives 150.
		/// </summary>
		public int maxFrame
		{
			get
			{
				if(playSceneAnimationParam != null)
				{
					return Mathf.RoundToInt(playSceneAnimationParam.GetBaseAnimation().length / animationSpf);
				}
				return 0;
			}
		}

		/// <summary>
		/// Its deltaTime drives playTime. Init resets its timeScale to 1.
		/// </summary>
		public TimeControl timeControl = new TimeControl();

		public SceneAnimationParam GetSceneAnimationParam()
		{
			return sceneAnimationParam;
		}

		public SceneAnimationParam GetPlaySceneAnimationParam()
		{
			return playSceneAnimationParam;
		}

		/// <summary>
		/// Scans every event, so when several are named "SceneAnimation" the last one with an
		/// object wins. multiSceneIndex -1 marks the root param as the one playing. The dynamic SE
		/// sheet is loaded under the root param's name, which PlaySE later uses.
		/// </summary>
		public void LoadSceneAnimationParam(AnimationClip animation)
		{
			AnimationEvent[] events = animation.events;
			int length = events.Length;
			for (int i = 0; i < length; i++)
			{
				if (events[i].functionName == "SceneAnimation")
				{
					if (events[i].objectReferenceParameter == null)
					{
						Debug.LogError("sceneAnimationParamがnullです  " + events[i].functionName);
					}
					else
					{
						sceneAnimationParam = events[i].objectReferenceParameter as SceneAnimationParam;
						isMultiScene = sceneAnimationParam.isMultiSceneAnimation;
						playSceneAnimationParam = sceneAnimationParam;
						multiSceneIndex = -1;
					}
				}
			}
			
			if (sceneAnimationParam != null)
			{
				AtomSoundManager.LoadDynamicSe(sceneAnimationParam.name, true);
			}
		}

		public void SetBackground(BackgroundModelAccessor baseBackground, BackgroundModelAccessor robotBackground)
		{
			this.baseBackground = baseBackground;
			this.robotBackground = robotBackground;
		}

		/// <summary>
		/// Needs maleAnimator and femaleAnimator assigned. With a null camera, the camera is left
		/// alone and postEffectManager keeps whatever it held before.
		/// </summary>
		public void Init(string animationName, Camera camera)
		{
			timeControl.timeScale = 1f;
			AnimationClip clip = AssetBundleUtility.GetAsset<AnimationClip>(AssetBundleType.animationclip, SentaiUtility.GetClipName(animationName, true));

			sceneCamera = camera;
			if (sceneCamera != null)
			{
				sceneCamera.transform.parent = cameraRoot;
				sceneCamera.transform.localPosition = Vector3.zero;
				sceneCamera.transform.localEulerAngles = new Vector3(0, 180f, 0);

				postEffectManager = sceneCamera.GetComponent<PostEffectManager>();
				// Matches the rate Update applies to playTime, so blur times that events give in
				// frames line up with scene time.
				postEffectManager.timeControl.timeScale = 0.5f * animationSpeed;
			}

			// The null checks wrap each animator only on the first Init. A second wrap would take
			// the existing override as its base controller.
			if (maleOverrideController == null)
			{
				maleOverrideController = new AnimatorOverrideController();
				maleOverrideController.runtimeAnimatorController = maleAnimator.runtimeAnimatorController;
				maleAnimator.runtimeAnimatorController = maleOverrideController;
			}
			if (femaleOverrideController == null)
			{
				femaleOverrideController = new AnimatorOverrideController();
				femaleOverrideController.runtimeAnimatorController = femaleAnimator.runtimeAnimatorController;
				femaleAnimator.runtimeAnimatorController = femaleOverrideController;
			}

			// Only loads the param. Playback starts when Play or ChangeScene is called.
			LoadSceneAnimationParam(clip);
		}

		/// <summary>
		/// multiSceneIndex is -1 while the root param plays; otherwise it indexes
		/// multiSceneAnimations.
		/// </summary>
		protected bool isMultiScene = false;
		protected int multiSceneIndex = 0;

		/// <summary>
		/// index is 1-based. For example, 2 with three parts selects multiSceneAnimations[1]. 0 or
		/// any out-of-range value falls back to the root param. Needs the param loaded by Init.
		/// Play(false) leaves the background as it is.
		/// </summary>
		public void ChangeScene(int index)
		{
			if (isMultiScene && (0 < index && index <= sceneAnimationParam.multiSceneAnimations.Count))
			{
				multiSceneIndex = index - 1;
				playSceneAnimationParam = sceneAnimationParam.multiSceneAnimations[multiSceneIndex];
			}
			else
			{
				multiSceneIndex = -1;
				playSceneAnimationParam = sceneAnimationParam;
			}

			if (playSceneAnimationParam != null)
			{
				Play(false); //異常時はアニメーションスキップ
			}
		}

		/// <summary>
		/// While paused, this only resumes. Otherwise it is a full restart of
		/// playSceneAnimationParam. A null param just marks playback as stopped.
		/// </summary>
		public void Play(bool displayBg = true)
		{
			if(isPlaying && isPause)
			{
				isPause = false;
				return;
			}

			if (playSceneAnimationParam != null)
			{
				int length;

				// Scriptによって生成･追加されたオブジェクトの破棄
				length = maleObjects.Count;
				for (int i = 0; i < length; i++)
				{
					// Destroy takes effect later in the frame. Detaching first removes the old
					// models from the animator hierarchy before Rebind runs below.
					maleObjects[i].transform.parent = null;
					Destroy(maleObjects[i]);
				}

				length = femaleObjects.Count;
				for (int i = 0; i < length; i++)
				{
					femaleObjects[i].transform.parent = null;
					Destroy(femaleObjects[i]);
				}

				length = trailList.Count;
				for (int i = 0; i < length; i++)
				{
					Destroy(trailList[i].gameObject);
				}

				maleObjects.Clear();
				femaleObjects.Clear();

				unitObjects.Clear();
				weaponObjects.Clear();
				unitNameObjects.Clear();
				weaponNameObjects.Clear();
				trailList.Clear();

				unitsMaleFlags.Clear();
				unitsColors.Clear();

				// シーンエフェクト
				if (sceneEffect != null)
				{
					Destroy(sceneEffect.gameObject);
				}
				if (playSceneAnimationParam.sceneEffectPrefab != null)
				{
					sceneEffect = Instantiate(playSceneAnimationParam.sceneEffectPrefab);
					sceneEffect.transform.parent = transform;
				}


				// 新しいキャラクターを設定
				unitObjects = new List<UnitModelAccessor>(new UnitModelAccessor[playSceneAnimationParam.unitParams.Count]);
				weaponObjects = new List<WeaponModelAccessor>(new WeaponModelAccessor[playSceneAnimationParam.weaponParams.Count]);

				int unitId = 0;
				List<SceneAnimationParam.UnitParam> unitParams = playSceneAnimationParam.unitParams;
				length = unitParams.Count;
				for (int i = 0; i < length; i++)
				{
					SetUnitModel(unitParams[i], unitId);
					unitId++;
				}

				// Weapons go after units because SetWeaponModel reads unitsMaleFlags, which
				// SetUnitModel fills.
				unitId = 0;
				List<SceneAnimationParam.WeaponParam> weaponParams = playSceneAnimationParam.weaponParams;
				length = weaponParams.Count;
				for (int i = 0; i < length; i++)
				{
					SetWeaponModel(weaponParams[i], unitId);
					unitId++;
				}

				AnimationClip maleClip = playSceneAnimationParam.maleAnimation;
				AnimationClip femaleClip = playSceneAnimationParam.femaleAnimation != null ? playSceneAnimationParam.femaleAnimation : maleClip;
				maleOverrideController["Play"] = maleClip;
				femaleOverrideController["Play"] = femaleClip;

				// False from ChangeScene and from multi-part chaining, so the background and its
				// visibility carry over. The robot background is used only when the param asks for
				// it and one was supplied.
				if (displayBg)
				{
					if (playSceneAnimationParam.isRobotAnimation && robotBackground != null)
					{
						if (baseBackground != null)
						{
							baseBackground.SetDisplay(false);
						}

						robotBackground.SetDisplay(true);
						background = robotBackground;
					}
					else
					{
						if (baseBackground != null)
						{
							baseBackground.SetDisplay(true);
						}
						if (robotBackground != null)
						{
							robotBackground.SetDisplay(false);
						}

						background = baseBackground;
					}

					if (background != null)
					{
						// The chosen background is reset to the origin, turned 90 degrees about Y.
						background.transform.position = new Vector3(0, 0f, 0);
						background.transform.eulerAngles = new Vector3(0, 90f, 0);
					}
				}

				animationEvents.Clear();
				// Events are sorted in ascending time, so both the init pass and Update run them
				// in clip order.
				animationEvents.AddRange(playSceneAnimationParam.GetBaseAnimation().events);
				animationEvents.Sort(delegate(AnimationEvent x, AnimationEvent y) { return (int)Mathf.Sign(x.time - y.time); });

				InitEvents();

				// isPlaying must be true before ExeEvents, because the frame setter used by
				// FrameJump does nothing while stopped.
				isPlaying = true;

				oldPlayTime = 0f;
				playTime = 0f;

				// Reset so every PlaySE qualifies until a jump sets a new target.
				jumpTargetFrame = -1;
				// Runs only the events that round to frame 0. A FrameJump among them moves
				// playTime before the first pose is sampled.
				ExeEvents(true);

				// playTime is snapped to a whole frame. For example, 0.51 s gives 30.6, which
				// rounds to frame 31, or about 0.5167 s.
				float calcFrameNumberTime = Mathf.RoundToInt(playTime / animationSpf) * animationSpf;
				// Rebind picks up the newly parented models. Each animator is then posed by hand:
				// speed 1, jump to the time, a 0.001 s Update to apply the pose, then speed 0 so
				// it never advances by itself.
				maleAnimator.Rebind();
				femaleAnimator.Rebind();
				maleAnimator.speed = 1f;
				femaleAnimator.speed = 1f;
				maleAnimator.PlayInFixedTime("Play", 0, calcFrameNumberTime);
				femaleAnimator.PlayInFixedTime("Play", 0, calcFrameNumberTime);
				maleAnimator.Update(0.001f);
				femaleAnimator.Update(0.001f);
				maleAnimator.speed = 0f;
				femaleAnimator.speed = 0f;

				// スキップ対応
				if (sceneEffect != null)
				{
					// The effect gets the same male flags and colors, then is sampled at the same
					// snapped time as the animators.
					sceneEffect.Init(unitsMaleFlags, unitsColors);
					sceneEffect.Play();
					sceneEffect.UpdateAnimation(calcFrameNumberTime);
				}
			}
			else
			{
				isPlaying = false;
			}
		}

		/// <summary>
		/// Update stops advancing playTime while paused but still poses the models at the current
		/// frame. Play resumes.
		/// </summary>
		public void Pause()
		{
			if (isPlaying)
			{
				isPause = true;
			}
		}

		/// <summary>
		/// Registered prefabs and the loaded params are kept, so Play can restart the same scene.
		/// </summary>
		public void Stop()
		{
			isPlaying = false;
			isPause = false;

			// Stops every looping playback before the lists are dropped.
			if(loopSes != null)
			{
				foreach (var playbacks in loopSes.Values)
				{
					int length = playbacks.Count;
					for (int i = 0; i < length; i++) 
					{
						playbacks[i].Stop();
					}
				}
				loopSes.Clear();
			}

			int l;

			// Scriptによって生成･追加されたオブジェクトの破棄
			l = maleObjects.Count;
			for (int i = 0; i < l; i++)
			{
				maleObjects[i].transform.parent = null;
				Destroy(maleObjects[i]);
			}

			l = femaleObjects.Count;
			for (int i = 0; i < l; i++)
			{
				femaleObjects[i].transform.parent = null;
				Destroy(femaleObjects[i]);
			}

			l = trailList.Count;
			for (int i = 0; i < l; i++)
			{
				Destroy(trailList[i].gameObject);
			}

			maleObjects.Clear();
			femaleObjects.Clear();

			unitObjects.Clear();
			weaponObjects.Clear();
			unitNameObjects.Clear();
			weaponNameObjects.Clear();
			trailList.Clear();

			unitsMaleFlags.Clear();
			unitsColors.Clear();

			// シーンエフェクト
			if (sceneEffect != null)
			{
				Destroy(sceneEffect.gameObject);
			}
		}

		/// <summary>
		/// Set by FrameJump. PlaySE skips events earlier than this frame. isFrameJumped makes the
		/// next Update start its event range one frame before the jump target.
		/// </summary>
		int jumpTargetFrame = -1;
		bool isFrameJumped = false;

		/// <summary>
		/// A null sprite hides the canvas. Otherwise the canvas goes 1 unit inside the camera's far
		/// clip plane, which needs sceneCamera set.
		/// </summary>
		void SetTexBG(Sprite sprite)
		{
			bgCanvas.gameObject.SetActive(sprite != null);
			if (sprite != null)
			{
				bgCanvas.worldCamera = this.sceneCamera;
				bgCanvas.planeDistance = this.sceneCamera.farClipPlane - 1f;
			}
			
			bgImage.sprite = sprite;
		}

		/// <summary>
		/// 1 sets black and any other id sets white, on every spawned unit and weapon.
		/// </summary>
		void ChangeCharaColor(int id)
		{
			Color color = Color.white;
			switch (id)
			{
			case 1: // 黒
				color = Color.black;
				break;

			default:
				break;
			}

			int l;
			l = unitObjects.Count;
			for (int i = 0; i < l; i++)
			{
				if (unitObjects[i] != null)
				{
					unitObjects[i].color.defaultColor = color;
				}
			}

			l = weaponObjects.Count;
			for (int i = 0; i < l; i++)
			{
				if (weaponObjects[i] != null)
				{
					weaponObjects[i].color.defaultColor = color;
				}
			}
		}

		/// <summary>
		/// Runs in two phases: advance time, run events and check for the end; then pose the
		/// animators at the current frame.
		/// </summary>
		void Update()
		{
			if (isPlaying)
			{
				if (!isPause)
				{
					// For example, a deltaTime of 1/60 with animationSpeed 2 adds 1/60 s, which is
					// one frame.
					playTime += timeControl.deltaTime * 0.5f * animationSpeed;

					// Runs the events in the frame range (oldPlayTime, playTime].
					ExeEvents();

					// After a jump to frame 90, oldPlayTime becomes 1.5 - 1/60, so the next range
					// starts at frame 89 and includes frame 90.
					oldPlayTime = isFrameJumped ? playTime - animationSpf : playTime; // ジャンプ先フレームのイベントも実行する
					isFrameJumped = false;

					// Reaching the base clip's length ends playback. For a multi-part scene, the
					// next part starts; after the last part, playback stays stopped.
					if (playTime >= playSceneAnimationParam.GetBaseAnimation().length)
					{
						isPlaying = false;

						// The root part ends with index -1, so it is followed by
						// multiSceneAnimations[0]. After ChangeScene(n), the part n follows.
						if(isMultiScene)
						{
							multiSceneIndex++;

							if(multiSceneIndex < sceneAnimationParam.multiSceneAnimations.Count)
							{
								foreach(var trail in trailList)
								{
									Destroy(trail.gameObject);
								}
								trailList.Clear();

								playSceneAnimationParam = sceneAnimationParam.multiSceneAnimations[multiSceneIndex];

								if (playSceneAnimationParam != null)
								{
									Play(false); //異常時はアニメーションスキップ
								}
							}
						}
					}
				}
			}

			// Also runs while paused, and right after a chained Play. After the last part ends it
			// is skipped, so the models keep their final pose.
			if (isPlaying)
			{
				float calcFrameNumberTime = Mathf.RoundToInt(playTime / animationSpf) * animationSpf;
				maleAnimator.speed = 1f;
				femaleAnimator.speed = 1f;
				maleAnimator.PlayInFixedTime("Play", 0, calcFrameNumberTime);
				femaleAnimator.PlayInFixedTime("Play", 0, calcFrameNumberTime);
				maleAnimator.Update(0.001f);
				femaleAnimator.Update(0.001f);
				maleAnimator.speed = 0f;
				femaleAnimator.speed = 0f;

				// エディタ叩かれ対応
				if (sceneEffect != null)
				{
					sceneEffect.UpdateAnimation(calcFrameNumberTime);
				}
			}
		}

		/// <summary>
		/// playTime as it stood after the previous Update's events; it is the exclusive lower bound
		/// of the next range.
		/// </summary>
		float oldPlayTime = 0;
		
		/// <summary>
		/// Lazily yields the events whose rounded frame lies in (oldFrame, newFrame]. For example,
		/// an event at 0.26 s is frame 16 (15.6 rounded), so it fires when oldFrame is at most 15
		/// and newFrame at least 16.
		/// </summary>
		IEnumerable<AnimationEvent> EventTimeFilter(IEnumerable<AnimationEvent> before, int oldFrame, int newFrame)
		{
			foreach(var e in before)
			{
				int frame = Mathf.RoundToInt(e.time / animationSpf);
				if(oldFrame < frame && frame <=newFrame)
				{
					yield return e;
				}
			}
		}
		
		/// <summary>
		/// isInit forces the range (-1, 0]. When the frame hasn't moved, for example with a tiny
		/// deltaTime, nothing runs.
		/// </summary>
		void ExeEvents(bool isInit = false)
		{
			int oldFrame = Mathf.RoundToInt(oldPlayTime / animationSpf);
			int frame = this.frame;
			
			if(isInit)
			{
				oldFrame = -1;
				frame = 0;
			}
			
			if(frame <= oldFrame)
			{
				return;
			}
			
			foreach(var e in EventTimeFilter(animationEvents, oldFrame, frame))
			{
				ExeEvent(e);
			}
		}

		/// <summary>
		/// Unparsable entries become 0, because TryParse outputs 0 on failure; for example, "a,1.5"
		/// gives [0, 1.5].
		/// </summary>
		float[] ParseFloatParams(string[] str)
		{
			if (str == null || str.Length <= 0)
			{
				return null;
			}

			float[] floats = new float[str.Length];

			int l = str.Length;
			for (int i = 0; i < l; i++)
			{
				float value;
				float.TryParse(str[i], out value);

				floats[i] = value;
			}

			return floats;
		}

		/// <summary>
		/// stringParameter is a comma list. strs and floats share indexes, so floats[1] is the
		/// number in the second field. Unknown function names do nothing.
		/// </summary>
		void ExeEvent(AnimationEvent exeEvent)
		{
			string[] strs = exeEvent.stringParameter.Split(',');
			float[] floats = ParseFloatParams(strs);

			switch (exeEvent.functionName)
			{
			// Only "1" shows the background; any other value hides it.
			case "IsDrawMap": //背景の表示
				if (background != null)
				{
					background.SetDisplay(strs[0] == "1");
				}
				break;
			case "PlaySE":
				// After a FrameJump, SE events whose own frame is earlier than the target are
				// skipped, for example frame-0 events that run after a jump at the start. Cues
				// come from the sheet named after the root param.
				int frame = Mathf.RoundToInt(exeEvent.time / animationSpf);
				// 現在もしくはジャンプ先以降か
				if(frame >= jumpTargetFrame)
				{
					if (strs.Length > 0)
					{
						CriAtomExPlayback playBack = AtomSoundManager.PlayDynamicSe(sceneAnimationParam.name, strs[0]);

						if(strs.Length > 1 && strs[1].Length > 0)
						{
							string loopSeId = strs[1];
							
							List<CriAtomExPlayback> loopSePlayBacks;
							if (loopSes.ContainsKey(loopSeId))
							{
								loopSePlayBacks = loopSes[loopSeId];
							}
							else
							{
								loopSePlayBacks = new List<CriAtomExPlayback>();
								loopSes.Add(loopSeId, loopSePlayBacks);
							}

							loopSePlayBacks.Add(playBack);
						}
					}
				}
				break;
			// Stops every playback under the id and drops the id. An unknown id is ignored.
			case "StopSE":
				//停止、再生はdynamic_scene_se(CueSheetName)のみで、IDはAMBのArgとなる
				//ループ以外は、常に存在して、再生停止を挟むだけ
				if (strs.Length > 0)
				{
					string loopSeId = strs[0];
					List<CriAtomExPlayback> playBacks;
					if (loopSes.TryGetValue(loopSeId, out playBacks))
					{
						foreach(var playBack in playBacks)
						{
							playBack.Stop();
						}
						loopSes.Remove(loopSeId);
					}
				}
				break;
			case "StartScenePEffect": //エフェクト発動
				// The fields are: child name under sceneEffect, scale, a nonzero value to stay
				// attached, and group id. For example, "A,2,0,3" spawns under child A at scale 2,
				// detaches, and joins group 3. Without a scene effect, the parent is null.
				if (exeEvent.objectReferenceParameter != null)
				{
					GameObject effectPrefab = exeEvent.objectReferenceParameter as GameObject;
					EffectPlayer effect = EffectManager.CreateEffect(effectPrefab, Vector3.zero, Quaternion.identity);
					Transform parent = sceneEffect != null ? sceneEffect.transform.FindChild(strs[0]) : null;
					
					float scale = floats.Length > 1 ? floats[1] : 1f;
					effect.transform.localScale = new Vector3(scale, scale, scale);
					
					effect.transform.SetParent(parent, false);
					
					// パーティクルの伸びもスケールを乗算（デフォルト時は長さ1｡原点の上下極値として扱われる）
					ParticleRenderer[] pRenders = effect.GetComponentsInChildren<ParticleRenderer>();
					foreach(ParticleRenderer pr in pRenders)
					{
						pr.lengthScale *= scale;
					}
					
					bool hook = floats.Length > 2 ? floats[2] != 0f : false;
					// Setting parent to null keeps the world pose the effect got under its parent.
					if (!hook)
					{
						effect.transform.parent = null;
					}
					
					int id = floats.Length > 3 ? (int)floats[3] : 0;
					
					List<EffectPlayer> effectList;
					if(effects.ContainsKey(id))
					{
						effectList = effects[id];
					}
					else
					{
						effects[id] = effectList = new List<EffectPlayer>();
					}
					effectList.Add(effect);
					
					Debug.Log(strs[0]);
				}
				break;
			case "EffectStop": //エフェクト終了
				// Despawns group floats[0]. The list is emptied but its key is kept.
				int endEffectId = (int)floats[0];
				if(effects.ContainsKey(endEffectId))
				{
					List<EffectPlayer> stopList = effects[endEffectId];
					stopList.ForEach(delegate(EffectPlayer x) { if (x != null)
						{
							x.Despawn(); }
						});
					stopList.Clear();
				}
				break;
			// Despawns every group and keeps the keys.
			case "EffectStopAll": //全部のエフェクト終了
				foreach(var list in effects.Values)
				{
					list.ForEach(delegate(EffectPlayer x) { if (x != null)
						{
							x.Despawn(); }
					});
					list.Clear();
				}

				break;
			case "StartSimpleBlur": // ブラーon-off
				// The first field is frames, turned into seconds; the second is divided by ten.
				// For example, "30,5" gives 0.5 and 0.5. StartLineBlur and EndPostEffBlur use the
				// same units.
				if (postEffectManager != null)
				{
					postEffectManager.StartMotionBlur(floats[0] * animationSpf, floats[1] * 0.1f);
				}
				break;
			case "StartLineBlur":
				if (postEffectManager != null)
				{
					postEffectManager.StartRadialBlur(floats[0] * animationSpf, floats[1] * 0.1f);
				}
				break;
			case "EndPostEffBlur":
				if (postEffectManager != null)
				{
					postEffectManager.EndBlur(floats[0] * animationSpf);
				}
				break;
			// "1" turns the filter on; any other value turns it off.
			case "SetNegaFilter":
				if (postEffectManager != null)
				{
					postEffectManager.SetNega(strs[0] == "1");
				}
				break;
			case "WeaponColor": // 指定した名前の武器を指定した色にする
				// Targets every instance of the weapon prefab named by strs[0]. strs[1] must be a
				// Character.Color member name, matched case-sensitively.
				int hashGunName = strs[0].GetHashCode();
				if (weaponNameObjects.ContainsKey(hashGunName))
				{
					try
					{
						Character.Color color = (Character.Color)Enum.Parse(typeof(Character.Color), strs[1]); 

						foreach (WeaponModelAccessor weaponModelAccessor in weaponNameObjects[hashGunName])
						{
							weaponModelAccessor.SetColor(color);
						}
					}
					finally{}
				}
				break;
			case "StartSceneLocus":
				// The fields are weapon prefab name, start bone and end bone.
				CreateTrail(strs[0], strs[1], strs[2]);
				break;
			// Removes every trail, whichever event or weapon created it.
			case "StopSceneLocusAll":

				int l = trailList.Count;
				for (int i = 0; i < l; i++)
				{
					Destroy(trailList[i].gameObject);
				}

				trailList.Clear();
				break;
			case "ChangeCharaColor":
				ChangeCharaColor((int)floats[0]);
				break;
			// The fields are unit prefab name, renderer name, and a nonzero value to show. Only
			// the first renderer with that name in each instance changes. Inactive renderers are
			// searched too, so a hidden part can be shown again.
			case "IsDispModel":
				List<UnitModelAccessor> unitModelAccessors = null;
				if (unitNameObjects.TryGetValue(strs[0].GetHashCode(), out unitModelAccessors))
				{
					int l2 = unitModelAccessors.Count;
					for (int i = 0; i < l2; i++)
					{
						Renderer[] rds = unitModelAccessors[i].GetComponentsInChildren<Renderer>(true);
						int l3 = rds.Length;
						for (int j = 0; j < l3; j++)
						{
							if (rds[j].name == strs[1])
							{
								rds[j].gameObject.SetActive(floats[2] != 0);
								break;
							}
						}
					}
				}
				break;
			// Same as IsDispModel, applied to weapon instances.
			case "IsDispWeapon": // 表示切替
				List<WeaponModelAccessor> weaponModelAccessors = null;



				if (weaponNameObjects.TryGetValue(strs[0].GetHashCode(), out weaponModelAccessors))
				{
					int l2 = weaponModelAccessors.Count;
					for (int i = 0; i < l2; i++)
					{
						Renderer[] rds = weaponModelAccessors[i].GetComponentsInChildren<Renderer>(true);
						int l3 = rds.Length;
						for (int j = 0; j < l3; j++)
						{
							if (rds[j].name == strs[1])
							{
								rds[j].gameObject.SetActive(floats[2] != 0);
								break;
							}
						}
					}
				}
				break;
			// Sets _Hide to 1 - floats[2], so a value of 1 draws and 0 hides. The break stops
			// after the first instance that has the material.
			case "SetModelMaterialDraw": // マテリアル表示
				if (unitNameObjects.TryGetValue(strs[0].GetHashCode(), out unitModelAccessors))
				{
					int l2 = unitModelAccessors.Count;
					for (int i = 0; i < l2; i++)
					{
						Material material = unitModelAccessors[i].GetMaterial(strs[1]);
						if (material != null)
						{
							int hide = 1 - (int)floats[2];
							material.SetInt("_Hide", hide);
							break;
						}
					}
				}
				break;
			// A missing or non-Sprite object hides the texture background.
			case "StartTexBG":
				Sprite sprite = exeEvent.objectReferenceParameter as Sprite;
				SetTexBG(sprite);
				break;
			// The id is a position in unitParams, the same index as unitObjects.
			case "DisableCharacter":
				int charactorId = (int)floats[0];
				if (unitObjects[charactorId] != null)
				{
					unitObjects[charactorId].gameObject.SetActive(false);
				}
				break;
			case "FrameJump":
				// A target at or below 0, or at or past the end, jumps to maxFrame. For example,
				// with maxFrame 150, both "200" and "0" land on 150.
				if (floats[0] <= 0 || floats[0] >= maxFrame)
				{
					this.frame = maxFrame;
				}
				else
				{
					this.frame = (int)floats[0];
				}

				jumpTargetFrame = this.frame;
				isFrameJumped = true;
				break;
			}
		}

		/// <summary>
		/// Every instance of the weapon prefab that has both bones gets a trail. The trail sits
		/// beside the weapon under the same animator and follows the two bones.
		/// </summary>
		void CreateTrail(string objectName, string startNodeName, string endNodeName)
		{
			int hash = objectName.GetHashCode();
			if (weaponNameObjects.ContainsKey(hash))
			{
				foreach (WeaponModelAccessor weaponModelAccessor in weaponNameObjects[hash])
				{
					Transform start = weaponModelAccessor.GetBone(startNodeName);
					Transform end = weaponModelAccessor.GetBone(endNodeName);

					if(start != null && end != null)
					{
						MeleeWeaponTrail trail = Instantiate(trailPrefab);
						trail.name = weaponModelAccessor.name + "_trail";
						trail.transform.SetParent(weaponModelAccessor.transform.parent, false);
						trail._base = start;
						trail._tip = end;
						
						trailList.Add(trail);
					}
				}
			}
		}
		
		/// <summary>
		/// Emptied by StopSceneLocusAll, Play, Stop, Clear and multi-part chaining.
		/// </summary>
		List<MeleeWeaponTrail> trailList = new List<MeleeWeaponTrail>(); //停止用
		
		void InitEvents()
		{
		}

		void ClearEvents()
		{
		}

		/// <summary>
		/// Main and Target index the registered lists by unitParam.id; an out-of-range id spawns
		/// nothing. isFixMaleMotion forces the male animator. Fixed uses the param's own prefab and
		/// is female only when isFixUnitFemale is set. Unresolved units still count as male by
		/// default.
		/// </summary>
		void SetUnitModel(SceneAnimationParam.UnitParam unitParam, int id)
		{
			UnitModelAccessor unitModelAccessor = null;
			bool isMale = true;
			Character.Color color = Character.Color.NONE;

			switch (unitParam.type)
			{
			case SceneAnimationParam.UnitPrefabType.Main:
				if (unitParam.id < mainUnitPrefabs.Count)
				{
					unitModelAccessor = mainUnitPrefabs[unitParam.id].prefab;
					isMale = unitParam.isFixMaleMotion || mainUnitPrefabs[unitParam.id].isMale;
					color = mainUnitPrefabs[unitParam.id].colorType;
				}
				break;
			case SceneAnimationParam.UnitPrefabType.Target:
				if (unitParam.id < targetUnitPrefabs.Count)
				{
					unitModelAccessor = targetUnitPrefabs[unitParam.id].prefab;
					isMale = unitParam.isFixMaleMotion || targetUnitPrefabs[unitParam.id].isMale;
					color = targetUnitPrefabs[unitParam.id].colorType;
				}
				break;
			case SceneAnimationParam.UnitPrefabType.Fixed:
				unitModelAccessor = unitParam.prefab;
				isMale = !unitParam.isFixUnitFemale;
				break;
			}

			if (unitModelAccessor != null)
			{
				UnitModelAccessor unitModel = Instantiate(unitModelAccessor);
				SkinnedMeshRenderer[] smrs = unitModel.GetComponentsInChildren<SkinnedMeshRenderer>(true);

				int length = smrs.Length;
				for (int j = 0; j < length; j++)
				{
					// Skinned bounds are recomputed every frame, so animated models are not culled
					// because of stale bounds.
					smrs[j].updateWhenOffscreen = true;
				}

				unitModel.transform.SetParent(isMale ? maleAnimator.transform : femaleAnimator.transform, false);
				unitModel.name = "ch" + id;
				(isMale ? maleObjects : femaleObjects).Add(unitModel.gameObject);

				// Keyed by the source prefab's name, which event strings use.
				int hash = unitModelAccessor.name.GetHashCode();

				List<UnitModelAccessor> models = null;
				if (unitNameObjects.ContainsKey(hash))
				{
					models = unitNameObjects[hash];
				}
				else
				{
					models = new List<UnitModelAccessor>();
					unitNameObjects.Add(hash, models);
				}

				models.Add(unitModel);

				unitObjects[id] = unitModel;
			}

			// Recorded even when no model spawned, so weapons tied to this unit still go to the
			// male animator.
			if (isMale)
			{
				unitsMaleFlags.Add(id);
			}

			if (color != Character.Color.NONE)
			{
				unitsColors.Add(id, color);
			}
		}

		/// <summary>
		/// The weapon follows its owner's animator through unitsMaleFlags; an unknown owner id
		/// means female. Select picks weaponPrefabs by the weapon's own position, not by its owner.
		/// For example, the third weapon param uses the third AddWeapon.
		/// </summary>
		void SetWeaponModel(SceneAnimationParam.WeaponParam weaponParam, int id)
		{
			WeaponModelAccessor weaponModelAccessor = null;
			bool isMale = unitsMaleFlags.Contains(weaponParam.unitId);

			switch (weaponParam.type)
			{
			case SceneAnimationParam.WeaponPrefabType.Select:
				if (id < weaponPrefabs.Count)
				{
					weaponModelAccessor = weaponPrefabs[id];
				}
				break;
			case SceneAnimationParam.WeaponPrefabType.Fixed:
				weaponModelAccessor = weaponParam.prefab;
				break;
			}
			
			if (weaponModelAccessor != null)
			{
				WeaponModelAccessor weaponModel = Instantiate(weaponModelAccessor);
				SkinnedMeshRenderer[] smrs = weaponModel.GetComponentsInChildren<SkinnedMeshRenderer>(true);

				int length = smrs.Length;
				for (int j = 0; j < length; j++)
				{
					smrs[j].updateWhenOffscreen = true;
				}

				weaponModel.transform.SetParent(isMale ? maleAnimator.transform : femaleAnimator.transform ,false);
				weaponModel.name = "wp" + id;
				(isMale ? maleObjects : femaleObjects).Add(weaponModel.gameObject);

				int hash = weaponModelAccessor.name.GetHashCode();

				List<WeaponModelAccessor> models = null;
				if (weaponNameObjects.ContainsKey(hash))
				{
					models = weaponNameObjects[hash];
				}
				else
				{
					models = new List<WeaponModelAccessor>();
					weaponNameObjects.Add(hash, models);
				}

				models.Add(weaponModel);

				weaponObjects[id] = weaponModel;
			}
		}

		/// <summary>
		/// Loads the prefab from the unit asset bundle path. The order of calls sets the index that
		/// UnitParam.id refers to.
		/// </summary>
		public void AddMainUnit(string unitName, bool isMale, Character.Color color = Character.Color.NONE)
		{
			ModelPrefabParam prefabParam = new ModelPrefabParam();
			GameObject mainUnitGameObj = ResourceManager.GetAsset<GameObject>(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.unit, unitName));
			prefabParam.prefab = mainUnitGameObj.GetComponent<UnitModelAccessor>();
			prefabParam.isMale = isMale;
			prefabParam.colorType = color;

			AddMainUnit(prefabParam);
		}

		public void AddMainUnit(ModelPrefabParam prefabParam)
		{
			mainUnitPrefabs.Add(prefabParam);
		}

		/// <summary>
		/// No color is set, so colorType stays at its default value.
		/// </summary>
		public void AddTargetUnit(string unitName, bool isMale)
		{
			ModelPrefabParam prefabParam = new ModelPrefabParam();
			GameObject targetUnitGameObj = ResourceManager.GetAsset<GameObject>(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.unit, unitName));
			prefabParam.prefab = targetUnitGameObj.GetComponent<UnitModelAccessor>();
			prefabParam.isMale = isMale;

			AddTargetUnit(prefabParam);
		}

		public void AddTargetUnit(ModelPrefabParam prefabParam)
		{
			targetUnitPrefabs.Add(prefabParam);
		}

		public void AddWeapon(string weaponName)
		{
			GameObject weaponPrefab = ResourceManager.GetAsset<GameObject>(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, weaponName));
			AddWeapon(weaponPrefab.GetComponent<WeaponModelAccessor>());
		}

		public void AddWeapon(WeaponModelAccessor weaponPrefab)
		{
			weaponPrefabs.Add(weaponPrefab);
		}

		/// <summary>
		/// A full reset. The registered prefabs are emptied, so they must be added again before the
		/// next Play. All dynamic SE is removed. It expects Init to have run with a camera, because
		/// postEffectManager is used without a null check.
		/// </summary>
		public void Clear()
		{
			if(loopSes != null)
			{
				foreach(var playbacks in loopSes.Values)
				{
					int length = playbacks.Count;
					for(int i =0; i < length; i++)
					{
						playbacks[i].Stop();
					}
				}
				loopSes.Clear();
			}
			
			AtomSoundManager.RemoveDynamicSeAll();

			maleAnimator.Stop();
			femaleAnimator.Stop();

			int l;

			l = maleObjects.Count;
			for(int i = 0; i < l; i++)
			{
				Destroy(maleObjects[i]);
			}

			l = femaleObjects.Count;
			for (int i = 0; i < l; i++)
			{
				Destroy(femaleObjects[i]);
			}

			l = trailList.Count;
			for (int i = 0; i < l; i++)
			{
				Destroy(trailList[i].gameObject);
			}

			postEffectManager.Clear();

			maleObjects.Clear();
			femaleObjects.Clear();
			
			unitObjects.Clear();
			weaponObjects.Clear();
			unitNameObjects.Clear();
			weaponNameObjects.Clear();
			trailList.Clear();

			unitsMaleFlags.Clear();

			mainUnitPrefabs.Clear();
			targetUnitPrefabs.Clear();
			weaponPrefabs.Clear();

			isPlaying = false;

			// シーンエフェクト
			if (sceneEffect != null)
			{
				Destroy(sceneEffect.gameObject);
			}
			
			// Effects are despawned and their groups removed, unlike Stop, which leaves effects
			// alone.
			foreach(var list in effects.Values)
			{
				list.ForEach(delegate(EffectPlayer x) { if (x != null)
					{
						x.Despawn(); }
				});
				list.Clear();
			}
			effects.Clear();

			
			// The last shown background is moved to the current battle position.
			if (background != null)
			{
				background.SetBattlePosition(BattleStageManager.currentBattleIndex);
			}

			SetTexBG(null);
			bgCanvas.worldCamera = null;
		}
	}
}
