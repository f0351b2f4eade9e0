// Stand-in for the Unity engine's player loop (UnityEngine): scenes built by the host in build
// order, the frame loop in Unity's order, coroutines, end-of-frame Destroy and scene loads,
// and the engine's static services (Time, Application, Screen, Cursor, Debug, Resources).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> live = new HashSet<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        private static int pendingLevel = -1;
        private static bool building;
        private static float fixedTime;

        // host: the scenes in build order, each built from code
        public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
        public static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

        // host: loads the first scene at once, as the player does on start
        public static void Start()
        {
            pendingLevel = 0;
            LoadPending(false);
        }

        // host: destroys every object and forgets the scenes and the clock, for a new run in the same process
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            scenes.Clear();
            coroutines.Clear();
            doomed.Clear();
            pendingLevel = -1;
            fixedTime = 0f;
            Time.time = Time.unscaledTime = Time.timeSinceLevelLoad = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
        }

        // host: runs one frame of dt seconds
        public static void RunFrame(float dt)
        {
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.frameCount++;
            Input.BeginFrame();
            InControl.InputManager.UpdateFrame();
            foreach (MonoBehaviour b in Live())
            {
                if (live.Contains(b) && started.Add(b))
                {
                    Call(b, "Start", null);
                }
            }
            fixedTime += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            // Nothing caps how many fixed steps one long frame runs, unlike Unity's
            // Time.maximumDeltaTime; and Time.time inside FixedUpdate stays the frame's time here,
            // where Unity returns the fixed time.
            while (fixedTime >= Time.fixedDeltaTime && Time.timeScale > 0f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = frameDelta;
            }
            Broadcast("Update");
            RunCoroutines(false);
            Broadcast("LateUpdate");
            RunCoroutines(true);
            foreach (KeyValuePair<Object, float> d in doomed.ToArray())
            {
                if (d.Value <= Time.time)
                {
                    doomed.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            LoadPending();
            Input.EndFrame();
        }

        internal static IEnumerable<GameObject> AllObjects() { return objects.ToArray(); }
        internal static void Register(GameObject go) { objects.Add(go); }

        private static MonoBehaviour[] Live()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && live.Contains(b)) list.Add(b);
                }
            }
            return list.ToArray();
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Live())
            {
                if (live.Contains(b) && started.Contains(b)) Call(b, message, null);
            }
        }

        private static MethodInfo Method(Type type, string name, int args)
        {
            string key = type.FullName + "." + name + "/" + args;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(Flags | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                }
                methods[key] = m;
            }
            return m;
        }

        // calls a message method by name; true if the behaviour has one
        internal static bool Call(Component c, string name, object arg)
        {
            MethodInfo m = Method(c.GetType(), name, arg == null ? 0 : 1) ?? (arg == null ? null : Method(c.GetType(), name, 0));
            if (m == null) return false;
            object result;
            try
            {
                result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return true;
            }
            IEnumerator routine = result as IEnumerator;
            if (routine != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, routine);
            return true;
        }

        internal static void ComponentAdded(Component c)
        {
            if (!building) Refresh(c as MonoBehaviour);
        }

        internal static void EnabledChanged(Behaviour b) { Refresh(b as MonoBehaviour); }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (building || wasActive == go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.transform.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Refresh(b);
            }
        }

        // fires Awake, OnEnable and OnDisable as the behaviour's state changes
        private static void Refresh(MonoBehaviour b)
        {
            if (b == null) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && awoken.Add(b))
            {
                Call(b, "Awake", null);
                if (b.destroyed) return;
            }
            bool now = active && b.enabled;
            if (now && live.Add(b))
            {
                Call(b, "OnEnable", null);
            }
            else if (!now && live.Remove(b))
            {
                Call(b, "OnDisable", null);
            }
            if (!active) StopCoroutines(b);
        }

        internal static void ScheduleDestroy(Object obj, float t) { doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
                go.destroyed = true;
                return;
            }
            Component comp = obj as Component;
            MonoBehaviour b = obj as MonoBehaviour;
            if (b != null)
            {
                if (live.Remove(b)) Call(b, "OnDisable", null);
                if (awoken.Remove(b)) Call(b, "OnDestroy", null);
                started.Remove(b);
                StopCoroutines(b);
            }
            if (comp != null && comp.gameObject != null && !(comp is Transform)) comp.gameObject.components.Remove(comp);
            obj.destroyed = true;
        }

        internal static void LoadLevel(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene " + index + " couldn't be loaded: it is not in the build settings");
                return;
            }
            pendingLevel = index;
        }

        // the first scene gets no OnLevelWasLoaded, as in the player
        private static void LoadPending(bool notify = true)
        {
            if (pendingLevel < 0) return;
            int level = pendingLevel;
            pendingLevel = -1;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.persistent) DestroyNow(go);
            }
            doomed.RemoveAll(d => d.Key.destroyed);
            Application.loadedLevel = level;
            Application.loadedLevelName = scenes[level].Key;
            Time.timeSinceLevelLoad = 0f;
            int before = objects.Count;
            building = true;
            scenes[level].Value();
            building = false;
            foreach (GameObject go in objects.Skip(before).ToArray())
            {
                foreach (Component c in go.components.ToArray()) Refresh(c as MonoBehaviour);
            }
            if (!notify) return;
            foreach (MonoBehaviour b in Live())
            {
                Call(b, "OnLevelWasLoaded", level);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner != owner) continue;
                co.stopped = true;
                coroutines.Remove(co);
            }
        }

        // runs a coroutine to its next yield and records what it waits on
        private static void Step(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.stopped)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    co.stack.Clear();
                    break;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                co.waitingOn = y;
                if (y is IEnumerator)
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is WaitForSeconds) co.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.stopped || co.done) continue;
                object y = co.waitingOn;
                bool ready;
                if (y is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (y is WaitForSeconds) ready = Time.time >= co.resumeTime;
                else if (y is Coroutine) ready = ((Coroutine)y).done || ((Coroutine)y).stopped;
                else ready = true;
                if (ready) Step(co);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Application
    {
        /// <summary>
        /// Unity gives a per-user folder that depends on the platform; this stub uses the process's
        /// working directory.
        /// </summary>
        public static string persistentDataPath = Directory.GetCurrentDirectory();
        public static int targetFrameRate = -1;
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        public static bool quitRequested { get; private set; }
        /// <summary>
        /// In this stub Quit only raises quitRequested for the host to read; a built Unity player
        /// closes the application.
        /// </summary>
        public static void Quit() { quitRequested = true; }
        public static void LoadLevel(int index) { Engine.LoadLevel(index); }
        public static void LoadLevel(string name) { Engine.LoadLevel(Engine.SceneIndex(name)); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here; Unity reports the current window or screen resolution.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        /// <summary>
        /// These are only stored; unlike Unity, nothing here hides, locks or confines a pointer.
        /// </summary>
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Debug
    {
        /// <summary>
        /// All four print to standard output as plain text; Unity records each with its log type
        /// and a stack trace.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.WriteLine(exception); }
    }

    public static class Resources
    {
        private static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        // host: puts an asset at a path under a Resources folder
        public static void Add(string path, Object asset) { assets.Add(new KeyValuePair<string, Object>(path, asset)); }

        public static T Load<T>(string path) where T : Object
        {
            return assets.Where(a => a.Key == path).Select(a => a.Value).OfType<T>().FirstOrDefault();
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = path.TrimEnd('/') + "/";
            return assets.Where(a => a.Key == path || a.Key.StartsWith(folder)).Select(a => a.Value).OfType<T>().ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditModeAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadLevel(Engine.SceneIndex(sceneName)); }
    }
}
