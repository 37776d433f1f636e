// Stands in for the Unity engine (UnityEngine.dll): canvases and canvas groups.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool overrideSorting { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public bool isRootCanvas { get { Transform p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null)
					{
						root = c;
					}
				}
				return root;
			}
		}

		/// <summary>
		/// This stub's body is empty, so calling it updates nothing; in Unity it forces every
		/// canvas to update its content at once.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	// Holds what the UI hands it for drawing; nothing is drawn.
	public sealed class CanvasRenderer : Component
	{
		readonly List<Material> materials = new List<Material>();
		readonly List<Material> popMaterials = new List<Material>();
		float alpha = 1f;
		Color color = Color.white;
		Mesh mesh;

		public int materialCount { get { return materials.Count; } set { Resize(materials, value); } }
		public int popMaterialCount { get { return popMaterials.Count; } set { Resize(popMaterials, value); } }
		public bool cull { get; set; }

		static void Resize(List<Material> list, int count)
		{
			while (list.Count > count)
			{
				list.RemoveAt(list.Count - 1);
			}
			while (list.Count < count)
			{
				list.Add(null);
			}
		}

		public void SetAlpha(float alpha) { this.alpha = alpha; }
		public float GetAlpha() { return alpha; }
		public void SetColor(Color color) { this.color = color; }
		public Color GetColor() { return color; }
		public void SetMesh(Mesh mesh) { this.mesh = mesh; }

		public void SetMaterial(Material material, int index)
		{
			if (index >= materials.Count)
			{
				Resize(materials, index + 1);
			}
			materials[index] = material;
		}

		public Material GetMaterial(int index) { return index < materials.Count ? materials[index] : null; }

		public void SetPopMaterial(Material material, int index)
		{
			if (index >= popMaterials.Count)
			{
				Resize(popMaterials, index + 1);
			}
			popMaterials[index] = material;
		}

		public Material GetPopMaterial(int index) { return index < popMaterials.Count ? popMaterials[index] : null; }

		public void Clear()
		{
			mesh = null;
			materials.Clear();
			popMaterials.Clear();
		}
	}

	public static class RectTransformUtility
	{
		// The screen point meets the rectangle's plane along the camera's ray (straight on for an overlay canvas).
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = screenPoint;
			if (rect == null)
			{
				return false;
			}
			// With no camera this stub returns the screen point unchanged, with z 0, whatever the
			// rectangle's position or rotation; Unity instead casts a forward ray from the screen
			// point and meets it with the rectangle's plane, so a tilted or offset rectangle gives
			// a different point there.
			if (cam == null)
			{
				return true;
			}
			Vector3 normal = rect.rotation * Vector3.back;
			Vector3 origin = cam.orthographic ? cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f)) : cam.transform.position;
			Vector3 dir = cam.orthographic ? cam.transform.rotation * Vector3.forward : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1f)) - origin;
			float denom = Vector3.Dot(dir, normal);
			if (Mathf.Abs(denom) < 1E-06f)
			{
				return false;
			}
			float t = Vector3.Dot(rect.position - origin, normal) / denom;
			if (t < 0f)
			{
				return false;
			}
			worldPoint = origin + dir * t;
			return true;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 world;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
			{
				return false;
			}
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}

		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local;
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
		}
	}
}
