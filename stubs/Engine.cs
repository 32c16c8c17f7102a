// Stand-in for the Unity engine's static services (Time, Input, Screen, Application, PlayerPrefs,
// Resources, Debug), written for this project: an Android player with no renderer, whose input
// comes from the host's text commands and whose screen is printed lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float sTime;
		static float sDeltaTime;
		static float sFixedTime;
		static bool sIsFixed;

		public static float time { get { return sIsFixed ? sFixedTime : sTime; } }
		/// <summary>
		/// deltaTime is always 1/60 s here, set by Host each frame, while Unity measures the real
		/// time between frames.
		/// </summary>
		public static float deltaTime { get { return sIsFixed ? fixedDeltaTime : sDeltaTime; } }
		/// <summary>
		/// Fixed at Unity's default of 0.02 s, but Unity lets scripts set it and this stub has no
		/// setter.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float fixedTime { get { return sFixedTime; } }
		public static int frameCount { get; private set; }

		internal static void Reset() { sTime = sDeltaTime = sFixedTime = 0f; frameCount = 0; sIsFixed = false; }
		internal static void BeginFrame() { frameCount++; sDeltaTime = Host.kFrameTime; sTime = frameCount * Host.kFrameTime; }
		internal static void BeginFixed() { sFixedTime += fixedDeltaTime; sIsFixed = true; }
		internal static void EndFixed() { sIsFixed = false; }
	}

	public enum KeyCode { None = 0, Return = 13, Escape = 27, DownArrow = 274 }

	public static class Input
	{
		static bool[] sButtons = new bool[3];
		static bool[] sButtonsDown = new bool[3];
		static HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> sKeysUp = new HashSet<KeyCode>();
		static KeyCode sPendingKeyUp;
		static bool sIsTapPending;
		static bool sIsPending;

		public static Vector3 mousePosition { get; internal set; }
		public static Vector3 acceleration { get { return Host.acceleration; } }

		public static bool GetMouseButton(int inButton) { return sButtons[inButton]; }
		public static bool GetMouseButtonDown(int inButton) { return sButtonsDown[inButton]; }
		public static bool GetKeyDown(KeyCode inKey) { return sKeysDown.Contains(inKey); }
		public static bool GetKeyUp(KeyCode inKey) { return sKeysUp.Contains(inKey); }

		internal static bool isPending { get { return sIsPending; } }

		internal static void Reset()
		{
			sButtons = new bool[3];
			sButtonsDown = new bool[3];
			sKeysDown.Clear();
			sKeysUp.Clear();
			sPendingKeyUp = KeyCode.None;
			sIsTapPending = sIsPending = false;
			mousePosition = Vector3.zero;
		}

		// What was down last frame comes up now.
		internal static void BeginFrame()
		{
			sButtonsDown = new bool[3];
			sKeysDown.Clear();
			sKeysUp.Clear();
			sIsPending = false;
			if (sIsTapPending) { sIsTapPending = false; Press(false); }
			if (sPendingKeyUp != KeyCode.None) { sKeysUp.Add(sPendingKeyUp); sPendingKeyUp = KeyCode.None; }
		}

		internal static void Tap() { Press(true); sIsTapPending = sIsPending = true; }

		internal static void Press(bool inIsDown)
		{
			if (sButtons[0] == inIsDown) return;
			sButtons[0] = inIsDown;
			sButtonsDown[0] = inIsDown;
		}

		internal static void Key(KeyCode inKey) { sKeysDown.Add(inKey); sPendingKeyUp = inKey; sIsPending = true; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Screen
	{
		/// <summary>
		/// Always 720 by 1280 here, while Unity reports the device's real screen size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static int sleepTimeout { get; set; }
	}

	public enum RuntimePlatform { Android = 11 }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return Host.editor; } }
		public static bool isPlaying { get { return true; } }
		// The stand-in can check, and never vouches that a build is genuine.
		public static bool genuineCheckAvailable { get { return true; } }
		public static bool genuine { get { return false; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		/// <summary>
		/// Stored and ignored: Host.Run paces frames at 60 per second whatever is set, while Unity
		/// aims for the target rate.
		/// </summary>
		public static int targetFrameRate { get; set; }
		public static string loadedLevelName { get; internal set; }

		public static string persistentDataPath
		{
			get
			{
				string aPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(aPath)) aPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "treadmill");
				Directory.CreateDirectory(aPath);
				return aPath;
			}
		}

		public static void LoadLevel(string inName) { Host.sPendingLevel = inName; }
		/// <summary>
		/// Only prints the address, while Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string inUrl) { Host.Print("[url] " + inUrl); }

		public static void Quit()
		{
			if (Host.sIsQuit) return;
			Host.sIsQuit = true;
			Host.Print("[quit]");
		}
	}

	// Kept in a text file under persistentDataPath, written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> sValues = new Dictionary<string, string>();

		static PlayerPrefs() { Load(); }

		static string path { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Load()
		{
			sValues.Clear();
			if (!File.Exists(path)) return;
			foreach (string aLine in File.ReadAllLines(path))
			{
				int aTab = aLine.IndexOf('\t');
				if (aTab > 0) sValues[Uri.UnescapeDataString(aLine.Substring(0, aTab))] = Uri.UnescapeDataString(aLine.Substring(aTab + 1));
			}
		}

		public static void Save()
		{
			List<string> aLines = new List<string>();
			foreach (KeyValuePair<string, string> aPair in sValues) aLines.Add(Uri.EscapeDataString(aPair.Key) + "\t" + Uri.EscapeDataString(aPair.Value));
			File.WriteAllLines(path, aLines);
		}

		static void Set(string inKey, string inValue) { sValues[inKey] = inValue; Save(); }

		public static int GetInt(string inKey, int inDefault = 0)
		{
			string aValue;
			int aResult;
			return sValues.TryGetValue(inKey, out aValue) && int.TryParse(aValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out aResult) ? aResult : inDefault;
		}
		public static void SetInt(string inKey, int inValue) { Set(inKey, inValue.ToString(CultureInfo.InvariantCulture)); }
		public static void DeleteAll() { sValues.Clear(); Save(); }
	}

	// The prefabs that the game registers with the host stand for the project's Resources folder.
	public static class Resources
	{
		public static Object Load(string inPath) { return Host.LoadPrefab(inPath); }

		public static Object[] LoadAll(string inFolder)
		{
			List<Object> aFound = new List<Object>();
			foreach (string aPath in Host.PrefabPaths())
			{
				if (aPath.StartsWith(inFolder + "/")) aFound.Add(Host.LoadPrefab(aPath));
			}
			return aFound.ToArray();
		}

		/// <summary>
		/// Does nothing here, while Unity unloads assets that nothing references and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static partial class Debug
	{
		public static void Log(object inMessage) { Host.Print(inMessage == null ? "Null" : inMessage.ToString()); }
		public static void LogWarning(object inMessage) { Host.Print("Warning: " + inMessage); }
		public static void LogError(object inMessage) { Host.Print("Error: " + inMessage); }
	}
}
