/*
 * Tests how IRDSPlayerControls turns held keys, axes, virtual buttons and touches into the values
 * of the car's IRDSCarControllInput, set through the host side of the Input stub while Engine
 * steps frames. The asserted numbers fit 0.02 s a frame, so 30 frames are 0.6 s. Control fields
 * are changed before drive() activates the car, and the touch tests set GAME_CONTROLS and then
 * build a second car.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>IRDSPlayerControls on a player's car as host/ builds it, held still in the air.</summary>
public class CarInputTests : Game
{
	GameObject car;
	IRDSPlayerControls controls { get { return car.GetComponent<IRDSPlayerControls>(); } }
	IRDSCarControllInput input { get { return car.GetComponent<IRDSCarControllInput>(); } }

	/// <summary>
	/// xUnit makes a new instance for each test, so every test gets its own car.
	/// </summary>
	public CarInputTests() { car = CarPrefabs.build("Car", true); }

	void drive()
	{
		car.SetActive(true);
		car.GetComponent<Rigidbody>().isKinematic = true;
	}

	[Fact]
	public void keyboardRampsFollowTheirTimesAndTheSpeed()
	{
		drive();
		Input.holdKey(KeyCode.UpArrow, true);
		Input.holdKey(KeyCode.RightArrow, true);
		Input.holdKey(KeyCode.Space, true);
		Engine.frames(30);
		// After 0.6 s, throttle and handbrake have risen at 1 a second to 0.6, and steering at
		// 1/1.2 a second, the speed formula below at rest, to 0.5.
		Assert.Equal(0.6f, input.inputTorque, 3);
		Assert.Equal(0.5f, input.inputSteer, 3);
		Assert.Equal(0.6f, input.handbrake, 3);
		Input.holdKey(KeyCode.UpArrow, false);
		Input.holdKey(KeyCode.RightArrow, false);
		Input.holdKey(KeyCode.Space, false);
		Engine.frame();
		// Back to centre at 1 / 0.6 s, three times as fast from 0.5 off it.
		Assert.Equal(0.4f, input.inputSteer, 3);
		Assert.Equal(0.56f, input.inputTorque, 3);
		Assert.Equal(0.58f, input.handbrake, 3);
		// From the rates just shown, steering needs 4 frames, throttle 14 and handbrake 29 to
		// reach rest, so the left turn starts from centre.
		Engine.frames(30);
		car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
		Input.holdKey(KeyCode.LeftArrow, true);
		Engine.frames(10);
		// 1 / (1.2 + 0.1 * 20) = 0.3125 a second at 20 m/s.
		Assert.Equal(-0.0625f, input.inputSteer, 3);
	}

	[Fact]
	public void analoguePedalsMapFromRestToFullTravel()
	{
		controls.controlType = IRDSPlayerControls.ControlType.Analogue;
		drive();
		// Vertical1 drives the throttle, Vertical2 the brake and Clutch the clutch, as read by the
		// asserts after ten frames, 0.2 s.
		Input.setAxis("Vertical1", 0);
		Input.setAxis("Vertical2", 1);
		Input.setAxis("Clutch", 0.6f);
		Engine.frames(10);
		Assert.Equal(0.2f, input.inputTorque, 3);
		Assert.Equal(1f, input.brake, 3);
		// A pedal at 0.8 times the clutch ramp, 0.4 after 10 frames.
		Assert.Equal(0.32f, input.inputClutch, 3);
	}

	[Fact]
	public void analogueNitroStaysOnWhileItsButtonIsHeld()
	{
		controls.controlType = IRDSPlayerControls.ControlType.Analogue;
		drive();
		Input.holdButton("Nitro", true);
		Engine.frames(3);
		Assert.True(input.activateNitro);
		Input.holdButton("Nitro", false);
		Engine.frame();
		Assert.False(input.activateNitro);
	}

	[Fact]
	public void zeroRampTimesSurviveAFrameThatTakesNoTime()
	{
		controls.throttleTime = 0;
		controls.clutchReleaseTime = 0;
		drive();
		Input.holdKey(KeyCode.UpArrow, true);
		// A frame of no time with both ramp times at zero; the normal frame after it must still
		// leave throttle and clutch at exactly 1, with no NaN carried over.
		Engine.frame(0f);
		Engine.frame();
		Assert.Equal(1f, input.inputTorque);
		Assert.Equal(1f, input.inputClutch);
	}

	[Fact]
	public void gearShifterButtonsSelectGearsSkippingNeutral()
	{
		controls.controlType = IRDSPlayerControls.ControlType.Analogue;
		controls.useGearShifter = true;
		controls.gearShifterButtons = Enumerable.Range(0, 8).Select(i => "Gear" + i).ToList();
		// Manual, so the drivetrain changes no gear by itself between the frames read below.
		car.GetComponent<IRDSDrivetrain>().automatic = false;
		drive();
		int[] gears = new int[4];
		string[] held = { null, "Gear0", "Gear2", "Gear7" };
		for (int i = 0; i < held.Length; i++)
		{
			if (held[i] != null) Input.holdButton(held[i], true);
			Engine.frame();
			gears[i] = car.GetComponent<IRDSDrivetrain>().gear;
			if (held[i] != null) Input.holdButton(held[i], false);
		}
		Assert.Equal(new[] { 1, 0, 3, 6 }, gears);
	}
	[Fact]
	public void touchButtonsRampWhileTouchedAndZeroWhenLetGo()
	{
		Environment.SetEnvironmentVariable("GAME_CONTROLS", "ButtonsSteering");
		car = CarPrefabs.build("Car", true);
		drive();
		// addTouch lasts one frame, so both points are added again before each of the 12 frames,
		// 0.24 s.
		for (int i = 0; i < 12; i++)
		{
			// The accelerate and steer-left points that README.md gives.
			Input.addTouch(new Vector2(921, 121), TouchPhase.Stationary);
			Input.addTouch(new Vector2(89, 121), TouchPhase.Stationary);
			Engine.frame();
		}
		// Throttle rose at 1 a second to 0.24 and steering at 1/1.2 a second to 0.2, leftward.
		Assert.Equal(0.24f, input.inputTorque, 3);
		Assert.Equal(-0.2f, input.inputSteer, 3);
		// A single frame with no touch drops both straight to 0, not along a ramp.
		Engine.frame();
		Assert.Equal(0f, input.inputTorque);
		Assert.Equal(0f, input.inputSteer);
	}

	[Fact]
	public void touchWheelSteersByTheDragFromWhereTheFingerCameDown()
	{
		Environment.SetEnvironmentVariable("GAME_CONTROLS", "TouchSteering");
		car = CarPrefabs.build("Car", true);
		drive();
		Engine.frame();
		Input.holdTouch(new Vector2(200, 200), true);
		Engine.frame();
		// Lifting and putting a finger down 45 pixels right within one frame leaves a finger down
		// every frame, so the wheel keeps its anchor at 200, 200 and reads a drag.
		Input.holdTouch(new Vector2(200, 200), false);
		Input.holdTouch(new Vector2(245, 200), true);
		Engine.frames(40);
		Assert.Equal(0.5f, input.inputSteer, 3);
		Input.holdTouch(new Vector2(245, 200), false);
		Engine.frame();
		// Lifted, the wheel lets go of its anchor: a finger put down where the last one was steers nothing.
		Input.holdTouch(new Vector2(245, 200), true);
		Engine.frames(5);
		Assert.Equal(0f, input.inputSteer, 3);
	}
}
