// The start: registers the game's scenes, loads "Loader" and runs the frame loop, paced to real
// time, on the commands read from standard input.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Application.LoadLevel("Loader");
		Host.Run(Console.In);
	}
}
