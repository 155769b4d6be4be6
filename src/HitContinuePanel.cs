/*
 * Sets the fail-panel title from GameHud.failReasonIndex each time the panel is enabled, and shows
 * the ad button only while a rewarded video is ready.
 */
using UnityEngine;
using UnityEngine.UI;

public class HitContinuePanel : MonoBehaviour {
	public Text titleLabel;
	public GameObject adsButton;
	readonly string[] titleStrings = new string[]{"CRASHED","Time over","Busted","Cargo Dropped"};

	void OnEnable () {
		titleLabel.text = titleStrings[GameHud.Instance.failReasonIndex];
	}

	void Update () {
		if (adsButton.activeSelf != GlobalAdManager.Instance.hasVideo("rewardedVideo")) {
			adsButton.SetActive(GlobalAdManager.Instance.hasVideo("rewardedVideo"));
		}
	}
}
