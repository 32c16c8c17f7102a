/*
 * Spins the "Vis/Blade" child about its local X axis at -400 degrees per second.
 */
using UnityEngine;

public class SawVis : MonoBehaviour
{
	const float kRate = -400.0f;
	
	Transform mBladeTrans;
	
	void Awake()
	{
		mBladeTrans = transform.FindChild("Vis/Blade");
	}
	
	void Update()
	{
		mBladeTrans.Rotate(kRate * Time.deltaTime, 0.0f, 0.0f, Space.Self);
	}
}
