/*
 * Serializable holder pairing a leaderboard id with one NoStatInt and one NoStatFloat.
 */
using System;

[Serializable]
public class LeaderboardSyncInfo
{
	public NoStatInt mIntStat;

	public NoStatFloat mFloatStat;

	public string mLeaderboardId;
}
