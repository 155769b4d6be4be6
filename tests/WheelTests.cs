/*
 * Checks IRDSWheel on a car built by CarPrefabs and held kinematic over a collider ground. It
 * covers compression in both suspension modes, runtime radius and travel, spring and bump-stop
 * force, ground material lookup through IRDSSkidmarks, airborne spin-down, the suspension
 * geometries and the camber sign in lateral force. Each test sets wheel fields before drive
 * activates the car, then steps frames and compares against worked values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>IRDSWheel on a car as host/ builds it, held still over a flat ground, against the worked examples of its comments.</summary>
public class WheelTests : Game
{
	readonly GameObject ground;
	readonly IRDSSkidmarks skidmarks;
	readonly GameObject car;

	public WheelTests()
	{
		ground = new GameObject("Ground");
		// The ground's material is also the skidmarks' track material, so by default the ground
		// counts as track.
		ground.AddComponent<Collider>().sharedMaterial = new PhysicMaterial("Track");
		skidmarks = new GameObject("Skidmarks").AddComponent<IRDSSkidmarks>();
		skidmarks.trackPhysicMaterial.physicsMaterials = ground.GetComponent<Collider>().sharedMaterial;
		// Wheel fields are set on this car before drive calls SetActive(true).
		car = CarPrefabs.build("Car", false);
	}

	IRDSWheel[] wheels { get { return car.GetComponentsInChildren<IRDSWheel>(true); } }
	IRDSWheel wheel { get { return car.transform.Find("FL").GetComponent<IRDSWheel>(); } }

	/// <summary>
	/// The car's origin sits 0.45 below the hub, so the hubs end up at hubHeight on the y axis,
	/// where the ground object sits at the origin.
	/// </summary>
	void place(float hubHeight) { car.transform.position = new Vector3(0, hubHeight - 0.45f, 0); }

	void drive(float hubHeight)
	{
		place(hubHeight);
		car.SetActive(true);
		// Kinematic, so the car stays where place puts it while the wheels are measured.
		car.GetComponent<Rigidbody>().isKinematic = true;
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void compressionFollowsTheHubsHeightAboveTheGround(bool wheelCollider)
	{
		foreach (IRDSWheel w in wheels) w.oldSuspension = wheelCollider;
		drive(0.44f);
		Engine.frames(2);
		// 1 - (0.44 - 0.34 radius) / 0.2 travel
		Assert.Equal(0.5f, wheel.GetCompression(), 3);
		place(0.436f);
		Engine.frame();
		// 1 - (0.436 - 0.34) / 0.2 gives 0.52.
		Assert.Equal(0.52f, wheel.GetCompression(), 3);
		Assert.Equal(1f, wheel.compresionRatio, 2);
	}

	[Fact]
	public void oldSuspensionKeepsAWheelColliderTheWheelAlreadyCarries()
	{
		foreach (IRDSWheel w in wheels)
		{
			w.oldSuspension = true;
			w.gameObject.AddComponent<WheelCollider>();
		}
		drive(0.44f);
		Engine.frames(2);
		// A WheelCollider already on the wheel is kept, and compression still reads 0.5.
		Assert.NotNull(wheel.GetComponent<WheelCollider>());
		Assert.Equal(0.5f, wheel.GetCompression(), 3);
	}

	[Fact]
	public void radiusAndTravelSetAtRuntimeReachTheRaycastSuspension()
	{
		foreach (IRDSWheel w in wheels) w.oldSuspension = false;
		drive(0.44f);
		Engine.frames(2);
		wheel.SetRadius(0.3f);
		wheel.SetSuspensionTravel(0.4f);
		Engine.frames(2);
		// 1 - (0.44 - 0.3 radius) / 0.4 travel
		Assert.Equal(0.65f, wheel.GetCompression(), 3);
	}

	[Fact]
	public void raycastSpringCarriesTheLoadAndTheBumpStopPushesPastFullTravel()
	{
		foreach (IRDSWheel w in wheels)
		{
			w.newSuspensionSpring = 50000;
			w.newSuspensionSpringFactorMin = 0.1f;
			w.newSuspensionSpringFactorMax = 0.2f;
		}
		drive(0.44f);
		Engine.frames(2);
		// 0.5 * 0.2 m * 0.15 * 50000
		Assert.Equal(750f, wheel.GetNormalForce(), 0);
		place(0.33f);
		Engine.frames(2);
		// 1 * 0.2 m * 0.2 * 50000, and 1500 for 0.01 m past full travel
		Assert.Equal(3500f, wheel.GetNormalForce(), 0);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void groundMaterialSetsTheWheelsFactors(bool wheelCollider)
	{
		PhysicMaterial grass = new PhysicMaterial("Grass") { dynamicFriction = 0.7f };
		PhysicMaterial mud = new PhysicMaterial("Mud") { dynamicFriction = 0.4f };
		skidmarks.grassPhysicMaterial = new IRDSSkidmarks.GroundMaterial { physicsMaterials = grass, rollingResistCoef = 0.5f, sinkFactor = 0.02f };
		skidmarks.physicsMaterials.Add(new IRDSSkidmarks.GroundMaterial { physicsMaterials = mud, sinkFactor = 0.05f });
		ground.GetComponent<Collider>().sharedMaterial = grass;
		foreach (IRDSWheel w in wheels) w.oldSuspension = wheelCollider;
		drive(0.44f);
		Engine.frame();
		// Grass, held apart from the list, reads as index -2, and mud, the first list entry, reads
		// as index 0. Friction comes from the physic material and the sink factor from the entry.
		Assert.Equal(-2, wheel.materialIndex);
		Assert.Equal(0.7f, wheel.materialFriction);
		Assert.Equal(0.5f, wheel.rollingFriction);
		Assert.Equal(0.02f, wheel.materialSinkFactor);
		ground.GetComponent<Collider>().sharedMaterial = mud;
		Engine.frame();
		Assert.Equal(0, wheel.materialIndex);
		Assert.Equal(0.4f, wheel.materialFriction);
		Assert.Equal(0.05f, wheel.materialSinkFactor);
	}

	[Fact]
	public void airborneWheelSpinsDownByItsBrakeAndFriction()
	{
		drive(5f);
		// The AI holds its brake before the race starts.
		Engine.frames(2);
		wheel.SetBrakeFrictionTorque(4000);
		wheel.SetInertia(2.2f);
		wheel.angularVelocity = 100;
		Engine.frame();
		// (4000 + 10) * 0.02 s / 2.2 a step
		Assert.Equal(100 - 4010 * 0.02f / 2.2f, wheel.GetAngularVelocity(), 3);
	}

	[Fact]
	public void suspensionGeometriesMoveTheWheel()
	{
		IRDSWheel.IRDSBasicSuspension basic = new IRDSWheel.IRDSBasicSuspension { wheel_hub = new Vector3(0.5f, 0, 0) };
		basic.Init(new Vector3(0.5f, 0, 0));
		// The hub swings on a 0.5 arm: 0.464² + 0.186² ≈ 0.25, so it stays 0.5 from the pivot
		// while rising.
		Vector3 swung = basic.GetWheelPosition(1, 0.2f);
		Assert.Equal(0.464f, swung.x, 3);
		Assert.Equal(0.186f, swung.y, 3);
		IRDSWheel.IRDSWishboneSuspension wishbone = new IRDSWheel.IRDSWishboneSuspension
		{
			up_ch0 = new Vector3(0, 0.3f, 0), up_hub = new Vector3(0.5f, 0.3f, 0), lo_hub = new Vector3(0.5f, 0, 0)
		};
		wishbone.Init();
		Vector3 hub = new Vector3(0.6f, 0, 0);
		// For the wishbone, full compression keeps the hub at 0, and none drops it by the 0.2
		// travel.
		Assert.Equal(0f, wishbone.GetWheelPosition(1, hub, 0.2f, false).y, 3);
		Assert.Equal(-0.2f, wishbone.GetWheelPosition(0, hub, 0.2f, false).y, 3);
	}

	[Fact]
	public void onlyTheOldSuspensionTypeIgnoresTheCamberSign()
	{
		drive(0.44f);
		Engine.frame();
		float[] a = wheel.GetACoefficients().ToArray();
		// A nonzero a[8] gives camber an effect. With the type the car is built with, the force is
		// the same for camber 2 and -2; with Basic it is not.
		a[8] = 0.1f;
		wheel.SetACoefficients(a);
		Assert.Equal(wheel.CalcLateralForce(0.05f, 2), wheel.CalcLateralForce(0.05f, -2));
		wheel.suspensionType = IRDSWheel.SuspensionType.Basic;
		Assert.NotEqual(wheel.CalcLateralForce(0.05f, 2), wheel.CalcLateralForce(0.05f, -2));
	}
}
