// Stands in for the Unity engine (UnityEngine.dll): assets; missing art comes as blank assets of the type asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(string className)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (var t in a.GetTypes())
					if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
			Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
			return null;
		}
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			foreach (var message in new[] { "Awake", "OnEnable" })
				for (var t = type; t != typeof(ScriptableObject); t = t.BaseType)
				{
					var m = t.GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (m == null) continue;
					try { m.Invoke(so, null); }
					catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
					break;
				}
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object loaded;
		public Object asset { get { return loaded; } }
	}

	public sealed class Resources
	{
		/// <summary>
		/// Where Unity gives null for a path it cannot find, this stub mostly gives a blank
		/// placeholder of the asked type, built in FromResources.
		/// </summary>
		public static Object Load(string path) { return Assets.FromResources(path, null); }
		public static Object Load(string path, Type systemTypeInstance) { return Assets.FromResources(path, systemTypeInstance); }
		public static T Load<T>(string path) where T : Object { return (T)Assets.FromResources(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			// The asset is loaded during this call, and Finish is called before the request is
			// returned. Unity's request completes over later frames.
			var r = new ResourceRequest { loaded = Assets.FromResources(path, type == typeof(Object) ? null : type) };
			r.Finish();
			return r;
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var all = LoadAll(path, typeof(T));
			var result = new T[all.Length];
			Array.Copy(all, result, all.Length);
			return result;
		}
		public static Object[] LoadAll(string path, Type type)
		{
			var list = new List<Object>();
			var dir = Assets.ResourcesPath(path);
			if (dir != null && Directory.Exists(dir))
				foreach (var f in Directory.GetFiles(dir))
				{
					var o = Assets.FromResources(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), type == typeof(Object) ? null : type);
					if (o != null && type.IsInstanceOfType(o)) list.Add(o);
				}
			return list.ToArray();
		}
		/// <summary>
		/// Does nothing here, so the asset stays in the Assets cache. Unity unloads the asset from
		/// memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Finish();
			return op;
		}
	}

	internal static class Assets
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void Clear() { cache.Clear(); }

		internal static string ResourcesPath(string path)
		{
			var root = EnginePlayer.ResourcesFolder;
			return string.IsNullOrEmpty(root) ? null : Path.Combine(root, path.Replace('\\', '/'));
		}

		static string ShippedFile(string path)
		{
			var full = ResourcesPath(path);
			if (full == null) return null;
			var dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			var name = Path.GetFileName(full);
			foreach (var f in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name) return f;
			return null;
		}

		static bool IsImage(string file)
		{
			var ext = Path.GetExtension(file).ToLowerInvariant();
			return ext == ".png" || ext == ".jpg" || ext == ".jpeg";
		}

		// A shipped file gives its content; else a blank asset of the type asked (a prefab when none is named).
		internal static Object FromResources(string path, Type type)
		{
			var key = path + "|" + type?.FullName;
			if (cache.TryGetValue(key, out var o) && o != null) return o;
			var file = ShippedFile(path);
			var name = Path.GetFileName(path);
			if (file != null && (type == null || type == typeof(TextAsset)) && !IsImage(file))
				o = new TextAsset(File.ReadAllBytes(file)) { name = name };
			else if (file != null && IsImage(file) && (type == null || type == typeof(Texture2D) || type == typeof(Texture)))
			{
				var tex = new Texture2D(2, 2);
				tex.LoadImage(File.ReadAllBytes(file));
				tex.name = name;
				o = tex;
			}
			else if (type == typeof(TextAsset) || type == null && file == null && path.Length == 0) return null;
			else o = Blank(type ?? typeof(GameObject), name);
			return cache[key] = o;
		}

		internal static Object Blank(Type type, string name)
		{
			Object o;
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				PlayerLoop.assetDepth++;
				GameObject g;
				try { g = new GameObject(name); }
				finally { PlayerLoop.assetDepth--; }
				g.placeholder = true;
				if (!typeof(Component).IsAssignableFrom(type)) return g;
				var t = Concrete.Of(type);
				return t == null ? null : g.GetComponent(t);
			}
			if (type == typeof(TextAsset)) o = new TextAsset("");
			else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(2, 2);
			else if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
			else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(Concrete.Of(type));
			else o = Create(Concrete.Of(type));
			if (o != null) o.name = name;
			return o;
		}

		static Object Create(Type type)
		{
			if (type == null) return null;
			try { return (Object)Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { }
			foreach (var ctor in type.GetConstructors())
			{
				var ps = ctor.GetParameters();
				var args = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
					args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
				try { return (Object)ctor.Invoke(args); }
				catch (System.Reflection.TargetInvocationException) { }
			}
			return null;
		}
	}
}
