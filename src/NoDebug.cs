/*
 * Static helpers for visual debugging: gizmo arrows, circles, locators and a projectile path, plus
 * a joined log line and fixed-size IMGUI controls. The drawing methods set Gizmos.color, so they
 * belong where gizmos are drawn, such as OnDrawGizmos. Some of them reset the color to white
 * afterwards. Every rotation goes through NoUtil.RotateVector about a caller-given axis.
 */
using System;
using UnityEngine;

public class NoDebug
{
	public static float sDebugLineWidths = 1f;

	public static void DrawArrow(Vector3 inStartPos, Vector3 inEndPos, Vector3 inUp, float inHeadSize, Color inColor, bool isFlatLined = false)
	{
		Gizmos.color = inColor;
		Gizmos.DrawLine(inStartPos, inEndPos);
		// Unit direction from start toward end, scaled to head length; the barbs are drawn from
		// inStartPos angled toward the end, so the arrow's tip sits at the start point.
		Vector3 headRay = Vector3.Normalize(inStartPos - inEndPos) * -inHeadSize;
		headRay = NoUtil.RotateVector(45f, headRay, inUp);
		Gizmos.DrawRay(inStartPos, headRay);
		// Rotating the +45 barb by -90 gives the mirrored -45 barb.
		headRay = NoUtil.RotateVector(-90f, headRay, inUp);
		Gizmos.DrawRay(inStartPos, headRay);
		if (isFlatLined)
		{
			// From -45, a further -45 reaches -90 and then 180 reaches +90, drawing a crossbar
			// perpendicular to the shaft.
			headRay = NoUtil.RotateVector(-45f, headRay, inUp);
			Gizmos.DrawRay(inStartPos, headRay);
			headRay = NoUtil.RotateVector(180f, headRay, inUp);
			Gizmos.DrawRay(inStartPos, headRay);
		}
	}

	public static void DrawArrow(Vector3 inPos, Vector3 inDir, Vector3 inUp, float inHeadSize, float inLength, Color inColor, bool isFlatLined = false)
	{
		Gizmos.color = inColor;
		// The shaft runs backward from inPos along -inDir for inLength, so inPos is the tip and
		// inDir is the direction the arrow points.
		Gizmos.DrawLine(inPos, inPos + -inDir * inLength);
		Vector3 headDir = -inDir;
		headDir = NoUtil.RotateVector(45f, headDir, inUp);
		Gizmos.DrawLine(inPos, inPos + headDir * inHeadSize);
		headDir = NoUtil.RotateVector(-90f, headDir, inUp);
		Gizmos.DrawLine(inPos, inPos + headDir * inHeadSize);
		if (isFlatLined)
		{
			headDir = NoUtil.RotateVector(-45f, headDir, inUp);
			Gizmos.DrawLine(inPos, inPos + headDir * inHeadSize);
			headDir = NoUtil.RotateVector(180f, headDir, inUp);
			Gizmos.DrawLine(inPos, inPos + headDir * inHeadSize);
		}
	}

	public static void DrawCircle(Vector3 inPos, Vector3 inUp, Vector3 inRight, float inSize, Color inColor, int inCount = 16)
	{
		// inCount 16 gives 22.5 degree steps and inCount 0 draws nothing; inUp spins about
		// inRight, so the circle lies in the plane perpendicular to inRight.
		float angleStep = 360f / inCount;
		Vector3 lastPos = inPos + inUp * inSize;
		Gizmos.color = inColor;
		for (int i = 0; i < inCount; i++)
		{
			inUp = NoUtil.RotateVector(angleStep, inUp, inRight);
			Vector3 nextPos = inPos + inUp * inSize;
			Gizmos.DrawLine(lastPos, nextPos);
			lastPos = nextPos;
		}
	}

	public static void DrawLocator(Vector3 inPos, float inSize)
	{
		NoDebug.DrawLocator(inPos, inSize, Color.grey);
	}

	public static void DrawLocator(Vector3 inPos, float inSize, Color inColor)
	{
		// Draws a green up line and a red right line, then a diamond in inColor through the points
		// inSize away along plus and minus x and y, using world axes.
		Vector3 corner = inPos;
		Gizmos.color = Color.green;
		corner.y = corner.y + inSize;
		Gizmos.DrawLine(inPos, corner);
		corner.y = corner.y - inSize;
		Gizmos.color = Color.red;
		corner.x = corner.x + inSize;
		Gizmos.DrawLine(inPos, corner);
		Gizmos.color = inColor;
		inPos.y = inPos.y - inSize;
		Gizmos.DrawLine(corner, inPos);
		corner.x = corner.x - inSize * 2f;
		Gizmos.DrawLine(corner, inPos);
		inPos.y = inPos.y + inSize * 2f;
		Gizmos.DrawLine(corner, inPos);
		corner.x = corner.x + inSize * 2f;
		Gizmos.DrawLine(corner, inPos);
		Gizmos.color = Color.white;
	}

	public static void DrawLocator(Transform inTransform, float inSize, Color inColor)
	{
		NoDebug.DrawLocator(inTransform.up, inTransform.right, inTransform.position, inSize, inColor);
	}

	/// <summary>
	/// Same shape as the world-axis locator, but laid out along the given up and right vectors.
	/// </summary>
	public static void DrawLocator(Vector3 inUp, Vector3 inRight, Vector3 inPos, float inSize, Color inColor)
	{
		Vector3 a = inPos;
		Vector3 b = inPos;
		Gizmos.color = Color.green;
		b = a + inSize * inUp;
		Gizmos.DrawLine(a, b);
		Gizmos.color = Color.red;
		b = a + inSize * inRight;
		Gizmos.DrawLine(a, b);
		Gizmos.color = inColor;
		a = inPos + inSize * -inRight;
		b = inPos + inSize * inUp;
		Gizmos.DrawLine(a, b);
		a = inPos + inSize * inRight;
		Gizmos.DrawLine(b, a);
		b = inPos + inSize * -inUp;
		Gizmos.DrawLine(a, b);
		a = inPos + inSize * -inRight;
		Gizmos.DrawLine(b, a);
		Gizmos.color = Color.white;
	}

	public static void DrawTrajectory(Vector3 inPos, Vector3 inVel, float inTime, Vector3 inGravity, Color inColor, bool inIsDrawPoint, float inPointTime, Color inPointColor, float inPointSize)
	{
		bool isPointDrawn = false;
		// A fixed step of about one 60 Hz frame; for example, inTime 1 gives (int)(1 / 0.01666) =
		// 60 steps.
		float step = 0.01666f;
		float time = 0f;
		int stepCount = (int)(inTime / step);
		Gizmos.color = inColor;
		Vector3 pos = inPos;
		Vector3 nextPos = inPos;
		for (int i = 0; i < stepCount; i++)
		{
			// Velocity is updated before position, so the drawn path is a stepped approximation of
			// the exact parabola.
			inVel = inVel + inGravity * step;
			nextPos = pos + inVel * step;
			Gizmos.DrawLine(pos, nextPos);
			pos = nextPos;
			if (inIsDrawPoint && !isPointDrawn)
			{
				time = time + step;
				// The marker goes at the first step past inPointTime, and is drawn at most once.
				if (time > inPointTime)
				{
					NoDebug.DrawLocator(pos, inPointSize, inPointColor);
					// DrawLocator leaves the color white, so the path color is restored here.
					Gizmos.color = inColor;
					isPointDrawn = true;
				}
			}
		}
		Gizmos.color = Color.white;
	}

	public static void Log(params object[] inObjects)
	{
		string message = string.Empty;
		for (int i = 0; i < inObjects.Length; i++)
		{
			// Items are joined with "  |  " with no separator after the last; an empty array logs
			// an empty string, and a null item throws on ToString.
			if (i == inObjects.Length - 1)
			{
				message = string.Concat(message, inObjects[i].ToString());
			}
			else
			{
				message = string.Concat(message, inObjects[i].ToString(), "  |  ");
			}
		}
		Debug.Log(message);
	}

	public static bool GuiButton(int inWidth, int inHeight, string inContent)
	{
		if (GUILayout.Button(inContent, new GUILayoutOption[] { GUILayout.Width(inWidth), GUILayout.Height(inHeight) }))
		{
			return true;
		}
		return false;
	}

	public static void GuiBox(int inWidth, int inHeight, string inContent)
	{
		GUILayout.Box(inContent, new GUILayoutOption[] { GUILayout.Width(inWidth), GUILayout.Height(inHeight) });
	}

	public static GUILayoutOption[] GuiOptionsArray(params GUILayoutOption[] inOptions)
	{
		// Copies into a new array, so later changes to the caller's array don't affect the result.
		GUILayoutOption[] options = new GUILayoutOption[inOptions.Length];
		for (int i = 0; i < inOptions.Length; i++)
		{
			options[i] = inOptions[i];
		}
		return options;
	}
}
