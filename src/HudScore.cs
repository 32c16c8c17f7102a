/*
 * Shows the running score during play and switches to a game-over layout with a message and the
 * best score. It listens to the Game's score-changed, game-over and high-score events, and keeps
 * the last score it was sent for the message.
 */
using UnityEngine;
using UnityEngine.UI;

//------------------------------------------------------------------------------
public class HudScore : MonoBehaviour {
  private   GameObject    mBestGo;
  private   int           mScore;
  private   Text          mScoreText;
  private   Text          mScoreMessageText;
  private   Text          mBestText;

  //------------------------------------------------------------------------------
  void Awake() {
    mBestGo           = transform.FindChild( "Canvas/Best" ).gameObject;
    mBestText         = mBestGo.GetComponent<Text>();
    mBestGo.SetActive( false );
    
    mScoreText         = transform.FindChild( "Canvas/Score" ).GetComponent<Text>();
    // The counter shows 0 before any points arrive.
    mScoreText.text    = "0";
    
    mScoreMessageText  = transform.FindChild( "Canvas/ScoreMessage" ).GetComponent<Text>();
    mScoreMessageText.gameObject.SetActive( false );
    
    Game _game = FindObjectOfType<Game>();
    _game.HandleScoreChanged  += OnScoreChanged;
    _game.HandleGameOver      += OnGameOver;
    _game.HandleHighScore     += OnHighScore;
  }
  
  //------------------------------------------------------------------------------
  void OnHighScore( int inT ) {
    // The best line reads "best N"; for example, a stored best of 40 shows "best 40".
    mBestText.text = "best " + inT;
    
    mBestGo.SetActive( true );
  }
  
  //------------------------------------------------------------------------------
  void OnGameOver() {
    mBestGo.SetActive( true );
    mScoreText.gameObject.SetActive( false );
    mScoreMessageText.gameObject.SetActive( true );
    
    // mScore is the value from the last OnScoreChanged, so it stays 0 if no points were scored.
    mScoreMessageText.text = "I scored " + mScore + "\n Before I was recycled!";
    
    var _pos                  = mScoreText.rectTransform.anchoredPosition;
    // The score text is hidden above, but its anchored y is still moved to -150.
    _pos.y                    = -150;
    mScoreText.rectTransform.anchoredPosition  = _pos;
  }

  //------------------------------------------------------------------------------
  void OnScoreChanged( int inScore ) {
    mScore = inScore;
    // mScore keeps the raw int for the game-over message, while the label gets the text formatted
    // by NoUtil.
    mScoreText.text = NoUtil.GetComaSeperatedValue( inScore.ToString() );
  }
}
