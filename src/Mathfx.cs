/*
 * Easing curves for t from 0 to 1.
 */
using UnityEngine;

public static class Mathfx
{
	// |sin(2*pi*(t+1)^2)| * (1-t): a run of hops that grow quicker and lower as t rises, from
	// (nearly) 0 at t = 0 to rest at 0 at t = 1.
	public static float Bounce(float inT)
	{
		return Mathf.Abs(Mathf.Sin(6.28f * (inT + 1f) * (inT + 1f)) * (1f - inT));
	}
}
