// Stand-in for the game's video ad SDK handler: LoadAd loads and shows a video ad at once, which
// here is a line in the log.
using UnityEngine;

public class AdsHandler : MonoBehaviour
{
    private static AdsHandler instance;

    public static AdsHandler Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<AdsHandler>();
            }
            return instance;
        }
    }

    void Awake()
    {
        // The SDK's handler lives for the whole game, across scene loads.
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoadAd()
    {
        Debug.Log("AdsHandler: video ad loaded and shown");
    }
}
