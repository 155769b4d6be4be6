using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches the screens (title, garage, game) and keeps each screen's panels: a base panel and a
/// stack of panels above it.
/// </summary>
public class UserInterface : CustomUnitySingleton<UserInterface>
{
    /// <summary>
    /// Indexed by ScreenName.
    /// </summary>
    public GameObject[] screens;
    public TransitionPanel transitionPanel;
    public GameObject storePanel;
    public AudioListener audioListener;

    GameObject basePanel;
    readonly List<GameObject> panels = new List<GameObject>();

    /// <summary>
    /// How many panels stand above the base panel.
    /// </summary>
    public int panelIndex
    {
        get { return panels.Count; }
    }

    GameObject topPanel
    {
        get { return panels.Count > 0 ? panels[panels.Count - 1] : basePanel; }
    }

    void Start()
    {
        // The garage opens instead of the title when the game asked for it before reloading.
        changeScreen(DataManager.Instance.defaultPanel ? ScreenName.Titlescreen : ScreenName.Garage);
        DataManager.Instance.defaultPanel = true;
    }

    /// <summary>
    /// Covers the screen, then shows the new screen with its own object as base panel, and calls
    /// onCovered before and onChanged after the switch.
    /// </summary>
    public void changeScreen(ScreenName screen, Action onCovered = null, Action onChanged = null)
    {
        transitionPanel.transition(() =>
        {
            if (onCovered != null)
            {
                onCovered();
            }
            foreach (GameObject screenObject in screens)
            {
                screenObject.SetActive(false);
            }
            setBasePanel(screens[(int)screen]);
            screens[(int)screen].SetActive(true);
            if (onChanged != null)
            {
                onChanged();
            }
        });
    }

    public void setBasePanel(GameObject panel)
    {
        foreach (GameObject stacked in panels)
        {
            stacked.SetActive(false);
        }
        panels.Clear();
        basePanel = panel;
    }

    /// <summary>
    /// Hides the panels and shows the new base panel, if any, then calls onDone.
    /// </summary>
    public void setNewBasePanel(GameObject panel, Action onDone)
    {
        setBasePanel(panel);
        if (panel != null)
        {
            Utils.playTween(panel, true);
        }
        onDone();
    }

    public void goToPanel(GameObject panel)
    {
        panels.Add(panel);
        Utils.playTween(panel, true);
    }

    /// <summary>
    /// Hides the top panel and returns to the one below; with a panel given, goes back until that
    /// panel is on top.
    /// </summary>
    public void backToPanel(GameObject panel = null)
    {
        do
        {
            if (panels.Count == 0)
            {
                return;
            }
            GameObject top = panels[panels.Count - 1];
            panels.RemoveAt(panels.Count - 1);
            Utils.playTween(top, false, null, (a) =>
            {
                a.SetActive(false);
            });
        } while (panel != null && topPanel != panel);
    }

    /// <summary>
    /// True when the panel is the top one, with nothing stacked over it.
    /// </summary>
    public bool isPanelActive(GameObject panel)
    {
        return panel != null && topPanel == panel;
    }

    /// <summary>
    /// Makes sure the top panel shows.
    /// </summary>
    public void setPanelEnabled()
    {
        if (topPanel != null)
        {
            topPanel.SetActive(true);
        }
    }
}
