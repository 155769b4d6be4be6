// Stand-in for the EVP vehicle controller, written from its callers in src/: the car's handling
// figures that the garage shows, and the respawn that GameHud calls.
using UnityEngine;

namespace EVP
{
	public class VehicleController : MonoBehaviour
	{
		/// <summary>Top speed forwards, in m/s.</summary>
		public float maxSpeedForward = 27f;
		/// <summary>Top speed in reverse, in m/s.</summary>
		public float maxSpeedReverse = 12f;
		/// <summary>Steering lock, in degrees.</summary>
		public float maxSteerAngle = 35f;
		/// <summary>Grip factor on ground with no material of its own.</summary>
		public float defaultGroundGrip = 1f;

		const float liftHeight = 0.2f;

		/// <summary>Stops the car and stands it upright (keeping its heading) where it is, a little above the ground.</summary>
		public void ResetVehicle()
		{
			Rigidbody body = GetComponent<Rigidbody>();
			if (body != null)
			{
				body.velocity = Vector3.zero;
				body.angularVelocity = Vector3.zero;
			}
			// The car's wheels belong to the race system: they stop spinning too.
			IRDSCarControllInput carInputs = GetComponent<IRDSCarControllInput>();
			if (carInputs != null)
			{
				carInputs.StopCar();
			}
			transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
			Vector3 position = transform.position;
			RaycastHit hit;
			if (Physics.Raycast(position + Vector3.up * 10f, Vector3.down, out hit, 100f))
			{
				position.y = hit.point.y + liftHeight;
			}
			else
			{
				position.y += liftHeight;
			}
			transform.position = position;
		}
	}
}
