/*
 * Runs each feature end to end through the scene hierarchy: preloader, ciphered save, the one-time
 * spender event, pause, level select, garage, race countdown and HUD, winning, ads, music toggle,
 * store items, tutorial, random textures, showroom, car input, wheels and the parking bar. Each
 * test clicks UI paths through the Game helpers and advances fixed frame counts so that
 * transitions finish before asserting.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of JOBS.md, in its order, each run as the host runs it.</summary>
public class JobTests : Game
{
	const string garage = "UI/Garage/Menu/";
	const string levelSelect = "UI/Title/LevelSelect/";

	[Fact]
	public void preloaderHidesTheLogoThenTheTitleShows()
	{
		Engine.loadScene(Scenes.FIRST);
		// Five frames are too few for the preloader to leave the first scene; by frame 40,
		// GameScene must be active.
		Engine.frames(5);
		Assert.Equal(Scenes.FIRST, Engine.activeScene);
		Engine.frames(35);
		Assert.Equal("GameScene", Engine.activeScene);
		Assert.True(shown("UI/Title/Play"));
	}

	[Fact]
	public void progressIsSavedCipheredAndReadBackInANewRun()
	{
		start();
		toGarage();
		click(garage + "FreeMoney");
		// The pause round trip is expected to write the profile. The file must not hold field
		// names in plain text, yet a restart reads 5000000 back and counts a second session.
		Engine.sendToAll("OnApplicationPause", true);
		Engine.sendToAll("OnApplicationPause", false);
		Assert.DoesNotContain("diamonds", File.ReadAllText(Path.Combine(dataPath, "PlayerPrefs.json")));
		restart();
		Assert.Equal(5000000, data.persistentObject.diamonds);
		Assert.Equal(2, data.persistentObject.sessionNumber);
	}

	[Fact]
	public void firstPurchaseSendsSpenderOncePerProfile()
	{
		start();
		toGarage();
		click(garage + "FreeMoney");
		// Buying a car and an upgrade in the first run must log Spender exactly once. After a
		// restart, the saved flag keeps a further purchase silent.
		string first = logged(() =>
		{
			click(garage + "Right");
			click(garage + "Buy");
			click(garage + "Up");
			click(garage + "Upgrade");
		});
		Assert.Single(Regex.Matches(first, "Analytics Spender"));
		restart();
		toGarage();
		string later = logged(() =>
		{
			click(garage + "Right");
			click(garage + "Buy");
		});
		Assert.True(data.persistentObject.boughtCars[2]);
		Assert.DoesNotContain("Spender", later);
	}

	[Fact]
	public void pauseOverrideStopsTimeAndSoundOnce()
	{
		start();
		string log = logged(() =>
		{
			// A repeated pause must neither log nor act twice; unpausing restores time scale and
			// volume to 1.
			Engine.sendToAll("OnApplicationPause", true);
			Engine.sendToAll("OnApplicationPause", true);
		});
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Single(Regex.Matches(log, "App was paused"));
		Engine.sendToAll("OnApplicationPause", false);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void levelSelectOpensPacksUnlocksByVideoAndGoesToTheGarage()
	{
		start();
		// Two stars on the first level must light Star2 but not Star3 on its button.
		data.persistentObject.starsLevels[0] = 2;
		click("UI/Title/Play");
		Assert.True(shown(levelSelect + "Packs/Pack1/Free"));
		Assert.True(shown(levelSelect + "Packs/Pack2/Locked"));
		key(KeyCode.Escape);
		Assert.False(shown(levelSelect));
		click("UI/Title/Play");
		click(levelSelect + "Packs/Pack1", 40);
		string level = levelSelect + "Levels/Level";
		Assert.Equal("01", text(level + "1/Title"));
		Assert.Equal("2", text(level + "1/Laps"));
		Assert.Equal("Easy", text(level + "1/Difficulty"));
		Assert.True(shown(level + "1/Stars/Star2/On"));
		Assert.False(shown(level + "1/Stars/Star3/On"));
		Assert.True(shown(level + "2/Locked"));
		// Clicking the locked level 2 opens it and stays on the level list; a second click then
		// goes to the garage with currentLevel 1.
		click(level + "2", 40);
		Assert.True(data.isLevelActive(0, 1));
		Assert.False(find(level + "2/Locked").activeSelf);
		click(levelSelect + "Packs/Pack1", 40);
		click(level + "2", 40);
		Assert.Equal(1, data.currentLevel);
		Assert.True(shown(garage + "Play"));
	}

	[Fact]
	public void garageBrowsesBuysUpgradesAndLeaves()
	{
		start();
		toGarage();
		// Thirty more frames let the speed bar settle at 30/70 for the first car. It shows 40/70
		// for the second car once the camera has moved to x = -14.
		Engine.frames(30);
		Assert.Equal(30f / 70, find(garage + "SpeedBar").transform.localScale.x, 3);
		click(garage + "Right", 60);
		Assert.Equal(-14f, find("GarageWorld/Camera").transform.position.x, 3);
		Assert.Equal(40f / 70, find(garage + "SpeedBar").transform.localScale.x, 3);
		Assert.Equal("10000", text(garage + "Buy/Label"));
		// With no diamonds the buy opens the store, which Escape closes; after FreeMoney, the same
		// click buys car 1 for 10000.
		click(garage + "Buy");
		Assert.True(shown("UI/Store"));
		key(KeyCode.Escape);
		Assert.False(shown("UI/Store"));
		click(garage + "FreeMoney");
		click(garage + "Buy");
		Assert.True(data.persistentObject.boughtCars[1]);
		Assert.Equal(4990000, data.persistentObject.diamonds);
		click(garage + "Up");
		click(garage + "Upgrade");
		Assert.Equal(1, data.persistentObject.globalUpgradeLevel[1]);
		Assert.Equal("Car1Level1", IRDSLevelLoadVariables.Instance.selectedCar);
		key(KeyCode.Escape);
		Assert.True(shown("UI/Title/Play"));
	}

	[Fact]
	public void raceCountsDownShowsTheHudAndPausesOnEscape()
	{
		start();
		toGarage();
		// Zero frames after Play, so the loop sees the countdown from its first frame; each change
		// of text is recorded with its frame.
		click(garage + "Play", 0);
		List<string> counter = new List<string>();
		List<int> changedAt = new List<int>();
		for (int frame = 0; frame < 250; frame++)
		{
			Engine.frame();
			if (shown("UI/Game/Hud/Counter") && (counter.Count == 0 || counter.Last() != text("UI/Game/Hud/Counter/Text")))
			{
				counter.Add(text("UI/Game/Hud/Counter/Text"));
				changedAt.Add(frame);
			}
		}
		Assert.Equal(new[] { "4", "3", "2", "1" }, counter.Take(4));
		Assert.Equal("Start Race!", counter.Last());
		// startCounter 3 + 1.5 s down to 1.
		Assert.InRange(changedAt.Last() - changedAt.First(), 174, 176);
		// Three AI cars plus the player.
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("AI").Length + 1);
		Assert.Equal("1   2", text("UI/Game/Hud/Laps"));
		Input.holdKey(KeyCode.UpArrow, true);
		Engine.frames(100);
		// The HUD speed is the player car's GetCarSpeed rounded to whole units; the position reads
		// as the place, three spaces, then the field of 4.
		Assert.Equal(player.GetComponent<IRDSCarControllerAI>().GetCarSpeed().ToString("0"), text("UI/Game/Hud/Speed"));
		Assert.NotEqual("0", text("UI/Game/Hud/Speed"));
		Assert.Matches("^[1-4]   4$", text("UI/Game/Hud/Position"));
		key(KeyCode.Escape);
		Assert.True(shown("UI/Game/PausePanel"));
		// Pausing sets unstuckTime to 100, and resuming sets it back to 1.
		Assert.Equal(100f, IRDSLevelLoadVariables.Instance.unstuckTime);
		click("UI/Game/PausePanel/Resume");
		Assert.False(shown("UI/Game/PausePanel"));
		Assert.Equal(1f, IRDSLevelLoadVariables.Instance.unstuckTime);
	}

	[Fact]
	public void winningTheRaceSavesStarsOpensTheNextLevelAndContinues()
	{
		race();
		Input.holdKey(KeyCode.UpArrow, true);
		// Holds the throttle until the complete panel shows, with 1200 frames as the limit; the
		// lap reads 3 once both laps are done.
		for (int i = 0; i < 1200 && !shown("UI/Game/CompletePanel"); i++) Engine.frame();
		Input.holdKey(KeyCode.UpArrow, false);
		Assert.True(shown("UI/Game/CompletePanel"));
		Assert.Equal(3, player.GetComponent<IRDSCarControllerAI>().GetLap());
		Assert.Equal(3, data.persistentObject.starsLevels[0]);
		Assert.True(data.isLevelActive(0, 1));
		// Reward adds 5000 to the empty balance; Continue starts level 1 with a fresh lap counter.
		click("UI/Game/CompletePanel/Reward");
		Assert.Equal(5000, data.persistentObject.diamonds);
		click("UI/Game/CompletePanel/Continue", 60);
		Assert.Equal(1, data.currentLevel);
		Assert.True(shown("UI/Game/Hud"));
		Assert.Equal("1   2", text("UI/Game/Hud/Laps"));
	}

	[Fact]
	public void adsShowABannerAnInterstitialAndARewardedVideo()
	{
		start();
		// Only the first ad provider shows the banner.
		Assert.True(find("GlobalAdManager/AdProvider1").GetComponent<AdNetworkProvider>().bannerShown);
		Assert.False(find("GlobalAdManager/AdProvider2").GetComponent<AdNetworkProvider>().bannerShown);
		bool closed = false;
		// The interstitial logs its placement and runs its close action before the call returns;
		// the black screen is gone after 41 frames.
		string log = logged(() => GlobalAdManager.Instance.showInterstitial("win", () => closed = true));
		Assert.Contains("Analytics AdStarted_Interstitial: Placement=win", log);
		Assert.True(closed);
		Assert.True(shown("GlobalAdManager/BlackScreen"));
		Engine.frames(41);
		Assert.False(shown("GlobalAdManager/BlackScreen"));
		bool watched = false;
		GlobalAdManager.Instance.showVideoAds(() => watched = true, "rewardedVideo");
		Assert.True(watched);
	}

	[Fact]
	public void musicToggleShowsAndSavesTheSetting()
	{
		start();
		Toggle toggle = find("UI/Title/Toggle").GetComponent<Toggle>();
		Assert.True(toggle.isOn);
		// Turning the toggle off sets musicEnabled at once, and the setting survives a restart.
		toggle.isOn = false;
		Assert.False(SoundManager.Instance.musicEnabled);
		restart();
		Assert.False(find("UI/Title/Toggle").GetComponent<Toggle>().isOn);
	}

	[Fact]
	public void storeItemKeepsTextOnEmptyValuesAndPurchaseFailedIsRemoved()
	{
		start();
		toGarage();
		click(garage + "Right");
		click(garage + "Buy");
		string item = "UI/Store/Item1/";
		Assert.Equal("50000", text(item + "Currency"));
		Assert.Equal("$0.99", text(item + "Price"));
		// Empty text and null values leave the labels as they were; with 1 as the last argument,
		// Image2 shows instead of Image1.
		find("UI/Store/Item1").GetComponent<ItemButtonStore>().setButton("", null, 1);
		Assert.Equal("50000", text(item + "Currency"));
		Assert.Equal("$0.99", text(item + "Price"));
		Assert.True(shown(item + "Icon/Image2"));
		Assert.False(shown(item + "Icon/Image1"));
		// Engine.find without the shown flag returns null, so Cancel removes the panel rather than
		// hiding it.
		click("UI/Store/PurchaseFailed/Cancel", 0);
		Assert.Null(Engine.find("UI/Store/PurchaseFailed"));
	}

	[Fact]
	public void tutorialShowsTheCobrandsLinkAndExits()
	{
		Engine.loadScene(Scenes.FIRST);
		// The cobrand is set before the preloader frames run, so the tutorial shows MoreGames2 for
		// it.
		WebManager.Instance.cobrand = WebManager.Cobrands.y8;
		Engine.frames(40);
		Assert.False(shown("UI/Title/Tutorial/MoreGames"));
		Assert.True(shown("UI/Title/Tutorial/MoreGames2"));
		click("UI/Title/Tutorial/Exit");
		Assert.False(shown("UI/Title/Tutorial"));
	}

	[Fact]
	public void randomTexturePaintsEveryMeshAndSortsByName()
	{
		start();
		toGarage();
		RandomTexture paint = find("GarageWorld/Cars/Car0").GetComponent<RandomTexture>();
		Material body = find("GarageWorld/Cars/Car0/Body").GetComponent<Renderer>().sharedMaterial;
		// The body's shared material is among the paint materials, and the doors share that same
		// instance.
		Assert.Contains(body, paint.materials);
		Assert.Same(body, find("GarageWorld/Cars/Car0/Doors").GetComponent<Renderer>().sharedMaterial);
		paint.SortTextures();
		Assert.Equal(new[] { "Blue", "Green", "Red" }, paint.materials.Select(m => m.name));
	}

	[Fact]
	public void showroomCyclesItsCarsAndGoesToTheCity()
	{
		start();
		Engine.loadScene(Scenes.SHOWROOM);
		List<int> cars = new List<int>();
		for (int i = 0; i < 4; i++)
		{
			// ChangeCar steps through the three showroom cars and wraps back to the first.
			if (i > 0) GUI.click("ChangeCar");
			Engine.frame();
			cars.Add(Enumerable.Range(1, 3).Single(n => shown("Showroom/Car" + n)));
		}
		Assert.Equal(new[] { 1, 2, 3, 1 }, cars);
		GUI.click("Go to City");
		Engine.frame();
		Assert.Equal("MafiaCity", Engine.activeScene);
	}

	[Fact]
	public void keysRampThePlayersCarInputs()
	{
		race();
		Input.holdKey(KeyCode.UpArrow, true);
		Input.holdKey(KeyCode.LeftArrow, true);
		Engine.frames(25);
		IRDSCarControllInput input = player.GetComponent<IRDSCarControllInput>();
		// Twenty-five frames of held keys ramp the torque to 0.5; left steering is negative.
		Assert.Equal(0.5f, input.inputTorque, 3);
		Assert.True(input.inputSteer < 0);
	}

	[Fact]
	public void wheelsDriveTheCarOnTheGround()
	{
		race();
		float z = player.transform.position.z;
		Input.holdKey(KeyCode.UpArrow, true);
		Engine.frames(100);
		IRDSWheel rear = player.transform.Find("RL").GetComponent<IRDSWheel>();
		IRDSWheel front = player.transform.Find("FL").GetComponent<IRDSWheel>();
		float speed = player.GetComponent<Rigidbody>().velocity.z;
		Assert.True(speed > 5);
		Assert.True(player.transform.position.z > z + 5);
		// The front wheel's surface speed, angular velocity times radius, matches the body's
		// forward speed within 0.2, so it rolls without slip.
		Assert.InRange(front.GetAngularVelocity() * front.GetRadius(), speed - 0.2f, speed + 0.2f);
		Assert.True(rear.GetAngularVelocity() > 0);
		Assert.InRange(rear.GetCompression(), 0.01f, 0.99f);
	}

	[Fact]
	public void parkingBarClearsItsTimerWhenShown()
	{
		start();
		// The timer shows 00:00 at the title and is cleared to an empty string once the race HUD
		// shows.
		Assert.Equal("00:00", text("UI/Game/Hud/ParkingBar/Timer"));
		toGarage();
		click(garage + "Play");
		Assert.Equal("", text("UI/Game/Hud/ParkingBar/Timer"));
	}
}
