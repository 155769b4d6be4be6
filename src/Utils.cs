using System;
using DG.Tweening;
using UnityEngine;

public static class Utils
{
    const float TWEEN_DURATION = 0.3f;

    public static void SetActive(GameObject[] objects, bool active)
    {
        foreach (GameObject obj in objects)
        {
            obj.SetActive(active);
        }
    }

    /// <summary>
    /// Shows the object at full size, or hides it.
    /// </summary>
    public static void setVisible(GameObject obj, bool visible)
    {
        obj.transform.localScale = Vector3.one;
        obj.SetActive(visible);
    }

    /// <summary>
    /// Showing activates the object and scales it in; hiding scales it out and leaves deactivating
    /// to the caller. onComplete runs when the tween ends.
    /// </summary>
    public static void playTween(GameObject obj, bool show, float? duration = null, Action<GameObject> onComplete = null)
    {
        if (show)
        {
            obj.SetActive(true);
            obj.transform.localScale = Vector3.zero;
        }
        obj.transform.DOScale(show ? Vector3.one : Vector3.zero, duration ?? TWEEN_DURATION).OnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete(obj);
            }
        });
    }
}
