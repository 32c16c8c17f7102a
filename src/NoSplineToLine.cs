using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A type of objects that draws one line based an array of splines.
/// </summary>
[AddComponentMenu("Prisavio/Line/NoSplineToLine")]
public class NoSplineToLine : MonoBehaviour
{
    /// <summary>
    /// Splines used to draw the line
    /// </summary>
    public NoSpline[] mSplines;
    /// <summary>
    /// Destination for the line.
    /// </summary>
    public NoLine mLine;

    void OnDrawGizmos()
    {
        // Early exit
        if (mSplines == null || mLine == null)
            return;

        // Allocate list of points that will represent the collection of splined drawn as a line
        List<Vector3> listOfLinePoints = new List<Vector3>();

        // Populate the collection of spline points
        Vector3[] tempPoints;
        for (int i = 0; i < mSplines.Length; i++)
        {
            if (i == mSplines.Length - 1)
            {
                tempPoints = mSplines[i].GetPoints(false);
            }
            else
            {
                tempPoints = mSplines[i].GetPoints(true);
            }

            // Now add them to the generic list
            for (int j = 0; j < tempPoints.Length; j++)
            {
                listOfLinePoints.Add(tempPoints[j]);
            }
        }

        // Update the line shape
        mLine.points = listOfLinePoints.ToArray();
    }
}
