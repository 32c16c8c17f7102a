// Stand-in for the Unity player's host loop, written for this project: it keeps the world of
// objects, sends the script messages by name, runs the frames, loads the scenes and prefabs that
// the game registers, reads the player's text commands and prints what the screen would show.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		public const float kFrameTime = 1f / 60f;

		internal static List<GameObject> sObjects = new List<GameObject>();
		internal static List<GameObject> sRoots = new List<GameObject>();
		internal static List<Object> sPendingDestroys = new List<Object>();
		internal static List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static string sPendingLevel;
		internal static bool sIsQuit;

		static int sBuildDepth;
		static int sPrefabDepth;
		static List<Component> sBuilt = new List<Component>();
		static Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
		static List<KeyValuePair<string, Func<GameObject>>> sPrefabBuilders = new List<KeyValuePair<string, Func<GameObject>>>();
		static Dictionary<string, GameObject> sPrefabs = new Dictionary<string, GameObject>();
		static Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
		static Queue<string> sCommands = new Queue<string>();
		static float sHoldUntil;
		static string sLastUi = string.Empty;

		// The screen: every line the player would see or hear. Tests swap it for a list.
		public static Action<string> Output = Console.WriteLine;
		// The editor switch: Application.isEditor, and OnDrawGizmos each frame.
		public static bool editor;
		// What the device's accelerometer reads.
		public static Vector3 acceleration = new Vector3(0f, 0f, -1f);

		public static bool isQuit { get { return sIsQuit; } }

		public static void Print(string inLine) { Output(inLine); }

		public static void RegisterScene(string inName, Action inBuilder) { sScenes[inName] = inBuilder; }

		// A prefab under Resources, built on first load and kept outside every scene.
		public static void RegisterPrefab(string inPath, Func<GameObject> inBuilder)
		{
			sPrefabBuilders.Add(new KeyValuePair<string, Func<GameObject>>(inPath, inBuilder));
		}

		internal static GameObject LoadPrefab(string inPath)
		{
			GameObject aPrefab;
			if (sPrefabs.TryGetValue(inPath, out aPrefab)) return aPrefab;
			foreach (KeyValuePair<string, Func<GameObject>> aPair in sPrefabBuilders)
			{
				if (aPair.Key != inPath) continue;
				sPrefabDepth++;
				try { aPrefab = aPair.Value(); }
				finally { sPrefabDepth--; }
				aPrefab.name = inPath.Substring(inPath.LastIndexOf('/') + 1);
				sPrefabs[inPath] = aPrefab;
				return aPrefab;
			}
			return null;
		}

		internal static List<string> PrefabPaths()
		{
			List<string> aPaths = new List<string>();
			foreach (KeyValuePair<string, Func<GameObject>> aPair in sPrefabBuilders) aPaths.Add(aPair.Key);
			return aPaths;
		}

		// Ends the current world: every object goes, as when the program stops; PlayerPrefs are read anew.
		public static void Reset()
		{
			foreach (GameObject aGo in sObjects.ToArray()) DestroyNow(aGo);
			sObjects.Clear();
			sRoots.Clear();
			sPendingDestroys.Clear();
			sCoroutines.Clear();
			sCommands.Clear();
			sPendingLevel = null;
			sIsQuit = false;
			sHoldUntil = 0f;
			sLastUi = string.Empty;
			editor = false;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Load();
			Prime31.PlayGameServices.Reset();
			Application.loadedLevelName = string.Empty;
		}

		// ---------------------------------------------------------------- world and messages
		internal static void Register(GameObject inGo)
		{
			if (sPrefabDepth > 0) { inGo.mIsPrefab = true; return; }
			sObjects.Add(inGo);
			sRoots.Add(inGo);
		}

		internal static IEnumerable<GameObject> Hierarchy(GameObject inRoot)
		{
			List<GameObject> aList = new List<GameObject>();
			Collect(inRoot.transform, aList);
			return aList;
		}

		static void Collect(Transform inTransform, List<GameObject> inList)
		{
			inList.Add(inTransform.gameObject);
			foreach (Transform aChild in inTransform.mChildren.ToArray()) Collect(aChild, inList);
		}

		static MethodInfo FindMethod(Type inType, string inName)
		{
			string aKey = inType.FullName + ":" + inName;
			MethodInfo aMethod;
			if (sMethods.TryGetValue(aKey, out aMethod)) return aMethod;
			for (Type t = inType; t != null && aMethod == null; t = t.BaseType)
			{
				foreach (MethodInfo aCandidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (aCandidate.Name == inName && aCandidate.GetParameters().Length <= 1) { aMethod = aCandidate; break; }
				}
			}
			sMethods[aKey] = aMethod;
			return aMethod;
		}

		// Calls a message on one behaviour; true when it has that method.
		internal static bool Call(Component inTarget, string inName, object inArg = null)
		{
			MethodInfo aMethod = FindMethod(inTarget.GetType(), inName);
			if (aMethod == null) return false;
			object[] aArgs = aMethod.GetParameters().Length == 0 ? null : new object[] { inArg };
			object aResult;
			try { aResult = aMethod.Invoke(inTarget, aArgs); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			// Any message whose method returns IEnumerator becomes a coroutine here, Update
			// included, while Unity runs only messages such as Start as coroutines and rejects
			// Update, LateUpdate and FixedUpdate as coroutines.
			if (aResult is IEnumerator) ((MonoBehaviour)inTarget).StartCoroutine((IEnumerator)aResult);
			return true;
		}

		// Sends a message to every script on an object, as Unity's SendMessage does.
		public static void SendMessage(GameObject inGo, string inName, object inArg)
		{
			foreach (Component aComponent in inGo.mComponents.ToArray())
			{
				// A script without the method is skipped without a word, unlike Unity's default
				// SendMessage, which logs an error when no script on the object receives the
				// message.
				if (aComponent is MonoBehaviour && !aComponent.mIsDestroyed) Call(aComponent, inName, inArg);
			}
		}

		internal static void Added(Component inComponent)
		{
			if (inComponent.mGameObject.mIsPrefab) return;
			if (sBuildDepth > 0) { sBuilt.Add(inComponent); return; }
			if (inComponent.mGameObject.activeInHierarchy) Wake(inComponent);
		}

		static void Wake(Component inComponent)
		{
			if (inComponent.mIsDestroyed) return;
			if (!inComponent.mIsAwoken)
			{
				inComponent.mIsAwoken = true;
				if (inComponent is MonoBehaviour) Call(inComponent, "Awake");
			}
			Behaviour aBehaviour = inComponent as Behaviour;
			if (aBehaviour != null && aBehaviour.enabled && !inComponent.mIsDestroyed && inComponent.mGameObject.activeInHierarchy) Enable(aBehaviour);
		}

		internal static void Enable(Behaviour inBehaviour)
		{
			if (inBehaviour.mIsEnableCalled) return;
			inBehaviour.mIsEnableCalled = true;
			if (inBehaviour is MonoBehaviour) Call(inBehaviour, "OnEnable");
		}

		internal static void Disable(Behaviour inBehaviour)
		{
			if (!inBehaviour.mIsEnableCalled) return;
			inBehaviour.mIsEnableCalled = false;
			if (inBehaviour is MonoBehaviour) Call(inBehaviour, "OnDisable");
		}

		internal static void Activate(GameObject inRoot)
		{
			if (sBuildDepth > 0 || inRoot.mIsPrefab) return;
			foreach (GameObject aGo in Hierarchy(inRoot))
			{
				if (!aGo.activeInHierarchy) continue;
				foreach (Component aComponent in aGo.mComponents.ToArray()) Wake(aComponent);
			}
		}

		internal static void Deactivate(GameObject inRoot)
		{
			foreach (GameObject aGo in Hierarchy(inRoot))
			{
				foreach (Component aComponent in aGo.mComponents.ToArray())
				{
					if (aComponent is Behaviour) Disable((Behaviour)aComponent);
					if (aComponent is MonoBehaviour) ((MonoBehaviour)aComponent).StopAllCoroutines();
				}
			}
		}

		internal static void DestroyNow(Object inObject)
		{
			if (inObject.mIsDestroyed) return;
			GameObject aGo = inObject as GameObject;
			// Objects that are neither GameObjects nor components are only marked destroyed, while
			// Unity also frees the asset's data.
			if (!(inObject is GameObject) && !(inObject is Component))
			{
				inObject.mIsDestroyed = true;
				return;
			}
			if (aGo == null)
			{
				Component aComponent = (Component)inObject;
				if (aComponent is Behaviour) Disable((Behaviour)aComponent);
				if (aComponent.mIsAwoken && aComponent is MonoBehaviour) Call(aComponent, "OnDestroy");
				if (aComponent is MonoBehaviour) ((MonoBehaviour)aComponent).StopAllCoroutines();
				aComponent.mIsDestroyed = true;
				aComponent.mGameObject.mComponents.Remove(aComponent);
				return;
			}
			List<GameObject> aAll = new List<GameObject>(Hierarchy(aGo));
			if (aGo.activeInHierarchy) Deactivate(aGo);
			foreach (GameObject aEach in aAll)
			{
				foreach (Component aComponent in aEach.mComponents.ToArray())
				{
					if (aComponent.mIsAwoken && aComponent is MonoBehaviour) Call(aComponent, "OnDestroy");
				}
			}
			if (aGo.transform.mParent != null) aGo.transform.mParent.mChildren.Remove(aGo.transform);
			foreach (GameObject aEach in aAll)
			{
				foreach (Component aComponent in aEach.mComponents) aComponent.mIsDestroyed = true;
				aEach.mIsDestroyed = true;
				sObjects.Remove(aEach);
				sRoots.Remove(aEach);
			}
		}

		// ---------------------------------------------------------------- instantiate
		internal static Object Clone(Object inOriginal)
		{
			GameObject aSource = inOriginal as GameObject ?? ((Component)inOriginal).gameObject;
			Dictionary<Object, Object> aMap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			sBuildDepth++;
			List<Component> aBuiltBefore = new List<Component>(sBuilt);
			GameObject aClone;
			try
			{
				aClone = CloneHierarchy(aSource.transform, null, aMap).gameObject;
				foreach (KeyValuePair<Object, Object> aPair in aMap)
				{
					if (aPair.Key is Component && !(aPair.Key is Transform)) CopyFields(aPair.Key, aPair.Value, aMap);
				}
			}
			finally { sBuildDepth--; }
			aClone.name = aSource.name + "(Clone)";
			if (sBuildDepth == 0)
			{
				sBuilt = aBuiltBefore;
				if (aClone.activeInHierarchy) Activate(aClone);
			}
			return aMap[inOriginal];
		}

		static Transform CloneHierarchy(Transform inSource, Transform inParent, Dictionary<Object, Object> inMap)
		{
			GameObject aSourceGo = inSource.gameObject;
			GameObject aGo = new GameObject(aSourceGo.name, inSource is RectTransform ? new Type[] { typeof(RectTransform) } : new Type[0]);
			aGo.mIsActive = aSourceGo.mIsActive;
			aGo.layer = aSourceGo.layer;
			inMap[aSourceGo] = aGo;
			inMap[inSource] = aGo.transform;
			if (inParent != null) aGo.transform.SetParent(inParent, false);
			aGo.transform.localPosition = inSource.localPosition;
			aGo.transform.localRotation = inSource.localRotation;
			aGo.transform.localScale = inSource.localScale;
			if (inSource is RectTransform) ((RectTransform)aGo.transform).anchoredPosition = ((RectTransform)inSource).anchoredPosition;
			foreach (Component aComponent in aSourceGo.mComponents)
			{
				if (aComponent is Transform) continue;
				Component aCopy = (Component)Activator.CreateInstance(aComponent.GetType(), true);
				aGo.Attach(aCopy);
				Added(aCopy);
				inMap[aComponent] = aCopy;
			}
			foreach (Transform aChild in inSource.mChildren) CloneHierarchy(aChild, aGo.transform, inMap);
			return aGo.transform;
		}

		// Copies what Unity would serialize: public and [SerializeField] fields of scripts, all
		// fields of the engine's own components; references inside the hierarchy point at the copies.
		static void CopyFields(Object inSource, Object inTarget, Dictionary<Object, Object> inMap)
		{
			bool aIsEngine = inSource.GetType().Assembly == typeof(Host).Assembly;
			for (Type t = inSource.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo aField in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Delegate).IsAssignableFrom(aField.FieldType) || aField.IsNotSerialized) continue;
					if (!aIsEngine && !aField.IsPublic && aField.GetCustomAttribute(typeof(SerializeField)) == null) continue;
					aField.SetValue(inTarget, CopyValue(aField.GetValue(inSource), inMap));
				}
			}
		}

		static object CopyValue(object inValue, Dictionary<Object, Object> inMap)
		{
			if (inValue is Object)
			{
				Object aMapped;
				return inMap.TryGetValue((Object)inValue, out aMapped) ? aMapped : inValue;
			}
			if (inValue is Array)
			{
				Array aArray = (Array)((Array)inValue).Clone();
				for (int i = 0; i < aArray.Length; ++i) aArray.SetValue(CopyValue(aArray.GetValue(i), inMap), i);
				return aArray;
			}
			// Unity's serialized copy is deep, but here a [Serializable] class is copied one level
			// only, so its own reference fields still point at the original's objects, and lists
			// and other IEnumerable values are shared with the original rather than duplicated.
			if (inValue != null && inValue.GetType().IsClass && inValue.GetType().IsSerializable && !(inValue is string) && !(inValue is IEnumerable))
			{
				object aCopy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(inValue, null);
				return aCopy;
			}
			// A field whose class is not [Serializable] reaches the clone as the very same
			// instance, while Unity does not serialize such a field and leaves the clone with its
			// initial value.
			return inValue;
		}

		// ---------------------------------------------------------------- scenes
		internal static void LoadLevelNow(string inName)
		{
			Action aBuilder;
			if (!sScenes.TryGetValue(inName, out aBuilder))
			{
				Debug.LogError("Scene '" + inName + "' couldn't be loaded: it is not registered");
				return;
			}
			foreach (GameObject aRoot in sRoots.ToArray())
			{
				if (!aRoot.mIsKept) DestroyNow(aRoot);
			}
			Application.loadedLevelName = inName;
			Print("[scene] " + inName);
			sBuildDepth++;
			List<Component> aBuilt;
			try { aBuilder(); }
			finally
			{
				sBuildDepth--;
				aBuilt = sBuilt;
				sBuilt = new List<Component>();
			}
			foreach (Component aComponent in aBuilt)
			{
				if (aComponent.mGameObject.activeInHierarchy) Wake(aComponent);
			}
		}

		// ---------------------------------------------------------------- frames
		static List<Behaviour> Live()
		{
			List<Behaviour> aLive = new List<Behaviour>();
			foreach (GameObject aGo in sObjects.ToArray())
			{
				if (!aGo.activeInHierarchy) continue;
				foreach (Component aComponent in aGo.mComponents)
				{
					Behaviour aBehaviour = aComponent as Behaviour;
					if (aBehaviour != null && aBehaviour.enabled && aBehaviour.mIsAwoken) aLive.Add(aBehaviour);
				}
			}
			return aLive;
		}

		static void Broadcast(string inMessage)
		{
			foreach (Behaviour aBehaviour in Live())
			{
				if (aBehaviour is MonoBehaviour && aBehaviour.isActiveAndEnabled && !aBehaviour.mIsDestroyed) Call(aBehaviour, inMessage);
			}
		}

		static void RunStarts()
		{
			for (int aPass = 0; aPass < 10; ++aPass)
			{
				bool aIsAny = false;
				foreach (Behaviour aBehaviour in Live())
				{
					if (aBehaviour.mIsStarted || !(aBehaviour is MonoBehaviour) || !aBehaviour.isActiveAndEnabled) continue;
					aBehaviour.mIsStarted = true;
					aIsAny = true;
					Call(aBehaviour, "Start");
				}
				if (!aIsAny) return;
			}
		}

		static void RunCoroutines(bool inIsEndOfFrame)
		{
			foreach (Coroutine aCoroutine in sCoroutines.ToArray())
			{
				if (aCoroutine.mIsDone || aCoroutine.mIsAtEndOfFrame != inIsEndOfFrame) continue;
				if (!inIsEndOfFrame && Time.time < aCoroutine.mResumeTime) continue;
				if (aCoroutine.mOwner == null || !aCoroutine.mOwner.gameObject.activeInHierarchy) { aCoroutine.mIsDone = true; continue; }
				aCoroutine.Step();
			}
			sCoroutines.RemoveAll(c => c.mIsDone);
		}

		// One frame of the player.
		public static void Step()
		{
			if (sIsQuit) return;
			// Game time moves by exactly 1/60 s per frame whatever real time passed, while Unity's
			// clock follows real time; Run only sleeps to keep pace and never skips frames when it
			// falls behind.
			Time.BeginFrame();
			Input.BeginFrame();
			ReadCommands();
			Gizmos.BeginFrame();
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-4f)
			{
				Time.BeginFixed();
				Broadcast("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.EndFixed();
			}
			RunStarts();
			Broadcast("Update");
			RunCoroutines(false);
			foreach (Behaviour aBehaviour in Live()) aBehaviour.EngineUpdate(Time.deltaTime);
			Broadcast("LateUpdate");
			RunCoroutines(true);
			if (editor) DrawGizmos();
			PrintUi();
			DestroyPending();
			if (sPendingLevel != null)
			{
				string aLevel = sPendingLevel;
				sPendingLevel = null;
				LoadLevelNow(aLevel);
				DestroyPending();
			}
		}

		static void DestroyPending()
		{
			foreach (Object aObject in sPendingDestroys.ToArray()) DestroyNow(aObject);
			sPendingDestroys.Clear();
		}

		// Runs the frames of the given span of game time.
		public static void Advance(float inSeconds)
		{
			float aEnd = Time.time + inSeconds - 1e-4f;
			while (Time.time < aEnd && !sIsQuit) Step();
		}

		// The editor draws gizmos of every script on an active object.
		public static void DrawGizmos()
		{
			foreach (GameObject aGo in sObjects.ToArray())
			{
				if (!aGo.activeInHierarchy) continue;
				foreach (Component aComponent in aGo.mComponents.ToArray())
				{
					if (aComponent is MonoBehaviour) Call(aComponent, "OnDrawGizmos");
				}
			}
		}

		static void PrintUi()
		{
			List<string> aItems = new List<string>();
			foreach (GameObject aGo in sObjects)
			{
				if (!aGo.activeInHierarchy) continue;
				foreach (Component aComponent in aGo.mComponents)
				{
					Text aText = aComponent as Text;
					if (aText != null && aText.enabled) aItems.Add(aGo.name + " \"" + (aText.text ?? string.Empty).Replace("\n", "\\n") + "\"");
					Button aButton = aComponent as Button;
					if (aButton != null && aButton.enabled) aItems.Add("[" + aGo.name + "]");
				}
			}
			string aUi = string.Join(", ", aItems);
			if (aUi == sLastUi) return;
			sLastUi = aUi;
			Print("[ui] " + (aUi.Length == 0 ? "(nothing)" : aUi));
		}

		// ---------------------------------------------------------------- commands
		public static void Command(string inLine)
		{
			inLine = inLine.Trim();
			if (inLine.Length > 0) sCommands.Enqueue(inLine);
		}

		public static bool isIdle { get { return sCommands.Count == 0 && Time.time >= sHoldUntil && !Input.isPending; } }

		static void ReadCommands()
		{
			if (Input.isPending) return;
			while (sCommands.Count > 0 && Time.time >= sHoldUntil)
			{
				string[] aWords = sCommands.Dequeue().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				string aArg = aWords.Length > 1 ? aWords[1] : string.Empty;
				float aX, aY;
				KeyCode aKey;
				switch (aWords[0])
				{
				case "wait":
					float aSeconds;
					if (float.TryParse(aArg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out aSeconds)) sHoldUntil = Time.time + aSeconds;
					else Print("usage: wait SECONDS");
					continue;
				case "mouse":
					if (aWords.Length == 3 && float.TryParse(aWords[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out aX) && float.TryParse(aWords[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out aY)) Input.mousePosition = new Vector3(aX, aY, 0f);
					else Print("usage: mouse X Y");
					continue;
				case "tap": Input.Tap(); return;
				case "press": Input.Press(true); return;
				case "release": Input.Press(false); return;
				case "key":
					if (Enum.TryParse(aArg, out aKey)) { Input.Key(aKey); return; }
					Print("unknown key: " + aArg);
					continue;
				case "click":
					if (Click(aArg)) return;
					Print("[ui] no active button " + aArg);
					continue;
				default:
					Print("unknown command: " + aWords[0] + " (tap, press, release, mouse X Y, key NAME, click NAME, wait S)");
					continue;
				}
			}
		}

		static bool Click(string inName)
		{
			foreach (Button aButton in Object.FindObjectsOfType<Button>())
			{
				if (aButton.name == inName && aButton.enabled) { aButton.onClick.Invoke(); return true; }
			}
			return false;
		}

		// The player's loop: frames paced to real time, commands read from the input as they come.
		public static void Run(TextReader inInput)
		{
			ConcurrentQueue<string> aLines = new ConcurrentQueue<string>();
			bool aIsEnded = false;
			Thread aReader = new Thread(() =>
			{
				string aLine;
				while ((aLine = inInput.ReadLine()) != null) aLines.Enqueue(aLine);
				aIsEnded = true;
			});
			aReader.IsBackground = true;
			aReader.Start();
			System.Diagnostics.Stopwatch aClock = System.Diagnostics.Stopwatch.StartNew();
			while (!sIsQuit)
			{
				bool aWasEnded = aIsEnded;
				string aNext;
				while (aLines.TryDequeue(out aNext)) Command(aNext);
				if (aWasEnded && aLines.IsEmpty && isIdle) break;
				Step();
				int aAhead = (int)(Time.time * 1000f - aClock.ElapsedMilliseconds);
				if (aAhead > 0) Thread.Sleep(aAhead);
			}
		}
	}
}
