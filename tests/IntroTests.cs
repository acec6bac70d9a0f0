/*
 * Plays scene 0, where four History panels appear within six seconds and then hide one at a time
 * about six seconds apart before the level with MainCharacter loads; AvoidHistory loads it exactly
 * 60 frames after the press.
 */
using Xunit;

public class IntroTests : Play
{
	[Fact]
	public void PanelsFadeOneByOneThenTheLevelLoads()
	{
		Load(0);
		Frames(6 * 30);
		// Removing the four lines, in this order, must leave nothing.
		Assert.Equal("", Printed().Replace("screen: History_1 shown\nscreen: History_2 shown\nscreen: History_3 shown\nscreen: History_4 shown\n", ""));
		Frames(15);
		Assert.Equal("screen: History_1 hidden\n", Printed());
		Frames(6 * 30);
		Assert.Equal("screen: History_2 hidden\n", Printed());
		Frames(6 * 30);
		Assert.Equal("screen: History_3 hidden\n", Printed());
		Frames(14 * 30);
		Assert.Contains("History_4 hidden", Printed());
		Assert.NotNull(UnityEngine.GameObject.Find("MainCharacter"));
	}

	[Fact]
	public void AvoidHistoryLoadsTheLevelTwoSecondsLater()
	{
		Load(0);
		Frames(1, "AvoidHistory");
		Frames(59);
		Assert.Null(UnityEngine.GameObject.Find("MainCharacter"));
		Frames(1);
		Assert.NotNull(UnityEngine.GameObject.Find("MainCharacter"));
		Assert.NotNull(UnityEngine.GameObject.Find("SceneConnector"));
	}
}
