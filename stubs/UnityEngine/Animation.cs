// Stands in for the Unity engine (UnityEngine.dll): animators, clips and curves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public string functionName = string.Empty;
		public float time;
		public float floatParameter;
		public int intParameter;
		public string stringParameter = string.Empty;
		public Object objectReferenceParameter;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
	}

	public sealed class AnimationClip : Object
	{
		readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
		float clipLength;

		// A clip whose keys are not known here lasts one second.
		public float length { get { return clipLength > 0f ? clipLength : 1f; } set { clipLength = value; } }
		public float frameRate { get; set; } = 60f;
		public bool isLooping { get; set; }
		public bool legacy { get; set; }

		public AnimationEvent[] events
		{
			get { return eventList.ToArray(); }
			set { eventList.Clear(); if (value != null) eventList.AddRange(value); eventList.Sort((a, b) => a.time.CompareTo(b.time)); }
		}

		public void AddEvent(AnimationEvent evt)
		{
			eventList.Add(evt);
			eventList.Sort((a, b) => a.time.CompareTo(b.time));
		}
	}

	public class RuntimeAnimatorController : Object
	{
		internal AnimationClip[] clips = new AnimationClip[0];
		internal readonly Dictionary<string, string> triggerStates = new Dictionary<string, string>();

		public RuntimeAnimatorController() { }

		// What a controller asset holds: its states' clips (each named as its state) and, in pairs, each
		// trigger and the state it leads to.
		public RuntimeAnimatorController(AnimationClip[] clips, params string[] triggerStatePairs)
		{
			this.clips = clips;
			for (int i = 0; i + 1 < triggerStatePairs.Length; i += 2) triggerStates[triggerStatePairs[i]] = triggerStatePairs[i + 1];
		}

		public virtual AnimationClip[] animationClips { get { return (AnimationClip[])clips.Clone(); } }

		internal virtual AnimationClip FindClip(string stateName)
		{
			foreach (AnimationClip c in clips)
			{
				if (c != null && c.name == stateName)
				{
					return c;
				}
			}
			return null;
		}
	}

	public class AnimationClipPair
	{
		public AnimationClip originalClip;
		public AnimationClip overrideClip;
	}

	// Overrides are kept by the original clip's name; a state of that name plays the override.
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

		public AnimatorOverrideController() { }
		public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		AnimationClip[] BaseClips { get { return runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0]; } }

		public AnimationClip this[string name]
		{
			get
			{
				AnimationClip c;
				if (overrides.TryGetValue(name, out c))
				{
					return c;
				}
				return runtimeAnimatorController != null ? runtimeAnimatorController.FindClip(name) : null;
			}
			set
			{
				if (value == null)
				{
					overrides.Remove(name);
				}
				else
				{
					overrides[name] = value;
				}
			}
		}

		public AnimationClip this[AnimationClip clip]
		{
			get { return clip != null ? this[clip.name] : null; }
			set { if (clip != null) this[clip.name] = value; }
		}

		public int overridesCount { get { return BaseClips.Length; } }

		public AnimationClipPair[] clips
		{
			get
			{
				AnimationClip[] originals = BaseClips;
				AnimationClipPair[] pairs = new AnimationClipPair[originals.Length];
				for (int i = 0; i < originals.Length; i++)
				{
					AnimationClip over;
					overrides.TryGetValue(originals[i].name, out over);
					pairs[i] = new AnimationClipPair { originalClip = originals[i], overrideClip = over };
				}
				return pairs;
			}
			set
			{
				foreach (AnimationClipPair p in value)
				{
					if (p != null && p.originalClip != null)
					{
						this[p.originalClip.name] = p.overrideClip;
					}
				}
			}
		}

		public override AnimationClip[] animationClips
		{
			get
			{
				List<AnimationClip> r = new List<AnimationClip>();
				foreach (AnimationClip c in BaseClips)
				{
					r.Add(this[c.name]);
				}
				foreach (KeyValuePair<string, AnimationClip> kv in overrides)
				{
					if (!r.Contains(kv.Value))
					{
						r.Add(kv.Value);
					}
				}
				return r.ToArray();
			}
		}

		internal override AnimationClip FindClip(string stateName) { return this[stateName]; }
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		internal int hash;
		internal float time;
		internal float stateLength;
		internal float stateSpeed;

		/// <summary>
		/// The name is always prefixed with Base Layer, whatever layer the state is on; Unity uses
		/// that layer's own name.
		/// </summary>
		public int fullPathHash { get { return Animator.StringToHash("Base Layer." + name); } }
		public int nameHash { get { return fullPathHash; } }
		public int shortNameHash { get { return hash; } }
		public float normalizedTime { get { return stateLength > 0f ? time / stateLength : 0f; } }
		public float length { get { return stateLength; } }
		public float speed { get { return stateSpeed; } }
		public float speedMultiplier { get { return 1f; } }
		public bool loop { get; internal set; }

		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return h == hash || h == fullPathHash || name == this.name;
		}
	}

	public struct AnimatorClipInfo
	{
		internal AnimationClip c;
		internal float w;

		public AnimationClip clip { get { return c; } }
		public float weight { get { return w; } }
	}

	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

	// Keeps, per layer, the state playing (its name, hash and time since it started) and a transition toward a
	// next state. Time moves on with the engine's time, scaled by speed, while the animator is active and enabled:
	// it is brought up to date each frame (Update) and whenever it is asked or told anything. Clip events are
	// sent as the time passes them.
	public class Animator : Behaviour
	{
		sealed class State
		{
			public int hash;
			public string name;
			public float time;
			public AnimationClip clip;

			public float Length { get { return clip != null ? clip.length : 1f; } }
		}

		sealed class Layer
		{
			public State current;
			public State next;
			public float fade;
			public float fadeDuration;
		}

		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		readonly Dictionary<int, Layer> layers = new Dictionary<int, Layer>();
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		readonly HashSet<int> triggers = new HashSet<int>();
		RuntimeAnimatorController controller;
		bool stopped;
		float speedValue = 1f;
		float syncedAt = float.NaN;

		public float speed { get { return speedValue; } set { Sync(); speedValue = value; } }
		public bool applyRootMotion { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		/// <summary>
		/// Counts the layers that Play or a crossfade has reached since the last Rebind, and never
		/// less than one. Unity gives the controller's layer count.
		/// </summary>
		public int layerCount { get { return Math.Max(1, layers.Count); } }
		public bool isInitialized { get { return controller != null; } }

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				// Playing states keep their names and times and only look up their clips again;
				// Unity restarts from the new controller's default states.
				controller = value;
				foreach (Layer l in layers.Values)
				{
					Refresh(l.current);
					Refresh(l.next);
				}
			}
		}

		void Refresh(State s)
		{
			if (s != null)
			{
				s.clip = controller != null ? controller.FindClip(s.name) : null;
			}
		}

		// The same CRC-32 for a name wherever it is asked.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (char ch in name ?? string.Empty)
			{
				crc ^= (byte)ch;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			int h = (int)~crc;
			lock (names)
			{
				names[h] = name;
			}
			return h;
		}

		static string NameOf(int hash)
		{
			string n;
			lock (names)
			{
				return names.TryGetValue(hash, out n) ? n : hash.ToString();
			}
		}

		float Now { get { return updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time; } }

		void Sync()
		{
			float now = Now, last = syncedAt;
			syncedAt = now;
			if (!float.IsNaN(last) && now > last && isActiveAndEnabled)
			{
				Step((now - last) * speedValue);
			}
		}

		Layer LayerAt(int layer)
		{
			Sync();
			// Layer -1 means layer 0 here, whereas Unity searches every layer for the first state
			// of that name.
			if (layer < 0)
			{
				layer = 0;
			}
			Layer l;
			if (!layers.TryGetValue(layer, out l))
			{
				layers[layer] = l = new Layer();
			}
			return l;
		}

		State NewState(int hash)
		{
			State s = new State { hash = hash, name = NameOf(hash) };
			Refresh(s);
			return s;
		}

		public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }

		// Without a time given, a state that is already playing goes on; otherwise it starts at that point.
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			Layer l = LayerAt(layer);
			stopped = false;
			if (float.IsNegativeInfinity(normalizedTime) && l.current != null && l.current.hash == stateNameHash)
			{
				return;
			}
			// A name with no clip still makes a state lasting one second, whereas Unity warns that
			// the state could not be found and plays nothing.
			State s = NewState(stateNameHash);
			s.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * s.Length;
			l.current = s;
			l.next = null;
		}

		public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) { PlayInFixedTime(StringToHash(stateName), layer, fixedTime); }

		public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity)
		{
			State s = NewState(stateNameHash);
			Play(stateNameHash, layer, float.IsNegativeInfinity(fixedTime) ? 0f : fixedTime / s.Length);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
		{
			CrossFade(StringToHash(stateName), normalizedTransitionDuration, layer, normalizedTimeOffset);
		}

		public void CrossFade(int stateNameHash, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
		{
			Layer l = LayerAt(layer);
			float from = l.current != null ? l.current.Length : 1f;
			StartFade(l, stateNameHash, normalizedTransitionDuration * from, normalizedTimeOffset, true);
		}

		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
		{
			CrossFadeInFixedTime(StringToHash(stateName), fixedTransitionDuration, layer, fixedTimeOffset);
		}

		public void CrossFadeInFixedTime(int stateNameHash, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
		{
			StartFade(LayerAt(layer), stateNameHash, fixedTransitionDuration, fixedTimeOffset, false);
		}

		void StartFade(Layer l, int hash, float seconds, float offset, bool normalized)
		{
			stopped = false;
			State s = NewState(hash);
			if (!float.IsNegativeInfinity(offset))
			{
				s.time = normalized ? offset * s.Length : offset;
			}
			if (l.current == null || seconds <= 0f)
			{
				l.current = s;
				l.next = null;
				return;
			}
			l.next = s;
			l.fade = 0f;
			l.fadeDuration = seconds;
		}

		public void Stop() { Sync(); stopped = true; }

		// Back to the start: parameters cleared and nothing playing until the next Play.
		public void Rebind()
		{
			Sync();
			// Unity then restarts each layer from its default state. None is known here, so
			// nothing plays until Play or a crossfade.
			layers.Clear();
			parameters.Clear();
			triggers.Clear();
		}

		public void Update(float deltaTime)
		{
			Sync();
			Step(deltaTime * speedValue);
		}

		// Run by the player loop each frame, so that the clips' events come on time.
		internal void Tick() { Sync(); }

		void Step(float dt)
		{
			if (stopped || dt == 0f)
			{
				return;
			}
			foreach (Layer l in new List<Layer>(layers.Values))
			{
				Advance(l.current, dt);
				if (l.next != null)
				{
					Advance(l.next, dt);
					l.fade += dt;
					if (l.fade >= l.fadeDuration)
					{
						l.current = l.next;
						l.next = null;
					}
				}
			}
			// Every step clears all triggers, used or not. Unity keeps a trigger set until a
			// transition consumes it or ResetTrigger is called.
			triggers.Clear();
		}

		void Advance(State s, float dt)
		{
			if (s == null || dt == 0f)
			{
				return;
			}
			float from = s.time;
			s.time += dt;
			if (s.clip == null || dt < 0f)
			{
				return;
			}
			AnimationEvent[] events = s.clip.events;
			if (events.Length == 0)
			{
				return;
			}
			float len = s.Length;
			for (float cycle = Mathf.Floor(from / len) * len; cycle < s.time; cycle += len)
			{
				foreach (AnimationEvent e in events)
				{
					float at = cycle + e.time;
					if (at > from && at <= s.time && gameObject != null)
					{
						// Only one argument is sent: the object if set, else the string, else a
						// non-zero int, else a non-zero float. Unity can pass the whole
						// AnimationEvent instead.
						object arg = e.objectReferenceParameter != null ? (object)e.objectReferenceParameter : !string.IsNullOrEmpty(e.stringParameter) ? (object)e.stringParameter : e.intParameter != 0 ? (object)e.intParameter : e.floatParameter != 0f ? (object)e.floatParameter : null;
						// messageOptions is ignored and a missing receiver is never reported,
						// whereas Unity logs an error when the event requires a receiver.
						gameObject.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
					}
				}
				if (!s.clip.isLooping)
				{
					break;
				}
			}
		}

		static AnimatorStateInfo Info(State s)
		{
			if (s == null)
			{
				return default(AnimatorStateInfo);
			}
			// Speed is always reported as 1, whereas Unity gives the speed set on the state.
			return new AnimatorStateInfo { name = s.name, hash = s.hash, time = s.time, stateLength = s.Length, stateSpeed = 1f, loop = s.clip != null && s.clip.isLooping };
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { Sync(); Layer l; return Info(layers.TryGetValue(layerIndex, out l) ? l.current : null); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { Sync(); Layer l; return Info(layers.TryGetValue(layerIndex, out l) ? l.next : null); }
		public bool IsInTransition(int layerIndex) { Sync(); Layer l; return layers.TryGetValue(layerIndex, out l) && l.next != null; }

		static AnimatorClipInfo[] Clips(State s, float weight)
		{
			return s == null || s.clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { c = s.clip, w = weight } };
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			Sync();
			Layer l;
			if (!layers.TryGetValue(layerIndex, out l))
			{
				return new AnimatorClipInfo[0];
			}
			return Clips(l.current, l.next != null ? 1f - Mathf.Clamp01(l.fade / l.fadeDuration) : 1f);
		}

		public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex)
		{
			Sync();
			Layer l;
			if (!layers.TryGetValue(layerIndex, out l) || l.next == null)
			{
				return new AnimatorClipInfo[0];
			}
			return Clips(l.next, Mathf.Clamp01(l.fade / l.fadeDuration));
		}

		public bool HasState(int layerIndex, int stateID)
		{
			Layer l;
			// Without a controller clip named for the state, a state counts only if it is playing
			// now or next on that layer. Unity looks the state up in the layer's state machine.
			return controller != null && controller.FindClip(NameOf(stateID)) != null
				|| layers.TryGetValue(layerIndex, out l) && (l.current != null && l.current.hash == stateID || l.next != null && l.next.hash == stateID);
		}

		T Param<T>(int id) { object v; return parameters.TryGetValue(id, out v) && v is T ? (T)v : default(T); }

		/// <summary>
		/// Any name is stored here, and a name never set or set with another type reads as the
		/// default. Unity warns when no such parameter exists.
		/// </summary>
		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public bool GetBool(string name) { return Param<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return Param<bool>(id); }
		public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		public float GetFloat(string name) { return Param<float>(StringToHash(name)); }
		public float GetFloat(int id) { return Param<float>(id); }
		public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { parameters[id] = value; }
		public int GetInteger(string name) { return Param<int>(StringToHash(name)); }
		public int GetInteger(int id) { return Param<int>(id); }

		// A trigger stays set until a frame of the animator has passed.
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id)
		{
			Sync();
			triggers.Add(id);
			string state;
			// A trigger listed in the controller jumps straight to its state on layer 0 from time
			// 0, with none of Unity's transition conditions or duration.
			if (controller != null && controller.triggerStates.TryGetValue(NameOf(id), out state)) Play(StringToHash(state), 0, 0f);
		}
		public void ResetTrigger(string name) { triggers.Remove(StringToHash(name)); }
		public void ResetTrigger(int id) { triggers.Remove(id); }
	}

	public struct Keyframe
	{
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}

		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	// Evaluated as the engine does: a cubic Hermite segment between keys from their tangents (a curve made by
	// Linear interpolates linearly), clamped to the first and last key outside them.
	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> keyList = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public AnimationCurve() { }

		public Keyframe[] keys
		{
			get { return keyList.ToArray(); }
			set { keyList = new List<Keyframe>(value ?? new Keyframe[0]); keyList.Sort((a, b) => a.time.CompareTo(b.time)); }
		}

		public int length { get { return keyList.Count; } }
		public Keyframe this[int index] { get { return keyList[index]; } }
		public WrapMode preWrapMode { get; set; }
		public WrapMode postWrapMode { get; set; }

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

		public int AddKey(Keyframe key)
		{
			int i = keyList.FindIndex(k => k.time >= key.time);
			if (i >= 0 && keyList[i].time == key.time)
			{
				return -1;
			}
			if (i < 0)
			{
				i = keyList.Count;
			}
			keyList.Insert(i, key);
			return i;
		}

		public float Evaluate(float time)
		{
			int n = keyList.Count;
			if (n == 0)
			{
				return 0f;
			}
			// preWrapMode and postWrapMode are ignored, so the end keys' values hold outside the
			// curve; Unity loops or ping-pongs there when those modes are set.
			if (time <= keyList[0].time)
			{
				return keyList[0].value;
			}
			if (time >= keyList[n - 1].time)
			{
				return keyList[n - 1].value;
			}
			int i = 1;
			while (keyList[i].time < time)
			{
				i++;
			}
			Keyframe a = keyList[i - 1], b = keyList[i];
			float dt = b.time - a.time;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
			{
				return a.value;
			}
			float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}

	public struct GradientColorKey
	{
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }

		public Color color;
		public float time;
	}

	public struct GradientAlphaKey
	{
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }

		public float alpha;
		public float time;
	}

	[Serializable]
	public class Gradient
	{
		GradientColorKey[] colors = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] alphas = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public GradientColorKey[] colorKeys { get { return colors; } set { colors = Sorted(value, k => k.time); } }
		public GradientAlphaKey[] alphaKeys { get { return alphas; } set { alphas = Sorted(value, k => k.time); } }

		static T[] Sorted<T>(T[] keys, Func<T, float> time)
		{
			T[] r = (T[])keys.Clone();
			Array.Sort(r, (a, b) => time(a).CompareTo(time(b)));
			return r;
		}

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		// Blends linearly between the keys on each side of the time; the colour and the alpha each from their own keys.
		public Color Evaluate(float time)
		{
			Color c = Blend(colors, time, k => k.time, k => k.color, Color.white);
			Color a = Blend(alphas, time, k => k.time, k => new Color(0f, 0f, 0f, k.alpha), Color.white);
			return new Color(c.r, c.g, c.b, a.a);
		}

		static Color Blend<T>(T[] keys, float t, Func<T, float> time, Func<T, Color> value, Color none)
		{
			if (keys.Length == 0)
			{
				return none;
			}
			if (t <= time(keys[0]))
			{
				return value(keys[0]);
			}
			for (int i = 1; i < keys.Length; i++)
			{
				if (t <= time(keys[i]))
				{
					float span = time(keys[i]) - time(keys[i - 1]);
					return Color.Lerp(value(keys[i - 1]), value(keys[i]), span > 0f ? (t - time(keys[i - 1])) / span : 1f);
				}
			}
			return value(keys[keys.Length - 1]);
		}
	}
}
