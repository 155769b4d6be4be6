using UnityEngine;
using UnityEngine.UI;

public class MusicToggle : MonoBehaviour
{
    public Toggle musicToggle;

    void OnEnable()
    {
        // The toggle is set from the saved value before the listener is added, so this assignment
        // does not call updateMusic; the listener of an earlier enable is removed first.
        musicToggle.onValueChanged.RemoveListener(updateMusic);
        musicToggle.isOn = SoundManager.Instance.musicEnabled;
        musicToggle.onValueChanged.AddListener(updateMusic);
    }

    public void updateMusic(bool newValue)
    {
        SoundManager.Instance.musicEnabled = musicToggle.isOn;
    }
}
