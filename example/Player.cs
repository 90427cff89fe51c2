/*
 * Turns one text command into calls on Input and GUI, then advances the level through
 * Application.Step at a fixed 1/30 second per frame. Do splits the line and picks a case from the
 * command and its argument count. After an action the game must react to, it runs two frames. Show
 * formats the records GUI kept from the last frame. Input.EndFrame clears button presses and axis
 * moves at the end of every frame, so each one reaches only the first frame run after it.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

// The player's commands: they feed the engine stand-in's input and run its frames.
public static class Player
{
	public const float Frame = 1 / 30f;

	const string Help = "commands:\n"
		+ "  wait S          run S seconds (30 frames a second)\n"
		+ "  show            print the last frame's screen\n"
		+ "  click WHAT      click a button or toggle, by its number or its caption\n"
		+ "  slide N V       set slider N to V\n"
		+ "  type N TEXT     set text field N to TEXT\n"
		+ "  key K S         hold key K (W, A, S or D) for S seconds\n"
		+ "  mouse X Y       move the pointer to pixel X, Y (y from the bottom)\n"
		+ "  press B         mouse button B (0 left, 1 right) goes down\n"
		+ "  release B       mouse button B goes up\n"
		+ "  drag DX DY      move the mouse by DX, DY\n"
		+ "  scroll D        turn the wheel by D\n"
		+ "  quit\n";

	public static void Wait(float seconds)
	{
		// The frame count is seconds divided by Frame, rounded: wait 1 runs 30 frames, while wait
		// 0.01 gives 0.3 and runs none.
		for (int i = 0; i < Math.Round(seconds / Frame); i++)
		{
			Application.Step(Frame);
		}
	}

	// Runs one command; hands back what it prints, or null to quit.
	public static string Do(string line)
	{
		// Splits into at most three words, so for type the text after the field number stays one
		// word, spaces and all; runs of spaces between words are dropped.
		string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string command = words.Length > 0 ? words[0] : "";
		try
		{
			// The case key joins the command and its argument count: click Start Game becomes
			// click/2, and a wrong count falls through to Help.
			switch (command + "/" + (words.Length - 1))
			{
				case "quit/0":
					return null;
				case "wait/1":
					Wait(Number(words[1]));
					return "";
				case "show/0":
					return Show();
				case "click/1":
				case "click/2":
					// Takes everything after click, so a caption of any length is kept whole
					// rather than only its first two words.
					GUI.Act(line.Trim().Substring(6).Trim());
					break;
				case "slide/2":
				case "type/2":
					GUI.Act(words[1], words[2]);
					break;
				case "key/2":
					// Key names match case-insensitively; an unknown name throws
					// ArgumentException, which is answered with Help.
					KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
					Input.SetKey(key, true);
					Wait(Number(words[2]));
					Input.SetKey(key, false);
					return "";
				case "mouse/2":
					Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
					// Moving the pointer runs no frame; the position holds until it is set again.
					return "";
				case "press/1":
				case "release/1":
					// The button number is truncated to an int. The press or release lasts only
					// the first of the two frames run below, because Input.EndFrame then clears
					// it.
					Input.SetMouseButton((int)Number(words[1]), command == "press");
					break;
				case "drag/2":
					Input.SetAxis("Mouse X", Number(words[1]));
					Input.SetAxis("Mouse Y", Number(words[2]));
					break;
				case "scroll/1":
					Input.SetAxis("Mouse ScrollWheel", Number(words[1]));
					break;
				default:
					return Help;
			}
		}
		catch (FormatException)
		{
			// float.Parse throws FormatException on a malformed number, which also gives Help.
			return Help;
		}
		catch (ArgumentException)
		{
			return Help;
		}
		// the frame it acts in, then the one that shows what it did
		Wait(2 * Frame);
		return "";
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	public static string Show()
	{
		StringBuilder screen = new StringBuilder();
		// drawn counts DrawMesh calls since the current frame began, so it reports the last frame
		// that ran.
		screen.AppendFormat(CultureInfo.InvariantCulture, "time {0:0.0} s, time scale {1}, meshes drawn {2}\n", Time.time, Time.timeScale, Graphics.drawn);
		foreach (GUIRecord record in GUI.LastFrame)
		{
			if (record.Kind == "area")
			{
				screen.AppendFormat(CultureInfo.InvariantCulture, "area x {0:0} y {1:0} w {2:0} h {3:0}\n", record.Area.x, record.Area.y, record.Area.width, record.Area.height);
			}
			else if (record.Kind == "label")
			{
				screen.AppendFormat("  {0}\n", record.Text);
			}
			else
			{
				// Each control shows its number, kind and text, with (disabled) added when it is
				// not enabled.
				screen.AppendFormat("  #{0} {1}: {2}{3}\n", record.Number, record.Kind, record.Text, record.Enabled ? "" : " (disabled)");
			}
		}
		return screen.ToString();
	}
}
