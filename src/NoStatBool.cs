/*
 * A bool saved in PlayerPrefs under mKey. Init loads it (false when unset); SetStat changes it and,
 * when asked, saves it.
 */
using UnityEngine;

public class NoStatBool : MonoBehaviour
{
	public string mKey = string.Empty;

	bool mValue;

	public bool value
	{
		get { return mValue; }
	}

	public void Init()
	{
		mValue = PlayerPrefs.GetInt(mKey, 0) != 0;
	}

	public void SetStat(bool inValue, bool inIsSaved)
	{
		mValue = inValue;
		if (inIsSaved)
		{
			PlayerPrefs.SetInt(mKey, mValue ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
