/*
 * Checks race rules by moving cars directly and reading the profile and HUD panels: stars by
 * finishing place, restart, wrong-way respawn, time over with the video continue, and the buttons
 * that leave a failed race.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>GameHud's and LevelClass's race rules: stars by place, countdown, respawn, fail and the end panels.</summary>
public class RaceRulesTests : Game
{
	[Theory]
	[InlineData(0, 0, 3)]
	[InlineData(1, 1, 2)]
	[InlineData(0, 3, 0)]
	public void starsFollowThePlaceAtTheFinish(int pack, int carsAhead, int stars)
	{
		start();
		data.unlockLevel(pack, 0);
		toGarage(pack);
		click("UI/Garage/Menu/Play", 60);
		List<GameObject> cars = IRDSPlaceCars.instance.GetCars();
		// The finish point is one unit past two full laps from the start line. Cars are moved
		// there one frame apart so their finishing order is fixed, with the player last.
		float finish = cars[0].GetComponent<IRDSCarControllerAI>().startLineZ + 2 * IRDSWPManager.lapLength + 1;
		foreach (GameObject car in cars.Take(carsAhead).Append(player).ToArray())
		{
			Vector3 at = car.transform.position;
			car.transform.position = new Vector3(at.x, at.y, finish);
			Engine.frame();
		}
		Engine.frames(30);
		Assert.True(shown("UI/Game/CompletePanel"));
		// Index pack * LEVELS_PER_PACK is the pack's first level; first place gives 3 stars,
		// second place 2, and fourth place 0.
		Assert.Equal(stars, data.persistentObject.starsLevels[pack * PersistentObjectData.LEVELS_PER_PACK]);
	}

	[Fact]
	public void restartPutsTheCarsBackAndCountsDownAgain()
	{
		race();
		Input.holdKey(KeyCode.UpArrow, true);
		Engine.frames(200);
		Input.holdKey(KeyCode.UpArrow, false);
		Assert.Equal("Start Race!", text("UI/Game/Hud/Counter/Text"));
		Assert.True(player.transform.position.z > 0);
		click("UI/Game/Hud/Pause");
		// Restart resets the counter to 4 and puts the player back behind the start line, at
		// negative z.
		click("UI/Game/PausePanel/Restart", 30);
		Assert.Equal("4", text("UI/Game/Hud/Counter/Text"));
		Assert.True(player.transform.position.z < 0);
		Assert.True(shown("UI/Game/Hud"));
	}

	[Fact]
	public void drivingTheWrongWayForThreeSecondsRespawnsTheCar()
	{
		race();
		key(KeyCode.Z, 15);
		key(KeyCode.Z, 15);
		Input.holdKey(KeyCode.UpArrow, true);
		int wrongWayFrom = -1, frame = 0;
		for (; frame < 400; frame++)
		{
			Engine.frame();
			if (wrongWayFrom < 0 && shown("UI/Game/Hud/WrongWay")) wrongWayFrom = frame;
			// After WrongWay first shows, the loop waits until the respawn stops the backward
			// motion; about 150 frames make up the three-second wait.
			if (wrongWayFrom >= 0 && player.GetComponent<Rigidbody>().velocity.z > -0.1f) break;
		}
		Assert.True(wrongWayFrom >= 0);
		Assert.InRange(frame - wrongWayFrom, 149, 151);
	}

	[Fact]
	public void timeOverOffersAVideoToContinueToTheNextLevel()
	{
		start();
		LevelContainer.Instance.levels[0].timeLimit = 1;
		// A time limit of 1 ends the level within the 80 frames after Play. Continue shows only
		// once a video is ready, and it opens and races level 1.
		HeyzapHandler.Instance.videoReady = false;
		toGarage();
		click("UI/Garage/Menu/Play", 80);
		Assert.True(shown("UI/Game/HitContinuePanel"));
		Assert.Equal("Time over", text("UI/Game/HitContinuePanel/Title"));
		Assert.False(shown("UI/Game/HitContinuePanel/Continue"));
		HeyzapHandler.Instance.videoReady = true;
		Engine.frame();
		click("UI/Game/HitContinuePanel/Continue", 60);
		Assert.True(data.isLevelActive(0, 1));
		Assert.Equal(1, data.currentLevel);
		Assert.True(shown("UI/Game/Hud"));
	}

	[Fact]
	public void continueFromAWinRacesTheNextLevelUnderItsOwnRules()
	{
		race();
		// Level 1's limit is set before winning level 0, so the time-over panel after Continue
		// shows that the next level's own rules apply.
		LevelContainer.Instance.levels[1].timeLimit = 1;
		player.transform.position = new Vector3(0, 0, player.GetComponent<IRDSCarControllerAI>().startLineZ + 2 * IRDSWPManager.lapLength + 1);
		Engine.frames(30);
		click("UI/Game/CompletePanel/Continue", 120);
		Assert.Equal(1, data.currentLevel);
		Assert.True(shown("UI/Game/HitContinuePanel"));
		Assert.Equal("Time over", text("UI/Game/HitContinuePanel/Title"));
	}

	[Theory]
	[InlineData("Menu", "UI/Title/Play")]
	[InlineData("Level", "UI/Title/Play")]
	[InlineData("Garage", "UI/Garage/Menu/Play")]
	public void endPanelButtonsLeaveTheRace(string button, string shows)
	{
		race();
		click("UI/Game/Hud/Pause");
		click("UI/Game/PausePanel/Abandon");
		// Abandon from the pause panel leads to the fail panel, and each of its buttons closes the
		// race UI.
		Assert.True(shown("UI/Game/FailPanel"));
		click("UI/Game/FailPanel/" + button, 60);
		Assert.True(shown(shows));
		Assert.False(shown("UI/Game"));
	}
}
