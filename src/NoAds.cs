/*
 * Keeps one NoAds instance alive across scene loads and routes ShowBanner and HideBanner to
 * private banner methods.
 */
using System;
using UnityEngine;

public class NoAds : MonoBehaviour
{
	public static NoAds sInstance;

	private void Awake()
	{
		if (NoAds.sInstance != null)
		{
			// A duplicate destroys only this component and leaves its GameObject in place.
			UnityEngine.Object.Destroy(this);
		}
		else
		{
			NoAds.sInstance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
	}

	private void CreateBanner(bool inIsOnBottom)
	{
	}

	private void DestroyBanner()
	{
	}

	public void HideBanner()
	{
		this.DestroyBanner();
	}

	public void ShowBanner(bool inIsOnBottom)
	{
		this.CreateBanner(inIsOnBottom);
	}
}
