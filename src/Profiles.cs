/*
 * Manages the ordered list of video profiles. The parameterless constructor fills it with seven
 * built-in profiles, while loading replaces it with profile elements parsed from an XML fragment,
 * each handed to Profile for its fields. Exporting wraps each Profile's own fragment in a profile
 * element under a placeholder root and returns the root's inner XML, which the load method reads
 * back.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Melledor.StreamingServer.Common
{
    public class Profiles
    {
        public List<Profile> ProfileList { get; set; }

        public Profiles()
        {
            GenerateStandardProfiles();
        }

        /// <summary>
        /// Does not add the standard profiles. The list comes only from input and stays null if
        /// input fails to parse.
        /// </summary>
        public Profiles(string input)
        {
            LoadFromXmlString(input);
        }

        /// <summary>
        /// Returns the name of the fifth standard profile, so it matches an entry that
        /// GenerateStandardProfiles creates.
        /// </summary>
        public static string GetDefaultProfileName()
        {
            return "1280*720 10fps 1200kbps";
        }

        /// <summary>
        /// Replaces any current list with seven profiles ranging from 640*480 to 1920*1080. Each
        /// name is written to match what Profile composes, for example 640*480, 10fps and 400kbps.
        /// </summary>
        public void GenerateStandardProfiles()
        {
            ProfileList = new List<Profile>();

            Profile profile = new Profile();
            profile.Name = "640*480 10fps 400kbps";
            profile.Bitrate = 400;
            profile.Frames = 10;
            profile.Resolution = "640*480";
            ProfileList.Add(profile);

            profile = new Profile();
            profile.Name = "640*480 30fps 800kbps";
            profile.Bitrate = 800;
            profile.Frames = 30;
            profile.Resolution = "640*480";
            ProfileList.Add(profile);

            profile = new Profile();
            profile.Name = "960*540 10fps 650kbps";
            profile.Bitrate = 650;
            profile.Frames = 10;
            profile.Resolution = "960*540";
            ProfileList.Add(profile);

            profile = new Profile();
            profile.Name = "960*540 30fps 1200kbps";
            profile.Bitrate = 1200;
            profile.Frames = 30;
            profile.Resolution = "960*540";
            ProfileList.Add(profile);

            profile = new Profile();
            profile.Name = "1280*720 10fps 1200kbps";
            profile.Bitrate = 1200;
            profile.Frames = 10;
            profile.Resolution = "1280*720";
            ProfileList.Add(profile);

            profile = new Profile();
            profile.Name = "1280*720 30fps 2000kbps";
            profile.Bitrate = 2000;
            profile.Frames = 30;
            profile.Resolution = "1280*720";
            ProfileList.Add(profile);

            profile = new Profile();
            profile.Name = "1920*1080 25fps 4000kbps";
            profile.Bitrate = 4000;
            profile.Frames = 25;
            profile.Resolution = "1920*1080";
            ProfileList.Add(profile);
        }

        public void LoadFromXmlString(string input)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<tempRoot/>");
                xmlDoc.DocumentElement.InnerXml = input;
                // The list is reset only after input parses, so malformed input leaves the current
                // list. Input with no profile elements gives an empty list.
                ProfileList = new List<Profile>();
                foreach (XmlNode n in xmlDoc.DocumentElement.ChildNodes)
                {
                    XmlElement e = n as XmlElement;
                    if (e != null && e.Name == "profile")
                    {
                        Profile p = new Profile(e.InnerXml);
                        ProfileList.Add(p);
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
                // Throws inside the try when ProfileList is null, so the method then returns an
                // empty string.
                foreach (Profile profile in ProfileList)
                {
                    XmlElement node = xmlDoc.CreateElement("profile");
                    node.InnerXml = profile.ExportAsXmlString();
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
