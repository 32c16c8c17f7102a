// Drives the real scenes through the host, as the start program does, with frames stepped
// without sleeping and the printed screen kept for the asserts.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static readonly List<string> Lines = new List<string>();

	static Play()
	{
		string aPath = Path.Combine(Path.GetTempPath(), "treadmill-tests-" + Environment.ProcessId);
		Directory.CreateDirectory(aPath);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", aPath);
		Scenes.Register();
	}

	// A fresh start of the program; with inIsFirstRun its saved data is gone too.
	public static void Start(bool inIsFirstRun = true, int inSeed = 1)
	{
		Host.Reset();
		if (inIsFirstRun) PlayerPrefs.DeleteAll();
		UnityEngine.Random.seed = inSeed;
		Lines.Clear();
		Host.Output = Lines.Add;
		Application.LoadLevel("Loader");
	}

	// Starts the program and waits until the Game scene is up.
	public static void ToGame(bool inIsFirstRun = true, int inSeed = 1)
	{
		Start(inIsFirstRun, inSeed);
		Host.Advance(0.6f);
	}

	// Feeds the commands a player types and runs until they are all carried out.
	public static void Type(params string[] inCommands)
	{
		foreach (string aCommand in inCommands) Host.Command(aCommand);
		Host.Step();
		while (!Host.isIdle && !Host.isQuit) Host.Step();
	}

	public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	public static object Field(object inTarget, string inName)
	{
		return inTarget.GetType().GetField(inName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(inTarget);
	}

	public static bool Printed(string inLine) { return Lines.Contains(inLine); }
}
