// Stand-in for the engine's Transform: the parent/child hierarchy with local position, rotation
// and scale, world values computed through the parents, and the child enumeration (foreach over a
// Transform yields its children).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        internal Transform()
        {
        }

        public IEnumerator GetEnumerator()
        {
            // The loop walks a copy of the child list, so reparenting during a foreach does not
            // change which children it visits. Unity's enumerator reads the live child list by
            // index, so removing a child there can make the loop skip the next one.
            return _children.ToArray().GetEnumerator();
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 position
        {
            get { return _parent is null ? _localPosition : _parent.LocalToWorld(_localPosition); }
            set { _localPosition = _parent is null ? value : _parent.WorldToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return _parent is null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        /// <summary>
        /// Unlike Unity, where lossyScale is a public property, this stub keeps it internal, so
        /// code outside the assembly cannot read the world scale.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return _parent is null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        // Setting the parent keeps the world position, rotation and (approximately) scale.
        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (ReferenceEquals(value, _parent))
                {
                    return;
                }
                for (Transform t = value; !(t is null); t = t._parent)
                {
                    if (ReferenceEquals(t, this))
                    {
                        Debug.LogError("Can't set a transform's parent to itself or to one of its children.");
                        return;
                    }
                }
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                if (!(_parent is null))
                {
                    _parent._children.Remove(this);
                }
                _parent = value;
                if (!(value is null))
                {
                    value._children.Add(this);
                }
                position = worldPosition;
                rotation = worldRotation;
                _localScale = value is null ? worldScale : Vector3.DivideSafe(worldScale, value.lossyScale);
                if (!(value is null) && value._gameObject._isAsset && !_gameObject._isAsset)
                {
                    EngineHost.MakeAsset(_gameObject);
                }
                EngineHost.OnActivationChanged(_gameObject);
            }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!(t._parent is null))
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        /// <summary>
        /// An out-of-range index throws the List's ArgumentOutOfRangeException here; Unity instead
        /// throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index)
        {
            return _children[index];
        }

        public Transform FindChild(string name)
        {
            foreach (Transform child in _children)
            {
                if (child._gameObject._name == name)
                {
                    return child;
                }
            }
            return null;
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            return WorldToLocal(position);
        }

        // Rotates in local space by Euler angles in degrees.
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        // A point in this transform's local space to world space.
        internal Vector3 LocalToWorld(Vector3 point)
        {
            Vector3 inParent = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return _parent is null ? inParent : _parent.LocalToWorld(inParent);
        }

        internal Vector3 WorldToLocal(Vector3 point)
        {
            Vector3 inParent = _parent is null ? point : _parent.WorldToLocal(point);
            return Vector3.DivideSafe(Quaternion.Inverse(_localRotation) * (inParent - _localPosition), _localScale);
        }
    }
}
