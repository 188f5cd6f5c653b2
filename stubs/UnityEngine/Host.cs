// Stand-in for the Unity engine: the player loop. This is the one host-side class the stand-in adds
// to Unity's surface: the start and the tests drive frames with it, register the prefabs and
// scenes that Unity would load from its build, set the pointer, keys and platform, and read what
// the game asked of the platform (URLs opened, quit) and the exceptions that Unity would have
// logged while carrying on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        internal static double time;
        internal static float deltaTime;
        internal static int frameCount;
        internal static string activeScene = "";
        static bool prevButton;
        internal static bool buttonDown;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();

        /// <summary>Exceptions thrown by game code during messages; Unity logs them and carries on.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();
        /// <summary>URLs passed to Application.OpenURL.</summary>
        public static readonly List<string> openedURLs = new List<string>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;
        /// <summary>What Application.platform answers.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        /// <summary>The pointer in screen pixels, and whether its button is held.</summary>
        public static Vector3 pointer;
        public static bool pointerHeld;

        class Timer { public double due; public Action action; public MonoBehaviour owner; }

        /// <summary>Starts a clean world: no objects, time 0, PlayerPrefs read from the given folder, empty tables.</summary>
        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null) { try { DestroyNow(go); } catch (Exception) { } }
            }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); timers.Clear(); pendingDestroy.Clear();
            assets.Clear(); scenes.Clear(); exceptions.Clear(); openedURLs.Clear(); keysNext.Clear(); keysDown.Clear();
            pendingScene = null; activeScene = ""; quit = false; platform = RuntimePlatform.LinuxPlayer;
            time = 0; deltaTime = 0; frameCount = 0; pointer = Vector3.zero; pointerHeld = prevButton = buttonDown = false;
            AudioListener.volume = 1f;
            AndroidJavaObject.statics.Clear();
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
        }

        /// <summary>Registers a prefab that Resources.Load finds under the path. Build its root inactive, so that
        /// no message reaches it; the asset leaves the scene and its clones start active.</summary>
        public static void AddPrefab(string path, GameObject root)
        {
            objects.RemoveAll(g => g.transform.IsChildOf(root.transform));
            root.isAsset = true;
            root.activeSelf = true;
            assets[path] = root;
        }

        /// <summary>Registers what SceneManager.LoadScene builds for the scene name.</summary>
        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Marks a key as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) { keysNext.Add(key); }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = time + seconds - 1e-6;
            while (time < end) Frame();
        }

        /// <summary>Advances one frame of 1/60 s: Start, Update, Invoke, coroutines, LateUpdate, end of frame,
        /// Destroy, then a requested scene change.</summary>
        public static void Frame()
        {
            frameCount++;
            // deltaTime is fixed at 1/60 s and time grows by exactly that each frame, unlike
            // Unity, where both follow the real time between frames; Run(0.5f) therefore always
            // takes 30 frames.
            deltaTime = 1f / 60f;
            time += deltaTime;
            buttonDown = pointerHeld && !prevButton;
            prevButton = pointerHeld;
            keysDown.Clear();
            keysDown.UnionWith(keysNext);
            keysNext.Clear();

            MonoBehaviour[] snapshot = behaviours.ToArray();
            foreach (MonoBehaviour mb in snapshot)
            {
                if (mb && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    object r = Invoke(mb, "Start", null);
                    if (r is IEnumerator routine && mb) StartCoroutine(mb, routine);
                }
            }
            foreach (MonoBehaviour mb in snapshot) if (mb && mb.started && mb.isActiveAndEnabled) Invoke(mb, "Update", null);

            foreach (Timer t in timers.Where(t => t.due <= time + 1e-6).ToArray())
            {
                timers.Remove(t);
                try { t.action(); } catch (Exception e) { Report(e); }
            }
            ResumeCoroutines(false);
            foreach (MonoBehaviour mb in snapshot) if (mb && mb.started && mb.isActiveAndEnabled) Invoke(mb, "LateUpdate", null);
            ResumeCoroutines(true);

            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            behaviours.RemoveAll(mb => !mb);

            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keep).ToArray()) DestroyNow(go);
                activeScene = name;
                // A name never passed to AddScene still destroys every root not marked keep and
                // becomes activeScene with nothing built, whereas Unity logs an error and leaves
                // the current scene loaded.
                if (scenes.TryGetValue(name, out Action build))
                {
                    try { build(); } catch (Exception e) { Report(e); }
                }
            }
        }

        internal static void LoadScene(string name) { pendingScene = name; }

        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToArray(); }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            exceptions.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static void Later(float delay, Action action, MonoBehaviour owner = null)
        {
            timers.Add(new Timer { due = time + delay, action = action, owner = owner });
        }

        internal static void CancelLater(MonoBehaviour owner)
        {
            timers.RemoveAll(t => t.owner == (object)owner);
        }

        static MethodInfo Find(Type type, string name, int args)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == args) return m;
                }
            }
            return null;
        }

        static object Invoke(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = (arg != null ? Find(mb.GetType(), name, 1) : null) ?? Find(mb.GetType(), name, 0) ?? Find(mb.GetType(), name, 1);
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (Exception e) { Report(e); return null; }
        }

        /// <summary>Calls a method by name on the behaviour, as SendMessage and Invoke do; false when it has none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg)
        {
            if (Find(mb.GetType(), name, 0) == null && Find(mb.GetType(), name, 1) == null) return false;
            object r = Invoke(mb, name, arg);
            if (r is IEnumerator routine) StartCoroutine(mb, routine);
            return true;
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            behaviours.Add(mb);
            Invoke(mb, "Awake", null);
            if (mb && mb.m_enabled && !mb.enabledCalled && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb) { mb.enabledCalled = true; Invoke(mb, "OnEnable", null); }

        internal static void Disable(MonoBehaviour mb) { mb.enabledCalled = false; Invoke(mb, "OnDisable", null); }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (!mb.awoken) Wake(mb);
                else if (mb.m_enabled && !mb.enabledCalled) Enable(mb);
            }
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                if (mb.enabledCalled) Disable(mb);
                StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.isAsset) return;
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                go.transform.AttachParent(null);
            }
            else if (obj is Transform) Report(new InvalidOperationException("Destroying the transform component is not permitted."));
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledCalled) Disable(mb);
                    if (mb.awoken) Invoke(mb, "OnDestroy", null);
                    StopCoroutines(mb);
                    CancelLater(mb);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    Invoke(mb, "OnDestroy", null);
                    StopCoroutines(mb);
                    CancelLater(mb);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            if (!owner.gameObject.activeInHierarchy)
            {
                Report(new InvalidOperationException("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"));
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines) if (co.owner == (object)owner) co.done = true;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingOn = y;
                co.resumeAt = frameCount;
                if (y is WaitForSeconds w) co.resumeAt = time + w.seconds - 1e-6;
                return;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                object y = co.waitingOn;
                bool ready;
                if (y is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (y is WaitForSeconds) ready = time >= co.resumeAt;
                else if (y is Coroutine other) ready = other.done;
                else ready = frameCount > co.resumeAt;
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
