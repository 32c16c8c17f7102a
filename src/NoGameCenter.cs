/*
 * Singleton, kept across scene loads, that wraps Google Play Game Services through the Prime31
 * plugin for sign-in, achievements and leaderboard scores. On the first instance, Awake subscribes
 * to the plugin's result events and starts authentication; later copies destroy themselves. Plugin
 * callbacks become this class's own events, which carry only the achievement id, and NoAchievement
 * listens to them. mIsAuthenticated is set on authentication and cleared on failure or sign-out,
 * while most service calls check PlayGameServices.isSignedIn directly. Achievement and score
 * reports are skipped when Unity's genuine check fails.
 */
using Prime31;
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Prisavio/GameCenter/NoGameCenter")]
public class NoGameCenter : MonoBehaviour
{
	public static NoGameCenter sInstance;

	public bool mIsDebug;

	/// <summary>
	/// Local flag, set by OnAuthenticated and cleared by a failed sign-in and by OnSignedOut; it
	/// can differ from PlayGameServices.isSignedIn, which OnApplicationPause compares against it.
	/// </summary>
	private bool mIsAuthenticated;

	public bool isAuthenticated
	{
		get
		{
			return this.mIsAuthenticated;
		}
	}

	private void Awake()
	{
		if (NoGameCenter.sInstance == null)
		{
			NoGameCenter.sInstance = this;
			PlayGameServices.setAchievementToastSettings(GPGToastPlacement.Top, 0);
			// Increment and unlock results feed the same handlers, so listeners can't tell partial
			// reports from full ones.
			GPGManager.incrementAchievementFailedEvent += new Action<string, string>(this.OnAchievementReportFailedAndroid);
			GPGManager.incrementAchievementSucceededEvent += new Action<string, bool>(this.OnAchievementReportSuccededAndroid);
			GPGManager.unlockAchievementFailedEvent += new Action<string, string>(this.OnAchievementReportFailedAndroid);
			GPGManager.unlockAchievementSucceededEvent += new Action<string, bool>(this.OnAchievementReportSuccededAndroid);
			GPGManager.authenticationSucceededEvent += new Action<string>(this.OnAuthenticatedAndroid);
			GPGManager.authenticationFailedEvent += new Action<string>(this.OnAuthenticatedFailedAndroid);
			GPGManager.submitScoreFailedEvent += new Action<string, string>(this.OnScoreSubmitFailedAndroid);
			GPGManager.submitScoreSucceededEvent += new Action<string, Dictionary<string, object>>(this.OnScoreSubmitSucceededAndroid);
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			// OnEnable follows Awake directly and calls Authenticate again while the player is
			// still not signed in.
			this.Authenticate();
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public void Authenticate()
	{
		if (this.mIsDebug)
		{
			NoDebug.Log(new object[] { "NoGameCenter: Authenticate" });
		}
		// In the editor, authentication is reported as successful at once, and the plugin call
		// still follows.
		if (Application.isEditor)
		{
			this.OnAuthenticated();
		}
		PlayGameServices.authenticate();
	}

	private void OnAuthenticated()
	{
		if (this.mIsDebug)
		{
			NoDebug.Log(new object[] { "NoGameCenter: Authenticated" });
		}
		this.mIsAuthenticated = true;
		// Fires on every success, including repeated ones.
		if (this.HandleAuthentication != null)
		{
			this.HandleAuthentication();
		}
	}

	private void OnAuthenticatedAndroid(string inString)
	{
		this.OnAuthenticated();
	}

	private void OnAuthenticatedFailedAndroid(string inString)
	{
		// A failed sign-in clears the flag without raising HandleSignOut.
		this.mIsAuthenticated = false;
		if (this.mIsDebug)
		{
			UnityEngine.Debug.Log(string.Concat("NoGameCenter: OnAuthenticatedFailedAndroid: ", inString));
		}
	}

	private void OnAchievementReportFailed(string inString)
	{
		if (this.mIsDebug)
		{
			NoDebug.Log(new object[] { string.Concat("NoGameCenter: OnAchievementReportFailed: ", inString) });
		}
		if (this.HandleAchievementReportFailed != null)
		{
			this.HandleAchievementReportFailed(inString);
		}
	}

	private void OnAchievementReportFailedAndroid(string inString1, string inString2)
	{
		if (this.mIsDebug)
		{
			NoDebug.Log(new object[] { string.Concat("NoGameCenter: OnAchievementReportFailedAndroid: ", inString1, " : ", inString2) });
		}
		if (this.HandleAchievementReportFailed != null)
		{
			// Only the achievement id is forwarded; the error text in inString2 goes only to the
			// debug log.
			this.HandleAchievementReportFailed(inString1);
		}
	}

	private void OnAchievementReportSucceded(string inString)
	{
		if (this.mIsDebug)
		{
			NoDebug.Log(new object[] { string.Concat("NoGameCenter: OnAchievementReportSucceded: ", inString) });
		}
		if (this.HandleAchievementReportSucceeded != null)
		{
			this.HandleAchievementReportSucceeded(inString);
		}
	}

	private void OnAchievementReportSuccededAndroid(string inString1, bool inIsNewlyUnlocked)
	{
		if (this.mIsDebug)
		{
			NoDebug.Log(new object[] { string.Concat(new object[] { "NoGameCenter: OnAchievementReportSuccededAndroid: ", inString1, " : ", inIsNewlyUnlocked }) });
		}
		if (this.HandleAchievementReportSucceeded != null)
		{
			this.HandleAchievementReportSucceeded(inString1);
		}
	}

	private void OnApplicationPause(bool inIsPaused)
	{
		// On resume, a player who is flagged as authenticated but no longer signed in with the
		// service is treated as signed out.
		if (!inIsPaused && this.mIsAuthenticated && !PlayGameServices.isSignedIn())
		{
			this.OnSignedOut();
		}
	}

	private void OnEnable()
	{
		if (!PlayGameServices.isSignedIn())
		{
			this.Authenticate();
		}
	}

	private void OnScoreSubmitFailedAndroid(string inString1, string inString2)
	{
		if (this.mIsDebug)
		{
			UnityEngine.Debug.Log(string.Concat("NoGameCenter: OnScoreSubmitFailedAndroid: ", inString1));
		}
	}

	private void OnScoreSubmitSucceededAndroid(string inString, Dictionary<string, object> inDictionary)
	{
		if (this.mIsDebug)
		{
			UnityEngine.Debug.Log(string.Concat("NoGameCenter: OnScoreSubmitSucceededAndroid: ", inString));
		}
	}

	private void OnSignedOut()
	{
		// The guard means HandleSignOut fires once per authenticated session, even when SignOut
		// and a pause check both run.
		if (!this.mIsAuthenticated)
		{
			return;
		}
		this.mIsAuthenticated = false;
		if (this.HandleSignOut != null)
		{
			this.HandleSignOut();
		}
	}

	public void OpenLeaderboard(string inLeaderboardName, LeaderboardTimeScope inTimeScope)
	{
		if (PlayGameServices.isSignedIn())
		{
			// An empty name opens the list of all leaderboards; inTimeScope is only logged.
			if (inLeaderboardName == string.Empty)
			{
				if (this.mIsDebug)
				{
					UnityEngine.Debug.Log("NoGameCenter: OpenLeaderboards: ShowLeaderboards");
				}
				PlayGameServices.showLeaderboards();
			}
			else
			{
				if (this.mIsDebug)
				{
					UnityEngine.Debug.Log(string.Concat(new object[] { "NoGameCenter: OpenLeaderboard: ", inLeaderboardName, " : ", inTimeScope }));
				}
				PlayGameServices.showLeaderboard(inLeaderboardName);
			}
		}
		else
		{
			// When the player is not signed in, authentication starts instead and the leaderboard
			// request is not retried afterwards.
			UnityEngine.Debug.Log("OpenLeaderboardFailed: Trying to Authenticate");
			this.Authenticate();
		}
	}

	public void ReportAchievement(string inId, double inProgress)
	{
		// Reports are skipped only when the check is available and fails; NoAchievement has
		// already updated its local stats before calling here.
		if (Application.genuineCheckAvailable && !Application.genuine)
		{
			UnityEngine.Debug.Log("NoGameCenter: Genuine Check Failed");
			return;
		}
		if (PlayGameServices.isSignedIn())
		{
			if (this.mIsDebug)
			{
				UnityEngine.Debug.Log(string.Concat(new object[] { "NoGameCenter:ReportAchievement:", inId, " | ", inProgress }));
			}
			if (inProgress >= 100)
			{
				PlayGameServices.unlockAchievement(inId, true);
			}
			else
			{
				// inProgress is the whole progress so far; the service takes the steps since the last report
				string key = string.Concat("NoGameCenterProgress", inId);
				// Example: stored 30 and a report of 45 send 15 steps and store 45, while a later
				// report of 40 gives -5 and sends nothing; fractions are truncated, so 45.9 counts
				// as 45.
				int steps = (int)inProgress - PlayerPrefs.GetInt(key, 0);
				if (steps > 0)
				{
					PlayerPrefs.SetInt(key, (int)inProgress);
					PlayGameServices.incrementAchievement(inId, steps);
				}
			}
		}
		else if (this.mIsDebug)
		{
			UnityEngine.Debug.Log("NoGameCenter: ReportAchievement: Player Not Authenticated");
		}
	}

	public void ReportScore(int inScore, string inLeaderboard)
	{
		if (Application.genuineCheckAvailable && !Application.genuine)
		{
			// Unlike the float overload, this one logs the failed check only in debug mode.
			if (this.mIsDebug)
			{
				UnityEngine.Debug.Log("NoGameCenter: Genuine Check Failed");
			}
			return;
		}
		if (PlayGameServices.isSignedIn())
		{
			if (this.mIsDebug)
			{
				UnityEngine.Debug.Log(string.Concat(new string[] { "NoGameCenter:ReportScore:", inScore.ToString(), " | ", inLeaderboard }));
			}
			PlayGameServices.submitScore(inLeaderboard, inScore, string.Empty);
		}
		else if (this.mIsDebug)
		{
			UnityEngine.Debug.Log("NoGameCenter: ReportScore: Player Not Authenticated");
		}
	}

	public void ReportScore(float inScore, string inLeaderboard)
	{
		if (Application.genuineCheckAvailable && !Application.genuine)
		{
			UnityEngine.Debug.Log("NoGameCenter: Genuine Check Failed");
			return;
		}
		if (PlayGameServices.isSignedIn())
		{
			if (this.mIsDebug)
			{
				UnityEngine.Debug.Log(string.Concat(new string[] { "NoGameCenter:ReportScore:", inScore.ToString(), " | ", inLeaderboard }));
			}
			// The cast truncates toward zero, so 12.9 is submitted as 12.
			PlayGameServices.submitScore(inLeaderboard, (long)inScore, string.Empty);
		}
		else if (this.mIsDebug)
		{
			UnityEngine.Debug.Log("NoGameCenter: ReportScore: Player Not Authenticated");
		}
	}

	public void ResetAchievements()
	{
	}

	public void ShowAchievementsBoard()
	{
		// Checks the local flag rather than isSignedIn, unlike OpenLeaderboard and the report
		// methods.
		if (!this.mIsAuthenticated)
		{
			this.Authenticate();
		}
		else
		{
			UnityEngine.Debug.Log("NoGameCenter:ShowAchievementsBoard");
			PlayGameServices.showAchievements();
		}
	}

	public void SignOut()
	{
		PlayGameServices.signOut();
		// Raises HandleSignOut only if the local flag was still set.
		this.OnSignedOut();
	}

	/// <summary>
	/// The argument is the achievement id the service reported, which may be the Android id.
	/// </summary>
	public event NoGameCenter.OnString HandleAchievementReportFailed;

	public event NoGameCenter.OnString HandleAchievementReportSucceeded;

	public event NoGameCenter.OnAction HandleAuthentication;

	public event NoGameCenter.OnAction HandleSignOut;

	public delegate void OnAction();

	public delegate void OnString(string inString);
}
