/*
 * Tints UI vertices from colorBottom at the lowest y to colorTop at the highest, multiplying with
 * each vertex's existing color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 文字・画像の頂点色に上から下へのグラデーションを掛ける
	/// </summary>
	public class GradientColor : BaseMeshEffect
	{
		public Color colorTop = Color.white;
		public Color colorBottom = Color.white;

		public override void ModifyMesh(VertexHelper vh)
		{
			int count = vh.currentVertCount;
			if (!IsActive() || count == 0)
			{
				return;
			}
			UIVertex vertex = new UIVertex();
			float top = float.MinValue;
			float bottom = float.MaxValue;
			for (int i = 0; i < count; i++)
			{
				vh.PopulateUIVertex(ref vertex, i);
				top = Mathf.Max(top, vertex.position.y);
				bottom = Mathf.Min(bottom, vertex.position.y);
			}
			float height = top - bottom;
			for (int i = 0; i < count; i++)
			{
				vh.PopulateUIVertex(ref vertex, i);
				// rate is 0 at the bottom and 1 at the top; a mesh with zero height uses colorTop
				// throughout.
				float rate = (height > 0f) ? (vertex.position.y - bottom) / height : 1f;
				Color color = Color.Lerp(colorBottom, colorTop, rate);
				vertex.color = (Color)vertex.color * color;
				vh.SetUIVertex(vertex, i);
			}
		}
	}
}
