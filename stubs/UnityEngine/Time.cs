// Stands in for the Unity engine (UnityEngine.dll): simulated time, advanced a fixed step each frame.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;
		static float levelLoad;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		/// <summary>
		/// Unity smooths this value and steps fixedTime by fixedDeltaTime, but this stub returns
		/// deltaTime and time unchanged.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeSinceLevelLoad { get { return time - levelLoad; } }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get { return time; } }
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static int captureFramerate { get; set; }
		public static float timeScale
		{
			get { return scale; }
			set
			{
				if (value < 0f) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; }
				scale = value;
			}
		}

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			deltaTime = step * scale;
			time += deltaTime;
		}

		internal static void LevelLoaded() { levelLoad = time; }

		internal static void Reset()
		{
			scale = 1f;
			levelLoad = 0f;
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
		}
	}
}
