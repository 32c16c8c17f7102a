/*
 * Builds kCount attach points evenly spaced along the child "Line" and forwards their loop events
 * to the Treadmill. It applies every speed change to all points and answers attach-point requests
 * with its array. FixedUpdate keeps attached objects on their points.
 */
using UnityEngine;

public class TreadmillAttachPoints : MonoBehaviour
{
	const int kCount = 16;
	
	TreadmillAttachPoint[] mPoints;
	Treadmill mTreadmill;
	
	void Awake()
	{
		mTreadmill = GetComponent<Treadmill>();
		
		NoLine aLine = transform.FindChild("Line").GetComponent<NoLine>();
		
		mPoints = new TreadmillAttachPoint[kCount];
		// Example: a 32-unit line gives a step of 2, so the points start at 0, 2, … 30.
		float aStep = aLine.distance / kCount;
		for (int i = 0; i < kCount; ++i)
		{
			mPoints[i] = new TreadmillAttachPoint(i * aStep, aLine);
			mPoints[i].HandleAttachPointLooped += OnPointLooped;
			// Points stay still until the first speed event.
			mPoints[i].speed = 0.0f;
		}
		
		// When point 0 loops, every point resets to its starting offset, which realigns the
		// spacing. This is added after OnPointLooped, so point 0's loop is forwarded before the
		// reset.
		mPoints[0].HandleAttachPointLooped += OnFirstLooped;
		
		mTreadmill.HandleSpeed += OnSpeed;
		mTreadmill.HandleAttachPointsRequest += OnAttachPointsRequest;
	}
	
	void OnFirstLooped(TreadmillAttachPoint inT)
	{
		for (int i = 0; i < mPoints.Length; ++i)
		{
			mPoints[i].Reset();
		}
	}
	
	void OnAttachPointsRequest(ref TreadmillAttachPoint[] inPoints)
	{
		inPoints = mPoints;
	}
	
	void OnSpeed(float inSpeed)
	{
		for (int i = 0; i < mPoints.Length; ++i)
		{
			mPoints[i].speed = inSpeed;
		}
	}
	
	void OnPointLooped(TreadmillAttachPoint inPoint)
	{
		mTreadmill.FireAttachPointLooped(inPoint);
	}
	
	void FixedUpdate()
	{
		for (int i = 0; i < mPoints.Length; ++i)
		{
			mPoints[i].UpdateAttached();
		}
	}
}
