// Stands in for the Unity engine (UnityEngine.dll): scene objects and their components.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tf;
		internal bool active = true;
		internal bool isAsset;        // a prefab asset: no scene, no lifecycle
		internal bool placeholder;    // stands for a prefab whose content is not known
		internal int sceneHandle;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			base.name = name;
			bool rect = false;
			if (components != null) foreach (var t in components) if (t == typeof(RectTransform)) rect = true;
			tf = rect ? new RectTransform() : new Transform();
			tf.go = this;
			this.components.Add(tf);
			if (PlayerLoop.assetDepth > 0) isAsset = true;
			else PlayerLoop.Register(this);
			if (components != null)
				foreach (var t in components)
					if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public Transform transform { get { return tf; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is taken and kept in this stub; Unity throws a UnityException when the tag
		/// set is not defined in the Tag Manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept in this stub; Unity accepts only layers 0 to 31 and logs an error for
		/// others.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset) return false;
				for (var t = tf; t != null; t = t.parent) if (!t.go.active) return false;
				return true;
			}
		}
		public Scene scene { get { return Scenes.Get(tf.root.go.sceneHandle); } }

		public void SetActive(bool value)
		{
			if (active == value || destroyed) return;
			var before = PlayerLoop.ActiveSubtree(this);
			active = value;
			PlayerLoop.ActivationChanged(before, this);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform) || componentType == typeof(RectTransform))
			{
				if (componentType == typeof(RectTransform) && !(tf is RectTransform)) ToRect();
				return tf;
			}
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && req != componentType && GetComponentCore(req) == null) AddComponent(req);
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			PlayerLoop.ComponentAdded(c);
		}

		void ToRect()
		{
			var r = new RectTransform();
			r.go = this;
			r.CopyFrom(tf);
			components[components.IndexOf(tf)] = r;
			tf.destroyed = true;
			tf = r;
		}

		internal Component GetComponentCore(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		// A placeholder prefab holds whatever component is asked of it.
		Component GetOrSupply(Type type)
		{
			var c = GetComponentCore(type);
			if (c != null || !placeholder || !typeof(Component).IsAssignableFrom(type) || destroyed) return c;
			var t = Concrete.Of(type, this);
			return t == null ? null : PlayerLoop.Supplied(this, t);
		}

		public Component GetComponent(Type type) { return GetOrSupply(type); }
		public T GetComponent<T>() { return (T)(object)GetOrSupply(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (var c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public bool TryGetComponent<T>(out T component)
		{
			component = (T)(object)GetComponentCore(typeof(T));
			return component != null;
		}
		public Component[] GetComponents(Type type)
		{
			var list = new List<Component>();
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}
		public void GetComponents(Type type, List<Component> results)
		{
			results.Clear();
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) results.Add(c);
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			GetComponents(list);
			return list.ToArray();
		}
		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (var c in components) if (!c.destroyed && c is T t) results.Add(t);
		}

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (var g in Walk(includeInactive))
			{
				var c = g.GetComponentCore(type);
				if (c != null) return c;
			}
			return placeholder && (includeInactive || activeInHierarchy || isAsset) ? GetOrSupply(type) : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component GetComponentInParent(Type type)
		{
			for (var t = tf; t != null; t = t.parent)
			{
				if (!t.go.activeInHierarchy && !t.go.isAsset) continue;
				var c = t.go.GetComponentCore(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var list = new List<T>();
			for (var t = tf; t != null; t = t.parent)
				if (includeInactive || t.go.activeInHierarchy || t.go.isAsset)
					foreach (var c in t.go.components) if (!c.destroyed && c is T x) list.Add(x);
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			foreach (var g in Walk(includeInactive))
				foreach (var c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			GetComponentsInChildren(includeInactive, list);
			return list.ToArray();
		}
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			foreach (var g in Walk(includeInactive))
				foreach (var c in g.components) if (!c.destroyed && c is T t) results.Add(t);
		}

		// This object and its descendants, depth first; inactive ones (and what lies under them) only when asked.
		internal IEnumerable<GameObject> Walk(bool includeInactive)
		{
			if (destroyed || !includeInactive && !isAsset && !activeInHierarchy) yield break;
			var stack = new Stack<Transform>();
			stack.Push(tf);
			while (stack.Count > 0)
			{
				var t = stack.Pop();
				if (t.go.destroyed || !includeInactive && !t.go.active) continue;
				yield return t.go;
				for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
			}
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (var t = tf; t != null; t = t.parent) any |= Deliver(t.go, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (var g in Walk(false)) any |= Deliver(g, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		static bool Deliver(GameObject g, string methodName, object value)
		{
			if (!g.activeInHierarchy) return false;
			bool any = false;
			foreach (var c in g.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.destroyed) continue;
				var m = Messages.Find(c.GetType(), methodName, value);
				if (m == null) continue;
				any = true;
				Messages.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			return any;
		}

		public static GameObject Find(string name)
		{
			var parts = name.TrimStart('/').Split('/');
			foreach (var g in PlayerLoop.LiveObjects())
			{
				if (g.name != parts[0] || !g.activeInHierarchy) continue;
				if (name.StartsWith("/") && g.tf.parent != null) continue;
				if (parts.Length == 1) return g;
				var t = g.tf.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws a UnityException.
		/// FindGameObjectsWithTag below gives an empty array in that case, where Unity throws as
		/// well.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var g in PlayerLoop.LiveObjects()) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (var g in PlayerLoop.LiveObjects()) if (g.tag == tag && g.activeInHierarchy) list.Add(g);
			return list.ToArray();
		}
	}
}
