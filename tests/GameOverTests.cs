/*
 * Drives the game through the Play and Host helpers and checks the end of a game against
 * Play.Lines, the log of printed lines. It covers the score report and achievements, the
 * best-score screen and its buttons, how often an ad is shown, reloads from Play, Return and
 * Escape, and the player's animation clips. EndGame starts a game with a tap, adds points through
 * Game and fires the Player actor's death. Many tests first take a mark, the current count of
 * lines, so that they read only the lines printed after it.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class GameOverTests
{
	// Starts the game with a tap, scores the points and ends it as the shredder would.
	static void EndGame(int inPoints)
	{
		Play.Type("tap");
		Play.Find<Game>().FireAddPoints(inPoints);
		Play.Find<Player>().GetComponent<Actor>().FireDeath();
	}

	/// <summary>
	/// FindLast gives null when no "[ui]" line has been printed yet.
	/// </summary>
	static string LastUi() { return Play.Lines.FindLast(l => l.StartsWith("[ui]")); }

	/// <summary>
	/// Array.Find gives null when no NoAchievement has this id, so the isAchieved read then throws
	/// and fails the test.
	/// </summary>
	static bool Achieved(string inId) { return System.Array.Find(Object.FindObjectsOfType<NoAchievement>(), a => a.mID == inId).isAchieved; }

	[Fact]
	public void DeathShowsTheBestScoreThenTheButtonsAndStopsInput()
	{
		Play.ToGame();
		Play.Type("tap");
		PlayerInput aInput = Play.Find<PlayerInput>();
		Play.Find<Game>().FireAddPoints(3);
		// The mark is taken after the tap and the points, so GetRange(aMark, 2) reads only the
		// first two lines that the death printed.
		int aMark = Play.Lines.Count;
		Play.Find<Player>().GetComponent<Actor>().FireDeath();
		// After 0.9 s the screen shows only the best score and the message. After 0.2 s more, 1.1
		// s in all, the four buttons are also up.
		Host.Advance(0.9f);
		// The score is reported first and stops at the genuine check; then the achievement.
		Assert.Equal(new[] {"NoGameCenter: Genuine Check Failed", "NoAchievement:Score1 Achieved!"}, Play.Lines.GetRange(aMark, 2));
		// No submitScore line appears, because the report stops at the failed genuine check.
		Assert.DoesNotContain(Play.Lines, l => l.Contains("submitScore"));
		Assert.Equal("[ui] Best \"best 3\", ScoreMessage \"I scored 3\\n Before I was recycled!\"", LastUi());
		Host.Advance(0.2f);
		Assert.Equal("[ui] [GC], [More], [Play], [Share], Best \"best 3\", ScoreMessage \"I scored 3\\n Before I was recycled!\"", LastUi());
		Assert.False(aInput.enabled);
		Play.Type("key DownArrow");
		// IndexOf starting at the mark gives -1 when no LaneChange was printed after the death,
		// which shows the disabled input ignored the key.
		Assert.Equal(-1, Play.Lines.IndexOf("[audio] LaneChange", aMark));
	}

	[Fact]
	public void BestScoreAndAchievementsOutliveARestartEveryTierReachedInAGame()
	{
		Play.ToGame();
		// 12 points reach the Score1 and Score10 tiers in one game but fall short of Score25.
		EndGame(12);
		Assert.True(Achieved("Score1"));
		Assert.True(Achieved("Score10"));
		Assert.False(Achieved("Score25"));
		Play.ToGame(inIsFirstRun: false);
		Assert.True(Achieved("Score10"));
		// A lower second score of 10 leaves the best at 12, as the UI line below shows.
		EndGame(10);
		Host.Step();
		Assert.Equal("[ui] Best \"best 12\", ScoreMessage \"I scored 10\\n Before I was recycled!\"", LastUi());
	}

	[Fact]
	public void InterstitialShowsOnEverySecondGameOverCountedAcrossRestarts()
	{
		Play.ToGame();
		EndGame(0);
		// At 0.7 s after the first death no ad check has run yet. By 0.8 s it has, and it reports
		// no ad on this first game over.
		Host.Advance(0.7f);
		Assert.DoesNotContain("NoChartboost:CanShowAd:False", Play.Lines);
		Host.Advance(0.1f);
		Assert.Contains("NoChartboost:CanShowAd:False", Play.Lines);
		Play.ToGame(inIsFirstRun: false);
		// This is the second game over, counted across the restart, so it shows the interstitial.
		EndGame(0);
		Host.Advance(1.1f);
		Assert.Contains("[chartboost] showInterstitial Results", Play.Lines);
		// Play, then 0.6 s, loads a fresh game. Its game over is the third, and Assert.Single
		// shows it brings no second interstitial.
		Play.Type("click Play", "wait 0.6");
		EndGame(0);
		Host.Advance(0.8f);
		Assert.Single(Play.Lines, l => l.StartsWith("[chartboost] showInterstitial"));
	}

	[Fact]
	public void PlayLoadsAFreshGameWithOneSetOfServices()
	{
		Play.ToGame();
		EndGame(5);
		Host.Advance(1.1f);
		int aMark = Play.Lines.Count;
		Play.Type("click Play", "wait 0.6");
		// Only the lines printed after the mark are checked: a single Loader then Game load.
		Assert.Equal(new[] {"[scene] Loader", "[scene] Game"}, Play.Lines.GetRange(aMark, Play.Lines.Count - aMark).FindAll(l => l.StartsWith("[scene]")));
		Assert.Equal("[ui] Score \"0\", Tap \"TAP TO SWITCH LANES\"", LastUi());
		Assert.Single(Object.FindObjectsOfType<NoGameCenter>());
		Assert.Single(Object.FindObjectsOfType<NoChartboost>());
		Assert.Single(Object.FindObjectsOfType<NoSoundManager>());
		Assert.Single(Object.FindObjectsOfType<NoStats>());
		Play.Type("tap");
		Play.Find<Game>().FireAddPoints(1);
		Host.Step();
		Assert.Equal("[ui] Score \"1\"", LastUi());
	}

	[Fact]
	public void ButtonsShareTheScoreOpenTheBoardAndTheStore()
	{
		Play.ToGame();
		EndGame(7);
		Host.Advance(1.1f);
		string aPath = Application.persistentDataPath + "/screen.png";
		// The delete ensures the byte check reads a file written by Share, not one left over from
		// an earlier run. File.Delete does nothing when the file is absent.
		File.Delete(aPath);
		Play.Type("click Share", "click GC", "click More");
		Assert.Equal(new byte[] {137, 80, 78, 71, 13, 10, 26, 10}, File.ReadAllBytes(aPath)[..8]);
		Assert.Contains(Play.Lines, l => l.StartsWith("[android] ") && l.Contains("I scored 7 "));
		Assert.Contains(Play.Lines, l => l.StartsWith("[play games] showLeaderboard "));
		Assert.Contains("[url] market://search?q=pub:Prisavio", Play.Lines);
	}

	[Fact]
	public void ReturnReloadsAndEscapeQuits()
	{
		Play.ToGame();
		// Each Return is followed by 0.6 s so that its reload finishes. With the start, that gives
		// three Loader and Game pairs.
		Play.Type("key DownArrow", "wait 0.2", "key Return", "wait 0.6", "key Return", "wait 0.6");
		Assert.Equal(new[] {"[scene] Loader", "[scene] Game", "[scene] Loader", "[scene] Game", "[scene] Loader", "[scene] Game"}, Play.Lines.FindAll(l => l.StartsWith("[scene]")));
		// The handlers went with their scene: one DownArrow switches lane once.
		int aChanges = Play.Lines.FindAll(l => l == "[audio] LaneChange").Count;
		Play.Type("key DownArrow");
		Assert.Equal(aChanges + 1, Play.Lines.FindAll(l => l == "[audio] LaneChange").Count);
		Play.Type("key Escape");
		Assert.True(Host.isQuit);
		Assert.Equal("[quit]", Play.Lines[Play.Lines.Count - 1]);
	}

	[Fact]
	public void PlayerClipsFollowJumpsAndLaneChanges()
	{
		// The jump comes before the first tap: once the game runs, each new pattern replays the run.
		Play.ToGame();
		Animator aPaper = Play.Find<Player>().transform.Find("Vis/Paper").GetComponent<Animator>();
		// A jump pad is placed on the player. It is destroyed after 0.1 s, so later checks see the
		// clip return to RunForward without a second jump.
		GameObject aPad = (GameObject)Object.Instantiate(Resources.Load("Actors/Jump"));
		aPad.transform.position = Play.Find<Player>().transform.position;
		Host.Advance(0.1f);
		Assert.Equal("FlipForward", aPaper.state);
		Object.Destroy(aPad);
		Host.Advance(0.8f);
		Assert.Equal("RunForward", aPaper.state);
		Host.Advance(0.3f);
		Assert.Contains("[audio] Hop", Play.Lines);
		Play.Type("tap");
		Assert.Equal("JumpRight", aPaper.state);
		Host.Advance(0.3f);
		Assert.Equal("RunForward", aPaper.state);
		Play.Type("tap");
		Assert.Equal("JumpLeft", aPaper.state);
		Host.Advance(0.3f);
		Assert.Equal("RunForward", aPaper.state);
	}
}
