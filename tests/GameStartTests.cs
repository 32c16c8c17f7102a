using UnityEngine;
using Xunit;

public class GameStartTests
{
	[Fact]
	public void LoaderLoadsGameAfterHalfASecond()
	{
		Play.Start();
		Host.Advance(0.45f);
		Assert.Equal("Loader", Application.loadedLevelName);
		Host.Advance(0.1f);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(new[] { "[scene] Loader" }, Play.Lines.FindAll(l => l.StartsWith("[scene]")).GetRange(0, 1));
		Assert.True(Play.Printed("[ui] Score \"0\", Tap \"TAP TO SWITCH LANES\""));
	}
}
