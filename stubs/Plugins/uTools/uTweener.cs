// Stands in for the uTools tween plug-in: the tween base, played over the engine's (simulated) frame time.
using UnityEngine;
using UnityEngine.Events;

namespace uTools
{
	public abstract class uTweener : MonoBehaviour
	{
		public EaseType easeType = EaseType.none;
		public LoopStyle loopStyle = LoopStyle.Once;
		/// <summary>Shapes the play when easeType is none; linear when not set.</summary>
		public AnimationCurve animationCurve;
		public float delay = 0f;
		public float duration = 1f;
		public bool ignoreTimeScale = false;
		public UnityEvent onFinished = new UnityEvent();
		/// <summary>Called with the eased value (0..1) and whether the play has ended, each time a value is written.</summary>
		public OnUpdateEvent onUpdateEvent = new OnUpdateEvent();

		[System.Serializable]
		public class OnUpdateEvent : UnityEvent<float, bool>
		{
		}

		private float mFactor = 0f;
		private int mDirection = 1;
		private bool mStarted = false;
		private float mDelayLeft = 0f;
		private bool mPaused = false;

		/// <summary>Time fraction of the play, 0 at the start and 1 at the end (before easing).</summary>
		public float factor
		{
			get { return mFactor; }
			set { mFactor = Mathf.Clamp01(value); }
		}

		protected virtual void Update()
		{
			if (mPaused) return;

			float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
			if (!mStarted)
			{
				mStarted = true;
				mDelayLeft = delay;
			}
			if (mDelayLeft > 0f)
			{
				mDelayLeft -= delta;
				if (mDelayLeft > 0f) return;
				delta = -mDelayLeft;
				mDelayLeft = 0f;
			}

			float step = duration > 0f ? delta / duration : 1f;
			mFactor += step * mDirection;

			if (loopStyle == LoopStyle.Loop)
			{
				if (mFactor > 1f) mFactor -= (float)System.Math.Floor(mFactor);
				else if (mFactor < 0f) mFactor += (float)System.Math.Ceiling(-mFactor);
			}
			else if (loopStyle == LoopStyle.PingPong)
			{
				if (mFactor > 1f)
				{
					mFactor = 1f - (mFactor - (float)System.Math.Floor(mFactor));
					mDirection = -1;
				}
				else if (mFactor < 0f)
				{
					mFactor = -mFactor - (float)System.Math.Floor(-mFactor);
					mDirection = 1;
				}
			}

			if (loopStyle == LoopStyle.Once && (duration <= 0f || (mDirection > 0 ? mFactor >= 1f : mFactor <= 0f)))
			{
				mFactor = Mathf.Clamp01(mFactor);
				Sample(mFactor, true);
				mStarted = false;
				enabled = false;
				if (onFinished != null) onFinished.Invoke();
			}
			else
			{
				Sample(mFactor, false);
			}
		}

		/// <summary>Writes the value at the given time fraction, eased by easeType (or animationCurve when none).</summary>
		public void Sample(float time, bool isFinished)
		{
			float t = Mathf.Clamp01(time);
			float value = easeType == EaseType.none
				? (animationCurve != null ? animationCurve.Evaluate(t) : t)
				: EaseManager.EasingFromType(0f, 1f, t, easeType);
			OnUpdate(value, isFinished);
			if (onUpdateEvent != null) onUpdateEvent.Invoke(value, isFinished);
		}

		protected abstract void OnUpdate(float value, bool isFinished);

		public void Play(PlayDirection dir = PlayDirection.Forward)
		{
			if (dir == PlayDirection.Toggle) mDirection = -mDirection;
			else mDirection = (int)dir;
			mPaused = false;
			enabled = true;
		}

		/// <summary>Plays again from the beginning of the given direction, delay included.</summary>
		public void RePlay(PlayDirection dir = PlayDirection.Forward)
		{
			if (dir == PlayDirection.Toggle) dir = mDirection > 0 ? PlayDirection.Reverse : PlayDirection.Forward;
			mDirection = (int)dir;
			Reset();
			Play(dir);
		}

		/// <summary>Goes back to the beginning of the current direction and writes that value.</summary>
		public void Reset()
		{
			ResetTimeBeforePlay();
			Sample(mFactor, false);
		}

		/// <summary>Rewinds the time to the beginning of the current direction (delay included); the value follows on the next frame.</summary>
		public void ResetTimeBeforePlay()
		{
			mStarted = false;
			mPaused = false;
			mFactor = mDirection < 0 ? 1f : 0f;
		}

		/// <summary>Stops where it stands, without finishing.</summary>
		public void Stop()
		{
			mStarted = false;
			mPaused = false;
			enabled = false;
		}

		public void Pause()
		{
			mPaused = true;
		}

		public void Resume()
		{
			mPaused = false;
		}

		public void SetCurrentValueToStart()
		{
			Sample(0f, false);
		}

		/// <summary>Adds the tween to the object when it lacks one and plays it forward from the start.</summary>
		protected static T Begin<T>(GameObject go, float duration, float delay) where T : uTweener
		{
			T tween = go.GetComponent<T>();
			if (tween == null) tween = go.AddComponent<T>();
			tween.duration = duration;
			tween.delay = delay;
			tween.loopStyle = LoopStyle.Once;
			tween.mDirection = 1;
			tween.mStarted = false;
			tween.mPaused = false;
			tween.mFactor = 0f;
			tween.enabled = true;
			return tween;
		}
	}
}
