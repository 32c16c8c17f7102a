using UnityEngine;

/// <summary>
/// A type of objects that translates along the specified NoLine component.
/// </summary>
[AddComponentMenu("Prisavio/Line/NoLinePoint")]
public class NoLinePoint : MonoBehaviour
{
    #region Delegates

    /// <summary>
    /// A method with no parameters and no return value.
    /// </summary>
    public delegate void OnAction();

    #endregion

    /// <summary>
    /// Visualize the position of the object with a gizmo when the game starts.
    /// </summary>
    public bool mIsDebugDraw = true;
    /// <summary>
    /// Rotate this object match the rotation information stored by the specified line
    /// </summary>
    public bool mIsOrientToLine = false;
    /// <summary>
    /// Use smoothed rotation information from the line when orienting to it.
    /// </summary>
    public bool mIsOrientSmoothed = false;
    /// <summary>
    /// When this line point moved call the HandleMove delegates
    /// </summary>
    public event OnAction HandleMove;
    /// <summary>
    /// Should this object move? if false SetPercent must be used and the object will not be moving during Update
    /// </summary>
    public bool mIsTransformTranslated = true;
    /// <summary>
    /// Gizmo color for debug drawing
    /// </summary>
    public Color mColor = Color.white;
    /// <summary>
    /// Gizmo radius for debug drawing
    /// </summary>
    public float mRadius = .1f;
    /// <summary>
    /// How far has this object moved along the line as a value 0-1, where 0 means not moved and 1 means the end of the line has been reached.
    /// </summary>
    public float mPercent;
    /// <summary>
    /// Specifies the NoLine object used during translations.
    /// </summary>
    public NoLine mLine;
    /// <summary>
    /// How far along the line in linear units (as opposed to percent) has the object traveled. E.g., 2 means the object has traveled 2 linear units from the beginning of the line.
    /// </summary>
    private float mDistance = 0;
    /// <summary>
    /// Index of the line point at the start of the segment the object is on.
    /// </summary>
    private int mIndex = 0;
    private Transform mTransform = null;
    private Vector3 mPos;

    void Awake()
    {
        mTransform = transform;
    }

    void Start()
    {
        // Reset information
        mIndex = 0;
        mDistance = 0;

        if (mLine == null) // No line information so exit early since there isn't much more information we can do.
            return;

        // Error check ourself to let us know if we are on the same object as the line we are following.
        if (mLine.transform == transform)
        {
            Debug.LogError("LinePoint: LinePoint needs it's own transform so cannot be on the same gameobject as a line");
        }

        mPos = mLine.points[0]; // Set initial position to beginning of the line

        // If someone goes and changes a percent value in the editor we need to update the point location.
        TranslateAlongLine(mPercent * mLine.distance);

        // Subscribe to line's delegate so if the line moves at runtime we can update the distance along the new line, once however often Start runs.
        mLine.HandleLineMoved -= OnLineMoved;
        mLine.HandleLineMoved += OnLineMoved;
    }

    void OnDestroy()
    {
        if (mLine != null)
        {
            mLine.HandleLineMoved -= OnLineMoved;
        }
    }

	/// <summary>
	/// Performs cross to find the normal to the specified NoLine
    /// Currently only supports non-knot lines. Use of this method will assume this line isn't a knot, not doing so WILL cause issues.
	/// </summary>
    /// <param name="inForwardVector">Dependent vector to define a plane the resultant normal will be on (Usually Vector3.up)</param>
	/// <returns>Normalized Normal ORed with the approximate normal of the next line segment for a smoothed normalization.</returns>
    public Vector3 GetNormal(Vector3 inForwardVector)
    {
        Vector3 thisNormal = Vector3.zero;
        Vector3 thatNormal = Vector3.zero;

		var points = mLine.points;
		if ( mIndex < points.Length - 1 )
        {
            thisNormal = Vector3.Cross( Vector3.Normalize( points[ mIndex + 1 ] - points[ mIndex ] ), inForwardVector );

            if (mIndex == 0)
            {
                thatNormal = thisNormal;
            }
            else
            {
                thatNormal = Vector3.Cross(Vector3.Normalize(points[mIndex] - points[mIndex - 1]), inForwardVector);
            }
        }
        else
        {
            thisNormal = Vector3.Cross( Vector3.Normalize(points[ mIndex ] - points[ mIndex - 1 ] ), inForwardVector);
            thatNormal = thisNormal;
        }
        
        thisNormal.Normalize();
        thatNormal.Normalize();

        return Vector3.Lerp( thisNormal, thatNormal, 0.5f );
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            // Check percent bounds
            if (mPercent < 0)
            {
                mPercent = 0;
            }
            if (mPercent > 1)
            {
                mPercent = 1;
            }

            // If we have a line
            // If the line has points to translate along
            if (mLine != null && mLine.points.Length >= 2)
            {
                // Get a reference to our transform if Awake has not been called
                if (mTransform == null)
                {
                    Awake();
                }

                // If the values changed in editor
                if (mLastPercent != mPercent)
                {
                    mLastPercent = mPercent;

                    // Reset the object
                    Start();
                }
            }
        }

        // Check for early exit
        if (!mIsDebugDraw || mLine == null)
        {
            return;
        }

        NoDebug.DrawLocator(mPos, mRadius, mColor);
    }

    /// <summary>
    /// When a line point changes, update the calculated position along the line provided that the line has moved/translated.
    /// </summary>
    void OnLineMoved()
    {
        if (mLine == null)
        {
            return;
        }

        // Translate along line by percent to account for line movement
        TranslatePercentOfLine(mDistance / mLine.distance);
    }

    /// <summary>
    /// Returns true when line point has reached the end of the line
    /// </summary>
    public bool isAtEnd
    {
        get
        {
            if (mPercent == 1)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Returns true when line point is at the beginning of the line
    /// </summary>
    public bool isAtStart
    {
        get
        {
            if (mPercent == 0)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Returns the distance  the point has move from the beginning of the line
    /// </summary>
    public float distance
    {
        get
        {
            return mDistance;
        }
    }

    /// <summary>
    /// Returns the index of the line point at the start of the current segment.
    /// </summary>
    public int index
    {
        get
        {
            return mIndex;
        }
    }

    /// <summary>
    /// Get or set the line this point is translating along.
    /// </summary>
    public NoLine line
    {
        get
        {
            return mLine;
        }
        set
        {
            if (mLine != null)
            {
                mLine.HandleLineMoved -= OnLineMoved;
            }

            mLine = value;

            if (mLine != null)
            {
                mLine.HandleLineMoved += OnLineMoved;
            }

            Reset();
        }
    }

    /// <summary>
    /// Returns the Normalized Vector3 in the direction the line point is moving.
    /// </summary>
    public Vector3 dir
    {
        get
        {
            var theseSegmentPoints = mLine.points;

            // the segment the point is on; past the last point, the last segment
            if (mIndex < theseSegmentPoints.Length - 1)
                return Vector3.Normalize(theseSegmentPoints[mIndex + 1] - theseSegmentPoints[mIndex]);

            return Vector3.Normalize(theseSegmentPoints[mIndex] - theseSegmentPoints[mIndex - 1]);
        }
    }

    /// <summary>
    /// Set the radius of the point. This only has visual significance and is used to size the debug gizmo.
    /// </summary>
    public float radius
    {
        set
        {
            mRadius = value;
        }
    }

    #region Line Helper Methods

    /// <summary>
    /// Returns the current Vector3 along the line, when mIsTransformTranslated is true the object will match this Vector3
    /// </summary>
    public Vector3 pos
    {
        get
        {
            if (mIsTransformTranslated)
            {
                return mTransform.position;
            }

            return mPos;
        }
    }

    /// <summary>
    /// Convenience method to create a GameObject with a NoLinePoint component and assigns the specified line to the LinePoint.
    /// </summary>
    /// <param name="inName">Name of the created GameObject</param>
    /// <param name="inLine">Line to assign to the LinePoint</param>
    /// <returns>The created LinePoint</returns>
    public static NoLinePoint Create(string inName, NoLine inLine)
    {
        NoLinePoint linePoint;

        // Create an object with the line point name
        GameObject linePointObject = new GameObject(inName);

        // add a line point
        linePoint = linePointObject.AddComponent<NoLinePoint>();

        // Assign this line point to the parent line
        linePoint.line = inLine;

        return linePoint;
    }

    /// <summary>
    /// Seek to a percent of the line's length, measured from the beginning of the line.
    /// </summary>
    public void TranslatePercentOfLine(float inPercent)
    {
        Reset();
        TranslateAlongLine( mLine.distance * Mathf.Clamp(inPercent, 0f, 1f) );
    }

    /// <summary>
    /// Seeks along line provides distance along lines start from beginning of line.
    /// </summary>
    public void TranslateAlongLine(float inAmount)
    {
        Vector3[] theseSegmentPoints = mLine.points;

        float[] distances = mLine.distances;

        mDistance += inAmount;

        // Early out if were at the beginning of the line
        if (mDistance <= 0)
        {
            mDistance = 0;
            mIndex = 0;
            mPos = theseSegmentPoints[mIndex];
        }
        // Early out if were at the end of the line
        else if (mDistance >= distances[distances.Length - 1])
        {
            mDistance = distances[distances.Length - 1];
            mIndex = distances.Length - 1;
            mPos = theseSegmentPoints[mIndex];
        }
        // We need to calculate a distance
        else
        {
            // Now seek through the distances
            for (int i = 0; i < distances.Length; i++)
            {
                // See if we are locating an increment further along the array of distances
                if (distances[i] > mDistance)
                {
                    mIndex = i - 1; // NOTE: This could cause problems if the user diminishes the line while in mid translation

                    // In this segment of the line (between points) now lerp to find the remainder of the distance
                    mPos = Vector3.Lerp(theseSegmentPoints[mIndex], theseSegmentPoints[mIndex + 1], (mDistance - distances[mIndex]) / (distances[mIndex + 1] - distances[mIndex]));

                    break; // Early out
                }
            }
        }

        if (mIsTransformTranslated)
        {
            // Only update position if the position changed
            if (mTransform.position != mPos)
            {
                mTransform.position = mPos;
            }
        }

        if (mIsOrientToLine)
        {
            mTransform.rotation = mLine.GetRotation(mDistance, mIsOrientSmoothed);
        }

        if (Application.isPlaying)
        {
            mPercent = mDistance / mLine.distance;
        }

        // Call any callback methods
        if (HandleMove != null)
        {
            HandleMove();
        }
    }

    private float mLastPercent = -1;

    void Update()
    {
        if (mIsTransformTranslated)
        {
            if (mLine != null)
            {
                mTransform.position = mPos;
            }
        }
    }

    /// <summary>
    /// Translate back to the beginning of the line.
    /// </summary>
    public void Reset()
    {
        // Reset info
        mIndex = 0;
        mDistance = 0;
        mPercent = 0;

        if (mLine == null)
        {
            return;
        }

        mPos = mLine.points[0];

        if (mIsOrientToLine)
        {
            mTransform.rotation = mLine.GetRotation(mDistance, mIsOrientSmoothed);
        }

        Update(); // Update translated position if marked as translated object
    }

    #endregion
}
