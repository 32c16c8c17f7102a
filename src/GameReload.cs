/*
 * Releasing the Return key loads the "Loader" scene, which in turn reloads "Game".
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class GameReload : MonoBehaviour {
  //------------------------------------------------------------------------------
  void Awake () {
    NoKey.AddEvent( KeyCode.Return, NoKey.Type.kUp, OnReturn );
  }
  
  //------------------------------------------------------------------------------
  void OnReturn() {
    Application.LoadLevel( "Loader" );
  }
}
