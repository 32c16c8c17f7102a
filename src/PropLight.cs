/*
 * Flashes the "VisOn" child for kTime seconds when the belt direction changes on either side.
 * Awake subscribes to the Treadmill's left and right direction events. Each handler records
 * whether its side changed. Once both sides have reported, Evaluate starts the flash coroutine and
 * clears all four flags, ready for the next pair of reports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PropLight : MonoBehaviour
{
	/// <summary>
	/// Seconds the "VisOn" child stays active for each flash.
	/// </summary>
	const float kTime = 1.0f;
	
	bool mIsLeftDirUpdated = false;
	bool mIsRightDirUpdated = false;
	
	bool mIsLeftDirDiff = false;
	bool mIsRightDirDiff = false;
	
	bool mIsSwitching = false;
	
	GameObject mVisOn;
	
	/// <summary>
	/// Both sides start as kReverse, so a first report of kForward counts as a change and a first
	/// report of kReverse does not.
	/// </summary>
	TreadmillPattern.Dir mLeftDir = TreadmillPattern.Dir.kReverse;
	TreadmillPattern.Dir mRightDir = TreadmillPattern.Dir.kReverse;
	
	void Awake()
	{
		mVisOn = transform.FindChild("VisOn").gameObject;
		
		mVisOn.SetActive(false);
		
		Treadmill aTreadmill = GameObject.FindObjectOfType<Treadmill>();
		
		aTreadmill.HandleLeftDir += OnLeftDir;
		aTreadmill.HandleRightDir += OnRightDir;
	}
	
	void Evaluate()
	{
		if (mIsLeftDirDiff || mIsRightDirDiff)
		{
			// A change that arrives while a flash is running is dropped, not queued, and it does
			// not restart the timer.
			if (!mIsSwitching)
			{
				StartCoroutine(UpdateLight());
			}
		}
		
		mIsLeftDirDiff = false;
		mIsRightDirDiff = false;
		mIsLeftDirUpdated = false;
		mIsRightDirUpdated = false;
	}
						
	void OnRightDir(TreadmillPattern.Dir inT)
	{
		if (inT != mRightDir)
		{
			mIsRightDirDiff = true;
		}
		
		mRightDir = inT;
		
		mIsRightDirUpdated = true;
		
		if (mIsRightDirUpdated && mIsLeftDirUpdated)
		{
			Evaluate();
		}
	}
	
	void OnLeftDir(TreadmillPattern.Dir inT)
	{
		if (inT != mLeftDir)
		{
			mIsLeftDirDiff = true;
		}
		
		mLeftDir = inT;
		
		mIsLeftDirUpdated = true;
		
		if (mIsRightDirUpdated && mIsLeftDirUpdated)
		{
			Evaluate();
		}
	}
	
	IEnumerator UpdateLight()
	{
		mIsSwitching = true;
		mVisOn.SetActive (true);
		NoSoundManager.sInstance.Play ("Light");
		
		yield return new WaitForSeconds(kTime);
		
		mVisOn.SetActive (false);
		mIsSwitching = false;
	}
}
