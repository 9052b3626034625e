/*
 * A node of the DeepThought tree. In XML the element name is the factory type, the name attribute
 * is the node name, the value attribute or the element text is its value, and every other
 * attribute and child element becomes a child node; the base constructor builds those children
 * before a derived constructor runs. Nodes carry one typed value, send and receive messages
 * (a DOWN message goes on to every descendant), report value changes to their parents through
 * onChange(path) and structural and value changes to change listeners through onChange(type, node).
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace DeepThought
{
    public class Neuron
    {
        public const string INITIALISE_STRING = "initialise";
        public const string TICK_STRING = "tick";
        public const string DOWN_STRING = "down";
        public const string TARGET_STRING = "target";
        public const string NEURON_STRING = "Neuron";
        public const string ENABLED_STRING = "enabled";

        const string NAME_ATTRIBUTE = "name";
        const string VALUE_ATTRIBUTE = "value";
        const string PLAIN_TYPE = "node";

        // Nodes whose class overrides onChange(int, Neuron) hear every change in every tree.
        static List<Neuron> s_changeListeners = new List<Neuron>();
        static Dictionary<Type, bool> s_listensForChanges = new Dictionary<Type, bool>();

        string _name;
        string _type;
        Neuron _parent;
        List<Neuron> _children = new List<Neuron>();
        Value _value;
        bool _alive = true;
        string _direction;
        bool _building;

        public Neuron(Neuron parent, CreationParameters parameters)
        {
            if (parameters == null)
            {
                parameters = new CreationParameters();
            }
            _type = parameters.type ?? NeuronFactoryStore.getTypeName(GetType());
            _name = parameters.name ?? _type;
            _parent = parent;
            if (parameters.value != null)
            {
                _value = new Value(this, parameters.value);
            }
            if (parent != null)
            {
                parent._children.Add(this);
            }
            if (ListensForChanges(GetType()))
            {
                s_changeListeners.Add(this);
            }

            _building = true;
            if (parameters.xml != null)
            {
                BuildChildren(parameters.xml);
            }
            _building = false;

            notifyListeners((int)ChangeType.NEURON_CREATED, this);
        }

        static bool ListensForChanges(Type type)
        {
            bool listens;
            if (!s_listensForChanges.TryGetValue(type, out listens))
            {
                var method = type.GetMethod("onChange", new Type[] { typeof(int), typeof(Neuron) });
                listens = method != null && method.DeclaringType != typeof(Neuron);
                s_listensForChanges[type] = listens;
            }
            return listens;
        }

        void BuildChildren(XmlElement element)
        {
            foreach (XmlAttribute attribute in element.Attributes)
            {
                if (attribute.Name == NAME_ATTRIBUTE || attribute.Name == VALUE_ATTRIBUTE)
                    continue;
                NeuronFactoryStore.create(PLAIN_TYPE, this, new CreationParameters { name = attribute.Name, type = PLAIN_TYPE, value = attribute.Value });
            }
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child != null)
                {
                    create(child, this);
                }
            }
        }

        static Neuron create(XmlElement element, Neuron parent)
        {
            var parameters = new CreationParameters();
            parameters.type = element.Name;
            parameters.name = element.HasAttribute(NAME_ATTRIBUTE) ? element.GetAttribute(NAME_ATTRIBUTE) : element.Name;
            parameters.value = ElementValue(element);
            parameters.xml = element;
            return NeuronFactoryStore.create(element.Name, parent, parameters);
        }

        static string ElementValue(XmlElement element)
        {
            if (element.HasAttribute(VALUE_ATTRIBUTE))
            {
                return element.GetAttribute(VALUE_ATTRIBUTE);
            }
            StringBuilder text = null;
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlText || node is XmlCDataSection)
                {
                    text = text ?? new StringBuilder();
                    text.Append(node.Value);
                }
            }
            return text == null ? null : text.ToString().Trim();
        }

        #region Creation from XML

        /// <summary>
        /// Builds a detached tree from the XML and returns its top node; the context is unused.
        /// </summary>
        public static Neuron generate(string xml, object context = null)
        {
            return create(Xml.Parse(xml), null);
        }

        /// <summary>
        /// Builds the XML as a new child of this node and returns that child.
        /// </summary>
        public Neuron add(string xml, object context = null)
        {
            return create(Xml.Parse(xml), this);
        }

        /// <summary>
        /// The outer element stands for this node. Children missing here are created, and children
        /// present by name are merged in turn; values already held are kept, so merging defaults
        /// only fills in what is missing.
        /// </summary>
        public void merge(string xml)
        {
            merge(Xml.Parse(xml));
        }

        void merge(XmlElement element)
        {
            string value = ElementValue(element);
            if (_value == null && value != null)
            {
                Text = value;
            }
            foreach (XmlAttribute attribute in element.Attributes)
            {
                if (attribute.Name == NAME_ATTRIBUTE || attribute.Name == VALUE_ATTRIBUTE)
                    continue;
                Neuron existing = tryGetChildByName(attribute.Name);
                if (existing == null)
                {
                    addChild(PLAIN_TYPE, attribute.Name, attribute.Value);
                }
                else if (existing._value == null)
                {
                    existing.Text = attribute.Value;
                }
            }
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null)
                    continue;
                string childName = child.HasAttribute(NAME_ATTRIBUTE) ? child.GetAttribute(NAME_ATTRIBUTE) : child.Name;
                Neuron existing = tryGetChildByName(childName);
                if (existing == null)
                {
                    create(child, this);
                }
                else
                {
                    existing.merge(child);
                }
            }
        }

        /// <summary>
        /// Merges another tree into this one, by the same rules as merging XML.
        /// </summary>
        public void merge(Neuron other)
        {
            if (other != null)
            {
                merge(Xml.Parse(other.serialize()));
            }
        }

        public Neuron addChild(string name)
        {
            return addChild(PLAIN_TYPE, name, null);
        }

        public Neuron addChild(string name, string text)
        {
            return addChild(PLAIN_TYPE, name, text);
        }

        public Neuron addChild(string type, string name, string text)
        {
            return NeuronFactoryStore.create(type, this, new CreationParameters { name = name, type = type, value = text });
        }

        #endregion

        #region Tree

        public string getName() { return _name; }
        public string getType() { return _type; }
        public Neuron getParent() { return _parent; }
        public bool getAlive() { return _alive; }
        public int numChildren { get { return _children.Count; } }

        public void setName(string name)
        {
            _name = name;
        }

        public Neuron getRoot()
        {
            Neuron root = this;
            while (root._parent != null)
            {
                root = root._parent;
            }
            return root;
        }

        /// <summary>
        /// The names from below the top node down to this one, each after a '/'; the top node's
        /// path is "/". getRoot().tryGetNeuron(path) finds the node again.
        /// </summary>
        public string getPath()
        {
            if (_parent == null)
                return "/";
            string parentPath = _parent.getPath();
            return (parentPath == "/" ? "/" : parentPath + "/") + _name;
        }

        /// <summary>
        /// The path with the top node's name in front, e.g. "root/tick/player".
        /// </summary>
        public string getFullName()
        {
            string path = getPath();
            return getRoot()._name + (path == "/" ? string.Empty : path);
        }

        public IEnumerator<Neuron> GetEnumerator()
        {
            return new List<Neuron>(_children).GetEnumerator();
        }

        public void getChildren(List<Neuron> result)
        {
            result.AddRange(_children);
        }

        public void getChildren(string type, List<Neuron> result)
        {
            foreach (Neuron child in _children)
            {
                if (child._type == type)
                {
                    result.Add(child);
                }
            }
        }

        Neuron tryGetChildByName(string name)
        {
            foreach (Neuron child in _children)
            {
                if (child._name == name)
                    return child;
            }
            return null;
        }

        Neuron findDescendant(string name)
        {
            foreach (Neuron child in _children)
            {
                if (child._name == name)
                    return child;
                Neuron found = child.findDescendant(name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// A path of names separated by '/'. A leading '/' starts at the top node, ".." is the
        /// parent and "++name" is the first descendant so named, e.g. "++routeData/route3".
        /// </summary>
        public Neuron tryGetNeuron(string path)
        {
            if (path == null)
                return null;
            Neuron current = path.StartsWith("/") ? getRoot() : this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                if (part == "..")
                    current = current._parent;
                else if (part.StartsWith("++"))
                    current = current.findDescendant(part.Substring(2));
                else
                    current = current.tryGetChildByName(part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public Neuron getNeuron(string path)
        {
            Neuron found = tryGetNeuron(path);
            if (found == null)
                throw new Exception("Neuron not found: " + path + " from " + getFullName());
            return found;
        }

        public Neuron tryGetChild(string path)
        {
            return path != null && path.IndexOf('/') < 0 && !path.StartsWith("++") ? tryGetChildByName(path) : tryGetNeuron(path);
        }

        public Neuron getChild(string path)
        {
            return getNeuron(path);
        }

        /// <summary>
        /// With create set, missing nodes along the path are added as plain nodes without a value.
        /// </summary>
        public Neuron getChild(string path, bool create)
        {
            if (!create)
                return getChild(path);
            Neuron current = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                current = current.tryGetChildByName(part) ?? current.addChild(part);
            }
            return current;
        }

        /// <summary>
        /// Removes this node from its parent at once; it and its descendants are no longer alive.
        /// </summary>
        public void kill()
        {
            if (!_alive)
                return;
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            markDead();
            notifyListeners((int)ChangeType.NEURON_DELETED, this);
        }

        void markDead()
        {
            _alive = false;
            s_changeListeners.Remove(this);
            foreach (Neuron child in _children)
            {
                child.markDead();
            }
        }

        public static void hardDestroyGameObject(ref UnityEngine.GameObject go)
        {
            if (go != null)
            {
                UnityEngine.Object.DestroyImmediate(go);
            }
            go = null;
        }

        /// <summary>
        /// XML in the form generate and merge read back.
        /// </summary>
        public string serialize()
        {
            var text = new StringBuilder();
            serialize(text);
            return text.ToString();
        }

        void serialize(StringBuilder text)
        {
            text.Append('<').Append(_type).Append(" name=\"").Append(Xml.Escape(_name)).Append('"');
            if (_value != null)
            {
                text.Append(" value=\"").Append(Xml.Escape(_value.getText())).Append('"');
            }
            if (_children.Count == 0)
            {
                text.Append("/>");
                return;
            }
            text.Append('>');
            foreach (Neuron child in _children)
            {
                child.serialize(text);
            }
            text.Append("</").Append(_type).Append('>');
        }

        #endregion

        #region Messages

        internal void setDirection(string direction)
        {
            _direction = direction;
        }

        /// <summary>
        /// Delivers the message to onMessage at once. A message created with DOWN_STRING then goes
        /// on to each child that was here when it arrived, and so to the whole subtree.
        /// </summary>
        public void message(Neuron messageItem)
        {
            onMessage(messageItem, null);
            if (messageItem._direction == DOWN_STRING)
            {
                foreach (Neuron child in new List<Neuron>(_children))
                {
                    if (child._alive)
                    {
                        child.message(messageItem);
                    }
                }
            }
        }

        public virtual void onMessage(Neuron messageItem, Neuron resultItem)
        {
        }

        /// <summary>
        /// Called on the parent when a child's value changes, with the child's name as the path;
        /// returning true passes the change on to the grandparent as "child/grandchild" and so up.
        /// </summary>
        public virtual bool onChange(string changePath)
        {
            return true;
        }

        /// <summary>
        /// Structural and value changes anywhere, coded with ChangeType; heard by nodes whose class
        /// overrides this.
        /// </summary>
        public virtual void onChange(int type, Neuron neuron)
        {
        }

        static void notifyListeners(int type, Neuron neuron)
        {
            if (s_changeListeners.Count == 0)
                return;
            foreach (Neuron listener in new List<Neuron>(s_changeListeners))
            {
                listener.onChange(type, neuron);
            }
        }

        internal void valueChanged(int type)
        {
            notifyListeners(type, this);
            if (_building)
                return;
            string path = _name;
            for (Neuron parent = _parent; parent != null; parent = parent._parent)
            {
                if (parent._building || !parent.onChange(path))
                    break;
                path = parent._name + "/" + path;
            }
        }

        #endregion

        #region Values

        public Value Value { get { return _value; } }

        public Value getValue() { return _value; }

        Value valueToSet()
        {
            if (_value == null)
            {
                _value = new Value(this, null);
            }
            return _value;
        }

        public string Text
        {
            get { return _value == null ? string.Empty : _value.getText(); }
            set { valueToSet().setText(value); }
        }

        public float Number
        {
            get { return _value == null ? 0 : _value.getNumber(); }
            set { valueToSet().setNumber(value); }
        }

        public bool Boolean
        {
            get { return _value != null && _value.getBoolean(); }
            set { valueToSet().setBoolean(value); }
        }

        /// <summary>
        /// The node a reference value points at; a text value is read as a path from the top node.
        /// </summary>
        public Neuron NeuronRef
        {
            get { return _value == null ? null : _value.getNeuron(); }
        }

        public string getText(string path)
        {
            Neuron found = tryGetNeuron(path);
            return found == null ? string.Empty : found.Text;
        }

        public float getNumber(string path)
        {
            Neuron found = tryGetNeuron(path);
            return found == null ? 0 : found.Number;
        }

        public void setValue(string name, string value)
        {
            (tryGetChildByName(name) ?? addChild(name)).valueToSet().setText(value);
        }

        public void setValue(string name, float value)
        {
            (tryGetChildByName(name) ?? addChild(name)).valueToSet().setNumber(value);
        }

        public void setValue(string name, Neuron value)
        {
            (tryGetChildByName(name) ?? addChild(name)).valueToSet().setNeuron(value);
        }

        #endregion
    }
}
