// Stand-in for the iRDS race system, written from its callers in src/: one level's race. It starts
// the race on the cars of IRDSPlaceCars, notes the order in which cars finish totalLaps and ranks
// the player: cars that have finished first, in their finishing order, then by lap and distance.
using System.Collections.Generic;
using UnityEngine;

public class IRDSStatistics : MonoBehaviour
{
	public int totalLaps = 3;

	static IRDSStatistics running;
	readonly List<GameObject> finished = new List<GameObject>();

	/// <summary>Puts the cars on the grid through IRDSPlaceCars (creating them when there are none) and starts the race.</summary>
	public void StartTheRace()
	{
		IRDSPlaceCars placer = IRDSPlaceCars.instance;
		if (placer == null)
		{
			Debug.Log("IRDSStatistics: there is no IRDSPlaceCars in the scene.");
			return;
		}
		placer.PlaceCars();
		running = this;
		finished.Clear();
		foreach (GameObject car in placer.GetCars())
		{
			IRDSCarControllerAI ai = car.GetComponent<IRDSCarControllerAI>();
			if (ai != null)
			{
				ai.StartRace();
			}
		}
	}

	public int GetTotalLaps()
	{
		return totalLaps;
	}

	void Update()
	{
		TrackFinishers();
	}

	/// <summary>Notes the cars that have just completed totalLaps, in that order.</summary>
	void TrackFinishers()
	{
		if (running != this || IRDSPlaceCars.instance == null)
		{
			return;
		}
		// A car put back on the grid is no longer done with the race.
		finished.RemoveAll(c => c == null || !c.GetComponent<IRDSCarControllerAI>() || c.GetComponent<IRDSCarControllerAI>().GetLap() <= totalLaps);
		foreach (GameObject car in IRDSPlaceCars.instance.GetCars())
		{
			IRDSCarControllerAI ai = car.GetComponent<IRDSCarControllerAI>();
			if (ai != null && !finished.Contains(car) && ai.GetLap() > totalLaps)
			{
				finished.Add(car);
			}
		}
	}

	/// <summary>The player's place in the race, 1 for the leader; 0 when there is no player's car.</summary>
	public int GetCurrentCarPosition()
	{
		IRDSPlaceCars placer = IRDSPlaceCars.instance;
		if (placer == null || placer.GetPlayerCar() == null)
		{
			return 0;
		}
		TrackFinishers();
		GameObject player = placer.GetPlayerCar();
		int place = 1;
		foreach (GameObject car in placer.GetCars())
		{
			if (car != player && Ahead(car, player))
			{
				place++;
			}
		}
		return place;
	}

	bool Ahead(GameObject a, GameObject b)
	{
		int fa = finished.IndexOf(a);
		int fb = finished.IndexOf(b);
		if (fa >= 0 || fb >= 0)
		{
			return fa >= 0 && (fb < 0 || fa < fb);
		}
		IRDSCarControllerAI aa = a.GetComponent<IRDSCarControllerAI>();
		IRDSCarControllerAI ab = b.GetComponent<IRDSCarControllerAI>();
		if (aa == null || ab == null)
		{
			return false;
		}
		if (aa.GetLap() != ab.GetLap())
		{
			return aa.GetLap() > ab.GetLap();
		}
		return aa.GetDistance() > ab.GetDistance();
	}

	/// <summary>Destroys every car of the race.</summary>
	public static void DestroyAllCars()
	{
		if (IRDSPlaceCars.instance != null)
		{
			IRDSPlaceCars.instance.DestroyCars();
		}
		if (running != null)
		{
			running.finished.Clear();
		}
	}
}
