// Stand-in for the Unity engine's player loop (engine runtime): frame loop, life-cycle calls by name, destroy queue, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class EngineLoop
    {
        public static TextWriter Log;
        public static event Action<string> SceneLoaded;
        public static string PendingGuiTap;
        /// A typed line for an IMGUI text field: the field after the label (or button) with that text, or "#N", the N-th field drawn.
        public static (string field, string text)? PendingGuiType;
        /// What IMGUI drew in the last frame: "window T", "label T", "button T", "toggle LABEL: STATE", "field #N LABEL: VALUE".
        public static readonly List<string> GuiShown = new List<string>();
        public static Func<string, string> UrlRewrite = u => u;
        public static bool QuitRequested;
        public static string ResourcesRoot = "Resources";
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "standin-persistent");
        /// Scene names in build order (index = Application.loadedLevel); unknown names are appended.
        public static readonly List<string> Scenes = new List<string>();
        /// Exceptions the loop caught and logged since the last Reset, oldest first (tests fail on them).
        public static readonly List<Exception> Caught = new List<Exception>();

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        internal class InvokeEntry { public MonoBehaviour owner; public string method; public float due, repeat; }
        static readonly List<(Object obj, float due)> s_destroyQueue = new List<(Object, float)>();
        static readonly Queue<Action> s_mainThread = new Queue<Action>();
        static readonly HashSet<KeyCode> s_pressNext = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();
        public static Touch[] Touches = new Touch[0];   // the fingers on the screen this frame (a tap or drag of the host's)
        static (string name, bool additive, AsyncOperation op)? s_pendingScene;
        internal static float s_time, s_unscaledTime, s_deltaTime, s_unscaledDelta, s_timeScale = 1f, s_levelLoadTime;
        internal static int s_frame;
        static long s_clockTicks = DateTime.UtcNow.Ticks;
        /// The engine's clock as a date: the start's time plus the unscaled seconds of every frame run since (a start again goes on counting).
        public static DateTime Now => new DateTime(System.Threading.Interlocked.Read(ref s_clockTicks), DateTimeKind.Utc);
        /// <summary>
        /// Every RunFrame advances time by this fixed step, whatever the wall clock or
        /// Application.targetFrameRate, unlike Unity, whose frame times are measured.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        static int s_mainThreadId = Environment.CurrentManagedThreadId;
        internal static bool OnMainThread => Environment.CurrentManagedThreadId == s_mainThreadId;

        public static void Init(string resourcesRoot, string persistentDataPath)
        {
            s_mainThreadId = Environment.CurrentManagedThreadId;
            ResourceStore.ClearCache();
            PlayerPrefs.Reload();
            ResourcesRoot = resourcesRoot;
            PersistentDataPath = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
        }

        /// Destroys every live object and resets time, queues and the scene (for running several sessions in one process).
        /// After Application.Quit the objects end with the app, as its process does: none gets another call.
        public static void Reset()
        {
            if (QuitRequested) foreach (var go in s_objects) { go.m_destroyed = true; foreach (var c in go.m_components) c.m_destroyed = true; }
            for (int i = 0; i < 5 && s_objects.Count > 0; i++) foreach (var go in SceneObjects()) if (go.m_transform.m_parent == null) DestroyNow(go);
            s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroyQueue.Clear();
            lock (s_mainThread) s_mainThread.Clear();
            s_pendingScene = null; QuitRequested = false; PendingGuiTap = null; PendingGuiType = null; GuiShown.Clear();
            lock (Caught) Caught.Clear();
            Touches = new Touch[0];
            s_time = s_unscaledTime = s_levelLoadTime = 0; s_frame = 0; s_timeScale = 1f;
            Application.s_level = 0; Application.s_levelName = "";
        }

        public static IEnumerable<GameObject> AllObjects() => SceneObjects();
        internal static IEnumerable<GameObject> SceneObjects() { foreach (var go in s_objects.ToArray()) if (!go.m_destroyed) yield return go; }
        internal static int RootIndex(Transform t) { int i = 0; foreach (var go in s_objects) { if (go.m_transform == t) return i; if (go.m_transform.m_parent == null) i++; } return -1; }
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_components.ToArray()) if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        public static void PressKey(KeyCode key) { lock (s_pressNext) s_pressNext.Add(key); }
        /// Runs an action on the engine thread at the start of the next frame (thread-safe).
        public static void Post(Action a) { lock (s_mainThread) s_mainThread.Enqueue(a); }
        /// Sends a message (e.g. OnApplicationPause) to every live behaviour.
        public static void SendToAll(string method, object arg = null)
        {
            foreach (var mb in s_behaviours.ToArray()) if (!mb.m_destroyed && mb.m_go.activeInHierarchy) Lifecycle.Call(mb, method, arg);
        }

        public static void RunFrame()
        {
            s_mainThreadId = Environment.CurrentManagedThreadId;
            s_frame++;
            GuiShown.Clear();
            s_unscaledDelta = FrameTime; s_deltaTime = FrameTime * s_timeScale;
            s_unscaledTime += s_unscaledDelta; s_time += s_deltaTime;
            System.Threading.Interlocked.Add(ref s_clockTicks, TimeSpan.FromSeconds(FrameTime).Ticks);
            s_keysUp.Clear(); s_keysUp.UnionWith(s_keysDown); s_keysDown.Clear();
            lock (s_pressNext) { s_keysDown.UnionWith(s_pressNext); s_keysUp.ExceptWith(s_pressNext); s_pressNext.Clear(); }
            while (true) { Action a; lock (s_mainThread) { if (s_mainThread.Count == 0) break; a = s_mainThread.Dequeue(); } Guard(a); }

            foreach (var mb in s_behaviours.ToArray())
                if (!mb.m_started && Live(mb)) { mb.m_started = true; Lifecycle.Call(mb, "Start"); }
            // FixedUpdate runs exactly once per frame, while Unity runs it zero or more times per
            // frame according to Time.fixedDeltaTime, which nothing here reads.
            Each("FixedUpdate");
            TickCoroutines(2);
            Each("Update");
            Animator.FireDueEvents();
            Animation.Tick();
            foreach (var e in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(e) || s_time < e.due) continue;
                if (e.owner.m_destroyed) { s_invokes.Remove(e); continue; }
                if (e.repeat >= 0) e.due += Math.Max(e.repeat, 0.0001f); else s_invokes.Remove(e);
                if (Lifecycle.FindMethod(e.owner.GetType(), e.method, 0) == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                else Lifecycle.Call(e.owner, e.method);
            }
            TickCoroutines(0);
            Each("LateUpdate");
            // OnGUI is called once per frame with only a Repaint event, where Unity also calls it
            // for layout and input events.
            Event.s_current = new Event { type = EventType.Repaint };
            Each("OnGUI");
            TickCoroutines(1);
            s_coroutines.RemoveAll(c => c.done);
            foreach (var d in s_destroyQueue.ToArray())
                if (d.due <= s_time) { s_destroyQueue.Remove(d); DestroyNow(d.obj); }
            if (s_pendingScene is { } p) { s_pendingScene = null; DoLoadScene(p.name, p.additive, p.op); }
            Touches = Array.FindAll(Touches, t => t.phase != TouchPhase.Ended);   // a lifted finger is gone after its frame
        }

        static bool Live(MonoBehaviour mb) => !mb.m_destroyed && mb.m_enabled && mb.m_go.activeInHierarchy;
        static void Each(string method)
        {
            foreach (var mb in s_behaviours.ToArray())
                if (Live(mb) && (mb.m_started || method == "OnGUI") && Lifecycle.HasMethod(mb.GetType(), method))
                {
                    if (method == "OnGUI") GUI.RunOnGUI(() => Lifecycle.Call(mb, method)); else Lifecycle.Call(mb, method);
                }
        }
        static void TickCoroutines(int phase) { foreach (var c in s_coroutines.ToArray()) c.Tick(phase); }

        internal static void Guard(Action a) { try { a(); } catch (Exception e) { ReportException(e); } }
        internal static void ReportException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.Error.WriteLine("[error] " + e);
            lock (Caught) Caught.Add(e);
            Application.RaiseLog(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
        }

        // destroy
        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj.m_destroyQueued && t <= 0) return;
            obj.m_destroyQueued = true;
            s_destroyQueue.Add((obj, s_time + t));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var all = new List<Transform>(go.m_transform.AllDescendants(true));
                    foreach (var t in all) foreach (var c in t.m_go.m_components.ToArray()) if (c is MonoBehaviour mb && mb.m_enableCalled) { mb.m_enableCalled = false; Lifecycle.Call(mb, "OnDisable"); }
                    foreach (var t in all) foreach (var c in t.m_go.m_components.ToArray()) if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) Lifecycle.Call(mb, "OnDestroy");
                    go.m_transform.m_parent?.m_children.Remove(go.m_transform);
                    go.m_transform.m_parent = null;
                    foreach (var t in all)
                    {
                        foreach (var c in t.m_go.m_components) KillComponent(c);
                        t.m_go.m_destroyed = true;
                        s_objects.Remove(t.m_go);
                    }
                    break;
                case Transform tr: Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead."); break;
                case Component c:
                    if (c is MonoBehaviour m)
                    {
                        if (m.m_enableCalled) { m.m_enableCalled = false; Lifecycle.Call(m, "OnDisable"); }
                        if (m.m_awoken) Lifecycle.Call(m, "OnDestroy");
                    }
                    c.m_go?.m_components.Remove(c);
                    KillComponent(c);
                    break;
                case ScriptableObject so: Lifecycle.Call(so, "OnDisable"); Lifecycle.Call(so, "OnDestroy"); obj.m_destroyed = true; break;
                default: obj.m_destroyed = true; break;
            }
        }
        static void KillComponent(Component c)
        {
            c.m_destroyed = true;
            if (c is MonoBehaviour mb)
            {
                s_behaviours.Remove(mb);
                s_invokes.RemoveAll(e => e.owner == mb);
                foreach (var co in s_coroutines) if (co.owner == mb) co.done = true;
            }
        }

        // scenes
        internal static int SceneIndex(string name) { int i = Scenes.IndexOf(name); if (i < 0) { Scenes.Add(name); i = Scenes.Count - 1; } return i; }
        internal static AsyncOperation RequestScene(string name, bool additive)
        {
            var op = new AsyncOperation();
            s_pendingScene = (name, additive, op);
            return op;
        }
        static void DoLoadScene(string name, bool additive, AsyncOperation op)
        {
            int index = SceneIndex(name);
            if (!additive)
            {
                foreach (var go in SceneObjects()) if (go.m_transform.m_parent == null && !go.m_dontDestroy && !go.m_destroyed) DestroyNow(go);
                s_destroyQueue.RemoveAll(d => d.obj.m_destroyed);
                Application.s_level = index; Application.s_levelName = name;
                s_levelLoadTime = s_time;
            }
            // A scene holds only the script objects its code looks up: the root's children of
            // Resources/StandIn/Scenes/<name>, when that file exists; otherwise it loads empty.
            if (Resources.Load("StandIn/Scenes/" + name) is GameObject scene)
            {
                var holder = UnityEngine.Object.Instantiate(scene);
                var roots = new List<Transform>(); foreach (Transform t in holder.transform) roots.Add(t);
                foreach (var t in roots) t.SetParent(null);
                DestroyNow(holder);
            }
            op.m_done = true;
            SendToAll("OnLevelWasLoaded", index);
            SceneLoaded?.Invoke(name);
        }
    }

    /// Life-cycle plumbing shared by the object model (type lookup, calls by name, activation).
    public static class Lifecycle
    {
        internal static int s_suspend, s_building;
        internal static bool Suspended => s_suspend > 0;
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        public static Type FindType(string name) => FindType(name, true);
        public static Type FindType(string name, bool throwIfMissing)
        {
            if (name == null) return null;
            lock (s_types)
            {
                if (s_types.TryGetValue(name, out var t)) return t;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (asm.IsDynamic) continue;
                    t = asm.GetType(name, false);
                    if (t != null) break;
                }
                var engine = typeof(Object).Assembly;
                var asms = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
                asms.RemoveAll(a => a.IsDynamic);
                asms.Sort((a, b) => Rank(a).CompareTo(Rank(b)));
                int Rank(Assembly a) => a == engine ? 1 : Array.Exists(a.GetReferencedAssemblies(), r => r.Name == engine.GetName().Name) ? 0 : 2;
                if (t == null)
                    foreach (var asm in asms)
                    {
                        Type[] types; try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                        foreach (var x in types) if (x != null && x.Name == name && !x.IsNested) { t = x; break; }
                        if (t != null) break;
                    }
                if (t == null && throwIfMissing) throw new TypeLoadException("Stand-in engine: type '" + name + "' not found");
                if (t != null) s_types[name] = t;
                return t;
            }
        }

        // most derived method of that name (any visibility) declared below the engine base classes; argc 0/1 (1 also accepts a 0-arg method)
        public static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            lock (s_methods)
            {
                if (s_methods.TryGetValue(key, out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                {
                    MethodInfo zero = null, one = null;
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                        int n = mi.GetParameters().Length;
                        if (n == 0) zero = mi; else if (n == 1) one = mi;
                    }
                    m = argc == 1 ? one ?? zero : zero;
                    if (m != null) break;
                }
                s_methods[key] = m;
                return m;
            }
        }
        internal static bool HasMethod(Type type, string name) => FindMethod(type, name, 0) != null;

        /// Calls a method by name on obj (as the engine does); returns its result, exceptions are reported and swallowed.
        public static object Call(object obj, string name, object arg = null) => CallFound(obj, FindMethod(obj.GetType(), name, arg == null ? 0 : 1), arg);
        static object CallFound(object obj, MethodInfo m, object arg)
        {
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1) args = new[] { arg == null ? DefaultOf(ps[0].ParameterType) : Coerce(arg, ps[0].ParameterType) };
                var r = m.Invoke(obj, args);
                // Any called method that returns an IEnumerator is started as a coroutine, where
                // Unity does this only for some messages such as Start.
                if (r is IEnumerator e && obj is MonoBehaviour mb && mb.m_go != null && mb.m_go.activeInHierarchy) mb.StartCoroutine(e);
                return r;
            }
            catch (Exception e) { EngineLoop.ReportException(e); return null; }
        }
        static object DefaultOf(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;
        static object Coerce(object v, Type t)
        {
            if (t.IsInstanceOfType(v)) return v;
            try { return t.IsEnum ? Enum.ToObject(t, v) : Convert.ChangeType(v, t); } catch { return v; }
        }
        internal static bool Send(GameObject go, string method, object value)
        {
            bool got = false;
            foreach (var c in go.m_components.ToArray())
            {
                if (c.m_destroyed || !(c is MonoBehaviour)) continue;
                var m = FindMethod(c.GetType(), method, value == null ? 0 : 1) ?? (value == null ? FindMethod(c.GetType(), method, 1) : null);
                if (m == null) continue;
                got = true;
                CallFound(c, m, value);
            }
            return got;
        }

        internal static void InitGameObject(GameObject go)
        {
            var t = new Transform { m_go = go };
            go.m_transform = t;
            go.m_components.Add(t);
            go.m_inScene = s_building == 0;
            if (go.m_inScene) EngineLoop.s_objects.Add(go);
        }
        internal static void SetInScene(Transform root, bool inScene)
        {
            foreach (var t in root.AllDescendants(true))
            {
                if (t.m_go.m_inScene == inScene) continue;
                t.m_go.m_inScene = inScene;
                if (inScene) EngineLoop.s_objects.Add(t.m_go); else EngineLoop.s_objects.Remove(t.m_go);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: cannot add '" + type + "'"); return null; }
            if (typeof(Transform).IsAssignableFrom(type) && go.m_transform != null) return go.m_transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req);
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) when (e.InnerException != null) { throw e.InnerException; }
            c.m_go = go;
            go.m_components.Add(c);
            if (c is MonoBehaviour mb && go.m_inScene && !Suspended && go.activeInHierarchy) Wake(mb);
            return c;
        }
        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                EngineLoop.s_behaviours.Add(mb);
                Call(mb, "Awake");
            }
            if (mb.m_enabled && !mb.m_enableCalled && !mb.m_destroyed && mb.m_go.activeInHierarchy) { mb.m_enableCalled = true; Call(mb, "OnEnable"); }
        }
        internal static void Activate(GameObject go)
        {
            if (Suspended || !go.m_inScene) return;
            foreach (var t in new List<Transform>(go.m_transform.AllDescendants(false)))
                foreach (var c in t.m_go.m_components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_destroyed && t.m_go.activeInHierarchy) Wake(mb);
        }
        internal static void Deactivate(GameObject go)
        {
            if (Suspended) return;
            foreach (var t in new List<Transform>(go.m_transform.AllDescendants(true)))
                foreach (var c in t.m_go.m_components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_destroyed)
                    {
                        foreach (var co in EngineLoop.s_coroutines) if (co.owner == mb) co.done = true;
                        if (mb.m_enableCalled) { mb.m_enableCalled = false; Call(mb, "OnDisable"); }
                    }
        }
    }
}
