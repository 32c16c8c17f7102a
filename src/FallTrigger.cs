/*
 * Forwards a trigger entry to the Actor on the entering collider's parent by calling its FireFall.
 */
using UnityEngine;

public class FallTrigger : MonoBehaviour 
{
    void OnTriggerEnter(Collider inCol)
    {
        if (inCol.transform.parent == null)
            return;

        Actor actor = inCol.transform.parent.GetComponent<Actor>();
        if ( actor == null )
            return;

        actor.FireFall();
    }
}
