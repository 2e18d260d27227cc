// Stand-in for Unity's engine: the frame loop, scenes, time, player prefs and the other services the
// scripts call, and Host, the small part a host program drives in Unity's place.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    static class Engine
    {
        internal class Invoke
        {
            public MonoBehaviour owner;
            public string method;
            public float next;
            public float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int pendingLevel = -1;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double last;

        internal static List<GameObject> SceneObjects()
        {
            return objects.FindAll(go => !go.prefab);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        internal static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m != null)
            {
                Call(b, m, null);
            }
        }

        /// <summary>
        /// As in Unity, an exception in a script is logged and the frame goes on.
        /// </summary>
        internal static void Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        static void LogException(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        }

        /// <summary>
        /// Awake for behaviours not yet awake, and OnEnable for those, or for all when the object has
        /// just become active.
        /// </summary>
        internal static void Wake(GameObject go, bool activated)
        {
            if (!go || go.prefab || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b)
                {
                    bool fresh = !b.awoken;
                    if (fresh)
                    {
                        b.awoken = true;
                        b.Awaken();
                    }
                    if ((fresh || activated) && b.enabled && go.activeInHierarchy)
                    {
                        b.OnEnabled();
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Wake(child.gameObject, activated);
            }
        }

        internal static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            coroutines.Remove(c);
            if (more)
            {
                // Only WaitForSeconds delays a step. Any other yielded value, such as a nested
                // IEnumerator, a Coroutine or WaitForEndOfFrame, resumes on the next frame. In
                // Unity, a yielded coroutine is waited on until it finishes.
                c.resume = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
                coroutines.Add(c);
            }
        }

        /// <summary>
        /// Neither OnDisable nor OnDestroy is called on the behaviours removed here, including
        /// those cleared by a scene load. Unity calls both.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (!o)
            {
                return;
            }
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                go.components.ForEach(c => c.destroyed = true);
                go.transform.SetParent(null);
                objects.Remove(go);
            }
            else
            {
                ((Component)o).gameObject.components.Remove((Component)o);
            }
            o.destroyed = true;
        }

        static IEnumerable<GameObject> Roots()
        {
            return SceneObjects().Where(go => go.transform.parent == null);
        }

        /// <summary>
        /// One frame: Awake and Start for new behaviours, Update, coroutines, invokes, destroys, then
        /// a requested scene load. Frames are paced to about 60 a second of real time.
        /// </summary>
        internal static void Frame()
        {
            double wait = last + 1.0 / 60 - clock.Elapsed.TotalSeconds;
            if (wait > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            double now = clock.Elapsed.TotalSeconds;
            // Each frame's real step is capped at 0.05 s. Unity's default maximumDeltaTime is a
            // third of a second, so after a stall game time here falls further behind real time
            // than in Unity.
            float real = (float)Math.Min(now - last, 0.05);
            last = now;
            Time.unscaledTime += real;
            Time.deltaTime = real * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            foreach (GameObject go in Roots())
            {
                Wake(go, false);
            }
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (b && !b.started && b.awoken && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (b && b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    Call(b, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                }
                else if (c.frame < Time.frameCount && Time.time >= c.resume && coroutines.Contains(c))
                {
                    Step(c);
                }
            }
            foreach (Invoke i in invokes.ToArray())
            {
                if (!i.owner)
                {
                    invokes.Remove(i);
                }
                else if (Time.time >= i.next)
                {
                    i.next += i.rate;
                    Call(i.owner, i.method);
                }
            }
            foreach (var d in destroys.ToArray())
            {
                if (d.at <= Time.time)
                {
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
            }
            if (pendingLevel >= 0)
            {
                Application.loadedLevel = pendingLevel;
                pendingLevel = -1;
                foreach (GameObject go in Roots().Where(go => !go.kept).ToList())
                {
                    DestroyNow(go);
                }
                destroys.RemoveAll(d => !d.obj);
                scenes[Application.loadedLevel]();
                foreach (GameObject go in Roots())
                {
                    Wake(go, false);
                }
            }
        }
    }

    /// <summary>
    /// What the host program does in Unity's place: builds scenes, marks prefabs, runs frames.
    /// </summary>
    public static class Host
    {
        public static void Scene(int index, Action build)
        {
            Engine.scenes[index] = build;
        }

        /// <summary>
        /// A prefab stays out of the scene: not updated, not found, kept across loads, and loaded
        /// by name through Resources.
        /// </summary>
        public static void Prefab(GameObject go)
        {
            go.prefab = true;
            foreach (Transform child in go.transform.children)
            {
                Prefab(child.gameObject);
            }
        }

        public static void Frame()
        {
            Engine.Frame();
        }

        /// <summary>
        /// Runs frames until the condition holds or the given game time has passed (real time while
        /// the game is paused). Tells whether the condition holds.
        /// </summary>
        public static bool RunUntil(Func<bool> done, float seconds)
        {
            float start = Time.time, unscaledStart = Time.unscaledTime;
            while (!done())
            {
                if (Time.time - start >= seconds || (Time.timeScale == 0 && Time.unscaledTime - unscaledStart >= seconds))
                {
                    return false;
                }
                Engine.Frame();
            }
            return true;
        }

        public static void Run(float seconds)
        {
            RunUntil(() => false, seconds);
        }

        public static void Prefs(string file)
        {
            PlayerPrefs.Open(file);
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(int index)
        {
            Engine.pendingLevel = index;
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Engine.objects.FirstOrDefault(go => go.prefab && go.transform.parent == null && go.name == path) as T;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    /// <summary>
    /// Kept in a file whose path the host sets, one "i|s TAB key TAB value" line a key.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        internal static void Open(string file)
        {
            path = file;
            values.Clear();
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] parts = line.Split('\t', 3);
                    values[parts[1]] = parts[0] == "i" ? int.Parse(parts[2]) : parts[2];
                }
            }
        }

        /// <summary>
        /// Every SetInt and SetString rewrites the whole file at once. Unity keeps changes in
        /// memory until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        static void Save()
        {
            if (path != null)
            {
                File.WriteAllLines(path, values.Select(kv => (kv.Value is int ? "i" : "s") + "\t" + kv.Key + "\t" + kv.Value));
            }
        }

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : 0;
        }

        public static string GetString(string key)
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : "";
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Draws nothing. In Unity the ray shows only in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    /// <summary>
    /// There is no physics world: a ray finds nothing. The host plays collisions and triggers.
    /// </summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return false;
        }
    }
}
