/*
 * The first player input fires the game's start event, and the handler then unsubscribes so that
 * later inputs cannot fire it again.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class GameStart : MonoBehaviour {
  private     Game      mGame;
  private     Player    mPlayer;

  //------------------------------------------------------------------------------
  void Awake() {
    mGame   = GetComponent<Game>();
    mPlayer = FindObjectOfType<Player>();
    mPlayer.HandleInput += OnPlayerInput;
  }

  //------------------------------------------------------------------------------
  void OnPlayerInput() {
    mGame.FireStart();
    mPlayer.HandleInput -= OnPlayerInput;
  }
}
