/// <summary>
/// The game's saved progress. Levels are numbered across packs (DataManager.getLevelNormal); the
/// first level of the first pack is open from the start.
/// </summary>
public class PersistentObjectData : PersistentObjectBaseData
{
	public const int PACKS = 3;
	public const int LEVELS_PER_PACK = 6;
	public const int CARS = 10;

	public int diamonds;
	public bool[] boughtCars = new bool[CARS];
	public int currentCar;
	public int currentUpgrade;
	public int lockedCars;
	public int[] globalUpgradeLevel = new int[CARS];
	public int maxUpgrades;
	public int[] starsLevels = new int[PACKS * LEVELS_PER_PACK];
	public bool[] activeLevels = new bool[PACKS * LEVELS_PER_PACK];

	public override void initialize ()
	{
		base.initialize ();
		diamonds = 0;
		boughtCars = new bool[CARS];
		currentCar = 0;
		currentUpgrade = 0;
		// The last car stays locked.
		lockedCars = 1;
		globalUpgradeLevel = new int[CARS];
		maxUpgrades = 0;
		starsLevels = new int[PACKS * LEVELS_PER_PACK];
		activeLevels = new bool[PACKS * LEVELS_PER_PACK];
		activeLevels [0] = true;
	}
}
