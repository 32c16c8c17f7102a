using UnityEngine;

public class FallTrigger : MonoBehaviour 
{
    void OnTriggerEnter(Collider inCol)
    {
        Actor actor = inCol.transform.parent.GetComponent<Actor>();
        if ( actor == null )
            return;

        actor.FireFall();
    }
}
