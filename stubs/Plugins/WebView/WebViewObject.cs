// Stands in for unity-webview: keeps the page, margins and visibility it is given; nothing is shown.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public delegate void Callback(string msg);

	private Callback onJS;
	private bool visibility = false;

	public string url { get; private set; }
	public bool transparent { get; private set; }
	public int marginLeft { get; private set; }
	public int marginTop { get; private set; }
	public int marginRight { get; private set; }
	public int marginBottom { get; private set; }

	public void Init(Callback cb = null, bool transparent = false)
	{
		onJS = cb;
		this.transparent = transparent;
	}

	public void LoadURL(string url)
	{
		this.url = url;
		Debug.Log("[WebView] load " + url);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}

	public void SetVisibility(bool v)
	{
		visibility = v;
	}

	public bool GetVisibility()
	{
		return visibility;
	}

	/// <summary>A message from the page's script, handed to the Init callback.</summary>
	public void CallFromJS(string message)
	{
		if (onJS != null) onJS(message);
	}
}
