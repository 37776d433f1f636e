// Stands in for the uTools tween plug-in: tints its object's Graphic (or renderer material) colour.
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
	public class uTweenColor : uTweener
	{
		public Color from = Color.white;
		public Color to = Color.white;

		private Graphic graphic;
		private Renderer rendererTarget;

		public Color value
		{
			get
			{
				FindTarget();
				if (graphic != null) return graphic.color;
				if (rendererTarget != null) return rendererTarget.material.color;
				return Color.white;
			}
			set
			{
				FindTarget();
				if (graphic != null) graphic.color = value;
				else if (rendererTarget != null) rendererTarget.material.color = value;
			}
		}

		private void FindTarget()
		{
			if (graphic != null || rendererTarget != null) return;
			graphic = GetComponent<Graphic>();
			if (graphic == null) rendererTarget = GetComponent<Renderer>();
		}

		protected override void OnUpdate(float value, bool isFinished)
		{
			this.value = new Color(from.r + (to.r - from.r) * value, from.g + (to.g - from.g) * value,
				from.b + (to.b - from.b) * value, from.a + (to.a - from.a) * value);
		}
	}
}
