/*
 * When the Actor reports death, fires the game-over event and then deactivates the player object.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class PlayerDeath : MonoBehaviour {
  //------------------------------------------------------------------------------
  private Game    mGame;
  
  //------------------------------------------------------------------------------
  void Awake() {
    mGame = FindObjectOfType<Game>();
    
    Actor _actor  = GetComponent<Actor>();
    _actor.HandleDeath  += OnDeath;
  }
  
  //------------------------------------------------------------------------------
  void OnDeath() {
    // Game-over handlers run before the object is deactivated, so components on the player can
    // still react while it is active.
    mGame.FireGameOver();
    gameObject.SetActive( false );
  }
}
