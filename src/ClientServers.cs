/*
 * Keeps an ordered list of ClientServer entries and converts it to and from XML, where each entry
 * is a server element whose content is handled by ClientServer. Loading rebuilds the list from
 * scratch, so calling it replaces the list rather than merging into it.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Melledor.StreamingServer.Common
{
    public class ClientServers
    {
        public List<ClientServer> ServerList = new List<ClientServer>();

        public ClientServers()
        {
            ServerList = new List<ClientServer>();
        }

        public ClientServers(string input)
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
                // The list is replaced only after the fragment parses. If parsing throws, the
                // earlier list is kept, which the field initializer guarantees is non-null.
                ServerList = new List<ClientServer>();
                foreach (XmlNode n in xmlDoc.DocumentElement.ChildNodes)
                {
                    XmlElement e = n as XmlElement;
                    // Non-element nodes such as text or comments, and elements with any other
                    // name, are skipped.
                    if (e != null && e.Name == "server")
                    {
                        ClientServer s = new ClientServer(e.InnerXml);
                        ServerList.Add(s);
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
                foreach (ClientServer server in ServerList)
                {
                    XmlElement node = xmlDoc.CreateElement("server");
                    // The element's content is the server's own fragment. An entry whose export
                    // failed contributes an empty server element.
                    node.InnerXml = server.ExportAsXmlString();
                    xmlDoc.DocumentElement.AppendChild(node);
                }
                return xmlDoc.DocumentElement.InnerXml;
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
