/*
 * Serves as an event hub for the treadmill. Components subscribe to its events, and others call
 * the matching Fire or Request method, so senders and listeners never refer to each other. Each
 * method checks for null, so firing with no subscribers does nothing.
 */
using UnityEngine;

public class Treadmill : MonoBehaviour
{
	public delegate void OnAction<T>(T inT);
	/// <summary>
	/// The ref parameter lets a handler write into the caller's variable, which is how data is
	/// handed back to a requester.
	/// </summary>
	public delegate void OnRequest<T>(ref T inT);

	public event OnAction<float> HandleSpeed;
	public event OnAction<TreadmillPattern.Dir> HandleLeftDir;
	public event OnAction<TreadmillPattern.Dir> HandleRightDir;
	public event OnAction<TreadmillPattern.Push> HandleLeftPush;
	public event OnAction<TreadmillPattern.Push> HandleRightPush;
	public event OnAction<TreadmillAttachPoint> HandleAttachPointLooped;
	public event OnRequest<TreadmillAttachPoint[]> HandleAttachPointsRequest;
	
	public void FireAttachPointLooped(TreadmillAttachPoint inPoint)
	{
		if (HandleAttachPointLooped != null)
		{
			HandleAttachPointLooped(inPoint);
		}
	}
	
	public void FireSpeed(float inSpeed)
	{
		if (HandleSpeed != null)
		{
			HandleSpeed(inSpeed);
		}
	}
	
	public void FireLeftDir(TreadmillPattern.Dir inDir)
	{
		if (HandleLeftDir != null)
		{
			HandleLeftDir(inDir);
		}
	}
	
	public void FireLeftPush(TreadmillPattern.Push inPush)
	{
		if (HandleLeftPush != null)
		{
			HandleLeftPush(inPush);
		}
	}
	
	public void FireRightDir(TreadmillPattern.Dir inDir)
	{
		if (HandleRightDir != null)
		{
			HandleRightDir(inDir);
		}
	}
	
	public void FireRightPush(TreadmillPattern.Push inPush)
	{
		if (HandleRightPush != null)
		{
			HandleRightPush(inPush);
		}
	}
	
	/// <summary>
	/// If no handler is registered, inPoints stays as passed. With several handlers the ref is
	/// shared, so the last one to assign wins.
	/// </summary>
	public void RequestAttachPoints(ref TreadmillAttachPoint[] inPoints)
	{
		if (HandleAttachPointsRequest != null)
		{
			HandleAttachPointsRequest(ref inPoints);
		}
	}
}
