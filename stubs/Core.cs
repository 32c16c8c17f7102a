// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, coroutines and script attributes), written for this
// project so that its scripts run in a console. Only what the scripts and the host need.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string mName = string.Empty;
		internal bool mIsDestroyed;

		public virtual string name { get { return mName; } set { mName = value; } }

		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object inOther) { return ReferenceEquals(this, inOther) || (inOther == null && this == null); }
		public override int GetHashCode() { return GetInstanceID(); }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.mIsDestroyed;
			bool bNull = ReferenceEquals(b, null) || b.mIsDestroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object inOriginal) { return Host.Clone(inOriginal); }
		public static T Instantiate<T>(T inOriginal) where T : Object { return (T)Host.Clone(inOriginal); }

		public static void Destroy(Object inObject) { if (inObject != null) Host.sPendingDestroys.Add(inObject); }
		public static void DestroyImmediate(Object inObject) { if (inObject != null) Host.DestroyNow(inObject); }

		public static void DontDestroyOnLoad(Object inObject)
		{
			// Unity keeps nothing and warns when the object is not a root; this stub instead keeps
			// the whole hierarchy under the object's root.
			GameObject aGo = inObject as GameObject ?? ((Component)inObject).gameObject;
			aGo.transform.root.gameObject.mIsKept = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type inType)
		{
			Object[] aFound = FindObjectsOfType(inType);
			return aFound.Length > 0 ? aFound[0] : null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type inType)
		{
			List<Object> aFound = new List<Object>();
			foreach (GameObject aGo in Host.sObjects.ToArray())
			{
				if (!aGo.activeInHierarchy) continue;
				if (inType.IsAssignableFrom(typeof(GameObject))) { aFound.Add(aGo); continue; }
				foreach (Component aComponent in aGo.mComponents)
				{
					if (inType.IsInstanceOfType(aComponent)) aFound.Add(aComponent);
				}
			}
			Array aArray = Array.CreateInstance(inType, aFound.Count);
			for (int i = 0; i < aFound.Count; ++i) aArray.SetValue(aFound[i], i);
			return (Object[])aArray;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal bool mIsActive = true;
		internal bool mIsKept;
		internal bool mIsPrefab;
		Transform mTransform;

		public int layer;

		public GameObject(string inName) : this(inName, new Type[0]) { }
		public GameObject(string inName, params Type[] inComponents)
		{
			name = inName;
			bool aIsRect = Array.IndexOf(inComponents, typeof(RectTransform)) >= 0;
			mTransform = aIsRect ? new RectTransform() : new Transform();
			Attach(mTransform);
			Host.Register(this);
			foreach (Type aType in inComponents)
			{
				if (aType != typeof(RectTransform) && aType != typeof(Transform)) AddComponent(aType);
			}
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mIsActive; } }
		public bool activeInHierarchy
		{
			get
			{
				if (mIsDestroyed || mIsPrefab) return false;
				for (Transform t = mTransform; t != null; t = t.mParent)
				{
					if (!t.gameObject.mIsActive) return false;
				}
				return true;
			}
		}

		public void SetActive(bool inIsActive)
		{
			if (mIsActive == inIsActive) return;
			bool aWasActive = activeInHierarchy;
			mIsActive = inIsActive;
			if (!aWasActive && activeInHierarchy) Host.Activate(this);
			else if (aWasActive && !activeInHierarchy) Host.Deactivate(this);
		}

		internal void Attach(Component inComponent)
		{
			inComponent.mGameObject = this;
			mComponents.Add(inComponent);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type inType)
		{
			foreach (RequireComponent aRequire in inType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(aRequire.m_Type0) == null) AddComponent(aRequire.m_Type0);
			}
			Component aComponent = (Component)Activator.CreateInstance(inType, true);
			Attach(aComponent);
			Host.Added(aComponent);
			return aComponent;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type inType)
		{
			foreach (Component aComponent in mComponents)
			{
				if (inType.IsInstanceOfType(aComponent) && !aComponent.mIsDestroyed) return aComponent;
			}
			return null;
		}
		public T GetComponentInChildren<T>()
		{
			foreach (GameObject aGo in Host.Hierarchy(this))
			{
				T aFound = aGo.GetComponent<T>();
				if (aFound != null && aGo.activeInHierarchy) return aFound;
			}
			return default(T);
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mIsAwoken;
		internal bool mIsStarted;
		internal bool mIsEnableCalled;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.mParent)
			{
				T aFound = t.gameObject.GetComponent<T>();
				if (aFound != null) return aFound;
			}
			return default(T);
		}

		internal virtual void EngineUpdate(float inDeltaTime) { }
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (!mIsAwoken || !mGameObject.activeInHierarchy) return;
				if (value) Host.Enable(this); else Host.Disable(this);
			}
		}
		public bool isActiveAndEnabled { get { return mEnabled && mGameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Unity refuses, with an error, to start a coroutine on an inactive object; this stub
		/// starts it whatever the object's state.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator inRoutine)
		{
			Coroutine aCoroutine = new Coroutine(this, inRoutine);
			Host.sCoroutines.Add(aCoroutine);
			aCoroutine.Step();
			return aCoroutine;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine aCoroutine in Host.sCoroutines) if (aCoroutine.mOwner == this) aCoroutine.mIsDone = true;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float inSeconds) { mSeconds = inSeconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal Stack<IEnumerator> mRoutines = new Stack<IEnumerator>();
		internal float mResumeTime;
		internal bool mIsAtEndOfFrame;
		internal bool mIsDone;

		internal Coroutine(MonoBehaviour inOwner, IEnumerator inRoutine)
		{
			mOwner = inOwner;
			mRoutines.Push(inRoutine);
		}

		// Runs the routine up to its next yield and notes what it waits for.
		internal void Step()
		{
			mIsAtEndOfFrame = false;
			while (!mIsDone)
			{
				if (mRoutines.Count == 0 || mOwner == null) { mIsDone = true; return; }
				IEnumerator aRoutine = mRoutines.Peek();
				if (!aRoutine.MoveNext()) { mRoutines.Pop(); continue; }
				object aYield = aRoutine.Current;
				// A yielded Coroutine, such as the result of StartCoroutine, falls to the last
				// branch and resumes next frame, where Unity waits for it to finish; only a
				// yielded IEnumerator is run to its end first.
				if (aYield is WaitForSeconds) mResumeTime = Time.time + ((WaitForSeconds)aYield).mSeconds;
				else if (aYield is WaitForEndOfFrame) mIsAtEndOfFrame = true;
				else if (aYield is IEnumerator) { mRoutines.Push((IEnumerator)aYield); continue; }
				else mResumeTime = 0f;
				return;
			}
		}
	}

	public enum Space { Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();
		Vector3 mLocalPosition = Vector3.zero;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.localToWorldMatrix.MultiplyPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.worldToLocalMatrix.MultiplyPoint(value); }
		}
		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
		}

		public Vector3 forward { set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 aLocal = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale);
				return mParent == null ? aLocal : mParent.localToWorldMatrix * aLocal;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform inParent, bool inIsWorldKept = true)
		{
			Vector3 aPosition = position;
			Quaternion aRotation = rotation;
			Vector3 aScale = lossyScale;
			bool aWasActive = gameObject.activeInHierarchy;
			if (mParent != null) mParent.mChildren.Remove(this);
			else Host.sRoots.Remove(gameObject);
			mParent = inParent;
			if (mParent != null) mParent.mChildren.Add(this);
			else if (!gameObject.mIsPrefab) Host.sRoots.Add(gameObject);
			if (inIsWorldKept)
			{
				position = aPosition;
				rotation = aRotation;
				if (mParent != null) aScale = Vector3.Scale(aScale, new Vector3(1f / mParent.lossyScale.x, 1f / mParent.lossyScale.y, 1f / mParent.lossyScale.z));
				mLocalScale = aScale;
			}
			bool aIsActive = gameObject.activeInHierarchy;
			if (!aWasActive && aIsActive) Host.Activate(gameObject);
			else if (aWasActive && !aIsActive) Host.Deactivate(gameObject);
		}

		public Transform root { get { return mParent == null ? this : mParent.root; } }
		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int inIndex) { return mChildren[inIndex]; }
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

		// Finds a descendant by a path of names; a leading "/" starts from the scene's roots.
		public Transform Find(string inPath)
		{
			string[] aNames = inPath.Split('/');
			IEnumerable<Transform> aLevel = mChildren;
			int aFirst = 0;
			if (inPath.StartsWith("/"))
			{
				List<Transform> aRoots = new List<Transform>();
				foreach (GameObject aGo in Host.sRoots) aRoots.Add(aGo.transform);
				aLevel = aRoots;
				aFirst = 1;
			}
			Transform aFound = null;
			for (int i = aFirst; i < aNames.Length; ++i)
			{
				aFound = null;
				foreach (Transform aChild in aLevel)
				{
					if (aChild.name == aNames[i] && !aChild.mIsDestroyed) { aFound = aChild; break; }
				}
				if (aFound == null) return null;
				aLevel = aFound.mChildren;
			}
			return aFound;
		}
		public Transform FindChild(string inPath) { return Find(inPath); }

		public void Translate(float inX, float inY, float inZ, Space inSpace = Space.Self) { Translate(new Vector3(inX, inY, inZ), inSpace); }
		public void Translate(Vector3 inTranslation, Space inSpace = Space.Self)
		{
			position += rotation * inTranslation;
		}

		public void Rotate(float inX, float inY, float inZ, Space inSpace = Space.Self) { Rotate(new Vector3(inX, inY, inZ), inSpace); }
		public void Rotate(Vector3 inEulers, Space inSpace = Space.Self)
		{
			mLocalRotation = mLocalRotation * Quaternion.Euler(inEulers);
		}

		public void LookAt(Vector3 inTarget) { LookAt(inTarget, Vector3.up); }
		public void LookAt(Vector3 inTarget, Vector3 inUp)
		{
			Vector3 aForward = inTarget - position;
			if (aForward != Vector3.zero) rotation = Quaternion.LookRotation(aForward, inUp);
		}

		public Vector3 TransformPoint(Vector3 inPoint) { return localToWorldMatrix.MultiplyPoint(inPoint); }
		public Vector3 InverseTransformDirection(Vector3 inDirection) { return Quaternion.Inverse(rotation) * inDirection; }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// Unity's attribute also takes two or three types; this stub has only the one-type form,
		/// so AddComponent adds only that type.
		/// </summary>
		public RequireComponent(Type inType) { m_Type0 = inType; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string inMenuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
