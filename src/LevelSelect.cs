/*
 * Runs a two-step level chooser: first a pack list, then the levels of the chosen pack. It swaps
 * between the two views with tweens, and each view is switched off when its fade ends. The chosen
 * pack and level are stored in DataManager, where other screens can read them. A playable level
 * opens the garage, while a locked one may be unlocked by watching a rewarded video.
 */
using rendalor;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelSelect : MonoBehaviour
{
    public GameObject packsObject;
    public GameObject levelsObject;

    public UIDynamicTable packsTable;
    public UIDynamicTable levelsTable;

    /// <summary>
    /// Reads and writes DataManager's pack index, so the choice outlives this component and is what
    /// the level buttons and clickLevel use.
    /// </summary>
    int currentPack
    {
        get
        {
            return DataManager.Instance.currentPack;
        }
        set
        {
            DataManager.Instance.currentPack = value;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The ad manager gets Escape first; the screen goes back a panel only when no ad
            // manager exists or its onBackPressed returns false.
            if (!ChartboostCustomManager.hasInstance || !ChartboostCustomManager.Instance.onBackPressed())
            {
                UserInterface.Instance.backToPanel(null);
            }
        }
    }

    void OnEnable()
    {
        Utils.setVisible(packsObject, true);
        Utils.playTween(packsObject, true, null, null);
        levelsObject.SetActive(false);

        // Buttons are filled inside the callback, so they show saved progress only after local
        // data has loaded.
        LocalDataManager.Instance.getLocalData(() =>
        {
            for (int i = 0; i < packsTable.elementsList.Count; i++)
            {
                packsTable.elementsList[i].GetComponent<PackButton>().setButton(i, DataManager.Instance.isPackActive(i), clickPack);
            }

            for (int i = 0; i < levelsTable.elementsList.Count; i++)
            {
                // Stars are read from the persistent star array through getLevelNormal rather than
                // by the raw button index.
                levelsTable.elementsList[i].GetComponent<LevelButton>().setButton(i, DataManager.Instance.isLevelActive(currentPack, i), DataManager.Instance.persistentObject.starsLevels[DataManager.Instance.getLevelNormal(i)], clickLevel);
            }
        });
    }

    public void clickPack(int index)
    {
        if (DataManager.Instance.isPackActive(index))
        {
            currentPack = index;

            // The level buttons are rebuilt after the pack fade-out ends, because currentPack has
            // just changed.
            Utils.playTween(packsObject, false, null, (a) =>
            {
                packsObject.SetActive(false);
                Utils.playTween(levelsObject, true);

                for (int i = 0; i < levelsTable.elementsList.Count; i++)
                {
                    levelsTable.elementsList[i].GetComponent<LevelButton>().setButton(i, DataManager.Instance.isLevelActive(currentPack, i), DataManager.Instance.persistentObject.starsLevels[DataManager.Instance.getLevelNormal(i)], clickLevel);
                }
            });
        }
    }

    public void clickLevel(int index)
    {
        if (DataManager.Instance.isLevelActive(currentPack, index))
        {
            DataManager.Instance.currentLevel = index;
            UserInterface.Instance.changeScreen(ScreenName.Garage);
        }
        else
        {
            // A locked level offers a video unlock only when a rewarded video is ready and that
            // button's unlock marker is showing.
            if (GlobalAdManager.Instance.hasVideo("rewardedVideo") && levelsTable.elementsList[index].GetComponent<LevelButton>().unlockButton.activeSelf)
            {
                backToPanels();

                GlobalAdManager.Instance.showVideoAds(() =>
                {
                    DataManager.Instance.unlockLevel(currentPack, index);
                    // Only the unlocked level's button is refreshed, after the video reward is
                    // granted.
                    levelsTable.elementsList[index].GetComponent<LevelButton>().updateButton(index, DataManager.Instance.isLevelActive(currentPack, index), DataManager.Instance.persistentObject.starsLevels[DataManager.Instance.getLevelNormal(index)]);
                }, "rewardedVideo");
            }
        }
    }

    IRDSLevelLoadVariables loadedSettings
    {
        get
        {
            return IRDSLevelLoadVariables.Instance;
        }
    }

    public void backToPanels()
    {
        Utils.playTween(levelsObject, false, null, (a) =>
       {
           levelsObject.SetActive(false);
           Utils.playTween(packsObject, true);
       });
    }
}
