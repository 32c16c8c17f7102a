/*
 * Stores a push speed and raises HandleSpeedChanged with the new value on every set, even when the
 * value is unchanged.
 */
using UnityEngine;

public class TreadmillPushVolume : MonoBehaviour
{
	public delegate void OnAction<T>(T inT);
	
	public event OnAction<float> HandleSpeedChanged;

	float mSpeed = 0.0f;
	
	public float speed
	{
		get { return mSpeed; }
		set 
		{
			mSpeed = value;
			
			if (HandleSpeedChanged != null)
			{
				HandleSpeedChanged(mSpeed);
			}
		}
	}
}
