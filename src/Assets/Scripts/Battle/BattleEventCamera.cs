/*
 * Keyframed camera moves for battle effects, played on BattleManager.CameraControl. Each
 * EventCameraData holds Keys whose offsets are resolved against a base point on every frame, so
 * the camera follows units as they move. A private Player captures the current fixed camera on its
 * first update, then eases between keys until the last key's time, scaled by timeRate, has passed,
 * and can then reset to the default camera. Playback runs either through the static Start, Update
 * and Stop methods, which share one current player, or through the CameraAnimation coroutine,
 * which owns its own.
 */
using UnityEngine;
using System.Collections;

/**
 * バトル演出用のカメラアニメーション
 **/
namespace Sentai {
	public class BattleEventCamera {

		/** キーの基準位置 **/
		public enum Base {
			Default,	// 通常カメラ
			MainUnit,	// 行動ユニット
			TargetUnit,	// 対象ユニット
			Center,		// 行動ユニットと対象の中間
		}

		/** カメラのキー：time 秒後に base からの position に置き、base からの lookAt を見る **/
		public class Key {
			public float time;
			public Base basePoint;
			public Vector3 position;
			public Vector3 lookAt;
			/// <summary>
			/// Field of view reached at this key; a Base.Default key with zero offsets, as in
			/// CA_RETURN_DEFAULT, returns to the default position and view direction.
			/// </summary>
			public float fov;

			public Key(float time, Base basePoint, Vector3 position, Vector3 lookAt, float fov) {
				this.time = time;
				this.basePoint = basePoint;
				this.position = position;
				this.lookAt = lookAt;
				this.fov = fov;
			}
		}

		/** カメラアニメーションのデータ **/
		public class EventCameraData {
			/// <summary>
			/// Keys must be in ascending time order: length takes the last key's time and the
			/// player walks them front to back.
			/// </summary>
			public Key[] keys;
			/** 終了後に通常カメラへ戻すか **/
			public bool isReturnDefault;

			public EventCameraData(bool isReturnDefault, params Key[] keys) {
				this.keys = keys;
				this.isReturnDefault = isReturnDefault;
			}

			/// <summary>
			/// Zero for an empty key list, which the player treats as already finished.
			/// </summary>
			public float length { get { return keys.Length == 0 ? 0f : keys[keys.Length - 1].time; } }
		}

		private const float DEFAULT_FOV = 40f;

		/// <summary>
		/// The first key sits at time 0, so the player snaps to it on the first frame (rate becomes
		/// 1), then eases to the second by 1.5 s and back to the default view by 3 s.
		/// </summary>
		public static readonly EventCameraData CA_STAGE_START = new EventCameraData(true,
			new Key(0f, Base.Default, new Vector3(0f, 1.5f, 12f), new Vector3(0f, -1f, 14f), 30f),
			new Key(1.5f, Base.Default, new Vector3(0f, 0.5f, 4f), new Vector3(0f, -0.5f, 10f), 35f),
			new Key(3f, Base.Default, Vector3.zero, Vector3.zero, DEFAULT_FOV));

		/// <summary>
		/// Three variants: offset left (x -4) or right (x +4) of the midpoint between the units, or
		/// offset from the target unit; none resets the camera at the end.
		/// </summary>
		public static readonly EventCameraData[] CA_APPROACH = {
			new EventCameraData(false,
				new Key(0.3f, Base.Center, new Vector3(-4f, 2f, -3f), new Vector3(0f, 1f, 0f), 35f),
				new Key(1.5f, Base.Center, new Vector3(-3f, 1.5f, -2f), new Vector3(0f, 1f, 0f), 32f)),
			new EventCameraData(false,
				new Key(0.3f, Base.Center, new Vector3(4f, 2f, -3f), new Vector3(0f, 1f, 0f), 35f),
				new Key(1.5f, Base.Center, new Vector3(3f, 1.5f, -2f), new Vector3(0f, 1f, 0f), 32f)),
			new EventCameraData(false,
				new Key(0.3f, Base.TargetUnit, new Vector3(0f, 2.5f, 5f), new Vector3(0f, 1f, 0f), 38f),
				new Key(1.5f, Base.TargetUnit, new Vector3(0f, 2f, 4f), new Vector3(0f, 1f, 0f), 35f)),
		};

		/// <summary>
		/// Mirror pair around the acting unit, x -2 and +2, easing slightly closer between 0.3 s
		/// and 1.2 s.
		/// </summary>
		public static readonly EventCameraData[] CA_FIXED = {
			new EventCameraData(false,
				new Key(0.3f, Base.MainUnit, new Vector3(-2f, 1.8f, -3.5f), new Vector3(0f, 1f, 2f), 35f),
				new Key(1.2f, Base.MainUnit, new Vector3(-1.5f, 1.6f, -3f), new Vector3(0f, 1f, 2f), 33f)),
			new EventCameraData(false,
				new Key(0.3f, Base.MainUnit, new Vector3(2f, 1.8f, -3.5f), new Vector3(0f, 1f, 2f), 35f),
				new Key(1.2f, Base.MainUnit, new Vector3(1.5f, 1.6f, -3f), new Vector3(0f, 1f, 2f), 33f)),
		};

		/// <summary>
		/// A single key back to the default position and view at DEFAULT_FOV; isReturnDefault then
		/// hands control to the default camera.
		/// </summary>
		public static readonly EventCameraData CA_RETURN_DEFAULT = new EventCameraData(true,
			new Key(0.4f, Base.Default, Vector3.zero, Vector3.zero, DEFAULT_FOV));

		/// <summary>
		/// Each entry sits closer behind the acting unit with a narrower view, z from -6 to -2.5
		/// and FOV from 38 to 24; each has one key, so it eases from wherever the camera is over 1
		/// s.
		/// </summary>
		public static readonly EventCameraData[] CA_CHAIN_ZOOM = {
			new EventCameraData(false, new Key(1f, Base.MainUnit, new Vector3(0f, 2.5f, -6f), new Vector3(0f, 1f, 3f), 38f)),
			new EventCameraData(false, new Key(1f, Base.MainUnit, new Vector3(0f, 2.2f, -5f), new Vector3(0f, 1f, 3f), 35f)),
			new EventCameraData(false, new Key(1f, Base.MainUnit, new Vector3(0f, 2f, -4f), new Vector3(0f, 1f, 3f), 32f)),
			new EventCameraData(false, new Key(1f, Base.MainUnit, new Vector3(0f, 1.8f, -3.5f), new Vector3(0f, 1f, 3f), 29f)),
			new EventCameraData(false, new Key(1f, Base.MainUnit, new Vector3(0f, 1.6f, -3f), new Vector3(0f, 1f, 3f), 26f)),
			new EventCameraData(false, new Key(1f, Base.MainUnit, new Vector3(0f, 1.5f, -2.5f), new Vector3(0f, 1f, 3f), 24f)),
		};

		public static readonly EventCameraData CA_CHAIN_TARGET = new EventCameraData(false,
			new Key(0.5f, Base.Center, new Vector3(-3f, 3f, -5f), new Vector3(0f, 1f, 0f), 40f),
			new Key(1.5f, Base.Center, new Vector3(-2f, 2.5f, -4f), new Vector3(0f, 1f, 0f), 36f));

		public static readonly EventCameraData CA_SENTAI_COMBO_ZOOM = new EventCameraData(false,
			new Key(1f, Base.Default, new Vector3(0f, -1f, 4f), new Vector3(0f, -0.5f, 2f), 32f));

		public static readonly EventCameraData CA_RENGEKI_SHORT_START = new EventCameraData(false,
			new Key(0.5f, Base.MainUnit, new Vector3(-2.5f, 1.5f, -3f), new Vector3(0f, 1f, 3f), 35f),
			new Key(2f, Base.MainUnit, new Vector3(-1.5f, 1.2f, -2f), new Vector3(0f, 1f, 3f), 30f));

		/// <summary>
		/// The finish moves reset to the default camera when done, unlike CA_RENGEKI_SHORT_START
		/// above.
		/// </summary>
		public static readonly EventCameraData CA_RENGEKI_SHORT_FINISH = new EventCameraData(true,
			new Key(0.3f, Base.TargetUnit, new Vector3(0f, 2f, -4f), new Vector3(0f, 1f, 0f), 35f),
			new Key(1.5f, Base.TargetUnit, new Vector3(0f, 3f, -7f), new Vector3(0f, 1f, 0f), 40f));

		public static readonly EventCameraData CA_RENGEKI_LONG_FINISH = new EventCameraData(true,
			new Key(0.5f, Base.TargetUnit, new Vector3(3f, 1.5f, -3f), new Vector3(0f, 1f, 0f), 32f),
			new Key(2f, Base.TargetUnit, new Vector3(4f, 3f, -6f), new Vector3(0f, 1f, 0f), 40f));

		public static readonly EventCameraData CA_WIN_ZOOM_00 = new EventCameraData(false,
			new Key(1.5f, Base.MainUnit, new Vector3(0f, 1.5f, 3f), new Vector3(0f, 1.2f, 0f), 30f));

		public static readonly EventCameraData CA_WIN_ZOOM_01 = new EventCameraData(false,
			new Key(1.5f, Base.MainUnit, new Vector3(0f, 2f, 5f), new Vector3(0f, 1f, 0f), 38f));

		public static readonly EventCameraData CA_WIN_ZOOM_02 = new EventCameraData(false,
			new Key(2f, Base.MainUnit, new Vector3(0.5f, 1.4f, 2.5f), new Vector3(0f, 1.3f, 0f), 28f));

		/** 連撃（ロング）の追従カメラ **/
		public static readonly Vector3 CA_POS_RENGEKI_LONG_00 = new Vector3(-2f, 1.5f, -3f);
		/// <summary>
		/// Euler(10, 30, 0) tilts the view 10 degrees downward and turns it 30 degrees around the
		/// vertical axis.
		/// </summary>
		public static readonly Quaternion CA_ROT_RENGEKI_LONG_00 = Quaternion.Euler(10f, 30f, 0f);

		/** 復活演出の固定カメラ **/
		public static readonly Vector3 CA_POS_RESURRECTION = new Vector3(0f, 1.5f, -6f);
		public static readonly Quaternion CA_ROT_RESURRECTION = Quaternion.Euler(5f, 0f, 0f);

		/** 勝利時のズーム。人数が多いほど引く **/
		public static EventCameraData GetWinZoomCameraAnimation(int memberNum) {
			// Two or fewer members get CA_WIN_ZOOM_00; three or more get CA_WIN_ZOOM_01.
			return memberNum <= 2 ? CA_WIN_ZOOM_00 : CA_WIN_ZOOM_01;
		}

		/** 再生中のアニメーション（Start/Update/Stop 用） **/
		private static Player current;

		public static void StartCameraAnimation(EventCameraData data, BattleUnit mainUnit, BattleUnit targetUnit, float timeRate = 1f) {
			// Replaces any animation already playing; nothing moves until UpdateCameraAnimation is
			// called.
			current = new Player(data, mainUnit, targetUnit, timeRate);
		}

		/** 終わったら true **/
		public static bool UpdateCameraAnimation(float deltaTime) {
			// No player counts as finished, so callers can poll this after StopCameraAnimation or
			// before any start.
			if (current == null) {
				return true;
			}
			if (current.Update(deltaTime)) {
				current = null;
				return true;
			}
			return false;
		}

		public static void StopCameraAnimation() {
			// Drops the player without resetting the camera, so it stays where the last frame put
			// it.
			current = null;
		}

		/** CameraControl.SetEventCamera 等に渡すカメラの動き **/
		public static IEnumerator CameraAnimation(EventCameraData data, BattleUnit mainUnit, BattleUnit targetUnit, float timeRate = 1f) {
			// Separate from the static current player; each update uses
			// BattleTimeControl.WorldDeltaTime, the first one before any yield.
			Player player = new Player(data, mainUnit, targetUnit, timeRate);
			while (!player.Update(BattleTimeControl.WorldDeltaTime)) {
				yield return null;
			}
		}

		private class Player {
			private EventCameraData data;
			private BattleUnit mainUnit;
			private BattleUnit targetUnit;
			private float timeRate;
			private float time;
			private bool isStarted;
			private Vector3 startPosition;
			private Vector3 startLookAt;
			private float startFov;

			public Player(EventCameraData data, BattleUnit mainUnit, BattleUnit targetUnit, float timeRate) {
				this.data = data;
				this.mainUnit = mainUnit;
				this.targetUnit = targetUnit;
				// A non-positive rate falls back to 1; a rate of 2 doubles every key time and the
				// total length.
				this.timeRate = (0f < timeRate) ? timeRate : 1f;
			}

			public bool Update(float deltaTime) {
				CameraControl control = BattleManager.CameraControl;
				if (control == null || data == null || data.keys.Length == 0) {
					return true;
				}
				// Deferred to the first update so the starting pose is the camera at playback
				// time, not when the player was built.
				if (!isStarted) {
					isStarted = true;
					Quaternion rotation;
					control.GetFixedCameraTransform(out startPosition, out rotation);
					// Turns the current rotation into a look-at point 10 units ahead, the same
					// distance the default base point uses.
					startLookAt = startPosition + rotation * Vector3.forward * 10f;
					startFov = control.GetFieldOfView();
					control.SetFixedCamera();
				}
				time += deltaTime;

				Vector3 fromPosition = startPosition;
				Vector3 fromLookAt = startLookAt;
				float fromFov = startFov;
				float fromTime = 0f;
				Key key = null;
				// Finds the first key not yet reached, and each key already passed becomes the new
				// starting pose. Example: keys at 0.3 and 1.5 with time 0.9: key 0 is passed, so
				// rate is (0.9 - 0.3) / 1.2 = 0.5.
				for (int i = 0; i < data.keys.Length; i++) {
					key = data.keys[i];
					float keyTime = key.time * timeRate;
					// The last key is always applied, so after its time the rate clamps to 1 and
					// the camera holds the last pose.
					if (time < keyTime || i == data.keys.Length - 1) {
						// A key at or before the previous time, such as a first key at 0, gets
						// rate 1 instead of a division by zero.
						float rate = (keyTime <= fromTime) ? 1f : Mathf.Clamp01((time - fromTime) / (keyTime - fromTime));
						// Smoothstep easing: 0.5 stays 0.5 while 0.25 becomes 0.15625, so motion
						// starts and ends slowly.
						rate = rate * rate * (3f - 2f * rate);
						Apply(control,
							Vector3.Lerp(fromPosition, GetPosition(control, key, key.position, false), rate),
							Vector3.Lerp(fromLookAt, GetPosition(control, key, key.lookAt, true), rate),
							Mathf.Lerp(fromFov, key.fov, rate));
						break;
					}
					fromPosition = GetPosition(control, key, key.position, false);
					fromLookAt = GetPosition(control, key, key.lookAt, true);
					fromFov = key.fov;
					fromTime = keyTime;
				}

				// Finishes only after the scaled length; with a timeRate of 2 and a last key at
				// 1.5, that is 3 s.
				if (time < data.length * timeRate) {
					return false;
				}
				if (data.isReturnDefault) {
					control.ResetDefaultCamera();
				}
				return true;
			}

			private void Apply(CameraControl control, Vector3 position, Vector3 lookAt, float fov) {
				Vector3 forward = lookAt - position;
				// When position and look-at are within 0.01 of each other LookRotation has no
				// direction, so the default rotation is used.
				Quaternion rotation = (forward.sqrMagnitude < 0.0001f) ? control.defaultFixedRotation : Quaternion.LookRotation(forward);
				control.SetFixedCameraTransform(position, rotation);
				control.SetFieldOfView(fov);
			}

			/// <summary>
			/// Falls back from the target to the acting unit and finally to the default camera when
			/// a unit is null; Base.Default goes straight to the default camera.
			/// </summary>
			private Vector3 GetPosition(CameraControl control, Key key, Vector3 offset, bool isLookAt) {
				switch (key.basePoint) {
					case Base.MainUnit:
						if (mainUnit != null) {
							return mainUnit.transform.position + offset;
						}
						break;
					case Base.TargetUnit:
						if (targetUnit != null) {
							return targetUnit.transform.position + offset;
						}
						if (mainUnit != null) {
							return mainUnit.transform.position + offset;
						}
						break;
					case Base.Center:
						if (mainUnit != null && targetUnit != null) {
							return (mainUnit.transform.position + targetUnit.transform.position) * 0.5f + offset;
						}
						if (mainUnit != null) {
							return mainUnit.transform.position + offset;
						}
						break;
				}
				// 通常カメラ基準：position は位置のずれ、lookAt は注視点のずれ
				Vector3 basePosition = control.defaultFixedPosition;
				// For look-at offsets the default base is the point 10 units along the default
				// view, matching how startLookAt is built.
				if (isLookAt) {
					basePosition += control.defaultFixedRotation * Vector3.forward * 10f;
				}
				return basePosition + offset;
			}
		}
	}
}
