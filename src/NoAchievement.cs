/*
 * Keeps one achievement's unlocked state and its reported state in two NoStatBool components keyed
 * by mID, and sends reports to NoGameCenter.sInstance. Report and the static ReportProgress both
 * go through ReportAchieved. ReportAchieved marks the achievement unlocked at progress 100 or
 * more, clears the reported flag and sends the id for the current platform. The reported flag
 * turns true only when NoGameCenter raises a success event naming mID or mAndroidID. A failure
 * event sets it false again. Start resends an unlocked but unconfirmed achievement, either at once
 * or when authentication succeeds.
 */
using System;
using UnityEngine;

[AddComponentMenu("Prisavio/GameCenter/NoAchievement")]
public class NoAchievement : MonoBehaviour
{
	public string mID = string.Empty;

	public string mAndroidID = string.Empty;

	public bool mIsProgressive;

	/// <summary>
	/// True while OnAuthentication is subscribed to HandleAuthentication, so the handler is removed
	/// exactly once, either after it fires or in OnDestroy.
	/// </summary>
	private bool mIsListeningForAuthentication;

	private NoStatBool mIsAchievedStat;

	private NoStatBool mIsReportedStat;

	public bool isAchieved
	{
		get
		{
			return this.mIsAchievedStat.value;
		}
	}

	private void Awake()
	{
		this.mIsAchievedStat = base.gameObject.AddComponent<NoStatBool>();
		this.mIsReportedStat = base.gameObject.AddComponent<NoStatBool>();
		// Keys are built from mID, so mID must be set before Awake; two achievements with the same
		// mID would use the same keys.
		this.mIsAchievedStat.mKey = string.Concat(this.mID, "IsAchieved");
		this.mIsReportedStat.mKey = string.Concat(this.mID, "IsReported");
		this.mIsAchievedStat.Init();
		this.mIsReportedStat.Init();
	}

	public void Report(double inProgress = 100)
	{
		this.ReportAchieved(inProgress);
	}

	private void ReportAchieved(double inProgress)
	{
		// Skips only when the achievement is both unlocked and confirmed; a partial report on an
		// achievement that is not yet unlocked still goes through.
		if (this.mIsAchievedStat.value && this.mIsReportedStat.value)
		{
			return;
		}
		string id = this.mID;
		if (Application.platform == RuntimePlatform.Android)
		{
			id = this.mAndroidID;
		}
		// Example: inProgress 50 leaves the achieved stat untouched, while 100 or 150 sets it.
		if (inProgress >= 100)
		{
			this.mIsAchievedStat.SetStat(true, true);
			UnityEngine.Debug.Log(string.Concat("NoAchievement:", this.mID, " Achieved!"));
		}
		// The reported flag is cleared before sending, so only a later success callback can mark
		// it true.
		this.mIsReportedStat.SetStat(false, true);
		if (NoGameCenter.sInstance != null)
		{
			NoGameCenter.sInstance.ReportAchievement(id, inProgress);
		}
		// In the editor no service callback arrives, so success is simulated for both ids; the
		// exact comparison with 100 means partial progress stays unreported.
		if (Application.isEditor && inProgress == 100)
		{
			this.OnReportSucceeded(this.mID);
			this.OnReportSucceeded(this.mAndroidID);
		}
	}

	public static void ReportProgress(string inId, float inProgress = 100)
	{
		// Searches active NoAchievement objects; only the first one with a matching mID is
		// reported, and nothing happens if none matches.
		NoAchievement[] achievements = UnityEngine.Object.FindObjectsOfType(typeof(NoAchievement)) as NoAchievement[];
		for (int i = 0; i < achievements.Length; i++)
		{
			if (achievements[i].mID == inId)
			{
				achievements[i].ReportAchieved(inProgress);
				return;
			}
		}
	}

	private void Start()
	{
		// Resends only achievements that were unlocked locally but never confirmed by the service.
		if (NoGameCenter.sInstance != null && this.mIsAchievedStat.value && !this.mIsReportedStat.value)
		{
			if (NoGameCenter.sInstance.isAuthenticated)
			{
				this.ReportAchieved(100);
			}
			else
			{
				this.mIsListeningForAuthentication = true;
				NoGameCenter.sInstance.HandleAuthentication += new NoGameCenter.OnAction(this.OnAuthentication);
			}
		}
		// Result listeners are registered whatever the achieved state is, so partial progress
		// reports also update the reported flag.
		if (NoGameCenter.sInstance != null)
		{
			NoGameCenter.sInstance.HandleAchievementReportFailed += new NoGameCenter.OnString(this.OnReportFailed);
			NoGameCenter.sInstance.HandleAchievementReportSucceeded += new NoGameCenter.OnString(this.OnReportSucceeded);
		}
	}

	private void OnAuthentication()
	{
		// Always reports at 100; this handler is only subscribed when the achieved stat was
		// already true.
		this.ReportAchieved(100);
		if (this.mIsListeningForAuthentication && NoGameCenter.sInstance != null)
		{
			this.mIsListeningForAuthentication = false;
			NoGameCenter.sInstance.HandleAuthentication -= new NoGameCenter.OnAction(this.OnAuthentication);
		}
	}

	private void OnDestroy()
	{
		if (NoGameCenter.sInstance != null)
		{
			// Removing a freshly made delegate works because delegates compare equal by target and
			// method.
			NoGameCenter.sInstance.HandleAchievementReportFailed -= new NoGameCenter.OnString(this.OnReportFailed);
			NoGameCenter.sInstance.HandleAchievementReportSucceeded -= new NoGameCenter.OnString(this.OnReportSucceeded);
			if (this.mIsListeningForAuthentication)
			{
				NoGameCenter.sInstance.HandleAuthentication -= new NoGameCenter.OnAction(this.OnAuthentication);
			}
		}
	}

	private void OnReportFailed(string inString)
	{
		if (inString == this.mID || inString == this.mAndroidID)
		{
			this.mIsReportedStat.SetStat(false, true);
		}
	}

	private void OnReportSucceeded(string inString)
	{
		if (inString == this.mID || inString == this.mAndroidID)
		{
			this.mIsReportedStat.SetStat(true, true);
		}
	}
}
