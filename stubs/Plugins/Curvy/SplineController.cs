// Stands in for the Curvy spline plug-in: moves its object along a spline by relative position.
using UnityEngine;

namespace FluffyUnderware.Curvy.Controllers
{
	public class SplineController : MonoBehaviour
	{
		public CurvyUISpline Spline;

		private float position = 0f;

		/// <summary>Relative position on the spline, 0 to 1; setting it places the object there.</summary>
		public float Position
		{
			get { return position; }
			set
			{
				position = Mathf.Clamp01(value);
				if (Spline != null && Spline.ControlPointCount > 0) transform.localPosition = Spline.Interpolate(position);
			}
		}
	}
}
