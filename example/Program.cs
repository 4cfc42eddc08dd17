// Starts the game as the Unity player would: loads "Splash", then after the start and after each
// typed command runs ten seconds of game time at 30 frames a second and prints the screen.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Host.Start();
		Engine.Run(Host.SecondsPerCommand);
		Console.WriteLine(Host.ScreenText());
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			string problem = Host.Command(line);
			if (problem != null)
			{
				Console.WriteLine(problem);
				continue;
			}
			Engine.Run(Host.SecondsPerCommand);
			Console.WriteLine(Host.ScreenText());
		}
	}
}
