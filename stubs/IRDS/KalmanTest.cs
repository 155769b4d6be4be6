// Stand-in for the iRDS race system, written from its callers in src/: IRDSWheel declares a field
// of KalmanTest.Kalman and never uses it, so both classes are empty.
public class KalmanTest
{
	public class Kalman
	{
	}
}
