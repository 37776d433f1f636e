// Stands in for the Unity engine (UnityEngine.dll): the UI event system.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

		protected override void OnEnable()
		{
			if (current == null)
			{
				current = this;
			}
		}

		protected override void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
		}
	}

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

	// A scene's relay of its object's pointer events to the calls wired in its entries.
	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
	{
		public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in triggers)
			{
				if (entry.eventID == id)
				{
					entry.callback.Invoke(eventData);
				}
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
		public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
	}

	public class BaseEventData
	{
		readonly EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }

		public bool used { get; private set; }
		public GameObject selectedObject { get { return eventSystem != null ? eventSystem.currentSelectedGameObject : null; } }

		public void Use() { used = true; }
		public void Reset() { used = false; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public float distance;
		public Vector3 worldPosition;
		public Vector2 screenPosition;

		public bool isValid { get { return gameObject != null; } }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public List<GameObject> hovered = new List<GameObject>();
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 delta { get; set; }
		public int pointerId { get; set; }
		public int clickCount { get; set; }
		public float clickTime { get; set; }
		public bool dragging { get; set; }
		public bool eligibleForClick { get; set; }
		public InputButton button { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, e) => h.OnPointerEnter((PointerEventData)e);
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, e) => h.OnPointerExit((PointerEventData)e);
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, e) => h.OnPointerDown((PointerEventData)e);
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, e) => h.OnPointerUp((PointerEventData)e);
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);
		public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, e) => h.OnInitializePotentialDrag((PointerEventData)e);
		public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, e) => h.OnBeginDrag((PointerEventData)e);
		public static EventFunction<IDragHandler> dragHandler { get; } = (h, e) => h.OnDrag((PointerEventData)e);
		public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, e) => h.OnEndDrag((PointerEventData)e);

		// The components of the object that implement T and are active and enabled.
		static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
		{
			List<T> handlers = new List<T>();
			if (target == null)
			{
				return handlers;
			}
			foreach (Component c in target.GetComponents<Component>())
			{
				Behaviour b = c as Behaviour;
				if (c is T && (b == null || b.isActiveAndEnabled))
				{
					handlers.Add((T)(object)c);
				}
			}
			return handlers;
		}

		// Calls the function on each component of the target that implements T and is active and enabled;
		// a handler's exception is logged and the others still run.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = Handlers<T>(target);
			foreach (T handler in handlers)
			{
				try
				{
					functor(handler, eventData);
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		// Executes on the object or, failing a handler there, on the nearest parent that has one; gives that object.
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			GameObject handler = GetEventHandler<T>(root);
			Execute(handler, eventData, callbackFunction);
			return handler;
		}

		// The object or its nearest parent that handles T.
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
			{
				if (Handlers<T>(t.gameObject).Count > 0)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return go != null && go.GetComponent<T>() != null;
		}
	}

	// The engine's touch input module, for one finger put on a control: the pointer events it sends, in its order.
	// The finger lands on the control's graphic (its own, else the first shown under it that no inner control takes),
	// at the control's position; each event goes to the nearest object up from there that handles it.
	public static class PointerInput
	{
		// Why a finger can't touch the control now (null if it can): not shown, scaled to nothing (its own or a parent's
		// scale zero), or a canvas group over it lets touches through.
		public static string CannotTouch(GameObject control)
		{
			if (control == null || !control.activeInHierarchy)
			{
				return "it is not shown";
			}
			Vector3 scale = control.transform.lossyScale;
			if (scale.x == 0f || scale.y == 0f)
			{
				return "it is scaled to nothing";
			}
			for (Transform t = control.transform; t != null; t = t.parent)
			{
				CanvasGroup g = (CanvasGroup)t.gameObject.GetComponentCore(typeof(CanvasGroup));
				if (g != null)
				{
					if (!g.blocksRaycasts)
					{
						return "touches pass through it now";
					}
					if (g.ignoreParentGroups)
					{
						break;
					}
				}
			}
			return null;
		}

		// The object that takes the control's pointer events (down, click, else up or drag), or null.
		public static GameObject Handler(GameObject control)
		{
			return ExecuteEvents.GetEventHandler<IPointerDownHandler>(control) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(control)
				?? ExecuteEvents.GetEventHandler<IPointerUpHandler>(control) ?? ExecuteEvents.GetEventHandler<IDragHandler>(control);
		}

		// A tap: press, and release at once or once the seconds held have passed (frames run meanwhile).
		public static void Tap(GameObject control, float holdSeconds = 0f)
		{
			GameObject hit = Hit(control);
			PointerEventData e = Press(hit);
			if (holdSeconds <= 0f)
			{
				Release(e, hit);
				return;
			}
			float until = Time.unscaledTime + holdSeconds;
			PlayerLoop.Watch(() => Time.unscaledTime >= until, () => Release(e, hit));
		}

		// A flick: press, drag by the distance given (leaving the control), release.
		public static void Flick(GameObject control, Vector2 move)
		{
			PointerEventData e = Press(Hit(control));
			e.position = e.pressPosition + move;
			e.delta = move;
			e.pointerCurrentRaycast = new RaycastResult();
			if (e.pointerDrag != null)
			{
				ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.beginDragHandler);
				e.dragging = true;
				if (e.pointerPress != e.pointerDrag)
				{
					ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
					e.eligibleForClick = false;
					e.pointerPress = null;
				}
				ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.dragHandler);
			}
			Release(e, null);
		}

		static GameObject Hit(GameObject control)
		{
			GameObject handler = Handler(control);
			foreach (Transform t in control.GetComponentsInChildren<Transform>())
			{
				UI.Graphic g = (UI.Graphic)t.gameObject.GetComponentCore(typeof(UI.Graphic));
				if (g != null && g.isActiveAndEnabled && g.raycastTarget && Handler(t.gameObject) == handler)
				{
					return t.gameObject;
				}
			}
			return control;
		}

		static PointerEventData Press(GameObject hit)
		{
			Vector2 at = hit.transform.position;
			RaycastResult ray = new RaycastResult { gameObject = hit, screenPosition = at };
			PointerEventData e = new PointerEventData(EventSystem.current) { position = at, pressPosition = at, eligibleForClick = true, clickCount = 1, clickTime = Time.unscaledTime, pointerCurrentRaycast = ray, pointerPressRaycast = ray };
			for (Transform t = hit.transform; t != null; t = t.parent)
			{
				ExecuteEvents.Execute(t.gameObject, e, ExecuteEvents.pointerEnterHandler);
				e.hovered.Add(t.gameObject);
			}
			e.pointerEnter = hit;
			e.pointerPress = ExecuteEvents.ExecuteHierarchy(hit, e, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
			e.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(hit);
			if (e.pointerDrag != null)
			{
				ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.initializePotentialDrag);
			}
			return e;
		}

		// Up to what was pressed, a click if the finger is still over it, the drag's end; a lifted finger leaves what it touched.
		static void Release(PointerEventData e, GameObject over)
		{
			e.pointerCurrentRaycast = new RaycastResult { gameObject = over, screenPosition = e.position };
			ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
			if (e.pointerPress != null && e.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over) && e.eligibleForClick)
			{
				ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerClickHandler);
			}
			if (e.pointerDrag != null && e.dragging)
			{
				ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.endDragHandler);
			}
			foreach (GameObject g in e.hovered)
			{
				ExecuteEvents.Execute(g, e, ExecuteEvents.pointerExitHandler);
			}
			e.hovered.Clear();
			e.pointerEnter = null;
			e.pointerPress = null;
			e.pointerDrag = null;
			e.dragging = false;
		}
	}
}
