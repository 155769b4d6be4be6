using UnityEngine;

/// <summary>
/// Whether music plays, saved in PlayerPrefs; it is on until the player turns it off.
/// </summary>
public class SoundManager : CustomUnitySingletonPersistent<SoundManager>
{
    const string MUSIC_KEY = "musicEnabled";

    public bool musicEnabled
    {
        get
        {
            return PlayerPrefs.GetInt(MUSIC_KEY, 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(MUSIC_KEY, value ? 1 : 0);
        }
    }
}
