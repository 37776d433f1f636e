// Stands in for the Unity engine (UnityEngine.dll): the application, its paths and the old scene calls.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		static string root;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		internal static void Reset(string folder)
		{
			root = folder;
			logMessageReceived = null;
			targetFrameRate = -1;
		}

		static string Root
		{
			get
			{
				if (root == null)
				{
					root = Environment.GetEnvironmentVariable("SENTAI_DATA_DIR");
					if (string.IsNullOrEmpty(root)) root = Path.Combine(Path.GetTempPath(), "sentai-data");
				}
				return root;
			}
		}

		static string Dir(params string[] parts)
		{
			var p = Root;
			foreach (var s in parts) p = Path.Combine(p, s);
			Directory.CreateDirectory(p);
			return p;
		}

		internal static string rootFolder { get { return Dir(); } }
		/// <summary>
		/// These folders sit under one root, which comes from an environment variable or the temp
		/// folder, and each is created when read; Unity gives each platform's own paths instead.
		/// </summary>
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }
		public static string dataPath { get { return Dir("data"); } }
		public static string streamingAssetsPath { get { return Dir("data", "StreamingAssets"); } }

		/// <summary>
		/// These are fixed values, unlike Unity, which reports the running player, build and
		/// device.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isFocused { get { return true; } }
		public static string version { get { return "1.0.0"; } }
		public static string productName { get { return "Sentai"; } }
		public static string identifier { get { return "jp.co.sentai"; } }
		public static string unityVersion { get { return "2017.4.0f1"; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		/// <summary>
		/// This only logs the URL, where Unity opens it. Quit only sets a flag and does not close
		/// the player as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { EnginePlayer.QuitRequested = true; }

		public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
		public static int loadedLevel { get { return SceneManager.GetActiveScene().buildIndex; } }
		public static bool isLoadingLevel { get { return Scenes.isLoading; } }
		public static int levelCount { get { return Scenes.order.Count; } }

		public static void LoadLevel(string name) { SceneManager.LoadScene(name, LoadSceneMode.Single); }
		public static void LoadLevel(int index) { SceneManager.LoadScene(index, LoadSceneMode.Single); }
		public static void LoadLevelAdditive(string name) { SceneManager.LoadScene(name, LoadSceneMode.Additive); }
		public static void LoadLevelAdditive(int index) { SceneManager.LoadScene(index, LoadSceneMode.Additive); }
		public static AsyncOperation LoadLevelAsync(string name) { return SceneManager.LoadSceneAsync(name, LoadSceneMode.Single); }
		public static AsyncOperation LoadLevelAsync(int index) { return SceneManager.LoadSceneAsync(index, LoadSceneMode.Single); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return SceneManager.LoadSceneAsync(index, LoadSceneMode.Additive); }

		internal static void Logged(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }
	}
}
