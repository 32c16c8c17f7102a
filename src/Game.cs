/*
 * Central event hub for a game session: components subscribe to its events, and others call the
 * Fire methods, which invoke the handlers only when at least one is attached. RequestScore passes
 * an int by reference through every score-request handler so that a handler can fill in the
 * current value.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class Game : MonoBehaviour {
  //------------------------------------------------------------------------------
  public delegate void OnAction();
  public event OnAction HandleGameOver;
  public event OnAction HandleStart;
  
  //------------------------------------------------------------------------------
  public delegate void OnAction<T>( T inT );
  public event OnAction<int> HandleAddPoints;
  public event OnAction<int> HandleHighScore;
  public event OnAction<int> HandleScoreChanged;
  
  //------------------------------------------------------------------------------
  public delegate void OnRequest<T>( ref T inT );
  public event OnRequest<int> HandleScoreRequest;
  
  //------------------------------------------------------------------------------
  public void FireAddPoints( int inPoints ) {
    // The null check skips the call when nothing is subscribed, since invoking a null event would
    // throw.
    if( HandleAddPoints != null ) HandleAddPoints( inPoints );
  }

  //------------------------------------------------------------------------------
  public void FireGameOver() {
    if( HandleGameOver != null ) HandleGameOver();
  }

  //------------------------------------------------------------------------------
  public void FireHighScore( int inScore ) {
    if( HandleHighScore != null ) HandleHighScore( inScore );
  }
  
  //------------------------------------------------------------------------------
  public void FireStart() {
  if( HandleStart != null ) HandleStart();
  }
  
  //------------------------------------------------------------------------------
  public void FireScoreChanged( int inScore ) {
    if( HandleScoreChanged != null ) HandleScoreChanged( inScore );
  }

  //------------------------------------------------------------------------------
  public void RequestScore( ref int inScore ) {
    if( HandleScoreRequest != null ) HandleScoreRequest( ref inScore );
  }
}
