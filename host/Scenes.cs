/*
 * Builds each scene in code as a tree of named GameObjects with components, field values and
 * button listeners, and registers the builders with Engine under their scene names. The helpers
 * obj, label, button and children create and parent objects, so every builder yields the same
 * paths that Program's commands and the Find calls here depend on. GameScene builds the garage and
 * game worlds before the screens that take them, and the garage finds its camera, light and cars
 * by path inside the garage world. The car count and the upgrade count decide how the garage lists
 * and the player car prefabs line up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The game's scenes, built as the Unity editor would hold them: the objects, their scripts, the
// values set on them and the buttons wired to their handlers. Scripts that wire their own buttons
// (Garage, PackButton, LevelButton) are left to do so.
public static class Scenes
{
	/// <summary>
	/// Main loads this scene first; its builder creates the managers that later scenes read through
	/// their Instance properties.
	/// </summary>
	public const string FIRST = "Preloader";
	public const string SHOWROOM = "Showroom";
	/// <summary>
	/// The garage world, the garage's car lists and the player prefabs all loop over this count, so
	/// their index i refers to the same car.
	/// </summary>
	const int CARS = 4;
	// Garage prices one upgrade a car (upgradeCarPrices[car, upgrade - 1]): levels 0 and 1.
	const int UPGRADES = 2;

	/// <summary>
	/// Maps each scene name to the method that builds its objects; Program's scene command loads by
	/// these names.
	/// </summary>
	public static void register()
	{
		Engine.registerScene(FIRST, buildPreloader);
		Engine.registerScene("GameScene", buildGameScene);
		Engine.registerScene(SHOWROOM, buildShowroom);
	}

	/// <summary>
	/// The object is parented before SetActive, so active false hides it and its subtree under that
	/// parent; with no parent it becomes a root.
	/// </summary>
	static GameObject obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	static Text label(string name, GameObject parent, string text = "")
	{
		Text t = obj(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// onClick is optional because Garage, PackButton and LevelButton add their own listeners to
	/// the buttons made for them.
	/// </summary>
	static GameObject button(string name, GameObject parent, UnityAction onClick = null, bool active = true)
	{
		GameObject go = obj(name, parent, active);
		Button b = go.AddComponent<Button>();
		if (onClick != null) b.onClick.AddListener(onClick);
		return go;
	}

	/// <summary>
	/// Names are numbered from 1: children(x, "Star", 3) makes Star1, Star2 and Star3, all with the
	/// same active state.
	/// </summary>
	static GameObject[] children(GameObject parent, string prefix, int count, bool active = true)
	{
		GameObject[] made = new GameObject[count];
		for (int i = 0; i < count; i++) made[i] = obj(prefix + (i + 1), parent, active);
		return made;
	}

	static void buildPreloader()
	{
		GameObject preloader = obj("Preloader");
		// The logo is a child of the Preloader object, so a path to it goes through Preloader.
		preloader.AddComponent<Preloader1>().logo = obj("Logo", preloader);

		obj("DataManager").AddComponent<DataManager>();
		obj("LocalDataManager").AddComponent<LocalDataManager>();
		obj("SoundManager").AddComponent<SoundManager>();
		obj("TransitionManager").AddComponent<TransitionManager>();
		obj("WebManager").AddComponent<WebManager>();
		// Each manager sits on its own root object.
		obj("GameManager").AddComponent<GameManager>().usePauseOverride = true;
		obj("UnScaledTime").AddComponent<UnScaledTime>();
		obj("AnalyticsManager").AddComponent<AnalyticsManager>();
		GameObject ads = obj("GlobalAdManager");
		GlobalAdManager adManager = ads.AddComponent<GlobalAdManager>();
		adManager.blackScreen = obj("BlackScreen", ads);
		// Two provider objects are made, each with an AdNetworkProvider added on the next line.
		adManager.adProviderObjects = children(ads, "AdProvider", 2);
		foreach (GameObject provider in adManager.adProviderObjects) provider.AddComponent<AdNetworkProvider>();
		obj("HeyzapHandler").AddComponent<HeyzapHandler>();
		obj("AdsHandler").AddComponent<AdsHandler>();
		obj("ChartboostCustomManager").AddComponent<ChartboostCustomManager>();
	}

	static void buildGameScene()
	{
		GameObject ui = obj("UI");
		// The AudioListener sits on the UI root, and UserInterface holds a reference to it.
		UserInterface userInterface = ui.AddComponent<UserInterface>();
		userInterface.audioListener = ui.AddComponent<AudioListener>();
		// Both worlds are built first because the garage screen and the game screen take them as
		// arguments; both start inactive.
		GameObject garageWorld = buildGarageWorld();
		GameObject gameWorld = buildGameWorld();
		GameObject title = buildTitle(ui);
		GameObject garage = buildGarage(ui, garageWorld);
		GameObject game = buildGame(ui, garageWorld, gameWorld);
		// The screens array holds title, garage and game in that order, and all three start
		// inactive.
		userInterface.screens = new[] { title, garage, game };
		userInterface.transitionPanel = obj("Transition", ui, false).AddComponent<TransitionPanel>();
		userInterface.storePanel = buildStore(ui);
	}

	static GameObject buildTitle(GameObject ui)
	{
		GameObject title = obj("Title", ui, false);
		title.AddComponent<TitleBanner>();
		// LevelSelect starts inactive; the Play button opens it through goToPanel, and its Back
		// button returns with backToPanel.
		GameObject levels = obj("LevelSelect", title, false);
		button("Play", title, () => UserInterface.Instance.goToPanel(levels));
		// MusicToggle sits on "Music", but the Toggle it drives is a sibling named "Toggle" under
		// Title.
		obj("Music", title).AddComponent<MusicToggle>().musicToggle = obj("Toggle", title).AddComponent<Toggle>();

		GameObject tutorial = obj("Tutorial", title);
		TutorialPanel tutorialPanel = tutorial.AddComponent<TutorialPanel>();
		tutorialPanel.moreGamesObject = obj("MoreGames", tutorial);
		tutorialPanel.moreGamesObject2 = obj("MoreGames2", tutorial);
		button("Exit", tutorial, tutorialPanel.clickExit);

		LevelSelect levelSelect = levels.AddComponent<LevelSelect>();
		button("Back", levels, () => UserInterface.Instance.backToPanel());
		levelSelect.packsObject = obj("Packs", levels);
		levelSelect.packsTable = levelSelect.packsObject.AddComponent<UIDynamicTable>();
		// One pack button for each pack, named Pack1 onward; the buttons get no listener here.
		for (int i = 0; i < PersistentObjectData.PACKS; i++)
		{
			GameObject pack = button("Pack" + (i + 1), levelSelect.packsObject);
			PackButton packButton = pack.AddComponent<PackButton>();
			packButton.title = label("Title", pack);
			packButton.locked = new[] { obj("Locked", pack) };
			packButton.free = new[] { obj("Free", pack) };
			levelSelect.packsTable.elementsList.Add(pack);
		}
		// The level list starts inactive, while the pack list under the same LevelSelect starts
		// active.
		levelSelect.levelsObject = obj("Levels", levels, false);
		levelSelect.levelsTable = levelSelect.levelsObject.AddComponent<UIDynamicTable>();
		for (int i = 0; i < PersistentObjectData.LEVELS_PER_PACK; i++)
		{
			GameObject level = button("Level" + (i + 1), levelSelect.levelsObject);
			LevelButton levelButton = level.AddComponent<LevelButton>();
			levelButton.title = label("Title", level);
			levelButton.laps = label("Laps", level);
			levelButton.opponents = label("Opponents", level);
			levelButton.difficulty = label("Difficulty", level);
			levelButton.locked = obj("Locked", level);
			// Each level's Unlock object starts inactive, while Locked starts active.
			levelButton.unlockButton = obj("Unlock", level, false);
			GameObject stars = obj("Stars", level);
			levelButton.stars = stars.AddComponent<UIDynamicTable>();
			// Each level button holds three stars, each a CustomToggleElements with one On and one
			// Off child.
			foreach (GameObject star in children(stars, "Star", 3))
			{
				CustomToggleElements toggle = star.AddComponent<CustomToggleElements>();
				toggle.onObjects = new[] { obj("On", star) };
				toggle.offObjects = new[] { obj("Off", star) };
				levelButton.stars.elementsList.Add(star);
			}
			GameObject minimaps = obj("Minimap", level);
			levelButton.minimapArray = minimaps.AddComponent<ImageArray>();
			// Each level button gets one minimap image for each level of a pack, named Map1
			// onward.
			levelButton.minimapArray.images = children(minimaps, "Map", PersistentObjectData.LEVELS_PER_PACK);
			levelSelect.levelsTable.elementsList.Add(level);
		}
		return title;
	}

	static GameObject buildGarageWorld()
	{
		GameObject world = obj("GarageWorld", null, false);
		obj("Camera", world).transform.position = new Vector3(0, 5, 7);
		obj("SpotLight", world).AddComponent<Light>().intensity = 4.5f;
		GameObject cars = obj("Cars", world);
		GameObject performance = obj("Performance", world);
		for (int i = 0; i < CARS; i++)
		{
			GameObject car = obj("Car" + i, cars);
			// The cars stand 14 units apart along x, so Car0 is at x 0 and Car3 at x 42.
			car.transform.position = new Vector3(i * 14, 0, 0);
			// Each car gets Upgrade1 and Upgrade2 children, one for each value of UPGRADES.
			car.AddComponent<UpgradeLevel>().upgradeLevels = children(car, "Upgrade", UPGRADES);
			RandomTexture paint = car.AddComponent<RandomTexture>();
			paint.materials = new[] { new Material("Red"), new Material("Blue"), new Material("Green") };
			// Both renderers share the three paint materials held by RandomTexture.
			paint.meshes = new[] { obj("Body", car).AddComponent<Renderer>(), obj("Doors", car).AddComponent<Renderer>() };
			EVP.VehicleController stats = obj("Car" + i, performance).AddComponent<EVP.VehicleController>();
			// The stats rise with the index: Car0 gets forward speed 30, reverse 10, steer 30 and
			// grip 1; Car3 gets 60, 25, 45 and 1.75.
			stats.maxSpeedForward = 30 + 10 * i;
			stats.maxSpeedReverse = 10 + 5 * i;
			stats.maxSteerAngle = 30 + 5 * i;
			stats.defaultGroundGrip = 1 + 0.25f * i;
		}
		return world;
	}

	static GameObject buildGarage(GameObject ui, GameObject garageWorld)
	{
		GameObject screen = obj("Garage", ui, false);
		Garage garage = screen.AddComponent<Garage>();
		GameObject menu = obj("Menu", screen);
		garage.menuPanel = menu;
		// The same Menu object serves as both menuPanel and panel.
		garage.panel = menu;
		garage.playButton = button("Play", menu);
		garage.buyButton = button("Buy", menu);
		garage.buyLabel = label("Label", garage.buyButton);
		garage.buyUpgrade = button("Upgrade", menu);
		garage.upgradeLabel = label("Label", garage.buyUpgrade);
		garage.leftButton = button("Left", menu);
		garage.rightButton = button("Right", menu);
		garage.upButton = button("Up", menu);
		garage.downButton = button("Down", menu);
		// FreeMoney is the only garage button whose listener is added here.
		button("FreeMoney", menu, garage.FreeMoney);
		garage.unlockButton = button("Unlock", menu).GetComponent<Button>();
		garage.speedFill = obj("SpeedBar", menu).AddComponent<Image>();
		garage.nosFill = obj("NosBar", menu).AddComponent<Image>();
		garage.handlingFill = obj("HandlingBar", menu).AddComponent<Image>();
		garage.lockedCarPanel = obj("LockedCar", menu, false);
		garage.lockedCarUpgradePanel = obj("LockedUpgrade", menu, false);
		garage.hasUpgrades = true;
		garage.fancyGarage = true;
		garage.garageObject = garageWorld;
		// These paths must match the names given in buildGarageWorld; after a rename Find returns
		// null and .gameObject or GetComponent throws while the scene is built.
		garage.garageCamera = garageWorld.transform.Find("Camera").gameObject;
		garage.spotLight = garageWorld.transform.Find("SpotLight").GetComponent<Light>();
		List<GameObject> cars = new List<GameObject>();
		List<GameObject> performance = new List<GameObject>();
		for (int i = 0; i < CARS; i++)
		{
			// Car i of the Cars list and Car i of the Performance list come from the same loop
			// index, so the garage's two arrays line up.
			cars.Add(garageWorld.transform.Find("Cars/Car" + i).gameObject);
			performance.Add(garageWorld.transform.Find("Performance/Car" + i).gameObject);
		}
		garage.carsArray = cars.ToArray();
		garage.carsPerformance = performance.ToArray();
		return screen;
	}

	static GameObject buildGameWorld()
	{
		GameObject world = obj("GameWorld", null, false);
		GameObject ground = obj("Ground", world);
		// The ground's physic material has a dynamic friction of 1.
		ground.AddComponent<Collider>().sharedMaterial = new PhysicMaterial("Track") { dynamicFriction = 1 };
		IRDSSkidmarks skidmarks = obj("Skidmarks", world).AddComponent<IRDSSkidmarks>();
		// The skidmarks are given the same material object as the ground collider.
		skidmarks.trackPhysicMaterial.physicsMaterials = ground.GetComponent<Collider>().sharedMaterial;
		obj("LevelLoadVariables", world).AddComponent<IRDSLevelLoadVariables>();
		// This is a static field, so setting it here affects the whole race system.
		IRDSWPManager.lapLength = 200f;

		GameObject levels = obj("Levels", world);
		LevelContainer container = levels.AddComponent<LevelContainer>();
		// The tracks are placed directly under GameWorld, not under Levels, one for each pack,
		// named Track1 onward.
		container.tracks = children(world, "Track", PersistentObjectData.PACKS);
		container.levels = new LevelClass[PersistentObjectData.LEVELS_PER_PACK];
		for (int i = 0; i < container.levels.Length; i++)
		{
			container.levels[i] = obj("Level" + (i + 1), levels).AddComponent<LevelClass>();
			// Opponent speed rises by 2 for each level: Level1 gets 16, Level2 18, Level3 20.
			container.levels[i].opponentsSpeed = 16 + 2 * i;
		}
		// The second level of each pack is raced against the clock.
		container.levels[1].timeLimit = 60;

		GameObject place = obj("PlaceCars", world);
		IRDSPlaceCars placeCars = place.AddComponent<IRDSPlaceCars>();
		List<GameObject> prefabs = new List<GameObject>();
		// The loop goes car by car, so a prefab's index is car * UPGRADES + upgrade; car 2 at
		// upgrade 1 lands at index 5 and is named Car2Level1.
		for (int car = 0; car < CARS; car++)
			for (int upgrade = 0; upgrade < UPGRADES; upgrade++)
				prefabs.Add(CarPrefabs.build("Car" + car + "Level" + upgrade, true));
		placeCars.playerCars = prefabs.ToArray();
		// One prefab, built without player controls, serves as the opponent car.
		placeCars.opponentCar = CarPrefabs.build("Opponent", false);
		return world;
	}

	static GameObject buildGame(GameObject ui, GameObject garageWorld, GameObject gameWorld)
	{
		GameObject screen = obj("Game", ui, false);
		GameHud hud = screen.AddComponent<GameHud>();
		hud.garageObject = garageWorld;
		hud.gameContainer = gameWorld;
		hud.speedQ = 1;
		IRDSStatistics[] statistics = new IRDSStatistics[PersistentObjectData.LEVELS_PER_PACK];
		// The statistics objects go under GameWorld, not under the Game screen, one per level with
		// two laps each.
		GameObject statisticsObject = obj("Statistics", gameWorld);
		for (int i = 0; i < statistics.Length; i++)
		{
			statistics[i] = obj("Level" + (i + 1), statisticsObject).AddComponent<IRDSStatistics>();
			statistics[i].totalLaps = 2;
		}
		hud.statistics = statistics;

		GameObject panel = obj("Hud", screen);
		hud.hudPanel = panel;
		hud.playerPosition = label("Position", panel);
		hud.laps = label("Laps", panel);
		hud.speed = label("Speed", panel);
		hud.nosButton = obj("Nos", panel);
		hud.wrongWay = obj("WrongWay", panel, false);
		hud.raceCounterParent = obj("Counter", panel, false);
		hud.raceCounter = label("Text", hud.raceCounterParent);
		GameObject parking = obj("ParkingBar", panel);
		ParkingBar parkingBar = parking.AddComponent<ParkingBar>();
		parkingBar.countDownObject = obj("CountDown", parking);
		parkingBar.progressBar = obj("Progress", parking).AddComponent<Slider>();
		// The timer label starts with the text "00:00".
		parkingBar.timerLabel = label("Timer", parking, "00:00");
		obj("Minimap", panel).AddComponent<MinimapPanel>();
		obj("Camera", panel).AddComponent<PanButtonCamera>();
		obj("State", panel).AddComponent<StateButton>();

		hud.pausePanel = obj("PausePanel", screen, false);
		hud.pausePanel.AddComponent<PausePanel>();
		// The pause panel starts inactive; Pause opens it through goToPanel, and Resume returns
		// with backToPanel.
		button("Pause", panel, () => UserInterface.Instance.goToPanel(hud.pausePanel));
		button("Resume", hud.pausePanel, () => UserInterface.Instance.backToPanel());
		button("Restart", hud.pausePanel, hud.restartClick);
		button("Abandon", hud.pausePanel, hud.clickAbandonLevel);

		hud.hitContinuePanel = obj("HitContinuePanel", screen, false);
		HitContinuePanel hit = hud.hitContinuePanel.AddComponent<HitContinuePanel>();
		hit.titleLabel = label("Title", hud.hitContinuePanel);
		hit.adsButton = button("Continue", hud.hitContinuePanel, hud.clickContinueFromLose);
		button("Abandon", hud.hitContinuePanel, hud.clickAbandonLevel);
		// SkipAdsButton gets its own object inside the panel, with no listener added here.
		obj("SkipAds", hud.hitContinuePanel).AddComponent<SkipAdsButton>();

		hud.failPanel = obj("FailPanel", screen, false);
		// The fail panel and the complete panel get the same set of end buttons from endButtons.
		endButtons(hud, hud.failPanel);

		hud.completePanel = obj("CompletePanel", screen, false);
		// The three stars start inactive.
		hud.starsObjects = children(hud.completePanel, "Star", 3, false);
		button("Continue", hud.completePanel, hud.clickContinueFromWin);
		button("Reward", hud.completePanel, hud.SetReward);
		endButtons(hud, hud.completePanel);

		hud.blackScreen = obj("BlackScreen", screen, false);
		return screen;
	}

	static void endButtons(GameHud hud, GameObject panel)
	{
		button("Restart", panel, hud.restartClick);
		// The names are the same on both panels, so a path tells them apart only through the
		// parent, as in FailPanel/Restart and CompletePanel/Restart.
		button("Menu", panel, hud.menuClick);
		button("Level", panel, hud.levelClick);
		button("Garage", panel, hud.garageClick);
		button("ResetProgress", panel, hud.resetProgress);
	}

	static GameObject buildStore(GameObject ui)
	{
		GameObject store = obj("Store", ui, false);
		button("Back", store, () => UserInterface.Instance.backToPanel());
		// Each row holds an item's amount text and its price text, in the order setButton takes
		// them.
		string[,] catalogue = { { "50000", "$0.99" }, { "250000", "$3.99" } };
		for (int i = 0; i < catalogue.GetLength(0); i++)
		{
			GameObject item = button("Item" + (i + 1), store);
			ItemButtonStore itemButton = item.AddComponent<ItemButtonStore>();
			itemButton.currencyLabel = label("Currency", item, "-");
			itemButton.localPriceLabel = label("Price", item, "-");
			GameObject icons = obj("Icon", item);
			itemButton.icon = icons.AddComponent<ImageArray>();
			// Each item gets two icon images, Image1 and Image2.
			itemButton.icon.images = children(icons, "Image", 2);
			// The store's catalogue fills its items as it loads.
			itemButton.setButton(catalogue[i, 0], catalogue[i, 1], i);
		}
		GameObject failed = obj("PurchaseFailed", store);
		// The Cancel button calls clickCancel on the PurchaseFailed component that its parent
		// object gets in this same line.
		button("Cancel", failed, failed.AddComponent<PurchaseFailed>().clickCancel);
		return store;
	}

	static void buildShowroom()
	{
		GameObject showroom = obj("Showroom");
		// The Showroom scene has a single root whose NextCar component holds the three child cars
		// Car1 to Car3.
		showroom.AddComponent<NextCar>().cars = children(showroom, "Car", 3);
	}
}
