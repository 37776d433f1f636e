// Stands in for the Unity engine (UnityEngine.dll): the player loop that calls the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static int assetDepth;
		internal static int deferDepth;
		static readonly List<Component> pending = new List<Component>();
		static readonly HashSet<Component> pendingSet = new HashSet<Component>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<Func<bool>, Action>> watches = new List<KeyValuePair<Func<bool>, Action>>();

		internal static void Clear()
		{
			foreach (var g in objects)
			{
				g.destroyed = true;
				foreach (var c in g.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pending.Clear();
			pendingSet.Clear();
			doomed.Clear();
			watches.Clear();
			deferDepth = 0;
			assetDepth = 0;
		}

		internal static void Register(GameObject g)
		{
			g.sceneHandle = Scenes.CurrentHandle;
			objects.Add(g);
		}

		internal static List<GameObject> LiveObjects()
		{
			var list = new List<GameObject>(objects.Count);
			foreach (var g in objects) if (!g.destroyed) list.Add(g);
			return list;
		}

		internal static int RootIndex(Transform t)
		{
			int i = 0;
			foreach (var g in objects)
			{
				if (g.tf == t) return i;
				if (!g.destroyed && g.tf.parent == null && g.sceneHandle == t.go.sceneHandle) i++;
			}
			return -1;
		}

		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
		{
			foreach (var g in LiveObjects())
			{
				if (!includeInactive && !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- lifecycle

		internal static void ComponentAdded(Component c)
		{
			if (c.go.isAsset) return;
			if (deferDepth > 0)
			{
				pending.Add(c);
				pendingSet.Add(c);
				return;
			}
			if (c is MonoBehaviour mb && c.go.activeInHierarchy) Wake(mb);
		}

		internal static Component Supplied(GameObject g, Type t)
		{
			deferDepth++;
			Component c;
			try { c = g.AddComponent(t); }
			finally { deferDepth--; }
			if (deferDepth == 0) Flush();
			return c;
		}

		// Runs a piece of scene building or copying: components made inside it get their
		// serialized references filled, then Awake and OnEnable once it is done.
		internal static void Build(Action work)
		{
			deferDepth++;
			try { work(); }
			finally { deferDepth--; }
			if (deferDepth == 0) Flush();
		}

		static void Flush()
		{
			deferDepth++;
			try
			{
				for (int i = 0; i < pending.Count; i++)
					if (!pending[i].destroyed) References.Fill(pending[i]);
			}
			finally { deferDepth--; }
			var all = pending.ToArray();
			pending.Clear();
			pendingSet.Clear();
			foreach (var c in all)
				if (c is MonoBehaviour mb && !mb.destroyed && mb.go.activeInHierarchy) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			behaviours.Add(mb);
			Messages.Call(mb, "Awake");
			if (!mb.destroyed && mb.isEnabled && mb.go.activeInHierarchy) Messages.Call(mb, "OnEnable");
		}

		internal static HashSet<GameObject> ActiveSubtree(GameObject g)
		{
			var set = new HashSet<GameObject>();
			foreach (var x in g.Walk(false)) set.Add(x);
			return set;
		}

		internal static void ActivationChanged(HashSet<GameObject> before, GameObject g)
		{
			var after = ActiveSubtree(g);
			foreach (var x in g.Walk(true))
			{
				bool was = before.Contains(x), now = after.Contains(x);
				if (was == now) continue;
				foreach (var c in x.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed || pendingSet.Contains(mb)) continue;
					if (now)
					{
						if (!mb.awoken) Wake(mb);
						else if (mb.isEnabled) Messages.Call(mb, "OnEnable");
					}
					else
					{
						if (mb.awoken && mb.isEnabled) Messages.Call(mb, "OnDisable");
						mb.StopAllCoroutines();
					}
				}
			}
		}

		internal static void ParentChanged(GameObject g)
		{
			foreach (var x in g.Walk(false))
				foreach (var c in x.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Messages.Call(mb, "OnTransformParentChanged");
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.awoken || mb.destroyed || !mb.go.activeInHierarchy) return;
			Messages.Call(mb, mb.isEnabled ? "OnEnable" : "OnDisable");
		}

		// ---- destruction

		internal static void ScheduleDestroy(Object o, float t)
		{
			doomed.Add(new KeyValuePair<Object, float>(o, t > 0f ? Time.time + t : -1f));
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				var all = new List<GameObject>(g.Walk(true));
				foreach (var x in all)
					if (x.activeInHierarchy)
						foreach (var c in x.components.ToArray())
							if (c is MonoBehaviour mb && mb.awoken && mb.isEnabled && !mb.destroyed) Messages.Call(mb, "OnDisable");
				foreach (var x in all)
					foreach (var c in x.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Messages.Call(mb, "OnDestroy");
				foreach (var x in all)
				{
					foreach (var c in x.components) Dispose(c);
					x.destroyed = true;
					objects.Remove(x);
				}
				g.tf.parentTf?.children.Remove(g.tf);
				g.tf.parentTf = null;
			}
			else if (o is Component c)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb.isEnabled && mb.go.activeInHierarchy) Messages.Call(mb, "OnDisable");
					Messages.Call(mb, "OnDestroy");
				}
				c.go.components.Remove(c);
				Dispose(c);
			}
			else o.destroyed = true;
		}

		static void Dispose(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		// ---- the frame

		// Calls done on the main loop once the condition (met on another thread) holds.
		internal static void Watch(Func<bool> condition, Action done) { watches.Add(new KeyValuePair<Func<bool>, Action>(condition, done)); }

		internal static void Frame(float step)
		{
			Time.Advance(step);
			Scenes.ProcessPending();
			for (int i = 0; i < watches.Count; i++)
			{
				if (!watches[i].Key()) continue;
				var done = watches[i].Value;
				watches.RemoveAt(i--);
				done();
			}

			foreach (var mb in behaviours.ToArray())
			{
				if (mb.started || !Runs(mb)) continue;
				mb.started = true;
				if (Messages.Call(mb, "Start") is IEnumerator routine && Runs(mb)) mb.StartCoroutine(routine);
			}
			// Coroutines waiting on WaitForFixedUpdate resume here, before the FixedUpdate
			// messages. In Unity they resume after FixedUpdate and the physics step.
			Resume(Coroutine.Wait.FixedUpdate);
			// FixedUpdate is sent exactly once per frame, whatever the step. Unity runs it on a
			// fixed timestep instead, so a frame there can have no FixedUpdate or several.
			Each("FixedUpdate");
			Each("Update");
			foreach (var a in FindObjects(typeof(Animator), false)) ((Animator)a).Tick();
			Resume(Coroutine.Wait.Frame);
			Each("LateUpdate");

			// as the engine does, the frame's destroys are done before it renders, so before the end-of-frame waits resume
			for (int i = 0; i < doomed.Count; i++)
			{
				var d = doomed[i];
				if (d.Value > Time.time) continue;
				doomed.RemoveAt(i--);
				DestroyNow(d.Key);
			}
			Resume(Coroutine.Wait.EndOfFrame);
			coroutines.RemoveAll(c => c.done);
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.isEnabled && mb.go.activeInHierarchy; }

		static void Each(string message)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.started && Runs(mb)) Messages.Call(mb, message);
		}

		// Wakes the coroutines whose wait is over; those yielding on this frame's phase wait for the next.
		static void Resume(Coroutine.Wait phase)
		{
			int frame = Time.frameCount;
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { c.Stop(); continue; }
				bool go;
				switch (c.wait)
				{
					case Coroutine.Wait.Frame: go = phase == Coroutine.Wait.Frame && c.frame < frame; break;
					case Coroutine.Wait.Seconds: go = phase == Coroutine.Wait.Frame && c.frame < frame && Time.time >= c.until; break;
					case Coroutine.Wait.Condition: go = phase == Coroutine.Wait.Frame && c.ready(); break;
					case Coroutine.Wait.FixedUpdate: go = phase == Coroutine.Wait.FixedUpdate; break;
					case Coroutine.Wait.EndOfFrame: go = phase == Coroutine.Wait.EndOfFrame; break;
					default: go = false; break;
				}
				if (go) c.Resume();
			}
		}
	}

	// Finds and calls the engine's messages (Awake, Update, …) on any access level.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			var key = (type, name);
			if (cache.TryGetValue(key, out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			cache[key] = m;
			return m;
		}

		internal static MethodInfo Find(Type type, string name, object value)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					var ps = m.GetParameters();
					if (ps.Length == 0 || ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
				}
			return null;
		}

		internal static object Call(MonoBehaviour mb, string name)
		{
			var m = Find(mb.GetType(), name);
			return m == null ? null : Call(mb, m, null);
		}

		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
			return null;
		}
	}

	// The concrete type that stands for an abstract one asked of a placeholder or a serialized field.
	internal static class Concrete
	{
		static readonly Dictionary<Type, Type> cache = new Dictionary<Type, Type>();

		internal static Type Of(Type type, GameObject where = null)
		{
			if (!type.IsAbstract && !type.IsInterface) return type;
			if (cache.TryGetValue(type, out var found)) return found;
			Type best = null;
			foreach (var t in type.Assembly.GetTypes())
				if (t.IsPublic && !t.IsAbstract && !t.IsGenericTypeDefinition && type.IsAssignableFrom(t) && (best == null || string.CompareOrdinal(t.Name, best.Name) < 0))
					best = t;
			return cache[type] = best;
		}
	}
}
