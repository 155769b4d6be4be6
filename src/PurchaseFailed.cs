using UnityEngine;

public class PurchaseFailed : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void clickCancel()
    {
        // Removes the dialog immediately instead of at the end of the frame.
        DestroyImmediate(gameObject);
    }
}
