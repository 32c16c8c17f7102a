/*
 * Opens the App Store page for an app id when the network is reachable, and applies mobile
 * defaults at Start.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Apple/NoApple")]
public class NoApple : MonoBehaviour
{
	public bool mIsSleep;

	public int mTargetFrameRate = 60;

	public static void OpenAppStore(int inID)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			Application.OpenURL(string.Concat("itms-apps://itunes.apple.com/app/id", inID.ToString()));
		}
	}

	private void Start()
	{
		NoUtil.InitMobileDefaults();
	}
}
