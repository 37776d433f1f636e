// Stands in for the Unity engine (UnityEngine.dll): coroutines and what they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Runs coroutines. Each Coroutine adds itself to PlayerLoop.coroutines when it is built. Step
	/// advances its enumerator until a yield sets a wait, and stops it when the enumerator ends,
	/// throws, or its owner is destroyed; a reentrant Step is refused while one is running. Yield
	/// turns the yielded object into a wait kind. A wait on another coroutine or on a nested
	/// enumerator registers in that coroutine's waiters, so its Stop resumes the waiting ones.
	/// </summary>
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { None, Frame, Seconds, Realtime, EndOfFrame, FixedUpdate, Condition, Done }

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal Wait wait;
		internal int frame;
		internal float until;
		internal Func<bool> ready;
		internal Coroutine child;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		bool stepping;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			PlayerLoop.coroutines.Add(this);
		}

		internal bool done { get { return wait == Wait.Done; } }

		internal void Stop()
		{
			if (done) return;
			wait = Wait.Done;
			owner.routines.Remove(this);
			// a coroutine that others wait on ends for them too
			foreach (var w in waiters.ToArray()) if (w.wait == Wait.Condition && w.child == this) w.Resume();
			waiters.Clear();
		}

		internal void Resume()
		{
			child = null;
			ready = null;
			wait = Wait.None;
			Step();
		}

		internal void Step()
		{
			if (stepping || done) return;
			stepping = true;
			try
			{
				while (true)
				{
					bool more;
					try { more = routine.MoveNext(); }
					catch (Exception e) { Debug.LogException(e, owner); more = false; }
					if (!more || done || owner.destroyed) { Stop(); return; }
					if (!Yield(routine.Current)) return;
				}
			}
			finally { stepping = false; }
		}

		// Sets what the coroutine waits on; true when it may go on at once.
		bool Yield(object y)
		{
			frame = Time.frameCount;
			switch (y)
			{
				case null:
					wait = Wait.Frame;
					return false;
				case WaitForSeconds s:
					wait = Wait.Seconds;
					until = Time.time + s.seconds;
					return false;
				case WaitForEndOfFrame _:
					wait = Wait.EndOfFrame;
					return false;
				case WaitForFixedUpdate _:
					wait = Wait.FixedUpdate;
					return false;
				case Coroutine c:
					if (c.done) return true;
					return WaitFor(c);
				case CustomYieldInstruction cy:
					if (!cy.keepWaiting) return true;
					wait = Wait.Condition;
					ready = () => !cy.keepWaiting;
					return false;
				case IEnumerator e:
					var nested = new Coroutine(owner, e, null);
					owner.routines.Add(nested);
					nested.Step();
					if (nested.done) return true;
					return WaitFor(nested);
				case AsyncOperation op:
					if (op.isDone) return true;
					wait = Wait.Condition;
					ready = () => op.isDone;
					return false;
				default:
					wait = Wait.Frame;
					return false;
			}
		}

		bool WaitFor(Coroutine c)
		{
			wait = Wait.Condition;
			child = c;
			ready = () => c.done;
			c.waiters.Add(this);
			return false;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float until = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < until) return true;
				until = -1f;
				return false;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		bool finished;
		internal float progressValue;
		Action<AsyncOperation> onCompleted;

		public bool isDone { get { return finished; } }
		public virtual float progress { get { return finished ? 1f : progressValue; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed
		{
			add { if (finished) value(this); else onCompleted += value; }
			remove { onCompleted -= value; }
		}

		internal void Finish()
		{
			if (finished) return;
			finished = true;
			var c = onCompleted;
			onCompleted = null;
			c?.Invoke(this);
		}
	}
}
