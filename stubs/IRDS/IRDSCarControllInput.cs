// Stand-in for the iRDS race system, written from its callers in src/: the input hub on the car's
// root. IRDSPlayerControls (or, on an AI car, IRDSCarControllerAI) writes the driver's inputs here;
// each fixed step this hands them on to the car's IRDSWheel children: steering to the front
// wheels, brake to all, handbrake to the rear, and the drivetrain's torque to the powered wheels.
using System.Collections.Generic;
using UnityEngine;

public class IRDSCarControllInput : MonoBehaviour
{
	/// <summary>Driven by the player (true) or by the AI (false).</summary>
	public bool carPilot;
	/// <summary>Keys rather than analogue axes (IRDSPlayerControls' old control type).</summary>
	public bool controllerInputDigital = true;
	/// <summary>While set, the driver does not write brake (auto1), steering (auto2) or throttle (auto3).</summary>
	public bool auto1;
	public bool auto2;
	public bool auto3;

	/// <summary>Steering -1 (left) .. 1 (right).</summary>
	public float inputSteer;
	/// <summary>Throttle 0..1.</summary>
	public float inputTorque;
	/// <summary>Brake 0..1.</summary>
	public float brake;
	/// <summary>Handbrake 0..1.</summary>
	public float handbrake;
	/// <summary>Clutch engagement 0 (pressed) .. 1 (engaged).</summary>
	public float inputClutch = 1f;
	public bool activateNitro;
	public bool activatePoliceSiren;

	/// <summary>Steering lock of the front wheels, in degrees.</summary>
	public float maxSteerLock = 28f;
	/// <summary>Top speed in km/h: no drive torque above it.</summary>
	public float topSpeed = 160f;
	/// <summary>Set while an anti-lock system holds the brakes; the stand-in has none.</summary>
	public bool absTriggered;
	public Transform centerOfMass;

	Rigidbody body;
	IRDSDrivetrain drivetrain;
	readonly List<IRDSWheel> wheels = new List<IRDSWheel>();
	readonly List<IRDSWheel> poweredWheels = new List<IRDSWheel>();

	void Awake()
	{
		body = GetComponent<Rigidbody>();
		drivetrain = GetComponent<IRDSDrivetrain>();
		for (int i = 0; i < transform.childCount; i++)
		{
			IRDSWheel w = transform.GetChild(i).GetComponent<IRDSWheel>();
			if (w == null)
			{
				continue;
			}
			wheels.Add(w);
			if (w.isPoweredWheel)
			{
				poweredWheels.Add(w);
			}
		}
	}

	public IRDSCarVisuals GetCarVisuals()
	{
		return GetComponent<IRDSCarVisuals>();
	}

	public IRDSDrivetrain GetDrivetrain()
	{
		return drivetrain;
	}

	/// <summary>Speed of the car's body in km/h.</summary>
	public float GetCarSpeed()
	{
		return body != null ? body.velocity.magnitude * 3.6f : 0f;
	}

	/// <summary>Whether the car is heading for the pits; the stand-in track has no pit lane.</summary>
	public bool GetGoPits()
	{
		return false;
	}

	public void shiftUp()
	{
		if (drivetrain != null)
		{
			drivetrain.ShiftUp();
		}
	}

	public void shiftDown()
	{
		if (drivetrain != null)
		{
			drivetrain.ShiftDown();
		}
	}

	public void StartEngine()
	{
		if (drivetrain != null)
		{
			drivetrain.StartEngine();
		}
	}

	/// <summary>Stops the car where it is: no speed, no wheel spin, no inputs, first gear.</summary>
	public void StopCar()
	{
		if (body != null)
		{
			body.velocity = Vector3.zero;
		}
		foreach (IRDSWheel w in wheels)
		{
			w.angularVelocity = 0f;
			w.driveTorque = 0f;
		}
		inputTorque = 0f;
		brake = 0f;
		handbrake = 0f;
		inputSteer = 0f;
		if (drivetrain != null)
		{
			drivetrain.changeGearToTarget(2, 0f);
		}
	}

	void FixedUpdate()
	{
		float dt = Time.fixedDeltaTime;
		float wheelTorque = 0f;
		if (drivetrain != null)
		{
			drivetrain.UpdateDrivetrain(poweredWheels, dt);
			float throttle = GetCarSpeed() < topSpeed ? Mathf.Clamp01(inputTorque) : 0f;
			wheelTorque = drivetrain.GetWheelTorque(throttle) * Mathf.Clamp01(inputClutch);
		}
		float torquePerWheel = poweredWheels.Count > 0 ? wheelTorque / poweredWheels.Count : 0f;

		foreach (IRDSWheel w in wheels)
		{
			// IRDSWheel adds its toe to steering in place each step, so it is written fresh here.
			w.steering = w.isFront ? Mathf.Clamp(inputSteer, -1f, 1f) : 0f;
			w.brake = Mathf.Clamp01(brake);
			w.handbrake = w.isFront ? 0f : Mathf.Clamp01(handbrake);
			if (!w.isPoweredWheel)
			{
				w.driveTorque = 0f;
				continue;
			}
			w.driveTorque = torquePerWheel;
			if (torquePerWheel == 0f || body == null)
			{
				continue;
			}
			Transform wt = w.transform;
			float rollingSpeed = Vector3.Dot(body.GetPointVelocity(wt.position), wt.forward);
			if (Mathf.Abs(rollingSpeed) < standstillSpeed && w.GetOnGround())
			{
				// At a standstill IRDSWheel's slip ratio is 0 (it divides by the forward speed),
				// so the tyre gives no force however the wheel spins. A tyre that grips passes the
				// drive torque to the ground as a force: torque / radius, up to its grip.
				float load = body.mass * w.massFraction * -Physics.gravity.y;
				float force = Mathf.Clamp(torquePerWheel / w.radius, -load * w.grip, load * w.grip);
				body.AddForceAtPosition(wt.forward * force, wt.position - wt.up * w.radius);
			}
			else
			{
				// The torque spins the wheel up; IRDSWheel turns the spin into tyre force.
				w.angularVelocity += torquePerWheel * dt / (w.inertia + w.drivetrainInertia);
			}
		}
	}

	const float standstillSpeed = 0.05f;
}
