/*
 * Turns a tap string into a call on a live scene object. The tap is split into class, method and
 * optional argument. FindType resolves the class in the assembly holding SceneManager, and
 * FindMethod picks a method callable with or without that argument. The argument is then converted
 * to the first parameter's type and the method is invoked. Any failure is logged as a warning and
 * reported as false. True means the handler ran, even if it threw, because exceptions from inside
 * it are logged rather than passed on.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Sentai.Host
{
	// A tap names the handler a scene's button or event is wired to: `Class.Method`, or `Class.Method(arg)` where
	// the button passes its argument (a number or a word). It is called on the live (active) object of that class
	// in the loaded scenes, between frames, as the button would call it.
	public static class Taps
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public static bool Tap(string tap)
		{
			string arg = null;
			int open = tap.IndexOf('(');
			// For example, "Menu.Open(3)" has open = 9, so arg becomes the 1 character after it,
			// "3", and tap becomes "Menu.Open". A '(' at index 0 is not taken as an argument.
			if (open > 0 && tap.EndsWith(")"))
			{
				arg = tap.Substring(open + 1, tap.Length - open - 2);
				tap = tap.Substring(0, open);
			}
			int dot = tap.LastIndexOf('.');
			// A tap without a dot, or with one at index 0, yields no type and fails here.
			Type type = dot > 0 ? FindType(tap.Substring(0, dot)) : null;
			if (type == null)
			{
				Debug.LogWarning("tap " + tap + ": no class of that name");
				return false;
			}
			string name = tap.Substring(dot + 1);
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(type))
			{
				MethodInfo method = FindMethod(o.GetType(), name, arg != null);
				// Only the first object returned is tried: if its runtime type lacks the handler,
				// the loop ends and the warning below is logged.
				if (method == null) break;
				var ps = method.GetParameters();
				var args = new object[ps.Length];
				// Every parameter gets its declared default first; FindMethod guarantees each one
				// except an argument-taking first parameter has a default.
				for (int i = 0; i < ps.Length; i++) args[i] = ps[i].DefaultValue;
				try
				{
					// Enum parameters are parsed by name, ignoring case; other types go through
					// Convert.ChangeType, so "3" suits an int parameter.
					if (arg != null) args[0] = ps[0].ParameterType.IsEnum ? Enum.Parse(ps[0].ParameterType, arg, true) : Convert.ChangeType(arg, ps[0].ParameterType);
				}
				catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException)
				{
					Debug.LogWarning("tap " + tap + "(" + arg + "): takes a " + ps[0].ParameterType.Name + ", which can't be typed as " + arg);
					return false;
				}
				Debug.Log("tap " + tap);
				try
				{
					method.Invoke(o, args);
				}
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
				return true;
			}
			Debug.LogWarning("tap " + tap + ": no live " + type.Name + " with that handler");
			return false;
		}

		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			foreach (MethodInfo m in type.GetMethods(Flags))
			{
				if (m.Name != name) continue;
				var ps = m.GetParameters();
				if (withArg && ps.Length == 0) continue;
				// Without an argument, every parameter must have a default, and a parameterless
				// method passes. With one, the first parameter may lack a default. The first match
				// in GetMethods order wins.
				if (Array.TrueForAll(ps, p => p.HasDefaultValue || (withArg && p.Position == 0))) return m;
			}
			return null;
		}

		static Type FindType(string name)
		{
			// The name is tried as a type inside the Sentai namespace, then as a full name, then
			// matched by simple name among Component types only.
			Type found = typeof(SceneManager).Assembly.GetType("Sentai." + name) ?? typeof(SceneManager).Assembly.GetType(name);
			if (found != null) return found;
			foreach (Type t in typeof(SceneManager).Assembly.GetTypes())
				if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
			return null;
		}
	}
}
