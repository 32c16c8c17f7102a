using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// No utilities.
/// </summary>
public class NoUtil
{
	#region Public Functions
	/// <summary>
	/// Collect garbage.
	/// </summary>
	public static void Cleanup ()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	/// <summary>
	/// Gets the area2 d triangle.
	/// </summary>
	/// <returns>The area2 d triangle.</returns>
	/// <param name="p1">P1.</param>
	/// <param name="p2">P2.</param>
	/// <param name="p3">P3.</param>
	public static float GetArea2DTriangle (Vector2 p1, Vector2 p2, Vector2 p3)
	{
		Vector2 v1 = p1 - p3;
		Vector2 v2 = p2 - p3;
		return (v1.x * v2.y - v1.y * v2.x)/2;
	}
	
	public static float GetAngleBetweenTwoPoints (Transform inTransform0, Transform inTransform1)
	{
		Vector3 offset = inTransform1.position - inTransform0.position;
		offset = inTransform1.InverseTransformDirection( offset );
		
		float result = Mathf.Atan2( offset.y, offset.x ) * Mathf.Rad2Deg;
		
		return result;
	}
	
	public static Vector3 GetBezierPoint (Vector3 inPos0, Vector3 inPos1, Vector3 inPos2, float inT)
	{
		inT = Mathf.Clamp01(inT);
		float oneMinusT = 1 - inT;
		return oneMinusT * oneMinusT * inPos0 + 2 * oneMinusT * inT * inPos1 + inT * inT * inPos2;
	}

	public static float GetDragAccel(float inSpeed, float inDragCoefficient, float inFluidDensity, float inArea)
	{
		// Formula: F = ½·d·v²·Cd·A
		// d = Fluid density (default for water = 1000, air = 1.2)
		// v = speed of object
		// Cd = coefficient of drag (humans = .9)
		// A = projected area of the object

		return (0.5f * inFluidDensity * inSpeed * inSpeed * inDragCoefficient * inArea);
	}
	
	/// <summary>
	/// Gets the catmull rom point.
	/// </summary>
	/// <returns>The catmull rom point.</returns>
	/// <param name="inPoint0">In point0.</param>
	/// <param name="inPoint1">In point1.</param>
	/// <param name="inPoint2">In point2.</param>
	/// <param name="inPoint3">In point3.</param>
	/// <param name="inT">T.</param>
	public static Vector3 GetCatmullRomPoint (Vector3 inPoint0, Vector3 inPoint1, Vector3 inPoint2, Vector3 inPoint3, float inT)
	{
		// Get catmull-rom
		Vector3 position = (-0.5f * inPoint0 + 1.5f * inPoint1 - 1.5f * inPoint2 + 0.5f * inPoint3) * (inT * inT * inT) + (1f * inPoint0 - 2.5f * inPoint1 + 2f * inPoint2 - 0.5f * inPoint3) * (inT * inT) + (-0.5f * inPoint0 + 0.5f * inPoint2) * (inT) + 1f * inPoint1;
		return position;
	}
	
	public static Vector3 GetClosestPointOnLine (Vector3 inLinePoint0, Vector3 inLinePoint1, Vector3 inPoint)
	{
		Vector3 lastPointVec = inPoint - inLinePoint0;
		Vector3 normLineDir = (inLinePoint1 - inLinePoint0).normalized;
		float lineDist = Vector3.Distance(inLinePoint0, inLinePoint1);

		float pVecDotLineDist = Vector3.Dot(normLineDir, lastPointVec);
		
		if (pVecDotLineDist <= 0)
		{
			return inLinePoint0;
		}
		else if (pVecDotLineDist >= lineDist)
		{
			return inLinePoint1;
		}
		else
		{
			// Find proj pos along pathInfo
			Vector3 projectedPos = inLinePoint0 + (normLineDir * pVecDotLineDist);
			return projectedPos;
		}
	}
	
	/// <summary>
	/// Gets the collision velocity.
	/// </summary>
	/// <returns>The collision velocity.</returns>
	/// <param name="inRes0">Object in object 0 passed collided with.</param>
	/// <param name="inRes1">object in object 1 being collided with.</param>
	/// <param name="inMass0">Mass of object 0.</param>
	/// <param name="inMass1">Mass of object 1</param>
	/// <param name="inVel0">Velocity of object 0</param>
	/// <param name="inVel1">Velocity of object 1</param>
	public static Vector3 GetCollisionVelocity (float inRes0, float inRes1, float inMass0, float inMass1, Vector3 inVel0, Vector3 inVel1)
	{
		return (inRes1 * inMass1 * (inVel1 - inVel0) + inMass0 * inVel0 + inMass1 * inVel1) / (inMass0 + inMass1);
	}
	
	private const float kColor255Multiplier = (1f/255f);
	/// <summary>
	/// Gets the Unity color by the o-o-color textfield input.
	/// </summary>
	/// <returns>The color.</returns>
	/// <param name="inR">In r.</param>
	/// <param name="inG">In g.</param>
	/// <param name="inB">In b.</param>
	/// <param name="inA">In a.</param>
	public static Color GetColor (int inR, int inG, int inB, int inA)
	{
		return new Color (inR * kColor255Multiplier, inG * kColor255Multiplier, inB * kColor255Multiplier, inA * kColor255Multiplier);
	}
	
	/// <summary>
	/// Gets a gradient color based on input array and percentage
	/// </summary>
	/// <returns>The color.</returns>
	/// <param name="inColors">Array of Unity Colors.</param>
	/// <param name="inPercent">Percent of gradient.</param>
	public static Color GetColor (Color[] inColors, float inPercent)
	{
		Color c0 = Color.white;
		Color c1 = Color.white;
		float pInc = 1f / (inColors.Length - 1);
		float p = 0;

		float t = pInc * (inColors.Length - 1);
		if (inPercent > t)
		{
			inPercent = t;
		}
		
		for (int i = 0; i < inColors.Length; i++)
		{
			if (inPercent <= (i+1) * pInc)
			{
				if (i == inColors.Length - 1)
				{
					c0 = inColors[i-1];
					c1 = inColors[i];
					p = (inPercent - pInc * i) / pInc;
				}
				else
				{
					c0 = inColors[i];
					c1 = inColors[i+1];
					p = (inPercent - pInc * i) / pInc;
				}
				break;
			}
		}
		
		Color result = Color.Lerp(c0, c1, p);
		
		return result;
	}

	/// <summary>
	/// Converts 2000000000 to 2,000,000,000 etc...
	/// </summary>
	/// <returns>The coma seperated value.</returns>
	/// <param name="inString">String to convert to coma seperated value.</param>
	public static string GetComaSeperatedValue (string inString)
	{
		int digitCount = 0;
		for (int i = inString.Length - 1; i >= 1; i--)
		{
			digitCount++;
			if (digitCount % 3 == 0)
				inString = inString.Insert(i, ",");
		}

		return inString;
	}
	
	/// <summary>
	/// Returns a rounded float as a string.
	/// </summary>
	/// <returns>The float.</returns>
	/// <param name="inFloat">In float.</param>
	/// <param name="inDecimalPlaces">In decimal places.</param>
	public static string GetFloatString (float inFloat, int inDecimalPlaces)
	{
		string resultString = inFloat.ToString();
		if (resultString.Contains("."))
		{
			if (resultString.IndexOf('.') + inDecimalPlaces + 1 < resultString.Length) // if there are more numeric chars after . then we want
				resultString = resultString.Remove(resultString.IndexOf('.') + inDecimalPlaces + 1);
		}
		
		return resultString;
	}
	
	public static int GetMask (int inMask)
	{
		return 1 << inMask;
	}
	
	public static int GetMaskInverse (int inMask)
	{
		return ~inMask;
	}

	/// <summary>
	/// Gets a point along a series of points in 3D space.
	/// </summary>
	/// <returns>The point along line.</returns>
	/// <param name="inLinePoints">Array of points.</param>
	/// <param name="inDis">Distance along the line of points.</param>
	public static Vector3 GetPointAlongLine (Vector3[] inLinePoints, float inDis)
	{
		float d;
		Vector3 result = Vector3.zero;
		for (int i = 0; i < inLinePoints.Length - 1; i++)
		{
			d = Vector3.Distance(inLinePoints[i], inLinePoints[i+1]);
			if (d > inDis)
			{
				result = Vector3.Lerp(inLinePoints[i], inLinePoints[i+1], (inDis / d));
				break;
			}
			else
			{
				result = inLinePoints[i+1];
				inDis -= d;
			}
		}
		
		return result;
	}

	/// <summary>
	/// Gets an int array of random indexes, based on an int count. For example GetRandomIndexes(4) might give you back an array like so {2, 0, 3, 1}. This is handy for randomizing playback of an array.
	/// </summary>
	/// <returns>The random indexes.</returns>
	/// <param name="inCount">In count.</param>
	public static int[] GetRandomIndexes (int inCount)
	{
		int[] result = new int[inCount];
		List<int> workingList = new List<int>();
		for (int i = 0; i < inCount; i++)
		{
			workingList.Add(i);
		}
		
		int rIndex;
		for (int i = 0; i < inCount; i++)
		{
			rIndex = UnityEngine.Random.Range (0, workingList.Count);
			result[i] = workingList[rIndex];
			workingList.RemoveAt(rIndex);
		}
		
		return result;
	}
	
	/// <summary>
	/// Gets the side using a dot product using OpenGL coords (y is up).
	/// </summary>
	/// <returns>The side.</returns>
	/// <param name="inForward">In forward.</param>
	/// <param name="inPos">In position.</param>
	/// <param name="inTargetPos">In target position.</param>
	/// <param name="inUp">In up.</param>
	public static int GetSide (Vector3 inForward, Vector3 inPos, Vector3 inTargetPos, Vector3 inUp)
	{
		Vector3 crossP = Vector3.Cross(inForward, inTargetPos - inPos);
		float dotP = Vector3.Dot(crossP, inUp);

		if (dotP > 0)
		{
			return 1;
		}
		else if (dotP < 0)
		{
			return -1;
		}
			
		return 0;
	}


	public static Vector3 GetGroundSlideVelocity (Vector3 inGroundNormal, Vector3 inVelocity, float inBounce = 0)
	{
		return inVelocity - (1 + inBounce) * (Vector3.Dot(inGroundNormal, inVelocity) * inGroundNormal);
	}
	
	public static Vector3 GetGroundDownSlopeNormal (Vector3 inGroundUp)
	{
		if (inGroundUp.y <= 0)
		{
			return Vector3.down;
		}

		Vector3 result = new Vector3();
		result = Vector3.Cross(inGroundUp, Vector3.down);
		result = Vector3.Cross(result, inGroundUp);
		result = Vector3.Normalize(result);
		
		return result;
	}

	public static Vector3 GetUVWorldPos(Mesh inMesh, Transform inMeshTransform, float inU, float inV)
	{
		// Error check
		inU = Mathf.Clamp(inU, 1e-5f, 1f - 1e-5f);
		inV = Mathf.Clamp(inV, 1e-5f, 1f - 1e-5f);

		// Get info
		int[] myTris = inMesh.triangles;
		Vector2[] myUv = inMesh.uv;
		Vector3[] myVerts = inMesh.vertices;
		Vector2 baryCoords = new Vector2(inU, inV);
		Vector2 v0 = Vector2.zero;
		Vector2 v1 = Vector2.zero;
		Vector2 v2 = Vector2.zero;
		Vector2 o = Vector2.zero;
		Vector2 b = Vector2.zero;
		Vector3 result = Vector3.zero;
		float areaP = 0;
		float area0 = 0;
		float area1 = 0;
		float area2 = 0;
		
		// Iterate through all the tris
		for (int i = 0; i < myTris.Length; i+=3)
		{
			v0 = myUv[myTris[i]];
			v1 = myUv[myTris[i+1]];
			v2 = myUv[myTris[i+2]];
			areaP = GetArea2DTriangle(v0, v1, v2);
			if (areaP == 0)
				continue;
			
			area0 = GetArea2DTriangle(v1, v2, baryCoords) / areaP;
			if (area0 < 0)
				continue;
			
			area1 = GetArea2DTriangle(v2, v0, baryCoords) / areaP;
			if (area1 < 0)
				continue;
			
			area2 = GetArea2DTriangle(v0, v1, baryCoords) / areaP;
			if (area2 < 0)
				continue;
			
			result = (area0 * myVerts[myTris[i]]) + (area1 * myVerts[myTris[i+1]]) + (area2 * myVerts[myTris[i+2]]);
			return inMeshTransform.TransformPoint(result);
			
		}
		
		return Vector3.zero;
	}

	/// <summary>
	/// Gets the UV world position from an input triangle index within a mesh. 
	/// </summary>
	/// <returns>The UVW world position.</returns>
	/// <param name="inMesh">In mesh.</param>
	/// <param name="inMeshTransform">In mesh transform.</param>
	/// <param name="inTriangleIndex">In triangle index.</param>
	/// <param name="inU">In u.</param>
	/// <param name="inV">In v.</param>
	public static Vector3 GetUVWorldPos(Mesh inMesh, Transform inMeshTransform, int inTriangleIndex, float inU, float inV)
	{
		inTriangleIndex *= 3;
		
		// Error check
		inU = Mathf.Clamp(inU, 1e-5f, 1f - 1e-5f);
		inV = Mathf.Clamp(inV, 1e-5f, 1f - 1e-5f);

		// Get info
		int[] myTris = inMesh.triangles;
		Vector2[] myUv = inMesh.uv;
		Vector3[] myVerts = inMesh.vertices;
		Vector2 baryCoords = new Vector2(inU, inV);
		Vector2 v0 = Vector2.zero;
		Vector2 v1 = Vector2.zero;
		Vector2 v2 = Vector2.zero;
		Vector2 o = Vector2.zero;
		Vector2 b = Vector2.zero;
		Vector3 result = Vector3.zero;
		float areaP = 0;
		float area0 = 0;
		float area1 = 0;
		float area2 = 0;
		
		v0 = myUv[myTris[inTriangleIndex]];
		v1 = myUv[myTris[inTriangleIndex+1]];
		v2 = myUv[myTris[inTriangleIndex+2]];
		areaP = GetArea2DTriangle(v0, v1, v2);
			
		area0 = GetArea2DTriangle(v1, v2, baryCoords) / areaP;
		area1 = GetArea2DTriangle(v2, v0, baryCoords) / areaP;
		area2 = GetArea2DTriangle(v0, v1, baryCoords) / areaP;
		result = (area0 * myVerts[myTris[inTriangleIndex]]) + (area1 * myVerts[myTris[inTriangleIndex+1]]) + (area2 * myVerts[myTris[inTriangleIndex+2]]);
		return inMeshTransform.TransformPoint(result);
	}

	/// <summary>
	/// Inits some mobile specific defaults, such as lock-free app etc.
	/// </summary>
	public static void InitMobileDefaults()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if (Application.isEditor)
			Application.targetFrameRate = -1; // Run full speed w/o vSync in the editor, so we can monitor performance.
		else
			Application.targetFrameRate = 60; // Pin to 60fps
	}

	public static Quaternion LerpRotationAxisSeperately (Quaternion inStartRot, Quaternion inGoalRotation, float inDeltaTime, float inPitchSpeed, float inYawSpeed, float inRollSpeed)
	{
		Vector3 startEular = inStartRot.eulerAngles;
		Vector3 endEular = inGoalRotation.eulerAngles;
		startEular.x = Mathf.LerpAngle(startEular.x, endEular.x, inPitchSpeed * inDeltaTime);
		startEular.y = Mathf.LerpAngle(startEular.y, endEular.y, inYawSpeed * inDeltaTime);
		startEular.z = Mathf.LerpAngle(startEular.z, endEular.z, inRollSpeed * inDeltaTime);
		return Quaternion.Euler(startEular);
	}
	
	/// <summary>
	/// Aligns rotation to a ground normal. This is useful in 3D worldspace where you need an object to align y to the ground up axis, but still keep z facing forward.
	/// </summary>
	/// <returns>The direction.</returns>
	/// <param name="inGroundUp">In ground up.</param>
	/// <param name="inForward">In forward.</param>
	/// <param name="inRight">In right.</param>
	public static Quaternion OrientToGround (Vector3 inGroundUp, Vector3 inForward, Vector3 inRight)
	{
		if (inForward == inGroundUp)
		{
			inForward = NoUtil.RotateVector(10, inForward, inRight);
		}
		else if (inForward == -inGroundUp)
		{
			inForward = NoUtil.RotateVector(-10, inForward, inRight);
		}

		Vector3 right = Vector3.Cross(inGroundUp, inForward);
		inForward = Vector3.Cross(right, inGroundUp);
		return Quaternion.LookRotation(inForward, inGroundUp);
	}
		
	/// <summary>
	/// Rotates a vector around an axis, by an angle. This is useful in straffing etc.
	/// </summary>
	/// <returns>The rotated vector.</returns>
	/// <param name="inAngleAmount">In angle amount.</param>
	/// <param name="inVector">In vector.</param>
	/// <param name="inAxisVector">In axis vector.</param>
	public static Vector3 RotateVector (float inAngleAmount, Vector3 inVector, Vector3 inAxisVector)
	{
		if (inAngleAmount == 0)
		{
			return inVector;
		}
		else
		{
			return (Quaternion.AngleAxis(inAngleAmount, inAxisVector) * inVector);
		}
	}
	
	/// <summary>
	/// Stamps a texture 2D pixel colors on another based on x y coordinates.
	/// </summary>
	/// <param name="inTextureColors">In texture colors.</param>
	/// <param name="inTextureWidth">In texture width.</param>
	/// <param name="inTextureHeight">In texture height.</param>
	/// <param name="inStampColors">In stamp colors.</param>
	/// <param name="inStampWidth">In stamp width.</param>
	/// <param name="inStampHeight">In stamp height.</param>
	/// <param name="inX">In x.</param>
	/// <param name="inY">In y.</param>
	public static void StampTextureColors (ref Color[] inTextureColors, int inTextureWidth, int inTextureHeight, ref Color[] inStampColors, int inStampWidth, int inStampHeight, int inX, int inY)
	{
		int currentTextureIndex = 0;
		int stampStride = inStampWidth;
		
		if (inX + inStampWidth > inTextureWidth)
		{
			inStampWidth -= (inX + inStampWidth) - inTextureWidth;
		}
		if (inY + inStampHeight > inTextureHeight)
		{
			inStampHeight -= (inY + inStampHeight) - inTextureHeight;
		}
		
		Color stampColor;
		for (int yc = 0; yc < inStampHeight; yc++)
		{
			currentTextureIndex = ((inY+yc) * inTextureWidth) + inX;
			for (int xc = 0; xc < inStampWidth; xc++)
			{
				stampColor = inStampColors[yc * stampStride + xc];
				inTextureColors[currentTextureIndex].r += stampColor.r * stampColor.a;
				inTextureColors[currentTextureIndex].g += stampColor.g * stampColor.a;
				inTextureColors[currentTextureIndex].b += stampColor.b * stampColor.a;
				inTextureColors[currentTextureIndex].a += stampColor.a;
				currentTextureIndex++;
			}
		}
	}
	
	/// <summary>
	/// Shake the specified inX, inY, inZ, inT, inTransform and inBasePos.
	/// </summary>
	/// <param name="inX">In x.</param>
	/// <param name="inY">In y.</param>
	/// <param name="inZ">In z.</param>
	/// <param name="inT">In t.</param>
	/// <param name="inTransform">In transform.</param>
	/// <param name="inBasePos">In base position.</param>
	public static void Shake (float inX, float inY, float inZ, float inT, Transform inTransform, Vector3 inBasePos)
	{
		if (inX != 0)
			inBasePos.x += Mathfx.Bounce(inT) * inX;
		
		if (inY != 0)
			inBasePos.y += Mathfx.Bounce(inT) * inY;

		if (inZ != 0)
			inBasePos.z += Mathfx.Bounce(inT) * inZ;

		inTransform.position = inBasePos;
	}
	#endregion
}
