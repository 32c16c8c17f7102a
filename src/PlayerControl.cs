/*
 * Turns each player input into an Actor move request and plays the "LaneChange" sound;
 * ActorPhysics, through the Actor's move event, queues the lane hop.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class PlayerControl : MonoBehaviour {
  //------------------------------------------------------------------------------
  private   Actor       mActor;
  private   Player      mPlayer;
  private   Rigidbody   mRigidbody;
  private   Transform   mTransform;
  
  //------------------------------------------------------------------------------
  void Awake() {
    mRigidbody      = GetComponent<Rigidbody>();
    mTransform      = transform;
    
    mActor          = GetComponent<Actor>();
    mPlayer         = GetComponent<Player>();
    mPlayer.HandleInput += OnInput;
  }
  
  //------------------------------------------------------------------------------
  void OnInput() {
    // The sound plays on every input, even when the physics is no longer in its normal state.
    mActor.FireMove();
    NoSoundManager.sInstance.Play( "LaneChange" );
  }
}
