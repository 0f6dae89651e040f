// Part of the stand-in for the Unity engine: the scene's objects, the script life cycle and the frame loop.
// `Engine` is not a Unity type: it is the handle that the host (and the tests) use to run the loop, as the Unity player would.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Runs Unity's script life cycle over the registered objects, one Step per frame.
    /// RefreshBehaviour sends Awake, OnEnable and OnDisable as activation changes and queues Start,
    /// which RunStarts sends just before Update and again before LateUpdate, so behaviours made
    /// during Update still start in that frame. Destroy only records a due time; DestroyNow runs at
    /// the end of the frame and sends OnDisable then OnDestroy. Console lines come from Run's
    /// reader thread or Command and are read at the start of each Step, and a `wait` holds back
    /// every later line until its time has passed.
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<Behaviour> s_StartQueue = new List<Behaviour>();
        static readonly List<Component> s_Ticking = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        static readonly Dictionary<Type, bool> s_TicksCache = new Dictionary<Type, bool>();
        internal static bool s_BuildingAsset;
        internal static bool s_Building;
        static float s_FixedAccumulator;

        /// <summary>Commands the console understands besides key, button, axis, gui, wait and quit (the host adds its own).</summary>
        public static readonly Dictionary<string, Action<string>> ConsoleCommands = new Dictionary<string, Action<string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Runs at the start of every frame (the networking stand-ins pump their sockets here).</summary>
        public static event Action FrameStart;

        static readonly ConcurrentQueue<string> s_Input = new ConcurrentQueue<string>();
        static readonly Queue<string> s_Pending = new Queue<string>();
        static float s_WaitUntil;
        static volatile bool s_EndOfInput;

        internal static bool s_Quit;
        public static bool QuitRequested { get { return s_Quit; } }

        /// <summary>Forgets every object and timer: a fresh world (used between tests).</summary>
        public static void Reset()
        {
            foreach (GameObject g in s_Objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            s_Objects.Clear(); s_Behaviours.Clear(); s_StartQueue.Clear(); s_Ticking.Clear(); s_DestroyQueue.Clear();
            Coroutines.Reset();
            LevelLoader.Reset();
            Resources.UnloadAll();
            Input.Reset();
            Time.Reset();
            s_Pending.Clear();
            while (s_Input.TryDequeue(out _)) { }
            s_Quit = false; s_WaitUntil = 0f; s_FixedAccumulator = 0f;
        }

        // ---------------------------------------------------------------- objects
        internal static void Register(GameObject go) { s_Objects.Add(go); }
        internal static List<GameObject> SceneObjects() { return s_Objects.FindAll(g => !g.m_Destroyed); }
        internal static void RootChanged(GameObject go, bool isRoot) { }

        internal static Type FindType(string name)
        {
            Type t;
            if (string.IsNullOrEmpty(name)) return null;
            if (s_Types.TryGetValue(name, out t)) return t;
            try { foreach (AssemblyName r in Assembly.Load("Program").GetReferencedAssemblies()) Assembly.Load(r); } catch (Exception) { }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(name, false);
                if (t != null) break;
            }
            if (t == null)
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
                    t = Array.Find(types, x => x.Name == name && typeof(Object).IsAssignableFrom(x));
                    if (t != null) break;
                }
            s_Types[name] = t;
            return t;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject g in s_Objects)
                {
                    if (g.m_Destroyed || g.transform.parent != null || g.name != parts[0]) continue;
                    Transform t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return s_Objects.Find(g => !g.m_Destroyed && g.name == name && g.activeInHierarchy);
        }

        internal static List<Object> FindObjects(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject g in s_Objects)
            {
                if (g.m_Destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) { result.Add(g); continue; }
                foreach (Component c in g.m_Components) if (type.IsInstanceOfType(c)) result.Add(c);
            }
            return result;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null) { Debug.LogError("AddComponent: unknown type"); return null; }
            if (type == typeof(Transform)) return go.transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && go.GetComponent(needed) == null) AddComponent(go, needed);
            Component c = CreateComponent(go, type);
            if (c is Behaviour b) RefreshBehaviour(b);
            return c;
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (go.m_IsAsset) return c;
            if (c is Behaviour b) s_Behaviours.Add(b);
            bool ticks;
            if (!s_TicksCache.TryGetValue(type, out ticks))
                s_TicksCache[type] = ticks = type.GetMethod("EngineUpdate", BindingFlags.Instance | BindingFlags.NonPublic).DeclaringType != typeof(Component);
            if (ticks) s_Ticking.Add(c);
            return c;
        }

        // ---------------------------------------------------------------- life cycle
        internal static void RefreshActivation(GameObject go)
        {
            if (go.m_IsAsset || go.m_Destroyed || s_Building) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is Behaviour b) RefreshBehaviour(b);
            foreach (Transform child in go.transform.m_Children.ToArray()) RefreshActivation(child.gameObject);
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if (go == null || go.m_IsAsset || b.m_Destroyed || s_Building) return;
            bool active = go.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Messages.Call(b, "Awake", null);
                active = go.activeInHierarchy && !b.m_Destroyed;
            }
            bool enable = active && b.enabled;
            if (enable && !b.m_EnableCalled)
            {
                b.m_EnableCalled = true;
                if (!b.m_Started && !s_StartQueue.Contains(b)) s_StartQueue.Add(b);
                Messages.Call(b, "OnEnable", null);
            }
            else if (!enable && b.m_EnableCalled)
            {
                b.m_EnableCalled = false;
                Messages.Call(b, "OnDisable", null);
            }
            if (!active && b is MonoBehaviour mb) Coroutines.Stop(mb, c => true);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if ((object)obj == null) return;
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                List<Transform> tree = new List<Transform>(go.transform.GetComponentsInChildren<Transform>(true));
                foreach (Transform t in tree)
                    foreach (Component c in t.gameObject.m_Components.ToArray())
                        if (c is Behaviour b && b.m_EnableCalled) { b.m_EnableCalled = false; Messages.Call(b, "OnDisable", null); }
                foreach (Transform t in tree)
                    foreach (Component c in t.gameObject.m_Components.ToArray())
                        if (c is Behaviour b && b.m_Awoken) Messages.Call(b, "OnDestroy", null);
                if (go.transform.parent != null) go.transform.parent.m_Children.Remove(go.transform);
                foreach (Transform t in tree)
                {
                    foreach (Component c in t.gameObject.m_Components) Forget(c);
                    t.gameObject.m_Destroyed = true;
                    s_Objects.Remove(t.gameObject);
                }
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                if (comp is Behaviour b)
                {
                    if (b.m_EnableCalled) { b.m_EnableCalled = false; Messages.Call(b, "OnDisable", null); }
                    if (b.m_Awoken) Messages.Call(b, "OnDestroy", null);
                }
                comp.m_GameObject?.m_Components.Remove(comp);
                Forget(comp);
            }
            else obj.m_Destroyed = true;
        }

        static void Forget(Component c)
        {
            c.m_Destroyed = true;
            if (c is Behaviour b) { s_Behaviours.Remove(b); s_StartQueue.Remove(b); }
            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            s_Ticking.Remove(c);
        }

        // ---------------------------------------------------------------- frame loop
        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Step(float deltaTime = 1f / 30f)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            FrameStart?.Invoke();
            RunCommands();

            s_FixedAccumulator += Time.deltaTime;
            while (s_FixedAccumulator >= Time.fixedDeltaTime)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                ForEachBehaviour("FixedUpdate");
                Coroutines.Tick(Coroutines.Phase.Fixed);
            }
            Physics.CheckTriggers();

            // Start comes after the fixed steps here, so a behaviour queued in this frame misses
            // this frame's FixedUpdate; Unity calls Start before the first FixedUpdate.
            RunStarts();
            ForEachBehaviour("Update");
            foreach (Component c in s_Ticking.ToArray())
                if (!c.m_Destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) c.EngineUpdate();
            Coroutines.Tick(Coroutines.Phase.Update);
            RunStarts();
            ForEachBehaviour("LateUpdate");
            GUI.BeginFrame();
            ForEachBehaviour("OnGUI");
            GUI.EndFrame();
            Coroutines.Tick(Coroutines.Phase.EndOfFrame);

            foreach (var pair in s_DestroyQueue.ToArray())
                if (pair.Value <= Time.time) { s_DestroyQueue.Remove(pair); DestroyNow(pair.Key); }
            LevelLoader.RunPending();
            Input.EndFrame();
        }

        static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                Behaviour[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (Behaviour b in batch)
                {
                    if (b.m_Destroyed || b.m_Started || !b.isActiveAndEnabled) continue;
                    b.m_Started = true;
                    Messages.Call(b, "Start", null);
                }
            }
        }

        static void ForEachBehaviour(string method)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Started || b.m_Destroyed || !(b is MonoBehaviour) || !b.isActiveAndEnabled) continue;
                if (Messages.Find(b.GetType(), method, false) != null) Messages.Call(b, method, null);
            }
        }

        /// <summary>Runs frames until `Application.Quit`, `quit`, or the end of the console input.</summary>
        public static void Run(TextReader console, float framesPerSecond = 30f)
        {
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = console.ReadLine()) != null) s_Input.Enqueue(line);
                s_EndOfInput = true;
            }) { IsBackground = true };
            reader.Start();
            var clock = System.Diagnostics.Stopwatch.StartNew();
            double last = 0, frame = 1.0 / framesPerSecond;
            while (!s_Quit)
            {
                double now = clock.Elapsed.TotalSeconds;
                Step((float)Math.Min(now - last, 0.25));
                last = now;
                if (s_EndOfInput && s_Input.IsEmpty && s_Pending.Count == 0 && Time.time >= s_WaitUntil) break;
                double rest = frame - (clock.Elapsed.TotalSeconds - now);
                if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
        }

        /// <summary>Queues a console command; it runs at the start of the next frame.</summary>
        public static void Command(string line) { s_Input.Enqueue(line); }

        /// <summary>The path that Resources.Load loaded an asset from, or null (what a network layer names a prefab by).</summary>
        public static string ResourcePath(Object asset) { return Resources.PathOf(asset); }

        /// <summary>What the last IMGUI pass drew, in order: label text, [button] and |text field|.</summary>
        public static string[] GUIDrawn() { return GUI.s_Drawn.ToArray(); }

        static void RunCommands()
        {
            string line;
            while (s_Input.TryDequeue(out line)) s_Pending.Enqueue(line);
            while (s_Pending.Count > 0 && Time.time >= s_WaitUntil)
            {
                line = s_Pending.Dequeue().Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] parts = line.Split(new[] { ' ' }, 2);
                string verb = parts[0].ToLowerInvariant(), arg = parts.Length > 1 ? parts[1].Trim() : "";
                switch (verb)
                {
                    case "key": Input.PressKey(arg); break;
                    case "button": Input.PressButton(arg); break;
                    case "axis":
                        string[] a = arg.Split(' ');
                        Input.SetAxis(a[0], a.Length > 1 ? float.Parse(a[1], CultureInfo.InvariantCulture) : 0f);
                        break;
                    case "gui": GUI.Click(arg); break;
                    case "wait": s_WaitUntil = Time.time + float.Parse(arg, CultureInfo.InvariantCulture); break;
                    case "quit": s_Quit = true; break;
                    default:
                        Action<string> cmd;
                        if (ConsoleCommands.TryGetValue(verb, out cmd)) cmd(arg);
                        else Debug.LogWarning("Unknown command: " + line);
                        break;
                }
            }
        }
    }
}
