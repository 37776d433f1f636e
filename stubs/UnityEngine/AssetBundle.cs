// Stands in for the Unity engine (UnityEngine.dll): asset bundles, whose assets come blank, named as asked.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly List<AssetBundle> open = new List<AssetBundle>();

		AssetBundle(string name)
		{
			this.name = name;
			open.Add(this);
		}

		public Object mainAsset { get { return LoadAsset(name, typeof(GameObject)); } }
		public bool isStreamedSceneAssetBundle { get { return false; } }

		public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromMemory(binary, 0); }
		/// <summary>
		/// Any non-empty array gives a bundle and the crc is ignored, where Unity reads the data
		/// and fails on bytes that are not a bundle. Likewise, any existing file opens in
		/// LoadFromFile.
		/// </summary>
		public static AssetBundle LoadFromMemory(byte[] binary, uint crc)
		{
			if (binary == null || binary.Length == 0) { Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'."); return null; }
			return new AssetBundle("memory");
		}
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return LoadFromMemoryAsync(binary, 0); }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) { return Request(LoadFromMemory(binary, crc)); }
		public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0); }
		public static AssetBundle LoadFromFile(string path, uint crc)
		{
			if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
			return new AssetBundle(Path.GetFileName(path));
		}
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return LoadFromFileAsync(path, 0); }
		public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return Request(LoadFromFile(path, crc)); }
		public static AssetBundle[] GetAllLoadedAssetBundles() { return open.ToArray(); }
		internal static void CloseAll() { open.Clear(); }

		static AssetBundleCreateRequest Request(AssetBundle bundle)
		{
			var r = new AssetBundleCreateRequest { bundle = bundle };
			r.Finish();
			return r;
		}

		/// <summary>
		/// This returns true for any name until the bundle is unloaded, where Unity checks that the
		/// bundle holds that asset.
		/// </summary>
		public bool Contains(string name) { return !destroyed; }
		public string[] GetAllAssetNames() { return new List<string>(assets.Keys).ToArray(); }
		public string[] GetAllScenePaths() { return new string[0]; }

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		/// <summary>
		/// Any name yields a blank asset of the type asked for, kept per lower-cased name and type,
		/// where Unity returns null for an asset the bundle lacks.
		/// </summary>
		public Object LoadAsset(string name, Type type)
		{
			if (destroyed || name == null) return null;
			if (type == typeof(Object)) type = MainAssetType(name);
			var key = name.ToLowerInvariant() + "|" + type.FullName;
			if (!assets.TryGetValue(key, out var o) || o == null)
				assets[key] = o = Assets.Blank(type, Path.GetFileNameWithoutExtension(name));
			return o;
		}
		// A bundle's asset asked for as Object is the asset its file imports as.
		static Type MainAssetType(string name)
		{
			switch (Path.GetExtension(name).ToLowerInvariant())
			{
				case ".anim": return typeof(AnimationClip);
				case ".png": case ".tga": case ".jpg": return typeof(Texture2D);
				case ".mat": return typeof(Material);
				default: return typeof(GameObject);
			}
		}
		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
		/// <summary>
		/// The request completes before it is returned, unlike Unity's requests, which finish
		/// later.
		/// </summary>
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			var r = new AssetBundleRequest { loaded = LoadAsset(name, type) };
			r.Finish();
			return r;
		}
		public Object[] LoadAllAssets() { return new List<Object>(assets.Values).ToArray(); }
		public T[] LoadAllAssets<T>() where T : Object
		{
			var list = new List<T>();
			foreach (var o in assets.Values) if (o is T t) list.Add(t);
			return list.ToArray();
		}
		public Object[] LoadAllAssets(Type type)
		{
			var list = new List<Object>();
			foreach (var o in assets.Values) if (type.IsInstanceOfType(o)) list.Add(o);
			return list.ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (var o in assets.Values) if (o != null) o.destroyed = true;
			assets.Clear();
			open.Remove(this);
			destroyed = true;
		}
	}

	// A blank manifest: the stand-in bundles depend on nothing and have no variants.
	public class AssetBundleManifest : Object
	{
		public string[] GetAllAssetBundles() { return new string[0]; }
		public string[] GetAllAssetBundlesWithVariant() { return new string[0]; }
		public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
		public string[] GetDirectDependencies(string assetBundleName) { return new string[0]; }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle bundle;
		public AssetBundle assetBundle { get { return bundle; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object loaded;
		public Object asset { get { return loaded; } }
		public Object[] allAssets { get { return loaded == null ? new Object[0] : new[] { loaded }; } }
	}

	public static class Caching
	{
		public static bool CleanCache()
		{
			var dir = Path.Combine(Application.temporaryCachePath, "UnityCache");
			if (Directory.Exists(dir)) Directory.Delete(dir, true);
			return true;
		}
		public static bool ClearCache() { return CleanCache(); }
		public static bool ready { get { return true; } }
		public static bool compressionEnabled { get; set; } = true;
	}
}
