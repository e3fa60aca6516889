/*
 * Holds one encoder server entry (host, stream id, port and encryption) and round-trips it through
 * an XML fragment of sibling elements, using the base class's shared document and child-lookup
 * helpers. LoadFromXmlString wraps the fragment in a temporary root, copies each recognised child
 * into a property and then clears the document. ExportAsXmlString builds a new document, appends
 * host, streamid, port and encryption in that order and returns the root's inner XML, so the
 * wrapper never reaches the caller. EncoderServers drives both methods for each server element.
 */
using System;
using System.Xml;

namespace Melledor.StreamingServer.Common
{
    public class EncoderServer : MobileApplicationConfigHelperBase
    {
        public string Host { get; set; }
        public string Streamid { get; set; }
        public int Port { get; set; }
        public int Encryption { get; set; }

        public EncoderServer()
        {
            Host = "";
            Streamid = "";
            Port = 0;
            Encryption = 0;
        }

        /// <summary>
        /// Skips the parameterless defaults, so elements absent from input leave Host and Streamid
        /// null and the integers at 0.
        /// </summary>
        public EncoderServer(string input)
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
                XmlElement node = FindNode("host");
                if (node != null)
                {
                    Host = node.InnerText;
                }
                node = FindNode("streamid");
                if (node != null)
                {
                    Streamid = node.InnerText;
                }
                node = FindNode("port");
                // TryParse stops a malformed or empty port from throwing; Port then keeps its
                // earlier value.
                if (node != null && int.TryParse(node.InnerXml, out tempInt))
                {
                    Port = tempInt;
                }
                node = FindNode("encryption");
                if (node != null && int.TryParse(node.InnerXml, out tempInt))
                {
                    Encryption = tempInt;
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
                XmlElement node = FindNodeOrCreate("host");
                if (node != null)
                {
                    // InnerText escapes markup characters, so a host containing & is written as an
                    // entity and read back intact by InnerText on load.
                    node.InnerText = Host;
                }
                node = FindNodeOrCreate("streamid");
                if (node != null)
                {
                    node.InnerText = Streamid;
                }
                node = FindNodeOrCreate("port");
                if (node != null)
                {
                    node.InnerXml = Port.ToString();
                }
                node = FindNodeOrCreate("encryption");
                if (node != null)
                {
                    node.InnerXml = Encryption.ToString();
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
            return Host;
        }
    }
}
