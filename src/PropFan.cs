/*
 * A fan prop that plays Down when its lane's treadmill push points toward its position and Up when
 * the push stops, while the blade spins all the time. mPosition picks the event: left fans listen
 * to left pushes and right fans to right pushes. Within a lane, back fans react to forward pushes
 * and front fans to reverse pushes.
 */
using UnityEngine;

//------------------------------------------------------------------------------
public class PropFan : MonoBehaviour {
  //------------------------------------------------------------------------------
  public enum Position {
    kBackLeft,
    kBackRight,
    kFrontLeft,
    kFrontRight
  }
  
  //------------------------------------------------------------------------------
  public Position           mPosition;
  private Animator          mAnimator;
  /// <summary>
  /// This flag makes Down and Up replay their clips only when the state actually changes.
  /// </summary>
  private bool              mIsDown;
  private Transform				  mBladeTransform;
  
  //------------------------------------------------------------------------------
  void Awake() {
    mAnimator         = transform.FindChild( "Root" ).GetComponent<Animator>();
    mBladeTransform		= transform.FindChild( "Root/FanBlade" );
    
    Treadmill _tread  = FindObjectOfType<Treadmill>();
    switch( mPosition ) {
      case Position.kBackLeft:
        _tread.HandleLeftPush   += OnLeftPush;
        break;
        
      case Position.kBackRight:
        _tread.HandleRightPush  += OnRightPush;
        break;
        
      case Position.kFrontLeft:
        _tread.HandleLeftPush   += OnLeftPush;
        break;
        
      case Position.kFrontRight:
        _tread.HandleRightPush  += OnRightPush;
        break;
    }
  }

  //------------------------------------------------------------------------------
  void Down() {
    if( mIsDown == false ) {
      mIsDown = true;
      mAnimator.Play( "Down" );
    }
  }
  
  //------------------------------------------------------------------------------
  void OnRightPush( TreadmillPattern.Push inPush ) {
    // kNone raises the fan; kForward lowers only the back fan and kReverse only the front fan. A
    // push that switches straight from one direction to the other does not raise a fan that is
    // already down.
    switch( inPush ) {
      case TreadmillPattern.Push.kNone:
        Up();
        break;
        
      case TreadmillPattern.Push.kForward:
        if( mPosition == Position.kBackRight ) {
          Down();
        }
        break;
        
      case TreadmillPattern.Push.kReverse:
        if( mPosition == Position.kFrontRight ) {
          Down();
        }
        break;
    }
  }

  //------------------------------------------------------------------------------
  void OnLeftPush( TreadmillPattern.Push inPush ) {
    switch( inPush ) {
      case TreadmillPattern.Push.kNone:
        Up();
        break;
      
      case TreadmillPattern.Push.kForward:
        if( mPosition == Position.kBackLeft ) {
          Down();
        }
        break;
        
      case TreadmillPattern.Push.kReverse:
        if( mPosition == Position.kFrontLeft ) {
          Down();
        }
        break;
    }
  }

  //------------------------------------------------------------------------------
  void Up() {
    if( mIsDown ) {
      mIsDown = false;
      mAnimator.Play( "Up" );
    }
  }
  
  //------------------------------------------------------------------------------
  void Update() {
  	// The blade turns -2000 degrees per second about its local z axis, scaled by frame time.
  	mBladeTransform.Rotate( 0, 0, ( -2000 * Time.deltaTime ), Space.Self );
  }
}
