/*
 * Passes treadmill push-volume speeds to the Actor: entering a volume fires its current speed and
 * subscribes to its speed changes, and leaving unsubscribes.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class ActorPush : MonoBehaviour {
  private   Actor   mActor;

  //------------------------------------------------------------------------------
  void Awake() {
    mActor = GetComponent<Actor>();
  }

  //------------------------------------------------------------------------------
  void OnTriggerEnter( Collider inCol ) {
    TreadmillPushVolume _push = inCol.GetComponent<TreadmillPushVolume>();
    // Colliders that have no TreadmillPushVolume are ignored.
    if( _push == null ) return;
    
    mActor.FirePush( _push.speed );
    // The subscription lasts until OnTriggerExit, so speed changes reach the actor only while it
    // is inside the volume.
    _push.HandleSpeedChanged += OnSpeedChanged;
  }
  
  //------------------------------------------------------------------------------
  void OnSpeedChanged( float inSpeed ) {
    mActor.FirePush( inSpeed );
  }
  
  //------------------------------------------------------------------------------
  void OnTriggerExit( Collider inCol ) {
    TreadmillPushVolume _push = inCol.GetComponent<TreadmillPushVolume>();
    if( _push == null ) return;
    
    // Leaving does not fire a zero push, so the last speed stays in effect until another FirePush.
    _push.HandleSpeedChanged -= OnSpeedChanged;
  }
}
