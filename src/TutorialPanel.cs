/*
 * Sets the tutorial panel's more-games links according to the cobrand at start, and hides the
 * panel when exit is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : MonoBehaviour
{
    public GameObject moreGamesObject;
    public GameObject moreGamesObject2;

    void Start()
    {
        // For these three cobrands the first link is hidden and the second shown; otherwise only
        // the second is hidden, and the first keeps its scene state.
        if (WebManager.Instance.cobrand == WebManager.Cobrands.fog ||
            WebManager.Instance.cobrand == WebManager.Cobrands.myPlayYard || 
            WebManager.Instance.cobrand == WebManager.Cobrands.y8)
        {
            moreGamesObject.SetActive(false);
            // The second object is optional, so it is null-checked before use.
            if (moreGamesObject2 != null)
            {
                moreGamesObject2.SetActive(true);
            }
        } else
        {
            if (moreGamesObject2 != null)
            {
                moreGamesObject2.SetActive(false);
            }
        }
    }
    public void clickExit()
    {
        gameObject.SetActive(false);
    }
}
