/*
 * A int saved in PlayerPrefs under mKey. Init loads it (0 when unset); SetStat changes it and,
 * when asked, saves it.
 */
using UnityEngine;

public class NoStatInt : MonoBehaviour
{
	public string mKey = string.Empty;

	int mValue;

	public int value
	{
		get { return mValue; }
	}

	public void Init()
	{
		mValue = PlayerPrefs.GetInt(mKey, 0);
	}

	public void SetStat(int inValue, bool inIsSaved)
	{
		mValue = inValue;
		if (inIsSaved)
		{
			PlayerPrefs.SetInt(mKey, mValue);
			PlayerPrefs.Save();
		}
	}
}
