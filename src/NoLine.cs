using UnityEngine;
using System.Collections.Generic;
using System;
#if UNITY_3_X
#else
#endif

////////////////////////////////////////////////////////////////////////////////
[AddComponentMenu("Prisavio/Line/NoLine")]
[ExecuteInEditMode]

public class NoLine : MonoBehaviour
{
	#region Datatype
	////////////////////////////////////////////////////////////////////////////////
	[System.Serializable]
	private class RotationInfo
	{
		public int mIndex;
		public Quaternion mRotation;

		public RotationInfo(int inIndex, Quaternion inOrientation)
		{
			mIndex = inIndex;
			mRotation = inOrientation;
		}
	}

	public delegate void OnLineMoved();
	#endregion

	#region Public
	public float mNormalSize = 0.1f;
	public Color mColor = Color.white;
	public bool mIsDrawNormals = false; 
	#endregion

	#region Variable
	[HideInInspector]
	public Vector3[] mPoints;

	[HideInInspector] [SerializeField] 
	private float mDistance;
	[HideInInspector] [SerializeField] 
	private float[] mDistances;

	private List<RotationInfo> mRotationInfos;

	[HideInInspector] [SerializeField] 
	private Quaternion mLastRotation;

	[HideInInspector] [SerializeField] 
	private Quaternion[] mRotations;
	[HideInInspector] [SerializeField] 
	private Quaternion[] mWorldRotations;

	[HideInInspector] [SerializeField] 
	private Transform mTransform;
	[HideInInspector] [SerializeField] 
	private Vector3 mLastPos;
	[HideInInspector] [SerializeField] 
	private Vector3[] mWorldPoints;

	public event OnLineMoved HandleLineMoved;

	#endregion

	#region Property
	////////////////////////////////////////////////////////////////////////////////
	public float distance { get { return mDistance; } }
	public float[] distances { get { return mDistances; } }

	////////////////////////////////////////////////////////////////////////////////
	public Quaternion[] rotations
	{
		get { return mWorldRotations; }
		set { mWorldRotations = value; }
	}
	////////////////////////////////////////////////////////////////////////////////
	public Vector3 firstPoint
	{
		get { return mWorldPoints[0]; }
	}
	////////////////////////////////////////////////////////////////////////////////
	public Vector3 lastPoint
	{
		get { return mWorldPoints[mPoints.Length - 1]; }
	}
	////////////////////////////////////////////////////////////////////////////////
	public Vector3[] points 
	{ 
		get { return mWorldPoints; }
		set
		{
			mPoints = value;
			UpdateDistances();

			mTransform = transform;
			mLastPos = mTransform.position;
			mLastRotation = mTransform.rotation;

			mWorldPoints = new Vector3[value.Length];
			UpdateWorldPositions();

			mRotations = new Quaternion[value.Length];
			mWorldRotations = new Quaternion[value.Length];
			ClearRotationInfos();
		}
	}
	#endregion

	#region Static Public
	////////////////////////////////////////////////////////////////////////////////
	public static Vector3[] CombinePoints(params object[] inPointArrays)
	{
		Vector3[] aPointArray;
		
		// calculate final array size
		int aFinalArraySize = 1;	// combined includes the end

		for(int i=0; i<inPointArrays.Length; ++i)
		{
			aPointArray = inPointArrays[i] as Vector3[];
			aFinalArraySize += aPointArray.Length - 1;
		}
		
		// create final array
		Vector3[] aFinalArray = new Vector3[aFinalArraySize];
		aFinalArraySize = 0;
		
		// copy points to the final array
		for(int i=0; i<inPointArrays.Length; ++i)
		{
			aPointArray = inPointArrays[i] as Vector3[];
			
			for(int j=0; j<aPointArray.Length - 1; ++j)
			{
				aFinalArray[aFinalArraySize] = new Vector3(aPointArray[j].x, aPointArray[j].y, aPointArray[j].z);
				aFinalArraySize++;
			}
		}
		
		// copy the last point
		aPointArray = inPointArrays[inPointArrays.Length - 1] as Vector3[];
		aFinalArray[aFinalArray.Length - 1] = aPointArray[aPointArray.Length - 1];
		
		return aFinalArray;
	}

	////////////////////////////////////////////////////////////////////////////////
	// Create a new NoLine
	public static NoLine Create(string inName, Vector3[] inPoints)
	{
		GameObject aNew = new GameObject(inName);
		NoLine aLine = aNew.AddComponent<NoLine>();
		
		aLine.points = inPoints.Clone() as Vector3[];
		return aLine;
	}
	
	////////////////////////////////////////////////////////////////////////////////
	// Find closest point and returns the distance from first point
	public static Vector3 GetClosestPoint(NoLine inLine, Vector3 inPos, out float outDistance)
	{
		Vector3 a = Vector3.zero;
		Vector3 b = Vector3.zero;
		
		Vector3[] aPoints = inLine.points;
		float[] aDistances = new float[aPoints.Length];
		int ctr1 = 0;
		int ctr2 = 1;
		int ctr3 = 1;

		// find the shortest distance of you and each points
		for (int i = 0; i < aPoints.Length; i++)
		{
			aDistances[i] = (inPos - aPoints[i]).sqrMagnitude;
		}
		
		// find the shortes distance between you, the points, and the two closest left and right points
		for (int i = 1; i < aDistances.Length; i++)
		{
			if (aDistances[i] < aDistances[ctr1])
			{
				ctr1 = i;
			}
		}
		if (ctr1 == 0)
		{
			ctr2 = 1;
			ctr3 = 1;
		}
		else if (ctr1 == aDistances.Length - 1)
		{
			ctr2 = aDistances.Length - 2;
			ctr3 = ctr2;
		}
		else
		{
			ctr2 = ctr1 - 1;
			ctr3 = ctr1 + 1;
		}

		Vector3 line = aPoints[ctr2] - aPoints[ctr1];
		Vector3 lineDir = Vector3.Normalize(line);
		float scale = Vector3.Dot(inPos - aPoints[ctr1], lineDir) / Vector3.Dot(lineDir, lineDir);
		a = aPoints[ctr1] + Mathf.Clamp(scale, 0.0f, Vector3.Magnitude(line)) * lineDir;

		line = aPoints[ctr3] - aPoints[ctr1];
		lineDir = Vector3.Normalize(line);
		scale = Vector3.Dot(inPos - aPoints[ctr1], lineDir) / Vector3.Dot(lineDir, lineDir);
		b = aPoints[ctr1] + Mathf.Clamp(scale, 0.0f, Vector3.Magnitude(line)) * lineDir;

		// find closest position
		if(Vector3.Distance(inPos, a) < Vector3.Distance(inPos, b))
		{
			if(ctr1 < ctr2)
			{
				outDistance = inLine.distances[ctr1] + Vector3.Magnitude(a - aPoints[ctr1]);
			}
			else
			{
				outDistance = inLine.distances[ctr2] + Vector3.Magnitude(a - aPoints[ctr2]);
			}
			return a;
		}

		if(ctr1 < ctr3)
		{
			outDistance = inLine.distances[ctr1] + Vector3.Magnitude(b - aPoints[ctr1]);
		}
		else
		{
			outDistance = inLine.distances[ctr3] + Vector3.Magnitude(b - aPoints[ctr3]);
		}
		return b;
	}

	////////////////////////////////////////////////////////////////////////////////
	// Find closest point
	public static Vector3 GetClosestPoint(NoLine inLine, Vector3 inPos)
	{
		Vector3 a = Vector3.zero;
		Vector3 b = Vector3.zero;

		Vector3[] aPoints = inLine.points;
		float[] aDistances = new float[aPoints.Length];
		int ctr1 = 0;
		int ctr2 = 1;
		int ctr3 = 1;
		
		// find the shortest distance of you and each points
		for (int i = 0; i < aPoints.Length; i++)
		{
			aDistances[i] = (inPos - aPoints[i]).sqrMagnitude;
		}
		
		// find the shortes distance between you, the points, and the two closest left and right points
		for (int i = 1; i < aDistances.Length; i++)
		{
			if (aDistances[i] < aDistances[ctr1])
			{
				ctr1 = i;
			}
		}
		if (ctr1 == 0)
		{
			ctr2 = 1;
			ctr3 = 1;
		}
		else if (ctr1 == aDistances.Length - 1)
		{
			ctr2 = aDistances.Length - 2;
			ctr3 = ctr2;
		}
		else
		{
			ctr2 = ctr1 - 1;
			ctr3 = ctr1 + 1;
		}
		
		Vector3 line = aPoints[ctr2] - aPoints[ctr1];
		Vector3 lineDir = Vector3.Normalize(line);
		float scale = Vector3.Dot(inPos - aPoints[ctr1], lineDir) / Vector3.Dot(lineDir, lineDir);
		a = aPoints[ctr1] + Mathf.Clamp(scale, 0.0f, Vector3.Magnitude(line)) * lineDir;
		
		line = aPoints[ctr3] - aPoints[ctr1];
		lineDir = Vector3.Normalize(line);
		scale = Vector3.Dot(inPos - aPoints[ctr1], lineDir) / Vector3.Dot(lineDir, lineDir);
		b = aPoints[ctr1] + Mathf.Clamp(scale, 0.0f, Vector3.Magnitude(line)) * lineDir;
		
		// find closest position
		if(Vector3.Distance(inPos, a) < Vector3.Distance(inPos, b))
		{
			return a;
		}
		
		return b;
	}
	#endregion
	#region Public
	////////////////////////////////////////////////////////////////////////////////
	public void ClearRotationInfos()
	{
		if (mRotationInfos == null)
		{
			mRotationInfos = new List<RotationInfo>();
		}
		else
		{
			mRotationInfos.Clear();
		}
	}
	
	////////////////////////////////////////////////////////////////////////////////
	public Quaternion GetRotation(float inDistance)
	{
		return GetRotation(inDistance, false);
	}
	////////////////////////////////////////////////////////////////////////////////
	public Quaternion GetRotation(float inDistance, bool inIsSmoothed)
	{
		float t = 0.0f;

		for (int i = 1; i < mDistances.Length; i++)
		{
			if (mDistances[i] >= inDistance)
			{
				if (inIsSmoothed)
				{
					t = (inDistance - mDistances[i - 1]) / (mDistances[i] - mDistances[i - 1]);
					return Quaternion.Slerp(mWorldRotations[i - 1], mWorldRotations[i], t);
				}
				
				return mWorldRotations[i - 1];
			}
		}

		return Quaternion.identity;
	}

	////////////////////////////////////////////////////////////////////////////////
	// immediately update points and rotations
	public void ForceWorldUpdate()
	{
		UpdateWorldPositions();
		UpdateWorldRotations();
	}

	////////////////////////////////////////////////////////////////////////////////
	public void SetRotationInfo(Quaternion inRotation, int inIndex)
	{
		if (inIndex < 0 || inIndex >= mPoints.Length)
		{
			return;
		}

		// if there's a rotation info already at the index, just update info
		foreach (RotationInfo aRotInfo in mRotationInfos)
		{
			if (aRotInfo.mIndex == inIndex)
			{
				aRotInfo.mRotation = inRotation;
				return;
			}
		}

		// there's no info in the index, so add a new info
		mRotationInfos.Add(new RotationInfo(inIndex, inRotation));
	}
	#endregion

	#region Unity
	////////////////////////////////////////////////////////////////////////////////
	void Awake()
	{
		mTransform = transform;
		mLastPos = mTransform.position;
		mLastRotation = mTransform.rotation;
		
		mRotationInfos = new List<RotationInfo>();
	}
	
	////////////////////////////////////////////////////////////////////////////////
	void OnDrawGizmos()
	{
		if (mPoints == null || mPoints.Length < 2)
		{
			return;
		}
		
		mWorldPoints = new Vector3[mPoints.Length];
		UpdateWorldPositions();
		
		for (int i = 0; i < mPoints.Length - 1; i++)
		{
			Debug.DrawLine(mWorldPoints[i], mWorldPoints[i + 1], mColor);
		}

		if (!mIsDrawNormals)
			return;
		
		for (int i = 0; i < mPoints.Length; i++)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawRay(mWorldPoints[i], mWorldRotations[i] * Vector3.up * mNormalSize);

			Gizmos.color = Color.red;
			Gizmos.DrawRay(mWorldPoints[i], mWorldRotations[i] * Vector3.right * mNormalSize);
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	void Update()
	{
		if (mPoints == null)
		{
			return;
		}
		if (mLastPos != mTransform.position && mLastRotation != mTransform.rotation)
		{
			UpdateWorldPositions();
			UpdateWorldRotations();
			
			mLastPos = mTransform.position;
			mLastRotation = mTransform.rotation;
			
			// signal that I moved
			if(HandleLineMoved != null)
			{
				HandleLineMoved();
			}
		}
		else if (mLastRotation != mTransform.rotation)
		{
			UpdateWorldPositions();
			UpdateWorldRotations();
			mLastPos = mTransform.position;
			mLastRotation = mTransform.rotation;

			// signal that I moved
			if(HandleLineMoved != null)
			{
				HandleLineMoved();
			}

		}
		else if (mLastPos != mTransform.position)
		{
			UpdateWorldPositions();
			mLastPos = mTransform.position;

			// signal that I moved
			if(HandleLineMoved != null)
			{
				HandleLineMoved();
			}
		}
	}
	#endregion
	#region Private
	////////////////////////////////////////////////////////////////////////////////
	private void UpdateDistances()
	{
		// distance always greater than zero because we guess rotations using distance
		mDistance = 0.0001f;
		
		if (mDistances == null || mDistances.Length != mPoints.Length)
		{
			mDistances = new float[mPoints.Length];
		}
		
		mDistances[0] = 0;
		
		for (int i = 1; i < mPoints.Length; i++)
		{
			mDistance += Vector3.Distance(mPoints[i], mPoints[i - 1]);
			mDistances[i] = mDistance;
		}
	}
	////////////////////////////////////////////////////////////////////////////////
	public void UpdateRotations()
	{
		if (mRotationInfos.Count < 2)
		{
			return;
		}
		mRotationInfos.Sort((a, b) => a.mIndex.CompareTo(b.mIndex));
		
		RotationInfo aInfo0;
		RotationInfo aInfo1;
		float aDist0;
		float aDist1;
		float aDistDiff;


		//////////////////////////////////////////////////////////////////////////////////
		// set rotations between rotation info
		int i = 0;
		for (int j = 1; j < mRotationInfos.Count; j++)
		{
			aInfo0 = mRotationInfos[j - 1];
			aInfo1 = mRotationInfos[j];
			
			// get distances on the line
			aDist0 = mDistances[aInfo0.mIndex];
			aDist1 = mDistances[aInfo1.mIndex];
			
			// get distance between 2 points
			aDistDiff = aDist1 - aDist0;
			
			// set rotation for the first point
			mRotations[aInfo0.mIndex] = Quaternion.LookRotation(Vector3.Normalize(mPoints[aInfo0.mIndex + 1] - mPoints[aInfo0.mIndex]), aInfo0.mRotation * Vector3.up);
			
			// set rotation for the last point
			if (j == mRotationInfos.Count - 1)
			{
				mRotations[aInfo1.mIndex] = Quaternion.LookRotation(Vector3.Normalize(mPoints[aInfo1.mIndex] - mPoints[aInfo1.mIndex - 1]), aInfo1.mRotation * Vector3.up);
			}
			
			// set rotation between 2 points
			for (i = aInfo0.mIndex + 1; i < aInfo1.mIndex; i++)
			{
				float t = (mDistances[i] - aDist0) / aDistDiff;
				mRotations[i] = Quaternion.LookRotation(Vector3.Normalize(mPoints[i + 1] - mPoints[i]), Vector3.Slerp(aInfo0.mRotation * Vector3.up, aInfo1.mRotation * Vector3.up, t));
			}
		}

		UpdateWorldRotations();
	}
	////////////////////////////////////////////////////////////////////////////////
	private void UpdateWorldPositions()
	{
		Matrix4x4 localToWorldMatrix = mTransform.localToWorldMatrix;
		for (int i = 0; i < mPoints.Length; i++)
		{
			mWorldPoints[i] = localToWorldMatrix.MultiplyPoint(mPoints[i]);
		}
	}
	////////////////////////////////////////////////////////////////////////////////
	private void UpdateWorldRotations()
	{
		for (int i = 0; i < mWorldRotations.Length; i++)
		{
			mWorldRotations[i] = mTransform.rotation * mRotations[i];
		}
	}

	#endregion
}
