/*
 * Turns two child paper particle emitters on or off from the sign of each push the sibling Actor
 * reports: positive feeds only the right one, negative only the left, zero neither.
 */
using UnityEngine;

/// <summary>
/// Actor blown paper for particle blowing right or left particle emitters on and off.
/// </summary>
public class ActorBlownPaper : MonoBehaviour
{
	private ParticleSystem mBlownPaperLeft;
	private ParticleSystem mBlownPaperRight;

	void Awake ()
	{
		mBlownPaperLeft = transform.FindChild("Vis/BlownPaperLeft").GetComponent<ParticleSystem>();
		mBlownPaperRight = transform.FindChild("Vis/BlownPaperRight").GetComponent<ParticleSystem>();
		// Starts with both emitters silent before any push arrives.
		OnPush(0);
		Actor actor = GetComponent<Actor>();
		actor.HandlePush += OnPush;
	}

	void OnPush (float inSpeed)
	{
		if (inSpeed == 0)
		{
			mBlownPaperRight.emissionRate = 0;
			mBlownPaperLeft.emissionRate = 0;
		}
		else if (inSpeed > 0)
		{
			mBlownPaperLeft.emissionRate = 0;
			mBlownPaperRight.emissionRate = 7;
		}
		else
		{
			mBlownPaperLeft.emissionRate = 7;
			mBlownPaperRight.emissionRate = 0;
		}
	}
}
