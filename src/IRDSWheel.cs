using UnityEngine;
using System;

public class IRDSWheel : MonoBehaviour
{
    Transform wheelTransform;
    /// <summary>
    /// Enable debug visual that helps with the development and physics calculations.
    /// </summary>
    public bool debug = false;
    /// <summary>
    /// Wheel position, like FL which stands for front left.
    /// </summary>
    public string wheelPosition;
    /// <summary>
    /// The radius of the wheel for calculation purpouses.
    /// </summary>
    public float radius = 0.34f;
    /// <summary>
    /// Suspension travel of the spring suspension, in meters.
    /// </summary>
    public float suspensionTravel = 0.2f;
    float damping = 5000f;
    /// <summary>
    /// Suspension damping/rebound factor, raises and lowers the damping energy of the wheel`s suspension.
    /// </summary>
    public float dampingRatio = 0.7f;
    /// <summary>
    /// This wheel`s rotational inertia. Affects how slow/fast a wheel can spin. Cannot be below 2.2.
    /// </summary>
    public float inertia = 2.2f;
    /// <summary>
    /// Tire grip/friction factor, raises and lowers the friction available for driving/braking/traction forces, or if using Magic formula, a critical those said forces.
    /// </summary>
    public float grip = 1f;
    /// <summary>
    /// Maximum available brake friction torque.
    /// </summary>
    public float brakeFrictionTorque = 4000f;
    /// <summary>
    /// Maximum available hand brake friction torque.
    /// </summary>
    public float handbrakeFrictionTorque;
    /// <summary>
    /// Friction torque affecting wheel rotational speed due to air resistance and general friction torque.
    /// </summary>
    public float frictionTorque = 10f;
    /// <summary>
    /// Maximum available steering angle (each wheel direction!), in degrees.
    /// </summary>
    public float maxSteeringAngle = 28f;
    public float maxSteeringAngleOld;
    /// <summary>
    /// How much of the sprung mass of the vehicle is supported by this wheel/suspension.
    /// </summary>
    public float massFraction = 0.25f;
    /// <summary>
    /// Wheel`s 3D model object.
    /// </summary>
    public GameObject model;
    /// <summary>
    /// Wheel`s Calliper 3D model object, if it has one.
    /// </summary>
    public GameObject modelCalliper;
    /// <summary>
    /// Longitudinal force Pacejka MF coefficients.
    /// </summary>
    public float[] a = new float[] { 1.799f, 0f, 1688f, 4140f, 6.026f, 0f, -0.3589f, 1f, 0f, -0.006111f, -0.03244f, 0f, 0f, 0f, 0f };
    /// <summary>
    /// Lateral force Pacejka MF coefficients.
    /// </summary>
    public float[] b = new float[] { 1.65f, 0f, 1688f, 0f, 229f, 0f, 0f, 0f, -10f, 0f, 0f, 0f, 0f, 0f };
    /// <summary>
    /// Mz Pacejka MF coefficients.
    /// </summary>
    public float[] cCoefficients;
    /// <summary>
    /// Derived in SetSuspension; sets the load range of the slip tables.
    /// </summary>
    float fullCompressionSpringForce = 5000f;
    /// <summary>
    /// Ratio of the full compression spring force to the static load carried by this wheel.
    /// </summary>
    public float springForceRatio = 2f;
    /// <summary>
    /// Tyre hardness, slows down tyre heating and wear.
    /// </summary>
    public float tyreHardness = 10000f;
    float tyreWear = 100f;
    /// <summary>
    /// Amount of extra steering angle for increased steering.
    /// </summary>
    public float ackermanFactor = 1.5f;

    /// <summary>
    /// Static friction threshold against the ground slope, used to hold the car still on slopes.
    /// </summary>
    public float staticFrictionCoefficient = 1f;
    /// <summary>
    /// Track environment material friction factor.
    /// </summary>
    public float materialFriction = 1f;
    /// <summary>
    /// Track environment physic material of the last ground that this wheel suspension hit.
    /// </summary>
    public PhysicMaterial currentMaterial;
    public PhysicMaterial lastMaterial;
    /// <summary>
    /// Track environment physic material index of the last ground that this wheel suspension hit. -1 is the track material, -2 grass, -3 sand, -4 grass and sand and -5 is default/none.
    /// </summary>
    public int materialIndex = -1;
    /// <summary>
    /// Disable to use the raycast based suspension instead of the wheel collider suspension
    /// </summary>
    public bool oldSuspension = true;
    /// <summary>
    /// New suspension damping/rebound factor
    /// </summary>
    public float newSuspensionRebound = 4000f;
    /// <summary>
    /// New suspension damping/bounce factor
    /// </summary>
    public float newSuspensionBounce = 2500f;
    /// <summary>
    /// New suspension spring/compression factor
    /// </summary>
    public float newSuspensionSpring = 50000f;
    /// <summary>
    /// New suspension bumpstop/overtravel force applied when a wheel is overtraveling
    /// </summary>
    public float newSuspensionBumpStopRate = 150000f;
    /// <summary>
    /// New suspension minimum spring factor
    /// </summary>
    public float newSuspensionSpringFactorMin = 0.1f;
    /// <summary>
    /// New suspension maximum spring factor
    /// </summary>
    public float newSuspensionSpringFactorMax = 0.2f;
    /// <summary>
    /// New suspension minimum damping factor
    /// </summary>
    public float newSuspensionDampFactorMin = 0.1f;
    /// <summary>
    /// New suspension maximum damping factor
    /// </summary>
    public float newSuspensionDampFactorMax = 0.2f;
    /// <summary>
    /// New suspension calculated compresion ratio off the wheel
    /// </summary>
    public float compresionRatio = 0f;
    float torqueDist = 0f;
    /// <summary>
    /// Wheel`s local position in the suspension-space
    /// </summary>
    public Vector3 wheelLocalPosition = new Vector3();
    /// <summary>
    /// Enable if this wheel is in the front
    /// </summary>
    public bool isFront = false;
    /// <summary>
    /// Enable if this wheel is the left-side wheel
    /// </summary>
    public bool isLeft;
    /// <summary>
    /// Material terrain bump factor to apply to this wheel (has to be set for each material in the IRDSSkidmarks script)
    /// </summary>
    public float materialBumpFactor = 0f;
    /// <summary>
    /// Material terrain sink factor to apply to this wheel (has to be set for each material in the IRDSSkidmarks script)
    /// </summary>
    public float materialSinkFactor = 0f;
    /// <summary>
    /// Material terrain rolling friction factor to apply to this wheel (has to be set for each material in the IRDSSkidmarks script)
    /// </summary>
    public float rollingFriction = 0f;
    float tempRadius = 0f;
    public IRDSSkidmarks skidmarks;
    public float camberSteeringFactor = 0.25f;
    /// <summary>
    /// Fy lateral/side force
    /// </summary>
    public float Fy = 0f;
    /// <summary>
    /// Fx longitudinal/braking force
    /// </summary>
    public float Fx = 0f;
    public RaycastHit rayHit;
    /// <summary>
    /// Enable to use the new suspension that allows for real-looking suspension movement when overtraveling, used for more off-road conditions
    /// </summary>
    public bool realTireMode = false;
    float calcCamberAngle = 0f;
    /// <summary>
    /// Suspension subtypes for more advanced users
    /// </summary>
    public SuspensionType suspensionType = SuspensionType.Old;
    /// <summary>
    /// Longitudinal road torque impulse applied to the wheel in the last step
    /// </summary>
    public float roadforce = 0f;
    /// <summary>
    /// Wheelie dynamic force applied to the car.
    /// </summary>
    public float wheelieMultiplier = 0f;
    /// <summary>
    /// 0 Normal - Fast but indirect, is more based on accurate comparisons and magnitude of a tyre Fy and Fz
    /// 1 Smooth - Slower but more direct, Fy and Fz considered as variables of a vector rather than comparison based off Fz&gt;Fy&lt;
    /// </summary>
    public int tyreMode = 0;
    /// <summary>
    /// Check if this is a powered wheel
    /// </summary>
    public bool isPoweredWheel;
    bool isUnity5 = false;
    /// <summary>
    /// Raycast collision against the world could be obtained from the exact wheel hub position or the the expected ground position/contact patch.
    /// </summary>
    public ContactPatchType contactPatchType;
    float overtravelCompresion = 0f;

    /// <summary>
    /// Engine drive torque applied to this wheel
    /// </summary>
    public float driveTorque;
    public float driveFrictionTorque;
    /// <summary>
    /// Brake input (0 to 1)
    /// </summary>
    public float brake;
    /// <summary>
    /// Hand brake input (0 to 1)
    /// </summary>
    public float handbrake;
    /// <summary>
    /// Steering input (-1 to 1)
    /// </summary>
    public float steering;
    public float drivetrainInertia;
    public float suspensionForceInput;
    public float angularVelocity;
    public float slipRatio;
    public float slipVelo;
    public float compression;
    public Vector3 wheelVelo;
    Vector3 groundNormal;
    public float rotation;
    float normalForce;
    Vector3 suspensionForce;
    Vector3 roadForce;
    Vector3 up;
    public float slipAngle;
    public float friction;
    public float friction1;
    float friction2;
    public float tyreTemp;
    public bool wear;
    public float tyreHot;
    public float originalB2;
    float tyreWarm;
    Rigidbody body;
    public float maxSlip;
    public float maxAngle;
    float oldAngle;
    IRDSCarControllInput carVar;
    WheelHit hit;
    float Fn;
    Transform camberTransform;
    Vector3 velLocal;
    WheelCollider wheelCollider;
    KalmanTest.Kalman kalmanx;
    Quaternion localRotation = Quaternion.identity;
    public float multiplierFY = 1f;
    public float multiplierFX = 1f;
    public Vector3 tireAngles = Vector3.zero;
    public float maxCamberAngle = 25f;

    #region Suspension Types
    /// <summary>
    /// Basic spring with no other properties off similar movement
    /// </summary>
    [Serializable]
    public class IRDSBasicSuspension
    {
        /// <summary>
        /// Local anchor point position to move the wheels along
        /// </summary>
        public Vector3 hinge_anchor;
        /// <summary>
        /// Local wheel position
        /// </summary>
        public Vector3 wheel_hub;
        Vector3 hinge_arm; //local direction out from anchor
        float hinge_radius; //distance from anchor to wheel
        private Vector3 hinge_anchor1;

        /// <summary>
        /// Get that wheels local position given its minimun and maximum distance to move and a displacement fraction (0 - 1)
        /// </summary>
        public Vector3 GetWheelPosition(float displacement_fraction, float suspensionTravel)
        {
            // Moves the arm end vertically, then rescales it to the arm length, so the wheel stays
            // on a circle around the anchor. An arm of (0.5, 0, 0) with travel 0.2 and fraction 1
            // gives about (0.464, 0.186, 0).
            Vector3 zero = hinge_arm + Vector3.up * displacement_fraction * suspensionTravel;
            zero = zero.normalized * hinge_radius;
            return hinge_anchor1 + zero;
        }

        /// <summary>
        /// Initializa the basic suspension, old spring
        /// </summary>
        public void Init(Vector3 localPos)
        {
            hinge_anchor1 = hinge_anchor;
            hinge_arm = wheel_hub - hinge_anchor1;
            hinge_radius = hinge_arm.magnitude;
            // Shifts the anchor so the arm ends at the wheel's actual local position rather than
            // at wheel_hub.
            hinge_anchor1 += localPos - wheel_hub;
        }
    }

    /// <summary>
    /// Wishbone suspension type, more parameters off movement compared to the basic suspension.
    /// </summary>

    [Serializable]
    public class IRDSWishboneSuspension
    {

        enum pointType
        {
            UPPER_CHASSIS,
            LOWER_CHASSIS,
            UPPER_HUB,
            LOWER_HUB
        }
        /// <summary>
        /// Wheel`s mount rotation, using a quaternion (Quaternion.AngleFromAxis)
        /// </summary>
        public Quaternion mountrot;
        /// <summary>
        /// Local position of the upper part and lower part of the wishbone suspension that are on the chassis, holding it
        /// </summary>
        public Vector3 up_ch0, up_hub, lo_ch0, lo_hub;
        Vector3 rel_uc_uh, rel_lc_lh, rel_lh_uh;
        float rel_uc_uh_magnitude, rel_lc_lh_magnitude;

        Vector3 localwheelpos;
        Vector3 axiswd;

        /// <summary>
        /// Final wheel angle calculated with the wishbone suspension
        /// </summary>
        public Vector3 rot_lo_hub, rot_up_hub;

        /// <summary>
        /// Get that wheels position given its minimun and maximum distance to move and a displacement fraction (0 - 1)
        /// </summary>
        public Vector3 GetWheelPosition(float displacement_fraction, Vector3 wheelLocalPosition, float suspensionTravel, bool isLeft)
        {
            float distance = displacement_fraction * suspensionTravel;
            float distWD = (distance - (wheelLocalPosition.y - lo_ch0.y));
            //angle of rotation for each beam
            float angleUP = IRDSWheel.angle_from_sides(rel_uc_uh_magnitude, rel_uc_uh_magnitude, distWD) * Mathf.Sign(distWD);
            float angleLO = IRDSWheel.angle_from_sides(rel_lc_lh_magnitude, rel_lc_lh_magnitude, distWD) * Mathf.Sign(distWD);
            //if NaN set to 0
            if (float.IsNaN(angleUP))
                angleUP = 0;
            if (float.IsNaN(angleLO))
                angleLO = 0;
            rot_lo_hub = IRDSWheel.RotatePointAroundPivot(lo_hub, lo_ch0, axiswd * -angleLO * Mathf.Rad2Deg);
            rot_up_hub = IRDSWheel.RotatePointAroundPivot(up_hub, up_ch0, axiswd * -angleUP * Mathf.Rad2Deg);
            //determine wheel rotation
            Vector3 whlrot = rot_up_hub - rot_lo_hub;
            float angleWD = Mathf.Atan2(whlrot.x, whlrot.y) * Mathf.Rad2Deg;
            localwheelpos = IRDSWheel.RotatePointAroundPivot(wheelLocalPosition, lo_ch0, axiswd * angleLO * Mathf.Rad2Deg);

            // The height is overwritten: 0 at fraction 1, minus suspensionTravel at fraction 0.
            localwheelpos.y = (displacement_fraction - 1) * suspensionTravel;

            // Tilt of the upright, mirrored for the left side.
            mountrot = Quaternion.AngleAxis(angleWD * (isLeft ? -1 : 1), axiswd);

            return localwheelpos;
        }

        /// <summary>
        /// Initializa the wishbone suspension
        /// </summary>
        public void Init()
        {
            rel_lc_lh = (lo_hub - lo_ch0);

            rel_lc_lh_magnitude = rel_lc_lh.magnitude;
            rel_uc_uh = (up_hub - up_ch0);
            rel_uc_uh_magnitude = rel_uc_uh.magnitude;
            rel_lh_uh = (up_hub - lo_hub);
            // Scaling before normalizing keeps a short cross product above the length at which
            // Unity's normalize returns zero.
            axiswd = (Vector3.Cross(-rel_lc_lh, rel_lh_uh) * 100).normalized;
        }
    }
    
    /// <summary>
    /// MacPherson spring, like the wishbone suspension is one pretty popular in normal cars with better tuning and physics off with the springs, like turning of wheels and vertical movement
    /// </summary>
    [Serializable]
    public class IRDSMacPhersonSuspension
    {
        /// <summary>
        /// Local position of the top part, end part and hinge part of the Mac Pherson suspension
        /// </summary>
        public Vector3 top;
        public Vector3 end;
        public Vector3 hinge;
        /// <summary>
        /// Wheel`s mount rotation, using a quaternion (Quaternion.AngleFromAxis)
        /// </summary>
        public Quaternion mountrot;

        /// <summary>
        /// Local hinge position to the mac pherson parts
        /// </summary>
        Vector3 hinge_end;
        Vector3 end_top;

        Vector3 rotaxis;
        Vector3 localwheelpos;

        float hinge_end_magnitude;

        /// <summary>
        /// Temporal end position (usculation point) in order to lerp the wheel movement
        /// </summary>
        public Vector3 tempEnd;

        /// <summary>
        /// Get that wheels local position given its minimun and maximum distance to move and a displacement fraction (0 - 1)
        /// </summary>
        public Vector3 GetWheelPosition(float displacement_fraction, float suspensionTravel, Vector3 wheelLocalPosition, bool isLeft)
        {
            float distance = displacement_fraction * suspensionTravel;
            float distWD = (distance - (wheelLocalPosition.y - hinge.y));
            float angleEND = IRDSWheel.angle_from_sides(hinge_end_magnitude, hinge_end_magnitude, distWD) * Mathf.Sign(distWD);
            if (float.IsNaN(angleEND))
                angleEND = 0;

            // tempEnd is recomputed from the fixed end point on every call, not accumulated.
            tempEnd = IRDSWheel.RotatePointAroundPivot(end, hinge, rotaxis * -angleEND * Mathf.Rad2Deg);
            hinge_end = tempEnd - hinge;

            // rotaxis is updated after use, so each call turns about the previous call's axis; the
            // first call uses the axis from Init.
            rotaxis = Vector3.Cross(-hinge_end, end_top).normalized;

            //determine wheel rotation
            Vector3 whlrot = top - tempEnd;
            float angleWD = Mathf.Atan2(whlrot.x, whlrot.y) * Mathf.Rad2Deg;
            localwheelpos = IRDSWheel.RotatePointAroundPivot(wheelLocalPosition, hinge, rotaxis * angleEND * Mathf.Rad2Deg);

            localwheelpos.y = (displacement_fraction - 1) * suspensionTravel;

            mountrot = Quaternion.AngleAxis(angleWD * (isLeft ? -1 : 1), rotaxis);

            return localwheelpos;
        }

        /// <summary>
        /// Initializes the Mac Pherson IRDS suspension.
        /// </summary>
        public void Init()
        {
            tempEnd = end;
            hinge_end = (end - hinge);
            end_top = (top - end);

            hinge_end_magnitude = hinge_end.magnitude;
            rotaxis = Vector3.Cross(-hinge_end, end_top).normalized;
        }
    }

    [SerializeField]
    public IRDSBasicSuspension basicSuspension = new IRDSBasicSuspension();
    [SerializeField]
    public IRDSMacPhersonSuspension macPhersonSuspension = new IRDSMacPhersonSuspension();
    [SerializeField]
    public IRDSWishboneSuspension wishBoneSuspension = new IRDSWishboneSuspension();

    #endregion

    /// <summary>
    /// Collision layers for the ground raycast
    /// </summary>
    public LayerMask layers = -1;

    /// <summary>
    /// Get the actual physics raycast hit of this wheel
    /// </summary>
    public WheelHit GetHit(){
		return hit;
		}
    /// <summary>
    /// Get the actual ray hit of this wheel
    /// </summary>
    public RaycastHit GetRayHit(){
        return rayHit;
    }

    /// <summary>
    /// Get the transform this wheel`s physics calculations are in
    /// </summary>
    public Transform GetIRDSWheelTransform()
    {
        return wheelTransform;
    }
    /// <summary>
    /// Get the transform this wheel`s camber is beeing applied (to change the wheel 3D model rotation & slipangle)
    /// </summary>
    public Transform GetCamberTransform()
    {
        return camberTransform;
    }
    /// <summary>
    /// Get this tyre`s 3D model
    /// </summary>
    public GameObject GetTireModel()
    {
        return model;
    }
    /// <summary>
    /// Get this brake`s calliper 3D model
    /// </summary>
    public GameObject GetCaliperModel()
    {
        return modelCalliper;
    }
    /// <summary>
    /// Set this tyre`s 3D model
    /// </summary>
    public void SetTireModel(GameObject Model)
    {
        model = Model;
    }
    /// <summary>
    /// Set this brake`s calliper 3D model
    /// </summary>
    public void SetCaliperModel(GameObject Model)
    {
        modelCalliper = Model;
    }
    /// <summary>
    /// Get tyre's temperature (0 to 1)
    /// </summary>
    public float GetTyreTemp()
    {
        return tyreTemp;
    }
    /// <summary>
    /// Get tyre wear
    /// </summary>
    public float GetTyreWear()
    {
        return tyreWear;
    }
    /// <summary>
    /// Get wear enabled flag
    /// </summary>
    public bool GetWear()
    {
        return wear;
    }
    /// <summary>
    /// Set wear off the Tyre
    /// </summary>
    public void SetWear(bool Wear)
    {
        wear = Wear;
    }

    /// <summary>
    /// Get the tyre hardness off this wheel
    /// </summary>
    public float GetTyreHardness()
    {
        return tyreHardness;
    }
    /// <summary>
    /// Set the tyre hardness off this wheel
    /// </summary>
    public void SetTyreHardness(float hardness)
    {
        tyreHardness = hardness;
    }
    /// <summary>
    /// Get normal/force of this wheel
    /// </summary>
    public float GetNormalForce()
    {
        return normalForce;
    }
    /// <summary>
    /// Get local velocity
    /// </summary>
    Vector3 LVelocity = new Vector3();
    public Vector3 GetLocalVelo()
    {
        return LVelocity;
    }
    /// <summary>
    /// Get wheel position/number
    /// </summary>
    public string GetWheelPosition()
    {
        return wheelPosition;
    }
    /// <summary>
    /// Get grip of tyre
    /// </summary>
    public float GetGrip()
    {
        return grip;
    }
    /// <summary>
    /// Set grip of tyre
    /// </summary>
    public void SetGrip(float Value)
    {
        grip = Value;
    }
    /// <summary>
    /// Get the sideways friction coefficients
    /// </summary>
    public float[] GetBCoefficients()
    {
        return b;
    }
    /// <summary>
    /// Get the Acceleration/brake friction coefficients
    /// </summary>
    public float[] GetACoefficients()
    {
        return a;
    }
    /// <summary>
    /// Get Mz calculations breakdown coefficients
    /// </summary>
    public float[] GetCCoefficients()
    {
        return cCoefficients;
    }
    /// <summary>
    /// Set sideways friction breakdown
    /// </summary>
    public void SetBCoefficients(float[] coef)
    {
        if (b.Length < 13)
            b = new float[13];
        // Arrays shorter than 13 are ignored. While playing, the nominal b[2] used by the wear
        // code is taken from the new array and Start runs again.
        if (Application.isPlaying && coef.Length >= 13)
        {
            originalB2 = coef[2];
            Start();
        }
        if (coef.Length >= 13)
            Array.Copy(coef, b, coef.Length);
    }
    /// <summary>
    /// Set Acceleration/brake friction breakdown
    /// </summary>
    public void SetACoefficients(float[] coef)
    {
        if (a.Length < 15)
            a = new float[15];
        // Arrays shorter than 15 are ignored. While playing, the nominal a[2] used by the wear
        // code is taken from the new array and Start runs again.
        if (Application.isPlaying && coef.Length >= 15)
        {
            originala2 = coef[2];
            Start();
        }
        if (coef.Length >= 15)
            Array.Copy(coef, a, coef.Length);
    }
    /// <summary>
    /// Set Mz calculations breakdown coefficients
    /// </summary>
    public void SetCCoefficients(float[] coef)
    {
        // Arrays shorter than 18 are ignored.
        if (coef.Length >= 18)
            Array.Copy(coef, cCoefficients, coef.Length);
    }
    /// <summary>
    /// Radius of wheel
    /// </summary>
    public float GetRadius()
    {
        return radius;
    }
    /// <summary>
    /// Set Radius of wheel
    /// </summary>
    public void SetRadius(float Value)
    {
        radius = Value;
        if (Application.isPlaying && oldSuspension)
            wheelCollider.radius = radius;
    }
    /// <summary>
    /// Get suspension travel
    /// </summary>
    public float GetSuspensionTravel()
    {
        return suspensionTravel;
    }
    /// <summary>
    /// Set suspension travel
    /// </summary>
    public void SetSuspensionTravel(float Value)
    {
        suspensionTravel = Value;
        if (Application.isPlaying && oldSuspension)
            wheelCollider.suspensionDistance = suspensionTravel;
    }
    /// <summary>
    /// Get suspension damping ratio
    /// </summary>
    public float GetDampingRatio()
    {
        return dampingRatio;
    }
    /// <summary>
    /// Set suspension damping ratio
    /// </summary>
    public void SetDampingRatio(float Value)
    {
        dampingRatio = Value;
        if (Application.isPlaying)
            SetSuspension();
    }
    /// <summary>
    /// Get inertia of this wheel
    /// </summary>
    public float GetInertia()
    {
        return inertia;
    }
    /// <summary>
    /// Set inertia of this wheel
    /// </summary>
    public void SetInertia(float Value)
    {
        inertia = Value;
    }
    /// <summary>
    /// Actual toe angle factor of this wheel
    /// </summary>
    public float ToeAngle = 0;
    /// <summary>
    /// Get the toe angle factor of this wheel
    /// </summary>
    public float GetToeAngle()
    {
        return ToeAngle;
    }
    /// <summary>
    /// Set the toe angle factor of this wheel
    /// </summary>
    public void SetToeAngle(float Value)
    {
        ToeAngle = Value;
    }
    /// <summary>
    /// Original camber angle factor of this wheel
    /// </summary>
    public float CamberAngle = 0;
    private float CamberAngleOld = 0;
    /// <summary>
    /// Get the original camber angle factor of this wheel
    /// </summary>
    public float GetCamberAngle()
    {
        // While playing, CamberAngle changes with steering every step, so the configured camber is
        // read from CamberAngleOld.
        if(Application.isPlaying)
            return CamberAngleOld;
        return CamberAngle;
    }

    /// <summary>
    /// Get the current caamber angle factor of this wheel. (Aligning/For alignment system)
    /// </summary>
    public float GetCurrentCamberAngle()
    {
        return CamberAngle;
    }
    /// <summary>
    /// Set the camber angle factor of this wheel
    /// </summary>
    public void SetCamberAngle(float Value)
    {
        if (Application.isPlaying)
        {
            CamberAngleOld = Value;
            CamberAngle = CamberAngleOld;
        }
        else
            CamberAngle = Value;
    }
    /// <summary>
    /// Get the brake friction torque of this wheel
    /// </summary>
    public float GetBrakeFrictionTorque()
    {
        return brakeFrictionTorque;
    }
    /// <summary>
    /// Set the brake friction torque of this wheel
    /// </summary>
    public void SetBrakeFrictionTorque(float Value)
    {
        brakeFrictionTorque = Value;
    }
    /// <summary>
    /// Get the hand brake friction torque of this wheel
    /// </summary>
    public float GetHandBrakeFrictionTorque()
    {
        return handbrakeFrictionTorque;
    }
    /// <summary>
    /// Set the hand brake friction torque of this wheel
    /// </summary>
    public void SetHandBrakeFrictionTorque(float Value)
    {
        handbrakeFrictionTorque = Value;
    }

    /// <summary>
    /// Get the friction torque of this wheel
    /// </summary>
    public float GetFrictionTorque()
    {
        return frictionTorque;
    }
    /// <summary>
    /// Set the friction torque of this wheel
    /// </summary>
    public void SetFrictionTorque(float Value)
    {
        frictionTorque = Value;
    }
    /// <summary>
    /// Get the maximum steering angle of this wheel
    /// </summary>
    public float GetMaxSteeringAngle()
    {
        // While playing, maxSteeringAngle changes with steering every step, so the configured lock
        // is read from maxSteeringAngleOld.
        if (Application.isPlaying)
            return maxSteeringAngleOld;
        return maxSteeringAngle;
    }
    /// <summary>
    /// Set the maximum steering angle of this wheel
    /// </summary>
    public void SetMaxSteeringAngle(float Value)
    {
        if (Application.isPlaying)
            maxSteeringAngleOld = Value;
        else
            maxSteeringAngle = Value;
    }
    /// <summary>
    /// Get mass fraction of this wheel
    /// </summary>
    public float GetMassFraction()
    {
        return massFraction;
    }
    /// <summary>
    /// Set mass fraction of this wheel
    /// </summary>
    public void SetMassFraction(float Value)
    {
        massFraction = Value;
        if (Application.isPlaying)
            SetSuspension();
    }
    /// <summary>
    /// Get angular velocity RPM of this wheel
    /// </summary>
    public float GetAngularVelocity()
    {
        return angularVelocity;
    }
    /// <summary>
    /// Get slip ratio of this wheel
    /// </summary>
    public float GetSlipRatio()
    {
        return slipRatio;
    }
    /// <summary>
    /// Get the steering slip angle of this wheel
    /// </summary>
    public float GetSlipAngle()
    {
        return slipAngle;
    }
    /// <summary>
    /// Get the general speed of this wheel, to know if its locked or sliding
    /// </summary>
    public float GetSlipVelo()
    {
        return slipVelo;
    }
    /// <summary>
    /// Get compression of this wheel
    /// </summary>
    public float GetCompression()
    {
        return compression;
    }
    /// <summary>
    /// Get velocity of this wheel
    /// </summary>
    public Vector3 GetWheelVelo()
    {
        return wheelVelo;
    }
    /// <summary>
    /// Get spring force ratio of this wheel
    /// </summary>
    public float GetSpringForceRatio()
    {
        return springForceRatio;
    }
    /// <summary>
    /// Set spring force ratio of this wheel
    /// </summary>
    public void SetSpringForceRatio(float Value)
    {
        springForceRatio = Value;
        if (Application.isPlaying)
            SetSuspension();
    }
    /// <summary>
    /// If this wheel is on ground or not
    /// </summary>
    public bool GetOnGround()
    {
        // Zero compression counts as off the ground, including a wheel touching at full extension.
        return compression != 0;
    }


    /// <summary>
    /// Calculates the longitudinal force, given a slip ratio (0 to 1), in Newtons (when divided by 1000)
    /// </summary>
	public float CalcLongitudinalForce(float slip)
    {
        // Evaluates the curve at a fixed 2500 N load.
        return CalcLongitudinalForce(2500f, slip);
    }
    /// <summary>
    /// Calculates the longitudinal force, given a vertical load (in Newtons) and slip ratio (0 to 1), in Newtons (when divided by 1000)
    /// </summary>
    float CalcLongitudinalForce(float Fz, float slip)
    {
        // Load in kN, capped at 20 kN, with slip in percent for the coefficients. This curve reads
        // the b array.
        Fz *= 0.001f;
        if (Fz > 20) Fz = 20;
        slip *= 100;
        float C = b[1] * Fz + b[2];
        float D = C * Fz * materialFriction;
        float BCD_over_C = (b[3] * Fz + b[4]) * Mathf.Exp(-b[5] * Fz) / (b[0] * C);
        float Sh = slip + b[9] * Fz + b[10];
        float Sv = b[6] * Fz * Fz + b[7] * Fz + b[8];

        // friction1 uses the stored static load Fn, not the Fz passed in, so Fn must be set before
        // any curve is evaluated.
        float fnScaled = Fn * 0.001f;
        friction1 = (b[1] * fnScaled + b[2]) * fnScaled * materialFriction;
        friction1 /= Fn * 1.3f;
        float forceG = D * Mathf.Sin(b[0] * Mathf.Atan(Sh * BCD_over_C + Sv * (Mathf.Atan(Sh * BCD_over_C) - Sh * BCD_over_C)));
        return forceG;
    }

    /// <summary>
    /// Calculates the lateral force of this wheel, given a slip angle in radians and camber angle in degrees, in Newtons (when divided by 1000)
    /// </summary>
    public float CalcLateralForce(float slipAngle, float camber)
    {
        // Evaluates the curve at a fixed 2500 N load.
        return CalcLateralForce(2500f, slipAngle, camber);
    }
    /// <summary>
    /// Calculates the lateral force of this wheel, given a vertical load (in Newtons), slip angle in radians and camber angle in degrees, in Newtons (when divided by 1000)
    /// </summary>
    float CalcLateralForce(float Fz, float slipAngle, float camber)
    {
        Fz *= 0.001f;
        if (Fz > 20) Fz = 20;
        // Slip angle in degrees for the coefficients. This curve reads the a array.
        slipAngle *= Mathf.Rad2Deg;
        float Fz2 = Fz * Fz;
        // The Old type ignores the camber shift of the curve and uses only the size of the camber
        // in the vertical offset; the other types also use its sign.
        if (suspensionType == SuspensionType.Old)
        {
            float D = a[0];
            float C0 = a[1] * Fz2 + a[2] * Fz;
            float C = C0 * materialFriction;
            float E2 = a[3] * Mathf.Sin(2f * Mathf.Atan(Fz / a[4])) * (1 - a[5] * Mathf.Abs(camber)); //Beta
            float BCD_over_C = E2 / (D * C);
            float Sh = a[6] * Fz + a[7];
            float Bcomplex = 0;
            // The camber offset fades in with tyre surface speed: full from 0.01 m/s, half at
            // 0.005 m/s.
            float Sv2 = -a[11] * Fz * Mathf.Abs(camber * Mathf.Clamp(Mathf.Abs(angularVelocity * radius) * 100, 0, 1)) + a[12] * Fz + a[13];
            float inputvar = slipAngle + Bcomplex;
            float phi = BCD_over_C * inputvar;
            float forceL = C * Mathf.Sin(D * Mathf.Atan(phi - Sh * (phi - Mathf.Atan(phi))));
            forceL += Sv2;

            float fnScaled = Fn * 0.001f;
            friction = (a[1] * fnScaled + a[2]) * fnScaled * materialFriction;
            friction /= Fn * 1.3f;

            return forceL;
        }
        else
        {
            float D = a[0];
            float C0 = a[1] * Fz2 + a[2] * Fz;
            float C = C0 * materialFriction;
            float E2 = a[3] * Mathf.Sin(2f * Mathf.Atan(Fz / a[4])) * (1 - a[5] * Mathf.Abs(camber)); //Beta
            float BCD_over_C = E2 / (D * C);
            float Sh = a[6] * Fz + a[7];
            float Bcomplex = a[8] * camber + a[9] * Fz + a[10];
            float Sv2 = (a[11] * Fz * (camber * Mathf.Clamp(Mathf.Abs(angularVelocity * radius) * 100, 0, 1)) + a[12]) * Fz + a[13];
            float inputvar = slipAngle + Bcomplex;
            float phi = BCD_over_C * inputvar;
            float forceL = C * Mathf.Sin(D * Mathf.Atan(phi - Sh * (phi - Mathf.Atan(phi))));
            forceL += Sv2;

            float fnScaled = Fn * 0.001f;
            friction = (a[1] * fnScaled + a[2]) * fnScaled * materialFriction;
            friction /= Fn * 1.3f;

            return forceL;
        }
    }
    /// <summary>
    /// Calculates the longitudinal force (normalised to this wheel's maximum grip) using the Pacjeka formula
    /// </summary>
    float CalcLongitudinalForceUnit(float Fz, float slip)
    {
        return CalcLongitudinalForce(Fz, slip * maxSlip);
    }
    /// <summary>
    /// Calculates the lateral forces (normalised to this wheel's maximum grip) using the Pacjeka formula
    /// </summary>
    float CalcLateralForceUnit(float Fz, float slipAngle)
    {
        return CalcLateralForce(Fz, slipAngle * maxAngle, calcCamberAngle);
    }

    /// <summary>
    /// Normalized slip is limited to this multiple of the peak slip.
    /// </summary>
    public float slipRatioClamp = 1.5f;
    public float slipAngleClamp = 1.5f;
    /// <summary>
    /// Applies the longitudinal and lateral resultant force given a vertical load, slip ratio and slip angle in radians
    /// </summary>
    private Vector3 CombinedForce(float Fz, float slip, float slipAngle)
    {
        // Each slip is divided by its peak for the current load, so 1 means at the peak, and is
        // clamped to the configured multiple of that peak.
        float km = Mathf.Clamp(slip / maxSlip, -slipRatioClamp, slipRatioClamp);
        float am = Mathf.Clamp(slipAngle / maxAngle, -slipAngleClamp, slipAngleClamp);
        // Combined slip magnitude. With km 0.6 and am 0.8, u is 1. Each axis then gets its share
        // (0.8 laterally, 0.6 longitudinally) of the force the curve gives at the combined slip.
        float u = Mathf.Sqrt(km * km + am * am);
        float kc = Mathf.Clamp(u, 0, slipRatioClamp);
        float ag = Mathf.Clamp(u, 0, slipAngleClamp);
        // Guards the am / ag and km / kc divisions. With no slip the tyre gives no force, and Fx
        // and Fy keep their last values.
        if (u > Mathf.Epsilon)
        {
            Vector2 LargForce = new Vector2(am / ag * multiplierFY * CalcLateralForceUnit(Fz, ag), km / kc * multiplierFX * CalcLongitudinalForceUnit(Fz, kc));
            // The force acts against the contact-patch slip velocity LVelocity, not along the
            // wheel axes.
            Vector3 unitdforce = -LVelocity.normalized;
            Vector3 localforce = new Vector3();
            switch (tyreMode)
            {
                // Mode 1 keeps each axis's magnitude and takes only its sign from the slip
                // velocity. Mode 0 puts the total magnitude along the slip direction. Any other
                // tyreMode leaves the force at zero.
                case 1:
                    localforce = new Vector3(Mathf.Abs(LargForce.x) * Mathf.Sign(unitdforce.x), 0, Mathf.Abs(LargForce.y) * Mathf.Sign(unitdforce.z));
                    break;
                case 0:
                    localforce = LargForce.magnitude * unitdforce;
                    break;
            }
            // A NaN from the curves drops this step's tyre force, so it never reaches the
            // rigidbody.
            if (float.IsNaN(localforce.x) || float.IsNaN(localforce.z))
                return Vector3.zero;
            // Fx and Fy are smoothed copies for reading from outside and do not feed back into the
            // force. At a 0.02 s step they move 10 percent of the way to the new value each step.
            Fx += (localforce.z - Fx) * Time.deltaTime * 5f;
            Fy += (localforce.x - Fy) * Time.deltaTime * 5f;
            return localforce;
        }
        return Vector3.zero;
    }

    float[] slipR = null;
    float[] slipA = null;
    /// <summary>
    /// Builds the peak-slip tables that UpdateMaxSlips reads, sampling 100 loads from
    /// fullCompressionSpringForce / 100 up to fullCompressionSpringForce. The result depends on
    /// fullCompressionSpringForce and on the Fn field used inside the force curves, so it must run
    /// again whenever either changes; SetSuspension does this.
    /// </summary>
    private void InitSlipMaxima()
    {
        slipR = new float[100];
        slipA = new float[100];
        float delta = fullCompressionSpringForce / 100;
        float fn = 0;
        for (int i = 0; i < 100; i++)
        {
            fn += delta;
            Vector2 slipRA = CalcMaxLongitudinalLateralSlips(fn);
            slipR[i] = slipRA.y; slipA[i] = slipRA.x;
        }
    }

    private void Awake()
    {
        if (model == null)
        {
            // Without assigned models the wheel needs children named Tire and Caliper;
            // Transform.Find returns null otherwise and .gameObject throws.
            model = transform.Find("Tire").gameObject;
        }
        if (modelCalliper == null)
        {
            modelCalliper = transform.Find("Caliper").gameObject;
        }
        // Always overrides the inspector value, so mode 1 applies only if set after Awake.
        tyreMode = 0;

        // Chooses which spring mapping SetSuspension uses.
        if (Application.unityVersion.StartsWith("5"))
        {
            isUnity5 = true;
        }

        basicSuspension.Init(transform.localPosition);
        macPhersonSuspension.Init();
        wishBoneSuspension.Init();

        // A wheel without a parent never wears.
        if (!transform.parent)
            wear = false;

        wheelLocalPosition = transform.localPosition;

        // Only these four codes set the side and axle flags; other strings keep the inspector
        // values.
        switch (wheelPosition)
        {
            case "FL":
                isLeft = true;
                isFront = true;
                break;

            case "FR":
                isLeft = false;
                isFront = true;
                break;

            case "RL":
                isLeft = true;
                isFront = false;
                break;

            case "RR":
                isLeft = false;
                isFront = false;
                break;
            default: 
                break;
        }
        inertia = Mathf.Clamp(inertia, 2.2f, float.MaxValue);

        if (cCoefficients.Length < 18)
        {
            GetCCoefficientsDefault();
        }
        // The tyre model hangs under an extra transform, so camber and steering can rotate it
        // apart from the wheel transform.
        camberTransform = new GameObject().transform;
        camberTransform.name = "CamberTransform";
        camberTransform.parent = transform;
        camberTransform.localScale = Vector3.one;
        camberTransform.localPosition = Vector3.zero;
        camberTransform.localEulerAngles = Vector3.zero;
        model.transform.parent = camberTransform;

        GameObject caliperParent = new GameObject();
        caliperParent.transform.parent = transform;
        caliperParent.transform.localScale = Vector3.one;
        caliperParent.transform.localPosition = Vector3.zero;
        caliperParent.transform.localEulerAngles = tireAngles;
        caliperParent.name = "CaliperParent";
        modelCalliper.transform.parent = caliperParent.transform;

        // Captures the nominal coefficients before the wear setup below lowers them.
        originalB2 = b[2];
        originala2 = a[2];
        wheelTransform = transform; 
        Transform bodyTrans = transform.root;
        if (bodyTrans != null)
        {
            body = bodyTrans.GetComponent<Rigidbody>();
        }
        carVar = bodyTrans.GetComponent<IRDSCarControllInput>();
        // Height of the car's centre of mass above this wheel, limited to 0.05..1. The root must
        // carry IRDSCarControllInput with a centerOfMass.
        torqueDist = Mathf.Clamp(transform.InverseTransformPoint(carVar.centerOfMass.transform.position).y, 0.05f, 1);

        // A disabled wheel stops here and gets no collider, suspension setup or slip tables.
        if (!enabled)
            return;

        wheelCollider = gameObject.GetComponent<WheelCollider>();
        if (wheelCollider == null && oldSuspension)
        {
            wheelCollider = gameObject.AddComponent<WheelCollider>();
        }
        else if (wheelCollider != null && !oldSuspension)//Old compatibility disabler
            Destroy(wheelCollider);
        // Runtime steering and camber overwrite maxSteeringAngle and CamberAngle, so the
        // configured values are kept in these copies.
        maxSteeringAngleOld = maxSteeringAngle;
        CamberAngleOld = CamberAngle;
        SetSuspension();

        if (radius / inertia / 0.095f > 1)
            inertia = radius * 2.8f / 0.34f;

        tempRadius = radius;

        if (wear)
        {
            wear = false;
            // One step with wear off fills maxSlip and maxAngle for the current load. It needs the
            // collider, body and slip tables set up above.
            FixedUpdate();
            wear = true;
            // Tyres start cold at 90 percent of nominal grip and peak slip. tyreWarm and
            // tyreWarma2 hold the 10 percent that heating restores.
            b[2] -= originalB2 * 0.1f;
            a[2] -= originala2 * 0.1f;
            tyreWarm = originalB2 - b[2];
            maxSlipLower = maxSlip;
            maxAngleLower = maxAngle;
            maxAngle -= maxAngleLower * 0.1f;
            maxSlip -= maxSlipLower * 0.1f;
            tyreWarma2 = originala2 - a[2];
        }
    }

    public float originala2;
    float tyreWarma2;
    /// <summary>
    /// Public wheelcollider set suspension in case a car script uses it
    /// </summary>
    public void SetSuspension(){
        if(body == null)
        {
            // Awake may not have cached the body yet if a setter runs first.
            Transform bodyTrans = transform.root;
            if (bodyTrans != null)
            {
                body = bodyTrans.GetComponent<Rigidbody>();
            }
        }
        // Static load on this wheel: 1200 kg * 0.25 * 9.81 is about 2943 N. springForceRatio 2
        // makes the full-compression force 5886 N, and dampingRatio 0.7 makes damping 4120.
        Fn = body.mass * massFraction * -Physics.gravity.y;
        fullCompressionSpringForce = Fn * springForceRatio;
        damping = fullCompressionSpringForce * dampingRatio;
        if (!enabled)
            return;
        if (oldSuspension)
        {
            wheelCollider.radius = radius;
            WheelFrictionCurve friction = wheelCollider.forwardFriction;
            // All WheelCollider friction is zeroed, so the collider supplies only suspension and
            // this script supplies all tyre force.
            friction.stiffness = 0;
            friction.asymptoteSlip = 0;
            friction.asymptoteValue = 0;
            friction.extremumSlip = 0;
            friction.extremumValue = 0;
            wheelCollider.forwardFriction = friction;
            wheelCollider.sidewaysFriction = friction;
            wheelCollider.suspensionDistance = suspensionTravel;
            JointSpring suspensionSpring = wheelCollider.suspensionSpring;
            // The same spring and damper are mapped differently: versions starting with 5 get ten
            // times the spring and a target of 0.5, others a tenth of the damper and a target of
            // 0.
            if (isUnity5)
            {
                suspensionSpring.damper = damping;
                suspensionSpring.spring = fullCompressionSpringForce * 10;
                suspensionSpring.targetPosition = 0.5f;
            }
            else
            {
                suspensionSpring.damper = damping / 10;
                suspensionSpring.spring = fullCompressionSpringForce;
                suspensionSpring.targetPosition = 0;
            }
            wheelCollider.suspensionSpring = suspensionSpring;
        }
        // The peak-slip tables depend on fullCompressionSpringForce, so they are rebuilt here.
        InitSlipMaxima();
    }

    void Start()
    {
        if (oldSuspension)
            wheelCollider.motorTorque = 1;

        // Skidmarks come from the car visuals when available, otherwise from an IRDSCarVisuals on
        // the parent.
        if (carVar != null && carVar.GetCarVisuals() != null && carVar.GetCarVisuals().GetSkidmarks() != null)
            skidmarks = carVar.GetCarVisuals().GetSkidmarks();
        else
            skidmarks = transform.parent.GetComponent<IRDSCarVisuals>().GetSkidmarks();
    }

    /// <summary>
    /// Returns the suspension force along the wheel's up axis and, for the raycast suspension, sets
    /// normalForce. With the WheelCollider suspension the collider supplies the spring, so only
    /// suspensionForceInput is returned.
    /// </summary>
    Vector3 SuspensionForce(float tempSuspensionT)
    {
        if (!oldSuspension)
        {
            float Rne = newSuspensionBounce;
            // Rebound damping applies while extending; bounce damping while compressing or still.
            if (compresionRatio < 0)
                Rne = newSuspensionRebound;
            var ne = (compresionRatio + 0.50f);
            // The damping factor is at its max for a compression rate of -0.5 per second or lower,
            // and at its min for +0.5 or higher.
            float Dn = Mathf.Lerp(newSuspensionDampFactorMax, newSuspensionDampFactorMin, ne);
            float me = compression * tempSuspensionT;
            float kkf = Mathf.Lerp(newSuspensionSpringFactorMin, newSuspensionSpringFactorMax, compression);
            // Spring force rises with compression. At compression 0.5 and travel 0.2 the defaults
            // give 0.1 * 0.15 * 50000 = 750 N.
            var Fsr = me * kkf * newSuspensionSpring;
            // At +0.5 per second this is -125, so the example load becomes 875 N.
            var Ffr = Dn * Rne * -compresionRatio;
            float overtravelcompresion = overtravelCompresion * tempSuspensionT;
            if (overtravelcompresion > 0)
            {
                // Bump stop: 0.01 m past full compression adds 1500 N.
                Fsr += newSuspensionBumpStopRate * overtravelcompresion;
            }
            tempRadius = radius - materialSinkFactor;
            normalForce = Fsr - Ffr;
            // The stored load is floored at zero. The returned force is not, and it also carries
            // suspensionForceInput.
            if (normalForce < 0)
                normalForce = 0;
            return (Fsr - Ffr + suspensionForceInput) * up;
        }
        else
        {
            // Bump strength grows with forward speed up to 10 m/s and is zero when reversing,
            // because Mathf.Lerp clamps. It never exceeds the travel.
            float mf = Mathf.Clamp(Mathf.Lerp(0, materialBumpFactor, velLocal.z / 10), 0, tempSuspensionT);
            tempRadius = radius - materialSinkFactor;
            JointSpring suspensionSpring = wheelCollider.suspensionSpring;
            if (mf != 0)
            {
                if (isUnity5)
                {
                    // A random spring target around the rest target, drawn each step, shakes the
                    // wheel on bumpy materials.
                    suspensionSpring.targetPosition = Mathf.Clamp01(UnityEngine.Random.Range(0.5f - mf, 0.5f + mf));
                }
                else
                {
                    suspensionSpring.targetPosition = Mathf.Clamp01(UnityEngine.Random.Range(- mf, mf));
                }
                wheelCollider.suspensionSpring = suspensionSpring;
            }
            // Sinking materials shrink the collider radius, which is written only when it changes.
            if(wheelCollider.radius != tempRadius)
                wheelCollider.radius = tempRadius;
            return suspensionForceInput * up;
        }
    }

    /// <summary>
    /// Drive/Brake/Traction Slip Ratio, -1 to 1
    /// </summary>
    float SlipRatio(float radius, float wMagnitud)
    {
        float vSlipThreshold = 8f;
        float velAbs = Mathf.Abs(velLocal.z);
        // Exactly zero forward speed gives zero slip ratio.
        if (velAbs == 0)
            return 0;
        // Fades the slip ratio in from zero at low forward speed. The threshold scales with the
        // step length: at a 0.02 s step full slip applies from 8 m/s, at 0.01 s from 4 m/s.
        float t = Mathf.Clamp01(velAbs / (vSlipThreshold / (0.02f / Time.fixedDeltaTime)));

        // float.Epsilon keeps the division defined when the wheel speed is zero.
        float numer = Mathf.Max(wMagnitud, float.Epsilon);
        return -LVelocity.z / numer * t;
    }

    /// <summary>
    /// Steer slip angle, in radians
    /// </summary>
    float SlipAngle(float wMagnitud)
    {
        float vSlipThreshold = 2f;
        // The same fade for slip angle, squared, with a 2 m/s threshold at a 0.02 s step. At 1 m/s
        // the angle is scaled by 0.25.
        float t = Mathf.Clamp01(wMagnitud / (vSlipThreshold / (0.02f / Time.fixedDeltaTime)));

        float u = LVelocity.z - angularVelocity * radius;
        // A zero denominator is nudged to float.Epsilon, so Atan gives close to plus or minus half
        // pi instead of dividing by zero.
        if (u == 0)
            u = float.Epsilon;
        return Mathf.Atan(LVelocity.x / u) * t * t;
    }

    /// <summary>
    /// Calculates the lateral/longitudinal force of this wheel when its on the ground and adjusts the wheel steering, camber and spin
    /// </summary>
    Vector3 RoadForce(Vector3 pos, float radius)
    {
        wheelVelo = body.GetPointVelocity(pos);
        float wheelSpeedMPS = wheelVelo.magnitude;

        float friction;
        float totalInertia = inertia + drivetrainInertia;

        friction = frictionTorque;
        if(rollingFriction != 0)
            friction = Mathf.Lerp(frictionTorque, rollingFriction * normalForce, carVar.GetCarSpeed() / 15f);
        float brakeTorque = brakeFrictionTorque;
        float handbrakeTorque = handbrakeFrictionTorque;
        // Brake torques are doubled at or below 3 m/s.
        if (wheelSpeedMPS <= 3)
        {
            brakeTorque *= 2;
            handbrakeTorque *= 2;
        }

        float totalFrictionTorque = brakeTorque * brake + handbrakeTorque * handbrake + friction;

        // Spin lost this step to brakes and friction. With full brake 4000, friction 10, a 0.02 s
        // step and inertia 2.2, that is 4010 * 0.02 / 2.2, about 36.5 per step.
        float decreaseAmount = totalFrictionTorque * Time.deltaTime / totalInertia;

        if (isLeft)
        {
            if (maxSteeringAngle != 0)
            {
                // Toe is added as a fraction of full lock: 1 degree of toe with maxSteeringAngle
                // 28 adds about 0.036 to the input. steering is changed in place, so the caller
                // must write it fresh before every step or the offset adds up.
                steering += ToeAngle / maxSteeringAngle;

                if (steering < 0)
                {
                    // On the left wheel negative steering widens the lock by ackermanFactor; the
                    // right wheel does the same for positive steering. maxSteeringAngle is
                    // overwritten here from maxSteeringAngleOld, which is why the accessors use
                    // maxSteeringAngleOld while playing.
                    maxSteeringAngle = maxSteeringAngleOld * ackermanFactor;
                    // Steering camber: with CamberAngleOld -2, steering -1 and
                    // camberSteeringFactor 0.25 the result is -2 + 5.5 * 0.25 = -0.625.
                    CamberAngle = CamberAngleOld + (Mathf.Abs(CamberAngleOld) + 3.5f) * -steering * camberSteeringFactor;
                }
                else
                {
                    maxSteeringAngle = maxSteeringAngleOld;
                    if (steering > 0)
                    {
                        CamberAngle = CamberAngleOld + (Mathf.Abs(CamberAngleOld) + 3.5f) * -steering * camberSteeringFactor;
                    }
                    else
                        CamberAngle = CamberAngleOld;
                }
            }
        }
        else
        {
            if (maxSteeringAngle != 0)
            {
                steering -= ToeAngle / maxSteeringAngle;

                if (steering > 0)
                {
                    maxSteeringAngle = maxSteeringAngleOld * ackermanFactor;
                    CamberAngle = CamberAngleOld + (Mathf.Abs(CamberAngleOld) + 3.5f) * steering * camberSteeringFactor;
                }
                else
                {
                    maxSteeringAngle = maxSteeringAngleOld;
                    if (steering < 0)
                    {
                        CamberAngle = CamberAngleOld + (Mathf.Abs(CamberAngleOld) + 3.5f) * steering * camberSteeringFactor;
                    }
                    else
                        CamberAngle = CamberAngleOld;
                }
            }
        }

        float steeringAngle = maxSteeringAngle * steering;
        localRotation = Quaternion.Euler(0f, steeringAngle, 0f);
        Vector3 localVelo = wheelTransform.InverseTransformDirection(wheelVelo);
        velLocal = localVelo;

        bool LockBackToRotation = false;
        // True only when neither the brake nor the handbrake is producing torque.
        bool brakecanLock = (brake == 0 || brakeFrictionTorque == 0) && (handbrake == 0 || handbrakeFrictionTorque == 0);
        if ((carVar.inputTorque == 0 && wheelSpeedMPS < 11f && brakecanLock)
            || (!isPoweredWheel && brakecanLock))
        {
            LockBackToRotation = true;
            // Pulls the spin halfway toward free rolling speed, velLocal.z / radius, each step.
            // Brake and friction loss is then applied here rather than after the tyre force.
            angularVelocity = (angularVelocity + velLocal.z / radius) / 2f;
            if (Mathf.Abs(angularVelocity) > decreaseAmount)
            {
                angularVelocity -= decreaseAmount * Mathf.Sign(angularVelocity);
            }
            else
            {
                angularVelocity = 0f;
            }
        }
        // Slip velocity at the contact patch: the steered surface speed of the tyre plus the hub's
        // local velocity. It is zero when the wheel rolls freely straight ahead.
        LVelocity = localRotation * -Vector3.forward * angularVelocity * radius + localVelo;

        if (wheelSpeedMPS < 1 && carVar.inputTorque == 0)
        {
            // Near standstill without drive torque the slip velocity is scaled down, for example
            // to 0.1 of its value at 0.5 m/s, so the car settles.
            float windDown = wheelSpeedMPS / 5;
            LVelocity *= windDown;
        }

        float oldSlipRatio = slipRatio;
        float oldSlipAngle = slipAngle;
        slipRatio = SlipRatio(radius, wheelSpeedMPS);
        // Removes 85 percent of the change in slip ratio per step at standstill or when reversing.
        // This falls to about 42.5 percent at 12.5 m/s forward and 0.085 percent from 25 m/s.
        float dSlipRatio = (slipRatio - oldSlipRatio) * 0.85f * Mathf.Lerp(1f, 0.001f, localVelo.z / 25f);
        slipRatio = slipRatio - dSlipRatio;
        slipAngle = SlipAngle(wheelSpeedMPS);
        // The same smoothing for slip angle at 95 percent, fading out at topSpeed / 25.
        float dSlipAngle = (slipAngle - oldSlipAngle) * 0.95f * Mathf.Lerp(1f, 0.001f, localVelo.z / (carVar.topSpeed / 25f));
        slipAngle = slipAngle - dSlipAngle;
        // Bounds the slip angle to 1.5 times its peak for this load.
        slipAngle = Mathf.Clamp(slipAngle, -maxAngle * 1.5f, maxAngle * 1.5f);
        Vector3 localForce = grip * CombinedForce(normalForce, slipRatio, slipAngle);

        // Torque impulse of the longitudinal tyre force about the hub for this step; divided by
        // the combined inertia it gives the change in spin.
        roadforce = localForce.z * radius * Time.deltaTime;

        // While ABS is triggered, the tyre force does not change wheel spin.
        if (!carVar.absTriggered)
        {
            angularVelocity += -roadforce / totalInertia;
        }

        // Brake and friction loss is applied once per step: here, or earlier when the wheel was
        // pulled toward rolling speed.
        if (!LockBackToRotation)
        {
            if (Mathf.Abs(angularVelocity) > decreaseAmount)
            {
                angularVelocity -= decreaseAmount * Mathf.Sign(angularVelocity);
            }
            else
            {
                angularVelocity = 0f;
            }
        }

        slipVelo = LVelocity.magnitude;

        return localForce;
    }

    /// <summary>
    /// FixedUpdate, wheel raycasts, overtravel, ground normals and visual/calculative updates of the wheel as the main FixedUpdate in this script, 
    /// also calls calculations from the RoadForce() function to control the wheel's direction and speed
    /// </summary>
    void FixedUpdate()
    {
        // Radius and travel are scaled by the vertical scale, but the ray lengths still use the
        // unscaled fields.
        float scaledRadius = radius * wheelTransform.lossyScale.y;
        float scaledTravel = suspensionTravel * wheelTransform.lossyScale.y;
        Vector3 position = wheelTransform.position;
        up = wheelTransform.up;

        bool p = false;
        if (oldSuspension)
        {
            p = wheelCollider.GetGroundHit(out hit);
        }
        else
        {
            // The ray starts one radius above the hub, so ground already inside the tyre is still
            // found. Only this ray uses layers.
            p = Physics.Raycast(position + up * radius, -up, out rayHit, suspensionTravel + tempRadius + radius, layers);
            if (!p)
            {
                float mf = suspensionTravel + radius;
                // Fallback cast from the hub with the default layer mask. It skips triggers and
                // keeps the closest hit whatever order the results come in.
                RaycastHit[] hits = Physics.RaycastAll(position, -up, suspensionTravel + radius);
                foreach (RaycastHit h in hits)
                {
                    if (!h.collider.isTrigger && h.distance <= mf)
                    {
                        rayHit = h;
                        p = true;
                        mf = h.distance;
                    }
                }
            }
        }

        if (p)
        {
            switch (suspensionType)
            {
                case SuspensionType.Old:
                    calcCamberAngle = CamberAngle;
                    break;
                default:
                    // groundNormal still holds the previous step's normal here, because it is
                    // updated further down. The result is the wheel's tilt from perpendicular to
                    // the ground in degrees, mirrored for the left side.
                    float Dq = Vector3.Dot(groundNormal, -camberTransform.right);
                    calcCamberAngle = (isLeft ? -1 : 1) * (90 * Mathf.Deg2Rad - (Mathf.Acos(Dq))) * Mathf.Rad2Deg;
                    break;
            }

            Vector3 lowestHit = Vector3.zero;

            //Compression of suspension
            float oldCompression = compression;
            if (oldSuspension)
            {
                UpdatePhysicsMaterialFactors();
                groundNormal = hit.normal;
                lowestHit = hit.point;
                normalForce = hit.force;
                if (normalForce < 0)
                    normalForce = -normalForce;
                // Compression 0 is full extension and 1 is full compression. With travel 0.2,
                // radius 0.34 and the hub 0.44 above the hit point, compression is 1 - 0.1 / 0.2 =
                // 0.5.
                compression = 1 - ((Vector3.Dot(position - hit.point, wheelTransform.up) - tempRadius) / scaledTravel);
            }

            if (!oldSuspension)
            {
                //Compression of suspension
                UpdatePhysicsMaterialFactors(rayHit);
                lowestHit = rayHit.point;
                groundNormal = rayHit.normal;
                float mf = Mathf.Clamp(Mathf.SmoothStep(0, materialBumpFactor, velLocal.z / 10), 0, scaledTravel);
                // Random per-step bump for the raycast suspension, up to a tenth of the material
                // bump factor. It grows with forward speed and is zero when reversing.
                mf = (UnityEngine.Random.Range(-mf, mf) * 0.1f);
                compression = 1 - ((Vector3.Dot(position - lowestHit, wheelTransform.up) - tempRadius - mf) / scaledTravel);
            }

            tempRadius *= wheelTransform.lossyScale.y;

            if (compression < 0)
                compression = 0f;
            if (compression > 1)
            {
                // Compression past 1 is kept as overtravel for the bump stop in SuspensionForce.
                overtravelCompresion = compression - 1;
                compression = 1f;
            }
            else
                overtravelCompresion = 0f;

            // There is no previous compression on the first step, so the rate starts at 0.
            if (Time.timeSinceLevelLoad == 0)
                oldCompression = compression;
            // Rate in compression units per second: going from 0.5 to 0.52 in 0.02 s gives 1.
            compresionRatio = (compression - oldCompression) / Time.deltaTime;

            // Peak slips must match the load before RoadForce divides the slips by them. For the
            // raycast suspension, normalForce here is still the previous step's value, because
            // SuspensionForce sets it afterwards.
            UpdateMaxSlips();
            //Road Force and Suspension Force
            if (contactPatchType == ContactPatchType.Real_contact_patch)
                roadForce = RoadForce(lowestHit, scaledRadius);
            else
                roadForce = RoadForce(position, scaledRadius);
            // The tyre gives only horizontal force in wheel space; vertical load comes from the
            // suspension force.
            roadForce = new Vector3(roadForce.x, 0, roadForce.z);

            suspensionForce = SuspensionForce(scaledTravel);

            Vector3 worldRoadForce = wheelTransform.TransformDirection(roadForce);
            if (debug)
            {
                Debug.DrawRay(wheelTransform.position, wheelTransform.TransformDirection(LVelocity), Color.yellow);
                Debug.DrawRay(new Vector3(wheelTransform.position.x, lowestHit.y, wheelTransform.position.z), wheelTransform.right * roadForce.x / 1000f, Color.magenta);
                Debug.DrawRay(new Vector3(wheelTransform.position.x, lowestHit.y, wheelTransform.position.z), wheelTransform.forward * roadForce.z / 1000f, Color.blue);
                Debug.DrawLine(wheelTransform.position, wheelTransform.position + Vector3.up * normalForce / 1000f, Color.red);
                Debug.DrawLine(wheelTransform.position, wheelTransform.position + wheelVelo, Color.cyan);
                Debug.DrawLine(wheelTransform.position, wheelTransform.position - wheelTransform.up * (suspensionTravel + radius), Color.green);
            }
            float torqueOnSides = roadForce.x * torqueDist;
            float torqueOnFrontSide = roadForce.x * (torqueDist + scaledRadius);
            // Equals roadForce.x * scaledRadius, the roll moment the side force would have had at
            // the contact patch. It is added only in hub mode, where the force is applied at the
            // hub.
            float torqueDifferntial = torqueOnFrontSide - torqueOnSides;
            float speed2 = body.velocity.sqrMagnitude;

            // Tyre forces apply while moving (squared speed above 0.2, about 0.45 m/s), with drive
            // torque and no drivetrain or a gear other than 1, or while steering.
            if (speed2 > 0.2f || (carVar.inputTorque != 0 && (carVar.GetDrivetrain() == null || carVar.GetDrivetrain().gear != 1)) || steering != 0)
            {
                if (contactPatchType == ContactPatchType.Real_contact_patch)
                {
                    body.AddForceAtPosition(worldRoadForce, lowestHit);
                }
                else
                {
                    body.AddForceAtPosition(worldRoadForce, position);
                    body.AddTorque(wheelTransform.forward * torqueDifferntial);
                }
                // Wheelie pitch torque from the longitudinal force; zero with the default
                // wheelieMultiplier.
                body.AddTorque(transform.right * -roadForce.z * radius * wheelieMultiplier);
            }
            else
            {
                // Otherwise a force sized to cancel the hub's horizontal velocity in one step is
                // applied. For 0.3 m/s, a 0.02 s step and a 300 kg share that is 4500 N.
                body.AddForceAtPosition(wheelVelo.magnitude / Time.deltaTime * massFraction * body.mass * -(new Vector3(wheelVelo.x, 0, wheelVelo.z).normalized), position);
            }
            body.AddForceAtPosition(suspensionForce, wheelTransform.position);

            // Heating and wear run only on surfaces with a friction factor of at least 1.
            if (materialFriction >= 1 && wear)
            {
                // Temperature rises with slip velocity: slipVelo 4 with hardness 10000 adds
                // 0.000001 per step, capped at 1.
                tyreTemp = Mathf.Clamp(tyreTemp + Mathf.Abs(slipVelo / 4) * (1 / (tyreHardness * 100)), 0, 1);
                // Once warm-up has brought b[2] back to its nominal value, wear takes over and
                // stays on, because tyreHot is no longer updated.
                if (tyreHot >= originalB2)
                {
                    // tyreWear holds only this step's loss, not a running total.
                    tyreWear = Mathf.Abs(slipVelo / 2) * (1 / tyreHardness);
                    // b[2] and a[2] wear down to no less than 10 percent of nominal, and the peak
                    // slips shrink in the same proportion.
                    b[2] = Mathf.Clamp(b[2] - tyreWear, originalB2 * 0.1f, originalB2);
                    maxSlip = maxSlipLower * b[2] / originalB2;

                    a[2] = Mathf.Clamp(a[2] - tyreWear, originala2 * 0.1f, originala2);
                    maxAngle = maxAngleLower * a[2] / originala2;
                }
                if (tyreHot < originalB2)
                {
                    // Warm-up: b[2] starts at 90 percent of nominal and reaches nominal at
                    // tyreTemp 1, since tyreWarm is 10 percent of it.
                    b[2] = originalB2 * 0.9f + tyreTemp * tyreWarm;
                    tyreHot = b[2];
                    maxSlip = maxSlipLower * b[2] / originalB2;

                    a[2] = originala2 * 0.9f + tyreTemp * tyreWarma2;
                    maxAngle = maxAngleLower * a[2] / originala2;
                }
            }
            //Static force on slopes
            if (speed2 <= 0.2f)
            {
                float angle = (Vector3.Angle(groundNormal, Vector3.up)) * Mathf.Deg2Rad;
                float staticFric = Mathf.Tan(angle);
                float Fn = body.mass * massFraction * -Physics.gravity.y;
                // A unit vector up the slope, times sin(angle), times this wheel's weight share:
                // it matches the downhill pull on that share. A 10 degree slope and a 2943 N share
                // give about 511 N.
                Vector3 staticForceRotated = -Vector3.Cross(groundNormal, (Vector3.Cross(groundNormal, Vector3.up)).normalized).normalized.normalized * (Mathf.Sin(angle)) * Fn;
                // Unless both brakes are held and there is no drive torque, the part along the
                // rolling direction is removed, so only sideways sliding is held.
                if(speed2 > 3 || handbrake == 0 || brake == 0 || driveTorque != 0)
                {
                    Vector3 localizedForce = wheelTransform.InverseTransformDirection(staticForceRotated);
                    localizedForce.z = 0;
                    staticForceRotated = (wheelTransform.TransformDirection(localizedForce));
                }
                // Only slopes with tan(angle) below staticFrictionCoefficient are held; at 1 that
                // means slopes under 45 degrees.
                if (staticFrictionCoefficient > staticFric)
                {
                    body.AddForceAtPosition(staticForceRotated, transform.position);
                }
            }
        }
        else
        {
            //If Not on ground cancel all forces off this wheel
            Fx = 0;
            Fy = 0;
            calcCamberAngle = 0;
            normalForce = 0;
            compresionRatio = 0;
            compression = 0;
            suspensionForce = Vector3.zero;
            roadForce = Vector3.zero;

            // Airborne spin-down uses the brake torques without the low-speed doubling.
            float totalInertia = inertia + drivetrainInertia;
            float totalFrictionTorque = brakeFrictionTorque * brake + handbrakeFrictionTorque * handbrake + frictionTorque;
            float decreaseAmount = totalFrictionTorque * Time.deltaTime / totalInertia;
            if (Mathf.Abs(angularVelocity) > decreaseAmount)
            {
                angularVelocity -= decreaseAmount * Mathf.Sign(angularVelocity);
            }
            else
            {
                angularVelocity = 0f;
            }
            slipRatio = 0;
            slipAngle = 0;
            slipVelo = 0;
        }

        rotation += angularVelocity * Time.deltaTime;
    }
    /// <summary>
    /// Updates the wheel terrain friction based of the current physic material it is on. Only looks the material up again when it changes.
    /// </summary>
    void UpdatePhysicsMaterialFactors()
    {

        currentMaterial = hit.collider.sharedMaterial;
        if (skidmarks != null && hit.collider != null && currentMaterial != null)
        {
            // The lookup runs only when the material changes. The skidmarks list is tried first
            // (index from 0), then the track, grass, sand and grass-sand presets (-1 to -4).
            if (lastMaterial == null ||
                (lastMaterial != null && lastMaterial != currentMaterial))
            {
                materialIndex = -5;
                lastMaterial = currentMaterial;
                for (int i = 0; i < skidmarks.physicsMaterials.Count; i++)
                {
                    if (skidmarks.physicsMaterials[i].physicsMaterials == currentMaterial)
                    {
                        materialIndex = i; break;
                    }
                }
                if (materialIndex != -5)
                {
                    materialBumpFactor = skidmarks.physicsMaterials[materialIndex].bumpFactor;
                    rollingFriction = skidmarks.physicsMaterials[materialIndex].rollingResistCoef;
                    materialSinkFactor = skidmarks.physicsMaterials[materialIndex].sinkFactor;
                    materialFriction = skidmarks.physicsMaterials[materialIndex].physicsMaterials.dynamicFriction;
                }
                else if (currentMaterial != null)
                {
                    if (currentMaterial == skidmarks.trackPhysicMaterial.physicsMaterials)
                    {
                        materialIndex = -1;
                        materialBumpFactor = skidmarks.trackPhysicMaterial.bumpFactor;
                        rollingFriction = skidmarks.trackPhysicMaterial.rollingResistCoef;
                        materialSinkFactor = skidmarks.trackPhysicMaterial.sinkFactor;
                        materialFriction = skidmarks.trackPhysicMaterial.physicsMaterials.dynamicFriction;
                    }
                    if (currentMaterial == skidmarks.grassPhysicMaterial.physicsMaterials)
                    {
                        materialIndex = -2;
                        materialBumpFactor = skidmarks.grassPhysicMaterial.bumpFactor;
                        rollingFriction = skidmarks.grassPhysicMaterial.rollingResistCoef;
                        materialSinkFactor = skidmarks.grassPhysicMaterial.sinkFactor;
                        materialFriction = skidmarks.grassPhysicMaterial.physicsMaterials.dynamicFriction;
                    }
                    if (currentMaterial == skidmarks.sandPhysicMaterial.physicsMaterials)
                    {
                        materialIndex = -3;
                        materialBumpFactor = skidmarks.sandPhysicMaterial.bumpFactor;
                        rollingFriction = skidmarks.sandPhysicMaterial.rollingResistCoef;
                        materialSinkFactor = skidmarks.sandPhysicMaterial.sinkFactor;
                        materialFriction = skidmarks.sandPhysicMaterial.physicsMaterials.dynamicFriction;
                    }
                    if (currentMaterial == skidmarks.grassSandPhysicMaterial.physicsMaterials)
                    {
                        materialIndex = -4;
                        materialBumpFactor = skidmarks.grassSandPhysicMaterial.bumpFactor;
                        rollingFriction = skidmarks.grassSandPhysicMaterial.rollingResistCoef;
                        materialSinkFactor = skidmarks.grassSandPhysicMaterial.sinkFactor;
                        materialFriction = skidmarks.grassSandPhysicMaterial.physicsMaterials.dynamicFriction;
                    }
                    if (materialIndex == -5)
                    {
                        // Clearing lastMaterial makes an unknown material be looked up again every
                        // step.
                        lastMaterial = null;
                        materialBumpFactor = skidmarks.defaulNoPhysicMaterial.bumpFactor;
                        rollingFriction = skidmarks.defaulNoPhysicMaterial.rollingResistCoef;
                        materialSinkFactor = skidmarks.defaulNoPhysicMaterial.sinkFactor;
                        materialFriction = skidmarks.defaulNoPhysicMaterial.noMaterialFriction;
                    }
                }
                else
                {
                    materialIndex = -5;
                    materialBumpFactor = skidmarks.defaulNoPhysicMaterial.bumpFactor;
                    rollingFriction = skidmarks.defaulNoPhysicMaterial.rollingResistCoef;
                    materialSinkFactor = skidmarks.defaulNoPhysicMaterial.sinkFactor;
                    materialFriction = skidmarks.defaulNoPhysicMaterial.noMaterialFriction;
                }
            }
        }
        else if (currentMaterial == null)
        {
            lastMaterial = null;
            if (skidmarks != null && hit.collider != null )
            {
                materialIndex = -5;
                materialBumpFactor = skidmarks.defaulNoPhysicMaterial.bumpFactor;
                rollingFriction = skidmarks.defaulNoPhysicMaterial.rollingResistCoef;
                materialSinkFactor = skidmarks.defaulNoPhysicMaterial.sinkFactor;
                materialFriction = skidmarks.defaulNoPhysicMaterial.noMaterialFriction;
            }
            else
            {
                // Without skidmarks settings the neutral factors apply.
                materialFriction = 1;
                materialSinkFactor = 0;
                rollingFriction = 0;
                materialBumpFactor = 0;
            }
        }
    }

    #region Raycast formatting
    void UpdatePhysicsMaterialFactors(RaycastHit hit)
    {

        currentMaterial = hit.collider.sharedMaterial;
        if (skidmarks != null && hit.collider != null && currentMaterial != null)
        {
            if (lastMaterial == null ||
                (lastMaterial != null && lastMaterial != currentMaterial))
            {
                materialIndex = -5;
                lastMaterial = currentMaterial;
                for (int i = 0; i < skidmarks.physicsMaterials.Count; i++)
                {
                    if (skidmarks.physicsMaterials[i].physicsMaterials == currentMaterial)
                    {
                        materialIndex = i; break;
                    }
                }
                if (materialIndex != -5)
                {
                    materialBumpFactor = skidmarks.physicsMaterials[materialIndex].bumpFactor;
                    rollingFriction = skidmarks.physicsMaterials[materialIndex].rollingResistCoef;
                    materialSinkFactor = skidmarks.physicsMaterials[materialIndex].sinkFactor;
                    materialFriction = skidmarks.physicsMaterials[materialIndex].physicsMaterials.dynamicFriction;
                }
                else if (currentMaterial != null)
                {
                    if (currentMaterial == skidmarks.trackPhysicMaterial.physicsMaterials)
                    {
                        materialIndex = -1;
                        materialBumpFactor = skidmarks.trackPhysicMaterial.bumpFactor;
                        rollingFriction = skidmarks.trackPhysicMaterial.rollingResistCoef;
                        materialSinkFactor = skidmarks.trackPhysicMaterial.sinkFactor;
                        materialFriction = skidmarks.trackPhysicMaterial.physicsMaterials.dynamicFriction;
                    }
                    if (currentMaterial == skidmarks.grassPhysicMaterial.physicsMaterials)
                    {
                        materialIndex = -2;
                        materialBumpFactor = skidmarks.grassPhysicMaterial.bumpFactor;
                        rollingFriction = skidmarks.grassPhysicMaterial.rollingResistCoef;
                        materialSinkFactor = skidmarks.grassPhysicMaterial.sinkFactor;
                        materialFriction = skidmarks.grassPhysicMaterial.physicsMaterials.dynamicFriction;
                    }
                    if (currentMaterial == skidmarks.sandPhysicMaterial.physicsMaterials)
                    {
                        materialIndex = -3;
                        materialBumpFactor = skidmarks.sandPhysicMaterial.bumpFactor;
                        rollingFriction = skidmarks.sandPhysicMaterial.rollingResistCoef;
                        materialSinkFactor = skidmarks.sandPhysicMaterial.sinkFactor;
                        materialFriction = skidmarks.sandPhysicMaterial.physicsMaterials.dynamicFriction;
                    }
                    if (currentMaterial == skidmarks.grassSandPhysicMaterial.physicsMaterials)
                    {
                        materialIndex = -4;
                        materialBumpFactor = skidmarks.grassSandPhysicMaterial.bumpFactor;
                        rollingFriction = skidmarks.grassSandPhysicMaterial.rollingResistCoef;
                        materialSinkFactor = skidmarks.grassSandPhysicMaterial.sinkFactor;
                        materialFriction = skidmarks.grassSandPhysicMaterial.physicsMaterials.dynamicFriction;
                    }
                    // In the raycast version an unknown material keeps the previous factors. It is
                    // looked up again each step only if its dynamic friction is not 1.
                    if (materialIndex == -5 && currentMaterial.dynamicFriction != 1f)
                    {
                        lastMaterial = null;
                    }
                }
                else
                {
                    materialFriction = 1;
                    materialSinkFactor = 0;
                    rollingFriction = 0;
                    materialBumpFactor = 0;
                }
            }
        }
        else if (currentMaterial == null)
        {
            materialFriction = 1;
            materialSinkFactor = 0;
            rollingFriction = 0;
            materialBumpFactor = 0;
        }
    }
    #endregion
    /// <summary>
    /// Public version of the Mz FFb wheel element, to get the feedback off a steering wheel from the calculated RoadForces from this wheel
    /// </summary>
    public float CalcMz()
    {
        // Reads the WheelCollider's ground state, so it needs the collider suspension.
        if (wheelCollider.isGrounded)
        {
            //Converting slipangle/camberangle/normforce to the units the coefficients use
            float Fn = normalForce * 0.001f;
            float slipAngle = this.slipAngle * Mathf.Rad2Deg;
            float camber = calcCamberAngle;
            float l, peak_angle, m, angleMultiplier, lat_residual, peak_val, zeroOut;
            float Fn2 = Fn * Fn;
            zeroOut = cCoefficients[0];
            angleMultiplier = (cCoefficients[1] * Fn2 + cCoefficients[2] * Fn) * grip;
            m = (cCoefficients[7] * Fn2 + cCoefficients[8] * Fn + cCoefficients[9]) * (1 - cCoefficients[10] * Mathf.Abs(camber));

            peak_angle = (cCoefficients[3] * Fn2 + cCoefficients[4] * Fn) * (1 - cCoefficients[6] * Mathf.Abs(camber)) * Mathf.Exp(-cCoefficients[5] * Fn) / (zeroOut * angleMultiplier);
            peak_val = cCoefficients[11] * camber + cCoefficients[12] * Fn + cCoefficients[13];
            lat_residual = (cCoefficients[14] * Fn2 + cCoefficients[15] * Fn) * camber + cCoefficients[16] * Fn + cCoefficients[17];

            float inputvar = slipAngle + peak_val;
            float back_angle = PseudoAtan(peak_angle * (1 - m) * inputvar + m * PseudoAtan(peak_angle * inputvar));
            l = angleMultiplier * Mathf.Sin(zeroOut * back_angle) + lat_residual;

            if (float.IsNaN(l))
            {
                return 0;
            }
            else
            {
                // The sign follows the lateral slip velocity.
                return l * Mathf.Sign(-LVelocity.x); //Use corrent direction off the lateral force
            }
        }
        return 0;
    }

    /// <summary>
    /// Rational approximation of Atan: 0 at 0, about 0.772 at 1 against 0.785, tending to plus or
    /// minus half pi for large x.
    /// </summary>
    private float PseudoAtan(float x)
    {
        float absX = Mathf.Abs(x);
        return x * (1.0f + 1.1f * absX) / (1.0f + 2 * (1.6f * absX + 1.1f * x * x) / Mathf.PI);
    }

    /// <summary>
    /// Default Mz coefficient values
    /// </summary>
    private void GetCCoefficientsDefault()
    {
        cCoefficients = new float[18];

        /// zeroOut
        cCoefficients[0] = 2.2f;
        /// SFA Squared
        cCoefficients[1] = -3.9f;
        /// SFA 
        cCoefficients[2] = -3.9f;
        /// TTA Squared
        cCoefficients[3] = -1.26f;
        /// TTA
        cCoefficients[4] = -8.2f;
        /// TTAfallOff
        cCoefficients[5] = 0.025f;
        /// TTAcamberSti
        cCoefficients[6] = 0.0f;
        /// G Squared
        cCoefficients[7] = 0.044f;
        /// G
        cCoefficients[8] = -0.58f;
        /// G Y-axis offset
        cCoefficients[9] = 0.18f;
        /// OffsetFalloff
        cCoefficients[10] = 0.043f;
        /// OffsetCamberSti
        cCoefficients[11] = 0.048f;
        /// F
        cCoefficients[12] = -0.0035f;
        /// F Y-axis offset
        cCoefficients[13] = -0.18f;
        /// E Squared
        cCoefficients[14] = 0.14f;
        /// E
        cCoefficients[15] = -1.029f;
        /// E Y-axis offset
        cCoefficients[16] = 0.27f;
        /// eYaxisCamberOff
        cCoefficients[17] = -1.1f;
    }

    /// <summary>
    /// Calculates the slip ratios at which the tyre experiences its peak longitudinal and peak latitudinal tyre force.
    /// </summary>
    Vector2 CalcMaxLongitudinalLateralSlips(float Fn)
    {
        // Steps the slip by 0.001 until the force stops rising and returns the last rising value.
        // x is the peak lateral slip angle in radians and y the peak longitudinal slip ratio;
        // CalcLongitudinalForce turns the ratio into percent.
        float peakForce = 0;
        Vector2 lat_long_SlipAngle = Vector2.zero;
        float s_ratio = 0.001f;
        while (true)
        {
            float f = CalcLateralForce(Fn, s_ratio, CamberAngle);

            // The lateral scan ends only after the force has been positive and then failed to
            // rise. The lateral curve must therefore reach a positive peak for this load and
            // camber.
            if (peakForce < f)
            {
                peakForce = f;
            }
            else if (peakForce > 0)
            {
                lat_long_SlipAngle.x = s_ratio - 0.001f;
                break;
            }
            s_ratio += 0.001f;
        }

        peakForce = 0;
        s_ratio = 0.001f;
        while (true)
        {
            float f = CalcLongitudinalForce(Fn, s_ratio);
            if (peakForce < f)
            {
                peakForce = f;
            }
            else
            {
                // Unlike the lateral scan, this one stops at the first value that does not rise. A
                // curve that starts at or below zero yields a ratio of 0.
                lat_long_SlipAngle.y = s_ratio - 0.001f;
                break;
            }
            s_ratio += 0.001f;
        }
        return lat_long_SlipAngle;
    }

    /// <summary>
    /// Refreshes the tire grip factor from normal/forcegiven. AKA tire deformation/compression leading to longitudinal and lateral grip to change
    /// </summary>
    void UpdateMaxSlips()
    {
        // The slip tables hold 100 entries, and entry i was built for a load of (i + 1) *
        // fullCompressionSpringForce / 100. fi is the slot for the current normalForce. With
        // fullCompressionSpringForce 5000 each slot spans 50 N, and a load of 1275 N gives fi 25.
        int fi = (int)(normalForce * slipA.Length / fullCompressionSpringForce);
        // Loads under one slot width, including zero on an unloaded wheel, use the first entry
        // without blending.
        if (fi == 0)
        {
            maxSlip = slipR[0];
            maxAngle = slipA[0];
        }
        else if (fi > slipA.Length - 2)
        {
            // At fi 99 or above the last entry is used, so fi + 1 below never runs past the table.
            maxSlip = slipR[slipA.Length - 1];
            maxAngle = slipA[slipA.Length - 1];
        }
        else
        {
            // Blends the entries built for the loads at either end of the slot. With 50 N slots
            // and a load of 1275 N that is entries 24 (1250 N) and 25 (1300 N), at (1275 - 1250)
            // / 50 = 0.5.
            maxSlip = Mathf.Lerp(slipR[fi - 1], slipR[fi], (normalForce - fi * fullCompressionSpringForce / slipA.Length) / (fullCompressionSpringForce / slipA.Length));
            maxAngle = Mathf.Lerp(slipA[fi - 1], slipA[fi], (normalForce - fi * fullCompressionSpringForce / slipA.Length) / (fullCompressionSpringForce / slipA.Length));
        }
        // These keep the unworn peak slips for this load. The wear code in FixedUpdate scales
        // maxSlip and maxAngle from them, so this has to run before that code each step.
        maxSlipLower = maxSlip;
        maxAngleLower = maxAngle;
    }

    float maxSlipLower, maxAngleLower;

    /// <summary>
    /// A function to calculate the angle between adjacent and opposite
    /// </summary>
    static float angle_from_sides(float a, float h, float o)
    {
        // Law of cosines: the angle between sides a and h, opposite side o, in radians. It is NaN
        // when the lengths cannot form a triangle.
        return Mathf.Acos((a * a + h * h - o * o) / (2 * a * h));
    }
    /// <summary>
    /// A function to calculate the length of the last side of the triangle
    /// </summary>
    static float side_from_angle(float theta, float a, float h)
    {
        return Mathf.Sqrt(a * a + h * h - 2 * a * h * Mathf.Cos(theta));
    }
    /// <summary>
    /// A function that changes the position or direction off a vector with a pivot and euler angles
    /// </summary>
    static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        // angles are Euler angles in degrees.
        Vector3 dir = point - pivot;
        dir = Quaternion.Euler(angles) * dir;
        point = dir + pivot;
        return point;
    }

    /// <summary>
    /// Where the ground raycast/contact is taken from
    /// </summary>
    public enum ContactPatchType
    {
        Wheel_hub_position = 0,
        Real_contact_patch = 1
    }

    /// <summary>
    /// Suspension geometry types
    /// </summary>
    public enum SuspensionType
    {
        Old = 0,
        Basic = 1,
        MacPherson = 2,
        Double_Whishbone = 3
    }
}
