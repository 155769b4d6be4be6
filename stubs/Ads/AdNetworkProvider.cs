// Stand-in for an ad network's SDK as GlobalAdManager uses it through AdProviderInterface: no
// network is reached; a banner is only marked shown, an interstitial shows at once and closes.
// Set adsReady to false in the scene to have no ad to show.
using System;
using UnityEngine;

public class AdNetworkProvider : MonoBehaviour, AdProviderInterface
{
    /// <summary>False: this network has no banner and no interstitial.</summary>
    public bool adsReady = true;

    /// <summary>Whether a banner is showing.</summary>
    public bool bannerShown { get; private set; }

    public bool hasBanner()
    {
        return adsReady;
    }

    public void showBanner(string bannerAlignment, Action onClick)
    {
        if (!adsReady)
        {
            Debug.Log(this + ": no banner to show");
            return;
        }
        bannerShown = true;
        Debug.Log(this + ": banner shown (" + bannerAlignment + ")");
    }

    public void hideBanner()
    {
        if (bannerShown)
        {
            Debug.Log(this + ": banner hidden");
        }
        bannerShown = false;
    }

    public bool hasInterstitial()
    {
        return adsReady;
    }

    public void showInterstitial(Action onClick, Action onClose)
    {
        if (!adsReady)
        {
            Debug.Log(this + ": no interstitial to show");
            return;
        }
        Debug.Log(this + ": interstitial shown");
        Debug.Log(this + ": interstitial closed");
        if (onClose != null)
        {
            onClose();
        }
    }
}
