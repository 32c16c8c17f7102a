/*
 * Singleton wrapper, kept across scene loads, around the Chartboost Android plugin. On the first
 * instance, Awake initialises the plugin with the Android id and signature and subscribes to the
 * plugin's events. It also pre-caches an interstitial and the more-apps page at mLocation, and can
 * show an interstitial straight away. Interstitials pass through CanShowAd, which gates them by
 * mIsAdsOn and by a request counter saved in PlayerPrefs. After each finished interstitial a new
 * one is cached. Completed rewarded videos are re-raised through HandleRewardVideoFinished.
 */
using Prime31;
using System;
using UnityEngine;

[AddComponentMenu("Prisavio/Chartboost/NoChartboost")]
public class NoChartboost : MonoBehaviour
{
	public static NoChartboost sInstance;

	public bool mIsAdsOn = true;

	public bool mIsMoreAppsCached = true;

	public bool mIsInterstitialCached = true;

	public bool mIsInterstitialShownOnStart;

	/// <summary>
	/// Number of show requests needed per ad actually shown; 1 or less lets every request through.
	/// </summary>
	public int mRequestCount = 1;

	public string mLocation = "Results";

	public string mAppId = string.Empty;

	public string mAppIdAndroid = string.Empty;

	public string mAppSignature = string.Empty;

	public string mAppSignatureAndroid = string.Empty;

	private void Awake()
	{
		if (NoChartboost.sInstance == null)
		{
			NoChartboost.sInstance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			// The iOS fields are only checked here; every plugin call below uses the Android
			// values.
			if (this.mAppId == string.Empty || this.mAppSignature == string.Empty)
			{
				UnityEngine.Debug.LogWarning("NoChartboost: iOS AppId and AppSignature Not Setup");
			}
			if (this.mAppIdAndroid == string.Empty || this.mAppSignatureAndroid == string.Empty)
			{
				UnityEngine.Debug.LogWarning("NoChartboost: Android AppId and AppSignature Not Setup");
			}
			ChartboostAndroid.init(this.mAppIdAndroid, this.mAppSignatureAndroid, true);
			ChartboostAndroidManager.didFinishInterstitialEvent += new Action<string, string>(this.OnInterstitialFinished);
			ChartboostAndroidManager.didCacheInterstitialEvent += new Action<string>(this.OnInterstitialCached);
			ChartboostAndroidManager.didFailToCacheInterstitialEvent += new Action<string, string>(this.OnInterstitialCacheFailed);
			ChartboostAndroidManager.didCompleteRewardedVideoEvent += new Action<int>(this.OnRewardVideoCompleted);
			if (this.mIsInterstitialCached)
			{
				ChartboostAndroid.cacheInterstitial(this.mLocation);
			}
			if (this.mIsMoreAppsCached)
			{
				ChartboostAndroid.cacheMoreApps(this.mLocation);
			}
			if (this.mIsInterstitialShownOnStart)
			{
				this.ShowInterstitial();
			}
		}
		else
		{
			// A later duplicate removes its whole GameObject at once, along with any other
			// components on it.
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
	}

	private bool CanShowAd()
	{
		// When ads are off, the stored counter is left unchanged.
		if (!this.mIsAdsOn)
		{
			UnityEngine.Debug.Log("NoChartboost:CanShowAd:False");
			return false;
		}
		// The counter survives restarts. Example with mRequestCount 3: stored 0 becomes 1 and is
		// refused, then 2 and is refused, then 3 passes and resets to 0, so one ad shows per three
		// requests.
		int requests = PlayerPrefs.GetInt("NoChartboostRequests", 0);
		requests++;
		if (requests < this.mRequestCount)
		{
			UnityEngine.Debug.Log("NoChartboost:CanShowAd:False");
			PlayerPrefs.SetInt("NoChartboostRequests", requests);
			return false;
		}
		UnityEngine.Debug.Log("NoChartboost:CanShowAd:True");
		requests = 0;
		PlayerPrefs.SetInt("NoChartboostRequests", requests);
		return true;
	}

	private void OnInterstitialCached(string inLocation)
	{
		UnityEngine.Debug.Log(string.Concat("NoChartboost: OnInterstitialCached: ", inLocation));
	}

	private void OnInterstitialCacheFailed(string inLocation, string inError)
	{
		UnityEngine.Debug.Log(string.Concat(new string[] { "NoChartboost: OnInterstitialCacheFailed: ", inLocation, " : ", inError }));
	}

	private void OnInterstitialFinished(string inString0, string inString1)
	{
		// Re-caching after each finish keeps an ad ready for the next ShowInterstitial.
		if (this.mIsInterstitialCached)
		{
			ChartboostAndroid.cacheInterstitial(this.mLocation);
		}
	}

	private void OnRewardVideoCompleted(int inAmount)
	{
		if (this.HandleRewardVideoFinished != null)
		{
			this.HandleRewardVideoFinished(inAmount);
		}
	}

	public void ShowInterstitial()
	{
		if (!this.CanShowAd())
		{
			return;
		}
		UnityEngine.Debug.Log(string.Concat("NoChartboost: ShowInterstitial: ", this.mLocation));
		ChartboostAndroid.showInterstitial(this.mLocation);
	}

	/// <summary>
	/// Uses the given location instead of mLocation but shares the same request counter.
	/// </summary>
	public void ShowInterstitial(string inLocation)
	{
		if (!this.CanShowAd())
		{
			return;
		}
		UnityEngine.Debug.Log(string.Concat("NoChartboost: ShowInterstitial: ", inLocation));
		ChartboostAndroid.showInterstitial(inLocation);
	}

	public void ShowMore()
	{
		ChartboostAndroid.showMoreApps(this.mLocation);
	}

	public void ShowRewardVideo()
	{
		ChartboostAndroid.showRewardedVideo("None");
	}

	/// <summary>
	/// Raised with the reward amount reported by the plugin; when nothing is subscribed the
	/// completion goes unhandled.
	/// </summary>
	public event Action<int> HandleRewardVideoFinished;
}
