// Stands in for the Unity engine (UnityEngine.dll): the player that runs the frames, driven by the host and the tests.
using System;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
	public static class EnginePlayer
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double nextFrameAt;

		// Seconds of simulated time per frame.
		public static float FrameStep { get; set; } = 1f / 30f;
		// When true each frame waits for the wall clock to catch up.
		public static bool RealTime { get; set; }
		// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }
		// A folder laid out as a Resources folder: TextAssets are read from it.
		public static string ResourcesFolder { get; set; }

		public static void RegisterScene(string name, Action builder) { Scenes.Register(name, builder); }

		public static void Reset(string dataFolder)
		{
			PlayerLoop.Clear();
			Scenes.Clear(false);
			Time.Reset();
			Assets.Clear();
			AssetBundle.CloseAll();
			Application.Reset(dataFolder);
			PlayerPrefs.Reset();
			QuitRequested = false;
			nextFrameAt = 0;
		}

		// Opens a scene at once: its objects are built and awake when this returns; Start comes with the first frame.
		public static void LoadScene(string name) { Scenes.Load(name, SceneManagement.LoadSceneMode.Single); }

		public static void Frame()
		{
			if (!RealTime) HttpCall.AwaitInFlight(TimeSpan.FromSeconds(30));
			PlayerLoop.Frame(FrameStep);
			if (!RealTime) return;
			double now = clock.Elapsed.TotalSeconds;
			nextFrameAt = Math.Max(nextFrameAt + FrameStep, now - 1.0);
			if (nextFrameAt > now) Thread.Sleep(TimeSpan.FromSeconds(nextFrameAt - now));
		}

		// Runs frames until the condition holds or the simulated seconds run out; tells whether it held.
		public static bool RunUntil(Func<bool> condition, float maxSimulatedSeconds)
		{
			float end = Time.unscaledTime + maxSimulatedSeconds;
			while (!condition())
			{
				if (Time.unscaledTime >= end) return false;
				Frame();
			}
			return true;
		}

		public static void RunFor(float seconds)
		{
			float end = Time.unscaledTime + seconds;
			while (Time.unscaledTime < end - FrameStep * 0.001f) Frame();
		}
	}
}
