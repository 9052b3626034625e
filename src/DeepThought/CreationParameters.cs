/*
 * What a node's constructor is built from: its name, factory type and value text, the XML element
 * whose attributes and children become its children, and param, any object handed on by code.
 */
using System.Xml;

namespace DeepThought
{
    public class CreationParameters
    {
        public object param;
        public string name;
        public string type;
        public string value;
        public XmlElement xml;
    }
}
