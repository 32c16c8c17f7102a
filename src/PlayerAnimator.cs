/*
 * Chooses the player's animation clips: a hop clip for each lane change, a flip on a jump whose
 * direction follows the current lane's belt, Idle on a fall, and a run clip that matches the
 * lane's belt. The run clip replays after hop and flip clip events end and whenever either belt
 * changes direction. The lane comes from moved events and the belt directions from treadmill
 * events.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class PlayerAnimator : MonoBehaviour {
  //------------------------------------------------------------------------------
  private enum Side {
    kLeft,
    kRight
  }
  
  //------------------------------------------------------------------------------
  private Animator                    mAnimator;
  /// <summary>
  /// Starts as kLeft, the enum default, which matches the starting lane in ActorPhysics.
  /// </summary>
  private Side                        mSide;
  private TreadmillPattern.Dir        mLeftTreadDir;
  private TreadmillPattern.Dir        mRightTreadDir;
  
  //------------------------------------------------------------------------------
  void Awake() {
    // Requires a child at "Vis/Paper" with an Animator, or Awake throws.
    mAnimator  = transform.FindChild( "Vis/Paper" ).GetComponent<Animator>();
    
    Actor _actor = GetComponent<Actor>();
    _actor.HandleMoved  += OnMoved;
    _actor.HandleFall   += OnFall;
    
    PlayerClipEvents _events = FindObjectOfType<PlayerClipEvents>();
    _events.HandleJumpRightEnd += PlayRun;
    _events.HandleJumpLeftEnd  += PlayRun;
    _events.HandleFlipEnd      += PlayRun;
    
    Treadmill _tread           = FindObjectOfType<Treadmill>();
    _tread.HandleLeftDir  += OnLeftTreadDir;
    _tread.HandleRightDir += OnRightTreadDir;
  }
  
  //------------------------------------------------------------------------------
  void OnFall() {
    mAnimator.Play( "Idle" );
  }
  
  //------------------------------------------------------------------------------
  void OnMoved( ActorPhysics.Move inMove ) {
    switch( inMove ) {
      case ActorPhysics.Move.kIdle:
        break;
        
      case ActorPhysics.Move.kJump:
        // The flip uses the belt of the lane the player is in; kForward plays FlipForward and any
        // other value plays FlipBackward.
        TreadmillPattern.Dir _dir = mSide == Side.kLeft ? mLeftTreadDir : mRightTreadDir;
        
        if( _dir == TreadmillPattern.Dir.kForward ) {
            mAnimator.Play( "FlipForward" );
        }
        else {
            mAnimator.Play( "FlipBackward" );
        }
        break;
        
      case ActorPhysics.Move.kLeft:
        mSide = Side.kLeft;
        mAnimator.Play( "JumpLeft" );
        break;
        
      case ActorPhysics.Move.kRight:
        mSide = Side.kRight;
        mAnimator.Play( "JumpRight" );
        break;
        
      default: 
        break;
    }
  }
  
  //------------------------------------------------------------------------------
  void OnLeftTreadDir( TreadmillPattern.Dir inDir ) {
    mLeftTreadDir = inDir;
    // A belt change replays the run clip at once, which replaces a hop or flip clip that is still
    // playing.
    PlayRun();
  }

  //------------------------------------------------------------------------------
  void OnRightTreadDir( TreadmillPattern.Dir inDir ) {
    mRightTreadDir = inDir;
    PlayRun();
  }

  //------------------------------------------------------------------------------
  void PlayRun() {
    TreadmillPattern.Dir   _dir = TreadmillPattern.Dir.kForward;
    
    if( mSide == Side.kLeft ) {
      _dir = mLeftTreadDir;
    }
    else {
      _dir = mRightTreadDir;
    }
    
    // A direction other than the two handled plays nothing and leaves the current clip running.
    switch( _dir ) {
      case TreadmillPattern.Dir.kForward:
        mAnimator.Play( "RunForward" );
        break;
        
      case TreadmillPattern.Dir.kReverse:
        mAnimator.Play( "RunBackward" );
        break;
    }
  }
}
