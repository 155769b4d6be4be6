// Stand-in for the iRDS race system, written from its callers in src/: the race side of every car
// (speed, lap, wrong way) and, on a car not driven by the player, the driver. The track is the +z
// axis: the distance covered is the car's z minus the start line's, a lap is
// IRDSWPManager.lapLength metres of it.
using UnityEngine;

public class IRDSCarControllerAI : MonoBehaviour
{
	/// <summary>Speed, in m/s, that an AI car holds once the race has started (LevelClass.OpponentsImprov sets it per level).</summary>
	public float targetSpeed = 20f;
	/// <summary>z of the start line; IRDSPlaceCars sets it when it puts the car on the grid.</summary>
	public float startLineZ;
	/// <summary>x of the car's lane, which an AI car keeps to (its grid slot's x).</summary>
	public float laneX;

	const float wrongWaySpeed = 2f;
	const float stuckSpeed = 0.5f;

	Rigidbody body;
	IRDSCarControllInput carInputs;
	bool raceStarted;
	bool placed;
	float stuckTimer;

	void Awake()
	{
		body = GetComponent<Rigidbody>();
		carInputs = GetComponent<IRDSCarControllInput>();
	}

	void Start()
	{
		if (!placed)
		{
			SetStart(transform.position.z, transform.position.x);
		}
	}

	/// <summary>Where the car's race begins: the start line's z and the car's lane.</summary>
	public void SetStart(float lineZ, float lane)
	{
		startLineZ = lineZ;
		laneX = lane;
		placed = true;
	}

	public void StartRace()
	{
		raceStarted = true;
		stuckTimer = 0f;
	}

	/// <summary>Back on the grid: the race has not started.</summary>
	public void ResetRace()
	{
		raceStarted = false;
		stuckTimer = 0f;
	}

	/// <summary>Speed of the car's body in km/h.</summary>
	public float GetCarSpeed()
	{
		return body != null ? body.velocity.magnitude * 3.6f : 0f;
	}

	/// <summary>Metres covered along the track since the start line (negative behind it).</summary>
	public float GetDistance()
	{
		return transform.position.z - startLineZ;
	}

	/// <summary>The lap the car is on: 1 from the start, one more each lapLength metres.</summary>
	public int GetLap()
	{
		return 1 + Mathf.FloorToInt(Mathf.Max(0f, GetDistance()) / IRDSWPManager.lapLength);
	}

	/// <summary>True while the car moves against the track (towards -z).</summary>
	public bool GetWrongWay()
	{
		return body != null && body.velocity.z < -wrongWaySpeed;
	}

	void FixedUpdate()
	{
		if (carInputs == null || carInputs.carPilot)
		{
			return;
		}
		if (!raceStarted)
		{
			carInputs.inputTorque = 0f;
			carInputs.brake = 1f;
			carInputs.inputSteer = 0f;
			return;
		}

		float speed = body.velocity.z;
		float error = targetSpeed - speed;
		carInputs.inputTorque = Mathf.Clamp01(error * 0.5f);
		carInputs.brake = error < -2f ? Mathf.Clamp01(-error * 0.2f) : 0f;
		carInputs.handbrake = 0f;
		carInputs.inputClutch = 1f;
		// Steer back to the lane and along +z.
		float heading = transform.eulerAngles.y;
		if (heading > 180f)
		{
			heading -= 360f;
		}
		float lateral = transform.position.x - laneX;
		carInputs.inputSteer = Mathf.Clamp(-lateral * 0.1f - heading * 0.05f - body.velocity.x * 0.05f, -1f, 1f);

		UnstuckCheck();
	}

	/// <summary>An AI car that stands still in the race for unstuckTime seconds is put back on its wheels.</summary>
	void UnstuckCheck()
	{
		if (body.velocity.magnitude > stuckSpeed)
		{
			stuckTimer = 0f;
			return;
		}
		stuckTimer += Time.fixedDeltaTime;
		IRDSLevelLoadVariables settings = IRDSLevelLoadVariables.Instance;
		float limit = settings != null ? settings.unstuckTime : 1f;
		if (stuckTimer > limit)
		{
			stuckTimer = 0f;
			EVP.VehicleController vehicle = GetComponent<EVP.VehicleController>();
			if (vehicle != null)
			{
				vehicle.ResetVehicle();
			}
		}
	}
}
