// Stand-in for the iRDS race system, written from its callers in src/: the scene's skidmarks
// object, of which IRDSWheel reads the ground material table. No marks are drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IRDSSkidmarks : MonoBehaviour
{
	/// <summary>How a wheel behaves on one ground material.</summary>
	[Serializable]
	public class GroundMaterial
	{
		/// <summary>The collider material this entry is for.</summary>
		public PhysicMaterial physicsMaterials;
		/// <summary>How much the ground shakes the suspension (0 is smooth).</summary>
		public float bumpFactor;
		/// <summary>Rolling resistance torque per newton of wheel load (0 keeps the wheel's own friction torque).</summary>
		public float rollingResistCoef;
		/// <summary>How far the tyre sinks in, in metres.</summary>
		public float sinkFactor;
		/// <summary>Grip factor on a ground that has no material entry (the default entry only).</summary>
		public float noMaterialFriction = 1f;
	}

	/// <summary>Extra materials, looked up first.</summary>
	public List<GroundMaterial> physicsMaterials = new List<GroundMaterial>();
	public GroundMaterial trackPhysicMaterial = new GroundMaterial();
	public GroundMaterial grassPhysicMaterial = new GroundMaterial();
	public GroundMaterial sandPhysicMaterial = new GroundMaterial();
	public GroundMaterial grassSandPhysicMaterial = new GroundMaterial();
	/// <summary>Used for a ground whose material has no entry.</summary>
	public GroundMaterial defaulNoPhysicMaterial = new GroundMaterial();
}
