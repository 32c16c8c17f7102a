/*
 * Checks key events, the card deck, the object pool, saved stats and the JSON coder. Tests that
 * need live components load the Game scene with Play.ToGame, which also wipes saved prefs. The
 * deck and JSON tests need no scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class OwnClassTests
{
	[Fact]
	public void KeysFireOnDownAndUpUntilRemoved()
	{
		Play.ToGame();
		int aCount = 0;
		// The handler is removed before any key goes down, so aCount stays 0 while the player
		// still moves.
		NoKey.OnKey aOnKey = () => aCount++;
		NoKey.AddEvent(KeyCode.DownArrow, NoKey.Type.kDown, aOnKey);
		NoKey.RemoveEvent(KeyCode.DownArrow, NoKey.Type.kDown, aOnKey);
		Transform aPlayer = Play.Find<Player>().transform;
		// The down arrow shifts the player one unit, from x -0.5 to 0.5, within 0.1 s.
		Assert.Equal(-0.5f, aPlayer.position.x, 3);
		Play.Type("key DownArrow");
		Host.Advance(0.1f);
		Assert.Equal(0.5f, aPlayer.position.x, 3);
		Assert.Equal(0, aCount);

		// Return reloads on the key going up, the frame after it went down.
		Host.Command("key Return");
		Host.Step();
		Assert.Equal("Game", Application.loadedLevelName);
		Host.Step();
		Assert.Equal("Loader", Application.loadedLevelName);
	}

	[Fact]
	public void DeckDealsEachCardOnceThenRefills()
	{
		NoProbabilityDeck aDeck = new NoProbabilityDeck(4, 1f);
		// GetCard(false) deals without using a card up, so all 4 stay active. The loop then sees
		// the count fall 3, 2, 1, 0 as each of the four cards comes out once.
		aDeck.GetCard(false);
		Assert.Equal(4, aDeck.activeCards);
		HashSet<int> aDealt = new HashSet<int>();
		for (int i = 3; i >= 0; --i)
		{
			aDealt.Add(aDeck.GetCard(true));
			Assert.Equal(i, aDeck.activeCards);
		}
		Assert.Equal(new HashSet<int> { 0, 1, 2, 3 }, aDealt);
		// An emptied deck refills all 4 and deals one, leaving 3. A deck of 0 cards has nothing to
		// refill and gives -1.
		Assert.InRange(aDeck.GetCard(true), 0, 3);
		Assert.Equal(3, aDeck.activeCards);
		Assert.Equal(-1, new NoProbabilityDeck(0, 1f).GetCard(true));
	}

	[Fact]
	public void PoolHandsOutInactiveInstancesAndReusesReturnedOnes()
	{
		Play.ToGame();
		NoPool aPool = new GameObject("Pool").AddComponent<NoPool>();
		aPool.Init("Actors");
		GameObject aSaw = aPool.GetGameObject("Saw", true);
		Assert.False(aSaw.activeSelf);
		Assert.NotNull(aSaw.GetComponent<SawVis>());
		// With false, a name with no free instance gives null rather than a new one.
		Assert.Null(aPool.GetGameObject("Saw", false));
		aSaw.SetActive(true);
		aSaw.GetComponent<NoPoolInstance>().ReturnToPool();
		Assert.False(aSaw.activeSelf);
		// The returned saw is free again, so false hands back that same object, and true must then
		// make another.
		Assert.Same(aSaw, aPool.GetGameObject("Saw", false));
		Assert.NotSame(aSaw, aPool.GetGameObject("Saw", true));
		Assert.Null(aPool.GetGameObject("Nothing", true));
	}

	[Fact]
	public void SavedStatsSurviveARestart()
	{
		Play.ToGame();
		// Only the call with true is saved, so after a restart that keeps prefs the value reads 5,
		// not 7.
		NoStats.sInstance.GetIntStat("HighScore").SetStat(5, true);
		NoStats.sInstance.GetIntStat("HighScore").SetStat(7, false);
		NoStatBool aBool = NoStats.sInstance.gameObject.AddComponent<NoStatBool>();
		aBool.mKey = "Flag";
		aBool.SetStat(true, true);

		Play.Start(inIsFirstRun: false);
		Host.Step();
		Assert.Equal(5, NoStats.sInstance.GetIntStat("HighScore").value);
		// A stat added at run time reads its saved value only once mKey is set and Init is called.
		aBool = NoStats.sInstance.gameObject.AddComponent<NoStatBool>();
		aBool.mKey = "Flag";
		aBool.Init();
		Assert.True(aBool.value);
	}

	[Fact]
	public void JsonRoundTripsFlatStringObjectsOnly()
	{
		Dictionary<string, string> aValues = new Dictionary<string, string> { { "0X", "-1.5E-05" }, { "s", "say \"hi\"\nbye" } };
		Hashtable aBack = NoJSON.JSONDecode(NoJSON.JSONEncode(aValues)) as Hashtable;
		Assert.Equal(2, aBack.Count);
		Assert.Equal("-1.5E-05", aBack["0X"]);
		Assert.Equal("say \"hi\"\nbye", aBack["s"]);
		// An unclosed object, an array, a non-string value, a bare null and trailing text all
		// decode to null.
		foreach (string aBad in new[] { "{\"a\":\"1\"", "[\"a\"]", "{\"a\":1}", "null", "{} x" }) Assert.Null(NoJSON.JSONDecode(aBad));
	}
}
