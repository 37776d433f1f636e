// Stands in for the Unity engine (UnityEngine.dll): UnityEvent and UnityAction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	// A listener as a scene or prefab holds it: a method of an object, with the event's arguments, one set there, or none.
	// It is serialized with the event, so a copy of the object (Instantiate) calls the copy's method with the copy's argument.
	[Serializable]
	internal sealed class PersistentCall
	{
		public Object target;
		public string methodName;
		public bool withArgument;
		public Object argument;
		public bool isVoid;

		internal void Invoke(object[] args)
		{
			if (target == null)
			{
				return;
			}
			foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name == methodName && m.GetParameters().Length == (withArgument ? 1 : isVoid ? 0 : args.Length))
				{
					try
					{
						m.Invoke(target, withArgument ? new object[] { argument } : isVoid ? new object[0] : args);
					}
					catch (TargetInvocationException e)
					{
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
					}
					return;
				}
			}
		}
	}

	// Persistent listeners are called first, then those added in code, in the order they were added; a listener added
	// or removed during Invoke takes effect next time.
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> listeners = new List<Delegate>();
		internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		public void RemoveAllListeners() { listeners.Clear(); }

		// Calls the persistent listeners with the event's arguments; gives those added in code, to be called next.
		internal Delegate[] Snapshot(params object[] args)
		{
			Delegate[] added = listeners.ToArray();
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				call.Invoke(args);
			}
			return added;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }

		public void Invoke()
		{
			foreach (Delegate d in Snapshot())
			{
				((UnityAction)d)();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in Snapshot(arg0))
			{
				((UnityAction<T0>)d)(arg0);
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate d in Snapshot(arg0, arg1))
			{
				((UnityAction<T0, T1>)d)(arg0, arg1);
			}
		}
	}
}

namespace UnityEditor.Events
{
	using UnityEngine;
	using UnityEngine.Events;

	// The editor's way to wire an event as a scene or prefab holds it (the scene builders use it): the call's target
	// must be an object of the scene.
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEventBase unityEvent, System.Delegate call)
		{
			unityEvent.m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name });
		}

		public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call)
		{
			unityEvent.m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name, isVoid = true });
		}

		public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : Object
		{
			unityEvent.m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name, withArgument = true, argument = argument });
		}
	}
}
