/// <summary>
/// The game's ad settings, loaded from Resources/localData.json.
/// </summary>
public class LocalData
{
    /// <summary>
    /// How many continues, and how many restarts, it takes before an interstitial shows.
    /// </summary>
    public int showInterstitialAfterContinue;
    public int showInterstitialAfterRestart;
    public bool enableCrosspromotionInterstitial;
}
