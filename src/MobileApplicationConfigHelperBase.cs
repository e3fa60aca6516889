/*
 * Shared base for the XML-backed settings classes. A derived class puts a document with a
 * placeholder root into _xmlDoc, then uses FindNode to read direct children and FindNodeOrCreate
 * to get or append them. EscapeJson quotes text for hand-built JSON.
 */
using System;
using System.Text;
using System.Xml;

namespace Melledor.StreamingServer.Common
{
    public abstract class MobileApplicationConfigHelperBase
    {
        protected XmlDocument _xmlDoc;

        /// <summary>
        /// Returns the first direct child of the root whose name matches exactly, case-sensitively.
        /// Deeper descendants are not searched, and a missing document gives null.
        /// </summary>
        protected XmlElement FindNode(string name)
        {
            try
            {
                if (_xmlDoc == null || _xmlDoc.DocumentElement == null)
                {
                    return null;
                }
                foreach (XmlNode n in _xmlDoc.DocumentElement.ChildNodes)
                {
                    XmlElement e = n as XmlElement;
                    if (e != null && e.Name == name)
                    {
                        return e;
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected XmlElement FindNodeOrCreate(string name)
        {
            try
            {
                if (_xmlDoc == null)
                {
                    return null;
                }
                XmlElement e = FindNode(name);
                if (e != null)
                {
                    return e;
                }
                // Recreates the placeholder root if the document has none, so the append below has
                // a parent.
                if (_xmlDoc.DocumentElement == null)
                {
                    _xmlDoc.LoadXml("<tempRoot/>");
                }
                e = _xmlDoc.CreateElement(name);
                _xmlDoc.DocumentElement.AppendChild(e);
                return e;
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected static string EscapeJson(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value ?? "")
            {
                if (c == '"' || c == '\\')
                    sb.Append('\\').Append(c);
                else if (c < ' ')
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
