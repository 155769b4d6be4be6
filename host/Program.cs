/*
 * Drives the game from a text script on standard input. Main registers the scene builders and
 * loads the first scene, then passes each line that is not blank and does not start with # to run.
 * run splits off the command word, acts on the engine, the input state or the UI, and prints one
 * ok line with the scene and frame count. key, touch and gui step one frame; axis, tilt, hold,
 * release, click and toggle change state without stepping. A failing command prints an error line
 * and the loop goes on, while quit or the end of input stops it.
 */
using System;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

// The start: does the engine's part for the game's scripts. It loads the first scene, then reads
// one command a line from standard input and answers each on standard output (see README.md).
public static class Program
{
	public static void Main()
	{
		Scenes.register();
		Engine.loadScene(Scenes.FIRST);
		Console.WriteLine("ready: scene " + Engine.activeScene);
		string line;
		// ReadLine returns null when the input ends, so the program stops there without sending
		// OnApplicationQuit or printing bye.
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			// Any exception from a command, such as a bad number or an unknown enum name, becomes
			// one error line and no ok line, and the next command is still read.
			try
			{
				// run returns false only for quit.
				if (!run(line)) return;
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
	}

	static bool run(string line)
	{
		// Splitting into at most two parts keeps the argument whole, so "show Garage/Menu" gives
		// the command "show" and the argument "Garage/Menu", even if the argument holds spaces.
		string[] words = line.Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "frames":
				Engine.frames(int.Parse(arg));
				break;
			case "key":
				Input.pressKey(key(arg));
				Engine.frame();
				break;
			case "hold":
			case "release":
				KeyCode code;
				// This TryParse is case-sensitive, so an argument that is not exactly a KeyCode
				// name, such as "Jump", is held as a named button instead.
				if (Enum.TryParse(arg, out code)) Input.holdKey(code, words[0] == "hold");
				else Input.holdButton(arg, words[0] == "hold");
				break;
			case "axis":
				string[] axis = arg.Split(' ');
				// The invariant culture makes "0.5" parse the same on any machine locale.
				Input.setAxis(axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
				break;
			case "touch":
				string[] touch = arg.Split(' ');
				Vector2 at = new Vector2(float.Parse(touch[0], CultureInfo.InvariantCulture), float.Parse(touch[1], CultureInfo.InvariantCulture));
				// With no third word the touch is a new finger going down (Began).
				TouchPhase phase = touch.Length > 2 ? (TouchPhase)Enum.Parse(typeof(TouchPhase), touch[2]) : TouchPhase.Began;
				// Stationary keeps a finger down there; Moved moves the nearest one there; Ended lifts it.
				if (phase != TouchPhase.Stationary && phase != TouchPhase.Began) Input.holdTouch(at, false);
				// Tracing the cases: "touch 100 200" adds a Began touch; "touch 100 200 Ended"
				// first lifts the finger at that point and then adds an Ended touch; Moved lifts
				// and then holds again at the new point.
				if (phase == TouchPhase.Stationary || phase == TouchPhase.Moved) Input.holdTouch(at, true);
				else Input.addTouch(at, phase);
				Engine.frame();
				break;
			case "tilt":
				string[] tilt = arg.Split(' ');
				// A tilt sets only x and y of the device acceleration; z stays 0.
				Input.acceleration = new Vector3(float.Parse(tilt[0], CultureInfo.InvariantCulture), float.Parse(tilt[1], CultureInfo.InvariantCulture), 0f);
				break;
			case "click":
				Button button = shown(arg).GetComponent<Button>();
				if (button == null) throw new ArgumentException(arg + " is not a button");
				button.onClick.Invoke();
				break;
			case "toggle":
				string[] toggle = arg.Split(' ');
				shown(toggle[0]).GetComponent<Toggle>().isOn = toggle[1] == "on";
				break;
			case "gui":
				GUI.click(arg);
				Engine.frame();
				break;
			case "scene":
				Engine.loadScene(arg);
				break;
			case "pause":
			case "resume":
				// Every object gets the message, with true for pause and false for resume.
				Engine.sendToAll("OnApplicationPause", words[0] == "pause");
				break;
			case "show":
				if (arg.Length == 0)
					foreach (GameObject root in Engine.roots()) show(root, 0);
				else
					show(shown(arg), 0);
				break;
			case "data":
				// Prints the saved progress as one line of JSON.
				Console.WriteLine(JsonConvert.SerializeObject(DataManager.Instance.persistentObject));
				break;
			case "quit":
				Engine.sendToAll("OnApplicationQuit");
				Console.WriteLine("bye");
				// Returning false skips the ok line and ends Main.
				return false;
			default:
				throw new ArgumentException("unknown command " + words[0]);
		}
		// Printed after each command that finishes without an exception.
		Console.WriteLine("ok: " + words[0] + ", scene " + Engine.activeScene + ", frame " + Time.frameCount);
		return true;
	}

	static KeyCode key(string name)
	{
		// Ignoring case, so "space" and "Space" both name KeyCode.Space.
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	static GameObject shown(string path)
	{
		GameObject go = Engine.find(path, true);
		// Turns a null from Engine.find into an error that Main prints, so click, toggle and show
		// report a bad path instead of failing on null.
		if (go == null) throw new ArgumentException(path + " is not shown");
		return go;
	}

	/// <summary>The active objects under go, one a line, with their labels, toggle states, materials, places and scales.</summary>
	static void show(GameObject go, int depth)
	{
		// An inactive object and its whole subtree are left out.
		if (!go.activeInHierarchy) return;
		StringBuilder line = new StringBuilder(new string(' ', depth * 2) + go.name);
		Text text = go.GetComponent<Text>();
		if (text != null) line.Append(" \"" + text.text + "\"");
		Toggle toggle = go.GetComponent<Toggle>();
		if (toggle != null) line.Append(toggle.isOn ? " [on]" : " [off]");
		if (go.GetComponent<Button>() != null) line.Append(" (button)");
		Renderer renderer = go.GetComponent<Renderer>();
		if (renderer != null && renderer.sharedMaterial != null) line.Append(" {" + renderer.sharedMaterial.name + "}");
		// The world position is printed only when it is off the origin, and the scale only when it
		// is not one, which keeps most lines short.
		if (go.transform.position != Vector3.zero) line.Append(" at " + go.transform.position);
		if (go.transform.localScale != Vector3.one) line.Append(" scale " + go.transform.localScale);
		Console.WriteLine(line);
		// Each level of children is indented two more spaces.
		foreach (Transform child in go.transform) show(child.gameObject, depth + 1);
	}
}
