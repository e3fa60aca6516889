/*
 * Holds a mobile encoder's settings as typed properties and moves them between an XML fragment and
 * those properties. ImportConfigFromXml wraps the fragment in a temporary root, looks up each
 * known element and overwrites the matching property, keeping constructor defaults for elements it
 * does not find. GenerateConfigXml writes the properties back into the document kept in _xmlDoc,
 * reusing the one from the last import when there is one, and returns the fragment without its
 * wrapper. ExportToJSON passes XML through a fresh instance's import and renders the result as a
 * hand-built JSON array holding one object.
 */
using System;
using System.Text;
using System.Xml;

namespace Melledor.StreamingServer.Common
{
    /// <summary>
    /// Callers read and edit the properties; the private XmlElement fields only hold nodes looked
    /// up during one import or export call, while _xmlDoc, FindNode, FindNodeOrCreate and
    /// EscapeJson come from MobileApplicationConfigHelperBase.
    /// </summary>
    public class MobileEncoderConfigHelper : MobileApplicationConfigHelperBase
    {
        public bool BTMic { get; set; }
        public bool PTTAudio { get; set; }
        public bool PreeventBuffer { get; set; }
        public bool ArchiveAudio { get; set; }
        /// <summary>
        /// Import and export both raise any value below 1000 up to 1000, so the default of 1000 is
        /// also the floor.
        /// </summary>
        public int Archivemaxsize { get; set; }
        public string DefaultProfile { get; set; }
        public bool AutoConnect { get; set; }
        public bool DateTimeOverlay { get; set; }
        public bool H265 { get; set; }
        public bool LiveAudio { get; set; }
        public bool LiveVideo { get; set; }
        public bool MessageNotifications { get; set; }
        public bool Backgroundmode { get; set; }
        public bool Overlay { get; set; }
        public bool Sendlocation { get; set; }
        public int Layout { get; set; }
        public int PreeventBufferDuration { get; set; }
        public int ProfileAutoChangeTime { get; set; }
        public int ProfileDecreaseTime { get; set; }
        /// <summary>
        /// Import replaces this with a new Profiles object, whereas Servers and Rtspsources keep
        /// their existing instances and are reloaded in place.
        /// </summary>
        public Profiles Profiles { get; set; }
        public RGBA Themecolour { get; set; }
        public int Videosource { get; set; }
        public int RecordingSelection { get; set; }
        public bool Defaultfocus { get; set; }
        public bool Defaultmacro { get; set; }
        public bool Defaultautofocus { get; set; }
        public bool Defaulttorch { get; set; }
        public int DefaultServer { get; set; }
        public EncoderServers Servers { get; set; }
        public RTSPSources Rtspsources { get; set; }

        /// <summary>
        /// Permission flags travel through XML and JSON the same way as the settings above, with
        /// ResetProfilesPermission as the one exception.
        /// </summary>
        public bool RtspSourcesPermission { get; set; }
        public bool TimeDateOverlayPermission { get; set; }
        public bool AutoConnectPermission { get; set; }
        public bool LiveVideoPermission { get; set; }
        public bool LiveAudioPermission { get; set; }
        public bool PTTAudioPermission { get; set; }
        public bool BluetoothMicPermission { get; set; }
        public bool RecordingPermission { get; set; }
        public bool SendLocationPermission { get; set; }
        public bool AutoIncrementProfilePermission { get; set; }
        public bool AutoChangeProfilePermission { get; set; }
        /// <summary>
        /// The setter is private and there is no XML element for it, so only the constructor sets
        /// it; it stays true and ExportToJSON emits true for it.
        /// </summary>
        public bool ResetProfilesPermission { get; private set; }
        public bool ProfileEditingPermission { get; set; }

        /// <summary>
        /// Each field is reassigned at the start of both ImportConfigFromXml and GenerateConfigXml,
        /// so its value matters only for the lookup-then-read or lookup-then-write within that
        /// call.
        /// </summary>
        private XmlElement _BTMic;
        private XmlElement _PTTAudio;
        private XmlElement _PreeventBuffer;
        private XmlElement _archiveAudio;
        private XmlElement _archivemaxsize;
        private XmlElement _defaultProfile;
        private XmlElement _AutoConnect;
        private XmlElement _DateTimeOverlay;
        private XmlElement _H265;
        private XmlElement _LiveAudio;
        private XmlElement _LiveVideo;
        private XmlElement _MessageNotifications;
        private XmlElement _backgroundmode;
        private XmlElement _overlay;
        private XmlElement _sendlocation;
        private XmlElement _layout;
        private XmlElement _preeventBufferDuration;
        private XmlElement _profileAutoChangeTime;
        private XmlElement _profileDecreaseTime;
        private XmlElement _profiles;
        private XmlElement _themecolour;
        private XmlElement _videosource;
        private XmlElement _recordingSelection;
        private XmlElement _defaultfocus;
        private XmlElement _defaultmacro;
        private XmlElement _defaultautofocus;
        private XmlElement _defaulttorch;
        private XmlElement _defaultServer;
        private XmlElement _servers;
        private XmlElement _rtspsources;

        /// <summary>
        /// There is no element field for ResetProfilesPermission, which is neither read from nor
        /// written to XML.
        /// </summary>
        private XmlElement _rtspSourcesPermission;
        private XmlElement _timeDateOverlayPermission;
        private XmlElement _autoConnectPermission;
        private XmlElement _liveVideoPermission;
        private XmlElement _liveAudioPermission;
        private XmlElement _pttAudioPermission;
        private XmlElement _bluetoothMicPermission;
        private XmlElement _recordingPermission;
        private XmlElement _sendLocationPermission;
        private XmlElement _autoIncrementProfilePermission;
        private XmlElement _autoChangeProfilePermission;
        private XmlElement _profileEditingPermission;

        /// <summary>
        /// These values are what ImportConfigFromXml keeps for any element the XML lacks or that
        /// comes after a parse failure, and therefore what ExportToJSON reports in those cases.
        /// </summary>
        public MobileEncoderConfigHelper()
        {
            // set the default values:
            BTMic = false;
            PTTAudio = false;
            PreeventBuffer = false;
            ArchiveAudio = false;
            // Matches the floor of 1000 that import and export enforce.
            Archivemaxsize = 1000;
            DefaultProfile = Profiles.GetDefaultProfileName();
            AutoConnect = true;
            DateTimeOverlay = false;
            H265 = false;
            LiveAudio = false;
            LiveVideo = true;
            MessageNotifications = false;
            Backgroundmode = false;
            Overlay = false;
            Sendlocation = true;
            Layout = 0;
            PreeventBufferDuration = 10;
            ProfileAutoChangeTime = 30;
            ProfileDecreaseTime = 10;
            // Creating non-null objects here lets GenerateConfigXml and ExportToJSON call
            // ExportAsXmlString, OutputString and the list properties even if no import has run or
            // the import stopped early.
            Profiles = new Profiles();
            Themecolour = new RGBA();
            Videosource = 0;
            RecordingSelection = 0;
            Defaultfocus = false;
            Defaultmacro = false;
            Defaultautofocus = false;
            Defaulttorch = false;
            DefaultServer = 0;
            Servers = new EncoderServers();
            Rtspsources = new RTSPSources();
            
            RtspSourcesPermission = true;
            TimeDateOverlayPermission = true;
            AutoConnectPermission = true;
            // Unlike the other permission flags, live video starts out disallowed.
            LiveVideoPermission = false;
            LiveAudioPermission = true;
            PTTAudioPermission = true;
            BluetoothMicPermission = true;
            RecordingPermission = true;
            SendLocationPermission = true;
            AutoIncrementProfilePermission = true;
            AutoChangeProfilePermission = true;
            ResetProfilesPermission = true;
            ProfileEditingPermission = true;
        }

        /// <summary>
        /// Overwrites properties from an XML string holding sibling elements; only elements with
        /// the expected names are read, and anything else is kept only in _xmlDoc.
        /// </summary>
        public void ImportConfigFromXml(string xml)
        {
            // Any exception, whether from malformed XML or from bool.Parse or int.Parse on bad
            // text, is caught and dropped: properties set before the failure keep their new
            // values, all later ones keep what they had, and the method returns normally.
            try
            {
                // Shared out target for the integer TryParse calls below; its value is used only
                // when TryParse has returned true.
                int tempInt;
                // A new document replaces any earlier one, so a later GenerateConfigXml writes
                // into these imported elements and carries along elements this class does not
                // handle.
                _xmlDoc = new XmlDocument();
                // The temporary root lets a fragment with several top-level elements, for example
                // <BTMic>true</BTMic><layout>2</layout>, parse as one document; assigning InnerXml
                // parses the string and throws on malformed markup.
                _xmlDoc.LoadXml("<tempRoot/>");
                _xmlDoc.DocumentElement.InnerXml = xml;

                // A null result leaves the matching property untouched in the guarded assignments
                // below.
                _BTMic = FindNode("BTMic");
                _PTTAudio = FindNode("PTTAudio");
                _PreeventBuffer = FindNode("PreeventBuffer");
                _archiveAudio = FindNode("archiveAudio");
                _archivemaxsize = FindNode("archivemaxsize");
                _defaultProfile = FindNode("defaultProfile");
                _AutoConnect = FindNode("AutoConnect");
                _DateTimeOverlay = FindNode("DateTimeOverlay");
                _H265 = FindNode("H265");
                _LiveAudio = FindNode("LiveAudio");
                _LiveVideo = FindNode("LiveVideo");
                _MessageNotifications = FindNode("MessageNotifications");
                _backgroundmode = FindNode("backgroundmode");
                _overlay = FindNode("overlay");
                _sendlocation = FindNode("sendlocation");
                _layout = FindNode("layout");
                _preeventBufferDuration = FindNode("preeventBufferDuration");
                _profileAutoChangeTime = FindNode("profileAutoChangeTime");
                _profileDecreaseTime = FindNode("profileDecreaseTime");
                _profiles = FindNode("profiles");
                _themecolour = FindNode("themecolour");
                _videosource = FindNode("videosource");
                _recordingSelection = FindNode("recordingSelection");
                _defaultfocus = FindNode("defaultfocus");
                _defaultmacro = FindNode("defaultmacro");
                _defaultautofocus = FindNode("defaultautofocus");
                _defaulttorch = FindNode("defaulttorch");
                _defaultServer = FindNode("defaultServer");
                _servers = FindNode("servers");
                _rtspsources = FindNode("rtspsources");
                _rtspSourcesPermission = FindNode("rtspSourcesPermission");
                _timeDateOverlayPermission = FindNode("timeDateOverlayPermission");
                _autoConnectPermission = FindNode("autoConnectPermission");
                _liveVideoPermission = FindNode("liveVideoPermission");
                _liveAudioPermission = FindNode("liveAudioPermission");
                _pttAudioPermission = FindNode("pttAudioPermission");
                _bluetoothMicPermission = FindNode("bluetoothMicPermission");
                _recordingPermission = FindNode("recordingPermission");
                _sendLocationPermission = FindNode("sendLocationPermission");
                _autoIncrementProfilePermission = FindNode("autoIncrementProfilePermission");
                _autoChangeProfilePermission = FindNode("autoChangeProfilePermission");
                _profileEditingPermission = FindNode("profileEditingPermission");

                // bool.Parse accepts True or False in any letter case, with surrounding
                // whitespace, and throws on anything else such as 1 or yes, which ends the import
                // in the catch.
                if (_BTMic != null)
                    BTMic = bool.Parse(_BTMic.InnerXml);
                if (_PTTAudio != null)
                    PTTAudio = bool.Parse(_PTTAudio.InnerXml);
                if (_PreeventBuffer != null)
                    PreeventBuffer = bool.Parse(_PreeventBuffer.InnerXml);
                if (_archiveAudio != null)
                    ArchiveAudio = bool.Parse(_archiveAudio.InnerXml);
                // Accepts decimal text by parsing it as a float and truncating toward zero, so
                // 1500.9 becomes 1500 under a culture that uses a point as the decimal separator;
                // TryParse overwrites the initial 1000f either way.
                if (_archivemaxsize != null)
                {
                    float f = 1000f;
                    if (float.TryParse(_archivemaxsize.InnerXml, out f))
                    {
                        Archivemaxsize = (int) f;
                    }
                    else
                    {
                        // Reached only when the float parse fails; a throw here ends the import
                        // and leaves Archivemaxsize at its earlier value.
                        Archivemaxsize = int.Parse(_archivemaxsize.InnerXml);
                    }

                    // The floor is applied after parsing, so 250 or 999.5 both end up as 1000.
                    if (Archivemaxsize < 1000)
                        Archivemaxsize = 1000;
                }
                // Uses InnerText rather than InnerXml, so entity-escaped characters such as &amp;
                // come back as plain text and any child markup is flattened to its text.
                if (_defaultProfile != null)
                    DefaultProfile = _defaultProfile.InnerText;
                if (_AutoConnect != null)
                    AutoConnect = bool.Parse(_AutoConnect.InnerXml);
                if (_DateTimeOverlay != null)
                    DateTimeOverlay = bool.Parse(_DateTimeOverlay.InnerXml);
                if (_H265 != null)
                    H265 = bool.Parse(_H265.InnerXml);
                if (_LiveAudio != null)
                    LiveAudio = bool.Parse(_LiveAudio.InnerXml);
                if (_LiveVideo != null)
                    LiveVideo = bool.Parse(_LiveVideo.InnerXml);
                if (_MessageNotifications != null)
                    MessageNotifications = bool.Parse(_MessageNotifications.InnerXml);
                if (_backgroundmode != null)
                    Backgroundmode = bool.Parse(_backgroundmode.InnerXml);
                if (_overlay != null)
                    Overlay = bool.Parse(_overlay.InnerXml);
                if (_sendlocation != null)
                    Sendlocation = bool.Parse(_sendlocation.InnerXml);
                // Integer settings use TryParse, so a missing or non-numeric value keeps the
                // current value and the import goes on, unlike the boolean settings, which abort
                // it.
                if (_layout != null && int.TryParse(_layout.InnerXml, out tempInt))
                    Layout = tempInt;
                if (_preeventBufferDuration != null && int.TryParse(_preeventBufferDuration.InnerXml, out tempInt))
                    PreeventBufferDuration = tempInt;
                if (_profileAutoChangeTime != null && int.TryParse(_profileAutoChangeTime.InnerXml, out tempInt))
                    ProfileAutoChangeTime = tempInt;
                if (_profileDecreaseTime != null && int.TryParse(_profileDecreaseTime.InnerXml, out tempInt))
                    ProfileDecreaseTime = tempInt;
                // The whole profile list is rebuilt from the element's inner XML rather than
                // merged with the current one; the colour below is replaced the same way.
                if (_profiles != null)
                    Profiles = new Profiles(_profiles.InnerXml);
                if (_themecolour != null)
                    Themecolour = new RGBA(_themecolour.InnerXml);
                if (_videosource != null && int.TryParse(_videosource.InnerXml, out tempInt))
                    Videosource = tempInt;
                if (_recordingSelection != null && int.TryParse(_recordingSelection.InnerXml, out tempInt))
                    RecordingSelection = tempInt;
                if (_defaultfocus != null)
                    Defaultfocus = bool.Parse(_defaultfocus.InnerXml);
                if (_defaultmacro != null)
                    Defaultmacro = bool.Parse(_defaultmacro.InnerXml);
                if (_defaultautofocus != null)
                    Defaultautofocus = bool.Parse(_defaultautofocus.InnerXml);
                if (_defaulttorch != null)
                    Defaulttorch = bool.Parse(_defaulttorch.InnerXml);
                if (_defaultServer != null && int.TryParse(_defaultServer.InnerXml, out tempInt))
                    DefaultServer = tempInt;
                // Servers and RTSP sources reload into their existing objects through
                // LoadFromXmlString.
                if (_servers != null)
                    Servers.LoadFromXmlString(_servers.InnerXml);
                if (_rtspsources != null)
                    Rtspsources.LoadFromXmlString(_rtspsources.InnerXml);
                // Permission flags follow the same bool.Parse rule as the settings above;
                // ResetProfilesPermission has no element and is not read.
                if (_rtspSourcesPermission != null)
                    RtspSourcesPermission = bool.Parse(_rtspSourcesPermission.InnerXml);
                if (_timeDateOverlayPermission != null)
                    TimeDateOverlayPermission = bool.Parse(_timeDateOverlayPermission.InnerXml);
                if (_autoConnectPermission != null)
                    AutoConnectPermission = bool.Parse(_autoConnectPermission.InnerXml);
                if (_liveVideoPermission != null)
                    LiveVideoPermission = bool.Parse(_liveVideoPermission.InnerXml);
                if (_liveAudioPermission != null)
                    LiveAudioPermission = bool.Parse(_liveAudioPermission.InnerXml);
                if (_pttAudioPermission != null)
                    PTTAudioPermission = bool.Parse(_pttAudioPermission.InnerXml);
                if (_bluetoothMicPermission != null)
                    BluetoothMicPermission = bool.Parse(_bluetoothMicPermission.InnerXml);
                if (_recordingPermission != null)
                    RecordingPermission = bool.Parse(_recordingPermission.InnerXml);
                if (_sendLocationPermission != null)
                    SendLocationPermission = bool.Parse(_sendLocationPermission.InnerXml);
                if (_autoIncrementProfilePermission != null)
                    AutoIncrementProfilePermission = bool.Parse(_autoIncrementProfilePermission.InnerXml);
                if (_autoChangeProfilePermission != null)
                    AutoChangeProfilePermission = bool.Parse(_autoChangeProfilePermission.InnerXml);
                if (_profileEditingPermission != null)
                    ProfileEditingPermission = bool.Parse(_profileEditingPermission.InnerXml);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes every property into _xmlDoc and returns the root's inner XML, a fragment that
        /// ImportConfigFromXml can read back; returns an empty string if anything throws.
        /// </summary>
        public string GenerateConfigXml()
        {
            try
            {
                // Without a prior import, a fresh wrapper document is made; otherwise the imported
                // document is updated in place, so elements this class does not handle are kept in
                // the output.
                if (_xmlDoc == null)
                {
                    _xmlDoc = new XmlDocument();
                    _xmlDoc.LoadXml("<tempRoot/>");
                }

                // Elements that already exist are reused and overwritten below; the null checks
                // guard each write in case a lookup returns nothing.
                _BTMic = FindNodeOrCreate("BTMic");
                _PTTAudio = FindNodeOrCreate("PTTAudio");
                _PreeventBuffer = FindNodeOrCreate("PreeventBuffer");
                _archiveAudio = FindNodeOrCreate("archiveAudio");
                _archivemaxsize = FindNodeOrCreate("archivemaxsize");
                _defaultProfile = FindNodeOrCreate("defaultProfile");
                _AutoConnect = FindNodeOrCreate("AutoConnect");
                _DateTimeOverlay = FindNodeOrCreate("DateTimeOverlay");
                _H265 = FindNodeOrCreate("H265");
                _LiveAudio = FindNodeOrCreate("LiveAudio");
                _LiveVideo = FindNodeOrCreate("LiveVideo");
                _MessageNotifications = FindNodeOrCreate("MessageNotifications");
                _backgroundmode = FindNodeOrCreate("backgroundmode");
                _overlay = FindNodeOrCreate("overlay");
                _sendlocation = FindNodeOrCreate("sendlocation");
                _layout = FindNodeOrCreate("layout");
                _preeventBufferDuration = FindNodeOrCreate("preeventBufferDuration");
                _profileAutoChangeTime = FindNodeOrCreate("profileAutoChangeTime");
                _profileDecreaseTime = FindNodeOrCreate("profileDecreaseTime");
                _profiles = FindNodeOrCreate("profiles");
                _themecolour = FindNodeOrCreate("themecolour");
                _videosource = FindNodeOrCreate("videosource");
                _recordingSelection = FindNodeOrCreate("recordingSelection");
                _defaultfocus = FindNodeOrCreate("defaultfocus");
                _defaultmacro = FindNodeOrCreate("defaultmacro");
                _defaultautofocus = FindNodeOrCreate("defaultautofocus");
                _defaulttorch = FindNodeOrCreate("defaulttorch");
                _defaultServer = FindNodeOrCreate("defaultServer");
                _servers = FindNodeOrCreate("servers");
                _rtspsources = FindNodeOrCreate("rtspsources");
                _rtspSourcesPermission = FindNodeOrCreate("rtspSourcesPermission");
                _timeDateOverlayPermission = FindNodeOrCreate("timeDateOverlayPermission");
                _autoConnectPermission = FindNodeOrCreate("autoConnectPermission");
                _liveVideoPermission = FindNodeOrCreate("liveVideoPermission");
                _liveAudioPermission = FindNodeOrCreate("liveAudioPermission");
                _pttAudioPermission = FindNodeOrCreate("pttAudioPermission");
                _bluetoothMicPermission = FindNodeOrCreate("bluetoothMicPermission");
                _recordingPermission = FindNodeOrCreate("recordingPermission");
                _sendLocationPermission = FindNodeOrCreate("sendLocationPermission");
                _autoIncrementProfilePermission = FindNodeOrCreate("autoIncrementProfilePermission");
                _autoChangeProfilePermission = FindNodeOrCreate("autoChangeProfilePermission");
                _profileEditingPermission = FindNodeOrCreate("profileEditingPermission");

                // bool.ToString gives True or False, which bool.Parse in ImportConfigFromXml reads
                // back.
                if (_BTMic != null)
                    _BTMic.InnerXml = BTMic.ToString();
                if (_PTTAudio != null)
                    _PTTAudio.InnerXml = PTTAudio.ToString();
                if (_PreeventBuffer != null)
                    _PreeventBuffer.InnerXml = PreeventBuffer.ToString();
                if (_archiveAudio != null)
                    _archiveAudio.InnerXml = ArchiveAudio.ToString();
                // The floor is applied to the property itself before writing, so exporting also
                // changes Archivemaxsize on this object; for example, 500 becomes 1000 both here
                // and in the XML.
                if (_archivemaxsize != null)
                {
                    if (Archivemaxsize < 1000)
                        Archivemaxsize = 1000;
                    _archivemaxsize.InnerXml = Archivemaxsize.ToString();
                }
                // Set through InnerText, so characters such as < and & in the profile name are
                // escaped instead of being parsed as markup, mirroring the InnerText read on
                // import.
                if (_defaultProfile != null)
                    _defaultProfile.InnerText = DefaultProfile;
                if (_AutoConnect != null)
                    _AutoConnect.InnerXml = AutoConnect.ToString();
                if (_DateTimeOverlay != null)
                    _DateTimeOverlay.InnerXml = DateTimeOverlay.ToString();
                if (_H265 != null)
                    _H265.InnerXml = H265.ToString();
                if (_LiveAudio != null)
                    _LiveAudio.InnerXml = LiveAudio.ToString();
                if (_LiveVideo != null)
                    _LiveVideo.InnerXml = LiveVideo.ToString();
                if (_MessageNotifications != null)
                    _MessageNotifications.InnerXml = MessageNotifications.ToString();
                if (_backgroundmode != null)
                    _backgroundmode.InnerXml = Backgroundmode.ToString();
                if (_overlay != null)
                    _overlay.InnerXml = Overlay.ToString();
                if (_sendlocation != null)
                    _sendlocation.InnerXml = Sendlocation.ToString();
                // Integers are written as plain ToString text, which int.TryParse on import reads
                // back.
                if (_layout != null)
                    _layout.InnerXml = Layout.ToString();
                if (_preeventBufferDuration != null)
                    _preeventBufferDuration.InnerXml = PreeventBufferDuration.ToString();
                if (_profileAutoChangeTime != null)
                    _profileAutoChangeTime.InnerXml = ProfileAutoChangeTime.ToString();
                if (_profileDecreaseTime != null)
                    _profileDecreaseTime.InnerXml = ProfileDecreaseTime.ToString();
                // Nested collections and the colour write their own serialised text as inner XML,
                // which must be well-formed or the assignment throws and the method returns an
                // empty string.
                if (_profiles != null)
                    _profiles.InnerXml = Profiles.ExportAsXmlString();
                if (_themecolour != null)
                    _themecolour.InnerXml = Themecolour.OutputString();
                if (_videosource != null)
                    _videosource.InnerXml = Videosource.ToString();
                if (_recordingSelection != null)
                    _recordingSelection.InnerXml = RecordingSelection.ToString();
                if (_defaultfocus != null)
                    _defaultfocus.InnerXml = Defaultfocus.ToString();
                if (_defaultmacro != null)
                    _defaultmacro.InnerXml = Defaultmacro.ToString();
                if (_defaultautofocus != null)
                    _defaultautofocus.InnerXml = Defaultautofocus.ToString();
                if (_defaulttorch != null)
                    _defaulttorch.InnerXml = Defaulttorch.ToString();
                if (_defaultServer != null)
                    _defaultServer.InnerXml = DefaultServer.ToString();
                if (_servers != null)
                    _servers.InnerXml = Servers.ExportAsXmlString();
                if (_rtspsources != null)
                    _rtspsources.InnerXml = Rtspsources.ExportAsXmlString();
                // ResetProfilesPermission is not written here; only an element already in an
                // imported document would carry over unchanged.
                if (_rtspSourcesPermission != null)
                    _rtspSourcesPermission.InnerXml = RtspSourcesPermission.ToString();
                if (_timeDateOverlayPermission != null)
                    _timeDateOverlayPermission.InnerXml = TimeDateOverlayPermission.ToString();
                if (_autoConnectPermission != null)
                    _autoConnectPermission.InnerXml = AutoConnectPermission.ToString();
                if (_liveVideoPermission != null)
                    _liveVideoPermission.InnerXml = LiveVideoPermission.ToString();
                if (_liveAudioPermission != null)
                    _liveAudioPermission.InnerXml = LiveAudioPermission.ToString();
                if (_pttAudioPermission != null)
                    _pttAudioPermission.InnerXml = PTTAudioPermission.ToString();
                if (_bluetoothMicPermission != null)
                    _bluetoothMicPermission.InnerXml = BluetoothMicPermission.ToString();
                if (_recordingPermission != null)
                    _recordingPermission.InnerXml = RecordingPermission.ToString();
                if (_sendLocationPermission != null)
                    _sendLocationPermission.InnerXml = SendLocationPermission.ToString();
                if (_autoIncrementProfilePermission != null)
                    _autoIncrementProfilePermission.InnerXml = AutoIncrementProfilePermission.ToString();
                if (_autoChangeProfilePermission != null)
                    _autoChangeProfilePermission.InnerXml = AutoChangeProfilePermission.ToString();
                if (_profileEditingPermission != null)
                    _profileEditingPermission.InnerXml = ProfileEditingPermission.ToString();

                // DocumentElement is the temporary wrapper, so its inner XML is the bare fragment
                // without tempRoot.
                return _xmlDoc.DocumentElement.InnerXml;
            }
            catch (Exception)
            {
                // Writes made before the exception stay in _xmlDoc, so a later call starts from
                // that partly updated document.
                return "";
            }
        }


        /// <summary>
        /// Converts XML to JSON by importing into a fresh instance, so each value comes either from
        /// xmlConfig or from a constructor default, then writes one key per line; because this is
        /// string formatting rather than a serialiser, every key, comma and bracket below has to be
        /// kept in step by hand.
        /// </summary>
        public static string ExportToJSON(string xmlConfig)
        {
            // A fresh instance keeps any other object's _xmlDoc out of the result, and if the
            // import stops early, every element not yet read stays at its default.
            MobileEncoderConfigHelper config = new MobileEncoderConfigHelper();
            config.ImportConfigFromXml(xmlConfig);

            StringBuilder s = new StringBuilder();
            // The outer brackets make the output an array containing one object.
            s.AppendLine("[");
            s.AppendLine("{");
            // Booleans are lowercased because bool.ToString gives True and False, which are not
            // JSON literals; for example, BTMic false becomes "btMic": false,.
            string line = string.Format("\"btMic\": {0},", config.BTMic.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"pttAudio\": {0},", config.PTTAudio.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"preeventBuffer\": {0},", config.PreeventBuffer.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"archiveAudio\": {0},", config.ArchiveAudio.ToString().ToLower());
            s.AppendLine(line);
            // ToLower has no effect on digits; the value here is at least 1000, from either the
            // default or the floor applied during import.
            line = string.Format("\"archivemaxsize\": {0},", config.Archivemaxsize.ToString().ToLower());
            s.AppendLine(line);
            // String values go through EscapeJson before being placed between quotes, while
            // numbers and booleans are written bare.
            line = string.Format("\"defaultProfile\": \"{0}\",", EscapeJson(config.DefaultProfile));
            s.AppendLine(line);
            line = string.Format("\"autoConnect\": {0},", config.AutoConnect.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"dateTimeOverlay\": {0},", config.DateTimeOverlay.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"h265\": {0},", config.H265.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"liveAudio\": {0},", config.LiveAudio.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"liveVideo\": {0},", config.LiveVideo.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"messageNotifications\": {0},", config.MessageNotifications.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"backgroundmode\": {0},", config.Backgroundmode.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"overlay\": {0},", config.Overlay.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"sendlocation\": {0},", config.Sendlocation.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"layout\": {0},", config.Layout.ToString());
            s.AppendLine(line);
            line = string.Format("\"preeventBufferDuration\": {0},", config.PreeventBufferDuration.ToString());
            s.AppendLine(line);
            line = string.Format("\"profileAutoChangeTime\": {0},", config.ProfileAutoChangeTime.ToString());
            s.AppendLine(line);
            line = string.Format("\"profileDecreaseTime\": {0},", config.ProfileDecreaseTime.ToString());
            s.AppendLine(line);
            // Every entry after the first is preceded by a comma line, so n entries get n - 1
            // separators and no trailing comma, and zero entries give an empty array.
            s.AppendLine("\"profiles\": [");
            for (int i = 0; i < config.Profiles.ProfileList.Count; i++)
            {
                if (i != 0)
                    s.AppendLine(",");
                // Profiles are emitted in ProfileList order, each as an object with four keys.
                Profile profile = config.Profiles.ProfileList[i];
                s.AppendLine("{");
                line = string.Format("\"bitrate\": {0},", profile.Bitrate.ToString());
                s.AppendLine(line);
                line = string.Format("\"frames\": {0},", profile.Frames.ToString());
                s.AppendLine(line);
                line = string.Format("\"name\": \"{0}\",", EscapeJson(profile.Name));
                s.AppendLine(line);
                // This is the last key of the profile object, so it has no trailing comma.
                line = string.Format("\"resolution\": \"{0}\"", EscapeJson(profile.Resolution));
                s.AppendLine(line);
                s.AppendLine("}");
            }
            s.AppendLine("],");
            // The OutputString text is placed between quotes as it is, without EscapeJson.
            line = string.Format("\"themecolour\": \"{0}\",", config.Themecolour.OutputString());
            s.AppendLine(line);
            line = string.Format("\"videosource\": {0},", config.Videosource.ToString());
            s.AppendLine(line);
            line = string.Format("\"recordingSelection\": {0},", config.RecordingSelection.ToString());
            s.AppendLine(line);
            line = string.Format("\"defaultfocus\": {0},", config.Defaultfocus.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"defaultmacro\": {0},", config.Defaultmacro.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"defaultautofocus\": {0},", config.Defaultautofocus.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"defaulttorch\": {0},", config.Defaulttorch.ToString().ToLower());
            s.AppendLine(line);
            // DefaultServer is an int but is emitted as a quoted string, so 2 becomes "2".
            line = string.Format("\"defaultServer\": \"{0}\",", config.DefaultServer.ToString().ToLower());
            s.AppendLine(line);
            s.AppendLine("\"servers\": [");
            // Servers use the same comma-before-all-but-first pattern as the profiles.
            for (int i = 0; i < config.Servers.ServerList.Count; i++)
            {
                if (i != 0)
                    s.AppendLine(",");
                EncoderServer server = config.Servers.ServerList[i];
                s.AppendLine("{");
                line = string.Format("\"host\": \"{0}\",", EscapeJson(server.Host));
                s.AppendLine(line);
                line = string.Format("\"streamid\": \"{0}\",", EscapeJson(server.Streamid));
                s.AppendLine(line);
                // Port and encryption are inserted with their default string formatting and no
                // quotes.
                line = string.Format("\"port\": {0},", server.Port);
                s.AppendLine(line);
                line = string.Format("\"encryption\": {0}", server.Encryption);
                s.AppendLine(line);
                s.AppendLine("}");
            }
            // Uses Append rather than AppendLine, so the rtspsources key follows on the same line;
            // JSON ignores the whitespace difference.
            s.Append("],");
            s.AppendLine("\"rtspsources\": [");
            // RTSP sources follow the same separator pattern, each with an address and a
            // transport.
            for (int i = 0; i < config.Rtspsources.Sources.Count; i++)
            {
                if (i != 0)
                    s.AppendLine(",");
                RTSPSource source = config.Rtspsources.Sources[i];
                s.AppendLine("{");
                line = string.Format("\"address\": \"{0}\",", EscapeJson(source.Address));
                s.AppendLine(line);
                // Transport is written unquoted with its default formatting, and as the last key
                // it has no comma.
                line = string.Format("\"transport\": {0}", source.Transport);
                s.AppendLine(line);
                s.AppendLine("}");
            }
            // The trailing comma is needed because the permission flags follow inside the same
            // object.
            s.AppendLine("],");

            line = string.Format("\"rtspSourcesPermission\": {0},", config.RtspSourcesPermission.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"timeDateOverlayPermission\": {0},", config.TimeDateOverlayPermission.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"autoConnectPermission\": {0},", config.AutoConnectPermission.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"liveVideoPermission\": {0},", config.LiveVideoPermission.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"liveAudioPermission\": {0},", config.LiveAudioPermission.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"pttAudioPermission\": {0},", config.PTTAudioPermission.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"bluetoothMicPermission\": {0},", config.BluetoothMicPermission.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"recordingPermission\": {0},", config.RecordingPermission.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"sendLocationPermission\": {0},", config.SendLocationPermission.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"autoIncrementProfilePermission\": {0},", config.AutoIncrementProfilePermission.ToString().ToLower());
            s.AppendLine(line);
            line = string.Format("\"autoChangeProfilePermission\": {0},", config.AutoChangeProfilePermission.ToString().ToLower());
            s.AppendLine(line);
            // Always true here, since ResetProfilesPermission is set only in the constructor and
            // import does not touch it.
            line = string.Format("\"resetProfilesPermission\": {0},", config.ResetProfilesPermission.ToString().ToLower());
            s.AppendLine(line);
            // The final key carries no comma before the closing brace.
            line = string.Format("\"profileEditingPermission\": {0}", config.ProfileEditingPermission.ToString().ToLower());
            s.AppendLine(line);

            // Closes the single object and then the array opened at the start.
            s.AppendLine("}");
            s.AppendLine("]");

            return s.ToString();
        }

    }
}
