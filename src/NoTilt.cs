/*
 * Supplies an acceleration vector each frame: on a device it copies Input.acceleration, while in
 * the editor it builds one from the mouse position so tilt-driven code can be tried without
 * hardware. The mouse is normalized to 0..1 and each half of the screen maps linearly onto the
 * -1..1 range.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("Prisavio/Input/NoTilt")]
public class NoTilt : MonoBehaviour 
{
	#region Variable
	private Vector3 mAcceleration;
	private Vector2 mNormalizedMouse = Vector2.zero;
	#endregion

	#region Property
	public Vector3 acceleration { get { return mAcceleration; } }
	#endregion
	
	#region Unity
	////////////////////////////////////////////////////////////////////////////////
	void Update () 
	{
		if (Application.isEditor)
		{
			Vector3 aNewAcceleration = Vector3.zero;

			mNormalizedMouse.x = Input.mousePosition.x / Screen.width;
			mNormalizedMouse.y = Input.mousePosition.y / Screen.height;
			mNormalizedMouse.x = Mathf.Clamp(mNormalizedMouse.x, 0f, 1f);
			mNormalizedMouse.y = Mathf.Clamp(mNormalizedMouse.y, 0f, 1f);

			// left right
			if (mNormalizedMouse.x <= 0.5f)
			{
				// Both branches equal 2x - 1: x 0 gives -1, 0.25 gives -0.5, 0.5 gives 0 and 1
				// gives 1.
				aNewAcceleration.x = -(1.0f - (mNormalizedMouse.x / (0.5f)));
			}
			else
			{
				aNewAcceleration.x = (mNormalizedMouse.x - 0.5f) / (0.5f);
			}

			// forward back, up down doesn't work
			if (mNormalizedMouse.y <= 0.5f)
			{
				aNewAcceleration.y = -(1.0f - (mNormalizedMouse.y / (0.5f)));
			}
			else
			{
				aNewAcceleration.y = (mNormalizedMouse.y - 0.5f) / (0.5f);
			}

			// Z is the negation of y, both taken from the vertical mouse position: y 0.25 gives y
			// -0.5 and z 0.5.
			if (mNormalizedMouse.y <= 0.5f)
			{
				aNewAcceleration.z = 1.0f - (mNormalizedMouse.y / (0.5f));
			}
			else
			{
				aNewAcceleration.z = -(mNormalizedMouse.y - 0.5f) / (0.5f);
			}
			
			mAcceleration = aNewAcceleration;
		}
		else
		{
			mAcceleration = Input.acceleration;
		}
	}
	#endregion
}
