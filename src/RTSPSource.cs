/*
 * Holds one RTSP source (an address and a transport number) and round-trips it through an XML
 * fragment. Loading wraps the fragment in a placeholder root and reads the address and transport
 * children through the base class. Exporting creates them in that order in a new document and
 * returns the root's inner XML.
 */
using System;
using System.Xml;

namespace Melledor.StreamingServer.Common
{
    public class RTSPSource : MobileApplicationConfigHelperBase
    {
        public string Address { get; set; }
        public int Transport { get; set; }

        public RTSPSource()
        {
            Address = "";
            Transport = 0;
        }

        /// <summary>
        /// Skips the parameterless defaults, so a missing address stays null and a missing
        /// transport stays 0.
        /// </summary>
        public RTSPSource(string input)
        {
            LoadFromXmlString(input);
        }

        public void LoadFromXmlString(string input)
        {
            try
            {
                int tempInt = 0;
                _xmlDoc = new XmlDocument();
                _xmlDoc.LoadXml("<tempRoot/>");
                _xmlDoc.DocumentElement.InnerXml = input;
                XmlElement node = FindNode("address");
                if (node != null)
                {
                    Address = node.InnerText;
                }
                node = FindNode("transport");
                // Transport text that is not an integer is ignored rather than throwing.
                if (node != null && int.TryParse(node.InnerXml, out tempInt))
                {
                    Transport = tempInt;
                }
                _xmlDoc = null;
            }
            catch (Exception)
            {
            }
        }

        public string ExportAsXmlString()
        {
            try
            {
                _xmlDoc = new XmlDocument();
                _xmlDoc.LoadXml("<tempRoot/>");
                XmlElement node = FindNodeOrCreate("address");
                if (node != null)
                {
                    // InnerText escapes characters such as &, which an address may hold, and load
                    // decodes them through InnerText.
                    node.InnerText = Address;
                }
                node = FindNodeOrCreate("transport");
                if (node != null)
                {
                    node.InnerXml = Transport.ToString();
                }
                return _xmlDoc.DocumentElement.InnerXml;
            }
            catch (Exception)
            {
                return "";
            }
        }

        public override string ToString()
        {
            return Address;
        }
    }
}
