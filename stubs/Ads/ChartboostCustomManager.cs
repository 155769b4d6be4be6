// Stand-in for the game's Chartboost SDK manager: it takes the back press while one of its ads is
// open (isAdOpen, which the host sets to stand for an ad on screen) and closes that ad.
using UnityEngine;

public class ChartboostCustomManager : PersistentLocalSingleton<ChartboostCustomManager>
{
    /// <summary>True while a Chartboost ad is on screen.</summary>
    public bool isAdOpen;

    /// <summary>True, and the ad closed, when an ad was open; false otherwise.</summary>
    public bool onBackPressed()
    {
        if (!isAdOpen)
        {
            return false;
        }
        isAdOpen = false;
        Debug.Log("Chartboost: ad closed by back");
        return true;
    }
}
