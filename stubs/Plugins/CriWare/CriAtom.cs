// Stands in for CriWare ADX2 (sound): keeps cue sheets and their cues; no sound is made.
using System.Collections.Generic;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
	private static readonly Dictionary<string, CriAtomCueSheet> cueSheets = new Dictionary<string, CriAtomCueSheet>();
	private static readonly List<string> order = new List<string>();

	/// <summary>Registers a cue sheet under name; its cues are the ones added to its ACB.</summary>
	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder = null)
	{
		CriAtomCueSheet sheet;
		if (!cueSheets.TryGetValue(name, out sheet))
		{
			sheet = new CriAtomCueSheet();
			sheet.name = name;
			cueSheets.Add(name, sheet);
		}
		order.Remove(name);
		order.Add(name);
		sheet.acbFile = acbFile;
		sheet.awbFile = awbFile;
		sheet.acb = new CriAtomExAcb(acbFile, awbFile, binder);
		Debug.Log("[CRIWARE] cue sheet added: " + name + " (" + acbFile + ")");
		return sheet;
	}

	public static void RemoveCueSheet(string name)
	{
		if (name == null) return;
		cueSheets.Remove(name);
		order.Remove(name);
	}

	public static CriAtomCueSheet GetCueSheet(string name)
	{
		CriAtomCueSheet sheet;
		return name != null && cueSheets.TryGetValue(name, out sheet) ? sheet : null;
	}

	public static CriAtomExAcb GetAcb(string cueSheetName)
	{
		CriAtomCueSheet sheet = GetCueSheet(cueSheetName);
		return sheet != null ? sheet.acb : null;
	}

	/// <summary>The ACB of the last added cue sheet that holds the cue, or null.</summary>
	internal static CriAtomExAcb FindAcbForCue(string cueName)
	{
		for (int i = order.Count - 1; i >= 0; i--)
		{
			CriAtomExAcb acb = cueSheets[order[i]].acb;
			if (acb != null && acb.Exists(cueName)) return acb;
		}
		return null;
	}

	internal static CriAtomExAcb LastAcb()
	{
		return order.Count > 0 ? cueSheets[order[order.Count - 1]].acb : null;
	}
}

public class CriAtomCueSheet
{
	public string name = "";
	public string acbFile = "";
	public string awbFile = "";
	public CriAtomExAcb acb;
}
