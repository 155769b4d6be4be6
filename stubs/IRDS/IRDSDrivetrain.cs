// Stand-in for the iRDS race system, written from its callers in src/: the car's engine and
// gearbox. Gear 0 is reverse, 1 neutral, 2 and up the forward gears; gearRatios is indexed by gear.
// IRDSCarControllInput asks it each fixed step for the torque at the powered wheels.
using System.Collections.Generic;
using UnityEngine;

public class IRDSDrivetrain : MonoBehaviour
{
	/// <summary>Current gear: 0 reverse, 1 neutral, 2.. forward.</summary>
	public int gear = 2;
	/// <summary>Gearbox ratio of each gear (reverse negative, neutral 0).</summary>
	public float[] gearRatios = new float[] { -3.2f, 0f, 3.2f, 2.1f, 1.5f, 1.15f, 0.9f };
	public float finalDriveRatio = 3.4f;
	/// <summary>Shifts between the forward gears by itself.</summary>
	public bool automatic = true;
	/// <summary>Engine torque in N m, the same from idle up to maxRPM, none above it.</summary>
	public float maxTorque = 300f;
	public float minRPM = 900f;
	public float maxRPM = 6500f;
	public float shiftUpRPM = 6000f;
	public float shiftDownRPM = 2500f;
	/// <summary>Seconds a shift takes; no torque reaches the wheels meanwhile.</summary>
	public float shiftTime = 0.2f;
	public bool engineOn = true;

	/// <summary>Engine speed, from the powered wheels' spin through the current gear.</summary>
	public float rpm;
	/// <summary>Mean slip ratio (absolute) of the powered wheels.</summary>
	public float slipRatio;

	int targetGear = -1;
	float shiftTimer;
	Rigidbody body;

	void Awake()
	{
		body = GetComponent<Rigidbody>();
	}

	public void StartEngine()
	{
		engineOn = true;
	}

	public void ShiftUp()
	{
		changeGearToTarget(gear + 1, shiftTime);
	}

	public void ShiftDown()
	{
		changeGearToTarget(gear - 1, shiftTime);
	}

	/// <summary>Puts the gearbox in that gear (clamped to the gears there are) after time seconds; 0 shifts at once.</summary>
	public void changeGearToTarget(int newGear, float time)
	{
		newGear = Mathf.Clamp(newGear, 0, gearRatios.Length - 1);
		if (time <= 0f)
		{
			gear = newGear;
			targetGear = -1;
			shiftTimer = 0f;
			return;
		}
		if (newGear == gear && targetGear < 0)
		{
			return;
		}
		targetGear = newGear;
		shiftTimer = time;
	}

	float TotalRatio()
	{
		return gearRatios[Mathf.Clamp(gear, 0, gearRatios.Length - 1)] * finalDriveRatio;
	}

	/// <summary>One fixed step: finishes a running shift, reads rpm and slip from the powered wheels and, if automatic, picks the forward gear for the road speed.</summary>
	public void UpdateDrivetrain(List<IRDSWheel> poweredWheels, float dt)
	{
		if (targetGear >= 0)
		{
			shiftTimer -= dt;
			if (shiftTimer <= 0f)
			{
				gear = targetGear;
				targetGear = -1;
			}
		}

		float spin = 0f;
		float roadSpin = 0f;
		float slip = 0f;
		foreach (IRDSWheel w in poweredWheels)
		{
			spin += w.angularVelocity;
			slip += Mathf.Abs(w.GetSlipRatio());
			if (body != null)
			{
				roadSpin += Vector3.Dot(body.GetPointVelocity(w.transform.position), w.transform.forward) / w.radius;
			}
		}
		if (poweredWheels.Count > 0)
		{
			spin /= poweredWheels.Count;
			roadSpin /= poweredWheels.Count;
			slipRatio = slip / poweredWheels.Count;
		}
		else
		{
			slipRatio = 0f;
		}

		float ratio = TotalRatio();
		rpm = Mathf.Max(minRPM, Mathf.Abs(spin * ratio) * 60f / (2f * Mathf.PI));
		if (!engineOn)
		{
			rpm = 0f;
		}

		// The gear is picked from the road speed, so that a spinning wheel does not shift up.
		float roadRPM = Mathf.Abs(roadSpin * ratio) * 60f / (2f * Mathf.PI);
		if (automatic && engineOn && targetGear < 0 && gear >= 2)
		{
			if (roadRPM > shiftUpRPM && gear < gearRatios.Length - 1)
			{
				changeGearToTarget(gear + 1, shiftTime);
			}
			else if (roadRPM < shiftDownRPM && gear > 2)
			{
				changeGearToTarget(gear - 1, shiftTime);
			}
		}
	}

	/// <summary>Total torque at the powered wheels for a throttle of 0..1 (negative in reverse).</summary>
	public float GetWheelTorque(float throttle)
	{
		if (!engineOn || targetGear >= 0 || rpm > maxRPM)
		{
			return 0f;
		}
		return Mathf.Clamp01(throttle) * maxTorque * TotalRatio();
	}
}
