using UnityEngine;

/// <summary>
/// Actor damage for swiping death triggers on fans with pagesplitter.
/// </summary>
public class ActorDamage : MonoBehaviour
{
	void OnTriggerEnter (Collider inCol)
	{
		if (inCol.isTrigger)
			return;
	
		if (inCol.transform.parent == null)
			return;
		
		Actor actor = inCol.transform.parent.GetComponent<Actor>();
		if (actor == null)
			return;
		
		actor.FireDeath();
		
		NoSoundManager.sInstance.Play("Shredded");
	}
}
