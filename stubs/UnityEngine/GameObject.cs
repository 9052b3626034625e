// Stand-in for the engine's GameObject: a named object holding a Transform and components, with
// active state through its parents, AddComponent (Awake at once when active, RequireComponent),
// component searches, SendMessage and Find. Prefab assets (EngineHost.CreatePrefab) are
// GameObjects flagged as assets: never active in the scene and never called back.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        static readonly Dictionary<string, Type> s_typesByName = new Dictionary<string, Type>();

        internal readonly List<Component> _components = new List<Component>();
        internal readonly Transform _transform;
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _keepOnLoad;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            _name = name;
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            EngineHost.s_sceneObjects.Add(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        /// <summary>
        /// Any int is stored as the layer here, while Unity accepts only layers 0 to 31 and reports
        /// an error for any other value.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return _tag; }
            // Any string is stored as the tag here, while Unity raises an error for a tag that is
            // not defined in the project's tag list.
            set { _tag = value; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return !_isAsset && ActiveChain; }
        }

        // activeSelf of this object and all its parents (assets included).
        internal bool ActiveChain
        {
            get
            {
                Transform parent = _transform._parent;
                return _activeSelf && (parent is null || parent._gameObject.ActiveChain);
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            EngineHost.OnActivationChanged(this);
        }

        internal void CollectHierarchy(List<GameObject> into)
        {
            into.Add(this);
            foreach (Transform child in _transform._children.ToArray())
            {
                child._gameObject.CollectHierarchy(into);
            }
        }

        // ---- components ------------------------------------------------------------------------

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            if (ActiveChain)
            {
                T own = GetComponent<T>();
                if (own != null)
                {
                    return own;
                }
                foreach (Transform child in _transform._children)
                {
                    T found = child._gameObject.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectComponents(found, includeInactive);
            return found.ToArray();
        }

        void CollectComponents<T>(List<T> into, bool includeInactive)
        {
            if (!includeInactive && !ActiveChain)
            {
                return;
            }
            foreach (Component c in _components)
            {
                if (c is T t)
                {
                    into.Add(t);
                }
            }
            foreach (Transform child in _transform._children)
            {
                child._gameObject.CollectComponents(into, includeInactive);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(string className)
        {
            Type type = FindComponentType(className);
            if (type == null)
            {
                Debug.LogError("AddComponent: can't add component because class '" + className + "' doesn't exist!");
                return null;
            }
            return AddComponent(type);
        }

        public Component AddComponent(Type componentType)
        {
            if (_destroyed || componentType == null)
            {
                return null;
            }
            if (componentType == typeof(Transform))
            {
                return _transform;
            }
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (required.Required != null && GetComponent(required.Required) is null)
                {
                    AddComponent(required.Required);
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component._gameObject = this;
            _components.Add(component);
            Serialization.FillDefaults(component);
            if (component is MonoBehaviour mb)
            {
                EngineHost.s_behaviours.Add(mb);
                if (activeInHierarchy)
                {
                    EngineHost.Awaken(mb);
                }
            }
            return component;
        }

        static Type FindComponentType(string className)
        {
            lock (s_typesByName)
            {
                if (s_typesByName.TryGetValue(className, out Type cached))
                {
                    return cached;
                }
                Type found = null;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type t in types)
                    {
                        if (t != null && (t.Name == className || t.FullName == className) && typeof(Component).IsAssignableFrom(t))
                        {
                            found = t;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
                s_typesByName[className] = found;
                return found;
            }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        // ---- messages --------------------------------------------------------------------------

        public void SendMessage(string methodName)
        {
            Messages.Send(this, methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Messages.Send(this, methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Send(this, methodName, value, options);
        }

        // ---- search ----------------------------------------------------------------------------

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.s_sceneObjects.ToArray())
            {
                // Only the exact name is compared here, while Unity also reads a name containing
                // '/' as a path through the hierarchy.
                if (!go._destroyed && go.activeInHierarchy && go._name == name)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
