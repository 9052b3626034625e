// Stand-in for the engine's Component and Behaviour: a part of a GameObject, forwarding name,
// tag, component searches, the renderer/animation shortcuts and SendMessage to its GameObject;
// Behaviour adds the enabled flag.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject is null ? null : _gameObject._transform; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        /// <summary>
        /// A component with no GameObject keeps its own name here and its transform is null; in the
        /// engine a component always has a GameObject.
        /// </summary>
        internal override string NameGet()
        {
            return _gameObject is null ? _name : _gameObject._name;
        }

        internal override void NameSet(string value)
        {
            if (_gameObject is null)
            {
                _name = value;
            }
            else
            {
                _gameObject._name = value;
            }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>(false);
        }

        public Renderer renderer
        {
            get { return _gameObject.GetComponent<Renderer>(); }
        }

        public Animation animation
        {
            get { return _gameObject.GetComponent<Animation>(); }
        }

        public void SendMessage(string methodName)
        {
            _gameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            _gameObject.SendMessage(methodName, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            _gameObject.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
    }
}
