// Stand-in for the iRDS race system, written from its callers in src/: the waypoint manager. The
// stand-in track is the +z axis from the start line; a lap is lapLength metres along it.
public static class IRDSWPManager
{
	/// <summary>Speed limit in the pit lane, in km/h (IRDSPlayerControls compares GetCarSpeed with it).</summary>
	public static float pitMaxSpeed = 60f;

	/// <summary>Length of one lap along +z, in metres.</summary>
	public static float lapLength = 500f;
}
