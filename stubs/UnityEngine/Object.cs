// Stand-in for the engine's Object: the base of every engine object, with the engine's "fake null"
// (a destroyed object compares equal to null and converts to false), names, Destroy, Instantiate,
// DontDestroyOnLoad and the FindObject(s)OfType searches over the live scene objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static long s_nextId;

        internal long _id = ++s_nextId;
        internal bool _destroyed;
        internal bool _destroying;
        internal bool _destroyQueued;
        internal string _name = "";

        public string name
        {
            get { return NameGet(); }
            set { NameSet(value); }
        }

        public HideFlags hideFlags { get; set; }

        internal virtual string NameGet()
        {
            return _name;
        }

        internal virtual void NameSet(string value)
        {
            _name = value;
        }

        // ---- fake null -------------------------------------------------------------------------

        static bool IsNullOrDestroyed(Object o)
        {
            return o is null || o._destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNullOrDestroyed(x);
            bool yNull = IsNullOrDestroyed(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNullOrDestroyed(exists);
        }

        public override bool Equals(object other)
        {
            if (other is null)
            {
                return _destroyed;
            }
            Object o = other as Object;
            if (o is null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        public override string ToString()
        {
            return _destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        // ---- destruction -----------------------------------------------------------------------

        // Takes effect at the end of the frame (EngineHost.Step).
        public static void Destroy(Object obj)
        {
            if (obj is null || obj._destroyed || obj._destroyQueued)
            {
                return;
            }
            obj._destroyQueued = true;
            EngineHost.s_destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed || obj._destroying)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component component)
            {
                DestroyComponent(component);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            root.CollectHierarchy(all);
            foreach (GameObject go in all)
            {
                go._destroying = true;
                foreach (Component c in go._components)
                {
                    c._destroying = true;
                }
            }
            // OnDestroy first, while the whole hierarchy still exists.
            foreach (GameObject go in all)
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed)
                    {
                        EngineHost.CallOnDestroy(mb);
                    }
                }
            }
            Transform parent = root._transform._parent;
            if (!(parent is null))
            {
                parent._children.Remove(root._transform);
                root._transform._parent = null;
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go._components)
                {
                    MarkDestroyed(c);
                }
                go._destroyed = true;
                EngineHost.s_sceneObjects.Remove(go);
                EngineHost.s_assetObjects.Remove(go);
            }
        }

        static void DestroyComponent(Component component)
        {
            component._destroying = true;
            if (component is MonoBehaviour mb && mb._awoken)
            {
                EngineHost.CallOnDestroy(mb);
            }
            if (!(component._gameObject is null))
            {
                component._gameObject._components.Remove(component);
            }
            MarkDestroyed(component);
        }

        static void MarkDestroyed(Component c)
        {
            c._destroyed = true;
            if (c is MonoBehaviour mb)
            {
                EngineHost.s_behaviours.Remove(mb);
            }
        }

        /// <summary>
        /// Any GameObject is flagged here, a child or a component's non-root GameObject too, with
        /// no warning; Unity only keeps root GameObjects across scene loads and logs a warning for
        /// any other target.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go is null && target is Component c)
            {
                go = c._gameObject;
            }
            if (!(go is null))
            {
                go._keepOnLoad = true;
            }
        }

        // ---- instantiation ---------------------------------------------------------------------

        public static Object Instantiate(Object original)
        {
            return Serialization.Instantiate(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Serialization.Instantiate(original, true, position, rotation);
        }

        // Copy of a plain asset (material, texture...); GameObjects and components go through
        // Serialization.
        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy._id = ++s_nextId;
            copy._destroyQueued = false;
            copy._name = _name + "(Clone)";
            return copy;
        }

        // ---- searches (active scene objects only) ----------------------------------------------

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindAll(type, true))
            {
                return o;
            }
            return null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = FindAll(type, false);
            Array array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                array.SetValue(found[i], i);
            }
            return (Object[])array;
        }

        public static Object[] FindSceneObjectsOfType(Type type)
        {
            return FindObjectsOfType(type);
        }

        static List<Object> FindAll(Type type, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in EngineHost.s_sceneObjects.ToArray())
            {
                if (go._destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go._components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
                if (firstOnly && found.Count > 0)
                {
                    break;
                }
            }
            return found;
        }
    }
}
