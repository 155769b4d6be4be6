/*
 * Sets up one pack button. It shows the pack's one-based number, switches the locked or free
 * visuals, and rebinds the click so it reports the pack's index.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackButton : MonoBehaviour
{
    public Text title;
    public GameObject[] locked;
    public GameObject[] free;

    public void setButton(int index, bool isFree, System.Action<int> clickAction)
    {
        title.text = (index + 1).ToString();

        Utils.SetActive(locked, !isFree);
        Utils.SetActive(free, isFree);

        // Clearing listeners first keeps repeated setup calls from stacking click handlers.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(() =>
        {
            clickAction(index);
        });
    }
}
