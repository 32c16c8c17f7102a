using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A type of objects that creates a Line with multiple smooth curves.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Prisavio/Line/NoMultiSpline")]
public class NoMultiSpline : MonoBehaviour
{
    [System.Serializable]
    class SplineInfo
    {
        public Vector3 mPos0;
        public Vector3 mPos1;
        public Vector3 mPos2;
        public Vector3 mPos3;
        public int mLineIndex;
        public Quaternion mRotation;
    };

    GameObject mMajorNodePrefab;
    GameObject mMinorNodePrefab;

    [SerializeField]
    GameObject mEndNode;

    public GameObject[] handles
    {
        get
        {
            // If we don't have any splines created yet we don't have handles yet
            if (mSplines.Count == 0)
                return null;

            List<GameObject> handles = new List<GameObject>();

            // Add the end node
            handles.Add(mEndNode.gameObject);

            // Add all the splines handles
            for (int i = 0; i < mSplines.Count; i++)
            {
                handles.Add(mSplines[i].handle0.gameObject);
                handles.Add(mSplines[i].handle1.gameObject);
                handles.Add(mSplines[i].handle2.gameObject);
            }

            // Return the handles as an array
            return handles.ToArray();
        }
    }

    /// <summary>
    /// The Spline Index number that should be selected by the Editor. This index is always valid provided there are points on the line.
    /// </summary>
    public int index
    {
        get
        {
            return mCurrentIndex;
        }
        set
        {
            mCurrentIndex = value;
        }
    }

    /// <summary>
    /// The line that is drawn from all the spline points
    /// </summary>
    public NoLine line
    {
        get
        {
            return mLine;
        }
    }

    /// <summary>
    /// Gizmo draw radius for handles.
    /// </summary>
    public float mRadius = 0.01f;
    /// <summary>
    /// Splines in this object.
    /// </summary>
    public List<NoSpline> splines
    {
        get
        {
            return mSplines;
        }
    }

    /// <summary>
    /// Steps per spline for the line to draw.
    /// </summary>
    public int mSteps = 10;

    void Awake()
    {
    }

    /// <summary>
    /// Creates the spline as set.
    /// </summary>
    public void CreateNode()
    {
        // If this is the first use create a line
        if (mLine == null)
        {
            // Create the line
            GameObject lineObj = new GameObject("Line");
            lineObj.transform.parent = transform;
            lineObj.transform.position = transform.position;
            mLine = lineObj.AddComponent<NoLine>();
            mLine.mIsDrawNormals = true;
        }

        // If this is the first use create an endlink object
        if (mEndNode == null)
        {
            mEndNode = (GameObject)GameObject.Instantiate(Resources.Load("NoSplineEndNode") as GameObject);
            mEndNode.name = "EndNode";
            mEndNode.transform.parent = transform;
        }

        // Reallocate Linked Lists
        if (mSplines == null)
        {
            mSplines = new List<NoSpline>();
            mSplineInfos = new List<SplineInfo>();
        }

        // Cache Node Prefabs
        if (mMajorNodePrefab == null)
        {
            mMajorNodePrefab = Resources.Load("NoSplineMajorNode") as GameObject;
        }
        if (mMinorNodePrefab == null)
        {
            mMinorNodePrefab = Resources.Load("NoSplineMinorNode") as GameObject;
        }

        // Create the Node Object Container
        GameObject SplineOwner = new GameObject("Spline" + mSplines.Count);

        // Allocate members for this node
        GameObject node0 = (GameObject)GameObject.Instantiate(mMajorNodePrefab);
        node0.name = "Node0";
        GameObject node1 = (GameObject)GameObject.Instantiate(mMinorNodePrefab);
        node1.name = "Node1";
        GameObject node2 = (GameObject)GameObject.Instantiate(mMinorNodePrefab);
        node2.name = "Node2";

        // Assign references
        node0.transform.parent = SplineOwner.transform;
        node1.transform.parent = SplineOwner.transform;
        node2.transform.parent = SplineOwner.transform;

        // Transform the handles
        if (mSplines.Count > 0)
        {
            var spline = mSplines[mSplines.Count - 1];
            float distance = Vector3.Distance(spline.handle3.position, spline.handle0.position);
            Vector3 dir = Vector3.Normalize(mEndNode.transform.position - spline.handle2.position);

            // Move handle 0
            node0.transform.position = spline.handle3.position;
            node0.transform.rotation = spline.handle3.rotation;

            // Translate the minor nodes
            node1.transform.position = spline.handle3.position + (dir * (distance * 0.333f));
            node2.transform.position = spline.handle3.position + (dir * (distance * 0.666f));

            // Translate the end input
            mEndNode.transform.position = spline.handle3.position + (dir * distance);
            mEndNode.transform.forward = dir;
        }
        else
        {
            // First initial transform the handles
            node0.transform.position = Vector3.zero;
            node1.transform.position = new Vector3(0, 0, 1 * 0.333f);
            node2.transform.position = new Vector3(0, 0, 1 * 0.666f);

            // Translate the end input
            mEndNode.transform.position = new Vector3(0, 0, 1);
        }

        // Parent the information
        SplineOwner.transform.parent = transform;

        // Create the spline 
        NoSpline spline1 = SplineOwner.AddComponent<NoSpline>();
        spline1.mHandleRadius = mRadius;
        spline1.mSteps = mSteps;
        spline1.SetHandles(node0.transform, node1.transform, node2.transform, mEndNode.transform);
        mSplines.Add(spline1);

        var info = new SplineInfo();
        info.mPos0 = node0.transform.position;
        info.mPos1 = node1.transform.position;
        info.mPos2 = node2.transform.position;
        info.mPos3 = mEndNode.transform.position;
        info.mRotation = node0.transform.rotation;

        mSplineInfos.Add(info);

        // Set link nodes on all but the last spline group
        for (int i = 0; i < mSplines.Count - 1; i++)
        {
            mSplines[i].handle3 = mSplines[i + 1].handle0;
        }

        // Select added node
        mCurrentIndex = mSplines.Count - 1;

        UpdateLine();
    }

    /// <summary>
    /// Gizmo draw
    /// </summary>
    void OnDrawGizmos()
    {
        if(mSplines == null)
            return;

        // Ensure NoSpline is at it's origin. This value must always be set at zero or we will have rotation and line points computed properly.
        if (transform.position != Vector3.zero || transform.rotation != Quaternion.identity)
        {
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }

        bool doUpdate = false;

        // Compare spline to last frame and update
        for (int i = 0; i < mSplines.Count; i++)
        {
            var lastSplineInfo = mSplineInfos[i];

            if(mSplines[i].handle0.position != lastSplineInfo.mPos0)
            {
                lastSplineInfo.mPos0 = mSplines[i].handle0.position;
                doUpdate = true;
            }
            if(mSplines[i].handle1.position != lastSplineInfo.mPos1)
            {
                lastSplineInfo.mPos1 = mSplines[i].handle1.position;
                doUpdate = true;
            }
            if(mSplines[i].handle2.position != lastSplineInfo.mPos2)
            {
                lastSplineInfo.mPos2 = mSplines[i].handle2.position;
                doUpdate = true;
            }
            if(mSplines[i].handle3.position != lastSplineInfo.mPos3)
            {
                lastSplineInfo.mPos3 = mSplines[i].handle3.position;
                doUpdate = true;
            }

            if (mSplines[i].handle0.rotation != lastSplineInfo.mRotation)
            {
                lastSplineInfo.mRotation = mSplines[i].handle0.rotation;
                doUpdate = true;
            }
            else if ( mEndNode.transform.rotation != mLastEndRotation )
            {
                mLastEndRotation = mEndNode.transform.rotation;
                doUpdate = true;
            }
        }

        if (doUpdate)
        {
            UpdateLine();
        }
    }

    /// <summary>
    /// Destory a spline and update links between handles.
    /// </summary>
    /// <param name="inNoSpline"></param>
    public void DestroySpline(NoSpline inNoSpline)
    {
        var splineCount = mSplines.Count;

        for (int i = 0; i < mSplines.Count; i++)
        {
            int selectedSplineIndex = i;
            if (mSplines[i] == inNoSpline)
            {
                // The position of the first point on this spline is used to fill in the 'hole' created when this is removed
                var theLastPt = mSplines[i].handle0.position;
                
                // Remove selected spline
                mSplines.RemoveAt(i);
                mSplineInfos.RemoveAt(i);
                                
                // Remove all references to it
                if (selectedSplineIndex == 0)
                {
                    // If we find ourselves here we are selecting the first spline so there is no further work to do
                }
                else if (selectedSplineIndex < splineCount - 1) // This is a middle spline, from the before spline link handle 3 to after link handle0
                {
                    mSplines[i - 1].handle3 = mSplines[i].handle0;
                }
                else // This is the last spline
                {
                    // We need to move the endlink close to where this last point was so we don't create a long line when deleting this last spline
                    mEndNode.transform.position = theLastPt;
                    mSplines[i - 1].handle3 = mEndNode.transform;
                }

                // Update titles
                for (int j = 0; j < mSplines.Count; j++)
                {
                    mSplines[j].name = "Spline" + j;
                }

                // If all our splines and endnodes have been removed delete the line information
                if (mSplines.Count == 0)
                {
                    if (mLine != null)
                    {
                        DestroyImmediate(mLine.gameObject);
                    }
                    if (mEndNode != null)
                    {
                        DestroyImmediate(mEndNode);
                    }
                }
                    
                // Destroy the selected spline
                DestroyImmediate(inNoSpline.gameObject);
                
                inNoSpline = null;

                // Clamp the index to be valid
                if (mSplines.Count > 0)
                {
                    if (mCurrentIndex >= mSplines.Count)
                        mCurrentIndex = mSplines.Count - 1;
                }

                // Update any lines
                if (mSplines.Count != 0)
                {
                    UpdateLine();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Updates the actual line points based on the spline points. Wherever you make changes to NoSpline you need to call this method on a change.
    /// </summary>
    public void UpdateLine()
    {
        Vector3[] points;
        List<Vector3> lstPoints = new List<Vector3>();

        for (int i = 0; i < mSplines.Count; i++)
        {
            if (i < mSplines.Count - 1)
            {
                points = mSplines[i].GetPoints(true);
            }
            else
            {
                // Always get the final point in the final segment for the endnode.
                points = mSplines[i].GetPoints(false);
            }

            for (int j = 0; j < points.Length; j++)
            {
                lstPoints.Add(points[j]);
            }
        }

        mLine.points = lstPoints.ToArray();

        // Update orientation information
        int lineIndex = 0;
        mSplineInfos[0].mLineIndex = 0;
        for (int i = 1; i < mSplines.Count; i++)
        {
            lineIndex += ((mSplines[i - 1].mSteps - 1)); // remove one to account for shared point
            mSplineInfos[i].mLineIndex = lineIndex;
        }

        // Update bounded rotation information
        mLine.ClearRotationInfos();
        for (int i = 0; i < mSplineInfos.Count; i++)
        {
            mLine.SetRotationInfo(mSplineInfos[i].mRotation, mSplineInfos[i].mLineIndex);
        }

        // Update end point rotation
        mLine.SetRotationInfo(mEndNode.transform.rotation, mLine.points.Length - 1);

        mLine.UpdateRotations();
    }
    
    [SerializeField] NoLine mLine;
    [SerializeField] List<NoSpline> mSplines;
    [SerializeField] List<SplineInfo> mSplineInfos;
    int mCurrentIndex;
    Quaternion mLastEndRotation;
}
