/*
 * Runs the car-selection garage. The chosen car, viewed upgrade, upgrade limit, bought cars, owned
 * upgrades and diamonds are all kept in DataManager.Instance.persistentObject through the
 * properties below, so the choice carries over between visits. Switching cars calls sUpdate to
 * refresh the performance bars and upgrade controls, then mUpdate to show the new car, reset the
 * viewed upgrade to 0 and set navigation, buy and locked panels. The buy and upgrade buttons spend
 * diamonds or open the store. The play button launches GameHud for the saved level and track.
 * LateUpdate sets the play button's visibility again every frame.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Garage : CustomUnitySingleton<Garage>
{
    public GameObject menuPanel, garageObject;
    public GameObject garageCamera;
    public Light spotLight;
    public GameObject panel, buyButton;
    public Text buyLabel;
    public GameObject playButton, buyUpgrade;
    public Text upgradeLabel;

    [Header("If the car has upgrades")]
    public bool hasUpgrades = false;

    [Header("True if Fancy garage, False if Classic Garage")]
    public bool fancyGarage = false;

    [Header("Navigation buttons")]
    public GameObject upButton, downButton;
    public GameObject leftButton, rightButton;

    [Header("Cars")]
    public GameObject[] carsArray;
    public GameObject[] carsPerformance;

    [Header("FillBars")]
    public Image speedFill;
    public Image nosFill;
    public Image handlingFill;

    public Button unlockButton;

    private Tween cameraTween, lightTween;
    public int maxCars;
    public int defaultCars;

    public GameObject lockedCarPanel, lockedCarUpgradePanel;

    /// <summary>
    /// Upgrade prices by car index, with one column. Lookups use currentUpgrade - 1, so they hold
    /// for car indices 0 to 9 viewing upgrade 1, where car 4 costs 20000.
    /// </summary>
    internal int[,] upgradeCarPrices = new int[10, 1]
    {
        {10000},
        {10000},
        {10000},
        {20000},
        {20000},
        {20000},
        {30000},
        {30000},
        {30000},
        {50000},
    };
    /// <summary>
    /// Buy price by car index. Car 0 costs 0 and is always free through isCarFree, and isCarBuyable
    /// never offers it.
    /// </summary>
    int[] carPrice = new int[15] { 0, 10000, 15000, 20000, 30000, 40000, 50000, 55000, 60000, 65000, 70000, 75000, 80000, 100000, 1300000 };
    #region UNITY FUNCTIONS
    void Start()
    {
        // Clears listeners only on the first Button found on this object or its children before
        // the listeners below are added.
        GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        playButton.GetComponent<Button>().onClick.AddListener(clickNext);
        buyButton.GetComponent<Button>().onClick.AddListener(clickBuy);
        leftButton.GetComponent<Button>().onClick.AddListener(clickLeft);
        rightButton.GetComponent<Button>().onClick.AddListener(clickRight);
        buyUpgrade.GetComponent<Button>().onClick.AddListener(clickUpgrade);
        upButton.GetComponent<Button>().onClick.AddListener(cycleUp);
        downButton.GetComponent<Button>().onClick.AddListener(cycleDown);
    }
    void OnEnable()
    {
        #region set menu UI
        UserInterface.Instance.setPanelEnabled();
        UserInterface.Instance.setBasePanel(menuPanel);
        UserInterface.Instance.audioListener.enabled = true;
        Utils.setVisible(menuPanel,true);
        #endregion
        #region set garage active
        garageObject.SetActive(true);
        #endregion
        // The camera x is -14 per car index, so car 3 puts it at x = -42. Nothing moves unless
        // fancyGarage is set.
        MoveCamera(new Vector3(-carIndex * 14, 5, 7));
        // maxCars is the last index in carsArray, not a count, so with 10 cars it is 9.
        maxCars = carsArray.Length - 1;
        // sUpdate runs first with the saved upgrade, then mUpdate resets currentUpgrade to 0 and
        // hides the upgrade button for the car on show.
        sUpdate();
        mUpdate();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // A back press taken by the ad manager ends the handling. Otherwise Escape steps back
            // one panel, or goes to the title screen from the base panel.
            if (ChartboostCustomManager.hasInstance && ChartboostCustomManager.Instance.onBackPressed()) { }
            else
            {
                if (UserInterface.Instance.panelIndex > 0)
                {
                    
                    UserInterface.Instance.backToPanel();
                }
                else
                {
                    UserInterface.Instance.changeScreen(ScreenName.Titlescreen, null, () =>
                    {
                    });
                }
            }
        }
    }

    void OnDisable()
    {
        #region set garage inactive
        if (garageObject != null)
        {
            garageObject.SetActive(false);
        }
        #endregion
    }
    #endregion

    #region CUSTOM FUNCTIONS
    private void clickNext()
    {
        // Launches only a free car; the level, track and statistics are set inside the
        // changeScreen callback, once the screen has switched.
        if (isCarFree && panel != null)
        {

            UserInterface.Instance.changeScreen(ScreenName.Game, null, () =>
            {

                LevelContainer.Instance.setActiveLevel(DataManager.Instance.currentLevel, DataManager.Instance.currentTrack);
                print(DataManager.Instance.currentPack + "Current Pack");
                GameHud.Instance.gameObject.SetActive(true);
                GameHud.Instance.statistics[DataManager.Instance.currentLevel].StartTheRace();
            });
        }
    }
    public void clickRight()
    {
        // Stops at maxCars, so the right button does nothing on the last car, and clickLeft stops
        // at 0 in the same way.
        if (carIndex < maxCars)
        {
            carIndex++;
            MoveCamera(new Vector3(-carIndex * 14, 5, 7));
            sUpdate();
            mUpdate();
        }
    }
    public void clickLeft()
    {
        if (carIndex > 0)
        {
            carIndex--;
            MoveCamera(new Vector3(-carIndex * 14, 5, 7));
            sUpdate();
            mUpdate();
        }
    }
    public void cycleUp()
    {
        // Goes up to the last entry of the car's UpgradeLevel list. The camera moves to z = -7,
        // which cycleDown sets back to 7.
        if (currentUpgrade < carsArray[carIndex].GetComponent<UpgradeLevel>().upgradeLevels.Length - 1)
        {
            currentUpgrade++;
            MoveCamera(new Vector3(-carIndex * 14, 5, -7));
            sUpdate();

        }
    }
    public void cycleDown()
    {
        if (currentUpgrade > 0)
        {
            currentUpgrade--;
            MoveCamera(new Vector3(-carIndex * 14, 5, 7));
            sUpdate();
            mUpdate();
        }
    }
    void clickUpgrade()
    {
        // Viewing upgrade 1 charges column 0. If the diamonds are short, the store panel opens and
        // nothing is spent.
        if (DataManager.Instance.persistentObject.diamonds >= upgradeCarPrices[carIndex,(currentUpgrade - 1)])
        {
            DataManager.Instance.persistentObject.diamonds -= upgradeCarPrices[carIndex, (currentUpgrade - 1)];
            DataManager.Instance.upgradeCar(carIndex, currentUpgrade);
            AnalyticsManager.Instance.SendEventHit("BuyUpgrade", new Dictionary<string, object> { { "Index", "_" + carIndex }, { "Value", upgradeCarPrices[carIndex, (currentUpgrade-1)] } });
            sUpdate();
        }
        else
        {
            UserInterface.Instance.goToPanel(UserInterface.Instance.storePanel);
        }
    }
    private void sUpdate()
    {
        FillBars();
        if (hasUpgrades)
        {
            // maxUpgrade is the last upgrade index of the car on show and is saved with the other
            // persistent values.
            maxUpgrade = carsArray[carIndex].GetComponent<UpgradeLevel>().upgradeLevels.Length - 1;
            buyUpgrade.SetActive(isCarUpgradable);
            // The price label changes only while the owned upgrade is below the top; upgrade 0 and
            // upgrade 1 both show column 0.
            if (globalUpgrade[carIndex] < maxUpgrade)
            {
                if (currentUpgrade < 1)
                {
                    upgradeLabel.text = upgradeCarPrices[carIndex, currentUpgrade].ToString();
                }
                else
                {
                    upgradeLabel.text = upgradeCarPrices[carIndex, (currentUpgrade - 1)].ToString();
                }
            }
            // Exactly one of the up and down buttons shows: up below the top upgrade, down at or
            // above it.
            upButton.SetActive(currentUpgrade < maxUpgrade);
            downButton.SetActive(currentUpgrade >= maxUpgrade);
            // The locked upgrade panel shows only for a view beyond the owned upgrade on a car
            // that isn't free. Play needs a free car viewed at its owned upgrade.
            lockedCarUpgradePanel.SetActive(currentUpgrade > globalUpgrade[carIndex] && !isCarFree);
            playButton.SetActive(isCarFree && currentUpgrade == globalUpgrade[carIndex]);
            buyButton.SetActive(false);
            if (isCarFree)
            {
                if (loadedSettings != null)
                {
                    if (currentUpgrade == DataManager.Instance.persistentObject.globalUpgradeLevel[carIndex])
                    {
                        // Records the owned level as the race car, e.g. car 2 owning upgrade 1
                        // gives "Car2Level1".
                        loadedSettings.selectedCar = "Car" + DataManager.Instance.persistentObject.currentCar.ToString() + "Level" + DataManager.Instance.persistentObject.globalUpgradeLevel[carIndex].ToString();
                    }
                }
            }
        }
    }

    void LateUpdate()
    {
        // Runs after every Update in the frame, so it replaces SetButtons' wider rule that shows
        // play for any free car.
        playButton.SetActive(isCarFree && globalUpgrade[carIndex] == currentUpgrade);
    }
    private void SetCarVisible()
    {
        for (int i = 0; i < carsArray.Length; i++)
        {
            carsArray[i].SetActive(i == carIndex);
        }
    }
    private void SetCar()
    {
        if (isCarFree)
        {
            if (loadedSettings != null)
            {
                // Called from mUpdate just after currentUpgrade is reset, so the name ends in
                // Level0 there.
                loadedSettings.selectedCar = "Car" + DataManager.Instance.persistentObject.currentCar.ToString() + "Level" + currentUpgrade.ToString();
            }
        }
    }

    private void SetButtons()
    {
        leftButton.SetActive(carIndex != 0);
        // Right hides on the last car and left hides on car 0, matching the limits in clickRight
        // and clickLeft.
        rightButton.SetActive(carIndex != maxCars);
        playButton.SetActive(isCarFree);
        buyButton.SetActive(isCarBuyable);
        buyLabel.text = carPrice[carIndex].ToString();
        buyUpgrade.SetActive(false);
        if (hasUpgrades)
        {
            upButton.SetActive(currentUpgrade < maxUpgrade);
            downButton.SetActive(currentUpgrade >= maxUpgrade);
        }
        else
        {
            upButton.SetActive(false);
            downButton.SetActive(false);
        }
    }


    private void mUpdate()
    {
        SetCarVisible();
        currentUpgrade = 0;
        // With maxCars 9 and 2 locked cars, defaultCars is 7, so cars 8 and 9 show the locked
        // panel and are never free.
        defaultCars = maxCars - lockedCars;
        maxUpgrade = carsArray[carIndex].GetComponent<UpgradeLevel>().upgradeLevels.Length - 1;
        SetCar();
        SetButtons();
        lockedCarPanel.SetActive(carIndex > defaultCars);
        lockedCarUpgradePanel.SetActive(false);
    }
    public void MoveCamera(Vector3 movement)
    {
        if (fancyGarage)
        {
            cameraTween = garageCamera.transform.DOMove(movement, 0.75f).OnStart(() =>
            {
                spotLight.DOIntensity(0f, 0.25f);
            });
            // The light follows the camera's x and y. Its z becomes 0 for a positive camera z and
            // double a negative one, so -7 gives -14. It dims at the start and brightens to 4.5 at
            // the end.
            lightTween = spotLight.transform.DOMove(new Vector3(movement.x, movement.y, movement.z > 0 ? 0 : movement.z * 2), 0.75f).OnComplete(() =>
            {
                spotLight.DOIntensity(4.5f, 0.25f);
            });
        }
    }
    private void clickBuy()
    {
        // Cars that cost more than the saved diamonds open the store. A purchase refreshes the car
        // view first and the upgrade controls after it.
        if (DataManager.Instance.persistentObject.diamonds >= carPrice[carIndex])
        {
            DataManager.Instance.persistentObject.diamonds -= carPrice[carIndex];
            DataManager.Instance.buyNewCar(carIndex);
            AnalyticsManager.Instance.SendEventHit("BuyNewCar", new Dictionary<string, object> { { "Index", "_" + carIndex }, { "Value", carPrice[carIndex] } });
            mUpdate();
            sUpdate();
        }
        else
        {
            UserInterface.Instance.goToPanel(UserInterface.Instance.storePanel);
        }
    }
    #endregion

    #region SAVE X PERSISTENT VARIABLES X INTERFACE

    #region interface

    bool isCarFree
    {
        // Free means car 0, a bought car or any non-mobile platform, and the index must also be
        // within defaultCars.
        get { return (carIndex == 0 || DataManager.Instance.persistentObject.boughtCars[carIndex] || !GameManager.isMobilePlatform) && !(carIndex > defaultCars); }
    }
    bool isCarBuyable
    {
        // Buying is offered only on mobile, for a car other than 0 that hasn't been bought.
        get { return (carIndex != 0 && !DataManager.Instance.persistentObject.boughtCars[carIndex] && GameManager.isMobilePlatform && !(carIndex > maxCars)); }
    }
    bool isUpgradeFree
    {
        get { return (globalUpgrade[carIndex] == 0 || !GameManager.isMobilePlatform) && (carIndex < maxCars); }
    }
    bool isCarUpgradable
    {
        get
        {
            // True only when the viewed upgrade is exactly one above the owned one, on mobile, for
            // car 0 or a bought car.
            return currentUpgrade > globalUpgrade[carIndex] && (currentUpgrade < (globalUpgrade[carIndex] + 2)) && GameManager.isMobilePlatform && (DataManager.Instance.persistentObject.boughtCars[carIndex] || (carIndex == 0)) && !(carIndex > maxCars);
        }
    }
    #endregion

    #region persistent
    public int carIndex
    {
        get { return DataManager.Instance.persistentObject.currentCar; }
        set { DataManager.Instance.persistentObject.currentCar = value; }
    }
    public int currentUpgrade
    {
        get { return DataManager.Instance.persistentObject.currentUpgrade; }
        set { DataManager.Instance.persistentObject.currentUpgrade = value; }
    }
    int lockedCars
    {
        get { return DataManager.Instance.persistentObject.lockedCars; }
    }
    int[] globalUpgrade
    {
        get { return DataManager.Instance.persistentObject.globalUpgradeLevel; }
    }
    int maxUpgrade
    {
        get { return DataManager.Instance.persistentObject.maxUpgrades; }
        set { DataManager.Instance.persistentObject.maxUpgrades = value; }
    }
    #endregion

    IRDSLevelLoadVariables loadedSettings
    {
        get { return IRDSLevelLoadVariables.Instance; }
    }
    #endregion

    public void FreeMoney()
    {
        // Adds 5,000,000 diamonds to the saved total.
        DataManager.Instance.persistentObject.diamonds += 5000000;
    }

    public void FillBars()
    {
        float speed = carsPerformance[carIndex].GetComponent<EVP.VehicleController>().maxSpeedForward;
        float nos = carsPerformance[carIndex].GetComponent<EVP.VehicleController>().maxSpeedReverse;
        float steering = carsPerformance[carIndex].GetComponent<EVP.VehicleController>().maxSteerAngle;
        float grip = carsPerformance[carIndex].GetComponent<EVP.VehicleController>().defaultGroundGrip;

        // Each bar's x scale is a car value over a fixed divisor: a top speed of 35 gives 0.5.
        // Values above the divisor give a scale over 1.
        speedFill.transform.DOScaleX(speed / 70, 1f);
        nosFill.transform.DOScaleX(nos / 50, 1f);
        // The handling bar adds the car index to the steer angle before it multiplies by grip, so
        // car 2 with 30° and grip 5 gives (32 × 5) / 250 = 0.64.
        handlingFill.transform.DOScaleX(((steering + carIndex) * grip) / 250, 1f);
    }
}
