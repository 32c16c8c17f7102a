/*
 * A short interstitial scene: Start runs as a coroutine, calls NoUtil.Cleanup, waits half a second
 * and then loads "Game".
 */
using UnityEngine;
using System.Collections;

//------------------------------------------------------------------------------
public class Loader : MonoBehaviour {
  //------------------------------------------------------------------------------
  IEnumerator Start() {
    NoUtil.Cleanup();
    
    yield return new WaitForSeconds( 0.5f );
    
    Application.LoadLevel( "Game" );
  }
}
