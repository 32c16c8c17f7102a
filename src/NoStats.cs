/*
 * Hands out saved stats by key, creating each as a component on this object the first time it is
 * asked for. One instance lives across scene loads; a second one destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoStats : MonoBehaviour
{
	public static NoStats sInstance;

	Dictionary<string, NoStatInt> mIntStats = new Dictionary<string, NoStatInt>();

	void Awake()
	{
		if (sInstance != null)
		{
			Destroy(this);
		}
		else
		{
			sInstance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public NoStatInt GetIntStat(string inKey)
	{
		NoStatInt stat;
		if (!mIntStats.TryGetValue(inKey, out stat))
		{
			stat = gameObject.AddComponent<NoStatInt>();
			stat.mKey = inKey;
			stat.Init();
			mIntStats.Add(inKey, stat);
		}
		return stat;
	}
}
