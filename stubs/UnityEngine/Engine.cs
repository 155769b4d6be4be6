// Stand-in for the Unity engine: the part that the engine itself does and no script calls - the
// frame loop, the messages to scripts, scene loading and copying. The start program (host/) and
// the tests drive it:
//   Engine.registerScene("Name", builder)  a scene: the builder creates its objects
//   Engine.loadScene("Name")               destroys all but DontDestroyOnLoad objects, builds the scene
//   Engine.frame() / Engine.frames(n)      runs frames of 0.02 s
//   Engine.sendToAll("OnApplicationPause", true)   a message to every live script
//   Engine.find("Root/Child")              an object by its path
//   Engine.reset()                         destroys everything (a fresh start, for tests)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// A frame lasts a fixed 0.02 s unless frame() is given another length, unlike Unity, where
        /// deltaTime is the measured time of the last frame.
        /// </summary>
        public const float frameTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static long created;
        static int building;
        static double fixedTime;
        static string pendingScene;
        internal static bool inFixedStep;

        public static string activeScene { get; private set; }

        internal static long register(GameObject go)
        {
            objects.Add(go);
            return created++;
        }

        internal static IEnumerable<GameObject> liveObjects()
        {
            return objects.Where(g => !g.destroyed).ToArray();
        }

        public static void registerScene(string name, Action builder) { scenes[name] = builder; }

        /// <summary>Loads a scene now; a script's SceneManager.LoadScene waits for the end of the frame.</summary>
        public static void loadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject go in liveObjects())
                if (go.transform.parent == null && !go.keptOnLoad) destroyNow(go);
            activeScene = name;
            Time.levelLoadTime = Time.time;
            Action builder;
            if (!scenes.TryGetValue(name, out builder))
            {
                // Unity logs an error for a scene that is not in the build and keeps the current
                // scene; here the old scene's objects are already destroyed, so only the kept
                // objects remain.
                Debug.Log("Scene '" + name + "' is not in the build: it loads empty.");
                return;
            }
            build(builder);
        }

        internal static void requestScene(string name)
        {
            if (frameRunning) pendingScene = name;
            else loadScene(name);
        }

        /// <summary>Creates objects with no messages sent until all of them exist, as a scene or a copy is loaded.</summary>
        internal static void build(Action builder)
        {
            long first = created;
            building++;
            try { builder(); }
            finally { building--; }
            if (building > 0) return;
            foreach (GameObject go in liveObjects().Where(g => g.order >= first && g.activeInHierarchy).ToArray())
                wake(go);
        }

        static void wake(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed || !go.activeInHierarchy) continue;
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    call(mb, "Awake", null);
                }
                if (mb.enabled && !mb.destroyed && go.activeInHierarchy) call(mb, "OnEnable", null);
            }
        }

        internal static void activationChanged(GameObject go, bool active)
        {
            if (building > 0) return;
            List<GameObject> tree = new List<GameObject>();
            gather(go, tree);
            foreach (GameObject g in tree)
            {
                if (g.destroyed) continue;
                if (active)
                {
                    if (g.activeInHierarchy) wake(g);
                }
                else
                {
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && ((MonoBehaviour)c).awoken) call(c, "OnDisable", null);
                }
            }
        }

        static void gather(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) gather(child.gameObject, tree);
        }

        internal static void componentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (building > 0 || mb == null || !c.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            call(mb, "Awake", null);
            if (mb.enabled && !mb.destroyed) call(mb, "OnEnable", null);
        }

        internal static void enabledChanged(Behaviour b, bool enabled)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            // There is no activeInHierarchy check here, so enabling or disabling a script on an
            // inactive object still calls Awake, OnEnable or OnDisable, unlike Unity, which sends
            // these only while the object is active.
            if (building > 0 || mb == null) return;
            if (enabled && !mb.awoken)
            {
                mb.awoken = true;
                call(mb, "Awake", null);
            }
            call(mb, enabled ? "OnEnable" : "OnDisable", null);
        }

        /// <summary>Calls the script's method of that name, public or private, declared on its class or a base; false when it has none.</summary>
        internal static bool call(Component target, string message, object arg)
        {
            MethodInfo m = method(target.GetType(), message, arg != null);
            if (m == null) return false;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        static MethodInfo method(Type type, string name, bool withArg)
        {
            string key = type.FullName + "." + name + withArg;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && !mi.IsAbstract && mi.GetParameters().Length == (withArg ? 1 : 0));
                if (found == null && withArg)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == 0);
            }
            methods[key] = found;
            return found;
        }

        static IEnumerable<MonoBehaviour> running()
        {
            return liveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray())
                .Where(mb => mb.enabled && mb.awoken);
        }

        static void broadcast(string message)
        {
            foreach (MonoBehaviour mb in running().ToArray())
                if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) call(mb, message, null);
        }

        /// <summary>Sends a message, such as OnApplicationPause(true) or OnApplicationQuit, to every running script.</summary>
        public static void sendToAll(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in running().ToArray())
                if (!mb.destroyed) call(mb, message, arg);
        }

        static bool frameRunning;

        public static void frames(int count)
        {
            for (int i = 0; i < count; i++) frame();
        }

        /// <summary>One frame: Start where due, FixedUpdate steps with the physics, Update, LateUpdate, OnGUI, then the destroyed objects go.</summary>
        public static void frame(float dt = frameTime)
        {
            frameRunning = true;
            try
            {
                Time.beginFrame(dt);
                startDue();
                fixedTime += Time.deltaTime;
                // The time owed has no cap, so a long frame runs every fixed step it covers (a 1 s
                // frame gives 50 steps), unlike Unity, which limits a frame's time to
                // Time.maximumDeltaTime.
                while (fixedTime >= Time.fixedDeltaTime - 1e-6)
                {
                    fixedTime -= Time.fixedDeltaTime;
                    inFixedStep = true;
                    try
                    {
                        broadcast("FixedUpdate");
                        Rigidbody.step(Time.fixedDeltaTime);
                    }
                    finally { inFixedStep = false; }
                }
                broadcast("Update");
                broadcast("LateUpdate");
                // OnGUI is called once per frame here; Unity calls it at least twice per frame,
                // for its layout and repaint events, and again for each input event.
                broadcast("OnGUI");
                flushDestroyed();
            }
            finally
            {
                frameRunning = false;
                Input.endFrame();
                GUI.endFrame();
            }
            if (pendingScene != null) loadScene(pendingScene);
        }

        static void startDue()
        {
            MonoBehaviour[] due;
            while ((due = running().Where(mb => !mb.started).ToArray()).Length > 0)
            {
                foreach (MonoBehaviour mb in due)
                {
                    mb.started = true;
                    if (!mb.destroyed) call(mb, "Start", null);
                }
            }
        }

        internal static void destroyLater(Object obj)
        {
            if (obj && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
            if (!frameRunning) flushDestroyed();
        }

        static void flushDestroyed()
        {
            Object[] queued = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object o in queued) destroyNow(o);
        }

        internal static void destroyNow(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                // A script destroyed on its own gets OnDisable but no OnDestroy, unlike Unity,
                // which sends OnDestroy to a destroyed MonoBehaviour that was awake.
                if (c is MonoBehaviour && c.gameObject.activeInHierarchy && ((MonoBehaviour)c).enabled && ((MonoBehaviour)c).awoken)
                    call(c, "OnDisable", null);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            if (go.activeInHierarchy) activationChanged(go, false);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                if (mb.awoken) call(mb, "OnDestroy", null);
            markDestroyed(go);
        }

        static void markDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray()) markDestroyed(child.gameObject);
            objects.Remove(go);
        }

        /// <summary>Destroys every object and clears time, input and the scene, for a fresh start.</summary>
        public static void reset()
        {
            foreach (GameObject go in objects.ToArray()) markDestroyed(go);
            objects.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            activeScene = null;
            fixedTime = 0;
            Time.reset();
            Input.reset();
            GUI.endFrame();
            AudioListener.volume = 1f;
            PlayerPrefs.reload();
        }

        /// <summary>An object by the names on its path from its root, e.g. "UI/Garage/Buy"; with shown, the first one that is active.</summary>
        public static GameObject find(string path, bool shown = false)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject go in liveObjects())
            {
                if (go.transform.parent != null || go.name != parts[0]) continue;
                Transform t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
                if (t != null && (!shown || t.gameObject.activeInHierarchy)) return t.gameObject;
            }
            return null;
        }

        public static IEnumerable<GameObject> roots()
        {
            return liveObjects().Where(g => g.transform.parent == null);
        }

        internal static Object instantiate(Object original, Action<Transform> place)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = null;
            build(() =>
            {
                copy = copyTree(source, null, map);
                copy.name = source.name + "(Clone)";
                if (place != null) place(copy.transform);
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                    if (pair.Key is Component && !(pair.Key is Transform)) Serialization.copyFields(pair.Key, pair.Value, map);
            });
            return map[original];
        }

        static GameObject copyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            if (parent != null) copy.transform.setParentKeepLocal(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component made = (Component)Activator.CreateInstance(c.GetType());
                copy.attach(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children)
                copyTree(child.gameObject, copy.transform, map);
            return copy;
        }
    }
}
