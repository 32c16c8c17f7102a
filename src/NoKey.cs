/*
 * Calls handlers registered for a key going down or up. The first AddEvent creates a "NoKey"
 * object in the current scene that polls Input every frame; when that object is destroyed, as its
 * scene goes, the handler table is cleared, and the next AddEvent creates a new poller.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoKey : MonoBehaviour
{
	public delegate void OnKey();

	public enum Type
	{
		kDown,
		kUp
	}

	static NoKey sInstance;
	static Dictionary<KeyCode, OnKey> sDownEvents = new Dictionary<KeyCode, OnKey>();
	static Dictionary<KeyCode, OnKey> sUpEvents = new Dictionary<KeyCode, OnKey>();

	// Handlers due this frame, gathered before any runs so handlers may add or remove events.
	List<OnKey> mFiring = new List<OnKey>();

	public static void AddEvent(KeyCode inKey, Type inType, OnKey inHandler)
	{
		if (sInstance == null)
		{
			GameObject go = new GameObject("NoKey");
			go.AddComponent<NoKey>();
		}

		Dictionary<KeyCode, OnKey> events = GetEvents(inType);
		OnKey handlers;
		events.TryGetValue(inKey, out handlers);
		events[inKey] = handlers + inHandler;
	}

	public static void RemoveEvent(KeyCode inKey, Type inType, OnKey inHandler)
	{
		Dictionary<KeyCode, OnKey> events = GetEvents(inType);
		OnKey handlers;
		if (!events.TryGetValue(inKey, out handlers))
		{
			return;
		}

		handlers -= inHandler;
		if (handlers == null)
		{
			events.Remove(inKey);
		}
		else
		{
			events[inKey] = handlers;
		}
	}

	static Dictionary<KeyCode, OnKey> GetEvents(Type inType)
	{
		return inType == Type.kDown ? sDownEvents : sUpEvents;
	}

	void Awake()
	{
		if (sInstance != null && sInstance != this)
		{
			Destroy(this);
			return;
		}
		sInstance = this;
	}

	void Update()
	{
		foreach (KeyValuePair<KeyCode, OnKey> pair in sDownEvents)
		{
			if (Input.GetKeyDown(pair.Key))
			{
				mFiring.Add(pair.Value);
			}
		}
		foreach (KeyValuePair<KeyCode, OnKey> pair in sUpEvents)
		{
			if (Input.GetKeyUp(pair.Key))
			{
				mFiring.Add(pair.Value);
			}
		}

		for (int i = 0; i < mFiring.Count; ++i)
		{
			mFiring[i]();
		}
		mFiring.Clear();
	}

	void OnDestroy()
	{
		if (sInstance != this)
		{
			return;
		}

		// The handlers belong to the world this poller served, which is gone.
		sInstance = null;
		sDownEvents.Clear();
		sUpEvents.Clear();
	}
}
