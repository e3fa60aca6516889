/*
 * Keeps the ordered list of RTSP sources and serialises it as a sequence of source elements, each
 * carrying one RTSPSource's own fragment. Loading rebuilds the list from those elements in
 * document order.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Melledor.StreamingServer.Common
{
    public class RTSPSources
    {
        public List<RTSPSource> Sources = new List<RTSPSource>();

        public RTSPSources()
        {
            Sources = new List<RTSPSource>();
        }

        public RTSPSources(string input)
        {
            LoadFromXmlString(input);
        }

        public void LoadFromXmlString(string input)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<tempRoot/>");
                xmlDoc.DocumentElement.InnerXml = input;
                // Set only after the fragment parses, so malformed input keeps the previous list.
                // The field initializer guarantees a non-null list even then.
                Sources = new List<RTSPSource>();
                foreach (XmlNode n in xmlDoc.DocumentElement.ChildNodes)
                {
                    XmlElement e = n as XmlElement;
                    // Only elements named exactly source count; text, comments and other elements
                    // are skipped.
                    if (e != null && e.Name == "source")
                    {
                        RTSPSource s = new RTSPSource(e.InnerXml);
                        Sources.Add(s);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public string ExportAsXmlString()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<tempRoot/>");
                foreach (RTSPSource source in Sources)
                {
                    XmlElement node = xmlDoc.CreateElement("source");
                    node.InnerXml = source.ExportAsXmlString();
                    xmlDoc.DocumentElement.AppendChild(node);
                }
                return xmlDoc.DocumentElement.InnerXml;
            }
            catch (Exception)
            {
                // Any failure while exporting yields an empty string, not a partial list.
                return "";
            }
        }
    }
}
