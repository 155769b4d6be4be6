// Stand-in for the Unity engine (UnityEngine): time, input, screen, log, application, saved
// preferences, device id, audio listener, random numbers and the editor attributes. The host
// sets the input and the screen size through the lowerCamel members marked "host side".
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float _deltaTime;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        internal static float levelLoadTime;

        /// <summary>The frame time scaled by timeScale; inside a FixedUpdate step, the fixed step.</summary>
        public static float deltaTime { get { return Engine.inFixedStep ? fixedDeltaTime : _deltaTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

        internal static void beginFrame(float dt)
        {
            unscaledDeltaTime = dt;
            // Unlike Unity, which caps deltaTime at Time.maximumDeltaTime, this stub scales
            // whatever frame length the host passes, however long.
            _deltaTime = dt * timeScale;
            time += _deltaTime;
            frameCount++;
        }

        internal static void reset()
        {
            timeScale = 1f;
            time = 0f;
            levelLoadTime = 0f;
            _deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releaseAfterFrame = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttons = new HashSet<string>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();
        static readonly List<Touch> touches = new List<Touch>();
        static readonly List<Vector2> fingers = new List<Vector2>();

        public static Vector3 acceleration;
        public static bool multiTouchEnabled;

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// An axis never set reads 0 here, and GetButton gives false for an unknown name; Unity
        /// throws for an axis or button missing from its input settings.
        /// </summary>
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
        public static bool GetButton(string name) { return buttons.Contains(name); }
        public static bool GetButtonDown(string name) { return buttonsDown.Contains(name); }
        public static int touchCount { get { return touches.Count + fingers.Count; } }
        /// <summary>
        /// Fingers held through holdTouch come after the one-frame touches and always report
        /// Stationary; Unity reports Began on the frame a finger lands and Ended when it lifts.
        /// </summary>
        public static Touch GetTouch(int index) { return index < touches.Count ? touches[index] : new Touch { position = fingers[index - touches.Count], phase = TouchPhase.Stationary }; }

        /// <summary>Host side: a key pressed in the next frame and let go after it.</summary>
        public static void pressKey(KeyCode key)
        {
            down.Add(key);
            if (held.Add(key)) releaseAfterFrame.Add(key);
        }

        /// <summary>Host side: a key held down (pressed in the next frame) or let go.</summary>
        public static void holdKey(KeyCode key, bool hold)
        {
            if (hold && held.Add(key)) down.Add(key);
            if (!hold) held.Remove(key);
            releaseAfterFrame.Remove(key);
        }

        /// <summary>Host side: an axis value, such as "Horizontal".</summary>
        public static void setAxis(string name, float value) { axes[name] = value; }

        /// <summary>Host side: a virtual button held down (pressed in the next frame) or let go.</summary>
        public static void holdButton(string name, bool hold)
        {
            if (hold && buttons.Add(name)) buttonsDown.Add(name);
            if (!hold) buttons.Remove(name);
        }

        /// <summary>Host side: a touch for the next frame.</summary>
        public static void addTouch(Vector2 position, TouchPhase phase)
        {
            touches.Add(new Touch { position = position, phase = phase });
        }

        /// <summary>Host side: a finger kept down at position from the next frame on, or the held one nearest to position lifted.</summary>
        public static void holdTouch(Vector2 position, bool hold)
        {
            if (hold)
            {
                fingers.Add(position);
                return;
            }
            int nearest = -1;
            for (int i = 0; i < fingers.Count; i++)
                if (nearest < 0 || (fingers[i] - position).magnitude < (fingers[nearest] - position).magnitude) nearest = i;
            if (nearest >= 0) fingers.RemoveAt(nearest);
        }

        internal static void endFrame()
        {
            down.Clear();
            buttonsDown.Clear();
            touches.Clear();
            foreach (KeyCode key in releaseAfterFrame) held.Remove(key);
            releaseAfterFrame.Clear();
        }

        internal static void reset()
        {
            endFrame();
            held.Clear();
            axes.Clear();
            buttons.Clear();
            fingers.Clear();
            acceleration = Vector3.zero;
            multiTouchEnabled = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Plain fields with a fixed default size that the host may set; Unity's are read-only and
        /// report the real window.
        /// </summary>
        public static int width = 1024;
        public static int height = 768;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

        // There is no renderer: the debug lines draw nothing.
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed values: in Unity, isPlaying is false in the editor outside play mode, isEditor is
        /// true there, and unityVersion gives the running engine's version.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static string unityVersion { get { return "5.6.7f1"; } }

        /// <summary>GAME_DATA_PATH when set, else a folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string set = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (!string.IsNullOrEmpty(set)) return set;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "RacingGame");
            }
        }
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> prefs
        {
            get
            {
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
                }
                return values;
            }
        }

        static void set(string key, object value)
        {
            prefs[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { object v; return prefs.TryGetValue(key, out v) ? Convert.ToString(v) : defaultValue; }
        public static void SetString(string key, string value) { set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) ? Convert.ToInt32(v) : defaultValue; }
        public static void SetInt(string key, int value) { set(key, value); }

        internal static void reload() { values = null; }
    }

    public static class SystemInfo
    {
        /// <summary>GAME_DEVICE_ID when set, else a hash of the machine's id, the same on every run.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string set = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
                if (!string.IsNullOrEmpty(set)) return set;
                string machine = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                using (SHA1 sha = SHA1.Create())
                    return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(machine))).Replace("-", "").ToLowerInvariant();
            }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>min included, max excluded.</summary>
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
        /// <summary>
        /// max is never returned here unless it equals min, since NextDouble stays below 1; Unity's
        /// float Range includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) { Engine.requestScene(sceneName); }
    }
}
