/*
 * A float stat. Its one user, LeaderboardSyncInfo.mFloatStat, needs only the type.
 */
using UnityEngine;

public class NoStatFloat : MonoBehaviour
{
}
