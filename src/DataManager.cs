using UnityEngine;

/// <summary>
/// The game side of BaseDataManager: the chosen pack and level, and the progress rules. Levels
/// open one after another; the last level of a pack opens the next pack's first.
/// </summary>
public class DataManager : BaseDataManager
{
	public int currentPack;
	public int currentLevel;
	/// <summary>
	/// True opens the title screen when GameScene starts, false the garage.
	/// </summary>
	public bool defaultPanel = true;

	public new static DataManager Instance {
		get { return (DataManager)BaseDataManager.Instance; }
	}

	public new PersistentObjectData persistentObject {
		get { return (PersistentObjectData)base.persistentObject; }
	}

	/// <summary>
	/// Each pack races on its own track.
	/// </summary>
	public int currentTrack {
		get { return currentPack; }
	}

	public int currentLevelNormal {
		get { return getLevelNormal (currentLevel); }
	}

	/// <summary>
	/// The index across packs of level i of the current pack.
	/// </summary>
	public int getLevelNormal (int i)
	{
		return currentPack * PersistentObjectData.LEVELS_PER_PACK + i;
	}

	public bool isLevelActive (int pack, int level)
	{
		if (level < 0 || level >= PersistentObjectData.LEVELS_PER_PACK) {
			return false;
		}
		return persistentObject.activeLevels [pack * PersistentObjectData.LEVELS_PER_PACK + level];
	}

	public bool isPackActive (int pack)
	{
		for (int i = 0; i < PersistentObjectData.LEVELS_PER_PACK; i++) {
			if (isLevelActive (pack, i)) {
				return true;
			}
		}
		return false;
	}

	public void unlockLevel (int pack, int level)
	{
		persistentObject.activeLevels [pack * PersistentObjectData.LEVELS_PER_PACK + level] = true;
		savePersistentObject ();
	}

	/// <summary>
	/// Keeps the best stars of the current level and opens the level after it.
	/// </summary>
	public void levelComplete (int stars)
	{
		int level = currentLevelNormal;
		persistentObject.starsLevels [level] = Mathf.Max (persistentObject.starsLevels [level], stars);
		if (level + 1 < persistentObject.activeLevels.Length) {
			persistentObject.activeLevels [level + 1] = true;
		}
		savePersistentObject ();
	}

	/// <summary>
	/// Moves on to the next level, into the next pack after a pack's last, and makes it the level
	/// that LevelContainer races.
	/// </summary>
	public void setNextLevel ()
	{
		if (currentLevel < PersistentObjectData.LEVELS_PER_PACK - 1) {
			currentLevel++;
		} else if (currentPack < PersistentObjectData.PACKS - 1) {
			currentPack++;
			currentLevel = 0;
		}
		LevelContainer.Instance.setActiveLevel (currentLevel, currentTrack);
	}

	public void buyNewCar (int carIndex)
	{
		persistentObject.boughtCars [carIndex] = true;
		onPurchase ();
		savePersistentObject ();
	}

	public void upgradeCar (int carIndex, int upgrade)
	{
		persistentObject.globalUpgradeLevel [carIndex] = upgrade;
		onPurchase ();
		savePersistentObject ();
	}

	/// <summary>
	/// Starts the progress over: diamonds, cars, upgrades, stars and levels; the profile stays.
	/// </summary>
	public void resetProgress ()
	{
		PersistentObjectData fresh = new PersistentObjectData ();
		fresh.initialize ();
		persistentObject.diamonds = fresh.diamonds;
		persistentObject.boughtCars = fresh.boughtCars;
		persistentObject.currentCar = fresh.currentCar;
		persistentObject.currentUpgrade = fresh.currentUpgrade;
		persistentObject.globalUpgradeLevel = fresh.globalUpgradeLevel;
		persistentObject.starsLevels = fresh.starsLevels;
		persistentObject.activeLevels = fresh.activeLevels;
		currentPack = 0;
		currentLevel = 0;
		savePersistentObject ();
	}
}
