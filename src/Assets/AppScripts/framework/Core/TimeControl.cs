/*
 * Scales Unity's frame delta by a per-instance factor: timeScale 0.5 with a 0.02 s frame gives
 * deltaTime 0.01.
 */
using UnityEngine;
using System;

namespace Sentai
{
	public class TimeControl {

		public Action<TimeControl> timeScaleChangeCallback;

		public float _timeScale = 1f;
		public float timeScale
		{
			get { return _timeScale; }
			// The callback fires on every assignment; writing _timeScale directly skips it.
			set { _timeScale = value; if(timeScaleChangeCallback!=null)timeScaleChangeCallback(this); }
		}

		public virtual float totalTimeScale
		{
			get
			{
				return timeScale ;
			}
		}

		public float deltaTime { get { return totalTimeScale *  Time.deltaTime; } }
		public float GetDeltaTime() { return deltaTime; }

		public virtual float GetTime() { return Time.time; }
	}
}
