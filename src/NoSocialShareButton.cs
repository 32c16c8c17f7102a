/*
 * Shares a preset message, subject and store link through NoSocial when the attached NoButton
 * fires, optionally after mTriggerDelay seconds; in the editor it only logs the text and its
 * character count.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// No social share button.
/// </summary>
[RequireComponent(typeof(NoButton))]
public class NoSocialShareButton : MonoBehaviour {
	
	public float mTriggerDelay = 0f;
	
	public int mAppleId = 0;
	public string mAndroidId = "YOUR_ANDROID_APP_ID";
	
    private string mMessage = "message";
	private string mSubject = "subject";
    private string mURL = string.Empty;
	
	void Awake ()
	{
		GetComponent<NoButton>().HandleButtonTriggered += OnButton;
		// Built once in Awake, so changing mAndroidId later does not change the link.
		mURL = "https://play.google.com/store/apps/details?id=" + mAndroidId;
	}
	
	void Button ()
	{
		if (NoSocial.sInstance == null)
			return;
		
		if (Application.isEditor)
		{
			Debug.Log ("NoSocialShareButton: " + mMessage + " : " + mURL + " : " + mSubject + " : Char Count: " + (mMessage.ToCharArray().Length + mURL.ToCharArray().Length));
		}
		else
		{
			NoSocial.sInstance.Share (mMessage, mURL, mSubject);
		}
	}

	IEnumerator DelayButton ()
	{
		yield return new WaitForSeconds(mTriggerDelay);
		Button ();
	}

	void OnButton ()
	{
        // Zero shares at once; otherwise, e.g. 0.5, shares half a second after the press.
        if (mTriggerDelay == 0f)
        {
			Button ();
        }
		else
		{
			StartCoroutine (DelayButton ());
		}
    }
	 	
	public void SetMessage (string inMessage, string inSubject)
	{
		mMessage = inMessage;
		mSubject = inSubject;
	}
}
