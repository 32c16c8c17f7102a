/*
 * At game over, waits 0.75 seconds and then shows a banner and an interstitial through whichever
 * ad singletons exist; the banner is hidden again when this object is destroyed.
 */
using UnityEngine;
using System.Collections;

//------------------------------------------------------------------------------
public class GameAds : MonoBehaviour {
  //------------------------------------------------------------------------------
  void Awake() {
    Game _game = GetComponent<Game>();
    _game.HandleGameOver += OnGameOver;
  }
  
  //------------------------------------------------------------------------------
  IEnumerator DelayAd() {
    // The coroutine belongs to this MonoBehaviour, so destroying the object during the delay stops
    // it before any ad is shown.
    yield return new WaitForSeconds( 0.75f );
    
    if( NoAds.sInstance != null ) {
      NoAds.sInstance.ShowBanner( true );
    }
    
    if( NoChartboost.sInstance != null ) {
      NoChartboost.sInstance.ShowInterstitial();
    }
  }
  
  //------------------------------------------------------------------------------
  void OnDestroy() {
    // The banner is hidden only when the NoAds singleton still exists.
    if( NoAds.sInstance == null ) return;
    
    NoAds.sInstance.HideBanner();
  }

  //------------------------------------------------------------------------------
  void OnGameOver() {
    StartCoroutine( DelayAd() );
  }
}
