/*
 * Marks an object made by NoPool as in use or free. ReturnToPool deactivates the object and frees
 * it for the pool to hand out again.
 */
using UnityEngine;

public class NoPoolInstance : MonoBehaviour
{
	bool mIsInPool;

	public bool isInPool
	{
		get { return mIsInPool; }
		set { mIsInPool = value; }
	}

	public void ReturnToPool()
	{
		gameObject.SetActive(false);
		mIsInPool = true;
	}
}
