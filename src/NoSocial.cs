using UnityEngine;
using System.Collections;

public class NoSocial : MonoBehaviour {

	// Constants
	private static readonly string[] kIOSExcludedActivities = new string[]
	{
			"UIActivityTypePrint",
			"UIActivityTypeCopyToPasteboard",
			"UIActivityTypeAssignToContact",
			"UIActivityTypeSaveToCameraRoll",
			"UIActivityTypeAddToReadingList",
			"UIActivityTypePostToFlickr",
			"UIActivityTypePostToVimeo",
			"UIActivityTypePostToTencentWeibo",
			"UIActivityTypeAirDrop"
	};
	
	static public NoSocial sInstance;
	
	private bool mIsOpening = false;

	void Awake ()
	{
		if (sInstance != null)
		{
			Destroy (this);
		}
		else
		{
			sInstance = this;	
			DontDestroyOnLoad (gameObject);
		}
	}
	
	IEnumerator DelayShare (string inMessage, string inURL, string inSubject, bool inIsShareScreenshot = false)
	{
		// Wait for end of frame, so the screen has been rendered
		yield return new WaitForEndOfFrame();
		
		string[] items;
		
		if (inIsShareScreenshot)
		{
			items = new string[3];
			
			// Capture screen
            int width = Screen.width;
            int height = Screen.height;
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();

            byte[] bytes = tex.EncodeToPNG();
            System.IO.File.WriteAllBytes(Application.persistentDataPath + "/screen.png", bytes);
			Destroy (tex);
			
			items[2] = Application.persistentDataPath + "/screen.png";
		}
		else
		{
			items = new string[2];
		}
		
		items[0] = inMessage;
		items[1] = inURL;
		
		if (inIsShareScreenshot)
		{
			NoDebug.Log ("NoSocialShareButton: ", items[0], items[1], items[2], (inMessage.ToCharArray().Length + inURL.ToCharArray().Length).ToString());
		}
		else
		{
			NoDebug.Log ("NoSocialShareButton: ", items[0], items[1], (inMessage.ToCharArray().Length + inURL.ToCharArray().Length).ToString());

		}
		
		#if UNITY_ANDROID
		{
			using (AndroidJavaObject ajo = new AndroidJavaObject("com.prisavio.noshare.Bridge"))
			{
      			ajo.Call ("ShareText", inSubject, inMessage + " " + inURL, "Share via");
			}
		}
		#endif
	}
	
	public void Share (string inMessage, string inURL, string inSubject, bool inIsShareScreenshot = false)
	{
		StartCoroutine (DelayShare (inMessage, inURL, inSubject, inIsShareScreenshot));
	}
}
