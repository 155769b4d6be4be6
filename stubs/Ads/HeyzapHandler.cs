// Stand-in for the Heyzap ad SDK's handler: reports videos ready unless videoReady is set false
// in the scene, and a rewarded video "plays" at once, raising OnRewardedVideoAdAudioFinished as if
// it was watched to the end.
using System;
using UnityEngine;

public class HeyzapHandler : MonoBehaviour
{
    private static HeyzapHandler instance;

    public static HeyzapHandler Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<HeyzapHandler>();
            }
            return instance;
        }
    }

    /// <summary>False: no interstitial and no rewarded video is available.</summary>
    public bool videoReady = true;

    /// <summary>Raised with the placement ("rewardedVideo") when a rewarded video has been watched.</summary>
    public event Action<string> OnRewardedVideoAdAudioFinished;

    void Awake()
    {
        // The SDK's handler lives for the whole game, across scene loads.
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool IsInterstitialAvailable()
    {
        return videoReady;
    }

    public bool IsRewardedVideoAvailable()
    {
        return videoReady;
    }

    public void ShowRewardedVideoAds()
    {
        if (!videoReady)
        {
            Debug.Log("Heyzap: no rewarded video to show");
            return;
        }
        Debug.Log("Heyzap: rewarded video shown and watched");
        if (OnRewardedVideoAdAudioFinished != null)
        {
            OnRewardedVideoAdAudioFinished("rewardedVideo");
        }
    }
}
