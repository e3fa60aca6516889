/*
 * Holds the mobile client's settings as typed properties and moves them between an XML fragment
 * and a JSON text. ImportConfigFromXml parses the fragment into the shared base-class document,
 * caches each known child element in a field and converts its text into the matching property.
 * GenerateConfigXml writes the properties back into that same document, creating any missing
 * children, and returns the root's inner XML. Because the document is kept after import, elements
 * this class does not know survive a round trip. ExportToJSON imports into a fresh instance and
 * prints every property as JSON.
 */
using System;
using System.Text;
using System.Xml;

namespace Melledor.StreamingServer.Common
{
    public class MobileClientConfigHelper : MobileApplicationConfigHelperBase
    {
        /// <summary>
        /// Cached child elements of the working document, one per setting. Each import and each
        /// generate refreshes them; after an import, a field is null when its element was absent.
        /// </summary>
        private XmlElement _PauseButton;
        private XmlElement _ProfileChange;
        private XmlElement _ProfileDecrement;
        private XmlElement _ProfileProgressiveChanges;
        private XmlElement _ShowBandwidth;
        private XmlElement _layout;
        private XmlElement _ptzLockDuration;
        private XmlElement _themecolour;
        private XmlElement _PTTPressandHold;
        private XmlElement _defaultServer;
        private XmlElement _servers;
        private XmlElement _ptzProtectionPermission;
        private XmlElement _pauseAndZoomPermission;
        private XmlElement _showBandwidthPermission;
        private XmlElement _pttPressAndHoldPermission;
        private XmlElement _showRecordButton;

        /// <summary>
        /// Typed setting values. The constructor sets their defaults, and import overwrites only
        /// those whose element is present and parses.
        /// </summary>
        public bool PauseButton { get; set; }
        public bool ProfileChange { get; set; }
        public bool ProfileDecrement { get; set; }
        public bool ProfileProgressiveChanges { get; set; }
        public bool ShowBandwidth { get; set; }
        public int Layout { get; set; }
        public int PtzLockDuration { get; set; }
        public RGBA Themecolour { get; set; }
        public bool PTTPressandHold { get; set; }
        public int DefaultServer { get; set; }
        public ClientServers Servers { get; set; }
        public bool PtzProtectionPermission { get; set; }
        public bool PauseAndZoomPermission { get; set; }
        public bool ShowBandwidthPermission { get; set; }
        public bool PttPressAndHoldPermission { get; set; }
        public bool ShowRecordButton { get; set; }

        public MobileClientConfigHelper()
        {
            PauseButton = false;
            ProfileChange = false;
            ProfileDecrement = false;
            ProfileProgressiveChanges = false;
            ShowBandwidth = false;
            Layout = 0;
            // The theme colour defaults to the components 228, 6, 33 and 255, the same values that
            // RGBA's parameterless constructor sets.
            PtzLockDuration = 3;
            Themecolour = new RGBA("228,6,33,255");
            PTTPressandHold = false;
            DefaultServer = 0;
            // Servers must be non-null before import, because import loads into this instance
            // rather than assigning a new one.
            Servers = new ClientServers();
            PtzProtectionPermission = true;
            PauseAndZoomPermission = true;
            ShowBandwidthPermission = true;
            PttPressAndHoldPermission = true;
            ShowRecordButton = false;
        }

        public void ImportConfigFromXml(string xml)
        {
            try
            {
                int tempInt = 0;
                _xmlDoc = new XmlDocument();
                _xmlDoc.LoadXml("<tempRoot/>");
                // The fragment has several top-level elements, so it is parsed as the content of a
                // placeholder root. Malformed XML throws here and leaves every property unchanged.
                _xmlDoc.DocumentElement.InnerXml = xml;
                // All lookups run before any conversion, so the cached fields reflect the new
                // document even when a later parse throws.
                _PauseButton = FindNode("PauseButton");
                _ProfileChange = FindNode("ProfileChange");
                _ProfileDecrement = FindNode("ProfileDecrement");
                _ProfileProgressiveChanges = FindNode("ProfileProgressiveChanges");
                _ShowBandwidth = FindNode("ShowBandwidth");
                _layout = FindNode("layout");
                _ptzLockDuration = FindNode("ptzLockDuration");
                _themecolour = FindNode("themecolour");
                _PTTPressandHold = FindNode("PTTPressandHold");
                _defaultServer = FindNode("defaultServer");
                _servers = FindNode("servers");
                _ptzProtectionPermission = FindNode("ptzProtectionPermission");
                _pauseAndZoomPermission = FindNode("pauseAndZoomPermission");
                _showBandwidthPermission = FindNode("showBandwidthPermission");
                _pttPressAndHoldPermission = FindNode("pttPressAndHoldPermission");
                _showRecordButton = FindNode("showRecordButton");
                // bool.Parse accepts only true or false in any letter case. Any other text,
                // including empty text, throws, and the catch then abandons all remaining
                // settings, which keep their previous values.
                if (_PauseButton != null)
                {
                    PauseButton = bool.Parse(_PauseButton.InnerXml);
                }
                if (_ProfileChange != null)
                {
                    ProfileChange = bool.Parse(_ProfileChange.InnerXml);
                }
                if (_ProfileDecrement != null)
                {
                    ProfileDecrement = bool.Parse(_ProfileDecrement.InnerXml);
                }
                if (_ProfileProgressiveChanges != null)
                {
                    ProfileProgressiveChanges = bool.Parse(_ProfileProgressiveChanges.InnerXml);
                }
                if (_ShowBandwidth != null)
                {
                    ShowBandwidth = bool.Parse(_ShowBandwidth.InnerXml);
                }
                // Integers use TryParse, so a bad layout, lock duration or default server is
                // ignored and the next setting is still read.
                if (_layout != null && int.TryParse(_layout.InnerXml, out tempInt))
                {
                    Layout = tempInt;
                }
                if (_ptzLockDuration != null && int.TryParse(_ptzLockDuration.InnerXml, out tempInt))
                {
                    PtzLockDuration = tempInt;
                }
                // RGBA parsing throws on non-numeric parts, which ends the import here just as a
                // bad boolean does. Missing parts stay 0 in the new colour.
                if (_themecolour != null)
                {
                    Themecolour = new RGBA(_themecolour.InnerXml);
                }
                if (_PTTPressandHold != null)
                {
                    PTTPressandHold = bool.Parse(_PTTPressandHold.InnerXml);
                }
                if (_defaultServer != null && int.TryParse(_defaultServer.InnerXml, out tempInt))
                {
                    DefaultServer = tempInt;
                }
                if (_servers != null)
                {
                    // Replaces the server list with the content of the servers element. When the
                    // element is absent, the current list is kept.
                    Servers.LoadFromXmlString(_servers.InnerXml);
                }
                if (_ptzProtectionPermission != null)
                {
                    PtzProtectionPermission = bool.Parse(_ptzProtectionPermission.InnerXml);
                }
                if (_pauseAndZoomPermission != null)
                {
                    PauseAndZoomPermission = bool.Parse(_pauseAndZoomPermission.InnerXml);
                }
                if (_showBandwidthPermission != null)
                {
                    ShowBandwidthPermission = bool.Parse(_showBandwidthPermission.InnerXml);
                }
                if (_pttPressAndHoldPermission != null)
                {
                    PttPressAndHoldPermission = bool.Parse(_pttPressAndHoldPermission.InnerXml);
                }
                if (_showRecordButton != null)
                {
                    ShowRecordButton = bool.Parse(_showRecordButton.InnerXml);
                }
            }
            catch (Exception)
            {
            }
        }

        public string GenerateConfigXml()
        {
            try
            {
                // A document left by an earlier import is reused, so unknown elements and the
                // existing element order are preserved. A fresh placeholder root is created only
                // when there is no document yet.
                if (_xmlDoc == null)
                {
                    _xmlDoc = new XmlDocument();
                    _xmlDoc.LoadXml("<tempRoot/>");
                }
                // Missing elements are appended in this call order, so a document built from
                // scratch lists the settings in exactly this sequence.
                _PauseButton = FindNodeOrCreate("PauseButton");
                _ProfileChange = FindNodeOrCreate("ProfileChange");
                _ProfileDecrement = FindNodeOrCreate("ProfileDecrement");
                _ProfileProgressiveChanges = FindNodeOrCreate("ProfileProgressiveChanges");
                _ShowBandwidth = FindNodeOrCreate("ShowBandwidth");
                _layout = FindNodeOrCreate("layout");
                _ptzLockDuration = FindNodeOrCreate("ptzLockDuration");
                _themecolour = FindNodeOrCreate("themecolour");
                _PTTPressandHold = FindNodeOrCreate("PTTPressandHold");
                _defaultServer = FindNodeOrCreate("defaultServer");
                _servers = FindNodeOrCreate("servers");
                _ptzProtectionPermission = FindNodeOrCreate("ptzProtectionPermission");
                _pauseAndZoomPermission = FindNodeOrCreate("pauseAndZoomPermission");
                _showBandwidthPermission = FindNodeOrCreate("showBandwidthPermission");
                _pttPressAndHoldPermission = FindNodeOrCreate("pttPressAndHoldPermission");
                _showRecordButton = FindNodeOrCreate("showRecordButton");
                if (_PauseButton != null)
                {
                    // bool.ToString gives True or False, which bool.Parse reads back on import.
                    _PauseButton.InnerXml = PauseButton.ToString();
                }
                if (_ProfileChange != null)
                {
                    _ProfileChange.InnerXml = ProfileChange.ToString();
                }
                if (_ProfileDecrement != null)
                {
                    _ProfileDecrement.InnerXml = ProfileDecrement.ToString();
                }
                if (_ProfileProgressiveChanges != null)
                {
                    _ProfileProgressiveChanges.InnerXml = ProfileProgressiveChanges.ToString();
                }
                if (_ShowBandwidth != null)
                {
                    _ShowBandwidth.InnerXml = ShowBandwidth.ToString();
                }
                if (_layout != null)
                {
                    _layout.InnerXml = Layout.ToString();
                }
                if (_ptzLockDuration != null)
                {
                    _ptzLockDuration.InnerXml = PtzLockDuration.ToString();
                }
                if (_themecolour != null)
                {
                    // Written as comma-separated R,G,B,A, for example 228,6,33,255, which is the
                    // format RGBA's string constructor parses.
                    _themecolour.InnerXml = Themecolour.OutputString();
                }
                if (_PTTPressandHold != null)
                {
                    _PTTPressandHold.InnerXml = PTTPressandHold.ToString();
                }
                if (_defaultServer != null)
                {
                    _defaultServer.InnerXml = DefaultServer.ToString();
                }
                if (_servers != null)
                {
                    // Replaces the element's content with freshly exported server elements, so
                    // stale servers from the imported document do not remain.
                    _servers.InnerXml = Servers.ExportAsXmlString();
                }
                if (_ptzProtectionPermission != null)
                {
                    _ptzProtectionPermission.InnerXml = PtzProtectionPermission.ToString();
                }
                if (_pauseAndZoomPermission != null)
                {
                    _pauseAndZoomPermission.InnerXml = PauseAndZoomPermission.ToString();
                }
                if (_showBandwidthPermission != null)
                {
                    _showBandwidthPermission.InnerXml = ShowBandwidthPermission.ToString();
                }
                if (_pttPressAndHoldPermission != null)
                {
                    _pttPressAndHoldPermission.InnerXml = PttPressAndHoldPermission.ToString();
                }
                if (_showRecordButton != null)
                {
                    _showRecordButton.InnerXml = ShowRecordButton.ToString();
                }
                // Any exception while building returns an empty string rather than partial XML.
                return _xmlDoc.DocumentElement.InnerXml;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Builds the JSON text by hand as an array holding one object, with one property per line.
        /// It first imports xmlConfig into a new helper, so defaults fill any missing or unparsable
        /// settings.
        /// </summary>
        public static string ExportToJSON(string xmlConfig) {
            MobileClientConfigHelper helper = new MobileClientConfigHelper();
            helper.ImportConfigFromXml(xmlConfig);

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("[");
            sb.AppendLine("{");

            // bool.ToString gives True or False; lowering it produces the JSON literals true and
            // false.
            string temp = $"\"pauseButton\": {helper.PauseButton.ToString().ToLower()},";
            sb.AppendLine(temp);

            temp = $"\"profileChange\": {helper.ProfileChange.ToString().ToLower()},";
            sb.AppendLine(temp);

            temp = $"\"profileDecrement\": {helper.ProfileDecrement.ToString().ToLower()},";
            sb.AppendLine(temp);

            temp = $"\"profileProgressiveChanges\": {helper.ProfileProgressiveChanges.ToString().ToLower()},";
            sb.AppendLine(temp);

            temp = $"\"showBandwidth\": {helper.ShowBandwidth.ToString().ToLower()},";
            sb.AppendLine(temp);

            temp = $"\"layout\": {helper.Layout},";
            sb.AppendLine(temp);

            temp = $"\"ptzLockDuration\": {helper.PtzLockDuration.ToString()},";
            sb.AppendLine(temp);

            // The colour is emitted as a quoted string such as "228,6,33,255", not as separate
            // numbers.
            temp = $"\"themecolour\": \"{helper.Themecolour.OutputString()}\",";
            sb.AppendLine(temp);

            temp = $"\"pttPressandHold\": {helper.PTTPressandHold.ToString().ToLower()},";
            sb.AppendLine(temp);

            // defaultServer is written as a JSON string, for example "0", while layout and
            // ptzLockDuration are written as bare numbers.
            temp = $"\"defaultServer\": \"{helper.DefaultServer}\",";
            sb.AppendLine(temp);

            sb.AppendLine("\"servers\": [");
            // A comma line comes before every server after the first, so two servers produce two
            // objects separated by one comma, with no trailing comma.
            for (int i = 0; i < helper.Servers.ServerList.Count; i++) {
                if (i != 0) {
                    sb.AppendLine(",");
                }
                ClientServer s = helper.Servers.ServerList[i];
                sb.AppendLine("{");
                // Host and username are free text from the XML and go through EscapeJson; port and
                // encryption are integers and need no quoting.
                temp = $"\"host\": \"{EscapeJson(s.Host)}\",";
                sb.AppendLine(temp);
                temp = $"\"username\": \"{EscapeJson(s.Username)}\",";
                sb.AppendLine(temp);
                temp = $"\"port\": {s.Port},";
                sb.AppendLine(temp);
                temp = $"\"encryption\": {s.Encryption}";
                sb.AppendLine(temp);
                sb.AppendLine("}");
            }
            // The closing bracket of the array carries the comma because more properties follow.
            sb.AppendLine("],");

            temp = $"\"ptzProtectionPermission\": {helper.PtzProtectionPermission.ToString().ToLower()},";
            sb.AppendLine(temp);

            temp = $"\"pauseAndZoomPermission\": {helper.PauseAndZoomPermission.ToString().ToLower()},";
            sb.AppendLine(temp);

            temp = $"\"showBandwidthPermission\": {helper.ShowBandwidthPermission.ToString().ToLower()},";
            sb.AppendLine(temp);

            temp = $"\"pttPressAndHoldPermission\": {helper.PttPressAndHoldPermission.ToString().ToLower()},";
            sb.AppendLine(temp);

            // The last property has no trailing comma. ShowRecordButton is published under the key
            // recordButton.
            temp = $"\"recordButton\": {helper.ShowRecordButton.ToString().ToLower()}";
            sb.AppendLine(temp);

            sb.AppendLine("}");
            sb.AppendLine("]");

            return sb.ToString();
        }
    }
}
