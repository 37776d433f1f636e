// Stands in for the uTools tween plug-in: fades the alpha of its object's CanvasGroup, Graphic or renderer.
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
	public class uTweenAlpha : uTweener
	{
		public float from = 0f;
		public float to = 1f;

		private CanvasGroup canvasGroup;
		private Graphic graphic;
		private Renderer rendererTarget;

		public float value
		{
			get
			{
				FindTarget();
				if (canvasGroup != null) return canvasGroup.alpha;
				if (graphic != null) return graphic.color.a;
				if (rendererTarget != null) return rendererTarget.material.color.a;
				return 1f;
			}
			set
			{
				FindTarget();
				if (canvasGroup != null)
				{
					canvasGroup.alpha = value;
				}
				else if (graphic != null)
				{
					Color c = graphic.color;
					c.a = value;
					graphic.color = c;
				}
				else if (rendererTarget != null)
				{
					Color c = rendererTarget.material.color;
					c.a = value;
					rendererTarget.material.color = c;
				}
			}
		}

		private void FindTarget()
		{
			if (canvasGroup != null || graphic != null || rendererTarget != null) return;
			canvasGroup = GetComponent<CanvasGroup>();
			if (canvasGroup == null) graphic = GetComponent<Graphic>();
			if (canvasGroup == null && graphic == null) rendererTarget = GetComponent<Renderer>();
		}

		protected override void OnUpdate(float value, bool isFinished)
		{
			this.value = from + (to - from) * value;
		}

		public static uTweenAlpha Begin(GameObject go, float duration, float delay, float from, float to)
		{
			uTweenAlpha tween = Begin<uTweenAlpha>(go, duration, delay);
			tween.from = from;
			tween.to = to;
			tween.Sample(0f, false);
			return tween;
		}
	}
}
