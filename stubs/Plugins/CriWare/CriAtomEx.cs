// Stands in for CriWare ADX2 (sound): cue data of a loaded ACB, and playbacks that end after their cue's length.
using System.Collections.Generic;
using UnityEngine;

public static class CriAtomEx
{
	public struct CueInfo
	{
		public int id;
		public string name;
		/// <summary>Length in milliseconds; -1 when unknown.</summary>
		public long length;
	}
}

public class CriAtomExAcb
{
	private readonly List<CriAtomEx.CueInfo> cues = new List<CriAtomEx.CueInfo>();

	public string acbPath { get; private set; }
	public string awbPath { get; private set; }
	public CriFsBinder binder { get; private set; }

	/// <summary>
	/// Nothing is read from acbPath or awbPath. The cue list starts empty and holds only what
	/// AddCue puts in, whereas a CriWare ACB takes its cues from the loaded file.
	/// </summary>
	public CriAtomExAcb(string acbPath, string awbPath, CriFsBinder binder)
	{
		this.acbPath = acbPath;
		this.awbPath = awbPath;
		this.binder = binder;
	}

	public CriAtomEx.CueInfo[] GetCueInfoList()
	{
		return cues.ToArray();
	}

	public bool GetCueInfo(string cueName, out CriAtomEx.CueInfo info)
	{
		int i = cues.FindIndex(c => c.name == cueName);
		info = i >= 0 ? cues[i] : default(CriAtomEx.CueInfo);
		return i >= 0;
	}

	public bool Exists(string cueName)
	{
		return cues.Exists(c => c.name == cueName);
	}

	/// <summary>Adds (or replaces) a cue of this sheet; length in milliseconds, -1 when unknown.</summary>
	public void AddCue(string cueName, long length)
	{
		cues.RemoveAll(c => c.name == cueName);
		CriAtomEx.CueInfo info = new CriAtomEx.CueInfo();
		info.id = cues.Count;
		info.name = cueName;
		info.length = length;
		cues.Add(info);
	}
}

public struct CriAtomExPlayback
{
	public enum Status
	{
		Prep,
		Playing,
		Removed
	}

	/// <summary>Length of a playback whose cue length is unknown, in seconds.</summary>
	public const float DefaultLength = 1f;

	private class Voice
	{
		public int startFrame;
		public float endTime;
		public float pausedLeft = -1f;
		public bool stopped;
	}

	private static readonly Dictionary<uint, Voice> voices = new Dictionary<uint, Voice>();
	private static uint lastId = 0;

	public uint id { get; private set; }

	internal static CriAtomExPlayback Start(float length)
	{
		List<uint> ended = new List<uint>();
		foreach (var voice in voices)
		{
			if (voice.Value.stopped || (voice.Value.pausedLeft < 0f && Time.unscaledTime >= voice.Value.endTime)) ended.Add(voice.Key);
		}
		foreach (uint endedId in ended) voices.Remove(endedId);

		Voice started = new Voice();
		started.startFrame = Time.frameCount;
		started.endTime = Time.unscaledTime + length;
		CriAtomExPlayback playback = new CriAtomExPlayback();
		playback.id = ++lastId;
		voices.Add(playback.id, started);
		return playback;
	}

	public Status GetStatus()
	{
		Voice voice;
		if (!voices.TryGetValue(id, out voice)) return Status.Removed;
		if (voice.stopped || (voice.pausedLeft < 0f && Time.unscaledTime >= voice.endTime))
		{
			voices.Remove(id);
			return Status.Removed;
		}
		// Prep lasts only the frame the playback started in. In CriWare it lasts until the sound
		// data is ready.
		return voice.startFrame == Time.frameCount ? Status.Prep : Status.Playing;
	}

	public void Stop()
	{
		Voice voice;
		if (voices.TryGetValue(id, out voice)) voice.stopped = true;
	}

	public void Pause(bool sw)
	{
		Voice voice;
		if (!voices.TryGetValue(id, out voice) || GetStatus() == Status.Removed) return;
		if (sw && voice.pausedLeft < 0f)
		{
			voice.pausedLeft = voice.endTime - Time.unscaledTime;
		}
		else if (!sw && voice.pausedLeft >= 0f)
		{
			voice.endTime = Time.unscaledTime + voice.pausedLeft;
			voice.pausedLeft = -1f;
		}
	}
}
