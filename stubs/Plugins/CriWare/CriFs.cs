// Stands in for CriWare File System: packed-file (CPK) installs download over HTTP (the engine's web request), binds record the bound path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class CriFsBinder : IDisposable
{
	private static readonly Dictionary<uint, KeyValuePair<CriFsBinder, string>> binds = new Dictionary<uint, KeyValuePair<CriFsBinder, string>>();
	private static uint lastBindId = 0;

	private readonly List<string> paths = new List<string>();

	/// <summary>The CPK files bound to this binder, oldest first.</summary>
	public string[] boundPaths
	{
		get { return paths.ToArray(); }
	}

	internal uint Bind(string path)
	{
		uint bindId = ++lastBindId;
		binds.Add(bindId, new KeyValuePair<CriFsBinder, string>(this, path));
		paths.Add(path);
		return bindId;
	}

	public static void Unbind(uint bindId)
	{
		KeyValuePair<CriFsBinder, string> bind;
		if (binds.TryGetValue(bindId, out bind))
		{
			bind.Key.paths.Remove(bind.Value);
			binds.Remove(bindId);
		}
	}

	public void Dispose()
	{
		List<uint> ids = new List<uint>();
		foreach (var bind in binds)
		{
			if (bind.Value.Key == this) ids.Add(bind.Key);
		}
		foreach (uint id in ids) Unbind(id);
	}
}

public abstract class CriFsRequest : IDisposable
{
	private bool done = false;
	private string errorText = null;

	public bool isDone
	{
		get
		{
			if (!done) Poll();
			return done;
		}
	}

	public string error { get { return errorText; } }

	protected void Done(string error)
	{
		errorText = error;
		done = true;
	}

	protected virtual void Poll()
	{
	}

	public virtual void Stop()
	{
	}

	public Coroutine WaitForDone(MonoBehaviour mb)
	{
		return mb.StartCoroutine(CheckDone());
	}

	private IEnumerator CheckDone()
	{
		while (!isDone) yield return null;
	}

	public void Dispose()
	{
		Stop();
	}
}

public class CriFsBindRequest : CriFsRequest
{
	public string path { get; private set; }
	public uint bindId { get; private set; }

	internal CriFsBindRequest(CriFsBinder binder, string path)
	{
		this.path = path;
		// The bind finishes inside the constructor and reads no CPK contents; the path is only
		// recorded after a File.Exists check. A CriWare bind runs in the background and reads the
		// CPK's file table.
		if (binder == null) Done("no binder");
		else if (!File.Exists(path)) Done("file not found: " + path);
		else
		{
			bindId = binder.Bind(path);
			Done(null);
		}
	}
}

public class CriFsInstallRequest : CriFsRequest
{
	private UnityWebRequest download;

	public string sourcePath { get; private set; }
	public string destinationPath { get; private set; }

	public float progress
	{
		get { return isDone ? 1f : download != null ? download.downloadProgress : 0f; }
	}

	internal CriFsInstallRequest(string srcPath, string dstPath)
	{
		sourcePath = srcPath;
		destinationPath = dstPath;
		if (srcPath.StartsWith("http://") || srcPath.StartsWith("https://"))
		{
			download = UnityWebRequest.Get(srcPath);
			download.SendWebRequest();
		}
		else
		{
			Write(() => File.Copy(srcPath, dstPath, true));
		}
	}

	protected override void Poll()
	{
		if (download == null || !download.isDone) return;
		if (download.error != null) Done(download.error);
		else Write(() => File.WriteAllBytes(destinationPath, download.downloadHandler.data));
		download.Dispose();
		download = null;
	}

	private void Write(Action write)
	{
		try
		{
			string dir = Path.GetDirectoryName(destinationPath);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			write();
			Done(null);
		}
		catch (Exception e)
		{
			Done(e.Message);
		}
	}

	public override void Stop()
	{
		if (download == null) return;
		download.Abort();
		download = null;
		Done("stopped");
	}
}

public static class CriFsUtility
{
	public static CriFsInstallRequest Install(string srcPath, string dstPath)
	{
		return Install(null, srcPath, dstPath);
	}

	/// <summary>Copies a file to dstPath; an http(s) srcPath is downloaded in the background.</summary>
	public static CriFsInstallRequest Install(CriFsBinder srcBinder, string srcPath, string dstPath)
	{
		Debug.Log("[CRIWARE] install " + srcPath + " -> " + dstPath);
		// srcBinder is ignored: srcPath is taken as a plain path or URL and is not looked up among
		// the binder's bound files as in CriWare.
		return new CriFsInstallRequest(srcPath, dstPath);
	}

	/// <summary>Binds a CPK file to the binder: its path is recorded and the request completes.</summary>
	public static CriFsBindRequest BindCpk(CriFsBinder targetBinder, string srcPath)
	{
		return new CriFsBindRequest(targetBinder, srcPath);
	}
}
