/*
 * Opens a leaderboard through NoGameCenter when the NoButton on this object triggers, optionally
 * after mTriggerDelay seconds using a coroutine. The board opened is mName, which Awake sets to
 * the Android id and SetName can replace; mLeaderboardName is only logged.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Prisavio/GameCenter/NoGameCenterLeaderboardButton")]
[RequireComponent(typeof(NoButton))]
public class NoGameCenterLeaderboardButton : MonoBehaviour
{
	public bool mIsDebug;

	public string mLeaderboardName = string.Empty;

	public string mLeaderboardIdAndroid = string.Empty;

	public LeaderboardTimeScope mTimeScope;

	public float mTriggerDelay;

	private string mName = "DebugLeaderboard";

	private void Awake()
	{
		NoButton button = base.GetComponent<NoButton>();
		if (button != null)
		{
			button.HandleButtonTriggered += new NoButton.OnButtonUp(this.OnButton);
		}
		// Replaces the default name, so an empty Android id makes the button open the list of all
		// leaderboards.
		this.mName = this.mLeaderboardIdAndroid;
	}

	private void Button()
	{
		if (this.mIsDebug)
		{
			UnityEngine.Debug.Log(string.Concat("NoGameCenterLeaderboardButton: ", this.mLeaderboardName));
		}
		if (NoGameCenter.sInstance == null)
		{
			return;
		}
		NoGameCenter.sInstance.OpenLeaderboard(this.mName, this.mTimeScope);
	}

	private IEnumerator DelayButton()
	{
		yield return new WaitForSeconds(this.mTriggerDelay);
		this.Button();
	}

	private void OnButton()
	{
		// Any nonzero delay defers the call; the coroutine ends without firing if the GameObject
		// is deactivated or this component is destroyed first.
		if (this.mTriggerDelay != 0f)
		{
			base.StartCoroutine(this.DelayButton());
		}
		else
		{
			this.Button();
		}
	}

	public void SetName(string inName)
	{
		this.mName = inName;
	}
}
