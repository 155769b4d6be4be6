using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as host/ does, in its own PlayerPrefs folder, and drives it through
/// the engine stand-in.
/// </summary>
public abstract class Game : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected Game()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		Environment.SetEnvironmentVariable("GAME_DEVICE_ID", null);
		Environment.SetEnvironmentVariable("GAME_CONTROLS", null);
		Engine.reset();
		Scenes.register();
	}

	public void Dispose()
	{
		// GameManager keeps its pause in a static: a test that stopped while paused must not pass it on.
		Engine.sendToAll("OnApplicationPause", false);
		Engine.reset();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}

	/// <summary>The first scene, then frames until the preloader has moved on to GameScene and the title shows.</summary>
	protected void start()
	{
		Engine.loadScene(Scenes.FIRST);
		Engine.frames(40);
	}

	/// <summary>A new run on the same saved data: everything goes, then the game starts again.</summary>
	protected void restart()
	{
		Engine.reset();
		start();
	}

	/// <summary>From the start to a race on the first level with the first car.</summary>
	protected void race()
	{
		start();
		toGarage();
		click("UI/Garage/Menu/Play", 60);
	}

	protected static GameObject player { get { return GameObject.FindGameObjectWithTag("Player"); } }

	/// <summary>What the game logs while run runs.</summary>
	protected static string logged(Action run)
	{
		TextWriter was = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { run(); }
		finally { Console.SetOut(was); }
		return log.ToString();
	}

	protected static void key(KeyCode code, int frames = 30)
	{
		Input.pressKey(code);
		Engine.frames(frames);
	}

	protected static GameObject find(string path)
	{
		GameObject go = Engine.find(path);
		Assert.True(go != null, path + " not found");
		return go;
	}

	protected static bool shown(string path)
	{
		return Engine.find(path, true) != null;
	}

	protected static string text(string path) { return find(path).GetComponent<Text>().text; }

	protected static void click(string path, int frames = 30)
	{
		Assert.True(shown(path), path + " is not shown");
		find(path).GetComponent<Button>().onClick.Invoke();
		Engine.frames(frames);
	}

	/// <summary>From the title to the garage with level (0-based) of pack chosen.</summary>
	protected static void toGarage(int pack = 0, int level = 0)
	{
		click("UI/Title/Play");
		click("UI/Title/LevelSelect/Packs/Pack" + (pack + 1), 40);
		click("UI/Title/LevelSelect/Levels/Level" + (level + 1), 40);
	}

	protected static DataManager data { get { return DataManager.Instance; } }
}
