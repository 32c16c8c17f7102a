/*
 * Drives an actor's rigidbody every physics step through a three-state machine: normal running, a
 * one-step transition when a fall begins, and falling. Events from the Actor queue lane changes
 * and jumps, set a forward push speed, or start a fall, and treadmill events record each lane's
 * belt direction. In the normal state one queued move is used per fixed step, then push,
 * speed-based drag, a pull toward a resting z position and custom gravity are applied as
 * accelerations. Awake needs an Actor and a Rigidbody on the same object and a Treadmill in the
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
public class ActorPhysics : MonoBehaviour {
  //------------------------------------------------------------------------------
  public enum Move {
    kIdle,
    kJump,
    kLeft,
    kRight
  }

  //------------------------------------------------------------------------------
  private enum Side {
    kLeft,
    kRight
  }

  //------------------------------------------------------------------------------
  private enum State {
    kNormal,
    kFallHit,
    kFall
  }
  
  /// <summary>
  /// kReturnOffset does two jobs: it is the length of the downward ground ray and the z distance
  /// from 0 at which the actor rests when both belts run the same way.
  /// </summary>
  const       float    kAirDrag                 = 0.1f;
  const       float    kGroundDrag              = 5f;
  const       float    kReturnAccelMultiplier   = 5f;
  const       float    kReturnOffset            = 0.5f;
  const       float    kReturnMaxDis            = 3f;
  const       float    kJumpVelocity            = 18f;
  private     Actor                           mActor;
  private     float                           mPushSpeed;
  /// <summary>
  /// Bitmask with only the Default layer's bit set, so the ground ray ignores every other layer.
  /// </summary>
  private     int                             mDefaultMask;
  /// <summary>
  /// Queue of pending moves, oldest first; FixedNormal uses at most one per fixed step, and the
  /// falling states never read it.
  /// </summary>
  private     List<Move>                      mMoves;
  private     Rigidbody                       mRigidbody;
  /// <summary>
  /// Lane the actor is in; it starts as kLeft, the enum's default, so the first OnMove queues a
  /// move to the right.
  /// </summary>
  private     Side                            mSide;
  private     State                           mState;
  private     Transform                       mTransform;
  /// <summary>
  /// Gravity is applied by hand as an acceleration each step, and FixedFall applies twice this
  /// value.
  /// </summary>
  private     Vector3                         mGravity     = new Vector3( 0f, -40f, 0f );
  private     TreadmillPattern.Dir            mLeftDir;
  private     TreadmillPattern.Dir            mRightDir;
  /// <summary>
  /// Position at the end of the last normal step, which FixedFallHit uses to estimate the velocity
  /// at the moment the fall begins.
  /// </summary>
  private     Vector3                         mLastPos;

  //------------------------------------------------------------------------------
  void Awake() {
    mActor            = GetComponent<Actor>();
    mRigidbody        = GetComponent<Rigidbody>();
    mTransform        = GetComponent<Transform>();
    mDefaultMask      = 1 << LayerMask.NameToLayer( "Default" );
    mMoves            = new List<Move>();
    
    Actor _actor = GetComponent<Actor>();
    _actor.HandleMove += OnMove;
    _actor.HandlePush += OnPush;
    _actor.HandleJump += OnJump;
    _actor.HandleFall += OnFall;
    
    // FindObjectOfType returns null when there is no Treadmill, and the subscription below then
    // throws.
    Treadmill _treadmill  = FindObjectOfType<Treadmill>();
    _treadmill.HandleLeftDir  += OnLeftDir;
    _treadmill.HandleRightDir += OnRightDir;
  }

  //------------------------------------------------------------------------------
  void FixedUpdate() {
    switch( mState ) {
      case State.kNormal:   FixedNormal();   break;
      case State.kFallHit:  FixedFallHit();  break;
      case State.kFall:     FixedFall();     break;
    }
  }
  
  //------------------------------------------------------------------------------
  void FixedNormal() {
    bool    _hasGround  = false;
    float   _mag        = mRigidbody.velocity.magnitude;
    Vector3 _dir        = mRigidbody.velocity.normalized;
    RaycastHit _hit;
    
    // Ground check
    if( Physics.Raycast( transform.position, Vector3.down, out _hit, kReturnOffset, mDefaultMask ) ) {
      _hasGround = true;
    }
    
    // Moves
    if( mMoves.Count > 0 ) {
      // Only the head of the queue is applied; for example, with [kRight, kJump] queued, this step
      // moves right and the next step jumps.
      switch( mMoves[ 0 ] ) {
        case Move.kIdle:
          break;
        
        case Move.kJump:
          // Clearing the flag makes this same step use air drag and skip the return pull, so the
          // jump is not damped by ground drag.
          _hasGround = false;
          // VelocityChange adds 18 units per second upward at once, without regard to mass.
          mRigidbody.AddForce( 0, kJumpVelocity, 0, ForceMode.VelocityChange );
          mActor.FireMoved( Move.kJump );
          break;
        
        case Move.kLeft:
          // The lane change moves the transform one unit on local x instantly, outside the physics
          // solver.
          mTransform.Translate( -1, 0, 0 );
          mActor.FireMoved( Move.kLeft );
          break;
        
        case Move.kRight:
          mTransform.Translate( 1, 0, 0 );
          mActor.FireMoved( Move.kRight );
          break;
      }
      
      mMoves.RemoveAt( 0 );
    }
    
    // Pushing
    if( mPushSpeed != 0 ) {
      mRigidbody.AddForce( 0, 0, mPushSpeed, ForceMode.Acceleration );
    }
    
    // Drag
    if( _hasGround ) {
      // Drag opposes the velocity read at the top of this step; the ground coefficient is 5
      // against 0.1 in the air.
      mRigidbody.AddForce( NoUtil.GetDragAccel( _mag, kGroundDrag, 1.2f, 0.75f ) * -_dir, ForceMode.Acceleration );
    }
    else {
      mRigidbody.AddForce( NoUtil.GetDragAccel( _mag, kAirDrag, 1.2f, 0.75f ) * -_dir, ForceMode.Acceleration );
    }
    
    // Return
    float   _returnAccel  = 0f;
    float   _dis          = 0f;
    float   _toZ          = 0f;
    float   _delta        = 0f;
    
    // Compute toZ
    if( mLeftDir == TreadmillPattern.Dir.kForward && mRightDir == TreadmillPattern.Dir.kForward ) {
      _toZ = -kReturnOffset;
    }
    else if( mLeftDir == TreadmillPattern.Dir.kReverse && mRightDir == TreadmillPattern.Dir.kReverse ) {
      _toZ = kReturnOffset;
    }
    
    // Compute return accel
    if( _hasGround && mPushSpeed == 0f ) {
      if( mTransform.position.z != _toZ ) {
        _dis         = mTransform.position.z - _toZ;
        // Worked case: z = 2 with toZ = -0.5 gives _dis 2.5 and delta 2.5 / 3 ≈ 0.83, so the accel
        // is about -4.17 along z. At 3 units or more away, delta clamps to 1 and the pull peaks at
        // 5.
        _delta       = Mathf.Clamp01( Mathf.Abs( _dis ) / kReturnMaxDis );
        _returnAccel = -kReturnAccelMultiplier * Mathf.Sign( _dis ) * _delta;
        mRigidbody.AddForce( Vector3.forward * _returnAccel, ForceMode.Acceleration );
      }
    }

    mRigidbody.AddForce( mGravity, ForceMode.Acceleration );
    // This is read after any Translate in this step, so a lane hop shows up in the position
    // difference that FixedFallHit computes.
    mLastPos = mTransform.position;
  }

  //------------------------------------------------------------------------------
  void FixedFallHit() {
    // Velocity is estimated as the distance moved since the last normal step divided by one fixed
    // step, then capped at 15. For example, 0.4 units over 0.02 s gives 20, which is scaled down
    // to 15 in the same direction.
    Vector3 _vel = ( mTransform.position - mLastPos ) * ( 1 / Time.fixedDeltaTime );
    if( _vel.magnitude > 15 ) {
      _vel = _vel.normalized * 15f;
    }
    
    // Adding the difference as a VelocityChange sets the rigidbody's velocity to exactly _vel.
    mRigidbody.AddForce( _vel - mRigidbody.velocity, ForceMode.VelocityChange );
    // This state lasts one step; from the next fixed step on, only FixedFall runs.
    mState  = State.kFall;
  }
  
  //------------------------------------------------------------------------------
  void FixedFall() {
    float   _mag = mRigidbody.velocity.magnitude;
    Vector3 _dir = mRigidbody.velocity.normalized;
    
    // Falling applies air drag and double gravity only, so queued moves, push and return pull are
    // ignored from here on.
    mRigidbody.AddForce( NoUtil.GetDragAccel( _mag, kAirDrag, 1.2f, 0.75f ) * -_dir, ForceMode.Acceleration );
    mRigidbody.AddForce( mGravity * 2, ForceMode.Acceleration );
  }

  //------------------------------------------------------------------------------
  void OnFall() {
    // Only the state changes here; the velocity reset happens in the next FixedUpdate.
    mState = State.kFallHit;
  }

  //------------------------------------------------------------------------------
  void OnJump() {
    mMoves.Add( Move.kJump );
  }

  //------------------------------------------------------------------------------
  void OnLeftDir( TreadmillPattern.Dir inT ) {
    mLeftDir = inT;
  }

  //------------------------------------------------------------------------------
  void OnMove() {
    // Moves alternate between the two lanes: each call queues the side opposite the one last
    // recorded and updates mSide at once, so two quick calls queue kRight and then kLeft.
    if( mSide == Side.kLeft ) {
      mMoves.Add( Move.kRight );
      mSide = Side.kRight;
    }
    else {
      mMoves.Add( Move.kLeft );
      mSide = Side.kLeft;
    }
  }
  
  //------------------------------------------------------------------------------
  void OnPush( float inPush ) {
    mPushSpeed = inPush;
  }
  
  //------------------------------------------------------------------------------
  void OnRightDir( TreadmillPattern.Dir inT ) {
    mRightDir = inT;
  }
}
