// Stands in for the uTools tween plug-in: moves its object's Transform.localPosition.
using UnityEngine;

namespace uTools
{
	public class uTweenPosition : uTweener
	{
		public Vector3 from = Vector3.zero;
		public Vector3 to = Vector3.zero;

		public Vector3 value
		{
			get { return transform.localPosition; }
			set { transform.localPosition = value; }
		}

		protected override void OnUpdate(float value, bool isFinished)
		{
			this.value = from + (to - from) * value;
		}
	}
}
