/*
 * Turns player input from joystick axes, keyboard keys or on-screen touch controls with tilt
 * steering into smoothed steering, throttle, brake, handbrake and clutch values, and writes them
 * each frame into the sibling IRDSCarControllInput component. Start caches the Rigidbody, the
 * input component and the drivetrain. It then calls InitializeInputs to build the selected touch
 * layout and seed the low-pass filters, and replaces some zero timing values with float.Epsilon.
 * Update picks the analogue, keyboard or mobile routine from controlType. Each routine ramps
 * values kept in the Car struct and in private fields that persist between frames, then copies
 * them to carInputs. OnGUI draws the touch steering wheel, and ClearCurrentMobileInput removes the
 * layout InitializeInputs built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IRDSPlayerControls : MonoBehaviour
{
	/// <summary>
	/// Cached in Start. Its velocity gives the speed and travel direction that the steering
	/// routines compare with the car's forward axis to work out how far the car is sliding.
	/// </summary>
	private Rigidbody body;

	/// <summary>
	/// Chooses the routine Update runs each frame. Old_Previus_Version follows
	/// carInputs.controllerInputDigital, and Analogue and Keyboard map straight to their routines.
	/// Mobile needs a non-empty mobileControls. External makes Update zero the Car values and write
	/// nothing to carInputs.
	/// </summary>
	public enum ControlType
	{
		Old_Previus_Version = 0,
		Analogue,
		Keyboard,
		Mobile,
		External
	}

	/// <summary>
	/// How a touch layout steers. The two accelerometer modes feed one tilt axis through the
	/// low-pass filter, and TouchSteering measures a horizontal drag inside rTouchStrSector.
	/// ButtonsSteering uses the left and right textures, which InitializeInputs creates only in
	/// this mode.
	/// </summary>
	public enum MobileType
	{
		AccelerometerX = 0,
		AccelerometerY,
		TouchSteering,
		ButtonsSteering
	}

	/// <summary>
	/// Kind tag kept on each custom button next to its paramFunction value.
	/// </summary>
	public enum ParameterType
	{
		Float = 0,
		Int,
		String,
		GameObject,
		Vector3,
		Vector2,
		Vector4
	}


	/// <summary>
	/// Filter settings for one analog axis. With analogRawInputs set, the axis is smoothed by
	/// LowPassFilterAccelerometer using LowPassFilterFactor = updateInterval /
	/// LowPassKernelWidthInSeconds. Readings inside plus or minus deadZone become 0, and the rest
	/// are rescaled and multiplied by sensitivity. With it clear, the axis goes through the normal
	/// ramps instead.
	/// </summary>
	[Serializable]
	public class IRDSAnalogueRawInputs
	{
		public bool analogRawInputs;
		public float LowPassFilterFactor;
		/// <summary>
		/// Running filter state, passed by ref every frame. InitializeInputs seeds it with the
		/// current axis reading, so smoothing does not start by climbing up from 0.
		/// </summary>
		public float lowPassValue = 0.0f;
		/// <summary>
		/// With the default 1/60 and a one-second kernel the factor is about 0.0167, so each frame
		/// the filtered value moves about 1.7% of the way to the raw reading.
		/// </summary>
		public float updateInterval = 1.0f / 60.0f;
		/// <summary>
		/// Readings with magnitude at or below this become 0; larger ones are rescaled so the
		/// output can still reach 1. With 0.01, a reading of 0.5 becomes (0.5 - 0.01) / 0.99, about
		/// 0.495.
		/// </summary>
		public float deadZone = 0.01f;
		public float LowPassKernelWidthInSeconds = 1.0f;
		public float sensitivity = 1.0f;
	}

	/// <summary>
	/// One on-screen touch layout; mobileControls holds several and mobileControlSelected picks the
	/// one in use. Each icon that is set gets a GUITexture in the matching gt_ field when
	/// InitializeInputs runs. Pos fields are screen fractions with y counted from the top, and Size
	/// fields are pixels. The Alpha fields are the idle and touched opacities that
	/// CarControllerMobile applies every frame.
	/// </summary>
	[Serializable]
	public class IRDSMobileControlers
	{
		public string layoutName = "New Layout";
		public bool autoResize;
		/// <summary>
		/// Reference resolution for autoResize. Sizes are multiplied by the screen size divided by
		/// this, so on a 2048x1536 screen the default gives a factor of 2 and a 50-pixel button is
		/// drawn 100 pixels wide.
		/// </summary>
		public Vector2 autoResizeBaseResolution = new Vector2(1024, 768);
		public MobileType mobileType = MobileType.TouchSteering;
		public Texture2D accelIcon;
		public Texture2D brakeIcon;
		public Texture2D handBrakeIcon;
		public Texture2D shiftUpIcon;
		public Texture2D shiftDwnIcon;

		public Texture2D touchSteering;

		public Texture2D rbuttonSteering;

		public Texture2D lbuttonSteering;

		public Texture2D clutchIcon;

		public Texture2D nitroIcon;

		/// <summary>
		/// When set, OnGUI draws the touchSteering texture stretched over rTouchStrSector, so the
		/// drag area can be seen.
		/// </summary>
		public bool testSector;
		/// <summary>
		/// With TouchSteering or ButtonsSteering, makes CarControllerMobile map the touch input
		/// straight to Car.Steering through the dead zone and steerSensitivity, instead of using
		/// the timed steering ramp.
		/// </summary>
		public bool accelerometerSettings;

		public Rect rAccel;
		public Rect rBrake;
		public Rect rHandBrake;
		public Rect rShiftUp;
		public Rect rShiftDown;
		public Rect rTouchStr;
		/// <summary>
		/// Drag area for TouchSteering, rebuilt in every OnGUI call in GUI coordinates with the
		/// origin at the top left; CarControllerMobile flips touch y before testing against it.
		/// Unity runs Update before OnGUI, so the test uses the rectangle from the previous frame,
		/// and an empty one on the first frame.
		/// </summary>
		public Rect rTouchStrSector;
		/// <summary>
		/// True while some touch is inside the drag area. On the frame it turns true, the touch
		/// position is saved as touchSteeringFirstHitPos, which is the origin the drag is measured
		/// from and the point where OnGUI draws the wheel.
		/// </summary>
		public bool wasLastTouchStr;
		public Rect rRBtnStr;
		public Rect rLBtnStr;
		public Rect rClutch;
		public Rect rNitro;

		/// <summary>
		/// Tilt filter state, set in InitializeInputs for the accelerometer modes. lowPassValue
		/// starts at the current tilt, and the factor is AccelerometerUpdateInterval /
		/// LowPassKernelWidthInSeconds.
		/// </summary>
		public float LowPassFilterFactor;
		public float lowPassValue;

		/// <summary>
		/// Created by InitializeInputs only for icons that are set, and the rest stay null. That is
		/// why every hit test and colour change first checks for null.
		/// </summary>
		public GUITexture gt_accel;
		public GUITexture gt_brake;
		public GUITexture gt_handBrake;
		public GUITexture gt_shiftUp;
		public GUITexture gt_shiftDwn;
		public GUITexture gt_touchSteering;
		public GUITexture gt_rbuttonSteering;
		public GUITexture gt_lbuttonSteering;
		public GUITexture gt_clutch;
		public GUITexture gt_nitro;

		/// <summary>
		/// Each control has an idle alpha and a touched alpha. CarControllerMobile sets the touched
		/// one when a touch hits the control and puts back the idle one otherwise, keeping the
		/// texture's other colour channels.
		/// </summary>
		public float accelAlpha = 0.35f;
		public float accelAlphaDown = 0.35f;
		public float brakeAlpha = 0.35f;
		public float brakeAlphaDown = 0.35f;
		public float handBrakeAlpha = 0.35f;
		public float handBrakeAlphaDown = 0.35f;
		public float shiftUpAlpha = 0.35f;
		public float shiftUpAlphaDown = 0.35f;
		public float shiftDownAlpha = 0.35f;
		public float shiftDownAlphaDown = 0.35f;
		public float touchSteeringAlpha = 0.35f;
		public float rbuttonSteeringAlpha = 0.35f;
		public float rbuttonSteeringAlphaDown = 0.35f;
		public float lbuttonSteeringAlpha = 0.35f;
		public float lbuttonSteeringAlphaDown = 0.35f;
		public float clutchAlpha = 0.35f;
		public float clutchAlphaDown = 0.35f;
		public float nitroAlpha = 0.35f;
		public float nitroAlphaDown = 0.35f;
		/// <summary>
		/// Positions are read as screen fractions from 0 to 1, with y measured from the top, and
		/// InitializeInputs clamps them so the whole button stays on screen. Sizes are in pixels.
		/// </summary>
		public Vector2 clutchPos = Vector2.zero;
		public Vector2 clutchSize = new Vector2(50, 50);
		public Vector2 nitroPos = Vector2.zero;
		public Vector2 nitroSize = new Vector2(50, 50);
		public Vector2 accelPos = Vector2.zero;
		public Vector2 accelSize = new Vector2(50, 50);
		public Vector2 brakePos = Vector2.zero;
		public Vector2 brakeSize = new Vector2(50, 50);
		public Vector2 handBrakePos = Vector2.zero;
		public Vector2 handBrakeSize = new Vector2(50, 50);
		public Vector2 shiftUpPos = Vector2.zero;
		public Vector2 shiftUpSize = new Vector2(50, 50);
		public Vector2 shiftDownPos = Vector2.zero;
		public Vector2 shiftDownSize = new Vector2(50, 50);
		public Vector2 touchSteeringPos = Vector2.zero;
		public Vector2 touchSteeringSize = new Vector2(50, 50);
		public Vector2 touchSteeringSectorPos = Vector2.zero;
		/// <summary>
		/// OnGUI multiplies the sector position and size by the screen width and height, so both
		/// are laid out in screen-relative units rather than pixels.
		/// </summary>
		public Vector2 touchSteeringSectorSize = new Vector2(250, 250);
		/// <summary>
		/// Degrees the wheel texture is rotated at full steering. OnGUI multiplies it by
		/// carInputs.inputSteer, so 0.5 steering with the default 90 turns it 45 degrees.
		/// </summary>
		public float touchSteeringMaxAngle = 90;
		/// <summary>
		/// Horizontal drag in pixels that gives full steering. With 90, a finger 45 pixels right of
		/// its first hit point gives 0.5, and any drag past 90 pixels stays at plus or minus 1.
		/// </summary>
		public float touchSteeringLength = 90;
		public Vector2 rbuttonSteeringPos = Vector2.zero;
		public Vector2 rbuttonSteeringSize = new Vector2(50, 50);
		public Vector2 lbuttonSteeringPos = Vector2.zero;
		public Vector2 lbuttonSteeringSize = new Vector2(50, 50);
		/// <summary>
		/// Dead zone applied to tilt, and to touch input when accelerometerSettings is set;
		/// steerSensitivity then scales the rescaled value.
		/// </summary>
		public float accelerometerDeadZone = 0.01f;
		public float AccelerometerUpdateInterval = 1.0f / 60.0f;
		public float LowPassKernelWidthInSeconds = 1.0f;
		public float steerSensitivity = 1.0f;
		/// <summary>
		/// Starts at (-1, -1) and is overwritten on the first touch inside the drag area.
		/// </summary>
		public Vector2 touchSteeringFirstHitPos = -Vector2.one;

		/// <summary>
		/// Extra buttons for this layout. InitializeInputs builds a GUITexture for each one that
		/// has a texture, and CarControllerMobile sends their messages.
		/// </summary>
		[SerializeField]
		public List<IRDSAditionalButtons> customButtons = new List<IRDSAditionalButtons>();
	}

	/// <summary>
	/// An extra touch button. Every frame a touch is on it, pressed is set and the button is drawn
	/// with alphaDown. If targetObject and targetFunction are set, SendMessage calls targetFunction
	/// on targetObject with paramFunction when that is not null, or with no argument otherwise.
	/// DontRequireReceiver means a missing method is ignored. The message repeats each frame the
	/// button is held, once per touch on it.
	/// </summary>
	[Serializable]
	public class IRDSAditionalButtons
	{
		public GUITexture gt_button;
		public Texture2D texture;
		public Vector2 size = Vector2.zero;
		public Vector2 position = Vector2.zero;
		public float alpha = 0.35f;
		public float alphaDown = 1.0f;
		public GameObject targetObject;
		public string targetFunction = string.Empty;
		/// <summary>
		/// Reset to false at the start of every CarControllerMobile call, so it reflects only the
		/// current frame's touches.
		/// </summary>
		public bool pressed;
		public ParameterType parameterType;
		public object paramFunction;
	}

	/// <summary>
	/// The Get and Set methods below read and write the timing fields directly, with no range
	/// checks. A zero set after Start is not replaced by float.Epsilon, as Start does for
	/// throttleTime, throttleReleaseTime, steerTime and steerReleaseTime.
	/// </summary>
	public float GetThrottleTime()
	{
		return this.throttleTime;
	}

	public float GetThrottleTimeTraction()
	{
		return this.throttleTimeTraction;
	}

	public float GetThrottleReleaseTime()
	{
		return this.throttleReleaseTime;
	}

	public float GetThrottleReleaseTimeTraction()
	{
		return this.throttleReleaseTimeTraction;
	}

	public float GetSteerTime()
	{
		return this.steerTime;
	}

	public float GetVeloSteerTime()
	{
		return this.veloSteerTime;
	}

	public float GetSteerReleaseTime()
	{
		return this.steerReleaseTime;
	}

		public float GetVeloSteerReleaseTime()
		{
			return this.veloSteerReleaseTime;
		}

	public float GetSteerCorrectionFactor()
	{
		return this.steerCorrectionFactor;
	}

		public void SetThrottleTime(float Value)
		{
			this.throttleTime = Value;
		}

		public void SetThrottleTimeTraction(float Value)
		{
			this.throttleTimeTraction = Value;
		}

		public void SetThrottleReleaseTime(float Value)
		{
			this.throttleReleaseTime = Value;
		}

		public void SetThrottleReleaseTimeTraction(float Value)
		{
			this.throttleReleaseTimeTraction = Value;
		}

		public void SetSteerTime(float Value)
		{
			this.steerTime = Value;
		}

		public void SetVeloSteerTime(float Value)
		{
			this.veloSteerTime = Value;
		}

		public void SetSteerReleaseTime(float Value)
		{
			this.steerReleaseTime = Value;
		}

		public void SetVeloSteerReleaseTime(float Value)
		{
			this.veloSteerReleaseTime = Value;
		}

		public void SetSteerCorrectionFactor(float Value)
		{
			this.steerCorrectionFactor = Value;
		}

	/// <summary>
	/// Seconds added to steerReleaseTime per unit of speed while steering eases back toward centre.
	/// At the default 0, the return rate does not depend on speed.
	/// </summary>
	public float veloSteerReleaseTime;

	/// <summary>
	/// Seconds for a held throttle to ramp from 0 to 1. Each frame adds Time.deltaTime /
	/// throttleTime, so at 0.02 s per frame and 1 s it takes 50 frames. The analogue brake button
	/// and the brake ramp without wheel slip use it too.
	/// </summary>
	public float throttleTime = 1.0f;

	/// <summary>
	/// Brake ramp-up time used when the drivetrain reports a slip ratio of 0.2 or more, or there is
	/// no drivetrain. At 10 s a held brake gains only 0.002 per 0.02 s frame instead of 0.02.
	/// </summary>
	public float throttleTimeTraction = 10.0f;

	/// <summary>
	/// Seconds for the throttle, and for the brake without slip, to fall from 1 to 0 when released.
	/// </summary>
	public float throttleReleaseTime = 0.5f;

	/// <summary>
	/// Brake release time while slipping. At 0.1 s a released brake drops by 0.2 per 0.02 s frame.
	/// </summary>
	public float throttleReleaseTimeTraction = 0.1f;

	public bool tractionControl = true;

	/// <summary>
	/// Steering moves at 1 / (steerTime + veloSteerTime × speed) per second when turning away from
	/// centre. At 20 units/s with the defaults that is 1 / (1.2 + 0.1 × 20) = 0.3125 per second, so
	/// full lock from centre takes 3.2 s before any correction boost.
	/// </summary>
	public float steerTime = 1.2f;

	public float veloSteerTime = 0.1f;

	/// <summary>
	/// Used in the same formula with veloSteerReleaseTime while the steering value is on one side
	/// of centre and the target lies toward the other side, that is, while it returns toward
	/// centre.
	/// </summary>
	public float steerReleaseTime = 0.6f;

	/// <summary>
	/// Speeds up a steering change that heads toward angleDif, the steering value matching the
	/// car's slide angle. The rate is multiplied by 1 + gap × factor, so with steering 0.5,
	/// angleDif 0 and factor 4 the rate triples.
	/// </summary>
	public float steerCorrectionFactor = 4;

	/// <summary>
	/// Axis and button names looked up in Unity's Input Manager by the analogue routine;
	/// Input.GetAxis and Input.GetButton throw for a name that is not defined there.
	/// </summary>
	public string steeringAxis = "Horizontal";

	public string steeringButtonLeft = "Horizontal";

	public string steeringButtonRight = "Horizontal";

	public string throttleAxis = "Vertical1";

	public string throttleButton = "Vertical1";

	public string brakeAxis = "Vertical2";

	public string brakeButton = "Vertical2";

	public string shiftUpButton = "ShiftUp";

	public string shiftDownButton = "ShiftDown";

	public string handbrakeButton = "Jump";
	
	public string clutchAxis = "Clutch";

	public string clutchButton = "Clutch";

	/// <summary>
	/// Receives the final values. Its carPilot flag gates all player input, and its auto1, auto2
	/// and auto3 flags stop the brake, steering and throttle from being written. It also supplies
	/// maxSteerLock, pit state and the shift, engine, nitro and siren actions.
	/// </summary>
	private IRDSCarControllInput carInputs;

	/// <summary>
	/// Working values kept between frames. car is a struct held in a field, so this.Car.Brake +=
	/// ... changes the field itself; copying Car into a local and editing that would leave the
	/// stored values unchanged.
	/// </summary>
	public car Car;

	/// <summary>
	/// Supplies slipRatio for the brake ramps and gear data for the gear shifter. The brake ramps
	/// check it for null and fall back to the traction timings.
	/// </summary>
	private IRDSDrivetrain drivetrain;

	private Transform myTransform;

	/// <summary>
	/// When set, the analogue routine neither reads the throttle axis into Car.ThrottleInput nor
	/// updates throttleAxisInput. That field keeps its last value and is still added into
	/// Car.Throttle.
	/// </summary>
	public bool overrideThrottleAxis;

	/// <summary>
	/// When set, the analogue routine leaves Car.BrakeInput and brakeAxisInput as they are, and
	/// brakeAxisInput is still added into Car.Brake.
	/// </summary>
	public bool overrideBrakeAxis;

	public KeyCode throttleKey = KeyCode.UpArrow;

	/// <summary>
	/// Keyboard routine: raises the throttle like throttleKey, but is checked first and does not
	/// clear a negative Car.ThrottleInput.
	/// </summary>
	public KeyCode altThrottleKey = KeyCode.LeftShift;

	public KeyCode brakesKey = KeyCode.DownArrow;

	public KeyCode leftKey = KeyCode.LeftArrow;

	public KeyCode rightKey = KeyCode.RightArrow;

	public KeyCode handbrakeKey = KeyCode.Space;

	public KeyCode shiftUpKey = KeyCode.A;

	public KeyCode shiftDownKey = KeyCode.Z;
	
	public KeyCode clutchKey = KeyCode.S;

	/// <summary>
	/// Clutch ramp from 0 to 1. Holding the clutch key or button lowers it over clutchTime, and
	/// letting go raises it over clutchReleaseTime. It starts at 0, so with nothing held it climbs
	/// to 1 during the first clutchReleaseTime seconds.
	/// </summary>
	public float clutchInput;

	public float clutchTime = 1.0f;

	public float clutchReleaseTime = 0.5f;

	/// <summary>
	/// The handbrake ramps up over handbrakeTime while held and down over handbrakeReleaseTime
	/// otherwise, in every routine.
	/// </summary>
	public float handbrakeTime = 1.0f;

	public float handbrakeReleaseTime = 1.0f;

	public KeyCode startEngineKey = KeyCode.Q;

	public string startEngineButton = "StartEngine";

	public KeyCode nitroKey = KeyCode.LeftControl;

	public string nitroButton = "Nitro";

	public ControlType controlType;

	/// <summary>
	/// Index into mobileControls. The routines index the list with it whenever the list is
	/// non-empty, so it must be below Count; only OnGUI compares it with Count.
	/// </summary>
	public int mobileControlSelected = 0;

	[SerializeField]
	public List<IRDSMobileControlers> mobileControls = new List<IRDSMobileControlers>();

	/// <summary>
	/// Touch state for the current frame, cleared at the start of each CarControllerMobile call and
	/// set by any touch that hits the matching control.
	/// </summary>
	bool brake;

	bool throttle;

	bool upB;

	/// <summary>
	/// Whether the shift-up button was already down last frame, so a held touch shifts only once.
	/// It clears only when no touch is on the button or there are no touches at all.
	/// </summary>
	bool lastUpB;

	bool downB;

	bool lastDownB;

	bool handBrake;

	bool rSteer;

	bool lSteer;

	bool clutchs;

	bool nitro;

	/// <summary>
	/// Per-axis filter settings for steering, throttle, brake and clutch in the analogue routine.
	/// InitializeInputs seeds them only for Analogue, or for Old_Previus_Version with analogue
	/// controller input.
	/// </summary>
	[SerializeField]
	public IRDSAnalogueRawInputs steerRawInput = new IRDSAnalogueRawInputs();

	[SerializeField]
	public IRDSAnalogueRawInputs throttleRawInput = new IRDSAnalogueRawInputs();

	[SerializeField]
	public IRDSAnalogueRawInputs brakeRawInput = new IRDSAnalogueRawInputs();

	[SerializeField]
	public IRDSAnalogueRawInputs clutchRawInput = new IRDSAnalogueRawInputs();

	public KeyCode activateSirenKey = KeyCode.E;

	public string activateSirenButton = "Siren";

	/// <summary>
	/// Analogue routine only: selects the gear from gearShifterButtons each frame instead of using
	/// the shift up and down buttons. Update turns it off whenever carInputs.auto3 is set.
	/// </summary>
	public bool useGearShifter;

	/// <summary>
	/// Holding button i selects gear index 0 for i = 0 and i + 1 otherwise, and no held button
	/// gives 1, so index 1 is reached only by letting go. With three buttons the indexes are 0, 2
	/// and 3, capped at gearRatios.Length - 1. The first held button in list order wins.
	/// </summary>
	public List<string> gearShifterButtons = new List<string>();

	public bool overrideNitroInput;

	/// <summary>
	/// Set once in Start from whether an enabled IRDSCarControllerAI is on the same object.
	/// </summary>
	public bool isAISystemActive;

	/// <summary>
	/// Ramp for the digital throttle button in the analogue routine, from 0 to 1, added to the axis
	/// part.
	/// </summary>
	private float throttleButtonInput;

	/// <summary>
	/// Axis part of the throttle in the analogue routine. It is kept between frames because it
	/// ramps rather than following the axis directly.
	/// </summary>
	private float throttleAxisInput;

	/// <summary>
	/// Brake counterparts of the two throttle fields; the brake axis part is copied from the axis
	/// rather than ramped.
	/// </summary>
	private float brakeButtonInput;

	private float brakeAxisInput;

	/// <summary>
	/// Chooses how the analogue routine reads the pedal axes. When set, the axis is clamped to
	/// 0..1, so its negative half is ignored. When clear, the full -1..1 range is mapped to 0..1 by
	/// (v + 1) / 2, so -1 gives 0, 0 gives 0.5 and 1 gives 1.
	/// </summary>
	public bool combinedAxisPedals;

	private void Start()
	{
		this.body = base.GetComponent<Rigidbody>();
		// Records once whether an AI controller is active on this car; later enabling or disabling
		// is not tracked.
		IRDSCarControllerAI carControllerAI = base.GetComponent<IRDSCarControllerAI>();
		this.isAISystemActive = (carControllerAI != null && carControllerAI.enabled);

		// carInputs must be cached before InitializeInputs, which reads carInputs.carPilot and
		// controllerInputDigital.
		this.carInputs = base.GetComponent<IRDSCarControllInput>();

		this.drivetrain = base.GetComponent<IRDSDrivetrain>();

		// Starts all working values at 0.
		this.Car = default(car);

		this.myTransform = base.transform;
		this.InitializeInputs();

		// Every ramp divides Time.deltaTime by one of these times. With float.Epsilon, a zero
		// deltaTime gives a step of 0 instead of the NaN that 0/0 would give, which Mathf.Clamp01
		// would keep. Any positive deltaTime gives a step so large that Clamp01 sends the value
		// straight to its limit in one frame.
		if (handbrakeTime == 0) { handbrakeTime = float.Epsilon; }
		if (handbrakeReleaseTime == 0) { handbrakeReleaseTime = float.Epsilon; }
		if (throttleTime == 0) { throttleTime = float.Epsilon; }
		if (throttleReleaseTime == 0) { throttleReleaseTime = float.Epsilon; }
		if (clutchTime == 0) { clutchTime = float.Epsilon; }
		if (clutchReleaseTime == 0) { clutchReleaseTime = float.Epsilon; }
		if (steerTime == 0) { steerTime = float.Epsilon; }
		if (steerReleaseTime == 0) { steerReleaseTime = float.Epsilon; }
	}

	/// <summary>
	/// Removes the current touch layout. Every GUITexture InitializeInputs creates is parented to
	/// one MobileControls object, so destroying the parent of the first one found removes them all,
	/// and the method returns after that single Destroy. An icon being set is taken to mean its
	/// GUITexture exists, so the layout must have been built by InitializeInputs for the same
	/// selection.
	/// </summary>
	public void ClearCurrentMobileInput()
	{
		if (controlType == ControlType.Mobile && mobileControls.Count != 0)
		{
			if (this.mobileControls[this.mobileControlSelected].customButtons.Count > 0)
			{
				for (int i = 0; i < this.mobileControls[this.mobileControlSelected].customButtons.Count; i++)
				{
					if (this.mobileControls[this.mobileControlSelected].customButtons[i].texture != null)
					{
						Destroy(this.mobileControls[this.mobileControlSelected].customButtons[i].gt_button.transform.parent.gameObject);
						return;
					}
				}
			}

			if (this.mobileControls[this.mobileControlSelected].accelIcon != null)
			{
				Destroy(this.mobileControls[this.mobileControlSelected].gt_accel.transform.parent.gameObject);
				return;
			}

			if (this.mobileControls[this.mobileControlSelected].brakeIcon != null)
			{
				Destroy(this.mobileControls[this.mobileControlSelected].gt_brake.transform.parent.gameObject);
				return;
			}

			if (this.mobileControls[this.mobileControlSelected].clutchIcon != null)
			{
				Destroy(this.mobileControls[this.mobileControlSelected].gt_clutch.transform.parent.gameObject);
				return;
			}

			if (this.mobileControls[this.mobileControlSelected].handBrakeIcon != null)
			{
				Destroy(this.mobileControls[this.mobileControlSelected].gt_handBrake.transform.parent.gameObject);
				return;
			}

			// Steering buttons count only in ButtonsSteering mode, matching when InitializeInputs
			// creates them.
			if (this.mobileControls[this.mobileControlSelected].lbuttonSteering != null && this.mobileControls[this.mobileControlSelected].mobileType == MobileType.ButtonsSteering)
			{
				Destroy(this.mobileControls[this.mobileControlSelected].gt_lbuttonSteering.transform.parent.gameObject);
				return;
			}

			if (this.mobileControls[this.mobileControlSelected].rbuttonSteering != null && this.mobileControls[this.mobileControlSelected].mobileType == MobileType.ButtonsSteering)
			{
				Destroy(this.mobileControls[this.mobileControlSelected].gt_rbuttonSteering.transform.parent.gameObject);
				return;
			}

			if (this.mobileControls[this.mobileControlSelected].nitroIcon != null)
			{
				Destroy(this.mobileControls[this.mobileControlSelected].gt_nitro.transform.parent.gameObject);
				return;
			}

			if (this.mobileControls[this.mobileControlSelected].shiftDwnIcon != null)
			{
				Destroy(this.mobileControls[this.mobileControlSelected].gt_shiftDwn.transform.parent.gameObject);
				return;
			}

			if (this.mobileControls[this.mobileControlSelected].shiftUpIcon != null)
			{
				Destroy(this.mobileControls[this.mobileControlSelected].gt_shiftUp.transform.parent.gameObject);
				return;
			}
		}
	}

	/// <summary>
	/// Builds the on-screen controls for the selected layout, only for the Mobile control type with
	/// carPilot set, then seeds the tilt and analog filters. All controls share one new
	/// MobileControls parent. Each control's transform position is in viewport units from 0 to 1,
	/// measured from the bottom left, and its pixelInset gives its pixel size growing up and to the
	/// right.
	/// </summary>
	public void InitializeInputs()
	{
		if (controlType == ControlType.Mobile && carInputs.carPilot)
		{
			// Touch layouts need several fingers at once, for example throttle and steering
			// together.
			Input.multiTouchEnabled = true;

			if (mobileControls.Count != 0)
			{
				GameObject mob = new GameObject();
				mob.name = "MobileControls";
				// Zero x and y scale makes a GUITexture take its size from pixelInset alone.
				Vector3 myScale = new Vector3(0,0,1);
				Vector2 calcPos = Vector2.zero, screenSize = new Vector2(Screen.width, Screen.height);
				// Per-axis scale from the layout's base resolution to the current screen, applied
				// only when autoResize is set.
				Vector2 scaleFactor = new Vector2(screenSize.x / mobileControls[mobileControlSelected].autoResizeBaseResolution.x, screenSize.y / mobileControls[mobileControlSelected].autoResizeBaseResolution.y);

				// Custom buttons are built before the built-in controls. Any button without a
				// texture is skipped, and its gt_button stays null.
				if (mobileControls[mobileControlSelected].customButtons.Count > 0)
				{
					for (int i = 0; i < mobileControls[mobileControlSelected].customButtons.Count; i++)
					{
						if (mobileControls[mobileControlSelected].customButtons[i].texture != null)
						{
                            mobileControls[mobileControlSelected].customButtons[i].gt_button = new GameObject().AddComponent<GUITexture>();
							mobileControls[mobileControlSelected].customButtons[i].gt_button.name = "Custom Button_" + i;
							mobileControls[mobileControlSelected].customButtons[i].gt_button.transform.parent = mob.transform;
							mobileControls[mobileControlSelected].customButtons[i].gt_button.transform.localScale = myScale;
							mobileControls[mobileControlSelected].customButtons[i].gt_button.texture = mobileControls[mobileControlSelected].customButtons[i].texture;


							if (mobileControls[mobileControlSelected].autoResize)
							{
								mobileControls[mobileControlSelected].customButtons[i].gt_button.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].customButtons[i].size.x * scaleFactor.x, mobileControls[mobileControlSelected].customButtons[i].size.y * scaleFactor.y);

								// Converts the top-down fraction into the bottom-up viewport
								// position and clamps it so the scaled button's right and top
								// edges stay on screen. On a 1024x768 screen, a 50-pixel button at
								// position (1, 0) is clamped to x = 1 - 50/1024, about 0.951, and
								// y = 1 - 50/768, about 0.935.
								calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].customButtons[i].position.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].customButtons[i].size.x * scaleFactor.x / Screen.width));
								calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].customButtons[i].position.y, 0.0f, 1.0f - ((mobileControls[mobileControlSelected].customButtons[i].size.y * scaleFactor.y) / Screen.height));
							}
							else
							{
								// Without autoResize, the pixel size is used as given, and the
								// clamp uses it unscaled.
								mobileControls[mobileControlSelected].customButtons[i].gt_button.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].customButtons[i].size.x, mobileControls[mobileControlSelected].customButtons[i].size.y);

								calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].customButtons[i].position.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].customButtons[i].size.x / Screen.width));
								calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].customButtons[i].position.y, 0.0f, 1.0f - (mobileControls[mobileControlSelected].customButtons[i].size.y / Screen.height));
							}

							mobileControls[mobileControlSelected].customButtons[i].gt_button.transform.position = new Vector3(calcPos.x, calcPos.y, 1);
						}
					}
				}

				// Each built-in control below repeats the same steps: create, name, parent, size
				// from the layout, then clamp into the screen.
				if (mobileControls[mobileControlSelected].accelIcon != null)
				{
                    mobileControls[mobileControlSelected].gt_accel = new GameObject().AddComponent<GUITexture>();
					mobileControls[mobileControlSelected].gt_accel.name = "AccelInput";
					mobileControls[mobileControlSelected].gt_accel.transform.parent = mob.transform;
					mobileControls[mobileControlSelected].gt_accel.transform.localScale = myScale;
					mobileControls[mobileControlSelected].gt_accel.texture = mobileControls[mobileControlSelected].accelIcon;

					if (mobileControls[mobileControlSelected].autoResize)
					{
						mobileControls[mobileControlSelected].gt_accel.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].accelSize.x * scaleFactor.x, mobileControls[mobileControlSelected].accelSize.y * scaleFactor.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].accelPos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].accelSize.x * scaleFactor.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].accelPos.y, 0.0f, 1.0f - ((mobileControls[mobileControlSelected].accelSize.y * scaleFactor.y) / Screen.height));
					}
					else
					{
						mobileControls[mobileControlSelected].gt_accel.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].accelSize.x, mobileControls[mobileControlSelected].accelSize.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].accelPos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].accelSize.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].accelPos.y, 0.0f, 1.0f - (mobileControls[mobileControlSelected].accelSize.y / Screen.height));
					}

					mobileControls[mobileControlSelected].gt_accel.transform.position = new Vector3(calcPos.x, calcPos.y, 1);
				}

				if (mobileControls[mobileControlSelected].brakeIcon != null)
				{
                    mobileControls[mobileControlSelected].gt_brake = new GameObject().AddComponent<GUITexture>();
					mobileControls[mobileControlSelected].gt_brake.name = "BrakeInput";
					mobileControls[mobileControlSelected].gt_brake.transform.parent = mob.transform;
					mobileControls[mobileControlSelected].gt_brake.transform.localScale = myScale;
					mobileControls[mobileControlSelected].gt_brake.texture = mobileControls[mobileControlSelected].brakeIcon;

					if (mobileControls[mobileControlSelected].autoResize)
					{
						mobileControls[mobileControlSelected].gt_brake.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].brakeSize.x * scaleFactor.x, mobileControls[mobileControlSelected].brakeSize.y * scaleFactor.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].brakePos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].brakeSize.x * scaleFactor.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].brakePos.y, 0.0f, 1.0f - ((mobileControls[mobileControlSelected].brakeSize.y * scaleFactor.y) / Screen.height));
					}
					else
					{
						mobileControls[mobileControlSelected].gt_brake.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].brakeSize.x, mobileControls[mobileControlSelected].brakeSize.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].brakePos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].brakeSize.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].brakePos.y, 0.0f, 1.0f - (mobileControls[mobileControlSelected].brakeSize.y / Screen.height));
					}

					mobileControls[mobileControlSelected].gt_brake.transform.position = new Vector3(calcPos.x, calcPos.y, 1);
				}

				if (mobileControls[mobileControlSelected].clutchIcon != null)
				{
                    mobileControls[mobileControlSelected].gt_clutch = new GameObject().AddComponent<GUITexture>();
					mobileControls[mobileControlSelected].gt_clutch.name = "ClutchInput";
					mobileControls[mobileControlSelected].gt_clutch.transform.parent = mob.transform;
					mobileControls[mobileControlSelected].gt_clutch.transform.localScale = myScale;
					mobileControls[mobileControlSelected].gt_clutch.texture = mobileControls[mobileControlSelected].clutchIcon;

					if (mobileControls[mobileControlSelected].autoResize)
					{
						mobileControls[mobileControlSelected].gt_clutch.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].clutchSize.x * scaleFactor.x, mobileControls[mobileControlSelected].clutchSize.y * scaleFactor.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].clutchPos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].clutchSize.x * scaleFactor.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].clutchPos.y, 0.0f, 1.0f - ((mobileControls[mobileControlSelected].clutchSize.y * scaleFactor.y) / Screen.height));
					}
					else
					{
						mobileControls[mobileControlSelected].gt_clutch.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].clutchSize.x, mobileControls[mobileControlSelected].clutchSize.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].clutchPos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].clutchSize.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].clutchPos.y, 0.0f, 1.0f - (mobileControls[mobileControlSelected].clutchSize.y / Screen.height));
					}

					mobileControls[mobileControlSelected].gt_clutch.transform.position = new Vector3(calcPos.x, calcPos.y, 1);
				}

				if (mobileControls[mobileControlSelected].handBrakeIcon != null)
				{
                    mobileControls[mobileControlSelected].gt_handBrake = new GameObject().AddComponent<GUITexture>();
					mobileControls[mobileControlSelected].gt_handBrake.name = "HandBrakeInput";
					mobileControls[mobileControlSelected].gt_handBrake.transform.parent = mob.transform;
					mobileControls[mobileControlSelected].gt_handBrake.transform.localScale = myScale;
					mobileControls[mobileControlSelected].gt_handBrake.texture = mobileControls[mobileControlSelected].handBrakeIcon;

					if (mobileControls[mobileControlSelected].autoResize)
					{
						mobileControls[mobileControlSelected].gt_handBrake.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].handBrakeSize.x * scaleFactor.x, mobileControls[mobileControlSelected].handBrakeSize.y * scaleFactor.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].handBrakePos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].handBrakeSize.x * scaleFactor.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].handBrakePos.y, 0.0f, 1.0f - ((mobileControls[mobileControlSelected].handBrakeSize.y * scaleFactor.y) / Screen.height));
					}
					else
					{
						mobileControls[mobileControlSelected].gt_handBrake.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].handBrakeSize.x, mobileControls[mobileControlSelected].handBrakeSize.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].handBrakePos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].handBrakeSize.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].handBrakePos.y, 0.0f, 1.0f - (mobileControls[mobileControlSelected].handBrakeSize.y / Screen.height));
					}

					mobileControls[mobileControlSelected].gt_handBrake.transform.position = new Vector3(calcPos.x, calcPos.y, 1);
				}

				// Steering buttons are built only in ButtonsSteering mode, so the touch loop never
				// hits them in the other modes.
				if (mobileControls[mobileControlSelected].lbuttonSteering != null && mobileControls[mobileControlSelected].mobileType == MobileType.ButtonsSteering)
				{
                    mobileControls[mobileControlSelected].gt_lbuttonSteering = new GameObject().AddComponent<GUITexture>();
					mobileControls[mobileControlSelected].gt_lbuttonSteering.name = "SteerLeftInput";
					mobileControls[mobileControlSelected].gt_lbuttonSteering.transform.parent = mob.transform;
					mobileControls[mobileControlSelected].gt_lbuttonSteering.transform.localScale = myScale;
					mobileControls[mobileControlSelected].gt_lbuttonSteering.texture = mobileControls[mobileControlSelected].lbuttonSteering;

					if (mobileControls[mobileControlSelected].autoResize)
					{
						mobileControls[mobileControlSelected].gt_lbuttonSteering.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].lbuttonSteeringSize.x * scaleFactor.x, mobileControls[mobileControlSelected].lbuttonSteeringSize.y * scaleFactor.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].lbuttonSteeringPos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].lbuttonSteeringSize.x * scaleFactor.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].lbuttonSteeringPos.y, 0.0f, 1.0f - ((mobileControls[mobileControlSelected].lbuttonSteeringSize.y * scaleFactor.y) / Screen.height));
					}
					else
					{
						mobileControls[mobileControlSelected].gt_lbuttonSteering.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].lbuttonSteeringSize.x, mobileControls[mobileControlSelected].lbuttonSteeringSize.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].lbuttonSteeringPos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].lbuttonSteeringSize.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].lbuttonSteeringPos.y, 0.0f, 1.0f - (mobileControls[mobileControlSelected].lbuttonSteeringSize.y / Screen.height));
					}

					mobileControls[mobileControlSelected].gt_lbuttonSteering.transform.position = new Vector3(calcPos.x, calcPos.y, 1);
				}

				if (mobileControls[mobileControlSelected].rbuttonSteering != null && mobileControls[mobileControlSelected].mobileType == MobileType.ButtonsSteering)
				{
                    mobileControls[mobileControlSelected].gt_rbuttonSteering = new GameObject().AddComponent<GUITexture>();
					mobileControls[mobileControlSelected].gt_rbuttonSteering.name = "SteerRightInput";
					mobileControls[mobileControlSelected].gt_rbuttonSteering.transform.parent = mob.transform;
					mobileControls[mobileControlSelected].gt_rbuttonSteering.transform.localScale = myScale;
					mobileControls[mobileControlSelected].gt_rbuttonSteering.texture = mobileControls[mobileControlSelected].rbuttonSteering;

					if (mobileControls[mobileControlSelected].autoResize)
					{
						mobileControls[mobileControlSelected].gt_rbuttonSteering.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].rbuttonSteeringSize.x * scaleFactor.x, mobileControls[mobileControlSelected].rbuttonSteeringSize.y * scaleFactor.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].rbuttonSteeringPos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].rbuttonSteeringSize.x * scaleFactor.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].rbuttonSteeringPos.y, 0.0f, 1.0f - ((mobileControls[mobileControlSelected].rbuttonSteeringSize.y * scaleFactor.y) / Screen.height));
					}
					else
					{
						mobileControls[mobileControlSelected].gt_rbuttonSteering.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].rbuttonSteeringSize.x, mobileControls[mobileControlSelected].rbuttonSteeringSize.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].rbuttonSteeringPos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].rbuttonSteeringSize.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].rbuttonSteeringPos.y, 0.0f, 1.0f - (mobileControls[mobileControlSelected].rbuttonSteeringSize.y / Screen.height));
					}

					mobileControls[mobileControlSelected].gt_rbuttonSteering.transform.position = new Vector3(calcPos.x, calcPos.y, 1);
				}

				if (mobileControls[mobileControlSelected].nitroIcon != null)
				{
                    mobileControls[mobileControlSelected].gt_nitro = new GameObject().AddComponent<GUITexture>();
					mobileControls[mobileControlSelected].gt_nitro.name = "NitroInput";
					mobileControls[mobileControlSelected].gt_nitro.transform.parent = mob.transform;
					mobileControls[mobileControlSelected].gt_nitro.transform.localScale = myScale;
					mobileControls[mobileControlSelected].gt_nitro.texture = mobileControls[mobileControlSelected].nitroIcon;

					if (mobileControls[mobileControlSelected].autoResize)
					{
						mobileControls[mobileControlSelected].gt_nitro.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].nitroSize.x * scaleFactor.x, mobileControls[mobileControlSelected].nitroSize.y * scaleFactor.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].nitroPos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].nitroSize.x * scaleFactor.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].nitroPos.y, 0.0f, 1.0f - ((mobileControls[mobileControlSelected].nitroSize.y * scaleFactor.y) / Screen.height));
					}
					else
					{
						mobileControls[mobileControlSelected].gt_nitro.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].nitroSize.x, mobileControls[mobileControlSelected].nitroSize.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].nitroPos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].nitroSize.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].nitroPos.y, 0.0f, 1.0f - (mobileControls[mobileControlSelected].nitroSize.y / Screen.height));
					}

					mobileControls[mobileControlSelected].gt_nitro.transform.position = new Vector3(calcPos.x, calcPos.y, 1);
				}

				if (mobileControls[mobileControlSelected].shiftDwnIcon != null)
				{
					mobileControls[mobileControlSelected].gt_shiftDwn = new GameObject().AddComponent<GUITexture>();
					mobileControls[mobileControlSelected].gt_shiftDwn.name = "ShiftDownInput";
					mobileControls[mobileControlSelected].gt_shiftDwn.transform.parent = mob.transform;
					mobileControls[mobileControlSelected].gt_shiftDwn.transform.localScale = myScale;
					mobileControls[mobileControlSelected].gt_shiftDwn.texture = mobileControls[mobileControlSelected].shiftDwnIcon;

					if (mobileControls[mobileControlSelected].autoResize)
					{
						mobileControls[mobileControlSelected].gt_shiftDwn.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].shiftDownSize.x * scaleFactor.x, mobileControls[mobileControlSelected].shiftDownSize.y * scaleFactor.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].shiftDownPos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].shiftDownSize.x * scaleFactor.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].shiftDownPos.y, 0.0f, 1.0f - ((mobileControls[mobileControlSelected].shiftDownSize.y * scaleFactor.y) / Screen.height));
					}
					else
					{
						mobileControls[mobileControlSelected].gt_shiftDwn.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].shiftDownSize.x, mobileControls[mobileControlSelected].shiftDownSize.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].shiftDownPos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].shiftDownSize.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].shiftDownPos.y, 0.0f, 1.0f - (mobileControls[mobileControlSelected].shiftDownSize.y / Screen.height));
					}

					mobileControls[mobileControlSelected].gt_shiftDwn.transform.position = new Vector3(calcPos.x, calcPos.y, 1);
				}

				if (mobileControls[mobileControlSelected].shiftUpIcon != null)
				{
					mobileControls[mobileControlSelected].gt_shiftUp = new GameObject().AddComponent<GUITexture>();
					mobileControls[mobileControlSelected].gt_shiftUp.name = "ShiftUpInput";
					mobileControls[mobileControlSelected].gt_shiftUp.transform.parent = mob.transform;
					mobileControls[mobileControlSelected].gt_shiftUp.transform.localScale = myScale;
					mobileControls[mobileControlSelected].gt_shiftUp.texture = mobileControls[mobileControlSelected].shiftUpIcon;

					if (mobileControls[mobileControlSelected].autoResize)
					{
						mobileControls[mobileControlSelected].gt_shiftUp.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].shiftUpSize.x * scaleFactor.x, mobileControls[mobileControlSelected].shiftUpSize.y * scaleFactor.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].shiftUpPos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].shiftUpSize.x * scaleFactor.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].shiftUpPos.y, 0.0f, 1.0f - ((mobileControls[mobileControlSelected].shiftUpSize.y * scaleFactor.y) / Screen.height));
					}
					else
					{
						mobileControls[mobileControlSelected].gt_shiftUp.pixelInset = new Rect(0, 0, mobileControls[mobileControlSelected].shiftUpSize.x, mobileControls[mobileControlSelected].shiftUpSize.y);

						calcPos.x = Mathf.Clamp(mobileControls[mobileControlSelected].shiftUpPos.x, 0.0f, 1.0f - (mobileControls[mobileControlSelected].shiftUpSize.x / Screen.width));
						calcPos.y = Mathf.Clamp(1.0f - mobileControls[mobileControlSelected].shiftUpPos.y, 0.0f, 1.0f - (mobileControls[mobileControlSelected].shiftUpSize.y / Screen.height));
					}

					mobileControls[mobileControlSelected].gt_shiftUp.transform.position = new Vector3(calcPos.x, calcPos.y, 1);
				}
			}
		}

		// Seeds the tilt filter with the current accelerometer reading. This runs whenever the
		// list is non-empty, even when the control type is not Mobile.
		if (mobileControls.Count != 0 && mobileControls[mobileControlSelected].mobileType == MobileType.AccelerometerX)
		{
			mobileControls[mobileControlSelected].lowPassValue = Input.acceleration.x;

			mobileControls[mobileControlSelected].LowPassFilterFactor = mobileControls[mobileControlSelected].AccelerometerUpdateInterval / mobileControls[mobileControlSelected].LowPassKernelWidthInSeconds;
		}
		else if(mobileControls.Count != 0 && mobileControls[mobileControlSelected].mobileType == MobileType.AccelerometerY)
		{
			mobileControls[mobileControlSelected].lowPassValue = Input.acceleration.y;

			mobileControls[mobileControlSelected].LowPassFilterFactor = mobileControls[mobileControlSelected].AccelerometerUpdateInterval / mobileControls[mobileControlSelected].LowPassKernelWidthInSeconds;
		}

		// Raw axis filters are seeded only when the analogue routine will read them.
		if (steerRawInput.analogRawInputs)
		{
			if (controlType == ControlType.Analogue || (controlType == ControlType.Old_Previus_Version && !carInputs.controllerInputDigital))
			{
				steerRawInput.lowPassValue = Input.GetAxis(steeringAxis);

				steerRawInput.LowPassFilterFactor = steerRawInput.updateInterval / steerRawInput.LowPassKernelWidthInSeconds;
			}
		}

		if (throttleRawInput.analogRawInputs)
		{
			if (controlType == ControlType.Analogue || (controlType == ControlType.Old_Previus_Version && !carInputs.controllerInputDigital))
			{
				throttleRawInput.lowPassValue = Input.GetAxis(throttleAxis);

				throttleRawInput.LowPassFilterFactor = throttleRawInput.updateInterval / throttleRawInput.LowPassKernelWidthInSeconds;
			}
		}

		if (brakeRawInput.analogRawInputs)
		{
			if (controlType == ControlType.Analogue || (controlType == ControlType.Old_Previus_Version && !carInputs.controllerInputDigital))
			{
				brakeRawInput.lowPassValue = Input.GetAxis(brakeAxis);

				brakeRawInput.LowPassFilterFactor = brakeRawInput.updateInterval / brakeRawInput.LowPassKernelWidthInSeconds;
			}
		}

		if (clutchRawInput.analogRawInputs)
		{
			if (controlType == ControlType.Analogue || (controlType == ControlType.Old_Previus_Version && !carInputs.controllerInputDigital))
			{
				clutchRawInput.lowPassValue = Input.GetAxis(clutchAxis);

				clutchRawInput.LowPassFilterFactor = clutchRawInput.updateInterval / clutchRawInput.LowPassKernelWidthInSeconds;
			}
		}
	}

	/// <summary>
	/// Runs once a frame. With time paused or External control it zeroes the working values;
	/// otherwise, when carPilot is set, it runs the routine for controlType.
	/// </summary>
	private void Update()
	{
		// While carInputs.auto3 is set, the gear shifter is switched off, and it stays off
		// afterwards.
		if (carInputs.auto3 && useGearShifter)
		{
			useGearShifter = false;
		}

		if (Time.timeScale != 0 && controlType != ControlType.External)
		{
			if (carInputs.carPilot)
			{
				// A NaN handbrake would stay NaN through Mathf.Clamp01, since both of its
				// comparisons are false, so it is reset here before the ramps use it.
				if (float.IsNaN(this.Car.Handbrake))
				{
					this.Car.Handbrake = 0.0f;
				}

				switch (controlType)
				{
					case ControlType.Old_Previus_Version:
						if (carInputs.controllerInputDigital)
						{
							this.CarControllerDigitalInputs();
						}
						else
						{
							this.CarControllerAnalogueInput();
						}
						break;
					case ControlType.Analogue:
						this.CarControllerAnalogueInput();
						break;
					case ControlType.Keyboard:
						this.CarControllerDigitalInputs();
						break;
					case ControlType.Mobile:
						// The mobile routine indexes mobileControls directly, so it is skipped
						// when the list is empty.
						if (mobileControls.Count != 0)
						{
							this.CarControllerMobile();
						}
						break;
				}
			}
		}
		else
		{
			// Zeroes only the working values. carInputs is not written in this branch, so it keeps
			// whatever was last sent.
			this.Car.Handbrake = 0.0f;
			this.Car.Brake = 0.0f;
			this.Car.Throttle = 0.0f;
			this.Car.ThrottleInput = 0.0f;
			this.Car.BrakeInput = 0.0f;
			this.Car.Steering = 0.0f;
		}
	}

	/// <summary>
	/// Analogue routine: reads the steering axis or arrow keys and the throttle, brake and clutch
	/// axes and buttons, then smooths or filters them. It writes steering, brake, throttle,
	/// handbrake and clutch to carInputs and triggers the shift, engine, nitro and siren actions.
	/// </summary>
	private void CarControllerAnalogueInput()
	{
		if (!steerRawInput.analogRawInputs)
		{
			// Works out the car's slide. dir is the unit travel direction, the y of its cross
			// product with forward is the sine of the angle between them, and Asin turns that into
			// radians. Dividing by maxSteerLock in radians gives angleDif, the steering value for
			// the same angle; a 10 degree slide with 30 degree lock gives about 0.33 in magnitude.
			Vector3 fwd = transform.forward;
			float mag = body.velocity.magnitude;
			var dir = body.velocity * (1 / mag);
			float steering = -Mathf.Asin(Mathf.Clamp(Vector3.Cross(dir, fwd).y, -1, 1));
			var angleDif = steering / (carInputs.maxSteerLock * Mathf.Deg2Rad);
			// At zero speed 1 / mag is infinite and angleDif is NaN; below 1 unit/s it is replaced
			// by 0.
			if (mag < 1) { angleDif = 0; }
			float horizontalInput = 0.0f;

			horizontalInput = Input.GetAxis(this.steeringAxis);

			// Arrow keys override the axis. Right is checked last, so it wins when both are held.
			if (Input.GetKey(this.leftKey))
			{
				horizontalInput = -1;
			}

			if (Input.GetKey(this.rightKey))
			{
				horizontalInput = 1;
			}

			// Steering moves toward the target at a limited rate. Moving left from a positive
			// value is a return toward centre and uses the release times; from zero or below it
			// uses the steer times. Example: steering 0.2, target -1, speed 10, release time 0.6
			// and veloSteerReleaseTime 0 give a rate of 1.67. With angleDif 0 and factor 4 that is
			// boosted by 1 + 0.2 × 4 to 3 per second, a step of 0.06 in a 0.02 s frame.
			if (horizontalInput < this.Car.Steering)
			{
				float steerRate = this.Car.Steering > 0f ? 1 / (steerReleaseTime + (veloSteerReleaseTime * mag)) : 1 / (steerTime + (veloSteerTime * mag));
				if (this.Car.Steering > angleDif) { steerRate *= 1 + (this.Car.Steering - angleDif) * steerCorrectionFactor; }
				this.Car.Steering -= (steerRate * Time.deltaTime);
				// Stops the step at the target instead of overshooting it.
				if (horizontalInput > this.Car.Steering)
				{
					this.Car.Steering = horizontalInput;
				}
			}
			else if (horizontalInput > this.Car.Steering)
			{
				// Mirror of the branch above, for a target to the right.
				float steerRate = this.Car.Steering < 0f ? 1 / (steerReleaseTime + (veloSteerReleaseTime * mag)) : 1 / (steerTime + (veloSteerTime * mag));
				if (this.Car.Steering < angleDif) { steerRate *= 1 + (angleDif - this.Car.Steering) * steerCorrectionFactor; }
				this.Car.Steering += (steerRate * Time.deltaTime);
				if (horizontalInput < this.Car.Steering)
				{
					this.Car.Steering = horizontalInput;
				}
			}
		}
		else
		{
			// Recomputed every frame, so changes to the interval or kernel width take effect at
			// once.
			steerRawInput.LowPassFilterFactor = steerRawInput.updateInterval / steerRawInput.LowPassKernelWidthInSeconds;

			float input = LowPassFilterAccelerometer(Input.GetAxis(steeringAxis), ref steerRawInput.lowPassValue, steerRawInput.LowPassFilterFactor);

			// Inside the dead zone steering snaps to 0; outside it the filtered value is used
			// directly, with no rate limit.
			if (input > steerRawInput.deadZone || input < -steerRawInput.deadZone)
			{
				input = Mathf.Sign(input) * (Mathf.Abs(input) - steerRawInput.deadZone) / (1.0f - steerRawInput.deadZone);

				this.Car.Steering = input * steerRawInput.sensitivity;
			}
			else
			{
				this.Car.Steering = 0;
			}
		}
	
		// The clutch is read here as a digital button; the clutch axis is read separately near the
		// end.
		bool clutchAxisInput = Input.GetButton(clutchButton);

		if (combinedAxisPedals)
		{
			if (!overrideThrottleAxis)
			{
				// The throttle and brake axes are read every frame into the Car targets; the ramps
				// below work toward them.
				this.Car.ThrottleInput = Mathf.Clamp(Input.GetAxis(this.throttleAxis), 0, 1);
			}

			if (!overrideBrakeAxis)
			{
				this.Car.BrakeInput = Mathf.Clamp(Input.GetAxis(this.brakeAxis), 0, 1);
			}
		}
		else
		{
			if (!overrideThrottleAxis)
			{
				this.Car.ThrottleInput = Mathf.Clamp((Input.GetAxis(this.throttleAxis) + 1) / 2, -1, 1);
			}

			if (!overrideBrakeAxis)
			{
				this.Car.BrakeInput = Mathf.Clamp((Input.GetAxis(this.brakeAxis) + 1) / 2, -1, 1);
			}
		}

		// Digital throttle and brake buttons build their own 0..1 ramps, which are added to the
		// axis parts later. The brake button reuses the throttle timings.
		bool throttleButtonPressed = Input.GetButton(this.throttleButton);
		bool brakeButtonPressed = Input.GetButton(this.brakeButton);

		if (throttleButtonPressed)
		{
			throttleButtonInput += Time.deltaTime / throttleTime;
		}
		else
		{
			throttleButtonInput -= Time.deltaTime / throttleReleaseTime;
		}
		throttleButtonInput = Mathf.Clamp01(throttleButtonInput);

		if (brakeButtonPressed)
		{
			brakeButtonInput += Time.deltaTime / throttleTime;
		}
		else
		{
			brakeButtonInput -= Time.deltaTime / throttleReleaseTime;
		}
		brakeButtonInput = Mathf.Clamp01(brakeButtonInput);

		// Above the pit speed limit while heading to the pits, the throttle axis target and the
		// button ramp are zeroed. In the ramped axis path, throttleAxisInput then falls over
		// throttleReleaseTime rather than at once, because the 0 target is below Car.Throttle.
		if (carInputs.GetGoPits() && carInputs.GetCarSpeed() > IRDSWPManager.pitMaxSpeed)
		{
			this.Car.ThrottleInput = 0.0f;
			throttleButtonInput = 0.0f;
		}

		if (!overrideThrottleAxis)
		{
			if (!throttleRawInput.analogRawInputs)
			{
				// throttleAxisInput steps up at a fixed rate while the axis target is above the
				// combined Car.Throttle, and steps down otherwise. As a result Car.Throttle
				// settles within about one frame's step of the target rather than exactly on it.
				if (this.Car.ThrottleInput > this.Car.Throttle)
				{
					throttleAxisInput += Time.deltaTime / this.throttleTime;
				}
				else
				{
					throttleAxisInput -= Time.deltaTime / this.throttleReleaseTime;
				}
			}
			else
			{
				// Raw throttle path: the axis target is filtered, passed through the dead zone and
				// scaled by sensitivity, then clamped to 0..1 below.
				this.throttleRawInput.LowPassFilterFactor = throttleRawInput.updateInterval / throttleRawInput.LowPassKernelWidthInSeconds;

				float input = LowPassFilterAccelerometer(this.Car.ThrottleInput, ref this.throttleRawInput.lowPassValue, this.throttleRawInput.LowPassFilterFactor);
				if (input > throttleRawInput.deadZone || input < -throttleRawInput.deadZone)
				{
					input = Mathf.Sign(input) * (Mathf.Abs(input) - throttleRawInput.deadZone) / (1.0f - throttleRawInput.deadZone);

					throttleAxisInput = input * throttleRawInput.sensitivity;
				}
				else
				{
					throttleAxisInput = 0;
				}
			}
		}

		throttleAxisInput = Mathf.Clamp01(throttleAxisInput);
		// The axis part and the button part are added and capped at 1, so either one alone can
		// give full throttle.
		this.Car.Throttle = throttleAxisInput + throttleButtonInput;
		this.Car.Throttle = Mathf.Clamp01(this.Car.Throttle);

		if (!overrideBrakeAxis)
		{
			if (!brakeRawInput.analogRawInputs)
			{
				// Unlike the throttle, the brake axis is used as read, with no ramp.
				brakeAxisInput = this.Car.BrakeInput;
			}
			else
			{
				brakeRawInput.LowPassFilterFactor = brakeRawInput.updateInterval / brakeRawInput.LowPassKernelWidthInSeconds;

				float input = LowPassFilterAccelerometer(this.Car.BrakeInput, ref this.brakeRawInput.lowPassValue, this.brakeRawInput.LowPassFilterFactor);
				if (input > brakeRawInput.deadZone || input < -brakeRawInput.deadZone)
				{
					input = Mathf.Sign(input) * (Mathf.Abs(input) - brakeRawInput.deadZone) / (1.0f - brakeRawInput.deadZone);

					brakeAxisInput = input * brakeRawInput.sensitivity;
				}
				else
				{
					brakeAxisInput = 0;
				}
			}
		}

		this.Car.Brake = brakeAxisInput + brakeButtonInput;
		this.Car.Brake = Mathf.Clamp01(this.Car.Brake);

		bool handbrakeKeyInput = Input.GetKey(this.handbrakeKey) || Input.GetButton(this.handbrakeButton);
		// Either the key or the button counts. The handbrake moves by deltaTime / handbrakeTime up
		// or deltaTime / handbrakeReleaseTime down and stays within 0..1.
		this.Car.Handbrake = Mathf.Clamp01(this.Car.Handbrake + ((handbrakeKeyInput) ? (Time.deltaTime / handbrakeTime) : (-Time.deltaTime / handbrakeReleaseTime)));

		if (clutchAxisInput)
		{
			this.clutchInput -= Time.deltaTime / clutchTime;
		}
		else
		{
			this.clutchInput += Time.deltaTime / clutchReleaseTime;
		}
		this.clutchInput = Mathf.Clamp01(this.clutchInput);

		if (!useGearShifter)
		{
			// GetButtonDown is true only on the frame the button goes down, so holding it shifts
			// once.
			if (Input.GetButtonDown(this.shiftUpButton))
			{
				this.carInputs.shiftUp();
			}
			if (Input.GetButtonDown(this.shiftDownButton))
			{
				this.carInputs.shiftDown();
			}
		}
		else
		{
			if (!drivetrain.automatic && gearShifterButtons.Count > 0)
			{
				// The default when no gear button is held. changeGearToTarget is called every
				// frame with the chosen index, not only when it changes.
				int gearIndex = 1;

				for (int i = 0; i < gearShifterButtons.Count; i++)
				{
					if (Input.GetButton(gearShifterButtons[i]))
					{
						if (i == 0)
						{
							gearIndex = i;
						}
						else
						{
							gearIndex = i + 1;
						}
						break;
					}
				}

				// Caps the index at the last gear ratio.
				if (gearIndex > drivetrain.gearRatios.Length - 1)
				{
					gearIndex = drivetrain.gearRatios.Length - 1;
				}

				drivetrain.changeGearToTarget(gearIndex, 0f);
			}
		}

		if (Input.GetButtonDown(this.startEngineButton))
		{
			carInputs.StartEngine();
		}

		if (!overrideNitroInput)
		{
			// Nitro is held while the button is pressed, as in the keyboard and touch paths.
			if (Input.GetButton(this.nitroButton))
			{
				carInputs.activateNitro = true;
			}
			else
			{
				carInputs.activateNitro = false;
			}
		}

		this.Car.Brake = Mathf.Clamp01(this.Car.Brake);

		// Each auto flag on carInputs leaves one value unwritten: auto2 for steering, auto1 for
		// brake and auto3 for throttle. The handbrake is written in every case.
		if (!carInputs.auto2)
		{
			carInputs.inputSteer = this.Car.Steering;
		}

		if (!carInputs.auto1)
		{
			carInputs.brake = this.Car.Brake;
		}

		if (!carInputs.auto3)
		{
			carInputs.inputTorque = this.Car.Throttle;
		}

		carInputs.handbrake = this.Car.Handbrake;

		// The final clutch is the axis position mapped to 0..1, multiplied by the clutchInput
		// button ramp. With the axis at rest it reads 0, which maps to 0.5, so with the button
		// released inputClutch settles at 0.5.
		float inputClutch = 0;

		if (!clutchRawInput.analogRawInputs)
		{
			inputClutch = Mathf.Clamp((Input.GetAxis(clutchAxis) + 1) / 2, -1, 1);
		}
		else
		{
			clutchRawInput.LowPassFilterFactor = clutchRawInput.updateInterval / clutchRawInput.LowPassKernelWidthInSeconds;

			float input = LowPassFilterAccelerometer(Mathf.Clamp((Input.GetAxis(clutchAxis) + 1) / 2, -1, 1), ref clutchRawInput.lowPassValue, clutchRawInput.LowPassFilterFactor);

			// Inside the dead zone inputClutch stays at 0, so the clutch sent is 0 whatever the
			// button ramp holds.
			if (input > clutchRawInput.deadZone || input < -clutchRawInput.deadZone)
			{
				input = Mathf.Sign(input) * (Mathf.Abs(input) - clutchRawInput.deadZone) / (1.0f - clutchRawInput.deadZone);

				inputClutch = input * clutchRawInput.sensitivity;
			}
		}

		carInputs.inputClutch = Mathf.Clamp01(inputClutch * clutchInput);

		// Each press flips the siren flag on carInputs.
		if (Input.GetButtonDown(activateSirenButton))
		{
			if (carInputs.activatePoliceSiren)
			{
				carInputs.activatePoliceSiren = false;
			}
			else
			{
				carInputs.activatePoliceSiren = true;
			}
		}
	}

	/// <summary>
	/// Keyboard routine: uses the same steering rate limiter as the analogue routine but with only
	/// the arrow keys, so with no key held the target is 0 and steering returns to centre over the
	/// release times. Throttle, brake, handbrake and clutch are ramped from keys, and all values
	/// are written to carInputs.
	/// </summary>
	private void CarControllerDigitalInputs()
	{
		Vector3 fwd = this.myTransform.forward;
		float mag = this.body.velocity.magnitude;
		var dir = body.velocity * (1 / mag);
		float steering = -Mathf.Asin(Mathf.Clamp(Vector3.Cross(dir, fwd).y, -1, 1));
		var angleDif = steering / (this.carInputs.maxSteerLock * Mathf.Deg2Rad);
		if (mag < 1) { angleDif = 0; }

		float horizontalInput = 0.0f;

		if (Input.GetKey(this.leftKey))
		{
			horizontalInput = -1;
		}

		if (Input.GetKey(this.rightKey))
		{
			horizontalInput = 1;
		}

		if (horizontalInput < this.Car.Steering)
		{
			float steerRate = this.Car.Steering > 0f ? 1 / (steerReleaseTime + (veloSteerReleaseTime * mag)) : 1 / (steerTime + (veloSteerTime * mag));
			if (this.Car.Steering > angleDif) { steerRate *= 1 + (this.Car.Steering - angleDif) * steerCorrectionFactor; }
			this.Car.Steering -= (steerRate * Time.deltaTime);
			if (horizontalInput > this.Car.Steering)
			{
				this.Car.Steering = horizontalInput;
			}
		}
		else if (horizontalInput > this.Car.Steering)
		{
			float steerRate = this.Car.Steering < 0f ? 1 / (steerReleaseTime + (veloSteerReleaseTime * mag)) : 1 / (steerTime + (veloSteerTime * mag));
			if (this.Car.Steering < angleDif) { steerRate *= 1 + (angleDif - this.Car.Steering) * steerCorrectionFactor; }
			this.Car.Steering += (steerRate * Time.deltaTime);
			if (horizontalInput < this.Car.Steering)
			{
				this.Car.Steering = horizontalInput;
			}
		}

		bool throttlePressed = Input.GetKey(this.throttleKey);
		bool brakesPressed = Input.GetKey(this.brakesKey);
		bool clutchPressed = Input.GetKey(this.clutchKey);

		if (!overrideNitroInput)
		{
			bool nitroPressed = Input.GetKey(this.nitroKey);
			if (nitroPressed)
			{
				carInputs.activateNitro = true;
			}
			else
			{
				carInputs.activateNitro = false;
			}
		}

		// The alternate key is checked first and raises both throttle values without clearing a
		// negative ThrottleInput.
		if (Input.GetKey(this.altThrottleKey))
		{
			this.Car.Throttle += Time.deltaTime / this.throttleTime;
			this.Car.ThrottleInput += Time.deltaTime / this.throttleTime;
		}
		else if (throttlePressed)
		{
			this.Car.Throttle += Time.deltaTime / this.throttleTime;
			// A negative ThrottleInput is cleared before the ramp is added to it.
			if (this.Car.ThrottleInput < 0)
			{
				this.Car.ThrottleInput = 0;
			}
			this.Car.ThrottleInput += Time.deltaTime / this.throttleTime;
		}
		else
		{
			// Releasing lowers Car.Throttle only; Car.ThrottleInput is not lowered in this
			// routine.
			this.Car.Throttle -= Time.deltaTime / this.throttleReleaseTime;
		}

		this.Car.Throttle = Mathf.Clamp01(this.Car.Throttle);
		if (brakesPressed)
		{

			// Brake ramps depend on wheel slip. Below a slip ratio of 0.2 the brake rises over
			// throttleTime and falls over throttleReleaseTime. At 0.2 or above, or with no
			// drivetrain, it rises over throttleTimeTraction and falls over
			// throttleReleaseTimeTraction. With the defaults and 0.02 s frames, that is +0.02 or
			// -0.04 without slip and +0.002 or -0.2 with it.
			if (this.drivetrain != null && this.drivetrain.slipRatio < 0.2f)
			{
				this.Car.Brake += Time.deltaTime / throttleTime;
			}
			else
			{
				this.Car.Brake += Time.deltaTime / throttleTimeTraction;
			}

		}
		else
		{
			if (this.drivetrain != null && this.drivetrain.slipRatio < 0.2f)
			{
				this.Car.Brake -= Time.deltaTime / this.throttleReleaseTime;
			}
			else
			{
				this.Car.Brake -= Time.deltaTime / this.throttleReleaseTimeTraction;
			}

		}
		this.Car.Brake = Mathf.Clamp01(this.Car.Brake);

		// Only the handbrake key counts here; the handbrake button is read only in the analogue
		// routine.
		this.Car.Handbrake = Mathf.Clamp01(this.Car.Handbrake + (Input.GetKey(this.handbrakeKey) ? (Time.deltaTime / handbrakeTime) : (-Time.deltaTime / handbrakeReleaseTime)));

		if (clutchPressed)
		{
			this.clutchInput -= Time.deltaTime / clutchTime;
		}
		else
		{
			this.clutchInput += Time.deltaTime / clutchReleaseTime;
		}
		this.clutchInput = Mathf.Clamp01(this.clutchInput);

		if (Input.GetKeyDown(this.shiftUpKey))
		{
			this.carInputs.shiftUp();
		}

		if (Input.GetKeyDown(this.shiftDownKey))
		{
			this.carInputs.shiftDown();
		}

		if (Input.GetKeyDown(this.startEngineKey))
		{
			carInputs.StartEngine();
		}

		if (!carInputs.auto2)
		{
			carInputs.inputSteer = this.Car.Steering;
		}

		if (!carInputs.auto1)
		{
			carInputs.brake = this.Car.Brake;
		}

		if (!carInputs.auto3)
		{
			carInputs.inputTorque = this.Car.Throttle;
		}

		carInputs.handbrake = this.Car.Handbrake;
		// The clutch goes out as the key ramp alone; there is no clutch axis in this routine.
		carInputs.inputClutch = this.clutchInput;

		// Each key press flips the siren flag on carInputs.
		if (Input.GetKeyDown(activateSirenKey))
		{
			if (carInputs.activatePoliceSiren)
			{
				carInputs.activatePoliceSiren = false;
			}
			else
			{
				carInputs.activatePoliceSiren = true;
			}
		}
	}

	/// <summary>
	/// Touch routine. It clears last frame's pressed flags, restores custom buttons to their idle
	/// alpha and tests every touch that has not ended against each control. Controls no touch hit
	/// get their idle alpha back. It then ramps throttle, brake, handbrake and clutch as the
	/// keyboard routine does, fires shifts on new presses and works out steering from tilt, drag or
	/// buttons.
	/// </summary>
	private void CarControllerMobile()
	{
		float horizontalInput = 0.0f;

		brake = false;
		throttle = false;
		upB = false;
		downB = false;
		handBrake = false;
		rSteer = false;
		lSteer = false;
		clutchs = false;
		nitro = false;

		if (this.mobileControls[this.mobileControlSelected].customButtons.Count > 0)
		{
			for (int i = 0; i < mobileControls[mobileControlSelected].customButtons.Count; i++)
			{
				if (this.mobileControls[this.mobileControlSelected].customButtons[i].gt_button != null)
				{
					this.mobileControls[this.mobileControlSelected].customButtons[i].pressed = false;

					Color btnColor = this.mobileControls[this.mobileControlSelected].customButtons[i].gt_button.color;
					btnColor.a = this.mobileControls[this.mobileControlSelected].customButtons[i].alpha;
					this.mobileControls[this.mobileControlSelected].customButtons[i].gt_button.color = btnColor;
				}
			}
		}

		if (Input.touchCount > 0)
		{
			int i = 0;
			bool wasLastTouchStr = false;

			while (i < Input.touchCount)
			{
				Touch uTouch = Input.GetTouch(i);

				Vector2 touchPos = uTouch.position;
				Vector2 convTouchPos = touchPos;
				// HitTest takes screen positions with the origin at the bottom left, while
				// rTouchStrSector is in GUI coordinates with the origin at the top left, so a
				// flipped copy is kept for the sector test.
				convTouchPos.y = Screen.height - convTouchPos.y;

				// Only touches in the Ended phase are skipped. One finger can hit several
				// overlapping controls in the same pass.
				if (uTouch.phase != TouchPhase.Ended)
				{
					if (this.mobileControls[this.mobileControlSelected].customButtons.Count > 0)
					{
						for (int j = 0; j < mobileControls[mobileControlSelected].customButtons.Count; j++)
						{
							// Every custom button under this touch is marked pressed, shown with
							// alphaDown and sent its message.
							if (mobileControls[mobileControlSelected].customButtons[j].gt_button != null && mobileControls[mobileControlSelected].customButtons[j].gt_button.HitTest(touchPos))
							{
								this.mobileControls[this.mobileControlSelected].customButtons[j].pressed = true;

								Color btnColor = this.mobileControls[this.mobileControlSelected].customButtons[j].gt_button.color;
								btnColor.a = this.mobileControls[this.mobileControlSelected].customButtons[j].alphaDown;
								this.mobileControls[this.mobileControlSelected].customButtons[j].gt_button.color = btnColor;

								if (mobileControls[mobileControlSelected].customButtons[j].targetObject != null && mobileControls[mobileControlSelected].customButtons[j].targetFunction.Length != 0)
								{
									if (this.mobileControls[this.mobileControlSelected].customButtons[j].paramFunction != null)
									{
										this.mobileControls[this.mobileControlSelected].customButtons[j].targetObject.SendMessage(this.mobileControls[this.mobileControlSelected].customButtons[j].targetFunction, mobileControls[mobileControlSelected].customButtons[j].paramFunction, SendMessageOptions.DontRequireReceiver);
									} else
									{
										this.mobileControls[this.mobileControlSelected].customButtons[j].targetObject.SendMessage(this.mobileControls[this.mobileControlSelected].customButtons[j].targetFunction, SendMessageOptions.DontRequireReceiver);
									}
								}
								
							}
						}
					}

					if (this.mobileControls[this.mobileControlSelected].gt_shiftUp != null && this.mobileControls[this.mobileControlSelected].gt_shiftUp.HitTest(touchPos))
					{
						upB = true;

						Color btnColor = this.mobileControls[this.mobileControlSelected].gt_shiftUp.color;
						btnColor.a = this.mobileControls[this.mobileControlSelected].shiftUpAlphaDown;
						mobileControls[mobileControlSelected].gt_shiftUp.color = btnColor;
					}

					if (this.mobileControls[this.mobileControlSelected].gt_shiftDwn != null && this.mobileControls[this.mobileControlSelected].gt_shiftDwn.HitTest(touchPos))
					{
						downB = true;

						Color btnColor = this.mobileControls[this.mobileControlSelected].gt_shiftDwn.color;
						btnColor.a = this.mobileControls[this.mobileControlSelected].shiftDownAlphaDown;
						mobileControls[mobileControlSelected].gt_shiftDwn.color = btnColor;
					}

					if (this.mobileControls[this.mobileControlSelected].gt_accel != null && this.mobileControls[this.mobileControlSelected].gt_accel.HitTest(touchPos))
					{
						throttle = true;

						Color btnColor = this.mobileControls[this.mobileControlSelected].gt_accel.color;
						btnColor.a = this.mobileControls[this.mobileControlSelected].accelAlphaDown;
						mobileControls[mobileControlSelected].gt_accel.color = btnColor;
					}

					if (this.mobileControls[this.mobileControlSelected].gt_brake != null && this.mobileControls[this.mobileControlSelected].gt_brake.HitTest(touchPos))
					{
						brake = true;

						Color btnColor = this.mobileControls[this.mobileControlSelected].gt_brake.color;
						btnColor.a = this.mobileControls[this.mobileControlSelected].brakeAlphaDown;
						mobileControls[mobileControlSelected].gt_brake.color = btnColor;
					}

					if (this.mobileControls[this.mobileControlSelected].gt_handBrake != null && this.mobileControls[this.mobileControlSelected].gt_handBrake.HitTest(touchPos))
					{
						handBrake = true;

						Color btnColor = this.mobileControls[this.mobileControlSelected].gt_handBrake.color;
						btnColor.a = this.mobileControls[this.mobileControlSelected].handBrakeAlphaDown;
						mobileControls[mobileControlSelected].gt_handBrake.color = btnColor;
					}

					if (this.mobileControls[this.mobileControlSelected].gt_nitro != null && this.mobileControls[this.mobileControlSelected].gt_nitro.HitTest(touchPos))
					{
						nitro = true;

						Color btnColor = this.mobileControls[this.mobileControlSelected].gt_nitro.color;
						btnColor.a = this.mobileControls[this.mobileControlSelected].nitroAlphaDown;
						mobileControls[mobileControlSelected].gt_nitro.color = btnColor;
					}

					if (this.mobileControls[this.mobileControlSelected].gt_clutch != null && this.mobileControls[this.mobileControlSelected].gt_clutch.HitTest(touchPos))
					{
						clutchs = true;

						Color btnColor = this.mobileControls[this.mobileControlSelected].gt_clutch.color;
						btnColor.a = this.mobileControls[this.mobileControlSelected].clutchAlphaDown;
						mobileControls[mobileControlSelected].gt_clutch.color = btnColor;
					}

					// Drag steering applies only in TouchSteering mode, with a steering texture
					// set and the touch inside the sector.
					if (this.mobileControls[this.mobileControlSelected].touchSteering != null && this.mobileControls[this.mobileControlSelected].rTouchStrSector.Contains(convTouchPos) && this.mobileControls[this.mobileControlSelected].mobileType == MobileType.TouchSteering)
					{
						wasLastTouchStr = true;

						if (!this.mobileControls[this.mobileControlSelected].wasLastTouchStr)
						{
							this.mobileControls[this.mobileControlSelected].wasLastTouchStr = true;
							this.mobileControls[this.mobileControlSelected].touchSteeringFirstHitPos = Input.GetTouch(i).position;
						}

						// The drag offset is measured horizontally in screen pixels from the first
						// hit, then divided by touchSteeringLength and clamped to plus or minus 1.
						horizontalInput = Mathf.Clamp((Input.GetTouch(i).position.x - this.mobileControls[this.mobileControlSelected].touchSteeringFirstHitPos.x) / this.mobileControls[this.mobileControlSelected].touchSteeringLength, -1.0f, 1.0f);
					}

					if (this.mobileControls[this.mobileControlSelected].gt_rbuttonSteering != null && this.mobileControls[this.mobileControlSelected].gt_rbuttonSteering.HitTest(touchPos))
					{
						// Steering buttons set full lock. Later checks and later touches overwrite
						// horizontalInput, so with several fingers the last one tested decides.
						horizontalInput = 1;

						rSteer = true;

						Color btnColor = this.mobileControls[this.mobileControlSelected].gt_rbuttonSteering.color;
						btnColor.a = this.mobileControls[this.mobileControlSelected].rbuttonSteeringAlphaDown;
						mobileControls[mobileControlSelected].gt_rbuttonSteering.color = btnColor;
					}

					if (this.mobileControls[this.mobileControlSelected].gt_lbuttonSteering != null && this.mobileControls[this.mobileControlSelected].gt_lbuttonSteering.HitTest(touchPos))
					{
						horizontalInput = -1;

						lSteer = true;

						Color btnColor = this.mobileControls[this.mobileControlSelected].gt_lbuttonSteering.color;
						btnColor.a = this.mobileControls[this.mobileControlSelected].lbuttonSteeringAlphaDown;
						mobileControls[mobileControlSelected].gt_lbuttonSteering.color = btnColor;
					}
				}

				i++;
			}

			// Clears the shift memory once no touch is on the button, so the next press shifts
			// again.
			if (!upB)
			{
				lastUpB = false;
			}

			if (!downB)
			{
				lastDownB = false;
			}

			// Once no touch is inside the drag area, the origin is released, so the next touch
			// there starts a new drag, and the steering target returns to 0.
			if (!wasLastTouchStr && this.mobileControls[this.mobileControlSelected].mobileType == MobileType.TouchSteering)
			{
				this.mobileControls[this.mobileControlSelected].wasLastTouchStr = false;
				horizontalInput = 0.0f;
			}
		}
		else
		{
			// With no touches at all, steering, brake, throttle and handbrake are zeroed at once
			// instead of ramping down.
			this.mobileControls[this.mobileControlSelected].wasLastTouchStr = false;
			horizontalInput = 0.0f;
			this.Car.Steering = 0.0f;
			this.Car.Brake = 0.0f;
			this.Car.Throttle = 0.0f;
			this.Car.Handbrake = 0.0f;
			lastDownB = false;
			lastUpB = false;
		}

		// Controls that no touch hit this frame go back to their idle alpha.
		if (this.mobileControls[this.mobileControlSelected].gt_shiftUp != null && !upB)
		{
			Color btnColor = this.mobileControls[this.mobileControlSelected].gt_shiftUp.color;
			btnColor.a = this.mobileControls[this.mobileControlSelected].shiftUpAlpha;
			mobileControls[mobileControlSelected].gt_shiftUp.color = btnColor;
		}

		if (this.mobileControls[this.mobileControlSelected].gt_shiftDwn != null && !downB)
		{
			Color btnColor = this.mobileControls[this.mobileControlSelected].gt_shiftDwn.color;
			btnColor.a = this.mobileControls[this.mobileControlSelected].shiftDownAlpha;
			mobileControls[mobileControlSelected].gt_shiftDwn.color = btnColor;
		}

		if (this.mobileControls[this.mobileControlSelected].gt_accel != null && !throttle)
		{
			Color btnColor = this.mobileControls[this.mobileControlSelected].gt_accel.color;
			btnColor.a = this.mobileControls[this.mobileControlSelected].accelAlpha;
			mobileControls[mobileControlSelected].gt_accel.color = btnColor;
		}

		if (this.mobileControls[this.mobileControlSelected].gt_brake != null && !brake)
		{
			Color btnColor = this.mobileControls[this.mobileControlSelected].gt_brake.color;
			btnColor.a = this.mobileControls[this.mobileControlSelected].brakeAlpha;
			mobileControls[mobileControlSelected].gt_brake.color = btnColor;
		}

		if (this.mobileControls[this.mobileControlSelected].gt_handBrake != null && !handBrake)
		{
			Color btnColor = this.mobileControls[this.mobileControlSelected].gt_handBrake.color;
			btnColor.a = this.mobileControls[this.mobileControlSelected].handBrakeAlpha;
			mobileControls[mobileControlSelected].gt_handBrake.color = btnColor;
		}

		if (this.mobileControls[this.mobileControlSelected].gt_nitro != null && !nitro)
		{
			Color btnColor = this.mobileControls[this.mobileControlSelected].gt_nitro.color;
			btnColor.a = this.mobileControls[this.mobileControlSelected].nitroAlpha;
			mobileControls[mobileControlSelected].gt_nitro.color = btnColor;
		}

		if (this.mobileControls[this.mobileControlSelected].gt_clutch != null && !clutchs)
		{
			Color btnColor = this.mobileControls[this.mobileControlSelected].gt_clutch.color;
			btnColor.a = this.mobileControls[this.mobileControlSelected].clutchAlpha;
			mobileControls[mobileControlSelected].gt_clutch.color = btnColor;
		}

		if (this.mobileControls[this.mobileControlSelected].gt_rbuttonSteering != null && !rSteer)
		{
			Color btnColor = this.mobileControls[this.mobileControlSelected].gt_rbuttonSteering.color;
			btnColor.a = this.mobileControls[this.mobileControlSelected].rbuttonSteeringAlpha;
			mobileControls[mobileControlSelected].gt_rbuttonSteering.color = btnColor;
		}

		if (this.mobileControls[this.mobileControlSelected].gt_lbuttonSteering != null && !lSteer)
		{
			Color btnColor = this.mobileControls[this.mobileControlSelected].gt_lbuttonSteering.color;
			btnColor.a = this.mobileControls[this.mobileControlSelected].lbuttonSteeringAlpha;
			mobileControls[mobileControlSelected].gt_lbuttonSteering.color = btnColor;
		}

		// Nitro follows the touch directly: on while the nitro control is touched, off otherwise.
		if (!overrideNitroInput)
		{
			if (nitro)
			{
				carInputs.activateNitro = true;
			}
			else
			{
				carInputs.activateNitro = false;
			}
		}

		bool throttlePressed = this.throttle;
		bool brakesPressed = this.brake;

		if (throttlePressed)
		{
			this.Car.Throttle += Time.deltaTime / this.throttleTime;
			if (this.Car.ThrottleInput < 0)
			{
				this.Car.ThrottleInput = 0;
			}
			this.Car.ThrottleInput += Time.deltaTime / this.throttleTime;
		}
		else
		{
			this.Car.Throttle -= Time.deltaTime / this.throttleReleaseTime;
		}

		this.Car.Throttle = Mathf.Clamp01(this.Car.Throttle);
		if (brakesPressed)
		{
			if (this.drivetrain != null && this.drivetrain.slipRatio < 0.2f)
			{
				this.Car.Brake += Time.deltaTime / throttleTime;
			}
			else
			{
				this.Car.Brake += Time.deltaTime / throttleTimeTraction;
			}
		}
		else
		{
			if (this.drivetrain != null && this.drivetrain.slipRatio < 0.2f)
			{
				this.Car.Brake -= Time.deltaTime / this.throttleReleaseTime;
			}
			else
			{
				this.Car.Brake -= Time.deltaTime / this.throttleReleaseTimeTraction;
			}
		}
		this.Car.Brake = Mathf.Clamp01(this.Car.Brake);

		this.Car.Handbrake = Mathf.Clamp01(this.Car.Handbrake + ((handBrake) ? (Time.deltaTime / handbrakeTime) : (-Time.deltaTime / handbrakeReleaseTime)));
		
		if (clutchs)
		{
			this.clutchInput -= Time.deltaTime / clutchTime;
		}
		else
		{
			this.clutchInput += Time.deltaTime / clutchReleaseTime;
		}
		this.clutchInput = Mathf.Clamp01(this.clutchInput);

		// Shifts fire only on the first frame a shift button is touched, then wait until it is let
		// go.
		if (upB && !lastUpB)
		{
			this.carInputs.shiftUp();
			lastUpB = true;
		}

		if (downB && !lastDownB)
		{
			this.carInputs.shiftDown();
			lastDownB = true;
		}

		switch (mobileControls[mobileControlSelected].mobileType)
		{
			// Tilt steering: the filtered reading goes through the dead zone and steerSensitivity
			// straight into Car.Steering. Inside the dead zone Car.Steering is not written and
			// keeps its previous value, except after a frame with no touches, where it was already
			// zeroed above.
			case MobileType.AccelerometerX:
			case MobileType.AccelerometerY:
				if (this.mobileControls[this.mobileControlSelected].mobileType == MobileType.AccelerometerX)
				{
					horizontalInput = LowPassFilterAccelerometer(Input.acceleration.x, ref mobileControls[mobileControlSelected].lowPassValue, mobileControls[mobileControlSelected].LowPassFilterFactor);
				} else if (this.mobileControls[this.mobileControlSelected].mobileType == MobileType.AccelerometerY)
				{
					horizontalInput = LowPassFilterAccelerometer(Input.acceleration.y, ref mobileControls[mobileControlSelected].lowPassValue, mobileControls[mobileControlSelected].LowPassFilterFactor);
				}

				if (horizontalInput > this.mobileControls[this.mobileControlSelected].accelerometerDeadZone || horizontalInput < -this.mobileControls[this.mobileControlSelected].accelerometerDeadZone)
				{
					horizontalInput = Mathf.Sign(horizontalInput) * (Mathf.Abs(horizontalInput) - this.mobileControls[this.mobileControlSelected].accelerometerDeadZone) / (1.0f - this.mobileControls[this.mobileControlSelected].accelerometerDeadZone);

					this.Car.Steering = horizontalInput * this.mobileControls[this.mobileControlSelected].steerSensitivity;
				}
				break;
			case MobileType.TouchSteering:
			case MobileType.ButtonsSteering:
				// With accelerometerSettings, the touch or button target is mapped straight to
				// steering through the dead zone; inside the dead zone steering is set to 0.
				if (this.mobileControls[this.mobileControlSelected].accelerometerSettings)
				{
					if (horizontalInput > this.mobileControls[this.mobileControlSelected].accelerometerDeadZone || horizontalInput < -this.mobileControls[this.mobileControlSelected].accelerometerDeadZone)
					{
						horizontalInput = Mathf.Sign(horizontalInput) * (Mathf.Abs(horizontalInput) - this.mobileControls[this.mobileControlSelected].accelerometerDeadZone) / (1.0f - this.mobileControls[this.mobileControlSelected].accelerometerDeadZone);

						this.Car.Steering = horizontalInput * this.mobileControls[this.mobileControlSelected].steerSensitivity;
					}
					else
					{
						this.Car.Steering = 0;
					}
				}
				else
				{
					// Without it, the target goes through the timed steering ramp.
					this.CarControllerDigitalMobileInputs(horizontalInput);
				}
				break;
		}

		if (!carInputs.auto2)
		{
			carInputs.inputSteer = this.Car.Steering;
		}

		if (!carInputs.auto1)
		{
			carInputs.brake = this.Car.Brake;
		}

		if (!carInputs.auto3)
		{
			carInputs.inputTorque = this.Car.Throttle;
		}

		// The handbrake and the clutch ramp are always written, whatever the auto flags on
		// carInputs.
		carInputs.handbrake = this.Car.Handbrake;
		carInputs.inputClutch = this.clutchInput;
	}

	/// <summary>
	/// Same rate-limited steering as the keyboard routine, with the touch or button target passed
	/// in as myInput.
	/// </summary>
	private void CarControllerDigitalMobileInputs(float myInput)
	{
		Vector3 fwd = this.myTransform.forward;
		float mag = this.body.velocity.magnitude;
		var dir = body.velocity * (1 / mag);
		float steering = -Mathf.Asin(Mathf.Clamp(Vector3.Cross(dir, fwd).y, -1, 1));
		var angleDif = steering / (this.carInputs.maxSteerLock * Mathf.Deg2Rad);
		// Below 1 unit/s, including the NaN case at zero speed, the slide correction is turned
		// off.
		if (mag < 1) { angleDif = 0f; }

		float horizontalInput = myInput;

		if (horizontalInput < this.Car.Steering)
		{
			float steerRate = this.Car.Steering > 0f ? 1 / (steerReleaseTime + (veloSteerReleaseTime * mag)) : 1 / (steerTime + (veloSteerTime * mag));
			if (this.Car.Steering > angleDif) { steerRate *= 1 + (this.Car.Steering - angleDif) * steerCorrectionFactor; }
			this.Car.Steering -= (steerRate * Time.deltaTime);
			if (horizontalInput > this.Car.Steering)
			{
				this.Car.Steering = horizontalInput;
			}
		}
		else if (horizontalInput > this.Car.Steering)
		{
			float steerRate = this.Car.Steering < 0f ? 1 / (steerReleaseTime + (veloSteerReleaseTime * mag)) : 1 / (steerTime + (veloSteerTime * mag));
			if (this.Car.Steering < angleDif) { steerRate *= 1 + (angleDif - this.Car.Steering) * steerCorrectionFactor; }
			this.Car.Steering += (steerRate * Time.deltaTime);
			if (horizontalInput < this.Car.Steering)
			{
				this.Car.Steering = horizontalInput;
			}
		}
	}

	/// <summary>
	/// Draws the drag wheel for TouchSteering layouts and rebuilds the drag area rectangle. It does
	/// this only when the selected index is in range, carPilot is set and the control type is
	/// Mobile. OnGUI can run more than once per frame, and each run rebuilds the same rectangle.
	/// </summary>
	public void OnGUI()
	{
		if (this.mobileControlSelected < this.mobileControls.Count && this.carInputs.carPilot)
		{
			if (this.controlType != ControlType.Mobile)
			{
				return;
			}

			Color guiColor = GUI.color;

			switch (mobileControls[mobileControlSelected].mobileType)
			{
				case MobileType.AccelerometerX:
					break;
				case MobileType.TouchSteering:
                    {
                        // Sector position and size are multiplied by the screen size, and the
                        // position is clamped so the sector's right and bottom edges stay on
                        // screen.
                        mobileControls[mobileControlSelected].rTouchStrSector = new Rect(Mathf.Clamp(Screen.width * mobileControls[mobileControlSelected].touchSteeringSectorPos.x, 0, Screen.width - (Screen.width * mobileControls[mobileControlSelected].touchSteeringSectorSize.x)), Mathf.Clamp(Screen.height * mobileControls[mobileControlSelected].touchSteeringSectorPos.y, 0, Screen.height - (Screen.height * mobileControls[mobileControlSelected].touchSteeringSectorSize.y)), Screen.width * mobileControls[mobileControlSelected].touchSteeringSectorSize.x, Screen.height * mobileControls[mobileControlSelected].touchSteeringSectorSize.y);

                        if (mobileControls[mobileControlSelected].testSector) { GUI.DrawTexture(mobileControls[mobileControlSelected].rTouchStrSector, mobileControls[mobileControlSelected].touchSteering); }
                    }
                    if (this.mobileControls[this.mobileControlSelected].touchSteering != null && mobileControls[mobileControlSelected].wasLastTouchStr)
					{
						// Centres the wheel on the first hit point, in bottom-left screen
						// coordinates. With a hit at (200, 100), size 50 and a screen height of
						// 768, touchSteeringPos is (175, 125). The GUI rectangle is then (175,
						// 643, 50, 50), whose centre sits at GUI y 668 = 768 - 100.
						this.mobileControls[this.mobileControlSelected].touchSteeringPos = new Vector2(mobileControls[mobileControlSelected].touchSteeringFirstHitPos.x - (mobileControls[mobileControlSelected].touchSteeringSize.x / 2), mobileControls[mobileControlSelected].touchSteeringFirstHitPos.y + (mobileControls[mobileControlSelected].touchSteeringSize.y / 2));
						Vector2 pivot;

						GUI.color = new Color(1.0f, 1.0f, 1.0f, mobileControls[mobileControlSelected].touchSteeringAlpha);
						this.mobileControls[this.mobileControlSelected].rTouchStr = new Rect(mobileControls[mobileControlSelected].touchSteeringPos.x, Screen.height - mobileControls[mobileControlSelected].touchSteeringPos.y, mobileControls[mobileControlSelected].touchSteeringSize.x, mobileControls[mobileControlSelected].touchSteeringSize.y);
						pivot = new Vector2(mobileControls[mobileControlSelected].touchSteeringPos.x + mobileControls[mobileControlSelected].touchSteeringSize.x / 2, Screen.height - mobileControls[mobileControlSelected].touchSteeringPos.y + mobileControls[mobileControlSelected].touchSteeringSize.y / 2);
						// Rotates the following GUI draws around the wheel centre by the steering
						// actually sent to carInputs, times touchSteeringMaxAngle.
						GUIUtility.RotateAroundPivot(this.carInputs.inputSteer * mobileControls[mobileControlSelected].touchSteeringMaxAngle, pivot);
						if (this.mobileControls[this.mobileControlSelected].touchSteering != null)
						{
							GUI.DrawTexture(mobileControls[mobileControlSelected].rTouchStr, mobileControls[mobileControlSelected].touchSteering);
						}
					}
					break;
			}

			// Restores the GUI colour changed for the wheel's alpha.
			GUI.color = guiColor;
		}
	}

	/// <summary>
	/// Exponential smoothing: each call moves the stored value the factor's fraction of the way to
	/// the new input. From 0, with input 1 and factor 1/60, it gives 0.0167 after one call and
	/// about 0.64 after 60.
	/// </summary>
	private float LowPassFilterAccelerometer(float input, ref float lowPassValue, float LowPassFilterFactor)
	{
		lowPassValue = Mathf.Lerp(lowPassValue, input, LowPassFilterFactor);

		return lowPassValue;
	}

	/// <summary>
	/// Plain container for the working values; the properties add no checks. The routines keep
	/// Throttle, Brake and Handbrake within 0..1 with Mathf.Clamp01. In the analogue routine,
	/// ThrottleInput and BrakeInput hold the pedal targets read from the axes, while Throttle and
	/// Brake hold the results sent to carInputs.
	/// </summary>
	public struct car
	{
		private float brake;

		private float throttle;

		private float throttleInput;
		
		private float brakeInput;

		private float steering;

		private float handbrake;

		private int brakeLightIndex;

		private float lastShiftTime;

		public float Brake
		{
			get
			{
				return this.brake;
			}
			set
			{
				this.brake = value;
			}
		}

		public float Throttle
		{
			get
			{
				return this.throttle;
			}
			set
			{
				this.throttle = value;
			}
		}

		public float ThrottleInput
		{
			get
			{
				return this.throttleInput;
			}
			set
			{
				this.throttleInput = value;
			}
		}

		public float BrakeInput
		{
			get
			{
				return this.brakeInput;
			}
			set
			{
				this.brakeInput = value;
			}
		}

		public float Steering
		{
			get
			{
				return this.steering;
			}
			set
			{
				this.steering = value;
			}
		}

		public float Handbrake
		{
			get
			{
				return this.handbrake;
			}
			set
			{
				this.handbrake = value;
			}
		}

		public float LastShiftTime
		{
			get
			{
				return this.lastShiftTime;
			}
			set
			{
				this.lastShiftTime = value;
			}
		}
	}
}
