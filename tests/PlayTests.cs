/*
 * Plays the Game scene end to end. A test starts a run, places pooled actors on the belt's attach
 * points and advances host time. It then checks the player's transform, its animator states and
 * the printed audio, particle and ui lines.
 */
using System;
using UnityEngine;
using Xunit;

public class PlayTests
{
	Transform mPlayer;

	// Starts a game: the tap moves the player to the right lane.
	void Begin()
	{
		Play.ToGame();
		Play.Type("tap");
		mPlayer = Play.Find<Player>().transform;
	}

	// Puts an actor in the player's lane, inRow attach points behind the next one to reach it.
	void Put(string inName, int inRow = 0)
	{
		TreadmillAttachPoint[] p = null;
		Play.Find<Treadmill>().RequestAttachPoints(ref p);
		// Keeps only points at belt height and more than 0.5 ahead of the player, sorted nearest
		// first, so inRow 0 is the next one the player meets.
		p = Array.FindAll(p, a => a.leftTrans.position.y > -0.01f && a.leftTrans.position.z > mPlayer.position.z + 0.5f);
		Array.Sort(p, (a, b) => a.leftTrans.position.z.CompareTo(b.leftTrans.position.z));
		GameObject go = Play.Find<TreadmillPatternRunner>().GetComponent<NoPool>().GetGameObject(inName, true);
		// A player at negative x is in the left lane, so the actor goes on the left side.
		p[inRow].Attach(go, TreadmillPattern.Dir.kForward, mPlayer.position.x < 0 ? TreadmillAttachPoint.Side.kLeft : TreadmillAttachPoint.Side.kRight);
	}

	TreadmillPushVolume Volume(string inLane) { return Play.Find<Treadmill>().transform.Find("PushVolumes/" + inLane).GetComponent<TreadmillPushVolume>(); }

	T Vis<T>(string inName) where T : Component { return mPlayer.Find("Vis/" + inName).GetComponent<T>(); }

	[Fact]
	public void PlayerStandsOnTheBeltAndSwitchesLanes()
	{
		Play.ToGame();
		mPlayer = Play.Find<Player>().transform;
		Vector3 aStart = mPlayer.position;
		Play.Type("tap");
		Assert.True(aStart + Vector3.right == mPlayer.position);
		Host.Advance(1.0f);
		// A second of belt running leaves the player exactly where the tap put it.
		Assert.True(aStart + Vector3.right == mPlayer.position);
		Play.Type("tap");
		Assert.True(aStart == mPlayer.position);
	}

	[Fact]
	public void SawInTheLaneKillsThePlayer()
	{
		Begin();
		Put("Saw");
		Host.Advance(0.5f);
		Assert.True(Play.Printed("[audio] Shredded"));
		Assert.True(Play.Printed("[particles] DeathParticles"));
		Assert.Contains(Play.Lines, l => l.StartsWith("[ui]") && l.Contains("Best \"best 0\""));
		Assert.False(mPlayer.gameObject.activeSelf);
	}

	[Fact]
	public void JumpPadLaunchesOverASawAndScores()
	{
		Begin();
		float y = mPlayer.position.y;
		Put("Jump");
		// The saw sits one attach point behind the pad, so the jump must clear it for the player
		// to survive.
		Put("Saw", 1);
		Host.Advance(0.4f);
		Assert.True(mPlayer.position.y > 2.0f);
		Assert.Equal("FlipForward", Vis<Animator>("Paper").state);
		Host.Advance(1.0f);
		Assert.True(mPlayer.gameObject.activeSelf);
		Assert.Equal(y, mPlayer.position.y, 2);
		int i = Play.Lines.IndexOf("[particles] JumpParticles");
		// The three lines right after JumpParticles must come in this order: the jump sound, the
		// point sound, then the score of 1.
		Assert.Equal(new[] { "[audio] Jump", "[audio] Point", "[ui] Score \"1\"" }, Play.Lines.GetRange(i + 1, 3));
	}

	[Fact]
	public void JumpNoPointsScoresNothingAndScoreStopsAt1337()
	{
		Begin();
		Put("JumpNoPoints");
		Host.Advance(1.0f);
		Assert.True(Play.Printed("[audio] Jump"));
		Assert.False(Play.Printed("[audio] Point"));
		Play.Find<Game>().FireAddPoints(2000);
		Host.Step();
		// Adding 2000 points to a score of 0 shows as 1,337, capped and comma-formatted.
		Assert.Equal("[ui] Score \"1,337\"", Play.Lines[Play.Lines.Count - 1]);
	}

	[Fact]
	public void PushVolumePushesThePlayerAndBlowsPaper()
	{
		Begin();
		TreadmillPushVolume v = Volume("Right");
		ParticleSystem l = Vis<ParticleSystem>("BlownPaperLeft"), r = Vis<ParticleSystem>("BlownPaperRight");
		v.speed = 5.0f;
		Host.Advance(0.4f);
		Assert.True(mPlayer.position.z > -0.3f);
		// Speed 5 on the right lane pushes the player forward and turns on only the right paper
		// emitter, at rate 7. The sign of the speed picks the side and 0 turns both off, taking
		// effect without a frame.
		Assert.Equal(new[] { 0.0f, 7.0f }, new[] { l.emissionRate, r.emissionRate });
		Assert.Equal(new[] { "[particles] BlownPaperRight 7" }, Play.Lines.FindAll(a => a.StartsWith("[particles] BlownPaper")));
		v.speed = -5.0f;
		Assert.Equal(new[] { 7.0f, 0.0f }, new[] { l.emissionRate, r.emissionRate });
		v.speed = 0.0f;
		Assert.Equal(new[] { 0.0f, 0.0f }, new[] { l.emissionRate, r.emissionRate });
		Host.Advance(0.5f);
		float z = mPlayer.position.z;
		Host.Advance(0.5f);
		// With the push off, the belt carries the player back.
		Assert.True(mPlayer.position.z < z);
		Play.Type("tap");
		v.speed = 5.0f;
		// After the tap the player is in the left lane, so the right volume no longer blows paper.
		Assert.Equal(0.0f, r.emissionRate);
	}

	[Fact]
	public void BlockOrPushCarriesThePlayerOffTheBeltIntoTheShredder()
	{
		foreach (bool isBlock in new[] { true, false })
		{
			Begin();
			string aState = null;
			// The paper animator state is read at the moment of the fall, and it must be Idle for
			// both ways off the belt.
			mPlayer.GetComponent<Actor>().HandleFall += () => aState = Vis<Animator>("Paper").state;
			if (isBlock) Put("Block");
			else
			{
				// The belt stops, so that no pattern comes while the push takes the player to the end.
				Play.Find<Treadmill>().FireSpeed(0.0f);
				Volume("Right").speed = 5.0f;
			}
			Host.Advance(isBlock ? 1.5f : 5.0f);
			Assert.Equal("Idle", aState);
			Assert.True(Play.Printed("[particles] FloorDeathParticles"));
			Assert.True(Play.Printed("[audio] Shredded"));
			Assert.False(mPlayer.gameObject.activeSelf);
		}
	}

	[Fact]
	public void RunWithoutMoreInputEndsInTheShredder()
	{
		Begin();
		// Runs up to 60 s of play, ending early once the shredder sound is printed.
		for (int i = 0; i < 60 && !Play.Printed("[audio] Shredded"); ++i) Host.Advance(1.0f);
		Assert.True(Play.Printed("[audio] Shredded"));
	}
}
