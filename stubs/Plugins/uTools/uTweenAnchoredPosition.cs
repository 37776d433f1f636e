// Stands in for the uTools tween plug-in: moves its object's RectTransform.anchoredPosition.
using UnityEngine;

namespace uTools
{
	public class uTweenAnchoredPosition : uTweener
	{
		public Vector2 from = Vector2.zero;
		public Vector2 to = Vector2.zero;

		private RectTransform rectTransform;

		public Vector2 value
		{
			get { return Target.anchoredPosition; }
			set { Target.anchoredPosition = value; }
		}

		private RectTransform Target
		{
			get
			{
				if (rectTransform == null) rectTransform = GetComponent<RectTransform>();
				return rectTransform;
			}
		}

		protected override void OnUpdate(float value, bool isFinished)
		{
			if (Target == null) return;
			this.value = from + (to - from) * value;
		}

		public static uTweenAnchoredPosition Begin(GameObject go, Vector2 from, Vector2 to, float duration = 1f, float delay = 0f)
		{
			uTweenAnchoredPosition tween = Begin<uTweenAnchoredPosition>(go, duration, delay);
			tween.from = from;
			tween.to = to;
			tween.Sample(0f, false);
			return tween;
		}
	}
}
