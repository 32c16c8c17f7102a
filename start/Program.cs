// The start: registers the game's scenes, loads "Loader" and runs the frame loop, paced to real
// time, on the commands read from standard input.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] inArgs)
	{
		Host.editor = Array.IndexOf(inArgs, "--editor") >= 0;
		Scenes.Register();
		Application.LoadLevel("Loader");
		Host.Run(Console.In, Array.IndexOf(inArgs, "--fast") < 0);
		return 0;
	}
}
