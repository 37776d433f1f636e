// Stands in for the Curvy spline plug-in: a UI spline kept as its control points, walked as a polyline.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
	public class CurvyUISpline : MonoBehaviour
	{
		private readonly List<Vector3> controlPoints = new List<Vector3>();

		public int ControlPointCount
		{
			get { return controlPoints.Count; }
		}

		public void Add(params Vector3[] points)
		{
			controlPoints.AddRange(points);
		}

		public void Clear()
		{
			controlPoints.Clear();
		}

		/// <summary>Local position at tf (0 = first control point, 1 = last), evenly by length.</summary>
		public Vector3 Interpolate(float tf)
		{
			if (controlPoints.Count == 0) return Vector3.zero;
			float length = 0f;
			for (int i = 1; i < controlPoints.Count; i++) length += Vector3.Distance(controlPoints[i - 1], controlPoints[i]);
			float left = Mathf.Clamp01(tf) * length;
			for (int i = 1; i < controlPoints.Count; i++)
			{
				float segment = Vector3.Distance(controlPoints[i - 1], controlPoints[i]);
				if (left <= segment && segment > 0f) return controlPoints[i - 1] + (controlPoints[i] - controlPoints[i - 1]) * (left / segment);
				left -= segment;
			}
			return controlPoints[controlPoints.Count - 1];
		}
	}
}
