using UnityEngine;

/// <summary>
/// A two-state element, such as a star: value shows the "on" objects and hides the "off" ones.
/// </summary>
public class CustomToggleElements : MonoBehaviour
{
    public GameObject[] onObjects;
    public GameObject[] offObjects;
    private bool _value;

    public bool value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
            Utils.SetActive(onObjects, value);
            Utils.SetActive(offObjects, !value);
        }
    }
}
