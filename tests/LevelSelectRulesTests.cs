/*
 * Checks when a level button offers the video unlock, depending on which levels are open and on
 * HeyzapHandler's videoReady.
 */
using UnityEngine;
using Xunit;

/// <summary>LevelButton's unlock-button rule.</summary>
public class LevelSelectRulesTests : Game
{
	const string level = "UI/Title/LevelSelect/Levels/Level";

	[Fact]
	public void unlockIsOfferedAfterTheLastOpenLevelOnlyWhileAVideoIsReady()
	{
		start();
		data.unlockLevel(1, 2);
		HeyzapHandler.Instance.videoReady = false;
		click("UI/Title/Play");
		click("UI/Title/LevelSelect/Packs/Pack1", 40);
		Assert.False(shown(level + "2/Unlock"));
		// With a video ready, Unlock appears after one frame on the button after the last open
		// level. In Pack2, where level index 2 is open, Level1 and Level4 offer it but Level2 does
		// not.
		HeyzapHandler.Instance.videoReady = true;
		Engine.frame();
		Assert.False(shown(level + "1/Unlock"));
		Assert.True(shown(level + "2/Unlock"));
		Assert.False(shown(level + "3/Unlock"));
		click("UI/Title/LevelSelect/Back");
		click("UI/Title/Play");
		click("UI/Title/LevelSelect/Packs/Pack2", 40);
		Assert.True(shown(level + "1/Unlock"));
		Assert.False(shown(level + "2/Unlock"));
		Assert.True(shown(level + "4/Unlock"));
	}
}
