// Stands in for the Unity engine (UnityEngine.dll): scripts and their coroutines.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Starts coroutines from an enumerator or from a method name, found by reflection up the type
	/// chain with at most one parameter, and steps each one at once. It keeps them in routines,
	/// which the Stop calls search by enumerator, handle or name.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			for (var t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
					var ps = m.GetParameters();
					if (ps.Length > 1) continue;
					var routine = (IEnumerator)m.Invoke(this, ps.Length == 0 ? null : new[] { value });
					return StartCoroutine(routine, methodName);
				}
			}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (go == null || destroyed || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine, methodName);
			routines.Add(c);
			c.Step();
			// the engine gives back no coroutine for one that ends before its first yield
			return c.done ? null : c;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in routines.ToArray())
				if (c.routine == routine) c.Stop();
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
		public void StopCoroutine(string methodName)
		{
			foreach (var c in routines.ToArray())
				if (c.methodName == methodName) c.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (var c in routines.ToArray()) c.Stop();
			routines.Clear();
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
