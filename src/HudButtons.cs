/*
 * Sets up the game-over button panel: it wires four buttons, hides the share icon meant for the
 * other platform, hides the panel, and shows it one second after game over. At game over it also
 * fetches the score through RequestScore for the share message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

//------------------------------------------------------------------------------
public class HudButtons : MonoBehaviour {
  //------------------------------------------------------------------------------
  private Game        mGame;
  private GameObject  mButtonsGo;
  private int         mScore;
  
  //------------------------------------------------------------------------------
  void Awake() {
    Button _button;
    
    // Each lookup is relative to this transform, and a missing child throws at GetComponent.
    _button = transform.FindChild( "Canvas/Buttons/GC" ).GetComponent<Button>();
    _button.onClick.AddListener( OnGCClick );
    
    _button = transform.FindChild( "Canvas/Buttons/More" ).GetComponent<Button>();
    _button.onClick.AddListener( OnMoreClick );
    
    _button = transform.FindChild( "Canvas/Buttons/Play" ).GetComponent<Button>();
    _button.onClick.AddListener( OnPlayClick );
    
    _button = transform.FindChild( "Canvas/Buttons/Share" ).GetComponent<Button>();
    _button.onClick.AddListener( OnShareClick );
    
    // Android keeps ShareAndroid; every other platform, the editor included, keeps ShareApple.
    if( Application.platform == RuntimePlatform.Android ) {
      transform.FindChild( "Canvas/Buttons/Share/ShareApple" ).gameObject.SetActive( false );
    }
    else {
      transform.FindChild( "Canvas/Buttons/Share/ShareAndroid" ).gameObject.SetActive( false );
    }
    
    mButtonsGo                    = transform.FindChild( "Canvas/Buttons" ).gameObject;
    // The panel stays hidden until DelayButtons turns it on.
    mButtonsGo.SetActive( false );
    mGame                         = FindObjectOfType<Game>();
    mGame.HandleGameOver          += OnGameOver;
  }
  
  //------------------------------------------------------------------------------
  IEnumerator DelayButtons() {
    yield return new WaitForSeconds( 1f );
    
    mButtonsGo.SetActive( true );
  }
  
  //------------------------------------------------------------------------------
  void OnGameOver() {
    // The ref call fills mScore from the score-request handler before the panel appears, so Share
    // uses the final score.
    mGame.RequestScore( ref mScore );
    StartCoroutine( DelayButtons() );
  }
  
  //------------------------------------------------------------------------------
  void OnPlayClick() {
    // Play restarts through the Loader scene rather than loading "Game" directly.
    Application.LoadLevel( "Loader" );
  }

  //------------------------------------------------------------------------------
  void OnShareClick() {
    NoSoundManager.sInstance.Play( "Button" );
    
    // mScore is the value fetched at game over; it is 0 if no handler answered.
    string      _message      = "I scored " + mScore + " in #shredmill before I was recycled!!!";
    string      _url          = "www.prisavio.com";
    string      _title        = "SHREDMILL!!!";
    string      _package      = "com.prisavio.treadmill";
    
    _url        = "https://play.google.com/store/apps/details?id=" + _package; 
    
    // Sharing is skipped when no NoSocial singleton exists.
    if( NoSocial.sInstance != null ) {
      NoSocial.sInstance.Share( _message, _url, _title, true );
    }
  }
  
  //------------------------------------------------------------------------------
  void OnGCClick() {
    NoSoundManager.sInstance.Play( "Button" );
    string _leaderboard   = string.Empty;
    _leaderboard = "LEADERBOARD_ID";
    if( NoGameCenter.sInstance != null ) {
      // Opens the leaderboard with the all-time scope, and only when a NoGameCenter singleton
      // exists.
      NoGameCenter.sInstance.OpenLeaderboard( _leaderboard, LeaderboardTimeScope.AllTime );
    }
  }
  
  //------------------------------------------------------------------------------
  void OnMoreClick() {
    NoSoundManager.sInstance.Play( "Button" );
    // The market: scheme asks the device to open its app store search instead of a web page.
    Application.OpenURL( "market://search?q=pub:Prisavio" );
  }
}
