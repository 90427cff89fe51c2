// A stand-in for Unity's engine (not Unity's code): the immediate mode GUI, in its Layout pass only.
// Nothing is drawn: each frame records what the game drew, in order, for the host to read, and
// the host clicks, slides and types on the next frame.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	// One thing drawn on the screen: an area, a label, or a numbered control.
	public class GUIRecord
	{
		public string Kind, Text;
		public int Number;
		public Rect Area;
		public bool Enabled;
		internal string action;
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static bool enabled = true, changed;
		public static int depth;
		public static GUISkin skin = new GUISkin();

		// The host: what the last frame drew.
		public static List<GUIRecord> LastFrame = new List<GUIRecord>();
		static List<GUIRecord> drawing = new List<GUIRecord>();
		static Dictionary<string, string> actions = new Dictionary<string, string>();
		static int controls;

		// The host: on the next frame, click the button or toggle of that number or caption
		// (the first drawn), or set the slider or text field of that number to the value.
		public static void Act(string control, string value = "")
		{
			actions[control] = value;
		}

		internal static void BeginFrame()
		{
			drawing = new List<GUIRecord>();
			controls = 0;
			enabled = true;
		}

		internal static void EndFrame()
		{
			LastFrame = drawing;
			actions.Clear();
		}

		internal static void Add(string kind, string text)
		{
			drawing.Add(new GUIRecord { Kind = kind, Text = text, Enabled = enabled });
		}

		internal static void AddArea(Rect area)
		{
			drawing.Add(new GUIRecord { Kind = "area", Area = area, Enabled = enabled });
		}

		// Records the control, with what the host did to it (or null) in its action.
		internal static GUIRecord Control(string kind, string text, bool byCaption)
		{
			GUIRecord record = new GUIRecord { Kind = kind, Text = text, Enabled = enabled, Number = ++controls };
			drawing.Add(record);
			string key = record.Number.ToString();
			if (!actions.TryGetValue(key, out record.action) && byCaption && actions.TryGetValue(text, out record.action))
			{
				key = text;
			}
			if (record.action != null)
			{
				actions.Remove(key);
				record.action = enabled ? record.action : null;
				changed |= enabled;
			}
			return record;
		}
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { GUI.AddArea(screenRect); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { GUI.AddArea(screenRect); }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		/// <summary>
		/// Gives back the position it is given, so a scroll view never scrolls in this stub; Unity
		/// returns the position as the user scrolled it.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Add("label", text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Add("label", text); }

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.Control("button", text, true).action != null;
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			GUIRecord record = GUI.Control("toggle", text, true);
			value ^= record.action != null;
			record.Kind = value ? "toggle [on]" : "toggle [off]";
			return value;
		}

		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return Toggle(value, text, options);
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			GUIRecord record = GUI.Control("slider", null, false);
			value = record.action != null ? Mathf.Clamp(float.Parse(record.action, CultureInfo.InvariantCulture), leftValue, rightValue) : value;
			record.Text = value.ToString("0.00", CultureInfo.InvariantCulture);
			return value;
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			GUIRecord record = GUI.Control("text field", text, false);
			return record.Text = record.action ?? text;
		}
	}

	public class GUILayoutOption
	{
	}

	public class GUIStyle
	{
		/// <summary>
		/// Any name gives a new default style here; Unity looks the name up in the current skin.
		/// </summary>
		public static implicit operator GUIStyle(string styleName) { return new GUIStyle(); }
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle();
	}

	public static class GUIUtility
	{
		public static int hotControl;

		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return screenPoint; }
	}

	public enum EventType
	{
		Layout
	}

	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Layout;
	}
}
