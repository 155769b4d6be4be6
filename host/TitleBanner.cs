using UnityEngine;

// The scene's banner spot: the title screen shows a banner while it is up.
public class TitleBanner : MonoBehaviour
{
	void OnEnable()
	{
		GlobalAdManager.Instance.showBanner("bottom", "title");
	}

	void OnDisable()
	{
		GlobalAdManager.Instance.hideBanner();
	}
}
