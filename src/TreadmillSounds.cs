/*
 * Plays the ambient and treadmill sounds and moves the fan sound source in step with push changes.
 * Awake subscribes to the push events and to game start, and Start fetches the "Fan" source. Once
 * both sides have reported a push, EvaluateFan runs. When neither side pushes, it raises the fan
 * and then stops its audio. When either side pushes, it plays the audio and lowers the fan.
 */
using UnityEngine;
using System.Collections;

public class TreadmillSounds : MonoBehaviour
{
	AudioSource mFanAudio;
	
	/// <summary>
	/// Counts push events since the last evaluation; a count of 2 means both sides have reported.
	/// </summary>
	int mPushCount = 0;
	
	Transform mFanTrans;
	
	TreadmillPattern.Push mLeftPush;
	TreadmillPattern.Push mRightPush;
	
	void Awake()
	{
		Treadmill aTreadmill = GetComponent<Treadmill>();
		aTreadmill.HandleLeftPush += OnLeftPush;
		aTreadmill.HandleRightPush += OnRightPush;
		
		Game aGame = GameObject.FindObjectOfType<Game>();
		aGame.HandleStart += OnStart;
	}
	
	void Start()
	{
		mFanAudio = NoSoundManager.sInstance.GetAudioSource("Fan");
		mFanTrans = mFanAudio.transform;
		
		NoSoundManager.sInstance.Play("Ambient");
	}
	
	void EvaluateFan()
	{
		mPushCount = 0;
		// Stops any fan move in progress, so the new move starts from wherever the fan is now.
		StopAllCoroutines();
		
		if (mLeftPush == TreadmillPattern.Push.kNone && mRightPush == TreadmillPattern.Push.kNone)
		{
			StartCoroutine(UpdateFanUp());
		}
		else
		{
			StartCoroutine(UpdateFanDown());
		}
	}
		
	void OnLeftPush(TreadmillPattern.Push inT)
	{
		mLeftPush = inT;
		
		mPushCount++;
		if (mPushCount == 2)
		{
			EvaluateFan();
		}
	}
	
	void OnRightPush(TreadmillPattern.Push inT)
	{
		mRightPush = inT;
		
		mPushCount++;
		if (mPushCount == 2)
		{
			EvaluateFan();
		}
	}
	
	void OnStart()
	{
		NoSoundManager.sInstance.Play("Treadmill");
	}
	
	/// <summary>
	/// Moves the fan to y = 12 over about one second, because t grows by 1 per second, then stops
	/// the fan audio.
	/// </summary>
	IEnumerator UpdateFanUp()
	{
		bool aIsMoving = true;
		
		Vector3 aPos = mFanTrans.position;
		
		Vector3 aGoalPos = new Vector3(0.0f, 12.0f, 0.0f);
		
		float aSpeed = 1.0f;
		float t = 0.0f;
		
		while (aIsMoving)
		{	
			t += aSpeed * Time.deltaTime;
			t = Mathf.Clamp(t, 0.0f, 1.0f);
			
			mFanTrans.position = Vector3.Lerp(aPos, aGoalPos, t);
			
			// The clamp makes t exactly 1.0 on the last step, so this equality ends the loop.
			if (t == 1.0f)
			{
				aIsMoving = false;
			}
			
			yield return null;
		}
		
		mFanAudio.Stop();
	}
	
	/// <summary>
	/// Starts the fan audio at once and reaches y = 2 in about 0.1 seconds.
	/// </summary>
	IEnumerator UpdateFanDown()
	{
		bool aIsMoving = true;
		
		Vector3 aPos = mFanTrans.position;
		
		Vector3 aGoalPos = new Vector3(0.0f, 2.0f, 0.0f);
		
		float aSpeed = 10.0f;
		float t = 0.0f;
		
		mFanAudio.Play();
		
		while (aIsMoving)
		{	
			t += aSpeed * Time.deltaTime;
			t = Mathf.Clamp(t, 0.0f, 1.0f);
			
			mFanTrans.position = Vector3.Lerp(aPos, aGoalPos, t);
			
			if (t == 1.0f)
			{
				aIsMoving = false;
			}
			
			yield return null;
		}
	}
}
