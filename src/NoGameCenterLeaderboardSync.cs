/*
 * Inspector data holding leaderboard entries, a debug-log flag and a SyncConditions choice of
 * kAlways or kMissMatch, defaulting to kMissMatch.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/GameCenter/NoGameCenterLeaderboardSync")]
public class NoGameCenterLeaderboardSync : MonoBehaviour
{
	public bool mIsDebugLog;

	public LeaderboardSyncInfo[] mLeaderboardInfos;

	public NoGameCenterLeaderboardSync.SyncConditions mSyncCondition = NoGameCenterLeaderboardSync.SyncConditions.kMissMatch;

	public enum SyncConditions
	{
		kAlways,
		kMissMatch
	}
}
