// Stands in for the uTools tween plug-in: scales its object's Transform.localScale.
using UnityEngine;

namespace uTools
{
	public class uTweenScale : uTweener
	{
		public Vector3 from = Vector3.zero;
		public Vector3 to = Vector3.one;

		public Vector3 value
		{
			get { return transform.localScale; }
			set { transform.localScale = value; }
		}

		protected override void OnUpdate(float value, bool isFinished)
		{
			this.value = from + (to - from) * value;
		}

		public static uTweenScale Begin(GameObject go, Vector3 from, Vector3 to, float duration = 1f, float delay = 0f)
		{
			uTweenScale tween = Begin<uTweenScale>(go, duration, delay);
			tween.from = from;
			tween.to = to;
			tween.Sample(0f, false);
			return tween;
		}
	}
}
