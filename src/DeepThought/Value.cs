/*
 * The one typed value a node holds: a Number, Text, Boolean or a reference to another node
 * (type NEURON_STRING). Text given to the constructor is typed by its form: "true"/"false" is a
 * Boolean, a number is a Number, anything else Text. Setting a value takes the setter's type and
 * tells the owner, its parents and the observers of the change.
 */
using System.Collections.Generic;
using System.Globalization;

namespace DeepThought
{
    public class Value
    {
        const string NUMBER = "Number";
        const string TEXT = "Text";
        const string BOOLEAN = "Boolean";

        Neuron _owner;
        string _type = TEXT;
        string _text = string.Empty;
        float _number;
        bool _boolean;
        Neuron _neuron;
        List<Neuron> _observers;

        public Value(Neuron owner, string text)
        {
            _owner = owner;
            if (text == null)
                return;
            bool boolean;
            float number;
            if (bool.TryParse(text, out boolean))
            {
                _type = BOOLEAN;
                _boolean = boolean;
            }
            else if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                _type = NUMBER;
                _number = number;
            }
            else
            {
                _text = text;
            }
        }

        public string getType() { return _type; }

        public float getNumber()
        {
            switch (_type)
            {
                case NUMBER: return _number;
                case BOOLEAN: return _boolean ? 1 : 0;
                case Neuron.NEURON_STRING: return _neuron == null ? 0 : _neuron.Number;
            }
            float number;
            return float.TryParse(_text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        public string getText()
        {
            switch (_type)
            {
                case NUMBER: return _number.ToString(CultureInfo.InvariantCulture);
                case BOOLEAN: return _boolean ? "true" : "false";
                case Neuron.NEURON_STRING: return _neuron == null ? string.Empty : _neuron.getPath();
            }
            return _text;
        }

        public bool getBoolean()
        {
            switch (_type)
            {
                case BOOLEAN: return _boolean;
                case NUMBER: return _number != 0;
                case Neuron.NEURON_STRING: return _neuron != null;
            }
            bool boolean;
            return bool.TryParse(_text, out boolean) ? boolean : getNumber() != 0;
        }

        /// <summary>
        /// The referenced node; a text value is read as a path from the owner's top node.
        /// </summary>
        public Neuron getNeuron()
        {
            if (_type == Neuron.NEURON_STRING)
                return _neuron;
            if (_type == TEXT && _owner != null && _text.Length > 0)
                return _owner.getRoot().tryGetNeuron(_text);
            return null;
        }

        public void setNumber(float value)
        {
            _type = NUMBER;
            _number = value;
            changed(ChangeType.NEURON_NUMBER_CHANGED);
        }

        public void setText(string value)
        {
            _type = TEXT;
            _text = value ?? string.Empty;
            changed(ChangeType.NEURON_TEXT_CHANGED);
        }

        public void setBoolean(bool value)
        {
            _type = BOOLEAN;
            _boolean = value;
            changed(ChangeType.NEURON_BOOLEAN_CHANGED);
        }

        public void setNeuron(Neuron value)
        {
            _type = Neuron.NEURON_STRING;
            _neuron = value;
            changed(ChangeType.NEURON_NEURON_CHANGED);
        }

        public int Int
        {
            get { return (int)getNumber(); }
            set { setNumber(value); }
        }

        public string String { get { return getText(); } }

        /// <summary>
        /// Takes the other value's content together with its type.
        /// </summary>
        public void copyWithType(Value other)
        {
            switch (other._type)
            {
                case NUMBER: setNumber(other._number); break;
                case BOOLEAN: setBoolean(other._boolean); break;
                case Neuron.NEURON_STRING: setNeuron(other._neuron); break;
                default: setText(other._text); break;
            }
        }

        /// <summary>
        /// The observer's onChange hears every later change of this value, with the owner's name.
        /// </summary>
        public void addObserver(Neuron observer)
        {
            if (observer == null)
                return;
            if (_observers == null)
                _observers = new List<Neuron>();
            if (!_observers.Contains(observer))
                _observers.Add(observer);
        }

        void changed(ChangeType type)
        {
            if (_owner == null)
                return;
            _owner.valueChanged((int)type);
            if (_observers != null)
            {
                foreach (Neuron observer in new List<Neuron>(_observers))
                {
                    observer.onChange(_owner.getName());
                }
            }
        }
    }
}
