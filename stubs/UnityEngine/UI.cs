// Stands in for the Unity engine (UnityEngine.dll): the uGUI components, kept as data holders.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

	public interface ICanvasElement
	{
		Transform transform { get; }
		void Rebuild(CanvasUpdate executing);
	}

	public interface IMaskable
	{
		void RecalculateMasking();
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Color32 color;
		public Vector2 uv0;
		public Vector2 uv1;
		public Vector4 tangent;

		public static UIVertex simpleVert = new UIVertex { position = Vector3.zero, normal = Vector3.back, tangent = new Vector4(1f, 0f, 0f, -1f), color = new Color32(255, 255, 255, 255) };
	}

	public class VertexHelper : IDisposable
	{
		readonly List<UIVertex> vertices = new List<UIVertex>();
		readonly List<int> indices = new List<int>();

		public int currentVertCount { get { return vertices.Count; } }
		public int currentIndexCount { get { return indices.Count; } }

		public void Clear()
		{
			vertices.Clear();
			indices.Clear();
		}

		public void AddVert(UIVertex v) { vertices.Add(v); }

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			indices.Add(idx0);
			indices.Add(idx1);
			indices.Add(idx2);
		}

		public void AddUIVertexQuad(UIVertex[] verts)
		{
			int start = vertices.Count;
			for (int i = 0; i < 4; i++)
			{
				AddVert(verts[i]);
			}
			AddTriangle(start, start + 1, start + 2);
			AddTriangle(start + 2, start + 3, start);
		}

		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = vertices[i]; }
		public void SetUIVertex(UIVertex vertex, int i) { vertices[i] = vertex; }

		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in indices)
			{
				stream.Add(vertices[i]);
			}
		}

		public void Dispose() { Clear(); }
	}

	// Nothing draws: a graphic keeps its values; its mesh is built when Rebuild is called.
	[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour, ICanvasElement
	{
		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		internal bool verticesDirty;
		internal bool materialDirty;

		static Material s_DefaultUI;
		public static Material defaultGraphicMaterial { get { return s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default"))); } }

		public virtual Color color { get { return m_Color; } set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public virtual Material material { get { return m_Material != null ? m_Material : defaultGraphicMaterial; } set { if (m_Material != value) { m_Material = value; SetMaterialDirty(); } } }
		public virtual Material materialForRendering { get { return material; } }
		public virtual Texture mainTexture { get { return material != null ? material.mainTexture : null; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

		public virtual void SetAllDirty()
		{
			SetVerticesDirty();
			SetMaterialDirty();
		}

		/// <summary>
		/// This only sets a flag. Unity also queues the graphic for the next canvas rebuild, but
		/// here Rebuild runs only when something calls it.
		/// </summary>
		public virtual void SetVerticesDirty() { verticesDirty = true; }
		public virtual void SetMaterialDirty() { materialDirty = true; }
		/// <summary>
		/// Empty in this stub, whereas Unity marks the layout for rebuild here.
		/// </summary>
		public virtual void SetLayoutDirty() { }

		protected override void OnEnable() { SetAllDirty(); }

		public virtual void Rebuild(CanvasUpdate update)
		{
			if (update != CanvasUpdate.PreRender)
			{
				return;
			}
			if (verticesDirty)
			{
				using (VertexHelper vh = new VertexHelper())
				{
					OnPopulateMesh(vh);
					foreach (Component c in GetComponents<Component>())
					{
						BaseMeshEffect effect = c as BaseMeshEffect;
						if (effect != null && effect.isActiveAndEnabled)
						{
							effect.ModifyMesh(vh);
						}
					}
				}
				verticesDirty = false;
			}
			if (materialDirty)
			{
				CanvasRenderer cr = canvasRenderer;
				if (cr != null)
				{
					cr.SetMaterial(materialForRendering, 0);
				}
				materialDirty = false;
			}
		}

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
			RectTransform rt = rectTransform;
			Rect r = rt != null ? rt.rect : default(Rect);
			UIVertex v = UIVertex.simpleVert;
			v.color = color;
			UIVertex[] quad = new UIVertex[4];
			Vector2[] corners = { new Vector2(r.xMin, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax), new Vector2(r.xMax, r.yMin) };
			Vector2[] uvs = { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
			for (int i = 0; i < 4; i++)
			{
				v.position = corners[i];
				v.uv0 = uvs[i];
				quad[i] = v;
			}
			vh.AddUIVertexQuad(quad);
		}

		// The fade would run over the duration on the canvas renderer; nothing is drawn, so it ends at once.
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			CanvasRenderer cr = canvasRenderer;
			if (cr != null)
			{
				Color current = cr.GetColor();
				cr.SetColor(useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, current.a));
			}
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			CanvasRenderer cr = canvasRenderer;
			if (cr != null)
			{
				cr.SetAlpha(alpha);
			}
		}
	}

	public abstract class MaskableGraphic : Graphic, IMaskable
	{
		[SerializeField] bool m_Maskable = true;

		public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }

		public virtual void RecalculateMasking() { SetMaterialDirty(); }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		Sprite m_OverrideSprite;

		public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } } }
		public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; SetAllDirty(); } }
		/// <summary>
		/// Image does not override OnPopulateMesh, so the sprite, type and fill settings never
		/// shape the mesh, which stays the plain rect quad. The type and fill setters also mark
		/// nothing dirty, whereas Unity's mark the vertices dirty.
		/// </summary>
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; }
		public int fillOrigin { get; set; }
		public bool fillClockwise { get; set; } = true;
		public bool fillCenter { get; set; } = true;
		public bool preserveAspect { get; set; }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }

		public override Texture mainTexture
		{
			get
			{
				Sprite s = overrideSprite;
				return s != null ? s.texture : base.mainTexture;
			}
		}

		public virtual void SetNativeSize()
		{
			Sprite s = overrideSprite;
			RectTransform rt = rectTransform;
			if (s != null && rt != null)
			{
				rt.anchorMax = rt.anchorMin;
				// The raw sprite rect size is used, whereas Unity divides it by the image's pixels
				// per unit and then marks the graphic dirty.
				rt.sizeDelta = s.rect.size;
			}
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture { get { return m_Texture; } set { if (m_Texture != value) { m_Texture = value; SetAllDirty(); } } }
		/// <summary>
		/// This only marks the vertices dirty; the quad built keeps full 0 to 1 uvs, whereas Unity
		/// maps them through this rect.
		/// </summary>
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; SetVerticesDirty(); } }

		public override Texture mainTexture { get { return m_Texture != null ? m_Texture : base.mainTexture; } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = string.Empty;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? string.Empty;
				if (m_Text != v)
				{
					m_Text = v;
					SetVerticesDirty();
				}
			}
		}

		/// <summary>
		/// These font settings are only stored; the quad built for a Text holds no glyphs, whereas
		/// Unity lays the string out with the font.
		/// </summary>
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool supportRichText { get; set; } = true;
		public float lineSpacing { get; set; } = 1f;
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;

		public Graphic targetGraphic { get; set; }
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		// Also false while a CanvasGroup above says the group is not interactable.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null)
				{
					if (!g.interactable)
					{
						return false;
					}
					if (g.ignoreParentGroups)
					{
						break;
					}
				}
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			Press();
		}

		void Press()
		{
			if (IsActive() && IsInteractable())
			{
				m_OnClick.Invoke();
			}
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_Value;
		/// <summary>
		/// Changing minValue, maxValue or wholeNumbers does not re-clamp the stored value here, as
		/// Unity's setters do.
		/// </summary>
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public bool wholeNumbers { get; set; }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public virtual float value
		{
			get { return wholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value); }
		}

		public float normalizedValue
		{
			get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value); }
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}

		protected virtual void Set(float input, bool sendCallback = true)
		{
			float v = Mathf.Clamp(input, minValue, maxValue);
			if (wholeNumbers)
			{
				v = Mathf.Round(v);
			}
			if (m_Value == v)
			{
				return;
			}
			m_Value = v;
			if (sendCallback)
			{
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public OptionData(Sprite image) { this.image = image; }
			public OptionData(string text, Sprite image) { this.text = text; this.image = image; }

			public string text { get; set; }
			public Sprite image { get; set; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] int m_Value;
		List<OptionData> m_Options = new List<OptionData>();

		public Text captionText { get; set; }
		public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		public int value
		{
			get { return m_Value; }
			set
			{
				int v = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
				if (m_Value == v)
				{
					return;
				}
				m_Value = v;
				RefreshShownValue();
				onValueChanged.Invoke(v);
			}
		}

		public void RefreshShownValue()
		{
			if (captionText != null)
			{
				captionText.text = m_Value < options.Count ? options[m_Value].text ?? string.Empty : string.Empty;
			}
		}

		public void AddOptions(List<string> texts)
		{
			foreach (string t in texts)
			{
				options.Add(new OptionData(t));
			}
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected string m_Text = string.Empty;

		public int characterLimit { get; set; }
		public Text textComponent { get; set; }
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? string.Empty;
				if (characterLimit > 0 && v.Length > characterLimit)
				{
					v = v.Substring(0, characterLimit);
				}
				if (m_Text == v)
				{
					return;
				}
				m_Text = v;
				if (textComponent != null)
				{
					textComponent.text = v;
				}
				onValueChanged.Invoke(v);
			}
		}
	}

	// Normalized positions are kept as values (0 = left/bottom, 1 = right/top); a drag moves them by the
	// pointer's travel over the part of the content that lies outside the viewport.
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
		bool m_Dragging;

		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public bool inertia { get; set; } = true;
		public Vector2 velocity { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
		}

		public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { SetNormalizedPosition(value, 0); } }
		public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { SetNormalizedPosition(value, 1); } }

		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			value = Mathf.Clamp01(value);
			if (m_NormalizedPosition[axis] == value)
			{
				return;
			}
			// Only the stored pair changes; the content is not moved, whereas Unity moves the
			// content to match the new position.
			m_NormalizedPosition[axis] = value;
			onValueChanged.Invoke(m_NormalizedPosition);
		}

		public virtual void StopMovement() { velocity = Vector2.zero; }

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
			{
				return;
			}
			m_Dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || !IsActive() || content == null)
			{
				return;
			}
			RectTransform view = viewport != null ? viewport : transform as RectTransform;
			Vector2 hidden = content.rect.size - (view != null ? view.rect.size : Vector2.zero);
			if (horizontal && hidden.x > 0f)
			{
				SetNormalizedPosition(m_NormalizedPosition.x - eventData.delta.x / hidden.x, 0);
			}
			if (vertical && hidden.y > 0f)
			{
				SetNormalizedPosition(m_NormalizedPosition.y - eventData.delta.y / hidden.y, 1);
			}
			if (Time.deltaTime > 0f)
			{
				// The velocity is kept only for reading; with no per-frame update it neither moves
				// the content nor decays, unlike Unity's inertia.
				velocity = eventData.delta / Time.deltaTime;
			}
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			m_Dragging = false;
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour
	{
		/// <summary>
		/// This only holds the flag; nothing is clipped, and the graphic's material is not marked
		/// dirty as Unity does when the flag changes.
		/// </summary>
		public bool showMaskGraphic { get; set; } = true;
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
	}

	[RequireComponent(typeof(RectTransform))]
	public class LayoutGroup : UIBehaviour
	{
		/// <summary>
		/// This only holds the alignment; the class is not abstract and lays out no children,
		/// unlike Unity's LayoutGroup.
		/// </summary>
		public TextAnchor childAlignment { get; set; }
	}

	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		/// <summary>
		/// These values are only stored; the canvas scale factor never changes here, unlike in
		/// Unity.
		/// </summary>
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
		public float matchWidthOrHeight { get; set; }
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}
}
