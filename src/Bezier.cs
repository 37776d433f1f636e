using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// 3次ベジェ曲線. p1 は始点 p0 からの、p2 は終点 p3 からの制御点の相対位置.
	/// </summary>
	public class Bezier
	{
		public Vector3 p0;
		public Vector3 p1;
		public Vector3 p2;
		public Vector3 p3;

		public Bezier(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
		{
			p0 = v0;
			p1 = v1;
			p2 = v2;
			p3 = v3;
		}

		/// <summary>
		/// t (0～1) の位置を取得する
		/// </summary>
		public Vector3 GetPointAtTime(float t)
		{
			// Control points are stored as offsets, so each is added to the end it belongs to. At
			// t=0.5 the weights are 0.125, 0.375, 0.375 and 0.125.
			Vector3 b0 = p0;
			Vector3 b1 = p0 + p1;
			Vector3 b2 = p3 + p2;
			Vector3 b3 = p3;
			float u = 1f - t;
			return (u * u * u) * b0 + (3f * u * u * t) * b1 + (3f * u * t * t) * b2 + (t * t * t) * b3;
		}
	}
}
