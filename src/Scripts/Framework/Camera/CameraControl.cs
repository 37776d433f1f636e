/*
 * Places the main camera under one of three parent transforms (a fixed root, a follow offset, or
 * an animated event root) and keeps its field of view converted through CameraFieldViewControl.
 * The default mode picks either the fixed pose or a random clip from a list, played through an
 * override controller's "Camera" slot; Update starts a new clip each time the current one ends.
 * LateUpdate steps an event coroutine when one is set and otherwise copies the follow target's
 * pose. Awake must run first, since the isInit flag holds back resets until the override
 * controller exists. CameraFollow separately keeps a transform at a fixed offset from a target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sentai
{
  /// <summary>
  /// カメラを制御するクラス
  /// </summary>
  public class CameraControl : CustomMonoBehaviour
  {
    public enum ControlMode
    {
      FixedCamera, //指定カメラ
      FollowCamera, //追従カメラ
      DefaultAnimationCamera, //デフォルトのアニメーションカメラ
    };

    public enum DefaultCameraMode
    {
      FixedCamera,
      AnimationCamera,
    };


    [SerializeField]
    Camera mainCamera;
    [SerializeField]
    Animator cameraAnimator;

    [SerializeField]
    Transform fixedCameraRoot;
    [SerializeField]
    Transform followCameraRoot;
    [SerializeField]
    Transform followCameraOffset;
    [SerializeField]
    Transform eventCameraRoot;

    // ポストエフェクト類
    [SerializeField]
    CrossfadeScreen crossfade;
    [SerializeField]
    PostEffectManager _postEffect;
    public PostEffectManager postEffect { get { return _postEffect; } }
    [SerializeField]
    CameraShake _shake;
    public CameraShake shake { get { return _shake; } }

    /// <summary>
    /// ダンジョンで使用出来るカメラアニメーション
    /// </summary>
    [SerializeField]
    List<AnimationClip> defaultCameraAnimations;

    /// <summary>
    /// EditorDebug中に強制でこのアニメを使う場合
    /// </summary>
    [SerializeField]
    AnimationClip editCameraAnimation;

    #region private
    /// <summary>
    /// Wraps the animator's own controller so the clip in its "Camera" slot can be swapped at
    /// runtime without touching the base asset.
    /// </summary>
    AnimatorOverrideController overrideController;

    /// <summary>
    /// Kept unconverted; every use passes it through GetHorizontalFov before it reaches the camera.
    /// </summary>
    public float defaultFieldOfView { get; private set; }
    public Vector3 defaultFixedPosition { get; private set; }
    public Quaternion defaultFixedRotation { get; private set; }

    Transform followTransform;
    IEnumerator eventCamera;

    DefaultCameraMode defaultCameraMode;
    ControlMode controlMode;
    float eventCameraTime;
    float eventCameraSpf = 1.0f / 60.0f;
    float eventCameraSpeed = 0.5f;

    bool isInit;
    #endregion


    void Awake()
    {
      defaultFieldOfView = mainCamera.fieldOfView;
      mainCamera.fieldOfView = CameraFieldViewControl.GetHorizontalFov(defaultFieldOfView);
      overrideController = new AnimatorOverrideController();
      overrideController.runtimeAnimatorController = cameraAnimator.runtimeAnimatorController;
      cameraAnimator.runtimeAnimatorController = overrideController;
      cameraAnimator.Rebind();

      defaultFixedPosition = fixedCameraRoot.position;
      defaultFixedRotation = fixedCameraRoot.rotation;

      ResetDefaultCamera();

      isInit = true;
    }

    public Camera GetCamera()
    {
      return mainCamera;
    }

    /// <summary>
    /// When an edit clip is set, the mode is forced to AnimationCamera and every call resets.
    /// Otherwise a reset only happens when the mode actually changes. Before Awake, only the field
    /// changes, and Awake applies it.
    /// </summary>
    public void SetDefaultCameraMode(DefaultCameraMode mode)
    {
      //強制モードが有れば切り替え
      if (editCameraAnimation != null)
      {
        //切り替えないけどリセットは掛ける
        defaultCameraMode = DefaultCameraMode.AnimationCamera;
        if (isInit)
        {
          ResetDefaultCamera();
        }
      }
      else if (defaultCameraMode != mode)
      {
        //それ以外の場合は通常の挙動
        defaultCameraMode = mode;
        if (isInit)
        {
          ResetDefaultCamera();
        }
      }
    }

    /// <summary>
    /// The fov is stored after the first overload may already have reset, so in animation mode it
    /// only reaches the camera on the next reset, for example when Update starts the next clip.
    /// </summary>
    public void SetDefaultCameraMode(DefaultCameraMode mode, Vector3 position, Quaternion rotation, float fov)
    {
      SetDefaultCameraMode(mode);
      defaultFieldOfView = fov;
      if (mode == DefaultCameraMode.FixedCamera)
      {
        defaultFixedPosition = position;
        defaultFixedRotation = rotation;
        if (isInit)
        {
          ResetDefaultCamera();
        }
      }
    }

    public void SetEventCamera(IEnumerator eventCamera)
    {
      this.eventCamera = eventCamera;
    }

    public void ResetDefaultCamera()
    {
      switch (defaultCameraMode)
      {
        case DefaultCameraMode.FixedCamera:
          SetFixedCamera();
          break;
        case DefaultCameraMode.AnimationCamera:
          SetRandomDefaultCameraAnimation();
          break;
      }

      // Clearing this stops any running event sequence, so a reset always hands control back to
      // the default camera.
      eventCamera = null;
    }

    public void SetRandomDefaultCameraAnimation()
    {

      AnimationClip clip = null;
      if (editCameraAnimation != null)
      {
        clip = editCameraAnimation;
      }
      else
      {
        int befor = defaultCameraAnimations.IndexOf(overrideController["Camera"]);
        // The previous clip is excluded from the draw. With 4 clips and the previous at index 2,
        // Range(0,3) gives 0 to 2 and the next line shifts 2 to 3, so the result is 0, 1 or 3.
        // With one clip, it simply repeats.
        int idx = Random.Range(0, defaultCameraAnimations.Count - (befor > -1 ? 1 : 0));
        if (befor > -1 && idx >= befor && defaultCameraAnimations.Count > 1) { idx++; }

        clip = defaultCameraAnimations[idx];
      }

      controlMode = ControlMode.DefaultAnimationCamera;
      overrideController["Camera"] = clip;

      // The camera is zeroed under the event root and the root itself is reset, so the clip
      // animates from a clean origin.
      mainCamera.transform.parent = eventCameraRoot;
      mainCamera.transform.localPosition = Vector3.zero;
      mainCamera.transform.localRotation = Quaternion.identity;
      eventCameraRoot.localPosition = Vector3.zero;
      eventCameraRoot.localRotation = Quaternion.identity;
      // Rebind before Play makes the animator pick up the newly assigned clip and start it from
      // the beginning.
      cameraAnimator.Rebind();
      cameraAnimator.Play("Camera");

      mainCamera.fieldOfView = CameraFieldViewControl.GetHorizontalFov(defaultFieldOfView);
    }

    public void SetFixedCamera()
    {
      controlMode = ControlMode.FixedCamera;
      overrideController["Camera"] = null;

      fixedCameraRoot.position = defaultFixedPosition;
      fixedCameraRoot.rotation = defaultFixedRotation;

      mainCamera.transform.parent = fixedCameraRoot;
      mainCamera.transform.localPosition = Vector3.zero;
      mainCamera.transform.localRotation = Quaternion.identity;

      mainCamera.fieldOfView = CameraFieldViewControl.GetHorizontalFov(defaultFieldOfView);
    }

    public void SetFixedCameraTransform(Vector3 position, Quaternion rotation)
    {
      // Ignored outside fixed mode, and the next SetFixedCamera puts back the stored defaults
      // anyway.
      if (controlMode == ControlMode.FixedCamera)
      {
        fixedCameraRoot.position = position;
        fixedCameraRoot.rotation = rotation;
      }
    }

    public void SetFieldOfView( float fov )
    {
      mainCamera.fieldOfView = CameraFieldViewControl.GetHorizontalFov(fov);
    }

    public void GetFixedCameraTransform(out Vector3 position, out Quaternion rotation)
    {
      position = fixedCameraRoot.position;
      rotation = fixedCameraRoot.rotation;
    }

    public float GetFieldOfView()
    {
      // Converts back with GetVerticalFov, so the caller gets the same form of value that
      // SetFieldOfView and the defaults take.
      return CameraFieldViewControl.GetVerticalFov(mainCamera.fieldOfView);
    }


    public void SetFollowCamera(Transform follow, Vector3 position, Quaternion rotation)
    {
      if( follow == null ) {
        return;
      }

      controlMode = ControlMode.FollowCamera;

      followTransform = follow;

      overrideController["Camera"] = null;
      mainCamera.transform.parent = followCameraOffset;
      mainCamera.transform.localPosition = Vector3.zero;
      mainCamera.transform.localRotation = Quaternion.identity;
      followCameraOffset.localPosition = position;
      followCameraOffset.localRotation = rotation;

      mainCamera.fieldOfView = CameraFieldViewControl.GetHorizontalFov(defaultFieldOfView);

      // Runs LateUpdate at once so the root jumps to the target this frame. If an event coroutine
      // is set, this call steps it instead.
      LateUpdate();
    }

    public void SetFollowOffset(Vector3 position, Quaternion rotation)
    {
      if (controlMode == ControlMode.FollowCamera)
      {
        followCameraOffset.localPosition = position;
        followCameraOffset.localRotation = rotation;
      }
    }

    public void Crossfade(float time = 0.5f)
    {
      crossfade.Crossfade(CrossfadeScreen.BlendMode.AlphaBlend, time);
    }

    void Update()
    {
      // The parent check skips cycling once the camera has been moved off eventCameraRoot.
      if (controlMode == ControlMode.DefaultAnimationCamera && mainCamera.transform.parent == eventCameraRoot)
      {
        // Tying speed to the world time scale makes the clip slow or pause with the game. A scale
        // of 0 also stops the end check from ever passing.
        cameraAnimator.speed = BattleTimeControl.WorldTotalTimeScale;
        //アニメーションが終わったら次のアニメを開始させる
        if (cameraAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
        {
          SetRandomDefaultCameraAnimation();
        }
      }
    }

    void LateUpdate()
    {
      // An event coroutine takes precedence over following, and it advances one step per frame.
      // Once it finishes, following resumes on the next frame.
      if (eventCamera != null)
      {
        //イベントカメラが動いて居る場合
        if (!eventCamera.MoveNext())
        {
          eventCamera = null;
        }
      }
      else if (controlMode == ControlMode.FollowCamera)
      {
        //通常のフォローカメラ
        followCameraRoot.position = followTransform.position;
        followCameraRoot.rotation = followTransform.rotation;
      }
    }
  }


  /// <summary>
  /// Records the offset between itself and the target once, then keeps that offset as the target
  /// moves.
  /// </summary>
  public class CameraFollow : MonoBehaviour
  {
    public Transform target;
    public float smoothing = 5f;
    Vector3 offset;
    bool isInit;

    void Start()
    {
      Init();
    }

    void Init()
    {
      if (target != null)
      {
        // If the target is null at Start, LateUpdate retries this every frame until one is
        // assigned, skipping movement on those frames.
        offset = transform.position - target.position;
        isInit = true;
      }
    }

    void LateUpdate()
    {
      if (!isInit) { Init(); return; }
      if (target != null)
      {
        Vector3 pos = target.position + offset;
        // With t of 1.0, Lerp returns pos itself, so the position snaps to target plus offset each
        // frame.
        transform.position = Vector3.Lerp(transform.position, pos, 1.0f);
      }
    }
  }
}
