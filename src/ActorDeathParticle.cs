/*
 * Plays a burst of death particles where the actor stands whenever its Actor fires HandleDeath,
 * using the floor effect below y = 0 and the normal effect otherwise.
 */
using UnityEngine;

/// <summary>
/// Actor death particle call FireDeath in Actors normally.
/// </summary>
public class ActorDeathParticle : MonoBehaviour
{
	private ParticleSystem mFloorDeathParticles;
	private ParticleSystem mDeathParticles;

	void Awake ()
	{
		mDeathParticles = transform.FindChild("Vis/DeathParticles").GetComponent<ParticleSystem>();
		// Unparenting leaves the particles in world space, so they stay where they were played
		// rather than following the actor.
		mDeathParticles.transform.parent = null;
		mFloorDeathParticles = transform.FindChild("Vis/FloorDeathParticles").GetComponent<ParticleSystem>();
		mFloorDeathParticles.transform.parent = null;
		Actor actor = GetComponent<Actor>();
		actor.HandleDeath += OnDeath;
	}

	void OnDeath ()
	{
		float py = transform.position.y;
		if (py < 0)
		{
			Vector3 npos = transform.position;
			// keep things within the graphical bounds of target
			npos.y = -2;
			mFloorDeathParticles.transform.position = npos;
			// Points the floor burst straight up toward y = 50 at the same x.
			mFloorDeathParticles.transform.LookAt(new Vector3(npos.x, 50f, 0f));
			mFloorDeathParticles.Simulate(0.0001f);
			mFloorDeathParticles.Play();
		}
		else
		{
			mDeathParticles.transform.position = transform.position;
			mDeathParticles.Simulate(0.0001f);
			
			mDeathParticles.Play();
		}
	}
}
