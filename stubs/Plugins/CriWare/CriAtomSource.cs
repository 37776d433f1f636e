// Stands in for CriWare ADX2 (sound): a sound source that plays cues of its cue sheet as timed playbacks.
using System.Collections.Generic;
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public string cueSheet = "";
	public string cueName = "";
	public float volume = 1f;

	private readonly List<CriAtomExPlayback> playbacks = new List<CriAtomExPlayback>();
	private bool paused = false;

	public CriAtomExPlayback Play()
	{
		return Play(cueName);
	}

	/// <summary>Plays the cue from this source's cue sheet, else from the sheet that holds it, else from the last sheet added
	/// (the stand-in knows no cue data); it ends after the cue's length.</summary>
	public CriAtomExPlayback Play(string cueName)
	{
		CriAtomExAcb acb = string.IsNullOrEmpty(cueSheet) ? null : CriAtom.GetAcb(cueSheet);
		if (acb == null || !acb.Exists(cueName)) acb = CriAtom.FindAcbForCue(cueName) ?? acb ?? CriAtom.LastAcb();
		if (acb == null || string.IsNullOrEmpty(cueName))
		{
			Debug.LogWarning("[CRIWARE] no cue sheet for cue: " + cueName);
			return new CriAtomExPlayback();
		}

		CriAtomEx.CueInfo info;
		float length = acb.GetCueInfo(cueName, out info) && info.length >= 0 ? info.length / 1000f : CriAtomExPlayback.DefaultLength;
		playbacks.RemoveAll(p => p.GetStatus() == CriAtomExPlayback.Status.Removed);
		CriAtomExPlayback playback = CriAtomExPlayback.Start(length);
		if (paused) playback.Pause(true);
		playbacks.Add(playback);
		Debug.Log("[CRIWARE] play cue: " + cueName + " volume " + volume);
		return playback;
	}

	public void Stop()
	{
		foreach (CriAtomExPlayback playback in playbacks) playback.Stop();
		playbacks.Clear();
	}

	public void Pause(bool sw)
	{
		paused = sw;
		foreach (CriAtomExPlayback playback in playbacks) playback.Pause(sw);
	}
}
