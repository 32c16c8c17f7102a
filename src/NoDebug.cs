using System;
using UnityEngine;

public class NoDebug
{
	public static float sDebugLineWidths = 1f;

	public NoDebug()
	{
	}

	public static void DrawArrow(Vector3 inStartPos, Vector3 inEndPos, Vector3 inUp, float inHeadSize, Color inColor, bool isFlatLined = false)
	{
		Gizmos.color = inColor;
		Gizmos.DrawLine(inStartPos, inEndPos);
		Vector3 vector3 = Vector3.Normalize(inStartPos - inEndPos) * -inHeadSize;
		vector3 = NoUtil.RotateVector(45f, vector3, inUp);
		Gizmos.DrawRay(inStartPos, vector3);
		vector3 = NoUtil.RotateVector(-90f, vector3, inUp);
		Gizmos.DrawRay(inStartPos, vector3);
		if (isFlatLined)
		{
			vector3 = NoUtil.RotateVector(-45f, vector3, inUp);
			Gizmos.DrawRay(inStartPos, vector3);
			vector3 = NoUtil.RotateVector(180f, vector3, inUp);
			Gizmos.DrawRay(inStartPos, vector3);
		}
	}

	public static void DrawArrow(Vector3 inPos, Vector3 inDir, Vector3 inUp, float inHeadSize, float inLength, Color inColor, bool isFlatLined = false)
	{
		Gizmos.color = inColor;
		Gizmos.DrawLine(inPos, inPos + -inDir * inLength);
		Vector3 vector3 = -inDir;
		vector3 = NoUtil.RotateVector(45f, vector3, inUp);
		Gizmos.DrawLine(inPos, inPos + vector3 * inHeadSize);
		vector3 = NoUtil.RotateVector(-90f, vector3, inUp);
		Gizmos.DrawLine(inPos, inPos + vector3 * inHeadSize);
		if (isFlatLined)
		{
			vector3 = NoUtil.RotateVector(-45f, vector3, inUp);
			Gizmos.DrawLine(inPos, inPos + vector3 * inHeadSize);
			vector3 = NoUtil.RotateVector(180f, vector3, inUp);
			Gizmos.DrawLine(inPos, inPos + vector3 * inHeadSize);
		}
	}

	public static void DrawCircle(Vector3 inPos, Vector3 inUp, Vector3 inRight, float inSize, Color inColor, int inCount = 16)
	{
		float single = 360f / (float)inCount;
		Vector3 vector3 = inPos + inUp * inSize;
		Gizmos.color = inColor;
		for (int i = 0; i < inCount; i++)
		{
			inUp = NoUtil.RotateVector(single, inUp, inRight);
			Vector3 vector31 = inPos + inUp * inSize;
			Gizmos.DrawLine(vector3, vector31);
			vector3 = vector31;
		}
	}

	public static void DrawLocator(Vector3 inPos, float inSize)
	{
		NoDebug.DrawLocator(inPos, inSize, Color.grey);
	}

	public static void DrawLocator(Vector3 inPos, float inSize, Color inColor)
	{
		Vector3 vector3 = inPos;
		Gizmos.color = Color.green;
		vector3.y = vector3.y + inSize;
		Gizmos.DrawLine(inPos, vector3);
		vector3.y = vector3.y - inSize;
		Gizmos.color = Color.red;
		vector3.x = vector3.x + inSize;
		Gizmos.DrawLine(inPos, vector3);
		Gizmos.color = inColor;
		inPos.y = inPos.y - inSize;
		Gizmos.DrawLine(vector3, inPos);
		vector3.x = vector3.x - inSize * 2f;
		Gizmos.DrawLine(vector3, inPos);
		inPos.y = inPos.y + inSize * 2f;
		Gizmos.DrawLine(vector3, inPos);
		vector3.x = vector3.x + inSize * 2f;
		Gizmos.DrawLine(vector3, inPos);
		Gizmos.color = Color.white;
	}

	public static void DrawLocator(Transform inTransform, float inSize, Color inColor)
	{
		NoDebug.DrawLocator(inTransform.up, inTransform.right, inTransform.position, inSize, inColor);
	}

	public static void DrawLocator(Vector3 inUp, Vector3 inRight, Vector3 inPos, float inSize, Color inColor)
	{
		Vector3 vector3 = inPos;
		Vector3 vector31 = inPos;
		Gizmos.color = Color.green;
		vector31 = vector3 + inSize * inUp;
		Gizmos.DrawLine(vector3, vector31);
		Gizmos.color = Color.red;
		vector31 = vector3 + inSize * inRight;
		Gizmos.DrawLine(vector3, vector31);
		Gizmos.color = inColor;
		vector3 = inPos + inSize * -inRight;
		vector31 = inPos + inSize * inUp;
		Gizmos.DrawLine(vector3, vector31);
		vector3 = inPos + inSize * inRight;
		Gizmos.DrawLine(vector31, vector3);
		vector31 = inPos + inSize * -inUp;
		Gizmos.DrawLine(vector3, vector31);
		vector3 = inPos + inSize * -inRight;
		Gizmos.DrawLine(vector31, vector3);
		Gizmos.color = Color.white;
	}

	public static void DrawTrajectory(Vector3 inPos, Vector3 inVel, float inTime, Vector3 inGravity, Color inColor, bool inIsDrawPoint, float inPointTime, Color inPointColor, float inPointSize)
	{
		bool flag = false;
		float single = 0.01666f;
		float single1 = 0f;
		int num = (int)(inTime / single);
		Gizmos.color = inColor;
		Vector3 vector3 = inPos;
		Vector3 vector31 = inPos;
		for (int i = 0; i < num; i++)
		{
			inVel = inVel + inGravity * single;
			vector31 = vector3 + inVel * single;
			Gizmos.DrawLine(vector3, vector31);
			vector3 = vector31;
			if (inIsDrawPoint && !flag)
			{
				single1 = single1 + single;
				if (single1 > inPointTime)
				{
					NoDebug.DrawLocator(vector3, inPointSize, inPointColor);
					Gizmos.color = inColor;
					flag = true;
				}
			}
		}
		Gizmos.color = Color.white;
	}

	public static void Log(params object[] inObjects)
	{
		string str = string.Empty;
		for (int i = 0; i < (int)inObjects.Length; i++)
		{
			if (i == (int)inObjects.Length - 1)
			{
				object[] objArray = inObjects;
				int num = i;
				str = string.Concat(str, objArray[num].ToString());
			}
			else
			{
				object[] objArray1 = inObjects;
				int num1 = i;
				string str1 = string.Concat(str, objArray1[num1].ToString());
				str = string.Concat(str1, "  |  ");
			}
		}
		Debug.Log(str);
	}

	public static bool GuiButton(int inWidth, int inHeight, string inContent)
	{
		if (GUILayout.Button(inContent, new GUILayoutOption[] { GUILayout.Width((float)inWidth), GUILayout.Height((float)inHeight) }))
		{
			return true;
		}
		return false;
	}

	public static void GuiBox(int inWidth, int inHeight, string inContent)
	{
		GUILayout.Box(inContent, new GUILayoutOption[] { GUILayout.Width((float)inWidth), GUILayout.Height((float)inHeight) });
	}

	public static GUILayoutOption[] GuiOptionsArray(params GUILayoutOption[] inOptions)
	{
		GUILayoutOption[] gUILayoutOption = new GUILayoutOption[(int)inOptions.Length];
		for (int i = 0; i < (int)inOptions.Length; i++)
		{
			gUILayoutOption[i] = inOptions[i];
		}
		return gUILayoutOption;
	}
}
