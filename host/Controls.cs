using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sentai.Host
{
	// The lines a player's finger and keyboard give, acting on the controls of the loaded scenes by their objects'
	// names (NAME#N: the Nth shown object of that name, in the order `screen` lists them), through the engine's
	// input: `press NAME [SECONDS held]`, `type NAME TEXT`, `slide NAME VALUE`, `choose NAME INDEX`,
	// `flick NAME up|down|left|right`, `screen`. A line that can't be carried out says why.
	public static class Controls
	{
		// Carries out the line if it is one of these; false if it is not (a tap, then).
		public static bool Line(string line)
		{
			string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			string verb = words[0];
			if (verb == "screen")
			{
				Debug.Log(Describe());
				return true;
			}
			if (verb != "press" && verb != "type" && verb != "slide" && verb != "choose" && verb != "flick") return false;
			Debug.Log(line);
			string why = words.Length < 2 ? "a control's name is wanted" : Do(verb, words[1], words.Length > 2 ? words[2] : null);
			if (why != null) Debug.LogWarning(line + ": not done, " + why);
			return true;
		}

		static string Do(string verb, string name, string arg)
		{
			string why;
			GameObject go = Find(name, out why);
			if (go == null) return why;
			why = PointerInput.CannotTouch(go);
			if (why != null) return why;
			switch (verb)
			{
				case "press":
					float hold = 0f;
					if (arg != null && !float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out hold)) return "the seconds held must be a number";
					return Press(go, hold);
				case "flick":
					return Flick(go, arg);
				case "type":
					InputField field = Get<InputField>(go);
					if (field == null) return "it is no input field";
					if (!field.IsInteractable()) return "it is not interactable";
					string text = arg ?? "";
					field.text = "";
					for (int i = 1; i <= text.Length; i++) field.text = text.Substring(0, i);
					field.onEndEdit.Invoke(field.text);
					return null;
				case "slide":
					Slider slider = Get<Slider>(go);
					if (slider == null) return "it is no slider";
					if (!slider.IsInteractable()) return "it is not interactable";
					float value;
					if (arg == null || !float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return "a number is wanted";
					slider.value = value;
					return null;
				default:
					Dropdown dropdown = Get<Dropdown>(go);
					if (dropdown == null) return "it is no dropdown";
					if (!dropdown.IsInteractable()) return "it is not interactable";
					int index;
					if (arg == null || !int.TryParse(arg, out index) || index < 0 || index >= dropdown.options.Count) return "an option from 0 to " + (dropdown.options.Count - 1) + " is wanted";
					dropdown.value = index;
					return null;
			}
		}

		// Presses the control: pointer down, up and click to whatever handles them, released after the seconds held.
		public static string Press(GameObject go, float holdSeconds = 0f)
		{
			string why = Takes(go);
			if (why == null) PointerInput.Tap(go, holdSeconds);
			return why;
		}

		// Flicks the control a screen's height (or width) away: down, potential drag, begin drag, drag, up, end drag.
		public static string Flick(GameObject go, string direction)
		{
			string why = Takes(go);
			if (why != null) return why;
			Vector2 move;
			switch (direction)
			{
				case "up": move = new Vector2(0, Screen.height); break;
				case "down": move = new Vector2(0, -Screen.height); break;
				case "left": move = new Vector2(-Screen.width, 0); break;
				case "right": move = new Vector2(Screen.width, 0); break;
				default: return "flick up, down, left or right";
			}
			PointerInput.Flick(go, move);
			return null;
		}

		// Why a finger can't press the control (null if it can): hidden, passed through, nothing answering, not interactable.
		static string Takes(GameObject go)
		{
			string why = PointerInput.CannotTouch(go);
			if (why != null) return why;
			GameObject handler = PointerInput.Handler(go);
			if (handler == null) return "nothing on it answers a touch";
			Selectable selectable = Get<Selectable>(handler);
			if (selectable != null && !selectable.IsInteractable()) return "it is not interactable";
			return null;
		}

		// The Nth (from 1) shown object of that name, in the order of the screen.
		static GameObject Find(string name, out string why)
		{
			int n = 1;
			int hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
			else n = 1;
			var shown = new List<GameObject>();
			foreach (GameObject go in Shown())
				if (go.name == name) shown.Add(go);
			why = null;
			if (n >= 1 && n <= shown.Count) return shown[n - 1];
			if (shown.Count > 0) why = "there are " + shown.Count + " of that name";
			else
			{
				why = "no such control";
				foreach (GameObject go in Shown(true))
					if (go.name == name) why = "it is not shown";
			}
			return null;
		}

		// The shown objects of the loaded scenes, each root (in the order they came) with its children, depth first.
		static IEnumerable<GameObject> Shown(bool hiddenToo = false)
		{
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				if (t.parent != null) continue;
				foreach (Transform c in t.GetComponentsInChildren<Transform>(hiddenToo)) yield return c.gameObject;
			}
		}

		// The shown controls with their names and what they show; texts outside any control are listed on their own.
		public static string Describe()
		{
			var counts = new Dictionary<string, int>();
			var all = new List<GameObject>(Shown());
			foreach (GameObject go in all) counts[go.name] = counts.TryGetValue(go.name, out int c) ? c + 1 : 1;
			var seen = new Dictionary<string, int>();
			var sb = new StringBuilder("screen:");
			foreach (GameObject go in all)
			{
				seen[go.name] = seen.TryGetValue(go.name, out int i) ? i + 1 : 1;
				if (!Seen(go)) continue;
				string kind = Kind(go);
				Text text = Get<Text>(go);
				if (kind == null && (text == null || text.text.Length == 0 || Owner(go.transform.parent) != null)) continue;
				sb.Append("\n  ");
				if (kind == null)
				{
					sb.Append('"').Append(text.text.Replace("\n", " ")).Append('"');
					continue;
				}
				sb.Append(kind).Append(' ').Append(go.name);
				if (counts[go.name] > 1) sb.Append('#').Append(seen[go.name]);
				Selectable selectable = Get<Selectable>(go);
				if (PointerInput.CannotTouch(go) != null || (selectable != null ? !selectable.IsInteractable() : Takes(go) != null)) sb.Append(" (not interactable)");
				foreach (Text t in go.GetComponentsInChildren<Text>())
					if (t.text.Length > 0 && Owner(t.transform) == go) sb.Append(" \"").Append(t.text.Replace("\n", " ")).Append('"');
				string card = Pictured(go);
				if (card != null) sb.Append(" [").Append(card).Append(']');
			}
			return sb.ToString();
		}

		// The card a card control pictures (its art, which the screen does not list), by name.
		static string Pictured(GameObject go)
		{
			BattleCardUi battleCard = Get<BattleCardUi>(go);
			if (battleCard != null && battleCard.BattleCard != null) return battleCard.BattleCard.card.mCard.name;
			CardData icon = Get<CardData>(go);
			return icon != null && icon.uCard != null && icon.uCard.mCard != null ? icon.uCard.mCard.name : null;
		}

		// The object's component of that type (a placeholder object is not asked, which would make one).
		static T Get<T>(GameObject go) where T : Component
		{
			T c;
			return go.TryGetComponent(out c) ? c : null;
		}

		// Not scaled to nothing (its own or a parent's scale zero) nor faded out by a canvas group over it.
		static bool Seen(GameObject go)
		{
			Vector3 scale = go.transform.lossyScale;
			if (scale.x == 0f || scale.y == 0f) return false;
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				CanvasGroup g = Get<CanvasGroup>(t.gameObject);
				if (g == null) continue;
				if (g.alpha <= 0f) return false;
				if (g.ignoreParentGroups) break;
			}
			return true;
		}

		// The nearest control at or above the object.
		static GameObject Owner(Transform t)
		{
			for (; t != null; t = t.parent)
				if (Kind(t.gameObject) != null) return t.gameObject;
			return null;
		}

		// What the object is as a control (with its value), or null if it is none.
		static string Kind(GameObject go)
		{
			InputField field = Get<InputField>(go);
			if (field != null) return "InputField=\"" + field.text + "\"";
			Slider slider = Get<Slider>(go);
			if (slider != null) return "Slider=" + slider.value.ToString(CultureInfo.InvariantCulture);
			Dropdown dropdown = Get<Dropdown>(go);
			if (dropdown != null) return "Dropdown=" + dropdown.value + "/" + dropdown.options.Count;
			foreach (Component c in go.GetComponents<Component>())
			{
				Behaviour b = c as Behaviour;
				if ((c is IPointerClickHandler || c is IPointerDownHandler || c is IPointerUpHandler || c is IDragHandler) && !(c is ScrollRect) && (b == null || b.enabled))
					return c.GetType().Name;
			}
			return null;
		}
	}
}
