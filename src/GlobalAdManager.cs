/*
 * Chooses which ad provider shows banners, interstitials and videos, and reports each attempt to
 * analytics. Providers are GameObjects carrying an AdProviderInterface component. Banners go to
 * the first provider in array order that has one ready, while interstitials use SwitchIndex, which
 * advances through the array after each counted request. The counted overload of showInterstitial
 * shows an ad only on every adIndexMax-th call per slot, using limits read from local data in
 * CustomStart, so CustomStart must run first. Videos bypass the provider array and go through
 * HeyzapHandler and AdsHandler.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GlobalAdManager : PersistentLocalSingleton<GlobalAdManager>
{
    private const bool CROSSPROMOTION = true;
    public const string VIDEO_ZONE_ID = "video";
    public const string REWARD_ZONE_ID = "rewardedVideo";
    
    public GameObject blackScreen;

    public GameObject[] adProviderObjects;
    /// <summary>
    /// Slot 0 counts continues and slot 1 counts restarts; each holds how many requests pass before
    /// an interstitial is shown.
    /// </summary>
    internal int[] adIndexMax;
    /// <summary>
    /// Requests counted so far per slot, reset to zero whenever that slot reaches its limit.
    /// </summary>
    internal int[] adIndexNumber;
    /// <summary>
    /// Index into adProviderObjects used for interstitials; it wraps back to 0 at the array length.
    /// </summary>
    int SwitchIndex = 0;

    protected override void CustomStart(){
        blackScreen.SetActive(false);
        print ("Custom Show Instartitial");
        adIndexMax = new int[] { LocalDataManager.Instance.localData.showInterstitialAfterContinue, LocalDataManager.Instance.localData.showInterstitialAfterRestart };
        adIndexNumber = new int[adIndexMax.Length];
        Array.Clear(adIndexNumber, 0, adIndexNumber.Length);
    }

    public bool hasBanner()
    {
        foreach (GameObject adProviderObject in adProviderObjects)
        {
            // Assumes each provider object has an AdProviderInterface component.
            if (adProviderObject.GetComponent<AdProviderInterface>().hasBanner())
            {
                return true;
            }
        }
        return false;
    }

    public void showBanner(string bannerAlignment, string adPlacement)
    {
        try
        {
            foreach (GameObject adProviderObject in adProviderObjects)
            {
                print("Banner: " + adProviderObject.GetComponent<AdProviderInterface>() + " has add: " + adProviderObject.GetComponent<AdProviderInterface>().hasBanner());
            }
            // Only the first provider in array order with a banner ready is used, and the break
            // below ends the loop so that a single banner is shown.
            if (hasBanner())
            {
                foreach (GameObject adProviderObject in adProviderObjects)
                {
                    if (adProviderObject.GetComponent<AdProviderInterface>().hasBanner())
                    {
                        AnalyticsManager.Instance.SendEventHit("AdStarted_Banner", new Dictionary<string, object>
                    {
                        { "Placement", adPlacement },
                        { "Alignment", bannerAlignment },
                        { "AdProvider", adProviderObject.GetComponent<AdProviderInterface>().ToString() }
                    });
                        var providerObject = adProviderObject;
                        // The click delegate reports the same placement, alignment and provider as
                        // the start event, each time the provider calls it.
                        adProviderObject.GetComponent<AdProviderInterface>().showBanner(bannerAlignment, delegate ()
                        {
                            AnalyticsManager.Instance.SendEventHit("AdClick_Banner", new Dictionary<string, object>
                        {
                            { "Placement", adPlacement },
                            { "Alignment", bannerAlignment },
                            { "AdProvider", providerObject.GetComponent<AdProviderInterface>().ToString() }
                        });
                        });


                        break;
                    }

                }

            }
            else
            {
                AnalyticsManager.Instance.SendEventHit("AdEmpty_Banner", new Dictionary<string, object>
            {
                { "Placement", adPlacement },
                { "Alignment", bannerAlignment }
            });
            }
        }
        catch (Exception e)
        {
            // Any exception is logged by message and swallowed, so the caller cannot tell a failed
            // show from a successful one.
            Debug.Log(e.Message);
        }
    }

    public void hideBanner()
    {
        foreach (GameObject adProviderObject in adProviderObjects)
        {
            adProviderObject.GetComponent<AdProviderInterface>().hideBanner();
        }
    }

    public bool hasInterstitial()
    {
        // With the cross-promotion flag on, this returns true without asking any provider;
        // otherwise only the provider at SwitchIndex is asked, not the whole array.
        if (LocalDataManager.Instance.localData.enableCrosspromotionInterstitial)
        {
            return true;
        }
        else
        {
            GameObject adProviderObject = adProviderObjects[SwitchIndex];
            return adProviderObject.GetComponent<AdProviderInterface>().hasInterstitial();
        }
    }

    public void showInterstitial(string adPlacement, Action onFinished = null)
    {
        
        try
        {
            
            foreach (GameObject adProviderObject in adProviderObjects)
            {
                
                print("Interstitial: " + adProviderObject.GetComponent<AdProviderInterface>() + " has add: " + adProviderObject.GetComponent<AdProviderInterface>().hasInterstitial());
            }
            
            // When ads are turned off, nothing is shown and onFinished is not called.
            if (BaseDataManager.Instance.persistentObject.isShowingAds)
            {
                if (hasInterstitial() )
                {

                    GameObject adProviderObject = adProviderObjects[SwitchIndex];
                    // The provider is checked again because hasInterstitial can return true
                    // through the cross-promotion flag alone, and the black screen goes up only
                    // for an ad that is shown.
                    if (adProviderObject.GetComponent<AdProviderInterface>().hasInterstitial())
                    {
                        // The black screen stays up until the provider reports the close, then
                        // comes down 0.8 seconds after onFinished runs.
                        Utils.setVisible(blackScreen, true);
                        AnalyticsManager.Instance.SendEventHit("AdStarted_Interstitial", new Dictionary<string, object>
                    {
                        { "Placement", adPlacement },
                        { "AdProvider", adProviderObject.GetComponent<AdProviderInterface>().ToString() }
                    });
                        var providerObject = adProviderObject;
                        adProviderObject.GetComponent<AdProviderInterface>().showInterstitial(delegate ()
                            {
                                AnalyticsManager.Instance.SendEventHit("AdClick_Interstitial", new Dictionary<string, object>
                            {
                                { "Placement", adPlacement },
                                { "AdProvider", providerObject.GetComponent<AdProviderInterface>().ToString() }
                            });
                            }, delegate ()
                            {
                                // onFinished runs only from this close callback; when no ad is
                                // shown it is not invoked.
                                if (onFinished != null)
                                {
                                    onFinished();

                                }


                                UnScaledTime.Instance.setDelay(0.8f, () =>
                                {
                                    
                                    blackScreen.SetActive(false);
                                });

                            }
                         );
                    }
                }
                else
                {
                    AnalyticsManager.Instance.SendEventHit("AdEmpty_Interstitial", new Dictionary<string, object>
                {
                    { "Placement", adPlacement }
                });
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

    }

    /// <summary>
    /// With a limit of 3, calls one and two only raise the count, and call three resets it to 0 and
    /// tries to show an ad. A limit of 0 or 1 shows on every call. The index must be 0 or 1 to
    /// match the two slots.
    /// </summary>
    public void showInterstitial(int index, string adPlacement, Action onFinished = null)
    {
        if (BaseDataManager.Instance.persistentObject.isShowingAds)
        {
            print("Show Ads Index: " + adIndexNumber[index] +"/"+adIndexMax[index]);
            adIndexNumber[index]++;
            if (adIndexNumber[index] >= adIndexMax[index])
            {
                adIndexNumber[index] = 0;
                showInterstitial(adPlacement, onFinished);
            }


            // The provider moves on after every counted call, whether or not an ad was shown, so
            // with two providers consecutive requests alternate between them.
            SwitchIndex++;
            if (SwitchIndex >= adProviderObjects.Length)
            {
                SwitchIndex = 0;
            }
        }


    }

    public bool hasVideo(string adPlacement)
    {
        // Only the two zone ids are recognized; any other placement reports no video.
        if (adPlacement == VIDEO_ZONE_ID)
        {
            return HeyzapHandler.Instance.IsInterstitialAvailable();
        }
        else if (adPlacement == REWARD_ZONE_ID)
        {
            return HeyzapHandler.Instance.IsRewardedVideoAvailable();
        }
        return false;
    }

    public void showVideoAds(Action onFinished, string adPlacement)
    {

        // If no video is ready, nothing happens and onFinished is not called.
        if (hasVideo(adPlacement))
        {

            if (adPlacement == REWARD_ZONE_ID)
            {
                // The handler removes itself, so a later video does not run this reward again.
                Action<String> handler = null;
                // The reward runs when HeyzapHandler raises OnRewardedVideoAdAudioFinished; the
                // event's string argument is ignored.
                handler = (String a) =>
                {
                    HeyzapHandler.Instance.OnRewardedVideoAdAudioFinished -= handler;
                    onFinished();
                };
                // Subscribing before ShowRewardedVideoAds means the event is not missed if it
                // fires during that call.
                HeyzapHandler.Instance.OnRewardedVideoAdAudioFinished += handler;

                HeyzapHandler.Instance.ShowRewardedVideoAds();
            }
            else if (adPlacement == VIDEO_ZONE_ID)
            {
                // This zone ignores onFinished; only the reward zone calls it.
                AdsHandler.Instance.LoadAd();
            }
        }
    }

}
