// The race cars that the scene hands IRDSPlaceCars, built here as a Unity scene holds them: an
// inactive prefab object that Object.Instantiate copies. The root carries the rigidbody, the race
// system's car components (IRDSCarControllInput, IRDSPlayerControls for the player's car,
// IRDSDrivetrain, IRDSCarControllerAI, IRDSCarVisuals) and EVP.VehicleController; four IRDSWheel
// children (each with its Tire and Caliper) and a centre of mass. The root's origin is on the
// ground under the car; the wheels use the ray suspension of IRDSWheel.
using System;
using UnityEngine;

public static class CarPrefabs
{
	const float mass = 1200f;
	const float wheelRadius = 0.34f;
	const float suspensionTravel = 0.2f;
	const float hubHeight = 0.45f;
	const float halfTrack = 0.8f;
	const float halfWheelbase = 1.3f;

	/// <summary>An inactive car prefab named name; player: driven by the player (IRDSPlayerControls, as GAME_CONTROLS sets), else by the AI.</summary>
	public static GameObject build(string name, bool player)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);

		Rigidbody body = root.AddComponent<Rigidbody>();
		body.mass = mass;

		GameObject centerOfMass = new GameObject("CenterOfMass");
		centerOfMass.transform.parent = root.transform;
		centerOfMass.transform.localPosition = new Vector3(0f, 0.5f, 0f);

		foreach (string position in new[] { "FL", "FR", "RL", "RR" })
		{
			addWheel(root, position);
		}

		IRDSCarControllInput input = root.AddComponent<IRDSCarControllInput>();
		input.carPilot = player;
		input.centerOfMass = centerOfMass.transform;
		input.maxSteerLock = 28f;
		input.topSpeed = 160f;

		if (player)
		{
			setControls(root.AddComponent<IRDSPlayerControls>());
		}

		root.AddComponent<IRDSDrivetrain>();
		root.AddComponent<IRDSCarControllerAI>();
		root.AddComponent<IRDSCarVisuals>();
		root.AddComponent<EVP.VehicleController>();
		return root;
	}

	/// <summary>
	/// The control type that GAME_CONTROLS names: Keyboard (when unset), Analogue, or a MobileType
	/// name, which makes the car Mobile with one touch layout of that type.
	/// </summary>
	static void setControls(IRDSPlayerControls controls)
	{
		string set = Environment.GetEnvironmentVariable("GAME_CONTROLS");
		IRDSPlayerControls.MobileType mobileType;
		if (Enum.TryParse(set, out mobileType))
		{
			controls.controlType = IRDSPlayerControls.ControlType.Mobile;
			controls.mobileControls.Add(mobileLayout(mobileType));
		}
		else
		{
			controls.controlType = string.IsNullOrEmpty(set) ? IRDSPlayerControls.ControlType.Keyboard : (IRDSPlayerControls.ControlType)Enum.Parse(typeof(IRDSPlayerControls.ControlType), set);
			// The stand-in's axes rest at 0, as a gamepad's triggers do: each pedal reads 0 to 1.
			controls.combinedAxisPedals = controls.controlType == IRDSPlayerControls.ControlType.Analogue;
		}
	}

	/// <summary>
	/// A touch layout on the 1024 x 768 screen: 50 x 50 px buttons with blank textures, placed by
	/// screen fractions from the top left (README.md gives the screen point of each); the pedals,
	/// gears and nitro on the right, the steering buttons or the touch wheel's sector (the lower
	/// left quarter) on the left, and no steering control for the tilt.
	/// </summary>
	static IRDSPlayerControls.IRDSMobileControlers mobileLayout(IRDSPlayerControls.MobileType mobileType)
	{
		Texture2D blank = new Texture2D(50, 50);
		IRDSPlayerControls.IRDSMobileControlers layout = new IRDSPlayerControls.IRDSMobileControlers
		{
			layoutName = mobileType.ToString(),
			mobileType = mobileType,
			accelIcon = blank, accelPos = new Vector2(0.875f, 0.875f),
			brakeIcon = blank, brakePos = new Vector2(0.75f, 0.875f),
			handBrakeIcon = blank, handBrakePos = new Vector2(0.625f, 0.875f),
			nitroIcon = blank, nitroPos = new Vector2(0.875f, 0.75f),
			clutchIcon = blank, clutchPos = new Vector2(0.75f, 0.75f),
			shiftUpIcon = blank, shiftUpPos = new Vector2(0.875f, 0.625f),
			shiftDwnIcon = blank, shiftDownPos = new Vector2(0.75f, 0.625f)
		};
		if (mobileType == IRDSPlayerControls.MobileType.ButtonsSteering)
		{
			layout.lbuttonSteering = blank;
			layout.lbuttonSteeringPos = new Vector2(0.0625f, 0.875f);
			layout.rbuttonSteering = blank;
			layout.rbuttonSteeringPos = new Vector2(0.1875f, 0.875f);
		}
		else if (mobileType == IRDSPlayerControls.MobileType.TouchSteering)
		{
			layout.touchSteering = blank;
			layout.touchSteeringSectorPos = new Vector2(0f, 0.5f);
			layout.touchSteeringSectorSize = new Vector2(0.5f, 0.5f);
		}
		return layout;
	}

	static void addWheel(GameObject root, string position)
	{
		bool front = position[0] == 'F';
		bool left = position[1] == 'L';

		GameObject wheelObject = new GameObject(position);
		wheelObject.transform.parent = root.transform;
		wheelObject.transform.localPosition = new Vector3(left ? -halfTrack : halfTrack, hubHeight, front ? halfWheelbase : -halfWheelbase);

		GameObject tire = new GameObject("Tire");
		tire.transform.parent = wheelObject.transform;
		tire.transform.localPosition = Vector3.zero;
		GameObject caliper = new GameObject("Caliper");
		caliper.transform.parent = wheelObject.transform;
		caliper.transform.localPosition = Vector3.zero;

		IRDSWheel wheel = wheelObject.AddComponent<IRDSWheel>();
		wheel.wheelPosition = position;
		wheel.isFront = front;
		wheel.isLeft = left;
		wheel.isPoweredWheel = !front;
		wheel.radius = wheelRadius;
		wheel.suspensionTravel = suspensionTravel;
		wheel.massFraction = 0.25f;
		wheel.maxSteeringAngle = front ? 28f : 0f;
		wheel.brakeFrictionTorque = 2000f;
		wheel.handbrakeFrictionTorque = front ? 0f : 3000f;
		// A scene's saved wheel has an empty (not a missing) Mz coefficient list; Awake fills it.
		wheel.cCoefficients = new float[0];
		// Ray suspension: the spring and the damper are the wheel's own. The spring carries the
		// wheel's share of the weight (about 2940 N) at half compression.
		wheel.oldSuspension = false;
		wheel.newSuspensionSpring = 30000f;
		wheel.newSuspensionSpringFactorMin = 1f;
		wheel.newSuspensionSpringFactorMax = 1f;
		wheel.newSuspensionDampFactorMin = 0.2f;
		wheel.newSuspensionDampFactorMax = 0.2f;
	}
}
