// Host side of the engine stand-in: what the engine's player loop and platform do, driven by the
// start and the tests.
//
// One Step() is one frame: pending Starts, one FixedUpdate step (skipped while timeScale is 0)
// and the trigger pass, Update, coroutines (null, WaitForSeconds, WWW, AsyncOperation, Coroutine,
// nested IEnumerator), Invoke timers, LateUpdate, OnGUI, WaitForEndOfFrame coroutines, queued
// Destroys, queued level loads; then time advances by 1/30 s (scaled) and input edges reset.
// Exceptions thrown by scripts are logged (type "Exception") and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        static string s_resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        static string s_playerPrefsPath = "PlayerPrefs.txt";

        internal static readonly List<GameObject> s_sceneObjects = new List<GameObject>();
        internal static readonly List<GameObject> s_assetObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        internal static readonly List<Object> s_destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, Object> s_registeredAssets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly List<LevelLoad> s_levelLoads = new List<LevelLoad>();
        static bool s_atEndOfFrame;

        // Builds the objects of a level as its scene would: (levelName, additive).
        public static Action<string, bool> OnLevelLoad;

        // Set by Application.Quit.
        public static bool QuitRequested { get; set; }

        // Every log line: (type, message), type being "Log", "Warning", "Error" or "Exception".
        public static event Action<string, string> LogReceived;

        // The folder Resources.Load reads; by default "Resources" beside the program.
        public static string ResourcesPath
        {
            get { return s_resourcesPath; }
            set { s_resourcesPath = value; }
        }

        // The PlayerPrefs file; by default "PlayerPrefs.txt" in the working directory.
        public static string PlayerPrefsPath
        {
            get { return s_playerPrefsPath; }
            set
            {
                s_playerPrefsPath = value;
                PlayerPrefs.DropCache();
            }
        }

        // ---- frames ----------------------------------------------------------------------------

        public static void Step()
        {
            RunStarts();
            if (Time.timeScale > 0f)
            {
                // One FixedUpdate pass per frame, where the engine runs as many as fit into the
                // frame's time at fixedDeltaTime, which can be none or several.
                CallAll(info => info.FixedUpdate);
                Physics.UpdateTriggers();
            }
            // Runs again so that scripts created or activated during FixedUpdate and the trigger
            // pass get their Start before this frame's Update.
            RunStarts();
            CallAll(info => info.Update);
            RunCoroutines(false);
            RunInvokes();
            CallAll(info => info.LateUpdate);
            CallAll(info => info.OnGUI);
            RunCoroutines(true);
            RunDestroyQueue();
            RunLevelLoads();
            Time.Advance();
            Input.EndFrame();
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        // Back to a fresh engine: every scene object (OnDestroy runs) and prefab destroyed at
        // once; coroutines, invokes, destroys, level loads, registered assets, OnLevelLoad, time,
        // input and screen size cleared; the PlayerPrefs file stays but is read again.
        public static void Reset()
        {
            foreach (GameObject go in s_sceneObjects.ToArray())
            {
                if (go._transform._parent is null)
                {
                    Object.DestroyNow(go);
                }
            }
            foreach (GameObject go in s_assetObjects.ToArray())
            {
                if (go._transform._parent is null)
                {
                    Object.DestroyNow(go);
                }
            }
            s_sceneObjects.Clear();
            s_assetObjects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            s_levelLoads.Clear();
            s_registeredAssets.Clear();
            s_atEndOfFrame = false;
            OnLevelLoad = null;
            QuitRequested = false;
            Screen.s_width = Screen.DefaultWidth;
            Screen.s_height = Screen.DefaultHeight;
            Resources.Reset();
            Physics.Reset();
            Time.Reset();
            Input.Reset();
            Random.Reset();
            PlayerPrefs.DropCache();
        }

        // ---- assets ----------------------------------------------------------------------------

        // A prefab: an asset GameObject that gets no callbacks and is not found in the scene.
        // Objects parented under it become part of it; Instantiate gives a scene copy.
        public static GameObject CreatePrefab(string name)
        {
            GameObject prefab = new GameObject(name);
            MakeAsset(prefab);
            return prefab;
        }

        // Resources.Load(path) returns this asset.
        public static void RegisterAsset(string path, Object asset)
        {
            s_registeredAssets[path] = asset;
        }

        // ---- platform --------------------------------------------------------------------------

        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        public static void SetButton(string buttonName, bool down)
        {
            Input.SetButton(buttonName, down);
        }

        public static void SetAxis(string axisName, float value)
        {
            Input.SetAxis(axisName, value);
        }

        // Pixels from the bottom left, like Input.mousePosition.
        public static void SetMousePosition(float x, float y)
        {
            Input.SetMousePosition(x, y);
        }

        public static void SetMouseButton(int button, bool down)
        {
            Input.SetMouseButton(button, down);
        }

        // The characters typed during the next frame, as Input.inputString gives them.
        public static void SetInputString(string text)
        {
            Input.SetInputString(text);
        }

        public static void SetScreenSize(int width, int height)
        {
            Screen.s_width = width;
            Screen.s_height = height;
        }

        // ---- engine internals ------------------------------------------------------------------

        internal sealed class InvokeEntry
        {
            internal readonly MonoBehaviour Owner;
            internal readonly string MethodName;
            internal readonly double DueTime;

            internal InvokeEntry(MonoBehaviour owner, string methodName, double dueTime)
            {
                Owner = owner;
                MethodName = methodName;
                DueTime = dueTime;
            }
        }

        sealed class LevelLoad
        {
            internal string Name;
            internal bool Additive;
            internal AsyncOperation Operation;
        }

        internal static void WriteLog(string type, string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(prefix + text);
            Action<string, string> handler = LogReceived;
            if (handler != null)
            {
                handler(type, text);
            }
        }

        internal static void LogException(Exception e)
        {
            WriteLog("Exception", "ERROR: ", e.ToString());
        }

        // Calls a script method the way the engine does: an exception is logged, not thrown.
        internal static object Call(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Logs the script's own exception rather than the reflection wrapper around it.
                LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                LogException(e);
            }
            return null;
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb._awoken)
            {
                return;
            }
            mb._awoken = true;
            MethodInfo awake = mb.Info.Awake;
            if (awake != null)
            {
                Call(awake, mb, null);
            }
        }

        internal static void CallOnDestroy(MonoBehaviour mb)
        {
            MethodInfo onDestroy = mb.Info.OnDestroy;
            if (onDestroy != null)
            {
                Call(onDestroy, mb, null);
            }
        }

        // After SetActive or a parent change: scripts now active get their Awake; coroutines of
        // scripts now inactive stop.
        internal static void OnActivationChanged(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            root.CollectHierarchy(all);
            foreach (GameObject go in all)
            {
                if (go._destroyed)
                {
                    continue;
                }
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go._components.ToArray())
                    {
                        // activeInHierarchy is checked again for each script because an earlier
                        // Awake in this loop may have deactivated the object.
                        if (c is MonoBehaviour mb && !mb._awoken && !mb._destroyed && go.activeInHierarchy)
                        {
                            Awaken(mb);
                        }
                    }
                }
                else
                {
                    foreach (Coroutine co in s_coroutines)
                    {
                        if (ReferenceEquals(co._owner._gameObject, go))
                        {
                            co._done = true;
                        }
                    }
                }
            }
        }

        internal static void MakeAsset(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            root.CollectHierarchy(all);
            foreach (GameObject go in all)
            {
                go._isAsset = true;
                s_sceneObjects.Remove(go);
                if (!s_assetObjects.Contains(go))
                {
                    s_assetObjects.Add(go);
                }
            }
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb._destroyed && mb._enabled && mb._gameObject.activeInHierarchy;
        }

        // Start for every active, enabled script that has had Awake but not Start; again for
        // scripts that those Starts create.
        static void RunStarts()
        {
            // The engine gives every new script its Start before its first Update, however long
            // the chain; here a chain longer than 16 rounds waits for the next RunStarts call, so
            // its last scripts can miss an Update.
            for (int round = 0; round < 16; round++)
            {
                bool ran = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (!mb._awoken || mb._started || !Runs(mb))
                    {
                        continue;
                    }
                    mb._started = true;
                    ran = true;
                    MethodInfo start = mb.Info.Start;
                    if (start != null && Call(start, mb, null) is IEnumerator routine)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
                if (!ran)
                {
                    return;
                }
            }
        }

        static void CallAll(Func<ScriptInfo, MethodInfo> pick)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb._started || !Runs(mb))
                {
                    continue;
                }
                MethodInfo method = pick(mb.Info);
                if (method != null)
                {
                    Call(method, mb, null);
                }
            }
        }

        // ---- coroutines ------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner._destroyed || !owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine to its next wait; a yielded IEnumerator runs nested at once.
        static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co._stack.Count == 0)
                {
                    co._done = true;
                    return;
                }
                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co._done = true;
                    return;
                }
                if (co._done)
                {
                    return;
                }
                if (!moved)
                {
                    co._stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co._stack.Push(nested);
                    continue;
                }
                co._wait = current;
                co._yieldFrame = Time.s_frameCount;
                co._yieldedAtEndOfFrame = s_atEndOfFrame;
                if (current is WaitForSeconds wait)
                {
                    co._resumeTime = Time.s_time + wait._seconds;
                }
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            s_atEndOfFrame = endOfFrame;
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co._done)
                {
                    continue;
                }
                if (co._owner._destroyed || !co._owner._gameObject.activeInHierarchy)
                {
                    co._done = true;
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
            s_coroutines.RemoveAll(co => co._done);
            s_atEndOfFrame = false;
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            int frame = Time.s_frameCount;
            if (co._wait is WaitForEndOfFrame)
            {
                return endOfFrame && (co._yieldFrame < frame || !co._yieldedAtEndOfFrame);
            }
            if (endOfFrame || co._yieldFrame >= frame)
            {
                return false;
            }
            if (co._wait is WaitForSeconds)
            {
                return Time.s_time + 1e-6 >= co._resumeTime;
            }
            if (co._wait is WWW www)
            {
                return www.isDone;
            }
            if (co._wait is AsyncOperation operation)
            {
                return operation.isDone;
            }
            if (co._wait is Coroutine other)
            {
                return other._done;
            }
            return true;
        }

        // ---- invokes, destroys, level loads ----------------------------------------------------

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_invokes.ToArray())
            {
                if (entry.Owner._destroyed)
                {
                    s_invokes.Remove(entry);
                    continue;
                }
                if (Time.s_time + 1e-6 < entry.DueTime || !entry.Owner._gameObject.activeInHierarchy)
                {
                    continue;
                }
                s_invokes.Remove(entry);
                MethodInfo method = null;
                foreach (MethodInfo m in entry.Owner.Info.Methods(entry.MethodName))
                {
                    if (m.GetParameters().Length == 0)
                    {
                        method = m;
                        break;
                    }
                }
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + entry.Owner.GetType().Name + "." + entry.MethodName + " couldn't be called.");
                }
                else
                {
                    Call(method, entry.Owner, null);
                }
            }
        }

        static void RunDestroyQueue()
        {
            while (s_destroyQueue.Count > 0)
            {
                Object[] batch = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    Object.DestroyNow(o);
                }
            }
        }

        internal static AsyncOperation QueueLevelLoad(string name, bool additive)
        {
            LevelLoad load = new LevelLoad();
            load.Name = name;
            load.Additive = additive;
            load.Operation = new AsyncOperation();
            s_levelLoads.Add(load);
            return load.Operation;
        }

        // A full load destroys every scene object not kept with DontDestroyOnLoad; then the host
        // builds the level.
        static void RunLevelLoads()
        {
            if (s_levelLoads.Count == 0)
            {
                return;
            }
            LevelLoad[] loads = s_levelLoads.ToArray();
            s_levelLoads.Clear();
            foreach (LevelLoad load in loads)
            {
                if (!load.Additive)
                {
                    foreach (GameObject go in s_sceneObjects.ToArray())
                    {
                        if (!go._destroyed && go._transform._parent is null && !KeptOnLoad(go))
                        {
                            Object.DestroyNow(go);
                        }
                    }
                }
                Action<string, bool> builder = OnLevelLoad;
                if (builder != null)
                {
                    try
                    {
                        builder(load.Name, load.Additive);
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                }
                // An async load is done at the end of the frame that queued it, so a coroutine
                // waiting on it resumes in the next frame's Update pass; the engine's async loads
                // can take several frames.
                load.Operation._isDone = true;
            }
            RunDestroyQueue();
        }

        static bool KeptOnLoad(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            root.CollectHierarchy(all);
            // A root is kept when _keepOnLoad is set on it or on any object beneath it, so the
            // whole hierarchy survives.
            return all.Exists(go => go._keepOnLoad);
        }
    }
}
