/*
 * Holds one serialized obstacle pattern: a belt direction and a push for each side, plus rows of
 * actor types, with one row consumed per attach-point loop. SetGuiColor sets GUI.color for an
 * actor type.
 */
using UnityEngine;
using System;

public class TreadmillPattern : MonoBehaviour
{
	/// <summary>
	/// Pool keys are indexed by (int)ActorType, so their order must match the enum. kNone maps to
	/// the first entry, and the runner never looks that entry up.
	/// </summary>
	public static readonly string[] kActorTypeKeys = {string.Empty, "Saw", "Block", "Jump", "JumpNoPoints"};
	
	public enum Dir
	{
		kForward,
		kReverse
	}
	
	public enum Type
	{
		kStandard,
		kClear,
		kDebug
	}
	
	public enum Push
	{
		kNone,
		kForward,
		kReverse
	}
	
	public enum ActorType
	{
		kNone,
		kSaw,
		kBlock,
		kJump,
		kJumpNo
	}
	
	[Serializable]
	public class Row
	{
		public ActorType mLeftType;
		public ActorType mRightType;
	}
	
	public Dir mLeftDir;
	public Dir mRightDir;
	
	public Push mLeftPush;
	public Push mRightPush;
	
	public Type mType;
	public Row[] mRows;
	
	public void SetGuiColor(ActorType inType)
	{
		switch (inType)
		{
		case ActorType.kNone:
			GUI.color = NoUtil.GetColor(128, 128, 128, 255);
			break;
		case ActorType.kBlock:
			GUI.color = NoUtil.GetColor(64, 64, 64, 255);
			break;
		case ActorType.kSaw:
			GUI.color = Color.red;
			break;
		case ActorType.kJump:
			GUI.color = Color.green;
			break;
		case ActorType.kJumpNo:
			GUI.color = NoUtil.GetColor(0, 128, 0, 255);
			break;
		}
	}
}
