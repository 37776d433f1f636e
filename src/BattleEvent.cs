/*
 * Base class for battle events that run as coroutines. EventLoop runs the optional init check,
 * then drives EventLoopOverride one step per frame. A nested event is stepped alongside, and
 * timers advance by world delta time after each yield. Subclasses override EventLoopOverride and
 * the virtual hooks. IsLoopEnd reports completion, and setting loopEnd during the loop stops it
 * early.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sentai
{
	public class BattleEvent
	{
		// Fields
		protected bool loopEnd;
		protected System.Func<BattleEvent, bool> initCallback;
		protected BattleEvent nestBattleEvent;
		protected System.Collections.IEnumerator nestCoroutine;
		protected List<BattleUnit> _units = new List<BattleUnit>();
		protected List<BattleUnit> targetUnits = new List<BattleUnit>();
		private List<EventTimer> timerList = new List<EventTimer>();

		// Properties
		public BattleUnit mainUnit
		{
			get
			{
				// The first unit is treated as the main unit, and the result is null when the
				// event has no units.
				return (this.units.Count <= 0) ? null : this.units[0];
			}
		}

		public List<BattleUnit> units
		{
			get
			{
				return this._units;
			}
		}

		protected float eventTime
		{
			get;
			private set;
		}

		// Methods
		public System.Collections.IEnumerator EventLoop()
		{
			this.eventTime = 0f;
			this.loopEnd = false;
			// A false result from the callback ends the event without running EventLoopOverride.
			if ((this.initCallback != null) && (!this.initCallback(this)))
			{
				this.loopEnd = true;
			}
			else
			{
				System.Collections.IEnumerator coroutine = this.EventLoopOverride();
				while (coroutine.MoveNext())
				{
					// The nested event is stepped once per parent step, before the parent yields,
					// and only until its own EventLoop marks it finished.
					if ((this.nestBattleEvent != null) && (!this.nestBattleEvent.IsLoopEnd()))
					{
						this.nestCoroutine.MoveNext();
					}
					yield return null;
					// Setting loopEnd inside EventLoopOverride stops the event after the current
					// frame, without advancing timers again.
					if (this.loopEnd)
					{
						break;
					}
					// Timers advance after the frame, so a timer created during a step starts
					// counting on the next frame. Finished timers leave the list but still report
					// isEnd to whoever holds them.
					float deltaTime = BattleTimeControl.WorldDeltaTime;
					this.eventTime += deltaTime;
					this.timerList.RemoveAll(delegate(EventTimer x) {
						x.Update(deltaTime);
						return x.isEnd;
					});
				}
				this.loopEnd = true;
			}
		}

		public void NestEvent(BattleEvent nestBattleEvent)
		{
			this.nestBattleEvent = nestBattleEvent;
			this.nestCoroutine = nestBattleEvent.EventLoop();
		}

		protected EventTimer CreateTimer(float time, float speed = 1f)
		{
			EventTimer timer = new EventTimer(time, speed);
			this.timerList.Add(timer);
			return timer;
		}

		protected virtual System.Collections.IEnumerator EventLoopOverride()
		{
			yield break;
		}

		public virtual int EventPriority()
		{
			return 100;
		}

		public virtual bool IsStackCountEvent()
		{
			return false;
		}

		public virtual bool EventConnection(BattleEvent connectEvent)
		{
			return false;
		}

		public virtual bool EventCancel()
		{
			return false;
		}

		public bool IsLoopEnd()
		{
			return this.loopEnd;
		}

		public virtual bool IsCancel()
		{
			return false;
		}

		// Nested Types
		protected class EventTimer
		{
			// Fields
			public float speed = 1f;

			// Constructors
			public EventTimer(float time, float speed = 1f)
			{
				this.time = 0f;
				this.totalTime = time;
				this.speed = speed;
			}

			// Properties
			public float time
			{
				get;
				private set;
			}

			public float totalTime
			{
				get;
				private set;
			}

			public float rate
			{
				get
				{
					return this.time / this.totalTime;
				}
			}

			public bool isEnd
			{
				get
				{
					// A timer with totalTime 0 counts as ended at once, so a zero wait, such as
					// the first unit's entry delay, does not stall.
					return this.time >= this.totalTime;
				}
			}

			// Methods
			public void Update(float deltaTime)
			{
				// Speed scales progress: at speed 2, a 1 s timer ends after 0.5 s of world time.
				this.time += deltaTime * this.speed;
			}
		}
	}
}
