/*
 * When a collider leaves the player's trigger, asks that collider's parent Actor for points and
 * adds any nonzero amount to the game score.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class PlayerPoints : MonoBehaviour {
  private Game    mGame;
  private int     mScore;
  
  //------------------------------------------------------------------------------
  void Awake() {
    mGame = FindObjectOfType<Game>();
  }
  
  //------------------------------------------------------------------------------
  void OnTriggerExit( Collider inCol ) {
    // The Actor is looked up on the parent, so colliders that have no parent are skipped.
    if( inCol.transform.parent == null ) return;
    
    Actor _actor = inCol.transform.parent.GetComponent<Actor>();
    if( _actor == null ) return;
    
    int     _points   = 0;
    // _points starts at 0 and changes only if a handler answers the request, as ActorPoints does.
    _actor.RequestPoints( ref _points );
    
    // A zero result fires nothing, so passed actors that give no points leave the score alone.
    if( _points != 0 ) {
      mGame.FireAddPoints( _points );
    }
  }
}
