/*
 * Checks DataManager's profile rules through full game starts: levels opening in order and across
 * packs, keeping the best stars, reset, and how a new run treats a save from another device, an
 * altered save and the session count. Each test starts the game, changes or saves the profile,
 * then restarts on the same data folder and reads DataManager.Instance again.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>DataManager's level rules and BaseDataManager's saved profile.</summary>
public class DataRulesTests : Game
{
	[Fact]
	public void levelsOpenOneAfterAnotherIntoTheNextPackAndKeepTheBestStars()
	{
		start();
		Assert.False(data.isPackActive(1));
		// The run starts on pack 0, so level 5 is the last of its pack; completing it is expected
		// to open pack 1, and its stars sit at index 5 of starsLevels.
		data.currentLevel = 5;
		data.levelComplete(2);
		// A worse later result keeps the best one: the 2 stars stay after the 1-star finish.
		data.levelComplete(1);
		Assert.Equal(2, data.persistentObject.starsLevels[5]);
		Assert.True(data.isLevelActive(1, 0));
		Assert.True(data.isPackActive(1));
		Assert.False(data.isPackActive(2));
		Assert.False(data.isLevelActive(0, 6));
		data.setNextLevel();
		Assert.Equal(1, data.currentPack);
		Assert.Equal(0, data.currentLevel);
		Assert.True(find("GameWorld/Track2").activeSelf);
		Assert.False(find("GameWorld/Track1").activeSelf);
		data.currentPack = 2;
		// Index 17 is pack 2 level 5 (2 * 6 + 5, with six levels a pack); setNextLevel is expected
		// to leave this last level where it is.
		data.currentLevel = 5;
		data.levelComplete(3);
		data.setNextLevel();
		Assert.Equal(2, data.currentPack);
		Assert.Equal(5, data.currentLevel);
		Assert.Equal(3, data.persistentObject.starsLevels[17]);
		data.resetProgress();
		Assert.False(data.isPackActive(1));
		Assert.Equal(0, data.persistentObject.starsLevels[5]);
		Assert.Equal(1, data.persistentObject.sessionNumber);
	}

	[Fact]
	public void saveOfAnotherDeviceIsDropped()
	{
		start();
		data.persistentObject.diamonds = 7;
		data.savePersistentObject();
		// A different device id on the next run makes the stored profile count as foreign, so a
		// fresh one starts with the new id.
		Environment.SetEnvironmentVariable("GAME_DEVICE_ID", "another-device");
		restart();
		Assert.Equal(0, data.persistentObject.diamonds);
		Assert.Equal(1, data.persistentObject.sessionNumber);
		Assert.Equal("another-device", data.persistentObject.deviceUniqueIdentifier);
	}

	[Fact]
	public void alteredSaveIsDetectedAndDropped()
	{
		start();
		data.persistentObject.diamonds = 7;
		data.savePersistentObject();
		string file = Path.Combine(dataPath, "PlayerPrefs.json");
		JObject prefs = JObject.Parse(File.ReadAllText(file));
		string stored = (string)prefs[BaseDataManager.PERSISTENT_DATA_TAG];
		// Flips the first character of the stored cipher text so the saved data no longer checks
		// out on load.
		prefs[BaseDataManager.PERSISTENT_DATA_TAG] = (stored[0] == 'A' ? "B" : "A") + stored.Substring(1);
		File.WriteAllText(file, prefs.ToString());
		string log = logged(restart);
		Assert.Contains("Alteration Detected", log);
		Assert.Equal(0, data.persistentObject.diamonds);
		Assert.Equal(1, data.persistentObject.sessionNumber);
	}

	[Fact]
	public void sessionCountStopsAt5000()
	{
		start();
		data.persistentObject.sessionNumber = 4999;
		// 4999 plus the increment at start reaches the cap of 5000, and a further restart keeps it
		// there.
		data.savePersistentObject();
		restart();
		Assert.Equal(5000, data.persistentObject.sessionNumber);
		data.savePersistentObject();
		restart();
		Assert.Equal(5000, data.persistentObject.sessionNumber);
	}
}
