/// <summary>
/// Three leaderboard time windows with explicit values 0, 1 and 2.
/// </summary>
public enum LeaderboardTimeScope
{
	Today = 0,
	Week = 1,
	AllTime = 2,
}
