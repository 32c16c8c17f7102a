using UnityEngine;

/// <summary>
/// A type of objects that creates a curvy line applying cubic Bezier splines along a set of control points.
/// </summary>
[AddComponentMenu("Prisavio/Line/NoSpline")]
[ExecuteInEditMode]
public class NoSpline : MonoBehaviour
{
    // Storage for cubic split calculation
    float f, fd, fdd, fddd, fdd_per_2, fddd_per_2, fddd_per_6;
    float g, gd, gdd, gddd, gdd_per_2, gddd_per_2, gddd_per_6;
    float h, hd, hdd, hddd, hdd_per_2, hddd_per_2, hddd_per_6;
    float t, temp;

    public Transform handle0 { get { return mHandles[0]; } set { mHandles[0] = value; } }
    public Transform handle1 { get { return mHandles[1]; } set { mHandles[1] = value; } }
    public Transform handle2 { get { return mHandles[2]; } set { mHandles[2] = value; } }
    public Transform handle3 { get { return mHandles[3]; } set { mHandles[3] = value; } }

    /// <summary>
    /// Convenience method to quickly create a GameObject as a Spline. Add this object as a child of a parent object to use as a method of creation.
    /// </summary>
    /// <param name="inName"> Name of the spline root object</param>
    /// <param name="inSteps"> How many steps for the spline to step through to make a smooth curve.</param>
    /// <returns>Returns spline object</returns>
    public static NoSpline CreateSplineGameObject(string inName, int inSteps)
    {
        NoSpline spline;

        // Create the spline root object
        GameObject splineObject = new GameObject(inName);

        // Create the handles that the NoSpline will use. DO NOT CHANGE THIS ORDER as the algorithm depends on them being in this order.
        GameObject vert0 = new GameObject("Vert0");
        vert0.transform.parent = splineObject.transform;

        GameObject vert1 = new GameObject("Vert1");
        vert1.transform.parent = splineObject.transform;

        GameObject vert2 = new GameObject("Vert2");
        vert2.transform.parent = splineObject.transform;

        GameObject vert3 = new GameObject("Vert3");
        vert3.transform.parent = splineObject.transform;

        spline = splineObject.AddComponent<NoSpline>();     // add the spline

        spline.FindHandles();

        // Set steps to user value
        spline.mSteps = inSteps;
        spline.ClampSteps();

        return spline;
    }

    /// <summary>
    /// Keeps the step count within a usable range.
    /// </summary>
    void ClampSteps()
    {
        mSteps = Mathf.Clamp(mSteps, 2, 100);
    }

    /// <summary>
    /// Draws points over the specified spline. By default the last value is sampled also but this can be skewed to remove the last value if necessary.
    /// Useful in cases where the spline needs to be made without the last point to patch up connections between other systems.
    ///
    /// This method draws the points through a spline system based on 4 control points.
    /// </summary>
    public Vector3[] GetPoints()
    {
        return GetPoints(false);
    }

    /// <summary>
    /// Draws points over the specified spline. By default the last value is sampled but this can be skewed to remove the last value if necessary.
    /// Useful in cases where the spline needs to be made without the last point to patch up connections between other systems.
    ///
    /// This method draws the points through a spline system based on 4 control points.
    /// 
    /// The last point of one spline and the first point of the next spline should be identical and so share a point.
    /// </summary>
    public Vector3[] GetPoints(bool inIsLastPointRemoved)
    {
        // If we are missing handles we need to re-find them.
        if (!HandleCheck())
        {
            FindHandles();
        }

        // If there are still no handles set then something is horribly wrong.
        if (!HandleCheck())
        {
            Debug.LogError("NoSpline: Handles Not Set");
            return new Vector3[0];
        }

        t = 1.0f / (mSteps - 1);

        Vector3[] points;

        // The last point is omitted if this is not the last set of points in a chain however the user might set it to false regularly if they feel they should.
        if (inIsLastPointRemoved)
        {
            points = new Vector3[mSteps - 1];
        }
        else
        {
            points = new Vector3[mSteps];
        }

        // Prepare the split
        temp = t * t;
        f = mHandles[0].position.x;
        fd = 3 * (mHandles[1].position.x - mHandles[0].position.x) * t;
        fdd_per_2 = 3 * (mHandles[0].position.x - 2 * mHandles[1].position.x + mHandles[2].position.x) * temp;
        fddd_per_2 = 3 * (3 * (mHandles[1].position.x - mHandles[2].position.x) + mHandles[3].position.x - mHandles[0].position.x) * temp * t;
        fddd = fddd_per_2 + fddd_per_2;
        fdd = fdd_per_2 + fdd_per_2;
        fddd_per_6 = fddd_per_2 * (1.0f / 3.0f);
        g = mHandles[0].position.y;
        gd = 3 * (mHandles[1].position.y - mHandles[0].position.y) * t;
        gdd_per_2 = 3 * (mHandles[0].position.y - 2 * mHandles[1].position.y + mHandles[2].position.y) * temp;
        gddd_per_2 = 3 * (3 * (mHandles[1].position.y - mHandles[2].position.y) + mHandles[3].position.y - mHandles[0].position.y) * temp * t;
        gddd = gddd_per_2 + gddd_per_2;
        gdd = gdd_per_2 + gdd_per_2;
        gddd_per_6 = gddd_per_2 * (1.0f / 3.0f);
        h = mHandles[0].position.z;
        hd = 3 * (mHandles[1].position.z - mHandles[0].position.z) * t;
        hdd_per_2 = 3 * (mHandles[0].position.z - 2 * mHandles[1].position.z + mHandles[2].position.z) * temp;
        hddd_per_2 = 3 * (3 * (mHandles[1].position.z - mHandles[2].position.z) + mHandles[3].position.z - mHandles[0].position.z) * temp * t;
        hddd = hddd_per_2 + hddd_per_2;
        hdd = hdd_per_2 + hdd_per_2;
        hddd_per_6 = hddd_per_2 * (1.0f / 3.0f);

        // Sample the spline
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = new Vector3(this.f, this.g, this.h);
            f += this.fd + this.fdd_per_2 + this.fddd_per_6;
            fd += fdd + fddd_per_2;
            fdd += fddd;
            fdd_per_2 += fddd_per_2;
            g += this.gd + this.gdd_per_2 + this.gddd_per_6;
            gd += gdd + gddd_per_2;
            gdd += gddd;
            gdd_per_2 += gddd_per_2;
            h += this.hd + this.hdd_per_2 + this.hddd_per_6;
            hd += hdd + hddd_per_2;
            hdd += hddd;
            hdd_per_2 += hddd_per_2;
        }

        // Cap off the final point if we dont' remove this.
        if (!inIsLastPointRemoved)
            points[points.Length - 1] = mHandles[3].position;

        return points;
    }

    public float mHandleRadius = 0.1f;

    /// <summary>
    /// Lookup references to handles when not explicitly specified.
    /// </summary>
    void FindHandles()
    {
        // Reference our transform
        mTransform = transform;

        // Early out if this doesn't look like a spline with 4 children
        if (mTransform.childCount < 4 || mTransform.childCount > 4)
            return;

        // Allocate array
        mHandles = new Transform[4];

        // Find and assign handles to this array.
        for (int i = 0; i < mTransform.childCount; i++)
        {
            mHandles[i] = mTransform.GetChild(i);
        }
    }

    /// <summary>
    /// Gizmo drawing
    /// </summary>
    void OnDrawGizmos()
    {
        if (!HandleCheck())
        {
            FindHandles();
        }

        if (!HandleCheck())
        {
            return;
        }

        // Draw the splines
        if (mIsDebugDrawLine)
        {
            Gizmos.color = Color.magenta;
            var points = GetPoints();
            for (int i = 1; i < points.Length; i++)
            {
                Gizmos.DrawLine(points[i - 1], points[i]);
            }
        }
        // Draw the handles
        if (mIsDebugDrawHandles)
        {
            // Handles
            Gizmos.color = Color.gray;
            for (int i = 0; i < mHandles.Length; i++)
            {
                NoDebug.DrawLocator(mHandles[i].position, mHandleRadius);
            }

            // Guides
            Gizmos.color = Color.gray;
            Gizmos.DrawLine(mHandles[0].position, mHandles[1].position);
            Gizmos.DrawLine(mHandles[2].position, mHandles[3].position);
        }
    }

    /// <summary>
    /// Returns false if handles are missing if missing can be called to repopulate
    /// </summary>
    bool HandleCheck()
    {
        if (mHandles == null)
            return false;
        if (mHandles.Length != 4)
            return false;
        if (mHandles[0] == null)
            return false;
        if (mHandles[1] == null)
            return false;
        if (mHandles[2] == null)
            return false;
        if (mHandles[3] == null)
            return false;

        return true;
    }

    /// <summary>
    /// Sets the handles explicitly. This is necessary to make sure that the handles are correct, since FindHandles doesn't account for edge cases.
    /// </summary>
    public void SetHandles(Transform inHandle0, Transform inHandle1, Transform inHandle2, Transform inHandle3)
    {
        // Allocate handle array if it doesnt' already exist or doesn't hold four handles
        if (mHandles == null || mHandles.Length != 4)
        {
            mHandles = new Transform[4];
        }

        mHandles[0] = inHandle0;
        mHandles[1] = inHandle1;
        mHandles[2] = inHandle2;
        mHandles[3] = inHandle3;
    }

    /// <summary>
    /// Internal storage for gizmo drawing
    /// </summary>
    Transform mTransform;

    /// <summary>
    /// The transform handles that will be used to influence spline curvataure
    /// </summary>
    [SerializeField] Transform[] mHandles;
    /// <summary>
    /// Should this draw a line over the spline?
    /// </summary>
    public bool mIsDebugDrawLine;
    /// <summary>
    /// Should this draw the guides of the spline?
    /// </summary>
    public bool mIsDebugDrawHandles = true;
    /// <summary>
    /// How many steps will this spline draw? More steps take longer but look smoother.
    /// </summary>
    public int mSteps = 50;
}
