/*
 * Answers the Actor's points request with mPoints, an inspector value that defaults to 1, which
 * PlayerPoints reads when this actor leaves the player's trigger.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class ActorPoints : MonoBehaviour {
  public      int   mPoints = 1;
  
  //------------------------------------------------------------------------------
  void Awake() {
    Actor _actor = GetComponent<Actor>();
    _actor.HandlePointsRequest += OnPointsRequest;
  }
  
  //------------------------------------------------------------------------------
  void OnPointsRequest( ref int inPoints ) {
    // The value is written through ref, replacing whatever the caller passed in.
    inPoints = mPoints;
  }
}
