/*
 * Plays sounds by name: each sound is an AudioSource on a child object of that name. One instance
 * lives across scene loads; a second one destroys itself.
 */
using UnityEngine;

public class NoSoundManager : MonoBehaviour
{
	public static NoSoundManager sInstance;

	void Awake()
	{
		if (sInstance != null)
		{
			Destroy(this);
		}
		else
		{
			sInstance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public void Play(string inName)
	{
		AudioSource source = GetAudioSource(inName);
		if (source != null)
		{
			source.Play();
		}
	}

	// Returns null, with a warning, when there is no child of that name or it has no AudioSource.
	public AudioSource GetAudioSource(string inName)
	{
		Transform child = transform.FindChild(inName);
		AudioSource source = child != null ? child.GetComponent<AudioSource>() : null;
		if (source == null)
		{
			Debug.LogWarning("NoSoundManager: no sound named " + inName);
		}
		return source;
	}
}
