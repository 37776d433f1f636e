// Stands in for the Unity engine (UnityEngine.dll): materials, textures, renderers and cameras, kept as plain values.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine.Rendering
{
	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
	public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
}

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		Shader(string name) { this.name = name; }

		/// <summary>
		/// Always true in this stub. Unity reports whether the shader can run on the current
		/// graphics hardware.
		/// </summary>
		public bool isSupported { get { return true; } }

		// There are no shader files: each name gives one shader object of that name.
		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			lock (shaders)
			{
				Shader s;
				// A name seen for the first time makes a new shader here. Unity's Shader.Find
				// gives null for a shader it does not know.
				if (!shaders.TryGetValue(name, out s))
				{
					shaders[name] = s = new Shader(name);
				}
				return s;
			}
		}

		public static int PropertyToID(string name)
		{
			lock (ids)
			{
				int id;
				if (!ids.TryGetValue(name, out id))
				{
					ids[name] = id = ids.Count + 1;
				}
				return id;
			}
		}
	}

	public class Material : Object
	{
		readonly Dictionary<int, object> values = new Dictionary<int, object>();
		readonly Dictionary<string, string> tags = new Dictionary<string, string>();
		int queue = -1;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : string.Empty; }

		public Material(Material source)
		{
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get; set; }
		/// <summary>
		/// An unset queue (-1) gives a fixed 2000 here. Unity gives the shader's own queue in that
		/// case.
		/// </summary>
		public int renderQueue { get { return queue >= 0 ? queue : 2000; } set { queue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		T Get<T>(int id, T fallback) { object v; return values.TryGetValue(id, out v) && v is T ? (T)v : fallback; }

		/// <summary>
		/// True only once a value has been set on this material. Unity asks the shader whether it
		/// declares the property.
		/// </summary>
		public bool HasProperty(string name) { return values.ContainsKey(Shader.PropertyToID(name)); }
		public bool HasProperty(int nameID) { return values.ContainsKey(nameID); }

		public void SetColor(string name, Color value) { values[Shader.PropertyToID(name)] = value; }
		public void SetColor(int nameID, Color value) { values[nameID] = value; }
		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
		public Color GetColor(int nameID) { return Get(nameID, Color.white); }
		public void SetFloat(string name, float value) { values[Shader.PropertyToID(name)] = value; }
		public void SetFloat(int nameID, float value) { values[nameID] = value; }
		public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
		public float GetFloat(int nameID) { return Get(nameID, 0f); }
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public int GetInt(int nameID) { return (int)GetFloat(nameID); }
		public void SetVector(string name, Vector4 value) { values[Shader.PropertyToID(name)] = value; }
		public void SetVector(int nameID, Vector4 value) { values[nameID] = value; }
		public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
		public Vector4 GetVector(int nameID) { return Get(nameID, Vector4.zero); }
		public void SetTexture(string name, Texture value) { values[Shader.PropertyToID(name)] = value; }
		public void SetTexture(int nameID, Texture value) { values[nameID] = value; }
		public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
		public Texture GetTexture(int nameID) { return Get<Texture>(nameID, null); }
		public void SetTextureOffset(string name, Vector2 value) { values[Shader.PropertyToID(name + "_ST.offset")] = value; }
		public Vector2 GetTextureOffset(string name) { return Get(Shader.PropertyToID(name + "_ST.offset"), Vector2.zero); }
		public void SetTextureScale(string name, Vector2 value) { values[Shader.PropertyToID(name + "_ST.scale")] = value; }
		public Vector2 GetTextureScale(string name) { return Get(Shader.PropertyToID(name + "_ST.scale"), Vector2.one); }

		public void SetOverrideTag(string tag, string val) { tags[tag] = val; }
		public string GetTag(string tag, bool searchFallbacks) { return GetTag(tag, searchFallbacks, string.Empty); }
		/// <summary>
		/// Only tags set with SetOverrideTag are found, and searchFallbacks is ignored. Unity also
		/// reads the tags the shader itself declares.
		/// </summary>
		public string GetTag(string tag, bool searchFallbacks, string defaultValue) { string v; return tags.TryGetValue(tag, out v) ? v : defaultValue; }

		// Nothing draws; the pass is always there.
		public bool SetPass(int pass) { return true; }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			shader = mat.shader;
			queue = mat.queue;
			values.Clear();
			foreach (KeyValuePair<int, object> kv in mat.values)
			{
				values[kv.Key] = kv.Value;
			}
			tags.Clear();
			foreach (KeyValuePair<string, string> kv in mat.tags)
			{
				tags[kv.Key] = kv.Value;
			}
		}
	}

	public class Texture : Object
	{
		internal int w;
		internal int h;

		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		Color32[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

		/// <summary>
		/// The mipChain and linear arguments are ignored in this stub, and no mipmaps exist.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			format = textureFormat;
			Resize(width, height);
		}

		public TextureFormat format { get; private set; }

		public bool Resize(int width, int height)
		{
			w = Math.Max(0, width);
			h = Math.Max(0, height);
			pixels = new Color32[w * h];
			return true;
		}

		/// <summary>
		/// Coordinates outside the texture are always clamped to the edge, whatever wrapMode holds.
		/// Unity repeats them when wrapMode is Repeat.
		/// </summary>
		public Color GetPixel(int x, int y)
		{
			if (w == 0 || h == 0)
			{
				return Color.clear;
			}
			return pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < w && y < h)
			{
				pixels[y * w + x] = color;
			}
		}

		public Color[] GetPixels()
		{
			Color[] r = new Color[pixels.Length];
			for (int i = 0; i < r.Length; i++)
			{
				r[i] = pixels[i];
			}
			return r;
		}

		public void SetPixels(Color[] colors)
		{
			for (int i = 0; i < pixels.Length && i < colors.Length; i++)
			{
				pixels[i] = colors[i];
			}
		}

		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
		public void SetPixels32(Color32[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }

		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		// Nothing is rendered, so what is read from the active render texture is transparent black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					SetPixel(destX + x, destY + y, Color.clear);
				}
			}
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { ReadPixels(source, destX, destY); }

		// Takes the size from the PNG or JPEG header; the pixels stay blank (images are not decoded here).
		public bool LoadImage(byte[] data)
		{
			int iw, ih;
			if (!ImageSize(data, out iw, out ih))
			{
				return false;
			}
			Resize(iw, ih);
			return true;
		}

		static bool ImageSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (d == null || d.Length < 24)
			{
				return false;
			}
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return true;
			}
			if (d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length && d[i] == 0xFF)
				{
					byte marker = d[i + 1];
					int len = d[i + 2] << 8 | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						height = d[i + 5] << 8 | d[i + 6];
						width = d[i + 7] << 8 | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = h - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels[y * w + x];
					raw.WriteByte(c.r);
					raw.WriteByte(c.g);
					raw.WriteByte(c.b);
					raw.WriteByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
			{
				raw.Position = 0;
				raw.CopyTo(zs);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, w);
			BigEndian(ihdr, 4, h);
			ihdr[8] = 8;
			ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			BigEndian(head, 0, data.Length);
			for (int i = 0; i < 4; i++)
			{
				head[4 + i] = (byte)type[i];
			}
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			byte[] tail = new byte[4];
			BigEndian(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> pool = new List<RenderTexture>();

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			w = width;
			h = height;
			this.depth = depth;
			this.format = format;
		}

		public static RenderTexture active { get; set; }

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool IsCreated() { return created; }
		bool created;

		public bool Create() { created = true; return true; }
		public void Release() { created = false; }

		public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }

		// Released textures of the same size and format are handed out again.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			lock (pool)
			{
				RenderTexture rt = pool.Find(t => t.w == width && t.h == height && t.depth == depthBuffer && t.format == format);
				if (rt != null)
				{
					pool.Remove(rt);
					return rt;
				}
			}
			RenderTexture n = new RenderTexture(width, height, depthBuffer, format);
			n.Create();
			return n;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp == null)
			{
				return;
			}
			lock (pool)
			{
				if (!pool.Contains(temp))
				{
					pool.Add(temp);
				}
			}
		}
	}

	public sealed class Sprite : Object
	{
		Sprite() { }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

		// The pivot is given normalized and kept in pixels, as the engine reports it.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : string.Empty };
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		/// <summary>
		/// Triangle indices are stored without the check Unity makes that each index is below the
		/// vertex count.
		/// </summary>
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int subMeshCount { get; set; } = 1;
		public int vertexCount { get { return vertices.Length; } }

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
			colors = new Color[0];
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh
		{
			// Returns the shared mesh itself and makes a new one only when none is set. Unity's
			// mesh getter gives a copy of an assigned shared mesh the first time it is read.
			get { return sharedMesh ?? (sharedMesh = new Mesh { name = name }); }
			set { sharedMesh = value; }
		}
	}

	// Reading material gives this renderer its own copy of the shared one, once, as the engine does.
	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool instanced;

		public bool enabled { get; set; } = true;
		/// <summary>
		/// Here visibility only follows enabled and the object's active state. Unity reports
		/// whether any camera renders this renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = false; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; }
		}

		public Material material
		{
			get { Instance(); return sharedMaterial; }
			set { sharedMaterial = value; instanced = true; }
		}

		public Material[] materials
		{
			get { Instance(); return sharedMaterials; }
			set { sharedMaterials = value; instanced = true; }
		}

		void Instance()
		{
			if (instanced)
			{
				return;
			}
			if (shared.Length == 0)
			{
				shared = new Material[] { new Material(Shader.Find("Standard")) };
			}
			for (int i = 0; i < shared.Length; i++)
			{
				if (shared[i] != null)
				{
					shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
				}
			}
			instanced = true;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public bool updateWhenOffscreen { get; set; }
	}

	public sealed class ParticleRenderer : Renderer
	{
		public float lengthScale { get; set; } = 2f;
	}

	// Plays for its duration on the engine's time; a looping one plays until stopped.
	public sealed class ParticleSystem : Component
	{
		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) { this.system = system; }

			public float duration { get { return system.duration; } set { system.duration = value; } }
			public bool loop { get { return system.loop; } set { system.loop = value; } }
			public float simulationSpeed { get { return system.simulationSpeed; } set { system.simulationSpeed = value; } }
			public Color startColor { get { return system.startColor; } set { system.startColor = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system) { this.system = system; }

			public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
		}

		bool playing;
		bool paused;
		bool emitting = true;
		float startTime;
		float pausedAt;

		// Starts on creation as if woken (play on awake); not looping, so an effect ends after its duration.
		public ParticleSystem()
		{
			if (playOnAwake)
			{
				playing = true;
				startTime = Time.time;
			}
		}

		public float duration = 5f;
		public bool loop;
		public float simulationSpeed = 1f;
		public Color startColor = Color.white;
		public bool playOnAwake = true;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		public float time
		{
			get
			{
				if (!playing)
				{
					return 0f;
				}
				float t = ((paused ? pausedAt : Time.time) - startTime) * simulationSpeed;
				return loop ? Mathf.Repeat(t, duration) : Mathf.Min(t, duration);
			}
		}

		public bool isPlaying { get { return playing && !paused && (loop || (Time.time - startTime) * simulationSpeed < duration); } }
		public bool isPaused { get { return playing && paused; } }
		public bool isStopped { get { return !isPlaying && !isPaused; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			if (paused)
			{
				startTime += Time.time - pausedAt;
				paused = false;
			}
			else if (!isPlaying)
			{
				startTime = Time.time;
				playing = true;
			}
			if (withChildren)
			{
				foreach (ParticleSystem ps in Children())
				{
					ps.Play(false);
				}
			}
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			playing = false;
			paused = false;
			if (withChildren)
			{
				foreach (ParticleSystem ps in Children())
				{
					ps.Stop(false);
				}
			}
		}

		public void Pause()
		{
			if (playing && !paused)
			{
				paused = true;
				pausedAt = Time.time;
			}
		}

		/// <summary>
		/// No particles are kept in this stub, so there is nothing to remove. Unity clears the live
		/// particles.
		/// </summary>
		public void Clear() { }

		// Moves the system on by t seconds and leaves it paused there, as the engine does.
		public void Simulate(float t) { Simulate(t, true, true); }

		public void Simulate(float t, bool withChildren, bool restart)
		{
			if (restart || !playing)
			{
				playing = true;
				startTime = Time.time;
			}
			startTime -= t / Math.Max(simulationSpeed, 1E-06f);
			paused = true;
			pausedAt = Time.time;
		}

		IEnumerable<ParticleSystem> Children()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
			{
				if (ps != this)
				{
					yield return ps;
				}
			}
		}
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2 }

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	// Cameras project with a plain perspective (or orthographic) model; Render draws nothing.
	public sealed class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera>();

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public int pixelWidth { get { return (int)((targetTexture != null ? targetTexture.width : Screen.width) * rect.width); } }
		public int pixelHeight { get { return (int)((targetTexture != null ? targetTexture.height : Screen.height) * rect.height); } }
		public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

		// Every camera made is known; main is the first live, enabled one tagged MainCamera, else the first such.
		public Camera() { lock (cameras) cameras.Add(this); }

		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				foreach (Camera c in all)
				{
					if (c.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				// When no camera carries the MainCamera tag, this falls back to the first live
				// camera. Unity's Camera.main gives null in that case.
				return all.Length > 0 ? all[0] : null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				lock (cameras)
				{
					cameras.RemoveAll(c => c.destroyed || c.go != null && c.go.destroyed);
					return cameras.FindAll(c => c.go != null && !c.go.isAsset && c.isActiveAndEnabled).ToArray();
				}
			}
		}

		public static int allCamerasCount { get { return allCameras.Length; } }

		public void Render() { }

		Vector2 HalfExtent(float z)
		{
			if (orthographic)
			{
				return new Vector2(orthographicSize * aspect, orthographicSize);
			}
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			return new Vector2(t * aspect, t);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtent(local.z);
			if (half.x == 0f || half.y == 0f)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3(local.x / half.x * 0.5f + 0.5f, local.y / half.y * 0.5f + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtent(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(pixelWidth > 0 ? position.x / pixelWidth : 0f, pixelHeight > 0 ? position.y / pixelHeight : 0f, position.z));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(pixelWidth > 0 ? position.x / pixelWidth : 0f, pixelHeight > 0 ? position.y / pixelHeight : 0f, position.z);
		}
	}

	public static class GL
	{
		public const int LINES = 1;
		public const int TRIANGLES = 4;
		public const int TRIANGLE_STRIP = 5;
		public const int QUADS = 7;

		/// <summary>
		/// Every GL call here has an empty body, so immediate-mode drawing is accepted and dropped.
		/// </summary>
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Vertex(Vector3 v) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
	}

	public static class Graphics
	{
		/// <summary>
		/// Each Blit leaves dest untouched here. Unity copies source into dest, through mat when
		/// one is given.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
	}

	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }

		public int fontSize { get; set; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = string.Empty;
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public int fontSize { get; set; }
		public TextAnchor anchor { get; set; }
	}
}
