/*
 * Spins the "Vis" child about its local x axis at 200 degrees per second, one way or the other
 * depending on mIsClockwise.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class PropBackgroundSaw : MonoBehaviour {
  //------------------------------------------------------------------------------
  public bool 						    mIsClockwise 					= true;
  private   Transform       mTransform;
  private   float           mClockwiseMultiplier  = 1;
  
  //------------------------------------------------------------------------------
  void Awake() {
    mTransform          = transform.FindChild( "Vis" );
    // The direction is read once in Awake, so changing mIsClockwise later has no effect.
    mClockwiseMultiplier  = ( mIsClockwise ) ? 1 : -1;
  }
  
  //------------------------------------------------------------------------------
  void Update() {
    // Scaling by deltaTime keeps the speed independent of frame rate; at 60 frames per second each
    // frame turns about 3.33 degrees.
    mTransform.Rotate( ( 200 * mClockwiseMultiplier ) * Time.deltaTime, 0, 0, Space.Self );
  }
}
