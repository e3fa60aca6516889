/*
 * Describes one video profile (name, bitrate, frame rate and resolution) and converts it to and
 * from an XML fragment using the base class helpers. Loading reads bitrate, frames and resolution
 * before name, because a missing name is composed from those three. Exporting writes name,
 * bitrate, frames and resolution in that order and returns the placeholder root's inner XML.
 */
using System;
using System.Xml;

namespace Melledor.StreamingServer.Common
{
    public class Profile : MobileApplicationConfigHelperBase
    {
        public string Name { get; set; }
        public int Bitrate { get; set; }
        public int Frames { get; set; }
        public string Resolution { get; set; }

        /// <summary>
        /// These defaults are used only by this constructor. The string constructor starts from
        /// type defaults instead, so absent elements give 0 and null.
        /// </summary>
        public Profile()
        {
            Name = "Profile 1";
            Bitrate = 6;
            Frames = 1;
            Resolution = "352*288";
        }

        public Profile(string input)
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
                XmlElement node = FindNode("bitrate");
                // Non-integer or empty bitrate text is ignored by TryParse, leaving the value the
                // property already had.
                if (node != null && int.TryParse(node.InnerXml, out tempInt))
                {
                    Bitrate = tempInt;
                }
                node = FindNode("frames");
                if (node != null && int.TryParse(node.InnerXml, out tempInt))
                {
                    Frames = tempInt;
                }
                node = FindNode("resolution");
                if (node != null)
                {
                    Resolution = node.InnerText;
                }
                node = FindNode("name");
                if (node != null)
                {
                    Name = node.InnerText;
                }
                else
                {
                    // Composes the name from the other fields; for example, resolution 640*480,
                    // frames 10 and bitrate 400 give "640*480 10fps 400kbps", the same pattern the
                    // standard profiles in Profiles use.
                    Name = $"{Resolution} {Frames}fps {Bitrate}kbps";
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
                XmlElement node = FindNodeOrCreate("name");
                if (node != null)
                {
                    // InnerText escapes markup, so a name or resolution holding < or & survives.
                    // Numbers need no escaping and go in as InnerXml.
                    node.InnerText = Name;
                }
                node = FindNodeOrCreate("bitrate");
                if (node != null)
                {
                    node.InnerXml = Bitrate.ToString();
                }
                node = FindNodeOrCreate("frames");
                if (node != null)
                {
                    node.InnerXml = Frames.ToString();
                }
                node = FindNodeOrCreate("resolution");
                if (node != null)
                {
                    node.InnerText = Resolution;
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
            return Name;
        }
    }
}
