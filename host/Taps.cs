using System;
using System.Reflection;
using UnityEngine;

namespace Sentai.Host
{
	// A tap names the handler a scene's button or event is wired to: `Class.Method`. It is called on the
	// live (active) object of that class in the loaded scenes, between frames, as the button would call it.
	public static class Taps
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static bool Tap(string tap)
		{
			int dot = tap.LastIndexOf('.');
			Type type = dot > 0 ? FindType(tap.Substring(0, dot)) : null;
			if (type == null)
			{
				Debug.LogWarning("tap " + tap + ": no class of that name");
				return false;
			}
			string name = tap.Substring(dot + 1);
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(type))
			{
				MethodInfo method = FindMethod(o.GetType(), name);
				if (method == null) break;
				Debug.Log("tap " + tap);
				try
				{
					var ps = method.GetParameters();
					var args = new object[ps.Length];
					for (int i = 0; i < ps.Length; i++) args[i] = ps[i].DefaultValue;
					method.Invoke(o, args);
				}
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
				return true;
			}
			Debug.LogWarning("tap " + tap + ": no live " + type.Name + " with that handler");
			return false;
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			foreach (MethodInfo m in type.GetMethods(Flags))
			{
				if (m.Name != name) continue;
				if (Array.TrueForAll(m.GetParameters(), p => p.HasDefaultValue)) return m;
			}
			return null;
		}

		static Type FindType(string name)
		{
			Type found = typeof(SceneManager).Assembly.GetType("Sentai." + name) ?? typeof(SceneManager).Assembly.GetType(name);
			if (found != null) return found;
			foreach (Type t in typeof(SceneManager).Assembly.GetTypes())
				if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
			return null;
		}
	}
}
