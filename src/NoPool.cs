/*
 * Hands out instances of the prefabs in one Resources folder, keyed by prefab name. An instance is
 * handed out inactive (the caller activates it) and comes back through NoPoolInstance.ReturnToPool.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoPool : MonoBehaviour
{
	Dictionary<string, GameObject> mPrefabs = new Dictionary<string, GameObject>();
	Dictionary<string, List<NoPoolInstance>> mInstances = new Dictionary<string, List<NoPoolInstance>>();

	public void Init(string inFolder)
	{
		Object[] objects = Resources.LoadAll(inFolder);
		for (int i = 0; i < objects.Length; ++i)
		{
			GameObject prefab = objects[i] as GameObject;
			if (prefab != null)
			{
				mPrefabs[prefab.name] = prefab;
				mInstances[prefab.name] = new List<NoPoolInstance>();
			}
		}
	}

	// Returns a free instance, else a new one when inIsCreatedWhenEmpty, else null; null for an
	// unknown key.
	public GameObject GetGameObject(string inKey, bool inIsCreatedWhenEmpty)
	{
		List<NoPoolInstance> instances;
		if (!mInstances.TryGetValue(inKey, out instances))
		{
			return null;
		}

		for (int i = 0; i < instances.Count; ++i)
		{
			// A destroyed instance compares equal to null and is skipped.
			if (instances[i] != null && instances[i].isInPool)
			{
				instances[i].isInPool = false;
				return instances[i].gameObject;
			}
		}

		if (!inIsCreatedWhenEmpty)
		{
			return null;
		}

		GameObject go = Instantiate(mPrefabs[inKey]) as GameObject;
		go.name = inKey;
		instances.Add(go.AddComponent<NoPoolInstance>());
		go.SetActive(false);
		return go;
	}
}
