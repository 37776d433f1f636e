// Stands in for the Unity engine (UnityEngine.dll): scenes, built by the builders the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal readonly int handle;
		internal Scene(int handle) { this.handle = handle; }

		Scenes.Record record { get { return Scenes.Find(handle); } }
		public string name { get { return record?.name; } }
		/// <summary>
		/// The path is built from the scene name under a fixed folder in this stub, whereas Unity
		/// reports the scene's real asset path.
		/// </summary>
		public string path { get { return record == null ? null : "Assets/Scenes/" + record.name + ".unity"; } }
		public int buildIndex { get { return record?.buildIndex ?? -1; } }
		public bool isLoaded { get { return record != null && record.loaded; } }
		public int rootCount { get { return GetRootGameObjects().Length; } }
		public bool IsValid() { return record != null; }
		public GameObject[] GetRootGameObjects()
		{
			var list = new List<GameObject>();
			foreach (var g in PlayerLoop.LiveObjects()) if (g.tf.parent == null && g.sceneHandle == handle) list.Add(g);
			return list.ToArray();
		}
		public override int GetHashCode() { return handle; }
		public override bool Equals(object other) { return other is Scene s && s.handle == handle; }
		public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
		public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		public static int sceneCount { get { return Scenes.loaded.Count; } }
		/// <summary>
		/// Counts the names given to Register, which stand in for the build settings in this stub.
		/// </summary>
		public static int sceneCountInBuildSettings { get { return Scenes.order.Count; } }
		public static Scene GetActiveScene() { return new Scene(Scenes.active?.handle ?? 0); }
		public static bool SetActiveScene(Scene scene)
		{
			var r = Scenes.Find(scene.handle);
			if (r == null || !r.loaded) return false;
			var old = GetActiveScene();
			Scenes.active = r;
			activeSceneChanged?.Invoke(old, scene);
			return true;
		}
		public static Scene GetSceneAt(int index) { return new Scene(Scenes.loaded[index].handle); }
		public static Scene GetSceneByName(string name)
		{
			// Only an exact name matches here, whereas Unity also accepts the scene's path as
			// shown in the build settings.
			foreach (var r in Scenes.loaded) if (r.name == name) return new Scene(r.handle);
			return default(Scene);
		}

		public static void LoadScene(string sceneName) { Scenes.Request(sceneName, LoadSceneMode.Single, false); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Scenes.Request(sceneName, mode, false); }
		public static void LoadScene(int sceneBuildIndex) { Scenes.Request(Scenes.NameAt(sceneBuildIndex), LoadSceneMode.Single, false); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Scenes.Request(Scenes.NameAt(sceneBuildIndex), mode, false); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Scenes.Request(sceneName, LoadSceneMode.Single, true); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Scenes.Request(sceneName, mode, true); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Scenes.Request(Scenes.NameAt(sceneBuildIndex), LoadSceneMode.Single, true); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Scenes.Request(Scenes.NameAt(sceneBuildIndex), mode, true); }
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return Scenes.Unload(GetSceneByName(sceneName)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene) { return Scenes.Unload(scene); }
		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return Scenes.Unload(GetSceneByName(Scenes.NameAt(sceneBuildIndex))); }

		internal static void Loaded(Scene s, LoadSceneMode mode) { sceneLoaded?.Invoke(s, mode); }
		internal static void Unloaded(Scene s) { sceneUnloaded?.Invoke(s); }
		internal static void ActiveChanged(Scene a, Scene b) { activeSceneChanged?.Invoke(a, b); }
		internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
	}
}

namespace UnityEngine
{
	using UnityEngine.SceneManagement;

	internal static class Scenes
	{
		internal const int DontDestroyHandle = -1;

		internal sealed class Record
		{
			public int handle;
			public string name;
			public int buildIndex = -1;
			public bool loaded = true;
		}

		sealed class Pending
		{
			public string name;
			public LoadSceneMode mode;
			public AsyncOperation op;
			public Record unload;
		}

		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static readonly List<string> order = new List<string>();
		internal static readonly List<Record> loaded = new List<Record>();
		static readonly List<Pending> queue = new List<Pending>();
		static readonly Record dontDestroy = new Record { handle = DontDestroyHandle, name = "DontDestroyOnLoad" };
		internal static Record active;
		static Record building;
		static int nextHandle;

		internal static void Clear(bool keepBuilders)
		{
			if (!keepBuilders)
			{
				builders.Clear();
				order.Clear();
			}
			loaded.Clear();
			queue.Clear();
			building = null;
			nextHandle = 0;
			active = new Record { handle = nextHandle++, name = "" };
			loaded.Add(active);
			SceneManager.ClearEvents();
		}

		internal static void Register(string name, Action builder)
		{
			if (!builders.ContainsKey(name)) order.Add(name);
			builders[name] = builder;
		}

		internal static int CurrentHandle { get { return (building ?? active)?.handle ?? 0; } }
		internal static bool isLoading { get { return queue.Count > 0; } }

		internal static Record Find(int handle)
		{
			if (handle == DontDestroyHandle) return dontDestroy;
			foreach (var r in loaded) if (r.handle == handle) return r;
			return null;
		}

		internal static Scene Get(int handle) { return new Scene(handle); }

		internal static string NameAt(int index) { return index >= 0 && index < order.Count ? order[index] : "#" + index; }

		internal static AsyncOperation Request(string name, LoadSceneMode mode, bool async)
		{
			if (name == null || !builders.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
				return null;
			}
			var p = new Pending { name = name, mode = mode, op = new AsyncOperation() };
			if (!async) p.op.allowSceneActivation = true;
			queue.Add(p);
			return async ? p.op : null;
		}

		internal static AsyncOperation Unload(Scene scene)
		{
			var r = Find(scene.handle);
			// Nothing here stops the last loaded scene from being unloaded, whereas Unity refuses
			// to unload it.
			if (r == null || r.handle == DontDestroyHandle || !r.loaded) return null;
			var p = new Pending { unload = r, op = new AsyncOperation() };
			queue.Add(p);
			return p.op;
		}

		internal static void ProcessPending()
		{
			while (queue.Count > 0)
			{
				var p = queue[0];
				if (p.unload == null && !p.op.allowSceneActivation)
				{
					p.op.progressValue = 0.9f;
					return;
				}
				queue.RemoveAt(0);
				if (p.unload != null) UnloadNow(p.unload);
				else Load(p.name, p.mode);
				p.op.Finish();
			}
		}

		static void UnloadNow(Record r)
		{
			foreach (var g in new Scene(r.handle).GetRootGameObjects()) PlayerLoop.DestroyNow(g);
			r.loaded = false;
			loaded.Remove(r);
			if (active == r) active = loaded.Count > 0 ? loaded[0] : null;
			SceneManager.Unloaded(new Scene(r.handle));
		}

		internal static void Load(string name, LoadSceneMode mode)
		{
			if (!builders.TryGetValue(name, out var builder))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			var old = active;
			if (mode == LoadSceneMode.Single)
				foreach (var r in loaded.ToArray()) UnloadNow(r);
			var rec = new Record { handle = nextHandle++, name = name, buildIndex = order.IndexOf(name) };
			loaded.Add(rec);
			if (mode == LoadSceneMode.Single || active == null) active = rec;
			var prev = building;
			building = rec;
			try
			{
				PlayerLoop.Build(() =>
				{
					try { builder(); }
					catch (Exception e) { Debug.LogException(e); }
				});
			}
			finally { building = prev; }
			if (mode == LoadSceneMode.Single) Time.LevelLoaded();
			var s = new Scene(rec.handle);
			SceneManager.Loaded(s, mode);
			if (active == rec && old != rec) SceneManager.ActiveChanged(old == null ? default(Scene) : new Scene(old.handle), s);
		}
	}
}
