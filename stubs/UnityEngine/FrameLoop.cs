// Stand-in for the game engine's player loop and scene loading, plus its static services (Time,
// Input, Debug, PlayerPrefs, Application, Screen). One frame is one fixed step of 0.02 s; the host
// runs frames in real time, tests step them as fast as they like.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class FrameLoop
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wakeAt;
            public bool endOfFrame;
        }

        class Pending
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        static readonly List<GameObject> all = new List<GameObject>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> destroys = new List<Object>();
        internal static readonly List<Animator> animators = new List<Animator>();
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static int pendingScene = -1, activeScene = -1;
        static bool loading;

        /// <summary>Queues an action for the frame loop's thread, run at the start of the next frame.</summary>
        public static void Post(Action action) { posted.Enqueue(action); }

        internal static void Register(GameObject g) { all.Add(g); }

        internal static IEnumerable<GameObject> Live() { return all.Where(g => !g.destroyed); }

        /// <summary>The objects at the top of the hierarchy, in the order they were made.</summary>
        public static List<GameObject> Roots() { return Live().Where(g => g.transform.parent == null).ToList(); }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            // Time advances a fixed 0.02 per frame in this stub and ignores timeScale; in Unity,
            // deltaTime follows the real frame length and Time.time is scaled by timeScale.
            Time.time = Time.frameCount * Time.deltaTime;
            while (posted.TryDequeue(out var action)) Guard(action);
            if (pendingScene >= 0) LoadNow();
            var behaviours = Behaviours();
            foreach (var b in behaviours.Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
            foreach (var b in Behaviours()) Call(b, "FixedUpdate");
            // This stub never calls LateUpdate and runs FixedUpdate exactly once a frame; Unity
            // calls LateUpdate after Update and runs FixedUpdate as often as fixed steps fit.
            foreach (var b in Behaviours()) Call(b, "Update");
            foreach (var p in invokes.Where(p => p.due <= Time.time + 0.001f).ToList())
            {
                invokes.Remove(p);
                if (!p.owner.destroyed) Call(p.owner, p.method);
            }
            Resume(routines.Where(r => !r.endOfFrame && r.wakeAt <= Time.time + 0.001f).ToList());
            foreach (var a in animators.ToList()) a.Tick();
            Resume(routines.Where(r => r.endOfFrame).ToList());
            foreach (var o in destroys.ToList()) DestroyNow(o);
            destroys.Clear();
            Input.EndFrame();
        }

        /// <summary>Calls OnApplicationQuit on every live component, as the engine does when the player quits.</summary>
        public static void Quit()
        {
            foreach (var b in Behaviours()) Call(b, "OnApplicationQuit");
        }

        /// <summary>Destroys every object and forgets all pending work, kept objects included.</summary>
        public static void Reset()
        {
            foreach (var g in Roots()) DestroyNow(g);
            posted.Clear();
            invokes.Clear();
            routines.Clear();
            destroys.Clear();
            animators.Clear();
            pendingScene = activeScene = -1;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Where(b => b.live && b.enabled && !b.destroyed).ToList();
        }

        static void LoadNow()
        {
            foreach (var g in Live().Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
            activeScene = pendingScene;
            pendingScene = -1;
            loading = true;
            try { scenes[activeScene].Value(); }
            finally { loading = false; }
            foreach (var g in Roots()) Awaken(g);
        }

        /// <summary>Calls Awake (once) and OnEnable on each component that has just become active.</summary>
        internal static void Awaken(GameObject root)
        {
            if (loading || !root.activeInHierarchy) return;
            foreach (var b in root.components.OfType<MonoBehaviour>().Where(b => !b.live).ToList())
            {
                b.live = true;
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (b.enabled) Call(b, "OnEnable");
            }
            foreach (var child in root.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) Awaken(child.gameObject);
            }
        }

        internal static void Sleep(GameObject root)
        {
            // No OnDisable is sent when components stop being live in this stub; Unity calls
            // OnDisable.
            foreach (var b in root.components.OfType<MonoBehaviour>())
            {
                b.live = false;
                routines.RemoveAll(r => r.owner == b);
            }
            foreach (var child in root.transform.children) Sleep(child.gameObject);
        }

        internal static void DestroyAtEndOfFrame(Object o) { destroys.Add(o); }

        static void DestroyNow(Object o)
        {
            // Destroyed components get no OnDestroy or OnDisable in this stub, unlike Unity, which
            // calls both.
            if (o.destroyed) return;
            o.destroyed = true;
            if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                return;
            }
            var g = (GameObject)o;
            foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
            foreach (var comp in g.components) comp.destroyed = true;
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            all.Remove(g);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new Pending { owner = owner, method = method, due = Time.time + time });
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Resume(new List<Routine> { r });
        }

        static void Resume(List<Routine> due)
        {
            foreach (var r in due)
            {
                if (r.owner.destroyed || !routines.Contains(r)) { routines.Remove(r); continue; }
                bool more = false;
                Guard(() => more = r.body.MoveNext());
                if (!more) { routines.Remove(r); continue; }
                r.endOfFrame = r.body.Current is WaitForEndOfFrame;
                // Any yield other than WaitForSeconds or WaitForEndOfFrame waits one frame here, a
                // yielded coroutine included, and WaitForSeconds ignores timeScale. Unity waits
                // for a yielded coroutine to finish and scales WaitForSeconds.
                r.wakeAt = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : Time.deltaTime);
            }
        }

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        /// <summary>Calls a method by name with no arguments, as the engine sends its messages.</summary>
        internal static void Call(MonoBehaviour target, string name)
        {
            var key = new KeyValuePair<Type, string>(target.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = target.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = m;
            }
            if (m != null) Guard(() => m.Invoke(target, null));
        }

        /// <summary>An exception in one script is logged and the frame goes on, as in the engine.</summary>
        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError((e as TargetInvocationException)?.InnerException ?? e); }
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Input
    {
        static bool held, down, up;

        /// <summary>
        /// The setter exists only in this stub; Unity's mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// Only button 0 ever reads as pressed in this stub; Unity also tracks buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        /// <summary>Presses or releases the left button; the down/up flags last for the current frame.</summary>
        public static void SetMouseButton(bool pressed)
        {
            if (pressed == held) return;
            held = pressed;
            if (pressed) down = true;
            else up = true;
        }

        internal static void EndFrame() { down = up = false; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }

        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
    }

    /// <summary>Settings kept in a JSON file in the working directory, so they last between runs.</summary>
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.json";
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (System.IO.File.Exists(File))
                    {
                        foreach (var p in JsonDocument.Parse(System.IO.File.ReadAllText(File)).RootElement.EnumerateObject())
                        {
                            values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
                        }
                    }
                }
                return values;
            }
        }

        public static string GetString(string key) { return Values.TryGetValue(key, out var v) && v is string s ? s : string.Empty; }

        public static int GetInt(string key) { return Values.TryGetValue(key, out var v) && v is int i ? i : 0; }

        /// <summary>
        /// Every Set writes the file at once in this stub; Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; Save(); }

        public static void SetInt(string key, int value) { Values[key] = value; Save(); }

        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save() { System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values)); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static readonly Stopwatch since = Stopwatch.StartNew();
        static NetworkReachability reachability;
        static long checkedAt = -1;

        /// <summary>Reachable while the machine has a network interface up besides loopback (looked up once a second).</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                if (checkedAt < 0 || since.ElapsedMilliseconds - checkedAt > 1000)
                {
                    checkedAt = since.ElapsedMilliseconds;
                    reachability = NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
                        && n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                        ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                }
                return reachability;
            }
        }

        /// <summary>No browser here: the address is printed.</summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Setting this has no effect in this stub; in Unity it controls whether the screen dims on
        /// mobile devices.
        /// </summary>
        public static int sleepTimeout { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Adds a scene to the build: its index is the order of adding, build makes its objects.</summary>
        public static void AddToBuild(string name, Action build)
        {
            FrameLoop.scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene()
        {
            var i = FrameLoop.activeScene;
            return new Scene { buildIndex = i, name = i < 0 ? null : FrameLoop.scenes[i].Key };
        }

        /// <summary>Loads at the start of the next frame; a scene not in the build is reported and nothing changes.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= FrameLoop.scenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            FrameLoop.pendingScene = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            var i = FrameLoop.scenes.FindIndex(s => s.Key == sceneName);
            if (i < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            FrameLoop.pendingScene = i;
        }
    }
}
