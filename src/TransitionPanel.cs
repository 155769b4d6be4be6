using System;
using UnityEngine;

/// <summary>
/// Covers the screen while UserInterface switches screens, then uncovers it.
/// </summary>
public class TransitionPanel : MonoBehaviour
{
    public void transition(Action onCovered)
    {
        Utils.playTween(gameObject, true, null, (a) =>
        {
            onCovered();
            Utils.playTween(gameObject, false, null, (b) =>
            {
                gameObject.SetActive(false);
            });
        });
    }

    /// <summary>
    /// Ends a running transition at once.
    /// </summary>
    public void forceEndTransition()
    {
        gameObject.SetActive(false);
    }
}
