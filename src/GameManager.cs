/*
 * Freezes and resumes the game by zeroing or restoring audio volume and Time.timeScale, with the
 * last applied state held in a static flag shared by every caller.
 */
using UnityEngine;

public class GameManager : CustomUnitySingletonPersistent<GameManager>
{
    public bool usePauseOverride = false;

    private static bool _isPaused = false;

    public static bool isMobilePlatform{
        get{        
            return true;   
        }
    }

    public static bool isWebPlatformOrEditor
    {
        get
        {            
            // Because isMobilePlatform always returns true, this is true only in the editor.
            return !isMobilePlatform || Application.isEditor;
        }
    }

    void OnApplicationPause(bool isPaused)
    {
        if (!usePauseOverride) return;

        // A notification for the state already applied is ignored, including one that matches a
        // pause set earlier through PauseOverride.
        if (isPaused == _isPaused) return;

        if (isPaused)
        {
            Debug.Log("App was paused.");
        }
        else
        {
            Debug.Log("App was resumed.");
        }
        if (usePauseOverride)
        {
            PauseOverride(isPaused);
        }
    }

    public static void PauseOverride(bool pause)
    {
        if (pause)
        {
            Debug.Log("Pause game while ad is shown.");
        }
        else
        {
            Debug.Log("Resume game after ad is closed.");
        }        
        AudioListener.volume = pause ? 0f : 1f;
        Time.timeScale = pause ? 0f : 1f;        
        _isPaused = pause;
    }
}
