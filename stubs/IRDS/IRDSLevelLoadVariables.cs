// Stand-in for the iRDS race system, written from its callers in src/: the settings that the menus
// hand to the race.
public class IRDSLevelLoadVariables : CustomUnitySingleton<IRDSLevelLoadVariables>
{
	/// <summary>Name of the player's car prefab, "Car&lt;n&gt;Level&lt;m&gt;" as Garage writes it; IRDSPlaceCars picks the prefab of that name.</summary>
	public string selectedCar = "";

	/// <summary>Seconds an AI car may stand still in a race before it is put back on its wheels.</summary>
	public float unstuckTime = 1f;
}
