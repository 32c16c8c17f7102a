/*
 * Turns the player's clip notifications into C# events: PlayerAnimator listens to the three end
 * events to return to running, and OnHop plays the "Hop" sound.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class PlayerClipEvents : MonoBehaviour {
  //------------------------------------------------------------------------------
  public delegate void OnAction();
  public event OnAction HandleFlipEnd;
  public event OnAction HandleJumpLeftEnd;
  public event OnAction HandleJumpRightEnd;
  
  //------------------------------------------------------------------------------
  void OnFlipEnd() {
    // The null check skips the call when nothing is subscribed.
    if( HandleFlipEnd != null ) HandleFlipEnd();
  }
  
  //------------------------------------------------------------------------------
  void OnJumpLeftEnd() {
    if( HandleJumpLeftEnd != null ) HandleJumpLeftEnd();
  }
  
  //------------------------------------------------------------------------------
  void OnJumpRightEnd() {
    if( HandleJumpRightEnd != null ) HandleJumpRightEnd();
  }

  //------------------------------------------------------------------------------
  void OnHop() {
    NoSoundManager.sInstance.Play( "Hop" );
  }
}
