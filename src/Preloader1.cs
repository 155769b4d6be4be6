/*
 * Tweens the logo out at start, then navigates to the scene named GameScene.
 */
using UnityEngine;

public class Preloader1 : MonoBehaviour
{
    public GameObject logo;

    void Start()
    {
        Utils.playTween(logo, false, null, (a) =>
        {
            Debug.Log("aaaaaaaaaa");
            TransitionManager.Instance.navigateToScene("GameScene");
        });
    }
}
