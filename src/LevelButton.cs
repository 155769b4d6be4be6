/*
 * Shows one level entry in the level list. setButton fills its texts for the level index and
 * current pack and rebinds its click to report that index. Each frame while a rewarded video is
 * ready, Update shows an unlock button on the next locked level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public Text title;
    public Text laps;
    public Text opponents;
    public Text difficulty;
    public GameObject locked;
    public UIDynamicTable stars;
    public GameObject unlockButton;
    public ImageArray minimapArray;
    internal int localIndex;

    public void setButton(int index, bool isFree, int starsNumber, Action<int> clickAction)
    {

        updateButton(index, isFree, starsNumber);
        // Listeners are removed before adding so a reused button reports only its newest index.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(() =>
        {
            clickAction(index);
        });
    }

    public void updateButton(int index, bool isFree, int starsNumber)
    {
        localIndex = index;
        // The label is one-based with two digits, so index 0 shows "01".
        title.text = (index + 1).ToString("00");
        opponents.text = "7";
        // Difficulty and lap count come from the pack. A pack other than 0 to 2 keeps the texts
        // from earlier.
        switch (DataManager.Instance.currentPack)
        {
            case 0:
                difficulty.text = "Easy";
                laps.text = "2";

                break;
            case 1:
                difficulty.text = "Medium";
                laps.text = "3";
                break;
            case 2:
                difficulty.text = "Hard";
                laps.text = "3";
                break;
        }
        minimapArray.index = index;
        locked.SetActive(!isFree);
        if (!isFree)
        {
            title.gameObject.SetActive(false);
            locked.SetActive(true);
        }
        if (isFree)
        {
            title.gameObject.SetActive(true);
            locked.SetActive(false);
        }
        // Turns on the first starsNumber toggles, so 2 lights the first two.
        for (int i = 0; i < stars.elementsList.Count; i++)
        {
            stars.elementsList[i].GetComponent<CustomToggleElements>().value = i < starsNumber;
        }
    }
    void Update()
    {
        // If no video is ready, the unlock button keeps its last state.
        if (GlobalAdManager.Instance.hasVideo("rewardedVideo"))
        {
            if (localIndex > 0)
            {
                // Offers an unlock only for the level right after the highest reached one, where
                // the one before it is active and this one is not.
                unlockButton.SetActive(GlobalAdManager.Instance.hasVideo("rewardedVideo") && DataManager.Instance.isLevelActive(DataManager.Instance.currentPack, (localIndex - 1)) && !DataManager.Instance.isLevelActive(DataManager.Instance.currentPack, localIndex));
            }
            else if (localIndex == 0 && DataManager.Instance.currentPack > 0)
            {
                // The first level of a later pack is offered while it is still inactive.
                unlockButton.SetActive(GlobalAdManager.Instance.hasVideo("rewardedVideo") && !DataManager.Instance.isLevelActive(DataManager.Instance.currentPack, 0));
            }
        }
    }

    int RandomNo()
    {
        // With int arguments the upper bound is exclusive, so this returns 2.
        return UnityEngine.Random.Range(2, 3);
    }
}
