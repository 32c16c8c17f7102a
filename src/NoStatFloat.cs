/*
 * A float saved in PlayerPrefs under mKey. Init loads it (0f when unset); SetStat changes it and,
 * when asked, saves it.
 */
using UnityEngine;

public class NoStatFloat : MonoBehaviour
{
	public string mKey = string.Empty;

	float mValue;

	public float value
	{
		get { return mValue; }
	}

	public void Init()
	{
		mValue = PlayerPrefs.GetFloat(mKey, 0f);
	}

	public void SetStat(float inValue, bool inIsSaved)
	{
		mValue = inValue;
		if (inIsSaved)
		{
			PlayerPrefs.SetFloat(mKey, mValue);
			PlayerPrefs.Save();
		}
	}
}
