/*
 * The framework's XML access: parses documents for the node builders with System.Xml, sharing one
 * name table between documents until Release drops it once loading is done.
 */
using System.Xml;

namespace DeepThought
{
    public static class Xml
    {
        static NameTable s_names;

        public static XmlElement Parse(string xml)
        {
            if (s_names == null)
                s_names = new NameTable();
            var document = new XmlDocument(s_names);
            document.XmlResolver = null;
            document.LoadXml(xml);
            return document.DocumentElement;
        }

        public static string Escape(string text)
        {
            return System.Security.SecurityElement.Escape(text ?? string.Empty);
        }

        public static void Release()
        {
            s_names = null;
        }
    }
}
