// Stand-in for the Unity engine's host side: the object registry, scenes, prefabs, the frame loop
// and the script lifecycle. Only the player and the tests call Engine.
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
        public static TextWriter Out = Console.Out;
        public static bool quitRequested;
        // Exceptions thrown by scripts (reported to stderr and swallowed, as Unity does).
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
        internal static double time;
        internal static int frameCount;
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Stack<List<MonoBehaviour>> scopes = new Stack<List<MonoBehaviour>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int pendingLevel = -1;

        public static IEnumerable<GameObject> Objects { get { return all.ToArray(); } }

        public static void Reset(string persistentDataPath)
        {
            foreach (GameObject go in Roots()) DestroyNow(go);
            all.Clear();
            running.Clear();
            scopes.Clear();
            scenes.Clear();
            prefabs.Clear();
            keysDown.Clear();
            keysNext.Clear();
            quitRequested = false;
            time = 0;
            frameCount = 0;
            pendingLevel = -1;
            Time.deltaTime = 0;
            Screen.orientation = ScreenOrientation.Portrait;
            Input.deviceOrientation = DeviceOrientation.Portrait;
            Application.bundleIdentifier = "com.example.solitaire";
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Load();
            Localization.Reset();
            Errors.Clear();
        }

        public static void RegisterScene(int index, Action build) { scenes[index] = build; }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabs[path] = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false) { prefab = build };
        }

        // Destroys all but the DontDestroyOnLoad roots, then builds the scene in a load scope.
        public static void LoadScene(int index)
        {
            Action build;
            if (!scenes.TryGetValue(index, out build)) throw new ArgumentException("Scene " + index + " is not registered");
            foreach (GameObject go in Roots()) if (!go.keep) DestroyNow(go);
            Load(() => { build(); return null; });
        }

        // Application.LoadLevel: at the end of this frame, or of the next one when called between frames.
        internal static void RequestLoad(int index) { pendingLevel = index; }

        public static void Frame()
        {
            frameCount++;
            // Each frame advances exactly 1/30 s, so Run(1) is 30 frames and WaitForSeconds(0.5f)
            // resumes 15 frames after the yield; Unity's deltaTime follows real frame time.
            Time.deltaTime = 1f / 30;
            time += Time.deltaTime;
            keysDown = keysNext;
            keysNext = new HashSet<KeyCode>();
            MonoBehaviour[] scripts = Scripts();
            foreach (MonoBehaviour mb in scripts)
            {
                if (!Live(mb) || !mb.awoken || !mb.enabled || mb.started) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
            }
            // Only Start and Update are called here; LateUpdate and FixedUpdate, which Unity also
            // calls, never run.
            foreach (MonoBehaviour mb in scripts)
                if (Live(mb) && mb.enabled && mb.started) Call(mb, "Update");
            foreach (Coroutine c in running.ToArray())
                if (!c.done && Ready(c)) Step(c);
            running.RemoveAll(c => c.done);
            keysDown.Clear();
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadScene(level);
            }
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds * 30 - 1e-4); n > 0; n--) Frame();
        }

        public static void PressKey(KeyCode key) { keysNext.Add(key); }

        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // "a/b/c" walks names from a root down (active or not); a plain name finds the first
        // active object of that name, breadth-first.
        public static GameObject Find(string nameOrPath)
        {
            if (nameOrPath.Contains('/'))
            {
                string[] parts = nameOrPath.Trim('/').Split('/');
                foreach (GameObject root in Roots())
                {
                    GameObject found = Walk(root.transform, parts, 0);
                    if (found != null) return found;
                }
                return null;
            }
            Queue<Transform> queue = new Queue<Transform>(Roots().Select(g => g.transform));
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                if (t.name == nameOrPath && t.gameObject.activeInHierarchy) return t.gameObject;
                foreach (Transform child in t.children) queue.Enqueue(child);
            }
            return null;
        }

        static GameObject Walk(Transform t, string[] parts, int i)
        {
            if (t.name != parts[i]) return null;
            if (i == parts.Length - 1) return t.gameObject;
            foreach (Transform child in t.children)
            {
                GameObject found = Walk(child, parts, i + 1);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject[] Roots() { return all.Where(g => g.transform.parent == null).ToArray(); }

        static MonoBehaviour[] Scripts() { return all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray(); }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.gameObject.activeInHierarchy; }

        static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in Scripts())
                if (Live(mb) && mb.awoken) Call(mb, method, args);
        }

        // Runs build with Awake deferred; then wakes what it made that is active.
        internal static GameObject Load(Func<GameObject> build)
        {
            List<MonoBehaviour> pending = new List<MonoBehaviour>();
            scopes.Push(pending);
            GameObject root;
            try
            {
                root = build();
            }
            finally
            {
                scopes.Pop();
                foreach (MonoBehaviour mb in pending)
                {
                    mb.loading = false;
                    if (Live(mb) && !mb.awoken) Wake(mb);
                }
            }
            return root;
        }

        internal static void Added(MonoBehaviour mb)
        {
            if (scopes.Count > 0)
            {
                mb.loading = true;
                scopes.Peek().Add(mb);
            }
            else if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake");
            EnabledChanged(mb);
        }

        // OnEnable or OnDisable when the script's effective state differs from what it was told.
        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || mb.destroyed) return;
            bool on = mb.enabled && mb.gameObject.activeInHierarchy;
            if (on == mb.onEnabled) return;
            mb.onEnabled = on;
            Call(mb, on ? "OnEnable" : "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.activeInHierarchy == was) return;
            foreach (GameObject node in Subtree(go))
            {
                foreach (MonoBehaviour mb in node.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (was)
                    {
                        StopCoroutines(mb);
                        EnabledChanged(mb);
                    }
                    else if (!mb.loading && Live(mb))
                    {
                        if (!mb.awoken) Wake(mb);
                        else EnabledChanged(mb);
                    }
                }
            }
        }

        // The object and the descendants whose own active flags are set.
        static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> nodes = new List<GameObject> { go };
            for (int i = 0; i < nodes.Count; i++)
                foreach (Transform child in nodes[i].transform.children)
                    if (child.gameObject.active) nodes.Add(child.gameObject);
            return nodes;
        }

        // A root and what is under it.
        static void DestroyNow(GameObject go)
        {
            if (go.activeInHierarchy) go.SetActive(false);
            DestroyTree(go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
            all.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in running)
                if (ReferenceEquals(c.owner, mb)) c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            if (frameCount <= c.yieldFrame) return false;
            if (c.wait is WaitForSeconds) return time >= c.resumeAt - 1e-5;
            if (c.wait is WWW www) return www.isDone;
            // Any other yielded value resumes on the next frame, including a Coroutine from
            // StartCoroutine and WaitForEndOfFrame; Unity waits for that coroutine to end, or
            // resumes at the end of the same frame.
            return true;
        }

        internal static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Report(e, c.owner.GetType().Name + " coroutine");
                return;
            }
            c.wait = c.routine.Current;
            c.yieldFrame = frameCount;
            if (c.wait is WaitForSeconds w) c.resumeAt = time + w.seconds;
        }

        // A method of the script's own classes (any visibility) taking argCount parameters.
        internal static MethodInfo Method(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            return methods[key] = found;
        }

        static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Method(mb.GetType(), name, args.Length);
            return m == null ? null : Invoke(mb, m, args);
        }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, params object[] args)
        {
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException, mb.GetType().Name + "." + m.Name);
                return null;
            }
        }

        static void Report(Exception e, string where)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception in " + where + ": " + e);
        }
    }
}
