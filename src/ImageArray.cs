using UnityEngine;

/// <summary>
/// Shows one of its images: index picks it and hides the others.
/// </summary>
public class ImageArray : MonoBehaviour
{
    public GameObject[] images;
    private int _index;

    public int index
    {
        get
        {
            return _index;
        }
        set
        {
            _index = value;
            for (int i = 0; i < images.Length; i++)
            {
                images[i].SetActive(i == value);
            }
        }
    }
}
