// Stand-in for the engine's serialization as the scripts see it: Instantiate clones a GameObject
// hierarchy with its components and their inspector fields (public and [SerializeField] fields;
// references into the cloned hierarchy point at the clones), and every script gets the
// inspector's defaults (arrays, lists and [Serializable] class fields are never null).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Nested [Serializable] values stop at this depth here, while Unity's own serializer
        /// allows ten levels of nesting.
        /// </summary>
        const int MaxDepth = 7;
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original is null || original._destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceObject = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceObject is null && !(sourceComponent is null))
            {
                sourceObject = sourceComponent._gameObject;
            }
            if (sourceObject is null)
            {
                return original.CloneAsset();
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> sources = new List<GameObject>();
            GameObject root = CreateClone(sourceObject, null, map, sources);
            root._name = sourceObject._name + "(Clone)";
            // The copy has no parent: it stands where it is told, else where the original stands.
            root._transform._localPosition = placed ? position : sourceObject._transform.position;
            root._transform._localRotation = placed ? rotation : sourceObject._transform.rotation;
            root._transform._localScale = sourceObject._transform.lossyScale;
            foreach (GameObject source in sources)
            {
                foreach (Component c in source._components)
                {
                    if (!(c is Transform))
                    {
                        CopyComponent(c, (Component)map[c], map);
                    }
                }
            }
            foreach (GameObject source in sources)
            {
                GameObject clone = (GameObject)map[source];
                foreach (Component c in clone._components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb._destroyed && !clone._destroyed && clone.activeInHierarchy)
                    {
                        EngineHost.Awaken(mb);
                    }
                }
            }
            return sourceComponent is null ? root : (Object)map[sourceComponent];
        }

        static GameObject CreateClone(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> sources)
        {
            GameObject clone = new GameObject(source._name);
            clone._activeSelf = source._activeSelf;
            clone.layer = source.layer;
            clone.tag = source.tag;
            clone.hideFlags = source.hideFlags;
            Transform t = clone._transform;
            t._localPosition = source._transform._localPosition;
            t._localRotation = source._transform._localRotation;
            t._localScale = source._transform._localScale;
            if (!(parent is null))
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            map[source] = clone;
            map[source._transform] = t;
            sources.Add(source);
            foreach (Component c in source._components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = clone;
                clone._components.Add(copy);
                if (copy is MonoBehaviour mb)
                {
                    EngineHost.s_behaviours.Add(mb);
                }
                map[c] = copy;
            }
            foreach (Transform child in source._transform._children)
            {
                CreateClone(child._gameObject, t, map, sources);
            }
            return clone;
        }

        static void CopyComponent(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type level = source.GetType(); level != null && level != typeof(MonoBehaviour) && level != typeof(Component); level = level.BaseType)
            {
                bool engine = level.Namespace == "UnityEngine";
                foreach (FieldInfo f in level.GetFields(InstanceFields))
                {
                    if (engine)
                    {
                        // The engine's own components: their plain values and object references.
                        Type ft = f.FieldType;
                        if (!f.IsInitOnly && (ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft)))
                        {
                            f.SetValue(target, Remap(f.GetValue(source), map));
                        }
                    }
                    else if (IsSerialized(f))
                    {
                        f.SetValue(target, Copy(f.GetValue(source), f.FieldType, map, 0));
                    }
                }
            }
            if (source is Behaviour b)
            {
                ((Behaviour)target)._enabled = b._enabled;
            }
        }

        // The inspector's defaults for a new script: null arrays, lists and [Serializable] class
        // fields become empty ones.
        internal static void FillDefaults(Component component)
        {
            for (Type level = component.GetType(); level != null && level != typeof(MonoBehaviour) && level != typeof(Component); level = level.BaseType)
            {
                if (level.Namespace != "UnityEngine")
                {
                    FillFields(component, level, 0);
                }
            }
        }

        static void FillFields(object target, Type level, int depth)
        {
            foreach (FieldInfo f in SerializedFields(level))
            {
                object value = f.GetValue(target);
                if (value == null)
                {
                    value = Empty(f.FieldType, depth);
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
                else if (IsSerializableClass(f.FieldType) && depth < MaxDepth)
                {
                    FillAll(value, depth + 1);
                }
            }
        }

        static void FillAll(object target, int depth)
        {
            for (Type level = target.GetType(); level != null && level != typeof(object); level = level.BaseType)
            {
                FillFields(target, level, depth);
            }
        }

        static object Empty(Type type, int depth)
        {
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (IsList(type))
            {
                return Activator.CreateInstance(type);
            }
            if (IsSerializableClass(type) && !type.IsValueType && depth < MaxDepth)
            {
                object created = New(type);
                FillAll(created, depth + 1);
                return created;
            }
            return null;
        }

        static object Copy(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                // A null string field stays null in the copy, while Unity's serializer turns a
                // null serialized string into an empty one.
                return Empty(declared, depth);
            }
            if (value is Object)
            {
                return Remap(value, map);
            }
            // The copy is built from the value's runtime type, not the field's declared type. A
            // derived instance held in a base-typed [Serializable] field therefore stays derived
            // in the clone. Unity, by contrast, rebuilds such a field as its declared type.
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array source = (Array)value;
                Type element = type.GetElementType();
                Array copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(Copy(source.GetValue(i), element, map, depth + 1), i);
                }
                return copy;
            }
            if (IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(Copy(item, element, map, depth + 1));
                }
                return copy;
            }
            if (IsSerializableClass(type))
            {
                if (depth >= MaxDepth)
                {
                    return type.IsValueType ? value : null;
                }
                // A struct starts from its boxed copy, a class from a new instance.
                object copy = type.IsValueType ? value : New(type);
                for (Type level = type; level != null && level != typeof(object) && level != typeof(ValueType); level = level.BaseType)
                {
                    foreach (FieldInfo f in SerializedFields(level))
                    {
                        f.SetValue(copy, Copy(f.GetValue(value), f.FieldType, map, depth + 1));
                    }
                }
                return copy;
            }
            return value;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object clone))
            {
                return clone;
            }
            return value;
        }

        static object New(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        static FieldInfo[] SerializedFields(Type level)
        {
            lock (s_fields)
            {
                if (!s_fields.TryGetValue(level, out FieldInfo[] fields))
                {
                    List<FieldInfo> found = new List<FieldInfo>();
                    foreach (FieldInfo f in level.GetFields(InstanceFields))
                    {
                        if (IsSerialized(f))
                        {
                            found.Add(f);
                        }
                    }
                    fields = found.ToArray();
                    s_fields[level] = fields;
                }
                return fields;
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                && IsSerializableType(f.FieldType, true);
        }

        static bool IsSerializableType(Type t, bool allowCollections)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine")
            {
                return true;
            }
            if (allowCollections && t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            }
            if (allowCollections && IsList(t))
            {
                return IsSerializableType(t.GetGenericArguments()[0], false);
            }
            return IsSerializableClass(t);
        }

        // The game's own [Serializable] classes and structs.
        static bool IsSerializableClass(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && !t.IsArray && !t.IsAbstract && !t.IsInterface && !t.IsGenericType
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                && t != typeof(string) && (t.Namespace == null || !(t.Namespace == "System" || t.Namespace.StartsWith("System.") || t.Namespace == "UnityEngine"));
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }
    }
}
