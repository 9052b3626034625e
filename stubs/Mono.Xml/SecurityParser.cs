/*
 * Stand-in for Mono's small XML parser (Mono.Xml.SecurityParser and SecurityElement) that XMLLoader
 * calls; the parsing is handed on to System.Xml.
 */
using System.Collections;
using System.Text;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityElement
    {
        string _tag;
        Hashtable _attributes;
        ArrayList _children;

        public SecurityElement(string tag)
        {
            _tag = tag;
        }

        public string Tag { get { return _tag; } }
        public Hashtable Attributes { get { return _attributes; } }
        public ArrayList Children { get { return _children; } }

        public void AddAttribute(string name, string value)
        {
            // A repeated name overwrites the earlier value here, whereas
            // System.Security.SecurityElement.AddAttribute throws on a duplicate name.
            if (_attributes == null)
                _attributes = new Hashtable();
            _attributes[name] = value;
        }

        public void AddChild(SecurityElement child)
        {
            if (_children == null)
                _children = new ArrayList();
            _children.Add(child);
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            text.Append('<').Append(_tag);
            if (_attributes != null)
            {
                foreach (DictionaryEntry attribute in _attributes)
                {
                    text.Append(' ').Append(attribute.Key).Append("=\"")
                        .Append(System.Security.SecurityElement.Escape(attribute.Value as string)).Append('"');
                }
            }
            if (_children == null || _children.Count == 0)
                return text.Append("/>").ToString();
            text.Append('>');
            foreach (SecurityElement child in _children)
            {
                text.Append(child.ToString());
            }
            return text.Append("</").Append(_tag).Append('>').ToString();
        }
    }

    public class SecurityParser
    {
        SecurityElement _root;

        public void LoadXml(string xml, bool unused)
        {
            var document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(xml);
            _root = Convert(document.DocumentElement);
        }

        public SecurityElement ToXml()
        {
            return _root;
        }

        static SecurityElement Convert(XmlElement element)
        {
            var result = new SecurityElement(element.Name);
            foreach (XmlAttribute attribute in element.Attributes)
            {
                result.AddAttribute(attribute.Name, attribute.Value);
            }
            foreach (XmlNode node in element.ChildNodes)
            {
                // Only child elements are carried over; an element's text is dropped, so there is
                // nothing like the Text that the library's SecurityElement holds.
                if (node is XmlElement)
                    result.AddChild(Convert((XmlElement)node));
            }
            return result;
        }
    }
}
