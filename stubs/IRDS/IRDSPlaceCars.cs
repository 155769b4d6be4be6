// Stand-in for the iRDS race system, written from its callers in src/: puts the race's cars on the
// grid. The start line is this object's position, across the +z track; the grid slots are behind
// it, two abreast, the opponents first and the player's car last. The player's car is the prefab
// named by IRDSLevelLoadVariables.selectedCar, tagged "Player"; the opponents are copies of the AI
// prefab, tagged "AI".
using System.Collections.Generic;
using UnityEngine;

public class IRDSPlaceCars : MonoBehaviour
{
	static IRDSPlaceCars _instance;

	/// <summary>The scene's car placer (found even while its object is inactive).</summary>
	public static IRDSPlaceCars instance
	{
		get
		{
			if (_instance == null)
			{
				IRDSPlaceCars[] found = Resources.FindObjectsOfTypeAll<IRDSPlaceCars>();
				_instance = found.Length > 0 ? found[0] : null;
			}
			return _instance;
		}
	}

	/// <summary>The player's car prefabs, named "Car&lt;n&gt;Level&lt;m&gt;" as Garage names them in IRDSLevelLoadVariables.selectedCar.</summary>
	public GameObject[] playerCars = new GameObject[0];
	/// <summary>The prefab the opponents are copied from.</summary>
	public GameObject opponentCar;
	public int numberOfOpponents = 3;

	const float laneSpacing = 5f;
	const float rowSpacing = 8f;
	const float dropHeight = 0.05f;

	readonly List<GameObject> cars = new List<GameObject>();
	readonly Dictionary<GameObject, Vector3> slots = new Dictionary<GameObject, Vector3>();
	GameObject playerCar;

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>The race's cars still in play, the player's last.</summary>
	public List<GameObject> GetCars()
	{
		cars.RemoveAll(c => c == null);
		return cars;
	}

	public GameObject GetPlayerCar()
	{
		return playerCar;
	}

	/// <summary>Creates the player's car and the opponents on the grid, stopped, unless they exist.</summary>
	public void PlaceCars()
	{
		if (GetCars().Count > 0)
		{
			return;
		}
		slots.Clear();
		for (int i = 0; i < numberOfOpponents; i++)
		{
			if (opponentCar == null)
			{
				Debug.Log("IRDSPlaceCars: no opponent prefab, the race has no opponents.");
				break;
			}
			AddCar(opponentCar, "Opponent" + (i + 1), "AI");
		}
		GameObject prefab = PlayerPrefab();
		if (prefab != null)
		{
			playerCar = AddCar(prefab, prefab.name, "Player");
		}
		else
		{
			Debug.Log("IRDSPlaceCars: no player car prefab.");
		}
	}

	GameObject PlayerPrefab()
	{
		IRDSLevelLoadVariables settings = IRDSLevelLoadVariables.Instance;
		string wanted = settings != null ? settings.selectedCar : null;
		foreach (GameObject p in playerCars)
		{
			if (p != null && p.name == wanted)
			{
				return p;
			}
		}
		if (playerCars.Length > 0)
		{
			Debug.Log("IRDSPlaceCars: no car named '" + wanted + "', the first one races.");
			return playerCars[0];
		}
		return null;
	}

	GameObject AddCar(GameObject prefab, string carName, string carTag)
	{
		int slot = slots.Count;
		Vector3 start = transform.position;
		Vector3 position = new Vector3(start.x + ((slot % 2 == 0) ? -laneSpacing / 2f : laneSpacing / 2f), start.y + dropHeight, start.z - rowSpacing * (1 + slot / 2));

		GameObject car = (GameObject)Object.Instantiate(prefab);
		car.name = carName;
		car.tag = carTag;
		car.transform.position = position;
		car.transform.rotation = Quaternion.identity;
		IRDSCarControllInput input = car.GetComponent<IRDSCarControllInput>();
		if (input != null)
		{
			input.carPilot = carTag == "Player";
		}
		IRDSCarControllerAI ai = car.GetComponent<IRDSCarControllerAI>();
		if (ai != null)
		{
			ai.SetStart(start.z, position.x);
		}
		slots[car] = position;
		car.SetActive(true);
		cars.Add(car);
		return car;
	}

	/// <summary>Puts every car back on its grid slot, stopped, with its laps back to the first and the race not started.</summary>
	public void RestartRaceAutoPositionCarsOnGrid()
	{
		foreach (GameObject car in GetCars())
		{
			Vector3 slot = slots[car];
			car.transform.position = slot;
			car.transform.rotation = Quaternion.identity;
			IRDSCarControllInput input = car.GetComponent<IRDSCarControllInput>();
			if (input != null)
			{
				input.StopCar();
			}
			IRDSCarControllerAI ai = car.GetComponent<IRDSCarControllerAI>();
			if (ai != null)
			{
				ai.SetStart(transform.position.z, slot.x);
				ai.ResetRace();
			}
		}
	}

	/// <summary>Destroys the race's cars (the prefabs stay).</summary>
	public void DestroyCars()
	{
		foreach (GameObject car in cars)
		{
			if (car == null)
			{
				continue;
			}
			// Destroy takes effect at the end of the frame: the car is taken out of the tag
			// searches at once, so that a race started in the same frame finds only its own cars.
			car.SetActive(false);
			car.tag = "Untagged";
			Destroy(car);
		}
		cars.Clear();
		slots.Clear();
		playerCar = null;
	}
}
