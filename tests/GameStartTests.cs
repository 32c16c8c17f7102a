/*
 * Checks the start of a game: the loader's switch to the game scene, the first tap starting on the
 * clear pattern, and lane switching by tap or DownArrow. It also checks pooled actors riding the
 * belt and returning, the order in which the pattern decks are drawn as the belt speed rises, and
 * the fans and light reacting to treadmill events. Private runner fields are read through
 * Play.Field and written or invoked through reflection.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameStartTests
{
	static float PlayerX { get { return Play.Find<Player>().transform.position.x; } }

	[Fact]
	public void LoaderLoadsGameAfterHalfASecond()
	{
		Play.Start();
		// At 0.45 s the Loader scene is still loaded. At 0.55 s the Game scene is, so the switch
		// falls between the two.
		Host.Advance(0.45f);
		Assert.Equal("Loader", Application.loadedLevelName);
		Host.Advance(0.1f);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(new[] { "[scene] Loader", "[scene] Game" }, Play.Lines.FindAll(l => l.StartsWith("[scene]")));
		Assert.True(Play.Printed("[ui] Score \"0\", Tap \"TAP TO SWITCH LANES\""));
	}

	[Fact]
	public void FirstTapStartsTheGameOnTheClearPattern()
	{
		Play.ToGame();
		TreadmillPatternRunner aRunner = Play.Find<TreadmillPatternRunner>();
		// Before the first tap, the runner has no pattern.
		Assert.Null(Play.Field(aRunner, "mCurrentPattern"));
		Play.Type("tap");
		Assert.True(Play.Printed("[ui] Score \"0\""));
		Assert.False(Play.Find<Hud>().transform.Find("Canvas/Tap").gameObject.activeSelf);
		Assert.Same(Play.Field(aRunner, "mClearPattern"), Play.Field(aRunner, "mCurrentPattern"));
		Assert.Equal(6f, Play.Find<NoLinePointMover>().mVel);
		Assert.Contains("[audio] Treadmill", Play.Lines);
		Assert.Contains("[audio] LaneChange", Play.Lines);
	}

	[Fact]
	public void TapAndDownArrowEachSwitchLane()
	{
		Play.ToGame();
		// The player starts at x = -0.5, and each switch moves it to the other lane, ±0.5. The 0.1
		// s wait lets each move finish, and the check uses 2 decimal places.
		Assert.Equal(-0.5f, PlayerX, 2);
		Play.Type("tap", "wait 0.1");
		Assert.Equal(0.5f, PlayerX, 2);
		Play.Type("key DownArrow", "wait 0.1");
		Assert.Equal(-0.5f, PlayerX, 2);
		Play.Type("tap", "wait 0.1");
		Assert.Equal(0.5f, PlayerX, 2);
	}

	[Fact]
	public void ActorsComeFromThePoolRideTheBeltAndGoBack()
	{
		Play.ToGame();
		Play.Type("tap");
		NoPoolInstance aActor = null;
		// Steps up to 600 frames until the first pooled actor is found.
		for (int i = 0; i < 600 && aActor == null; ++i)
		{
			Host.Step();
			aActor = Play.Find<NoPoolInstance>();
		}
		Assert.NotNull(aActor);
		Vector3 aStart = aActor.transform.position;
		// A fresh actor appears ahead of the player (z above 3.5) and not below the belt.
		Assert.True(aStart.z > 3.5f && aStart.y > -0.1f);
		// From here on only empty rows, so that nothing takes the actor out again.
		TreadmillPatternRunner aRunner = Play.Find<TreadmillPatternRunner>();
		TreadmillPattern aClear = (TreadmillPattern)Play.Field(aRunner, "mClearPattern");
		aClear.mRows = new TreadmillPattern.Row[100];
		for (int i = 0; i < aClear.mRows.Length; ++i) aClear.mRows[i] = new TreadmillPattern.Row();
		// The runner is made to play the emptied clear pattern, so no new row can touch the actor.
		typeof(TreadmillPatternRunner).GetField("mCurrentPattern", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(aRunner, aClear);
		Host.Advance(0.5f);
		// At the belt speed of 6, checked in the test above, 0.5 s moves the actor 6 × 0.5 = 3
		// units toward the player.
		Assert.Equal(aStart.z - 3f, aActor.transform.position.z, 0);
		Host.Advance(3f);
		Assert.False(aActor.gameObject.activeSelf);
		Assert.True(aActor.isInPool);
	}

	[Fact]
	public void RunnerTakesEasyThenMediumThenTheFullDeckWithSpeedRising()
	{
		Play.ToGame();
		TreadmillPatternRunner aRunner = Play.Find<TreadmillPatternRunner>();
		List<float> aSpeeds = new List<float>();
		Play.Find<Treadmill>().HandleSpeed += aSpeeds.Add;
		Play.Type("tap");
		List<string> aOrder = new List<string>();
		object aLast = null;
		// Steps until 12 new non-clear patterns are logged, with a limit of 3600 steps.
		for (int i = 0; i < 60 * 60 && aOrder.Count < 12; ++i)
		{
			Host.Step();
			object aPattern = Play.Field(aRunner, "mCurrentPattern");
			// Repeats and the clear pattern are skipped, so each entry stands for one new pick.
			if (aPattern == aLast || aPattern == Play.Field(aRunner, "mClearPattern")) { aLast = aPattern; continue; }
			aLast = aPattern;
			int aEasy = ((NoProbabilityDeck)Play.Field(aRunner, "mDeckEasy")).activeCards;
			int aMedium = ((NoProbabilityDeck)Play.Field(aRunner, "mDeckMedium")).activeCards;
			aOrder.Add(aEasy + "/" + aMedium);
		}
		// Counts are read after each pick. The easy deck drains from 5 cards to 0 first, then the
		// medium deck, and the "0/0" picks come after both are empty.
		Assert.Equal(new[] { "4/5", "3/5", "2/5", "1/5", "0/5", "0/4", "0/3", "0/2", "0/1", "0/0", "0/0", "0/0" }, aOrder);
		Assert.Equal(6f, aSpeeds[0]);
		// Each new pattern raises the speed, here by 0.005: from 6 to 6.005.
		Assert.Equal(6.005f, aSpeeds[1], 4);
		System.Reflection.MethodInfo aNext = typeof(TreadmillPatternRunner).GetMethod("NextPattern", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		// At 0.005 a step, 100 picks would reach 6.5. After 300 more the last speed is still 6.5,
		// so the speed stops there.
		for (int i = 0; i < 300; ++i) aNext.Invoke(aRunner, null);
		Assert.Equal(6.5f, aSpeeds[aSpeeds.Count - 1], 4);
		Assert.True(aSpeeds.TrueForAll(s => s >= 6f && s <= 6.5f));
	}

	[Fact]
	public void FansFollowThePushesAndTheLightFlashesOnADirectionChange()
	{
		Play.ToGame();
		Treadmill aTreadmill = Play.Find<Treadmill>();
		PropFan[] aFans = Object.FindObjectsOfType<PropFan>();
		Animator aBackLeft = System.Array.Find(aFans, f => f.mPosition == PropFan.Position.kBackLeft).GetComponentInChildren<Animator>();
		Animator aFrontLeft = System.Array.Find(aFans, f => f.mPosition == PropFan.Position.kFrontLeft).GetComponentInChildren<Animator>();
		aTreadmill.FireLeftPush(TreadmillPattern.Push.kForward);
		aTreadmill.FireRightPush(TreadmillPattern.Push.kNone);
		Assert.Equal("Down", aBackLeft.state);
		// A null state means the front-left fan played no clip; only the back-left one follows the
		// left push.
		Assert.Null(aFrontLeft.state);
		aTreadmill.FireLeftPush(TreadmillPattern.Push.kNone);
		Assert.Equal("Up", aBackLeft.state);

		GameObject aLight = Play.Find<PropLight>().transform.Find("VisOn").gameObject;
		aTreadmill.FireLeftDir(TreadmillPattern.Dir.kForward);
		aTreadmill.FireRightDir(TreadmillPattern.Dir.kForward);
		Assert.True(aLight.activeSelf);
		Host.Advance(1.1f);
		Assert.False(aLight.activeSelf);
		aTreadmill.FireLeftDir(TreadmillPattern.Dir.kForward);
		aTreadmill.FireRightDir(TreadmillPattern.Dir.kForward);
		// The same direction again does not light it, so only a change flashes the light.
		Assert.False(aLight.activeSelf);
	}
}
