// Stand-in for the iRDS race system, written from its callers in src/: the car's visuals, of which
// IRDSWheel only needs the skidmarks object (the ground material table).
using UnityEngine;

public class IRDSCarVisuals : MonoBehaviour
{
	/// <summary>The scene's skidmarks object; found in the scene when not set.</summary>
	public IRDSSkidmarks skidmarks;

	public IRDSSkidmarks GetSkidmarks()
	{
		if (skidmarks == null)
		{
			skidmarks = FindObjectOfType<IRDSSkidmarks>();
		}
		return skidmarks;
	}
}
