/*
 * Exercises the toolkit components one at a time inside a loaded scene: lines and points along
 * them, splines, warble, swipe and tilt input, utility maths, debug drawing, XML and file I/O, the
 * SPH fluid and the service wrappers. Gizmo drawings and printed lines are read back to check what
 * each call produced. File tests run inside a throwaway Assets folder, so relative paths land
 * there.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Dir = NoSwipe.SwipeDir;
using Repeat = NoLinePointMover.Repeat;

public class ToolkitTests
{
	static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

	/// <summary>
	/// Vectors count as equal within 2e-3. On failure the actual x, y and z are shown.
	/// </summary>
	static void Near(Vector3 inExpected, Vector3 inActual) { Assert.True(Vector3.Distance(inExpected, inActual) < 2e-3f, inActual.x + " " + inActual.y + " " + inActual.z); }

	// The Loader scene: services up, Game half a second away.
	static void World(bool inIsEditor = false) { Play.Start(); Host.Step(); Host.editor = inIsEditor; }

	static Drawing[] Drawn(string inKind) { return Gizmos.drawn.Where(d => d.kind == inKind).ToArray(); }

	/// <summary>
	/// Returns only what inDraw added, by skipping the drawings that were already listed.
	/// </summary>
	static Drawing[] Draw(Action inDraw) { int n = Gizmos.drawn.Count; inDraw(); return Gizmos.drawn.Skip(n).ToArray(); }

	// Runs in a fresh current directory holding Assets/inDir.
	static void InAssets(string inDir, Action inTest)
	{
		string aOld = Directory.GetCurrentDirectory(), aPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(Path.Combine(aPath, "Assets", inDir));
		Directory.SetCurrentDirectory(aPath);
		// The finally restores the old directory and deletes the temporary one even when the test
		// fails.
		try { inTest(); }
		finally { Directory.SetCurrentDirectory(aOld); Directory.Delete(aPath, true); }
	}

	[Fact]
	public void LineMeasuresRotatesAndFollowsItsTransform()
	{
		World();
		NoLine aLine = NoLine.Create("Line", NoLine.CombinePoints(new[] { V(0, 0, 0), V(0, 0, 1) }, new[] { V(0, 0, 1), V(0, 0, 3) }));
		// The two segments share (0,0,1), which appears only once, so the three points lie at
		// distances 0, 1 and 3.
		Assert.Equal(new[] { 0f, 1f, 3f }, aLine.distances.Select(d => (float)Math.Round(d, 3)));
		Near(V(0, 0, 2), NoLine.GetClosestPoint(aLine, V(1, 0, 2), out float aDistance));
		// From (1,0,2) the closest point is (0,0,2). The out value is its distance along the line,
		// 2, not the 1 to the query point.
		Assert.Equal(2f, aDistance, 3);
		Near(V(0, 0, 0.5f), NoLine.GetClosestPoint(aLine, V(0, 1, 0.5f)));
		// Set out of order, the infos still run along the line.
		aLine.SetRotationInfo(Quaternion.Euler(0, 0, 90), 2);
		aLine.SetRotationInfo(Quaternion.identity, 0);
		aLine.SetRotationInfo(Quaternion.identity, 3);
		aLine.UpdateRotations();
		Near(V(-0.5f, 0.866f, 0), aLine.GetRotation(2f) * Vector3.up);
		Near(V(-0.966f, 0.259f, 0), aLine.GetRotation(2.5f, true) * Vector3.up);
		int aMoves = 0;
		aLine.HandleLineMoved += () => aMoves++;
		aLine.transform.position = V(1, 0, 0);
		Host.Step();
		// Moving the transform one unit in x shifts the world points, so the end (0,0,3) becomes
		// (1,0,3).
		Near(V(1, 0, 3), aLine.lastPoint);
		aLine.transform.rotation = Quaternion.Euler(0, 90, 0);
		Host.Step();
		Assert.Equal(2, aMoves);
		// The 90 degree turn about y maps local (0,0,3) to (3,0,0), and adding the offset gives
		// (4,0,0). Each of the two changed frames raised HandleLineMoved once.
		Near(V(4, 0, 0), aLine.lastPoint);
		Near(Vector3.right, aLine.GetRotation(0.5f) * Vector3.forward);
	}

	[Fact]
	public void LinePointTranslatesAndFollowsItsLine()
	{
		World();
		NoLine aLine = NoLine.Create("Line", new[] { V(0, 0, 0), V(0, 0, 2), V(2, 0, 2) });
		NoLinePoint aPoint = NoLinePoint.Create("Point", aLine);
		Host.Step();
		Near(Vector3.forward, aPoint.dir);
		aPoint.TranslateAlongLine(3f);
		// The line is 4 long. Going 3 along it passes the corner at (0,0,2) and ends one unit to
		// the right, at 75 percent.
		Near(V(1, 0, 2), aPoint.transform.position);
		Near(Vector3.right, aPoint.dir);
		Assert.Equal(0.75f, aPoint.mPercent, 3);
		Near(V(-0.5f, 0, 0.5f), aPoint.GetNormal(Vector3.up));
		aPoint.TranslatePercentOfLine(0.25f);
		// TranslatePercentOfLine sets the place outright: 25 percent of 4 is distance 1, not a
		// step on from 3.
		Near(V(0, 0, 1), aPoint.pos);
		aPoint.TranslateAlongLine(9f);
		// TranslateAlongLine is relative and stops at the end, keeping the last segment's
		// direction.
		Assert.True(aPoint.isAtEnd);
		Near(Vector3.right, aPoint.dir);
		aPoint.Reset();
		Assert.True(aPoint.isAtStart);
		aPoint.TranslateAlongLine(3f);
		int aMoves = 0;
		aPoint.HandleMove += () => aMoves++;
		aLine.transform.position = V(0, 1, 0);
		Host.Step();
		// A one-unit rise of the line carries the point at (1,0,2) to (1,1,2) on the next frame.
		Near(V(1, 1, 2), aPoint.transform.position);
		// Created points follow a line move once, and a destroyed one no more.
		Assert.Equal(1, aMoves);
		UnityEngine.Object.Destroy(aPoint.gameObject);
		Host.Step();
		aLine.transform.position = V(0, 2, 0);
		Host.Step();
		Assert.Equal(1, aMoves);
	}

	static NoLinePointMover Mover(NoLine inLine, float inVel, Repeat inRepeat)
	{
		NoLinePointMover aMover = new GameObject("Mover").AddComponent<NoLinePointMover>();
		// Only the line, velocity and repeat mode are set here, and the test relies on the
		// following host frames to move it.
		aMover.mLinePoint.line = inLine;
		aMover.mVel = inVel;
		aMover.mRepeat = inRepeat;
		return aMover;
	}

	[Fact]
	public void LinePointMoverLoopsBothWaysAndHoldsWithOverage()
	{
		World();
		NoLine aLine = NoLine.Create("Line", new[] { V(0, 0, 0), V(0, 0, 4) });
		int aFwdEnds = 0, aBackEnds = 0;
		float aOverage = -1f;
		NoLinePointMover aFwd = Mover(aLine, 60f, Repeat.kLoop), aBack = Mover(aLine, -60f, Repeat.kLoop), aHold = Mover(aLine, 90f, Repeat.kHold);
		aFwd.HandleEndOfLine += () => aFwdEnds++;
		aBack.HandleEndOfLine += () => aBackEnds++;
		aHold.HandleEndOfLineWithOverage += o => aOverage = o;
		for (int i = 0; i < 6; ++i) Host.Step();
		Assert.Equal(1, aFwdEnds);
		Assert.Equal(1f, aFwd.mLinePoint.distance, 3);
		Assert.Equal(2, aBackEnds);
		Assert.Equal(3f, aBack.mLinePoint.distance, 3);
		Assert.Equal(0.5f, aOverage, 3);
		Assert.Equal(Repeat.kStop, aHold.mRepeat);
	}

	static NoSpline Spline(string inName, params Vector3[] inHandles)
	{
		NoSpline aSpline = NoSpline.CreateSplineGameObject(inName, 3);
		// Children 0 to 3 are the four handles, set in order.
		for (int i = 0; i < 4; ++i) aSpline.transform.GetChild(i).position = inHandles[i];
		return aSpline;
	}

	[Fact]
	public void SplinesSampleTheirHandlesIntoLines()
	{
		World(true);
		NoSpline aA = Spline("A", V(0, 0, 0), V(0, 1, 0), V(1, 1, 0), V(1, 0, 0));
		Vector3[] aPoints = aA.GetPoints(false);
		Assert.Equal(3, aPoints.Length);
		// With control points (0,0,0), (0,1,0), (1,1,0) and (1,0,0), the cubic at t 0.5 is
		// 0.375*(0,1,0) + 0.375*(1,1,0) + 0.125*(1,0,0) = (0.5,0.75,0).
		Near(V(0.5f, 0.75f, 0), aPoints[1]);
		// Passing true gives 2 of the 3 samples, still starting at handle0.
		Assert.Equal(2, aA.GetPoints(true).Length);
		aA.SetHandles(aA.handle3, aA.handle2, aA.handle1, aA.handle0);
		Near(V(1, 0, 0), aA.GetPoints(true)[0]);
		NoSplineToLine aToLine = new GameObject("ToLine").AddComponent<NoSplineToLine>();
		aToLine.mSplines = new[] { aA, Spline("B", V(0, 0, 0), V(0, -1, 0), V(-1, -1, 0), V(-1, 0, 0)) };
		aToLine.mLine = new GameObject("Line").AddComponent<NoLine>();
		Host.Step();
		// Reversed, A ends at (0,0,0), where B starts. The joined line has 5 points and ends at
		// B's last handle, (-1,0,0).
		Assert.Equal(5, aToLine.mLine.points.Length);
		Near(V(-1, 0, 0), aToLine.mLine.lastPoint);

		NoMultiSpline aMulti = new GameObject("Multi").AddComponent<NoMultiSpline>();
		aMulti.mSteps = 3;
		aMulti.CreateNode();
		aMulti.CreateNode();
		Assert.Equal(7, aMulti.handles.Length);
		// Neighbouring splines share the joining handle, so two nodes give 4 + 3 = 7 handles.
		Assert.Same(aMulti.splines[1].handle0, aMulti.splines[0].handle3);
		Assert.Equal(5, aMulti.line.points.Length);
		Near(V(0, 0, 2), aMulti.line.lastPoint);
		aMulti.splines[1].handle3.position = V(0, 1, 2);
		aMulti.UpdateLine();
		Near(V(0, 1, 2), aMulti.line.lastPoint);
		aMulti.DestroySpline(aMulti.splines[1]);
		Assert.Equal(3, aMulti.line.points.Length);
		Near(V(0, 0, 1), aMulti.line.lastPoint);
		aMulti.DestroySpline(aMulti.splines[0]);
		// Destroying the last spline leaves no line. The == null check is used because it also
		// sees destroyed Unity objects.
		Assert.True(aMulti.line == null);
	}

	[Fact]
	public void WarbleGivesHeightsAndResetsToNewRanges()
	{
		World();
		NoWarble aWarble = new NoWarble(new NoRange(2f, 2f), new NoRange(1f, 1f), 0f);
		// Both ranges have equal ends, so the wave is fixed. GetHeight keeps time, so the two
		// calls with 1 read times 1 and 2: near 1 at the first, then near 0 again.
		Assert.InRange(aWarble.GetHeight(0f), 0f, 0.05f);
		Assert.InRange(aWarble.GetHeight(1f), 0.95f, 1f);
		Assert.InRange(aWarble.GetHeight(1f), 0.01f, 0.1f);
		aWarble.heightRange = new NoRange(3f, 3f);
		// Reset starts time over with the new range, so time 1 now gives a height near 3.
		aWarble.Reset();
		Assert.InRange(aWarble.GetHeight(1f), 2.8f, 3f);
	}

	static void Swipe(Dir inDir, params string[] inCommands)
	{
		Play.Type(inCommands);
		Assert.Equal(inDir, NoSwipe.sInstance.swipeDir);
	}

	[Fact]
	public void SwipeAndTiltReadThePlayersInput()
	{
		World();
		NoSwipe.Create();
		NoTilt aTilt = new GameObject("Tilt").AddComponent<NoTilt>();
		// A 5-pixel move after the press is too small to count as a swipe.
		Swipe(Dir.kNone, "mouse 360 640", "press", "mouse 365 645");
		Swipe(Dir.kUp, "mouse 360 900");
		Swipe(Dir.kLeftUp, "mouse 100 900");
		Swipe(Dir.kRight, "mouse 700 640");
		// Releasing clears the direction, and moving without a press gives none.
		Swipe(Dir.kNone, "release", "mouse 340 100");
		Swipe(Dir.kUp, "press", "mouse 360 1000");
		Host.acceleration = V(0.3f, -0.2f, -0.9f);
		Host.Step();
		Host.acceleration = V(0, 0, -1);
		// The tilt keeps the value read on the frame, not the one set afterwards without a step.
		Near(V(0.3f, -0.2f, -0.9f), aTilt.acceleration);
		Host.editor = true;
		Play.Type("mouse 540 320");
		// In the editor, the tilt comes from the mouse position instead.
		Near(V(0.5f, -0.5f, 0.5f), aTilt.acceleration);
	}

	[Fact]
	public void UtilShakesMapsUvsStampsBlendsAndFormats()
	{
		Play.Start();
		Transform aT = new GameObject("T").transform;
		NoUtil.Shake(1f, 0f, 2f, 0.25f, aT, V(1, 1, 1));
		float b = Mathfx.Bounce(0.25f);
		// The base (1,1,1) is offset by Mathfx.Bounce(0.25) in x and twice that in z, while y
		// stays put.
		Near(V(1 + b, 1, 1 + 2 * b), aT.position);
		NoUtil.Shake(1f, 1f, 1f, 1f, aT, V(1, 1, 1));
		Near(V(1, 1, 1), aT.position);
		Mesh aMesh = new Mesh { vertices = new[] { V(0, 0, 0), V(2, 0, 0), V(2, 0, 2), V(0, 0, 2) }, uv = new[] { Vector2.zero, Vector2.right, Vector2.one, Vector2.up }, triangles = new[] { 0, 1, 2, 0, 2, 3 } };
		aT.position = V(10, 0, 0);
		// The quad spans 2 by 2 in x and z. The uv (0.25,0.75) is local (0.5,0,1.5), and then the
		// position (10,0,0) is added.
		Near(V(10.5f, 0, 1.5f), NoUtil.GetUVWorldPos(aMesh, aT, 0.25f, 0.75f));
		Color aBlue = new Color(0, 0, 1);
		Color[] aTexture = new Color[6], aStamp = { new Color(1, 0, 0, 0.5f), Color.green, aBlue, Color.white };
		NoUtil.StampTextureColors(ref aTexture, 3, 2, ref aStamp, 2, 2, 1, 0);
		// A 2x2 stamp at column 1 of a 3x2 texture fills indices 1, 2, 4 and 5. Half-transparent
		// red over a clear pixel becomes (0.5,0,0,0.5).
		Assert.Equal(new[] { default(Color), new Color(0.5f, 0, 0, 0.5f), Color.green, default(Color), aBlue, Color.white }, aTexture);
		// Clipped at the right edge, each row still reads its own stamp row.
		aTexture = new Color[6];
		NoUtil.StampTextureColors(ref aTexture, 3, 2, ref aStamp, 2, 2, 2, 0);
		// At column 2 only the stamp's first column fits, landing at indices 2 and 5 from stamp
		// entries 0 and 2.
		Assert.Equal(new[] { default(Color), default(Color), new Color(0.5f, 0, 0, 0.5f), default(Color), default(Color), aBlue }, aTexture);
		Color[] aGradient = { Color.red, Color.green, aBlue };
		// Three stops split the range 0 to 1 in halves, so 0.25 lies midway from red to green.
		Assert.Equal(new Color(0.5f, 0.5f, 0, 1), NoUtil.GetColor(aGradient, 0.25f));
		Assert.Equal(aBlue, NoUtil.GetColor(aGradient, 1f));
		// Distance 2 covers the first segment, 1 long, and one unit of the second, reaching
		// (1,0,1).
		Near(V(1, 0, 1), NoUtil.GetPointAlongLine(new[] { V(0, 0, 0), V(0, 0, 1), V(2, 0, 1) }, 2f));
		Assert.Equal("2,000,000,000", NoUtil.GetComaSeperatedValue("2000000000"));
		Assert.Equal(new[] { "3.14", "2.5" }, new[] { NoUtil.GetFloatString(3.14159f, 2), NoUtil.GetFloatString(2.5f, 1) });
		Transform aAbove = new GameObject("Above").transform;
		aAbove.position = V(10, 1, 0);
		// Seen from (10,0,0), the other point is straight up, at 90 degrees.
		Assert.Equal(90f, NoUtil.GetAngleBetweenTwoPoints(aT, aAbove), 3);
	}

	[Fact]
	public void DebugDrawsShapesAndLogs()
	{
		World();
		Drawing[] aArrow = Draw(() => NoDebug.DrawArrow(V(0, 0, 0), V(0, 0, 2), Vector3.up, 0.5f, Color.red, true));
		// With the final flag set, the arrow is a shaft and four head rays, each ray 0.5 long.
		Assert.Equal("Line Ray Ray Ray Ray", string.Join(" ", aArrow.Select(d => d.kind)));
		Assert.All(aArrow.Skip(1), d => Assert.Equal(0.5f, (d.end - d.start).magnitude, 3));
		// This overload takes a shaft length of 2 and draws two head rays of 0.5.
		Assert.Equal(new[] { 2f, 0.5f, 0.5f }, Draw(() => NoDebug.DrawArrow(V(0, 0, 0), Vector3.forward, Vector3.up, 0.5f, 2f, Color.red)).Select(d => (float)Math.Round((d.end - d.start).magnitude, 3)));
		Drawing[] aCircle = Draw(() => NoDebug.DrawCircle(V(1, 0, 0), Vector3.up, Vector3.forward, 2f, Color.green, 8));
		Assert.Equal(8, aCircle.Length);
		// Eight segments, each ending on the circle of radius 2 around (1,0,0).
		Assert.All(aCircle, d => Assert.Equal(2f, (d.end - V(1, 0, 0)).magnitude, 3));
		Drawing[] aLocator = Draw(() => NoDebug.DrawLocator(V(0, 0, 0), 0.5f));
		Assert.Equal(new[] { Color.green, Color.red, Color.grey, Color.grey, Color.grey, Color.grey }, aLocator.Select(d => d.color));
		Color aBlue = new Color(0, 0, 1), aYellow = new Color(1, 1, 0);
		Drawing[] aPath = Draw(() => NoDebug.DrawTrajectory(V(0, 0, 0), V(1, 0, 0), 0.5f, V(0, -10, 0), aBlue, true, 0.25f, aYellow, 0.1f));
		Assert.Equal(4, aPath.Count(d => d.color.Equals(aYellow)));
		// The trajectory comes out as 30 blue drawings plus 4 yellow ones.
		Assert.Equal(30, aPath.Count(d => d.color.Equals(aBlue)));
		Near(V(0.4998f, -1.2906f, 0), aPath.Last().end);
		NoDebug.Log("a", 1, 2.5f);
		// Log joins its arguments with a spaced bar and prints them as one line.
		Assert.Equal("a  |  1  |  2.5", Play.Lines.Last());
		new GameObject("Pattern").AddComponent<TreadmillPattern>().SetGuiColor(TreadmillPattern.ActorType.kJumpNo);
		// SetGuiColor sets GUI.color from the actor type.
		Assert.Equal("RGBA(0.000, 0.502, 0.000, 1.000)", GUI.color.ToString());
	}

	[Fact]
	public void XmlAndFileReadAndWriteTextUnderAssets()
	{
		Play.Start();
		InAssets("Data", () =>
		{
			NoFile.SaveTextFile("Data/", "a.xml", "<r><n>one</n><n>two</n></r>", false);
			// Saving with false does not replace an existing file, as the two n nodes read back
			// show. Saving with true does replace it.
			NoFile.SaveTextFile("Data/", "a.xml", "<r/>", false);
			System.Xml.XmlDocument aXml = NoXML.GetXml(NoFile.LoadTextFile("Data/", "a.xml"));
			Assert.Equal("one", NoXML.GetXmlNodeString("n", aXml));
			Assert.Equal(2, NoXML.GetXmlNodeList("n", aXml).Count);
			Assert.Equal("", NoXML.GetXmlNodeString("m", aXml));
			// Unclosed XML gives null. A missing node gives an empty string, and so does a missing
			// file.
			Assert.Null(NoXML.GetXml("<r>"));
			NoFile.SaveTextFile("Data/", "a.xml", "<r/>", true);
			Assert.Equal("<r/>", NoFile.LoadTextFile("Data/", "a.xml"));
			Assert.Equal("", NoFile.LoadTextFile("Data/", "b.xml"));
		});
	}

	[Fact]
	public void SphSimulationStepsSavesLoadsAndBakes()
	{
		World(true);
		InAssets("SaveDir/Bake", () =>
		{
			NoSphSimulation aSim = new GameObject("Sim").AddComponent<NoSphSimulation>();
			Animation aAnimation = aSim.gameObject.AddComponent<Animation>();
			aAnimation.clip = new AnimationClip { name = "Fluid" };
			aSim.Init();
			aSim.AddParticles();
			aSim.Step();
			aSim.SaveInitialState();
			// SaveInitialState writes to Assets/SaveDir/InitialState, inside the temporary folder.
			string aSaved = File.ReadAllText("Assets/SaveDir/InitialState");
			Host.Step();
			float aY = Drawn("WireSphere").Average(d => d.start.y);
			aSim.BakeFrame();
			aSim.Step();
			aSim.BakeFrame();
			Host.Step();
			Drawing[] aSpheres = Drawn("WireSphere");
			Assert.Equal(500, aSpheres.Length);
			// After a further simulation step, 500 spheres are drawn with a lower mean height than
			// before, so the particles fell.
			Assert.True(aSpheres.Average(d => d.start.y) < aY);
			Hashtable aBake = (Hashtable)NoJSON.JSONDecode(File.ReadAllText("Assets/SaveDir/Bake/Bake1"));
			// Bake1 holds the baked frame as JSON, with the x of particle 0 stored as a string
			// under key 0X.
			Assert.Equal(aSpheres[0].start.x.ToString(), aBake["0X"]);
			// Each BakeFrame advances the Fluid clip by 1/30 s, so two bakes reach 2/30.
			Assert.Equal(2f / 30f, aAnimation["Fluid"].time, 4);
			aSim.LoadInitialState();
			aSim.SaveInitialState();
			// Loading the saved state and then saving again writes identical text.
			Assert.Equal(aSaved, File.ReadAllText("Assets/SaveDir/InitialState"));
		});
	}

	[Fact]
	public void SphSourceEmitsParticlesIntoItsBoxOnceInitialised()
	{
		World(true);
		NoSphSource aSource = new GameObject("Source").AddComponent<NoSphSource>();
		Host.Step();
		Assert.Empty(Drawn("WireSphere"));
		aSource.Init(5f, 5f);
		Host.Step();
		Drawing[] aFirst = Drawn("WireSphere");
		// After Init(5, 5) the drawn spheres grow by 21 per frame, with heights spread over 0.1 to
		// 0.6.
		Assert.Equal(21, aFirst.Length);
		Assert.InRange(aFirst.Max(d => d.start.y) - aFirst.Min(d => d.start.y), 0.1f, 0.6f);
		Host.Step();
		Assert.Equal(42, Drawn("WireSphere").Length);
		Assert.True(Drawn("WireSphere")[0].start.x > aFirst[0].start.x);
		for (int i = 0; i < 6; ++i) Host.Step();
		// Several frames later, every particle still lies within x of plus or minus 2.75.
		Assert.All(Drawn("WireSphere"), d => Assert.InRange(d.start.x, -2.75f, 2.75f));
	}

	[Fact]
	public void GameCenterButtonsAndSignOutOnResume()
	{
		Play.ToGame();
		NoGameCenter aCenter = NoGameCenter.sInstance;
		int aSignOuts = 0;
		aCenter.HandleSignOut += () => aSignOuts++;
		new GameObject("Ach").AddComponent<NoGameCenterAchievementButton>();
		new GameObject("Board").AddComponent<NoGameCenterLeaderboardButton>().SetName("BOARD");
		new GameObject("Later").AddComponent<NoGameCenterLeaderboardButton>().mTriggerDelay = 0.5f;
		new GameObject("Out").AddComponent<NoGameCenterSignOutButton>();
		Host.Step();
		// Later has a 0.5 s trigger delay, so its leaderboards call is printed only after the
		// further advance.
		Play.Type("click Ach", "click Board", "click Later");
		Assert.True(Play.Printed("[play games] showAchievements (none)"));
		Assert.True(Play.Printed("[play games] showLeaderboard BOARD: no scores"));
		Assert.False(Play.Printed("[play games] showLeaderboards (none)"));
		Host.Advance(0.5f);
		Assert.True(Play.Printed("[play games] showLeaderboards (none)"));
		// Resuming while signed in signs nothing out.
		Host.SendMessage(aCenter.gameObject, "OnApplicationPause", false);
		Play.Type("click Out");
		// The sign-out button raises HandleSignOut once and clears authentication.
		Assert.Equal(1, aSignOuts);
		Assert.False(aCenter.isAuthenticated);
		// Signed out, the achievements button signs in again instead of opening the board.
		Play.Type("click Ach");
		Assert.Single(Play.Lines, "[play games] showAchievements (none)");
		Assert.True(aCenter.isAuthenticated);
		// Signed out elsewhere while paused: seen on resume.
		Prime31.PlayGameServices.signOut();
		Host.SendMessage(aCenter.gameObject, "OnApplicationPause", true);
		Assert.Equal(1, aSignOuts);
		Host.SendMessage(aCenter.gameObject, "OnApplicationPause", false);
		Assert.Equal(2, aSignOuts);
		Assert.False(aCenter.isAuthenticated);
		Play.Type("click Board");
		// While signed out, the leaderboard button signs in instead, printing the failure line
		// first.
		Assert.True(Play.Printed("OpenLeaderboardFailed: Trying to Authenticate"));
		Assert.True(aCenter.isAuthenticated);
	}

	[Fact]
	public void ChartboostShowsEverySecondAdMoreGamesAndRewards()
	{
		Play.ToGame();
		NoChartboost aBoost = NoChartboost.sInstance;
		int aReward = 0;
		aBoost.HandleRewardVideoFinished += a => aReward = a;
		new GameObject("MoreGames").AddComponent<NoChartboostMoreGamesButton>();
		Play.Lines.Clear();
		aBoost.ShowInterstitial("Level");
		// The first interstitial request is refused and shows nothing. The second is shown, and
		// then an interstitial is cached for Results.
		Assert.Equal(new[] { "NoChartboost:CanShowAd:False" }, Play.Lines);
		aBoost.ShowInterstitial("Level");
		Assert.Equal(new[] { "NoChartboost:CanShowAd:True", "NoChartboost: ShowInterstitial: Level", "[chartboost] showInterstitial Level", "[chartboost] cacheInterstitial Results" }, Play.Lines.Skip(1).Take(4));
		Play.Type("click MoreGames");
		Assert.True(Play.Printed("[chartboost] showMoreApps Results"));
		aBoost.ShowRewardVideo();
		// A finished reward video reports 10 to the handler.
		Assert.Equal(10, aReward);
	}

	[Fact]
	public void ShareWipeAppStoreAchievementsDontDestroy()
	{
		World();
		GameObject aKept = new GameObject("Kept"), aLost = new GameObject("Lost");
		aKept.AddComponent<NoDontDestroy>();
		Host.Advance(0.6f);
		// After the 0.6 s load of Game, only the object with NoDontDestroy is left.
		Assert.True(aLost == null && aKept != null);
		new GameObject("ShareIt").AddComponent<NoSocialShareButton>().SetMessage("Hi", "Subj");
		new GameObject("Wipe").AddComponent<NoDeletePrefsButton>();
		PlayerPrefs.SetInt("Best", 5);
		Play.Type("click ShareIt", "click Wipe");
		string aUrl = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID";
		Assert.True(Play.Printed("[android] com.prisavio.noshare.Bridge.ShareText(Subj, Hi " + aUrl + ", Share via)"));
		// The wipe button deletes saved prefs, so the default -1 comes back.
		Assert.Equal(-1, PlayerPrefs.GetInt("Best", -1));
		NoApple.OpenAppStore(123);
		Assert.True(Play.Printed("[url] itms-apps://itunes.apple.com/app/id123"));
		NoAchievement.ReportProgress("Score25", 50f);
		// Outside the editor, achievement progress is stopped by a failed genuine check.
		Assert.Equal("NoGameCenter: Genuine Check Failed", Play.Lines.Last());
		Host.editor = true;
		Play.Type("click ShareIt");
		// In the editor, sharing only prints the message, URL, subject and character count.
		Assert.True(Play.Printed("NoSocialShareButton: Hi : " + aUrl + " : Subj : Char Count: 67"));
		NoAchievement.ReportProgress("Score10");
		NoAchievement.ReportProgress("Score10");
		// Reporting Score10 twice prints the achievement once and marks only that one achieved.
		Assert.Single(Play.Lines, "NoAchievement:Score10 Achieved!");
		Assert.Equal(new[] { "Score10" }, UnityEngine.Object.FindObjectsOfType<NoAchievement>().Where(a => a.isAchieved).Select(a => a.mID));
	}
}
