/*
 * Root of the player: Awake adds the input, control, points, death and animator components, and
 * HandleInput is the event that input sources fire and listeners such as PlayerControl and
 * GameStart receive.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class Player : MonoBehaviour {
  //------------------------------------------------------------------------------
  public delegate void OnAction();
  public event OnAction HandleInput;
  
  //------------------------------------------------------------------------------
  public delegate void OnAction<T>( T inT );
  
  //------------------------------------------------------------------------------
  public void FireInput() {
    if( HandleInput != null ) HandleInput();
  }
  
  //------------------------------------------------------------------------------
  void Awake() {
    // Unity runs each added component's Awake during AddComponent on an active object, so the
    // components wire their events in this order.
    gameObject.AddComponent<PlayerInput>();
    gameObject.AddComponent<PlayerControl>();
    gameObject.AddComponent<PlayerPoints>();
    gameObject.AddComponent<PlayerDeath>();
    gameObject.AddComponent<PlayerAnimator>();
  }
}
