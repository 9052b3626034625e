// Stand-in for the engine's MonoBehaviour: the base of the game's scripts. Its callbacks (Awake,
// Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDestroy) and messages are found by name through
// reflection, private ones included, and run by EngineHost's frame loop; coroutines, Invoke and
// the yield instructions WaitForSeconds and WaitForEndOfFrame live here too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        ScriptInfo _info;

        internal ScriptInfo Info
        {
            get
            {
                if (_info == null)
                {
                    _info = ScriptInfo.Get(GetType());
                }
                return _info;
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in EngineHost.s_coroutines)
            {
                if (ReferenceEquals(co._owner, this))
                {
                    co._done = true;
                }
            }
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.s_invokes.Add(new EngineHost.InvokeEntry(this, methodName, Time.s_time + time));
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.s_invokes.RemoveAll(e => ReferenceEquals(e.Owner, this) && e.MethodName == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    // A running coroutine; yielding one waits until it has finished.
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal int _yieldFrame;
        internal bool _yieldedAtEndOfFrame;
        internal double _resumeTime;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }
    }

    /// <summary>
    /// Unlike Unity, where WaitForSeconds, WaitForEndOfFrame and Coroutine all derive from
    /// YieldInstruction, these are plain classes with no common base.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
        public WaitForEndOfFrame()
        {
        }
    }

    // Per-type cache of the callbacks and message receivers of a script class.
    internal sealed class ScriptInfo
    {
        static readonly Dictionary<Type, ScriptInfo> s_cache = new Dictionary<Type, ScriptInfo>();

        readonly Type _type;
        readonly Dictionary<string, MethodInfo[]> _byName = new Dictionary<string, MethodInfo[]>();

        internal readonly MethodInfo Awake;
        internal readonly MethodInfo Start;
        internal readonly MethodInfo Update;
        internal readonly MethodInfo FixedUpdate;
        internal readonly MethodInfo LateUpdate;
        internal readonly MethodInfo OnGUI;
        internal readonly MethodInfo OnDestroy;

        ScriptInfo(Type type)
        {
            _type = type;
            Awake = Callback("Awake");
            Start = Callback("Start");
            Update = Callback("Update");
            FixedUpdate = Callback("FixedUpdate");
            LateUpdate = Callback("LateUpdate");
            OnGUI = Callback("OnGUI");
            OnDestroy = Callback("OnDestroy");
        }

        internal static ScriptInfo Get(Type type)
        {
            lock (s_cache)
            {
                if (!s_cache.TryGetValue(type, out ScriptInfo info))
                {
                    info = new ScriptInfo(type);
                    s_cache[type] = info;
                }
                return info;
            }
        }

        MethodInfo Callback(string name)
        {
            foreach (MethodInfo m in Methods(name))
            {
                if (m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            return null;
        }

        // Instance methods of that name with 0 or 1 parameter, most derived first; a base method
        // hidden or overridden by a derived one of the same signature is left out.
        internal MethodInfo[] Methods(string name)
        {
            lock (_byName)
            {
                if (_byName.TryGetValue(name, out MethodInfo[] cached))
                {
                    return cached;
                }
                List<MethodInfo> found = new List<MethodInfo>();
                for (Type level = _type; level != null && level != typeof(MonoBehaviour); level = level.BaseType)
                {
                    foreach (MethodInfo m in level.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition)
                        {
                            continue;
                        }
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length > 1 || found.Exists(f => SameParameters(f, ps)))
                        {
                            continue;
                        }
                        found.Add(m);
                    }
                }
                cached = found.ToArray();
                _byName[name] = cached;
                return cached;
            }
        }

        static bool SameParameters(MethodInfo m, ParameterInfo[] ps)
        {
            ParameterInfo[] other = m.GetParameters();
            return other.Length == ps.Length && (ps.Length == 0 || other[0].ParameterType == ps[0].ParameterType);
        }
    }

    // SendMessage: every script on an active GameObject, enabled or not, with a method of that
    // name taking 0 or 1 parameter.
    internal static class Messages
    {
        internal static void Send(GameObject go, string methodName, object value, SendMessageOptions options)
        {
            if (go is null || go._destroyed || !go.activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._destroyed && Deliver(mb, methodName, value))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal static bool Deliver(MonoBehaviour target, string methodName, object value)
        {
            MethodInfo chosen = Choose(target.Info.Methods(methodName), value);
            if (chosen == null)
            {
                return false;
            }
            ParameterInfo[] ps = chosen.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                object arg = value;
                if (arg == null && ps[0].ParameterType.IsValueType)
                {
                    arg = Activator.CreateInstance(ps[0].ParameterType);
                }
                args = new object[] { arg };
            }
            EngineHost.Call(chosen, target, args);
            return true;
        }

        static MethodInfo Choose(MethodInfo[] candidates, object value)
        {
            if (value != null)
            {
                foreach (MethodInfo m in candidates)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value))
                    {
                        return m;
                    }
                }
            }
            foreach (MethodInfo m in candidates)
            {
                if (m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            return candidates.Length > 0 ? candidates[0] : null;
        }
    }
}
