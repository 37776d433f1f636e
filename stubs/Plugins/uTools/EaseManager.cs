// Stands in for the uTools tween plug-in: the easing equations behind EaseType.
using UnityEngine;

namespace uTools
{
	public static class EaseManager
	{
		/// <summary>Value between start and end at time fraction t (0..1), eased by type.</summary>
		public static float EasingFromType(float start, float end, float t, EaseType type)
		{
			return start + (end - start) * Ease(Mathf.Clamp01(t), type);
		}

		private static float Ease(float t, EaseType type)
		{
			const float back = 1.70158f;
			switch (type)
			{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad: return InOut(t, x => x * x);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return Out(t, x => x * x * x);
			case EaseType.easeInOutCubic: return InOut(t, x => x * x * x);
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeOutQuart: return Out(t, x => x * x * x * x);
			case EaseType.easeInOutQuart: return InOut(t, x => x * x * x * x);
			case EaseType.easeInQuint: return t * t * t * t * t;
			case EaseType.easeOutQuint: return Out(t, x => x * x * x * x * x);
			case EaseType.easeInOutQuint: return InOut(t, x => x * x * x * x * x);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
			case EaseType.easeInOutSine: return 0.5f * (1f - Mathf.Cos(t * Mathf.PI));
			case EaseType.easeInExpo: return ExpoIn(t);
			case EaseType.easeOutExpo: return Out(t, ExpoIn);
			case EaseType.easeInOutExpo: return InOut(t, ExpoIn);
			case EaseType.easeInCirc: return CircIn(t);
			case EaseType.easeOutCirc: return Out(t, CircIn);
			case EaseType.easeInOutCirc: return InOut(t, CircIn);
			case EaseType.spring:
				return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			case EaseType.easeInBounce: return 1f - BounceOut(1f - t);
			case EaseType.easeOutBounce: return BounceOut(t);
			case EaseType.easeInOutBounce: return InOut(t, x => 1f - BounceOut(1f - x));
			case EaseType.easeInBack: return t * t * ((back + 1f) * t - back);
			case EaseType.easeOutBack: return Out(t, x => x * x * ((back + 1f) * x - back));
			case EaseType.easeInOutBack: return InOut(t, x => x * x * ((back * 1.525f + 1f) * x - back * 1.525f));
			case EaseType.easeInElastic: return ElasticIn(t);
			case EaseType.easeOutElastic: return Out(t, ElasticIn);
			case EaseType.easeInOutElastic: return InOut(t, ElasticIn);
			case EaseType.punch:
				// Swings out and settles back where it started.
				if (t <= 0f || t >= 1f) return 0f;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin(t * 2f * Mathf.PI / 0.3f);
			default: return t;
			}
		}

		private static float Out(float t, System.Func<float, float> easeIn)
		{
			return 1f - easeIn(1f - t);
		}

		private static float InOut(float t, System.Func<float, float> easeIn)
		{
			return t < 0.5f ? 0.5f * easeIn(t * 2f) : 1f - 0.5f * easeIn((1f - t) * 2f);
		}

		private static float ExpoIn(float t)
		{
			return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
		}

		private static float CircIn(float t)
		{
			return 1f - Mathf.Sqrt(1f - t * t);
		}

		private static float ElasticIn(float t)
		{
			if (t <= 0f || t >= 1f) return t;
			return -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
		}

		private static float BounceOut(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}
}
