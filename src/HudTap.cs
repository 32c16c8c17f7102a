/*
 * Hides the "Canvas/Tap" prompt when the game's start event fires.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class HudTap : MonoBehaviour {
  //------------------------------------------------------------------------------
  void Awake() {
    Game _game = FindObjectOfType<Game>();
    _game.HandleStart += OnStart;
  }
  
  //------------------------------------------------------------------------------
  void OnStart() {
    transform.FindChild( "Canvas/Tap" ).gameObject.SetActive( false );
  }
}
