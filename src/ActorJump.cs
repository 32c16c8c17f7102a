using UnityEngine;

/// <summary>
/// Actor jump for jump trigger to fire jump events.
/// </summary>
public class ActorJump : MonoBehaviour
{
	void OnTriggerEnter (Collider inCol)
	{
		if (inCol.transform.parent == null)
			return;
		
		Actor actor = inCol.transform.parent.GetComponent<Actor>();
		if (actor == null)
			return;
		
		actor.FireJump();
		actor.FireJumpTransform(transform);
	
		NoSoundManager.sInstance.Play ("Jump");
	}
}
