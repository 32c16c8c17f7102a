/*
 * Implements a slot that rides a looping NoLine and carries at most one pooled object per side.
 * The constructor creates a looping mover, advances it by its offset and listens for the end of
 * the line. At that point both attached objects go back to the pool, and HandleAttachPointLooped
 * fires so a listener can attach new ones. UpdateAttached must run every physics step to copy the
 * Left and Right marker poses onto the attached objects.
 */
using UnityEngine;

public class TreadmillAttachPoint
{
	public enum Side
	{
		kLeft,
		kRight
	}
	
	public delegate void OnAction<T>(T inT);
	
	/// <summary>
	/// Raised after both sides are released, passing this point so the listener can call Attach on
	/// it again.
	/// </summary>
	public event OnAction<TreadmillAttachPoint> HandleAttachPointLooped;
	
	/// <summary>
	/// Distance along the line where this point starts; Reset returns the point to it.
	/// </summary>
	float mOffset = 0.0f;
	
	GameObject mAttachedLeftGo;
	GameObject mAttachedRightGo;
	
	TreadmillPattern.Dir mAttachedLeftDir;
	TreadmillPattern.Dir mAttachedRightDir;
	
	Transform mAttachedLeftTrans;
	Transform mAttachedRightTrans;
	
	Transform mLeftTrans;
	Transform mRightTrans;
	
	NoLinePointMover mLinePointMover;
	
	public TreadmillAttachPoint(float inOffset, NoLine inLine)
	{
		mOffset = inOffset;
		mLinePointMover = CreateMover(inLine);
		
		// Moves the point mOffset along the line, so points built with different offsets start
		// spaced apart.
		mLinePointMover.mLinePoint.TranslateAlongLine(mOffset);
		
		mLinePointMover.HandleEndOfLine += OnEndOfLine;
	}

	/// <summary>
	/// Write-only. It sets the mover's velocity along the line, and zero holds the point still.
	/// </summary>
	public float speed
	{
		set { mLinePointMover.mVel = value; }
	}
	
	public Transform leftTrans
	{
		get { return mLeftTrans; }
	}
	
	public Transform rightTrans
	{
		get { return mRightTrans; }
	}
		
	/// <summary>
	/// Places the object at the point's centre pose and activates it; UpdateAttached then moves it
	/// onto its side marker. A second Attach on the same side overwrites the reference without
	/// returning the earlier object to the pool.
	/// </summary>
	public void Attach(GameObject inGo, TreadmillPattern.Dir inDir, Side inSide)
	{
		switch (inSide)
		{
		case Side.kLeft:
			mAttachedLeftDir = inDir;
			mAttachedLeftGo = inGo;
			mAttachedLeftTrans = mAttachedLeftGo.transform; 
			mAttachedLeftTrans.position = mLinePointMover.transform.position;
			mAttachedLeftTrans.rotation = mLinePointMover.transform.rotation;
			mAttachedLeftGo.SetActive(true);
			break;
		case Side.kRight:
			mAttachedRightDir = inDir;
			mAttachedRightGo = inGo;
			mAttachedRightTrans = mAttachedRightGo.transform;
			mAttachedRightTrans.position = mLinePointMover.transform.position;
			mAttachedRightTrans.rotation = mLinePointMover.transform.rotation;
			mAttachedRightGo.SetActive(true);
			break;
		}
	}
	
	/// <summary>
	/// Objects are released before the event fires, so handlers see both sides empty and can attach
	/// new ones.
	/// </summary>
	void OnEndOfLine()
	{
		if (mAttachedLeftGo != null)
		{
			mAttachedLeftGo.GetComponent<NoPoolInstance>().ReturnToPool();
			mAttachedLeftGo = null;
			mAttachedLeftTrans = null;
		}
		
		if (mAttachedRightGo != null)
		{
			mAttachedRightGo.GetComponent<NoPoolInstance>().ReturnToPool();
			mAttachedRightGo = null;
			mAttachedRightTrans = null;
		}
		
		if (HandleAttachPointLooped != null)
		{
			HandleAttachPointLooped(this);
		}
	}
	
	/// <summary>
	/// The Left and Right markers sit at +0.5 and -0.5 on the point's local X and are parented to
	/// it, so they follow the point along the line.
	/// </summary>
	NoLinePointMover CreateMover(NoLine inLine)
	{
		GameObject aGo = new GameObject("AttachPoint");
		NoLinePoint aLinePoint = aGo.AddComponent<NoLinePoint>();
		aLinePoint.mLine = inLine;
		aLinePoint.mColor = Color.magenta;
		aLinePoint.mIsDebugDraw = true;
		aLinePoint.mIsOrientSmoothed = true;
		aLinePoint.mIsOrientToLine = true;
		aLinePoint.mIsTransformTranslated = true;
		
		NoLinePointMover aMover = aGo.AddComponent<NoLinePointMover>();
		aMover.mLinePoint = aLinePoint;
		aMover.mRepeat = NoLinePointMover.Repeat.kLoop;
		
		aGo = new GameObject("Left");
		mLeftTrans = aGo.transform;
		mLeftTrans.position = aLinePoint.transform.position;
		mLeftTrans.rotation = aLinePoint.transform.rotation;
		mLeftTrans.Translate(0.5f, 0.0f, 0.0f, Space.Self);
		mLeftTrans.parent = aLinePoint.transform;
		
		aGo = new GameObject("Right");
		mRightTrans = aGo.transform;
		mRightTrans.position = aLinePoint.transform.position;
		mRightTrans.rotation = aLinePoint.transform.rotation;
		mRightTrans.Translate(-0.5f, 0.0f, 0.0f, Space.Self);
		mRightTrans.parent = aLinePoint.transform;
		
		return aMover;
	}
	
	public void Reset()
	{
		mLinePointMover.mLinePoint.Reset();
		mLinePointMover.mLinePoint.TranslateAlongLine(mOffset);
	}
	
	public void UpdateAttached()
	{
		if (mAttachedLeftGo != null)
		{
			Quaternion aRot = mLeftTrans.rotation;
			
			Vector3 aFwd = aRot * Vector3.forward;
			Vector3 aUp = aRot * Vector3.up;
			// For kReverse the pose is mirrored across the z = 0 plane. Position z and the z of
			// the forward and up vectors are negated, then the rotation is rebuilt with
			// LookRotation. Example: a marker at (0.5, 1, 3) facing +z puts the object at (0.5, 1,
			// -3) facing -z.
			aFwd.z *= -1.0f;
			aUp.z *= -1.0f;
			
			
			Vector3 aPos = mLeftTrans.position;
			Vector3 aWorldPos = aPos;
			aWorldPos.z *= -1.0f;
			
			// kForward copies the marker pose unchanged.
			switch (mAttachedLeftDir)
			{
			case TreadmillPattern.Dir.kForward:
				mAttachedLeftTrans.position = aPos;
				mAttachedLeftTrans.rotation = aRot;
				break;
			case TreadmillPattern.Dir.kReverse:
				mAttachedLeftTrans.position = aWorldPos;
				mAttachedLeftTrans.rotation = Quaternion.LookRotation(aFwd, aUp);
				break;
			}
		}
		
		if (mAttachedRightGo != null)
		{
			Quaternion aRot = mRightTrans.rotation;
			
			Vector3 aFwd = aRot * Vector3.forward;
			Vector3 aUp = aRot * Vector3.up;
			aFwd.z *= -1.0f;
			aUp.z *= -1.0f;
			
			Vector3 aPos = mRightTrans.position;
			Vector3 aWorldPos = aPos;
			aWorldPos.z *= -1.0f;
			
			switch (mAttachedRightDir)
			{
			case TreadmillPattern.Dir.kForward:
				mAttachedRightTrans.position = aPos;
				mAttachedRightTrans.rotation = aRot;
				break;
			case TreadmillPattern.Dir.kReverse:
				mAttachedRightTrans.position = aWorldPos;;
				mAttachedRightTrans.rotation = Quaternion.LookRotation(aFwd, aUp);
				break;
			}
		}
	}
}
