/*
 * Builds a random bump into a NoLine from two chained Bezier splines, rising from a base height to
 * a random peak and back down over a random width. GetHeight walks forward along that bump from a
 * stored x position and builds a fresh random bump whenever the walk passes the line's last point.
 */
using UnityEngine;

[System.Serializable]
public class NoWarble
{
    /// <summary>
    /// X of the last sample returned by GetHeight, where the next query starts measuring from.
    /// </summary>
    float mCurrentX = 0;
    float mBaseHeight;

    NoLine mLine;

    NoRange mWidthRange;
    NoRange mHeightRange;

    NoSpline mLeftSpline;
    NoSpline mRightSpline;

    public NoWarble(NoRange inWidth, NoRange inHeight, float inBaseHeight)
    {
        // Create Container for curve
        GameObject container = new GameObject("Warble");

        // Create Spline Left Side
        mLeftSpline = NoSpline.CreateSplineGameObject("Left", 25);
        mLeftSpline.transform.parent = container.transform;

        // Create Spline Right Side
        mRightSpline = NoSpline.CreateSplineGameObject("Right", 25);
        mRightSpline.transform.parent = container.transform;

        // Create Line we will render to.
        mLine = container.AddComponent<NoLine>();
        
        mWidthRange = inWidth;
        mHeightRange = inHeight;
        mBaseHeight = inBaseHeight;

        CreateWarble();
    }

    public float baseHeight { set { mBaseHeight = value; } }

    public NoRange widthRange { get { return mWidthRange; } set { mWidthRange = value; } }
    public NoRange heightRange { get { return mHeightRange; } set { mHeightRange = value; } }

    /// <summary>
    /// Left spline goes from (0, base) up to (w/2, h) and right spline goes back down to (w, base),
    /// so with w = 10 the peak sits at x = 5.
    /// </summary>
    void CreateWarble()
    {
        float w = Random.Range(mWidthRange.min, mWidthRange.max);
        float h = Random.Range(mHeightRange.min, mHeightRange.max);

        mLeftSpline.handle0.position = new Vector3(0, mBaseHeight);
        mLeftSpline.handle1.position = new Vector3(w * 0.2f, mBaseHeight);
        mLeftSpline.handle2.position = new Vector3(w * 0.3f, h);
        mLeftSpline.handle3.position = new Vector3(w * 0.5f, h);

        mRightSpline.handle0.position = new Vector3(w * 0.5f, h);
        mRightSpline.handle1.position = new Vector3(w * 0.7f, h);
        mRightSpline.handle2.position = new Vector3(w * 0.8f, mBaseHeight);
        mRightSpline.handle3.position = new Vector3(w, mBaseHeight);

        mLine.points = NoLine.CombinePoints(mLeftSpline.GetPoints(false), mRightSpline.GetPoints(false));
    }

    /// <summary>
    /// Returns the height of the warble from the current point, 1 is a valid increment like 0.5
    /// </summary>
    public float GetHeight(float inDistanceFromCurrentPos)
    {
        // The sign is dropped, so a negative distance also moves forward.
        float dist = mCurrentX + Mathf.Abs(inDistanceFromCurrentPos);

        // Generate More warble if we've exceed this warble.
        int iter = 0;
        // Carries the leftover distance onto a new bump: lastPoint.x = 10 and dist = 12 continue
        // at dist = 2. It stops after 10 rebuilds.
        while (mLine.lastPoint.x < dist && iter < 10)
        {
            dist -= mLine.lastPoint.x;
            mCurrentX = 0;
            CreateWarble();
            iter++;
        }

        // Search for height
        for (int i = 0; i < mLine.points.Length; i++)
        {
            // Snaps to the first sample strictly beyond dist, so mCurrentX lands on a sample point
            // rather than exactly at dist.
            if (mLine.points[i].x > dist)
            {
                mCurrentX = mLine.points[i].x;
                return mLine.points[i].y;
            }
        }

        // No point found beyond the distance.
        return 0;
    }

    /// <summary>
    /// Builds a new random shape but keeps mCurrentX.
    /// </summary>
    public void Reset()
    {
        CreateWarble();
    }
}
