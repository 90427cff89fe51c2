using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the "Game" level, as example/ builds it, with the player's commands.
public static class Play
{
	static Play()
	{
		// The tests keep their prefs in a file of their own under the temp folder.
		PlayerPrefs.Path = Path.Combine(Path.GetTempPath(), "growingstar-tests.prefs");
		Application.AddLevel("Game", GameLevel.Build);
	}

	// A new game, its tutorial closed unless asked; what a player set in an earlier game is undone.
	public static void NewGame(bool closeTutorial = true)
	{
		// Starting from no file means no best score or setting carries over from an earlier test.
		File.Delete(PlayerPrefs.Path);
		PlayerPrefs.Path = PlayerPrefs.Path;
		PlanetDecorator.Decorate = true;
		AudioListener.volume = 1;
		Input.mousePosition = Vector3.zero;
		Application.LoadLevel("Game");
		// One frame is played so that LastFrame holds a screen before the first command.
		Application.Step(Player.Frame);
		if (closeTutorial)
		{
			Do("click Close");
		}
	}

	public static void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			// The player gives an empty string when a command worked; any other text is the error
			// and shows in the failed assert.
			Assert.Equal("", Player.Do(command));
		}
	}

	public static Planet Planet(string name)
	{
		return GameObject.Find(name).GetComponent<Planet>();
	}

	public static string Screen { get { return Player.Show(); } }

	// The number of the first control drawn after the label.
	public static int Control(string label)
	{
		int i = GUI.LastFrame.FindIndex(r => r.Kind == "label" && r.Text == label);
		Assert.True(i >= 0, label);
		// Labels have Number 0, so this is the first control at or after the label.
		return GUI.LastFrame[GUI.LastFrame.FindIndex(i, r => r.Number > 0)].Number;
	}

	// Clicks the toggle if it is not in that state.
	public static void Toggle(string caption, bool on)
	{
		if (GUI.LastFrame.Exists(r => r.Text == caption && r.Kind == (on ? "toggle [off]" : "toggle [on]")))
		{
			Do("click " + caption);
		}
	}

	// Where the pointer must be for the world position (pixels, y from the bottom).
	public static void Point(Vector3 position)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(position);
		// The invariant culture keeps a dot as the decimal point on any machine.
		Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", screen.x, screen.y));
	}
}
