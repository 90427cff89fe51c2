// A stand-in for Unity's engine (not Unity's code): the player loop, time, screen, input and
// saved preferences. The host registers its levels, feeds input and runs frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static string pendingLevel;

		// The host: what builds the level of that name (Unity would load its scene).
		public static void AddLevel(string name, Action build)
		{
			levels[name] = build;
		}

		public static void LoadLevel(string name)
		{
			pendingLevel = name;
		}

		// The host: one frame of that many seconds (before Time.timeScale).
		public static void Step(float seconds)
		{
			// a level asked for during the last frame (or by the host) is built before this one
			if (pendingLevel != null)
			{
				Object.Unload();
				MonoBehaviour.ClearInvokes();
				levels[pendingLevel]();
				pendingLevel = null;
			}
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Graphics.drawn = 0;
			GUI.BeginFrame();
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>(Object.FindObjectsOfType<MonoBehaviour>());
			foreach (MonoBehaviour b in behaviours.FindAll(b => !b.started))
			{
				b.started = true;
				b.SendMessage("Start");
			}
			behaviours.ForEach(b => b.SendMessage("Update"));
			MonoBehaviour.RunInvokes();
			behaviours.ForEach(b => b.SendMessage("LateUpdate"));
			behaviours.ForEach(b => b.SendMessage("OnGUI"));
			GUI.EndFrame();
			Input.EndFrame();
			Object.EndFrame();
		}
	}

	public static class Time
	{
		public static float deltaTime, time, timeScale = 1;
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
	}

	public enum KeyCode
	{
		W, A, S, D
	}

	public static class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<int> down = new HashSet<int>(), up = new HashSet<int>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		// The pointer, in pixels from the bottom left corner.
		public static Vector3 mousePosition;

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(button); }

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0;
		}

		// The host: a key held or let go.
		public static void SetKey(KeyCode key, bool held)
		{
			if (held)
			{
				keys.Add(key);
			}
			else
			{
				keys.Remove(key);
			}
		}

		// The host: a mouse button goes down or up on the next frame.
		public static void SetMouseButton(int button, bool pressed)
		{
			(pressed ? down : up).Add(button);
		}

		// The host: "Mouse X", "Mouse Y" or "Mouse ScrollWheel" moves by that much on the next frame.
		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			axes.Clear();
		}
	}

	public static class PlayerPrefs
	{
		static string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".growingstar-prefs");
		static Dictionary<string, float> values;

		// The host: the file that keeps the preferences between runs.
		public static string Path
		{
			get { return path; }
			set
			{
				path = value;
				values = null;
			}
		}

		static Dictionary<string, float> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, float>();
					foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
					{
						string[] pair = line.Split('=');
						values[pair[0]] = float.Parse(pair[1], CultureInfo.InvariantCulture);
					}
				}
				return values;
			}
		}

		public static float GetFloat(string key)
		{
			float value;
			return Values.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, float> pair in Values)
			{
				lines.Add(pair.Key + "=" + pair.Value.ToString("R", CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(path, lines);
		}
	}
}
