using System;
using UnityEngine;

// Unity's part: registers the "Game" level, loads it and plays it with the commands read, one a line.
public static class Program
{
	public static void Main()
	{
		Application.AddLevel("Game", GameLevel.Build);
		Application.LoadLevel("Game");
		Application.Step(Player.Frame);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = Player.Do(line);
			if (output == null)
			{
				break;
			}
			Console.Write(output);
		}
	}
}
