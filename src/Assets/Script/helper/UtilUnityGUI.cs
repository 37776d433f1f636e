/*
 * Wraps Unity's immediate-mode GUILayout controls so that callers give sizes as fractions of the
 * screen instead of pixels. Each Draw method copies a style from the current skin through
 * CreateGUIStyle, applies the font size and screen-relative fixed size, then draws the control and
 * returns its new value. These methods belong inside an OnGUI pass, and each Begin call needs its
 * matching End call in the same pass. Some methods write straight into the shared GUI.skin styles,
 * so those settings persist for later controls drawn with that skin.
 */
using System.Collections.Generic;
using UnityEngine;

public class UtilUnityGUI
{
	/// <summary>
	/// Font sizes in pixels; FontSize matches the default fontSize used by the drawing methods.
	/// </summary>
	public const int FontSizeXL = 64;

	public const int FontSizeL = 40;

	public const int FontSize = 28;

	public const int FontSizeS = 20;

	public const int FontSizeXS = 12;

	/// <summary>
	/// Converts a fraction of the screen width to pixels; for example, 0.25 on a 1920-pixel-wide
	/// screen gives 480.
	/// </summary>
	public static float GetScreenWidth(float rate)
	{
		return (float)Screen.width * rate;
	}

	public static float GetScreenHeight(float rate)
	{
		return (float)Screen.height * rate;
	}

	public static void SetColor(Color color)
	{
		GUI.color = color;
	}

	/// <summary>
	/// Copies the given style so the skin itself is left unchanged. A zero argument keeps the
	/// copied style's own value. Width and height are screen fractions, so height 0.1 on a
	/// 1080-pixel-high screen fixes the control at 108 pixels.
	/// </summary>
	public static GUIStyle CreateGUIStyle(GUIStyle skin, int fontSize = 28, float width = 0f, float height = 0f)
	{
		GUIStyle gUIStyle = new GUIStyle(skin);
		if (fontSize != 0)
		{
			gUIStyle.fontSize = fontSize;
		}
		if (width != 0f)
		{
			gUIStyle.fixedWidth = UtilUnityGUI.GetScreenWidth(width);
		}
		if (height != 0f)
		{
			gUIStyle.fixedHeight = UtilUnityGUI.GetScreenHeight(height);
		}
		return gUIStyle;
	}

	public static void DrawLabel(string text, int fontSize = 28, float width = 0f, float height = 0f)
	{
		GUIStyle gUIStyle = UtilUnityGUI.CreateGUIStyle(GUI.skin.label, fontSize, width, height);
		GUILayout.Label(text, gUIStyle, new GUILayoutOption[0]);
	}

	/// <summary>
	/// Returns the typed number only when the whole field parses as an int. Empty text, or text
	/// such as "12a", returns the previous value, so the field shows that value again on the next
	/// frame.
	/// </summary>
	public static int DrawIntField(int inputValue, int fontSize = 28, float width = 0f, float height = 0f)
	{
		GUIStyle gUIStyle = UtilUnityGUI.CreateGUIStyle(GUI.skin.button, fontSize, width, height);
		int result = 0;
		string text = GUILayout.TextField(inputValue.ToString(), gUIStyle, new GUILayoutOption[0]);
		return (!int.TryParse(text, out result)) ? inputValue : result;
	}

	/// <summary>
	/// Goes through DrawTextField, which turns an emptied field into "0.0", so clearing the field
	/// yields 0. defaultNumber is returned only when non-empty text fails to parse, such as "1.2x".
	/// </summary>
	public static float DrawFloatField(float number, float defaultNumber, int fontSize = 28, float width = 0f, float height = 0f)
	{
		UtilUnityGUI.CreateGUIStyle(GUI.skin.button, fontSize, width, height);
		float result = defaultNumber;
		string text = UtilUnityGUI.DrawTextField(number.ToString(), "0.0", fontSize, width, height);
		return (!float.TryParse(text, out result)) ? defaultNumber : result;
	}

	/// <summary>
	/// An empty result is replaced by defaultText, so a cleared field refills with that text when
	/// the caller stores the return value.
	/// </summary>
	public static string DrawTextField(string text, string defaultText, int fontSize = 28, float width = 0f, float height = 0f)
	{
		GUIStyle style = UtilUnityGUI.CreateGUIStyle(GUI.skin.button, fontSize, width, height);
		string text2 = GUILayout.TextField(text, style, new GUILayoutOption[0]);
		return (!string.IsNullOrEmpty(text2)) ? text2 : defaultText;
	}

	public static string DrawTextArea(string text, string defaultText, int fontSize = 28, float width = 0f, float height = 0f)
	{
		GUIStyle gUIStyle = UtilUnityGUI.CreateGUIStyle(GUI.skin.textArea, fontSize, width, height);
		string text2 = GUILayout.TextArea(text, gUIStyle, new GUILayoutOption[0]);
		return (!string.IsNullOrEmpty(text2)) ? text2 : defaultText;
	}

	/// <summary>
	/// The default height of 0.1 makes buttons a tenth of the screen height. A style passed by the
	/// caller is copied, not altered. The method returns true on the frame the button is clicked.
	/// </summary>
	public static bool DrawButton(string text, int fontSize = 28, float width = 0f, float height = 0.1f, GUIStyle style = null)
	{
		style = ((style != null) ? style : GUI.skin.button);
		GUIStyle style2 = UtilUnityGUI.CreateGUIStyle(style, fontSize, width, height);
		return GUILayout.Button(text, style2, new GUILayoutOption[0]);
	}

	/// <summary>
	/// Lays the strings out in rows of xCount buttons and returns the index of the selected one.
	/// The list is copied to an array on every call.
	/// </summary>
	public static int DrawSelectionGrid(int select, List<string> list, int xCount = 1, int fontSize = 28, float width = 0f)
	{
		GUIStyle aStyle = UtilUnityGUI.CreateGUIStyle(GUI.skin.button, fontSize, width, 0f);
		return GUILayout.SelectionGrid(select, list.ToArray(), xCount, aStyle, new GUILayoutOption[0]);
	}

	/// <summary>
	/// An empty title gives a plain box, and any other title gives a window-styled group that shows
	/// the title. Close it with EndVertical.
	/// </summary>
	public static void BeginVertical(string title = "", float width = 0f, float height = 0f)
	{
		GUIStyle gUIStyle = GUI.skin.window;
		if (title == string.Empty)
		{
			gUIStyle = GUI.skin.box;
		}
		GUIStyle style = UtilUnityGUI.CreateGUIStyle(gUIStyle, 0, width, height);
		GUILayout.BeginVertical(title, style, new GUILayoutOption[0]);
	}

	public static void EndVertical()
	{
		GUILayout.EndVertical();
	}

	/// <summary>
	/// Chooses the style the same way as BeginVertical; close it with EndHorizontal.
	/// </summary>
	public static void BeginHorizontal(string title = "", float width = 0f, float height = 0f)
	{
		GUIStyle gUIStyle = GUI.skin.window;
		if (title == string.Empty)
		{
			gUIStyle = GUI.skin.box;
		}
		GUIStyle style = UtilUnityGUI.CreateGUIStyle(gUIStyle, 0, width, height);
		GUILayout.BeginHorizontal(title, style, new GUILayoutOption[0]);
	}

	public static void EndHorizontal()
	{
		GUILayout.EndHorizontal();
	}

	public static bool DrawToggle(bool isCheck, string text, int fontSize = 28, float width = 0f, float height = 0.1f)
	{
		// These assignments change the shared toggle style itself, not a copy, so they also apply
		// to toggles drawn elsewhere with this skin. The fixed sizes are reset to 0 before the
		// copy, so only this call's width and height take effect.
		GUI.skin.toggle.alignment = TextAnchor.MiddleLeft;
		GUI.skin.toggle.imagePosition = ImagePosition.ImageLeft;
		GUI.skin.toggle.fixedWidth = 0f;
		GUI.skin.toggle.fixedHeight = 0f;
		GUIStyle style = UtilUnityGUI.CreateGUIStyle(GUI.skin.toggle, fontSize, width, height);
		return GUILayout.Toggle(isCheck, text, style, new GUILayoutOption[0]);
	}

	public static Vector2 beginScrollView(Vector2 scroll, float barSize = 0.05f)
	{
		// Sets scrollbar thickness on the shared skin as a screen fraction, so 0.05 gives 96
		// pixels on a 1920-pixel-wide screen. The setting stays after the view closes; pair this
		// with EndScrollView.
		GUI.skin.verticalScrollbar.fixedWidth = UtilUnityGUI.GetScreenWidth(barSize);
		GUI.skin.verticalScrollbarThumb.fixedWidth = UtilUnityGUI.GetScreenWidth(barSize);
		GUI.skin.horizontalScrollbar.fixedHeight = UtilUnityGUI.GetScreenHeight(barSize);
		GUI.skin.horizontalScrollbarThumb.fixedHeight = UtilUnityGUI.GetScreenHeight(barSize);
		return GUILayout.BeginScrollView(scroll, new GUILayoutOption[0]);
	}

	public static void EndScrollView()
	{
		GUILayout.EndScrollView();
	}

	public static float DrawSliderBar(float val, float min, float max, float width = 0f, float height = 0.1f)
	{
		// Like DrawToggle, this sizes the shared slider styles directly. The thumb is always a
		// tenth of the screen wide, and the slider is drawn with the skin's default slider styles.
		GUI.skin.horizontalSlider.fixedHeight = UtilUnityGUI.GetScreenHeight(height);
		GUI.skin.horizontalSliderThumb.fixedWidth = UtilUnityGUI.GetScreenWidth(0.1f);
		GUI.skin.horizontalSliderThumb.fixedHeight = UtilUnityGUI.GetScreenHeight(height);
		UtilUnityGUI.CreateGUIStyle(GUI.skin.horizontalSlider, 0, width, height);
		return GUILayout.HorizontalSlider(val, min, max, new GUILayoutOption[0]);
	}
}
