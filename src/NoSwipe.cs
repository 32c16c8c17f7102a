/*
 * A singleton component that turns mouse button presses into a swipe direction once per frame.
 * Update first normalizes the mouse into the 0..1 screen range, then UpdateIsTouching records the
 * press start point, then UpdateSwipeDir compares the current point with it. This order matters
 * because the start point is copied from the position normalized in the same frame. The direction
 * stays kNone until the pointer moves past a small threshold from the press point, and it resets
 * to kNone on release. Other code reads it through sInstance.swipeDir, which creates the object on
 * first access.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("Prisavio/Input/NoSwipe")]
/// <summary>
/// Detects swiping.
/// </summary>
public class NoSwipe : MonoBehaviour
{
	#region Datatype
	////////////////////////////////////////////////////////////////////////////////
	public enum SwipeDir
	{
		kUp			= 0,
		kDown		= 1,
		kLeft		= 2,
		kRight		= 3,
		kLeftUp		= 4,
		kLeftDown	= 5,
		kRightUp	= 6,
		kRightDown	= 7,
		kNone		= 8
	}
	#endregion
	#region Constant
	/// <summary>
	/// Measured in normalized screen units, so 0.025 on a 1000-pixel-wide screen is 25 pixels of
	/// horizontal travel.
	/// </summary>
	private const float kSwipeThreshold = 0.025f;
	/// <summary>
	/// An axis counts as a pure direction only when movement on the other axis is under a quarter
	/// of it: dx 0.1 with dy 0.02 gives kRight, but dy 0.04 gives kRightUp.
	/// </summary>
	private const float kSwipeDiagonalThreshold = 0.25f;
	#endregion
	#region Variable
	private static NoSwipe sGlobalInstance;

	/// <summary>
	/// Once set, this stays true until release, so moving back near the start point still reports a
	/// direction.
	/// </summary>
	private bool mIsSwipeThresholdBroken;

	private bool mIsTouching;
	private SwipeDir mSwipeDir;

	private Vector2 mNormalizedMouse;
	private Vector2 mFirstTouchNormalizedMouse;
	#endregion

	#region Property
	public static NoSwipe sInstance
	{
		get
		{
			if (sGlobalInstance == null)
			{
				// AddComponent runs Awake at once, which assigns sGlobalInstance, so the return
				// below sees the new instance.
				GameObject aNew = new GameObject("NoSwipe");
				aNew.AddComponent<NoSwipe>();
			}
			return sGlobalInstance; 
		}
	}

	public SwipeDir swipeDir { get { return mSwipeDir; } }
	#endregion
	
	#region Public
	////////////////////////////////////////////////////////////////////////////////
	public static void Create()
	{
		if (sGlobalInstance == null)
		{
			GameObject aNew = new GameObject("NoSwipe");
			aNew.AddComponent<NoSwipe>();
		}
	}
	#endregion

	#region Unity
	////////////////////////////////////////////////////////////////////////////////
	void Awake()
	{
		// A second instance removes only its own component and leaves its GameObject in place.
		if (sGlobalInstance != null)
		{
			Debug.LogWarning("NoSwipe: must be used as a singleton");
			Destroy(this);
			return;
		}

		sGlobalInstance = this;
	}
	////////////////////////////////////////////////////////////////////////////////
	void Start()
	{
		mNormalizedMouse = new Vector2();
		UpdateNormalizedMouse();
		
		mFirstTouchNormalizedMouse = new Vector2();
		mSwipeDir = SwipeDir.kNone;
	}

	////////////////////////////////////////////////////////////////////////////////
	void OnDestroy()
	{
		// Clearing the reference lets sInstance or Create build a fresh instance later.
		if (sGlobalInstance == this)
			sGlobalInstance = null;
	}

	////////////////////////////////////////////////////////////////////////////////
	// Update is called once per frame
	void Update () 
	{
		UpdateNormalizedMouse();

		UpdateIsTouching();

		UpdateSwipeDir();
	}
	#endregion

	#region Private
	////////////////////////////////////////////////////////////////////////////////
	private void UpdateNormalizedMouse()
	{
		mNormalizedMouse.x = Input.mousePosition.x / Screen.width;
		mNormalizedMouse.y = Input.mousePosition.y / Screen.height;

		mNormalizedMouse.x = Mathf.Clamp(mNormalizedMouse.x, 0f, 1f);
		mNormalizedMouse.y = Mathf.Clamp(mNormalizedMouse.y, 0f, 1f);
	}

	////////////////////////////////////////////////////////////////////////////////
	private void UpdateIsTouching()
	{
		if (mIsTouching)
		{
			// The touch ends only when all three buttons are up, so switching buttons mid-drag
			// keeps one continuous swipe.
			if (!Input.GetMouseButton(0) && !Input.GetMouseButton(1) && !Input.GetMouseButton(2))
			{
				mIsTouching = false;
				mIsSwipeThresholdBroken = false;
				mSwipeDir = SwipeDir.kNone;
			}
		}
		else
		{
			if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2))
			{
				mIsTouching = true;

				mFirstTouchNormalizedMouse.x = mNormalizedMouse.x;
				mFirstTouchNormalizedMouse.y = mNormalizedMouse.y;
			}
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	private void UpdateSwipeDir()
	{
		if(!mIsTouching)
		{
			mSwipeDir = SwipeDir.kNone;
			return;
		}

		// check if threshold is broken
		if(!mIsSwipeThresholdBroken)
		{
			// While under the threshold, the direction stays kNone, as set at the last release or
			// in Start.
			if(Vector2.Distance(mNormalizedMouse, mFirstTouchNormalizedMouse) < kSwipeThreshold)
			{
				return;
			}
		
			// threshold is broken
			mIsSwipeThresholdBroken = true;
		}

		float aDiffX = Mathf.Abs(mNormalizedMouse.x - mFirstTouchNormalizedMouse.x);
		float aDiffY = Mathf.Abs(mNormalizedMouse.y - mFirstTouchNormalizedMouse.y);

		// The >= tests send movement along exactly one axis to the right or up branch.
		if(mNormalizedMouse.x >= mFirstTouchNormalizedMouse.x)
		{
			if(mNormalizedMouse.y >= mFirstTouchNormalizedMouse.y)
			{
				if(aDiffX < (aDiffY * kSwipeDiagonalThreshold))
					mSwipeDir = SwipeDir.kUp;
				else if(aDiffY < (aDiffX * kSwipeDiagonalThreshold))
					mSwipeDir = SwipeDir.kRight;
				else
					mSwipeDir = SwipeDir.kRightUp;
			}
			else
			{
				if(aDiffX < (aDiffY * kSwipeDiagonalThreshold))
					mSwipeDir = SwipeDir.kDown;
				else if(aDiffY < (aDiffX * kSwipeDiagonalThreshold))
					mSwipeDir = SwipeDir.kRight;
				else
					mSwipeDir = SwipeDir.kRightDown;
			}
		}
		else
		{
			if(mNormalizedMouse.y >= mFirstTouchNormalizedMouse.y)
			{
				if(aDiffX < (aDiffY * kSwipeDiagonalThreshold))
					mSwipeDir = SwipeDir.kUp;
				else if(aDiffY < (aDiffX * kSwipeDiagonalThreshold))
					mSwipeDir = SwipeDir.kLeft;
				else
					mSwipeDir = SwipeDir.kLeftUp;
			}
			else
			{
				if(aDiffX < (aDiffY * kSwipeDiagonalThreshold))
					mSwipeDir = SwipeDir.kDown;
				else if(aDiffY < (aDiffX * kSwipeDiagonalThreshold))
					mSwipeDir = SwipeDir.kLeft;
				else
					mSwipeDir = SwipeDir.kLeftDown;
			}
		}
	}
	#endregion
}
