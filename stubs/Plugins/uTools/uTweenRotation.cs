// Stands in for the uTools tween plug-in: turns its object's Transform.localEulerAngles.
using UnityEngine;

namespace uTools
{
	public class uTweenRotation : uTweener
	{
		public Vector3 from = Vector3.zero;
		public Vector3 to = Vector3.zero;

		public Vector3 value
		{
			get { return transform.localEulerAngles; }
			set { transform.localEulerAngles = value; }
		}

		protected override void OnUpdate(float value, bool isFinished)
		{
			this.value = from + (to - from) * value;
		}
	}
}
