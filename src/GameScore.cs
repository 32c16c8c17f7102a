/*
 * Keeps the score for one run: points from the add-points event are added until game over, capped
 * at 1337, and each change is broadcast. At game over it saves a new best to the "HighScore" stat,
 * reports the stored best, fires the high-score event and reports score achievements. The
 * achievement objects are found under a root object named NoGameCenter and stay null when it is
 * absent.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class GameScore : MonoBehaviour {
  private     bool            mIsGameOver;
  private     Game            mGame;
  private     int             mScore;
  private     NoAchievement    mAchieve1;
  private     NoAchievement    mAchieve10;
  private     NoAchievement    mAchieve25;
  private     NoAchievement    mAchieve50;
  private     NoAchievement    mAchieve100;
  
  //------------------------------------------------------------------------------
  void Awake() {
    mGame = GetComponent<Game>();
    mGame.HandleAddPoints     += OnAddPoints;
    mGame.HandleGameOver      += OnGameOver;
    mGame.HandleScoreRequest  += OnScoreRequest;
    
    // The leading slash searches from the scene root, not from this transform.
    Transform _go = transform.Find( "/NoGameCenter" );
    // An early return leaves every achievement field null; the achievement checks in OnGameOver
    // then skip because they test mAchieve1.
    if( _go == null ) return;
    
    mAchieve1    = _go.FindChild( "Score1" ).GetComponent<NoAchievement>();
    mAchieve10   = _go.FindChild( "Score10" ).GetComponent<NoAchievement>();
    mAchieve25   = _go.FindChild( "Score25" ).GetComponent<NoAchievement>();
    mAchieve50   = _go.FindChild( "Score50" ).GetComponent<NoAchievement>();
    mAchieve100  = _go.FindChild( "Score100" ).GetComponent<NoAchievement>();
  }
  
  //------------------------------------------------------------------------------
  void OnAddPoints( int inPoints ) {
    // Points that arrive after game over are ignored, so the final score stays fixed.
    if( mIsGameOver ) return;
    
    mScore += inPoints;
    // Worked case: at 1330, adding 10 gives 1340, which is cut back to 1337.
    if( mScore > 1337 ) {
      mScore = 1337;
    }
    
    mGame.FireScoreChanged( mScore );
    NoSoundManager.sInstance.Play( "Point" );
  }
  
  //------------------------------------------------------------------------------
  void OnGameOver() {
    mIsGameOver                             = true;
    NoStatInt     _stat                     = NoStats.sInstance.GetIntStat( "HighScore" );
    
    // The stat is written only on a strictly higher score; a tie leaves it as it is.
    if( mScore > _stat.value ) {
      _stat.SetStat( mScore, true );
    }
    
    string _leaderboard = "highscores";
    _leaderboard = "LEADERBOARD_ID";
    if( NoGameCenter.sInstance != null ) {
      // The stored best is reported, not this run's score; for example, a run of 12 with a best of
      // 40 reports 40.
      NoGameCenter.sInstance.ReportScore( _stat.value, _leaderboard );
    }
    
    mGame.FireHighScore( _stat.value );
    
    // Thresholds are 1, 10, 25, 50 and 100; each achievement is reported at 100 only while it is
    // not yet achieved.
    if( mAchieve1 != null && mAchieve1.isAchieved == false ) {
      if( mScore >= 1 ) {
        mAchieve1.Report( 100 );
      }
    }
    if( mAchieve1 != null && mAchieve10.isAchieved == false ) {
      if( mScore >= 10 ) {
        mAchieve10.Report( 100 );
      }
    }
    if( mAchieve1 != null && mAchieve25.isAchieved == false ) {
      if( mScore >= 25 ) {
        mAchieve25.Report( 100 );
      }
    }
    if( mAchieve1 != null && mAchieve50.isAchieved == false ) {
      if( mAchieve1 != null ) {
        if( mScore >= 50 ) {
          mAchieve50.Report( 100 );
        }
      }
    }
    if( mAchieve1 != null && mAchieve100.isAchieved == false ) {
      if( mScore >= 100 ) {
        mAchieve100.Report( 100 );
      }
    }
  }
  
  //------------------------------------------------------------------------------
  void OnScoreRequest( ref int inT ) {
    inT = mScore;
  }
}
