/*
 * Runs the race HUD: OnEnable hides the garage, clears old panels, puts the state in Init and
 * initializes the current level, and Start then mUpdate begin the race by setting Game state,
 * starting that level's statistics and finding the player and the AI cars by tag. Each frame,
 * Update refreshes speed, laps, position and wrong-way checks. It also switches between Game and
 * Pause depending on whether hudPanel is the active UserInterface panel, and advances the level
 * only in Game. The win, fail and abandon methods set End and bring in their panels behind a black
 * screen. Restart and continue go through UserInterface.changeScreen callbacks and then run
 * mUpdate again.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using EVP;

public class GameHud : CustomUnitySingleton<GameHud>
{
    #region VARIABLES
    /// <summary>
    /// Update moves between Game and Pause; End is set by the win, fail, abandon and continue
    /// paths, and Init by OnEnable and the navigation clicks.
    /// </summary>
    public enum ParkingState { Pause = 0, Init, Game, End }
    internal ParkingState currentState;
    /// <summary>
    /// Indexed by DataManager.Instance.currentLevel, so it needs an entry for every level index
    /// that can be played.
    /// </summary>
    public IRDSStatistics[] statistics;
    public GameObject garageObject;
    public GameObject gameContainer;

    [Header("Player&Opponents")]
    internal GameObject player;
    [Range(0.0f, 7.0f)]
    public float speedQ = 0.0f;
    internal GameObject[] opponents;

    [Header("RaceRewards")]
    public int[] reward = new int[4] { 0, 2000, 3000, 5000 };

    [Header("Player Stats")]
    public Text playerPosition;
    public Text laps;
    public Text speed;
    /// <summary>
    /// Seconds spent going the wrong way without a break; CarStats respawns the car once this
    /// passes 3.
    /// </summary>
    public float resetTimer;
    public GameObject nosButton;
    public GameObject wrongWay;

    [Header("RaceCounter")]
    public GameObject raceCounterParent;
    public Text raceCounter;
    /// <summary>
    /// Countdown seconds; the label counts down while the value is above 1.
    /// </summary>
    public float counter;

    [Header("Panels")]
    public GameObject completePanel;
    public GameObject[] starsObjects;
    public GameObject pausePanel;
    public GameObject failPanel;
    public GameObject hitContinuePanel;
    public GameObject hudPanel;
    public GameObject blackScreen;

    /// <summary>
    /// Read by HitContinuePanel when it is enabled to pick its title, so it must be 0 to 3.
    /// </summary>
    internal int failReasonIndex;
    internal LevelClass currentLevel;
    /// <summary>
    /// hasGameRestarted is set in restartClick's screen-change callback and cleared by the next
    /// Update after it reruns mUpdate.
    /// </summary>
    bool hasGameContinued = false, hasGameRestarted;
    #endregion

    #region UNITY METHODS
    void OnEnable()
    {
        UserInterface.Instance.setBasePanel(hudPanel);

        #region deactivates garage
        garageObject.SetActive(false);
        gameContainer.SetActive(true);
        #endregion

        #region SET GAME STATE
        Time.timeScale = 1f;
        #region deactivate children
        // Switches off every direct child, including leftover complete, fail and pause panels,
        // before only hudPanel is turned back on.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        #endregion
        hudPanel.SetActive(true);
        hasGameContinued = false;
        hasGameRestarted = false;
        currentState = GameHud.ParkingState.Init;
        foreach (GameObject star in starsObjects)
        {
            star.SetActive(false);
        }
        #region show inter
        if (GlobalAdManager.Instance.hasInterstitial())
        {
            UserInterface.Instance.transitionPanel.forceEndTransition();
            // The screen transition is ended first so the interstitial is not shown under it; the
            // close callback does nothing.
            GlobalAdManager.Instance.showInterstitial(0, "garage_to_game", () =>
            {
            });
        }
        #endregion
        #endregion

        // The level is initialized here and again in mUpdate, which Start calls right after this.
        currentLevel = LevelContainer.Instance.currentLevel;
        currentLevel.initialize();
        UserInterface.Instance.setPanelEnabled();
    }

    void Start()
    {
        // Start runs before the first Update, so player and opponents are set before CarStats
        // reads opponents.Length.
        mUpdate();
    }

    void Update()
    {
        if (hasGameRestarted)
        {
            mUpdate();
            hasGameRestarted = false;
        }
        CarStats();
        // Any panel on top of hudPanel counts as a pause: the unstuck time goes to 100 while
        // paused and back to 1 on resume.
        if (currentState == GameHud.ParkingState.Game && !UserInterface.Instance.isPanelActive(hudPanel))
        {
            currentState = GameHud.ParkingState.Pause;
            IRDSLevelLoadVariables.Instance.unstuckTime = 100;
        }
        if (currentState == GameHud.ParkingState.Pause && UserInterface.Instance.isPanelActive(hudPanel))
        {
            currentState = GameHud.ParkingState.Game;
            IRDSLevelLoadVariables.Instance.unstuckTime = 1;
        }
        if (currentState == GameHud.ParkingState.Game)
        {
            currentLevel.mUpdate();
        }
        // Escape opens the pause panel during play. In other states it steps back one panel, and
        // returning to hudPanel resumes Game on the next frame.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (currentState == GameHud.ParkingState.Game)
            {
                UserInterface.Instance.goToPanel(pausePanel);
            }
            else
            {
                UserInterface.Instance.backToPanel();
            }
        }
        // With startCounter 3 the counter starts at 4.5 and shows 4, 3, 2, 1. Once it reaches 1 or
        // less, the label reads Start Race! and fades out over 2.5 s after a 1 s delay.
        if (counter > 1)
        {
            counter -= Time.deltaTime;
            raceCounter.text = Mathf.FloorToInt(counter).ToString();
            counterTween = raceCounter.DOFade(1, 0.2f);
        }
        else
        {
            raceCounter.text = "Start Race!";
            counterTween = raceCounter.DOFade(0, 2.5f).SetDelay(1);
        }
    }
    #endregion

    #region PANELS METHODS
    /// <summary>
    /// failReasonIndex is set before hitContinuePanel is activated because the panel's OnEnable
    /// reads it straight away.
    /// </summary>
    public void setContinueFailPanel(int reason)
    {
        blackScreen.SetActive(true);
        failReasonIndex = reason;
        currentState = GameHud.ParkingState.End;
        hitContinuePanel.SetActive(true);
    }

    public void clickAbandonLevel()
    {
        blackScreen.SetActive(true);
        currentState = GameHud.ParkingState.End;
        hudPanel.SetActive(false);
        AnalyticsManager.Instance.levelEvent("LevelAbandon", -1);
        // When the base panel has changed, the callback shows the loose interstitial, fades the
        // fail panel in, then fades the black screen out over 0.6 s and deactivates it.
        UserInterface.Instance.setNewBasePanel(null, () =>
        {
            GlobalAdManager.Instance.showInterstitial("loose");
            Utils.playTween(failPanel, true, null, (GameObject a) =>
            {
                Utils.playTween(blackScreen, false, 0.6f, (GameObject b) =>
                {
                    blackScreen.SetActive(false);
                });
            });
        });
    }
    public void endRace()
    {
    }
    public void winGame()
    {
        blackScreen.SetActive(true);
        currentState = GameHud.ParkingState.End;
        hudPanel.SetActive(false);
        // The stars come from the player's live race position at the moment of the win and are
        // saved before the panels change.
        dataManager.levelComplete(finalStars);
        // The analytics call is wrapped so an exception only gets logged and the complete-panel
        // sequence below still runs.
        try
        {
            AnalyticsManager.Instance.levelEvent("LevelWin", finalStars);
        }
        catch (Exception err)
        {
            Debug.Log(err.Message);
        }
        UserInterface.Instance.setNewBasePanel(null, () =>
        {
            GlobalAdManager.Instance.showInterstitial("win");
            Utils.playTween(completePanel, true, null, (GameObject a) =>
            {
                Utils.playTween(blackScreen, false, 0.6f, (GameObject b) =>
                {
                    blackScreen.SetActive(false);
                });
            });
        });
    }
    public void restartClick()
    {
        // The cars are set back on the grid inside the callback. The flag makes the next Update
        // rerun mUpdate and start the race again.
        UserInterface.Instance.changeScreen(ScreenName.Game, null, () =>
        {
            IRDSPlaceCars.instance.RestartRaceAutoPositionCarsOnGrid();
            hasGameRestarted = true;
        });
    }
    public void clickContinueFromLose()
    {
        currentState = GameHud.ParkingState.End;
        hudPanel.SetActive(false);

        // The HUD is hidden and the state set to End even when no rewarded video is ready, and
        // then nothing else happens.
        if (GlobalAdManager.Instance.hasVideo("rewardedVideo"))
        {
            GlobalAdManager.Instance.showVideoAds(() =>
            {
                // After the video finishes, the level counts as complete with the current stars
                // and play moves on to the next level, like clickContinueFromWin.
                dataManager.levelComplete(finalStars);
                AnalyticsManager.Instance.levelEvent("LevelContinueFromLose", finalStars);
                UserInterface.Instance.changeScreen(ScreenName.Game, null, () =>
                {
                    IRDSStatistics.DestroyAllCars();
                    dataManager.setNextLevel();
                    gameObject.SetActive(true);
                    mUpdate();
                });
            }, "rewardedVideo");
        }
    }
    public void clickContinueFromWin()
    {
        UserInterface.Instance.changeScreen(ScreenName.Game, null, () =>
        {
            // Removes the old cars before the level advances, then reactivates the HUD and starts
            // the new race through mUpdate.
            IRDSStatistics.DestroyAllCars();
            dataManager.setNextLevel();
            gameObject.SetActive(true);
            mUpdate();
        });
    }
    public void levelClick()
    {
        currentState = GameHud.ParkingState.Init;
        TransitionManager.Instance.navigateToScene("GameScene");
    }
    public void menuClick()
    {
        currentState = GameHud.ParkingState.Init;
        UserInterface.Instance.changeScreen(ScreenName.Titlescreen, null, () =>
        {
        });
    }
    public void garageClick()
    {
        currentState = GameHud.ParkingState.Init;
        // Clearing defaultPanel before the scene reload is the only difference from levelClick.
        dataManager.defaultPanel = false;
        TransitionManager.Instance.navigateToScene("GameScene");
    }
    public void resetProgress()
    {
        DataManager.Instance.resetProgress();
    }
    public DataManager dataManager
    {
        get { return DataManager.Instance; }
    }
    public void SetReward()
    {
        // Adds the reward for the current stars to the saved diamonds: 2nd place gives reward[2],
        // which is 3000.
        dataManager.persistentObject.diamonds += reward[finalStars];
    }
    #endregion

    #region IRDS METHODS
    /// <summary>
    /// Starts a race: sets Game state, reads and initializes the current level, starts the
    /// statistics for the current level, gathers cars by tag and arms the countdown.
    /// </summary>
    void mUpdate()
    {
        currentState = GameHud.ParkingState.Game;
        currentLevel = LevelContainer.Instance.currentLevel;
        currentLevel.initialize();
        // Uses DataManager.Instance.currentLevel as the index, the same one CarStats and
        // finalStars read.
        statistics[DataManager.Instance.currentLevel].StartTheRace();

        player = GameObject.FindGameObjectWithTag("Player");
        opponents = GameObject.FindGameObjectsWithTag("AI");


        // 1.5 s is added to the level's start count so the first number stays on screen before the
        // count goes down.
        counter = currentLevel.startCounter + 1.5f;
        raceCounterParent.SetActive(true);

        currentLevel.OpponentsImprov();
    }
    public void CarRespawn()
    {
        player.GetComponent<VehicleController>().ResetVehicle();
    }
    public int finalStars
    {
        get
        {
            // Maps race position to stars: 1st gives 3, 2nd gives 2, 3rd gives 1 and any other
            // position gives 0.
            int starsNum = (statistics[DataManager.Instance.currentLevel].GetCurrentCarPosition() == 1) ? 3 : (statistics[DataManager.Instance.currentLevel].GetCurrentCarPosition() == 2) ? 2 : (statistics[DataManager.Instance.currentLevel].GetCurrentCarPosition() == 3) ? 1 : 0;
            return starsNum;
        }
    }
    public void CarStats()
    {
        // Shows position and field size with three spaces between them; 7 AI cars and 3rd place
        // give "3   8".
        playerPosition.text = statistics[dataManager.currentLevel].GetCurrentCarPosition().ToString() + "   " + (opponents.Length + 1).ToString();
        if (player != null)
        {
            // The speed is rounded to a whole number by the "0" format.
            speed.text = (player.GetComponent<IRDSCarControllerAI>().GetCarSpeed() * speedQ).ToString("0");
            laps.text = player.GetComponent<IRDSCarControllerAI>().GetLap().ToString() + "   " + statistics[dataManager.currentLevel].GetTotalLaps().ToString();
            if (player.GetComponent<IRDSCarControllerAI>().GetWrongWay())
            {
                // After a respawn the timer starts again, so a car still going the wrong way
                // respawns every 3 seconds.
                resetTimer += Time.deltaTime;
                if (resetTimer > 3)
                {
                    CarRespawn();
                    resetTimer = 0;
                }
                wrongWay.SetActive(true);
            }
            else
            {
                // A frame going the right way sets the timer back to zero, so only 3 unbroken
                // seconds of wrong-way driving cause a respawn.
                wrongWay.SetActive(false);
                resetTimer = 0;
            }
        }
    }
    #endregion

    #region TWEEN VARIABLES
    public Tween counterTween;
    #endregion
}
