using UnityEngine;

/// <summary>
/// The saved profile that every game keeps: the device it belongs to, the session count, whether
/// the player has spent, and whether ads are shown.
/// </summary>
public class PersistentObjectBaseData
{
	public string deviceUniqueIdentifier;
	public int sessionNumber;
	public bool analyticsUserType;
	public bool isShowingAds;

	/// <summary>
	/// Makes a new profile for this device, with ads on.
	/// </summary>
	public virtual void initialize ()
	{
		deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
		sessionNumber = 0;
		analyticsUserType = false;
		isShowingAds = true;
	}
}
