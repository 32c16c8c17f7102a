/*
 * Plays jump particles at whichever jump trigger the sibling Actor reports, reparenting them onto
 * that trigger so they follow it.
 */
using UnityEngine;

/// <summary>
/// Actor jump particles.
/// </summary>
public class ActorJumpParticles : MonoBehaviour
{
	private ParticleSystem mJumpParticles;

	void Awake ()
	{
		mJumpParticles = transform.FindChild("Vis/JumpParticles").GetComponent<ParticleSystem>();
		// Detached at start so they no longer follow the actor.
		mJumpParticles.transform.parent = null;
		
		Actor actor = GetComponent<Actor>();
		actor.HandleJumpTransform += OnJumpTransform;
	}

	void OnJumpTransform (Transform inTransform)
	{
		mJumpParticles.transform.position = inTransform.position;
		mJumpParticles.transform.parent = inTransform;
		
		mJumpParticles.Play();
	}
}
