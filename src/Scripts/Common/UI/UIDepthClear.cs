/*
 * Draws one white quad that fills this Graphic's rect, with uv0 running 0 to 1 across the corners
 * and uv1 holding each corner's local position.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
public class UIDepthClear : Graphic
{
	public float resetDepth;
	
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();

		UIVertex _v1 = UIVertex.simpleVert; 
		_v1.position = new Vector3(rectTransform.rect.xMin, rectTransform.rect.yMin); 
		_v1.color = Color.white;
		_v1.uv0 = new Vector2(0f,0f);
		_v1.uv1 = _v1.position;


		UIVertex _v2 = UIVertex.simpleVert;
		_v2.position = new Vector3(rectTransform.rect.xMax, rectTransform.rect.yMin);
		_v2.color = Color.white;
		_v2.uv0 = new Vector2(1f,0f); 
		_v2.uv1 = _v2.position;


		UIVertex _v3 = UIVertex.simpleVert;
		_v3.position = new Vector3(rectTransform.rect.xMax, rectTransform.rect.yMax);
		_v3.color = Color.white;
		_v3.uv0 = new Vector2(1f,1f); 
		_v3.uv1 = _v3.position;


		UIVertex _v4 = UIVertex.simpleVert;
		_v4.position = new Vector3(rectTransform.rect.xMin, rectTransform.rect.yMax);
		_v4.color = Color.white;
		_v4.uv0 = new Vector2(0f,1f); 
		_v4.uv1 = _v4.position;
		// The corners go around the rect in this order: bottom-left, top-left, top-right,
		// bottom-right.
		vh.AddUIVertexQuad(new UIVertex[]{_v1,_v4,_v3,_v2});

	}
}
