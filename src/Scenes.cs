/*
 * What Unity would load from the project's assets: the scenes "Loader" and "Game" and the prefabs
 * under Resources, built in code with only the objects, names and fields that the scripts look up.
 * Art (treads, node handles, sounds, clips) is a blank placeholder object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public static class Scenes
{
	/// <summary>
	/// Half the belt's length: the top run goes from z = +4 to z = -4, and the Surface and push
	/// volumes are kBeltEnd * 2 = 8 deep to match. kEndRadius is the radius of the half circle the
	/// belt turns on at each end.
	/// </summary>
	const float kBeltEnd = 4.0f;
	const float kEndRadius = 0.5f;

	/// <summary>
	/// Each name becomes a child of NoSoundManager holding an AudioSource, which is how
	/// NoSoundManager.Play finds a sound by name; a name missing here gets its warning and no
	/// sound.
	/// </summary>
	static readonly string[] kSounds = {"Ambient", "Button", "Fan", "Hop", "Jump", "LaneChange", "Light", "Point", "Shredded", "Treadmill"};

	public static void Register()
	{
		Host.RegisterScene("Loader", BuildLoader);
		Host.RegisterScene("Game", BuildGame);

		// Each pattern gives the left and right lane directions and pushes, then one two-letter
		// row per entry; FanPush, for example, reverses both lanes and pushes only the left lane
		// forward.
		RegisterPattern("Clear", TreadmillPattern.Type.kClear, TreadmillPattern.Dir.kForward, TreadmillPattern.Dir.kForward, TreadmillPattern.Push.kNone, TreadmillPattern.Push.kNone,
			"--", "--", "--", "--");
		RegisterPattern("SawSwitch", TreadmillPattern.Type.kStandard, TreadmillPattern.Dir.kForward, TreadmillPattern.Dir.kForward, TreadmillPattern.Push.kNone, TreadmillPattern.Push.kNone,
			"S-", "--", "--", "-S", "--", "--");
		RegisterPattern("JumpSaw", TreadmillPattern.Type.kStandard, TreadmillPattern.Dir.kForward, TreadmillPattern.Dir.kForward, TreadmillPattern.Push.kNone, TreadmillPattern.Push.kNone,
			"JN", "SS", "--", "--", "S-", "--");
		RegisterPattern("BlockReverse", TreadmillPattern.Type.kStandard, TreadmillPattern.Dir.kForward, TreadmillPattern.Dir.kReverse, TreadmillPattern.Push.kNone, TreadmillPattern.Push.kNone,
			"B-", "--", "--", "-B", "--", "--");
		RegisterPattern("FanPush", TreadmillPattern.Type.kStandard, TreadmillPattern.Dir.kReverse, TreadmillPattern.Dir.kReverse, TreadmillPattern.Push.kForward, TreadmillPattern.Push.kNone,
			"--", "-N", "-S", "--", "--", "--");

		// Arguments are name, code letter (only "S" changes the build), trigger, jump, collider
		// height and scoring. Saw is a 1-high damaging trigger, Block a 0.8-high solid box, and
		// the two jumps are 0.3-high triggers that differ only in ActorPoints.
		RegisterActor("Saw", "S", true, false, 1.0f, false);
		RegisterActor("Block", "B", false, false, 0.8f, false);
		RegisterActor("Jump", "J", true, true, 0.3f, true);
		RegisterActor("JumpNoPoints", "N", true, true, 0.3f, false);

		Host.RegisterPrefab("Treadmill/TreadLeft", () => new GameObject("TreadLeft"));
		Host.RegisterPrefab("Treadmill/TreadRight", () => new GameObject("TreadRight"));
		Host.RegisterPrefab("NoSplineEndNode", () => new GameObject("NoSplineEndNode"));
		Host.RegisterPrefab("NoSplineMajorNode", () => new GameObject("NoSplineMajorNode"));
		Host.RegisterPrefab("NoSplineMinorNode", () => new GameObject("NoSplineMinorNode"));
	}

	// A row is two letters, left lane then right: - none, S saw, B block, J jump, N jump without points.
	static void RegisterPattern(string inName, TreadmillPattern.Type inType, TreadmillPattern.Dir inLeftDir, TreadmillPattern.Dir inRightDir,
		TreadmillPattern.Push inLeftPush, TreadmillPattern.Push inRightPush, params string[] inRows)
	{
		// The lambda captures the arguments, so each call builds a new pattern object from the
		// same values.
		Host.RegisterPrefab("Patterns/" + inName, () =>
		{
			TreadmillPattern aPattern = new GameObject(inName).AddComponent<TreadmillPattern>();
			aPattern.mType = inType;
			aPattern.mLeftDir = inLeftDir;
			aPattern.mRightDir = inRightDir;
			aPattern.mLeftPush = inLeftPush;
			aPattern.mRightPush = inRightPush;
			aPattern.mRows = new TreadmillPattern.Row[inRows.Length];
			for (int i = 0; i < inRows.Length; ++i)
			{
				aPattern.mRows[i] = new TreadmillPattern.Row();
				// IndexOf turns a letter into its place in "-SBJN", so ActorType must follow that
				// order: - is 0, S 1, B 2, J 3, N 4, and the row "JN" gives left 3 and right 4.
				// Each row needs at least two letters, and a letter outside the set gives -1.
				aPattern.mRows[i].mLeftType = (TreadmillPattern.ActorType)"-SBJN".IndexOf(inRows[i][0]);
				aPattern.mRows[i].mRightType = (TreadmillPattern.ActorType)"-SBJN".IndexOf(inRows[i][1]);
			}
			return aPattern.gameObject;
		});
	}

	static void RegisterActor(string inName, string inCode, bool inIsTrigger, bool inIsJump, float inHeight, bool inIsScoring)
	{
		Host.RegisterPrefab("Actors/" + inName, () =>
		{
			GameObject aGo = new GameObject(inName, typeof(Actor));
			aGo.GetComponent<Actor>().mName = inName;
			if (inIsScoring)
			{
				aGo.AddComponent<ActorPoints>();
			}
			GameObject aCol = Make("Collider", aGo.transform);
			// The centre sits at half the height, so the box stands on the actor's origin: Saw, at
			// height 1, gets centre y 0.5 and spans y 0 to 1. Jump boxes are 0.6 deep, the others
			// 0.3.
			Box(aCol, new Vector3(0.0f, inHeight * 0.5f, 0.0f), new Vector3(0.8f, inHeight, inIsJump ? 0.6f : 0.3f), inIsTrigger);
			// ActorJump goes on a jump collider although it is a trigger, and ActorDamage only on
			// a trigger that is not a jump, so Block's solid box gets neither.
			if (inIsJump)
			{
				aCol.AddComponent<ActorJump>();
			}
			else if (inIsTrigger)
			{
				aCol.AddComponent<ActorDamage>();
			}
			GameObject aVis = Make("Vis", aGo.transform);
			if (inCode == "S")
			{
				Make("Blade", aVis.transform);
				aGo.AddComponent<SawVis>();
			}
			return aGo;
		});
	}

	/// <summary>
	/// SetParent with false keeps the new object's zero local position, so a child starts at its
	/// parent's origin; with no parent the object stays a root.
	/// </summary>
	static GameObject Make(string inName, Transform inParent, params Type[] inComponents)
	{
		GameObject aGo = new GameObject(inName, inComponents);
		if (inParent != null)
		{
			aGo.transform.SetParent(inParent, false);
		}
		return aGo;
	}

	static BoxCollider Box(GameObject inGo, Vector3 inCenter, Vector3 inSize, bool inIsTrigger)
	{
		BoxCollider aBox = inGo.AddComponent<BoxCollider>();
		aBox.center = inCenter;
		aBox.size = inSize;
		aBox.isTrigger = inIsTrigger;
		return aBox;
	}

	/// <summary>
	/// Listing RectTransform makes the GameObject constructor build a RectTransform in place of its
	/// Transform. A null text adds no Text, while string.Empty adds one with empty text.
	/// </summary>
	static GameObject Ui(string inName, Transform inParent, string inText)
	{
		GameObject aGo = Make(inName, inParent, typeof(RectTransform));
		if (inText != null)
		{
			aGo.AddComponent<Text>().text = inText;
		}
		return aGo;
	}

	static AnimationClip Clip(string inName, float inLength, bool inIsLoop, string inEvent, float inEventTime)
	{
		AnimationClip aClip = new AnimationClip();
		aClip.name = inName;
		aClip.length = inLength;
		aClip.loop = inIsLoop;
		if (inEvent != null)
		{
			AnimationEvent aEvent = new AnimationEvent();
			aEvent.functionName = inEvent;
			aEvent.time = inEventTime;
			aClip.AddEvent(aEvent);
		}
		return aClip;
	}

	static void BuildLoader()
	{
		Make("Loader", null, typeof(Loader));

		GameObject aCenter = Make("NoGameCenter", null, typeof(NoGameCenter));
		aCenter.GetComponent<NoGameCenter>().mIsDebug = true;
		// One achievement per score, each a child of NoGameCenter: "25" gives the object name and
		// mID "Score25" and the Android id "ACHIEVEMENT_SCORE_25".
		foreach (string aScore in new string[] {"1", "10", "25", "50", "100"})
		{
			NoAchievement aAchievement = Make("Score" + aScore, aCenter.transform, typeof(NoAchievement)).GetComponent<NoAchievement>();
			aAchievement.mID = "Score" + aScore;
			aAchievement.mAndroidID = "ACHIEVEMENT_SCORE_" + aScore;
		}

		Make("NoAds", null, typeof(NoAds));
		Make("NoChartboost", null, typeof(NoChartboost)).GetComponent<NoChartboost>().mRequestCount = 2;
		Make("NoSocial", null, typeof(NoSocial));
		Make("NoStats", null, typeof(NoStats));
		GameObject aSounds = Make("NoSoundManager", null, typeof(NoSoundManager));
		foreach (string aSound in kSounds)
		{
			Make(aSound, aSounds.transform, typeof(AudioSource));
		}
		Make("NoApple", null, typeof(NoApple));
	}

	static void BuildGame()
	{
		Make("Game", null, typeof(Game), typeof(GameStart), typeof(GameScore), typeof(GameAds), typeof(GameReload));
		Make("NoExit", null, typeof(NoExit));
		Make("Camera", null, typeof(GameCamera)).transform.position = new Vector3(0.0f, 6.0f, -9.0f);

		BuildTreadmill();
		BuildPlayer();
		BuildHud();

		// Beyond both belt ends: the drop, and the shredder below it.
		GameObject aFalls = Make("FallTriggers", null);
		GameObject aShredder = Make("Shredder", null);
		foreach (float aSide in new float[] {-1.0f, 1.0f})
		{
			// With aSide -1 and +1 the fall triggers span z 4.4 to 8.0 on each side, just past the
			// belt end at 4, and y -6 to 3; the blades span z 4.2 to 8.0 and y -6 to -2, inside
			// the lower part of the fall volume.
			Box(Make("FallTrigger", aFalls.transform, typeof(FallTrigger)), new Vector3(0.0f, -1.5f, aSide * 6.2f), new Vector3(6.0f, 9.0f, 3.6f), true);
			Box(Make("Blades", aShredder.transform, typeof(ActorDamage)), new Vector3(0.0f, -4.0f, aSide * 6.1f), new Vector3(6.0f, 4.0f, 3.8f), true);
		}

		string[] aFans = {"FanBackLeft", "FanBackRight", "FanFrontLeft", "FanFrontRight"};
		for (int i = 0; i < aFans.Length; ++i)
		{
			GameObject aFan = Make(aFans[i], null, typeof(PropFan));
			// The cast makes each fan's index its position, so aFans must stay in the order of
			// PropFan.Position.
			aFan.GetComponent<PropFan>().mPosition = (PropFan.Position)i;
			Make("FanBlade", Make("Root", aFan.transform, typeof(Animator)).transform);
		}
		// The inner Make builds the prop and the outer one gives it its child: Light gets VisOn
		// and BackgroundSaw gets Vis.
		Make("VisOn", Make("Light", null, typeof(PropLight)).transform);
		Make("Vis", Make("BackgroundSaw", null, typeof(PropBackgroundSaw)).transform);
	}

	static void BuildTreadmill()
	{
		GameObject aTreadmill = Make("Treadmill", null, typeof(Treadmill));

		// The belt: its top runs from +z to -z, round the end and back underneath.
		System.Collections.Generic.List<Vector3> aPoints = new System.Collections.Generic.List<Vector3>();
		System.Collections.Generic.List<Vector3> aUps = new System.Collections.Generic.List<Vector3>();
		aPoints.Add(new Vector3(0.0f, 0.0f, kBeltEnd));
		aUps.Add(Vector3.up);
		// Seventeen points in all: the start (0, 0, 4), then two straight points and six arc
		// points per half. The first half runs at y 0 through z 3.5 and -3.5, then turns round the
		// centre (0, -0.5, -4), reaching (0, -0.5, -4.5) at i = 3 and (0, -1, -4) at i = 6; the
		// second half mirrors this at y -1, up pointing down, and ends back at (0, 0, 4).
		for (int aHalf = 0; aHalf < 2; ++aHalf)
		{
			float aSign = aHalf == 0 ? 1.0f : -1.0f;
			foreach (float aZ in new float[] {kBeltEnd - 0.5f, 0.5f - kBeltEnd})
			{
				aPoints.Add(new Vector3(0.0f, aHalf == 0 ? 0.0f : -1.0f, aSign * aZ));
				aUps.Add(aSign * Vector3.up);
			}
			for (int i = 1; i <= 6; ++i)
			{
				float aAngle = Mathf.PI * i / 6.0f;
				// aOut is the unit vector from the arc's centre out to the point and also serves
				// as that point's up, so on the turn the up swings from +y round to -y (or back).
				Vector3 aOut = new Vector3(0.0f, aSign * Mathf.Cos(aAngle), -aSign * Mathf.Sin(aAngle));
				aPoints.Add(new Vector3(0.0f, -kEndRadius, -aSign * kBeltEnd) + aOut * kEndRadius);
				aUps.Add(aOut);
			}
		}

		NoLine aLine = Make("Line", aTreadmill.transform).AddComponent<NoLine>();
		aLine.points = aPoints.ToArray();
		for (int i = 0; i < aPoints.Count; ++i)
		{
			// Each point faces the next one; the last has no next, so it reuses the direction from
			// the point before.
			Vector3 aDir = i < aPoints.Count - 1 ? aPoints[i + 1] - aPoints[i] : aPoints[i] - aPoints[i - 1];
			aLine.SetRotationInfo(Quaternion.LookRotation(aDir, aUps[i]), i);
		}
		aLine.UpdateRotations();

		aTreadmill.AddComponent<TreadmillPatternRunner>();
		aTreadmill.AddComponent<TreadmillAttachPoints>();
		aTreadmill.AddComponent<TreadmillSounds>();
		aTreadmill.AddComponent<TreadmillVisTread>();
		aTreadmill.AddComponent<TreadmillVisWheels>();

		// Centre y -0.5 and height 1 put the top at y 0, level with the belt's top run; x spans -1
		// to 1.
		Box(Make("Surface", aTreadmill.transform), new Vector3(0.0f, -0.5f, 0.0f), new Vector3(2.0f, 1.0f, kBeltEnd * 2.0f), false);

		GameObject aPush = Make("PushVolumes", aTreadmill.transform);
		// Each lane is one unit wide, left x -1 to 0 and right 0 to 1, and reaches 3 up from the
		// belt; the player starts at the left lane's centre, x -0.5.
		Box(Make("Left", aPush.transform, typeof(TreadmillPushVolume)), new Vector3(-0.5f, 1.5f, 0.0f), new Vector3(1.0f, 3.0f, kBeltEnd * 2.0f), true);
		Box(Make("Right", aPush.transform, typeof(TreadmillPushVolume)), new Vector3(0.5f, 1.5f, 0.0f), new Vector3(1.0f, 3.0f, kBeltEnd * 2.0f), true);

		GameObject aVis = Make("Vis", aTreadmill.transform);
		foreach (string aWheel in new string[] {"WheelBack", "WheelFront", "WheelSmallBack", "WheelSmallCenter", "WheelSmallFront"})
		{
			Make(aWheel, aVis.transform);
		}
	}

	static void BuildPlayer()
	{
		GameObject aPlayer = Make("Player", null, typeof(Player), typeof(Actor), typeof(Rigidbody), typeof(ActorPhysics), typeof(ActorPush),
			typeof(ActorDeathParticle), typeof(ActorJumpParticles), typeof(ActorBlownPaper));
		aPlayer.GetComponent<Actor>().mName = "Player";
		// The collider is centred 0.25 above the player and is 1 high, so it spans local y -0.25
		// to 0.75, and at y 0.25 its bottom rests on the belt top at y 0.
		aPlayer.transform.position = new Vector3(-0.5f, 0.25f, -0.5f);
		Box(Make("Collider", aPlayer.transform), new Vector3(0.0f, 0.25f, 0.0f), new Vector3(0.4f, 1.0f, 0.4f), false);

		GameObject aVis = Make("Vis", aPlayer.transform);
		Animator aAnimator = Make("Paper", aVis.transform, typeof(Animator), typeof(PlayerClipEvents)).GetComponent<Animator>();
		aAnimator.clips.Add(Clip("Idle", 1.0f, true, null, 0.0f));
		// Run clips loop every 0.5 seconds with OnHop at 0.25, halfway through; the jump and flip
		// events sit at their clip's full length, so they mark the clip's end.
		aAnimator.clips.Add(Clip("RunForward", 0.5f, true, "OnHop", 0.25f));
		aAnimator.clips.Add(Clip("RunBackward", 0.5f, true, "OnHop", 0.25f));
		aAnimator.clips.Add(Clip("JumpLeft", 0.25f, false, "OnJumpLeftEnd", 0.25f));
		aAnimator.clips.Add(Clip("JumpRight", 0.25f, false, "OnJumpRightEnd", 0.25f));
		aAnimator.clips.Add(Clip("FlipForward", 0.8f, false, "OnFlipEnd", 0.8f));
		aAnimator.clips.Add(Clip("FlipBackward", 0.8f, false, "OnFlipEnd", 0.8f));

		foreach (string aParticles in new string[] {"DeathParticles", "FloorDeathParticles", "JumpParticles", "BlownPaperLeft", "BlownPaperRight"})
		{
			Make(aParticles, aVis.transform, typeof(ParticleSystem));
		}
	}

	static void BuildHud()
	{
		GameObject aHud = Make("Hud", null, typeof(Hud), typeof(HudButtons), typeof(HudScore), typeof(HudTap));
		Transform aCanvas = Ui("Canvas", aHud.transform, null).transform;
		Transform aButtons = Ui("Buttons", aCanvas, null).transform;
		foreach (string aName in new string[] {"GC", "More", "Play", "Share"})
		{
			Ui(aName, aButtons, null).AddComponent<Button>();
		}
		// Share must already exist: Find looks for it among the children made by the loop above,
		// and a null result would make these two objects roots.
		Ui("ShareApple", aButtons.Find("Share"), null);
		Ui("ShareAndroid", aButtons.Find("Share"), null);
		Ui("Best", aCanvas, string.Empty);
		Ui("Score", aCanvas, string.Empty);
		Ui("ScoreMessage", aCanvas, string.Empty);
		Ui("Tap", aCanvas, "TAP TO SWITCH LANES");
	}
}
