using System;

/// <summary>
/// One ad network as GlobalAdManager sees it: GetComponent finds it on each ad provider object.
/// </summary>
public interface AdProviderInterface
{
    bool hasBanner();
    void showBanner(string bannerAlignment, Action onClick);
    void hideBanner();
    bool hasInterstitial();
    void showInterstitial(Action onClick, Action onClose);
}
