/*
 * Checks GlobalAdManager's interstitial counting, provider rotation and rewarded videos, each in a
 * game begun afresh by start(). Shown interstitials are counted by matching the
 * AdStarted_Interstitial analytics line in the text that logged() returns for the calls inside it,
 * and turning off adsReady on AdProvider1 makes any turn landing on it log AdEmpty.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>GlobalAdManager's interstitial counting and provider rotation, and its rewarded video.</summary>
public class AdRulesTests : Game
{
	static int shownAds(string log) { return Regex.Matches(log, "Analytics AdStarted_Interstitial").Count; }

	[Fact]
	public void interstitialShowsOnEveryNthCallOfItsOwnIndex()
	{
		start();
		GlobalAdManager ads = GlobalAdManager.Instance;
		// Index 1 keeps the count of these two calls across the continue calls below, so the
		// single restart after them is its third call and the one that shows; the two after that
		// show none.
		string restarts = logged(() => { for (int i = 0; i < 2; i++) ads.showInterstitial(1, "restart"); });
		Assert.Equal(0, shownAds(restarts));
		string continues = logged(() => { for (int i = 0; i < 2; i++) ads.showInterstitial(0, "continue"); });
		Assert.Equal(1, shownAds(continues));
		Assert.Equal(1, shownAds(logged(() => ads.showInterstitial(1, "restart"))));
		restarts = logged(() => { for (int i = 0; i < 2; i++) ads.showInterstitial(1, "restart"); });
		Assert.Equal(0, shownAds(restarts));
	}

	[Fact]
	public void providersTakeTurnsWithEveryCountedCall()
	{
		start();
		GlobalAdManager ads = GlobalAdManager.Instance;
		find("GlobalAdManager/AdProvider1").GetComponent<AdNetworkProvider>().adsReady = false;
		string log = logged(() =>
		{
			ads.showInterstitial("first");
			ads.showInterstitial(1, "counted");
			ads.showInterstitial("second");
			ads.showInterstitial(1, "counted");
			ads.showInterstitial("third");
		});
		// Each counted call moves the turn on one provider, so first and third land on the unready
		// AdProvider1 and log AdEmpty, while second lands on AdProvider2.
		Assert.Contains("AdEmpty_Interstitial: Placement=first", log);
		Assert.Contains("AdStarted_Interstitial: Placement=second, AdProvider=AdProvider2", log);
		Assert.Contains("AdEmpty_Interstitial: Placement=third", log);
	}

	[Fact]
	public void aRewardedVideoRewardsOnlyItsOwnWatcher()
	{
		start();
		int first = 0, second = 0;
		GlobalAdManager.Instance.showVideoAds(() => first++, "rewardedVideo");
		GlobalAdManager.Instance.showVideoAds(() => second++, "rewardedVideo");
		// Each callback runs exactly once: the second video does not reward the first watcher
		// again.
		Assert.Equal(new[] { 1, 1 }, new[] { first, second });
	}

	[Fact]
	public void crossPromotionWithNoProviderAdLeavesTheGameUncovered()
	{
		start();
		LocalDataManager.Instance.localData.enableCrosspromotionInterstitial = true;
		find("GlobalAdManager/AdProvider1").GetComponent<AdNetworkProvider>().adsReady = false;
		GlobalAdManager.Instance.showInterstitial("first");
		// Sixty frames later the BlackScreen under GlobalAdManager must be hidden, since no
		// provider ad came to play over it.
		Engine.frames(60);
		Assert.False(shown("GlobalAdManager/BlackScreen"));
	}
}
