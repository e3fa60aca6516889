/*
 * Exercises the mobile encoder configuration helper: importing an XML fragment with profiles,
 * servers and RTSP sources, generating XML and importing it again, exporting to JSON, and handling
 * archivemaxsize and unparsable integers. The round-trip test runs the shared AssertImported
 * checks on both the first import and the reimport of generated output. Generation must therefore
 * re-escape the ampersands and quotes that the import decoded. Each test builds its own helper,
 * except that the archive test imports twice into one instance.
 */
using System.Text.Json;
using Xunit;

namespace Melledor.StreamingServer.Common.Tests
{
    public class MobileEncoderConfigHelperTests
    {
        /// <summary>
        /// defaultProfile names a profile by its decoded text. Ampersands appear escaped in a
        /// profile name, a stream id and an RTSP query string. vendorNote is an unknown element
        /// that generated XML must carry through.
        /// </summary>
        private const string Xml =
            "<BTMic>True</BTMic><archivemaxsize>2500</archivemaxsize><defaultProfile>Low &amp; slow</defaultProfile>" +
            "<layout>2</layout><profileDecreaseTime>7</profileDecreaseTime>" +
            "<profiles><profile><name>Low &amp; slow</name><bitrate>300</bitrate><frames>5</frames><resolution>320*240</resolution></profile>" +
            "<profile><name>High \"HD\"</name><bitrate>3000</bitrate><frames>25</frames><resolution>1920*1080</resolution></profile></profiles>" +
            "<servers><server><host>video.example</host><streamid>cam1&amp;hd</streamid><port>554</port><encryption>1</encryption></server>" +
            "<server><host>backup.example</host><streamid>cam2</streamid><port>8554</port><encryption>0</encryption></server></servers>" +
            "<rtspsources><source><address>rtsp://camera.example/live?a=1&amp;b=2</address><transport>1</transport></source></rtspsources>" +
            "<themecolour>10,20,30,40</themecolour><liveVideoPermission>True</liveVideoPermission><vendorNote>keep me</vendorNote>";

        private static void AssertImported(MobileEncoderConfigHelper helper)
        {
            Assert.True(helper.BTMic);
            Assert.Equal(2500, helper.Archivemaxsize);
            Assert.Equal("Low & slow", helper.DefaultProfile);
            Assert.Equal(2, helper.Layout);
            Assert.Equal(7, helper.ProfileDecreaseTime);
            // ConvertAll projects the profiles to their names, so both the decoded text and the
            // document order of the profile list are checked.
            Assert.Equal(new[] { "Low & slow", "High \"HD\"" }, helper.Profiles.ProfileList.ConvertAll(p => p.Name));
            Assert.Equal(3000, helper.Profiles.ProfileList[1].Bitrate);
            Assert.Equal(2, helper.Servers.ServerList.Count);
            EncoderServer server = helper.Servers.ServerList[1];
            Assert.Equal(("backup.example", "cam2", 8554, 0), (server.Host, server.Streamid, server.Port, server.Encryption));
            Assert.Equal((1, "cam1&hd"), (helper.Servers.ServerList[0].Encryption, helper.Servers.ServerList[0].Streamid));
            // Assert.Single fails unless exactly one source was read, and it returns that source
            // for the address check.
            Assert.Equal("rtsp://camera.example/live?a=1&b=2", Assert.Single(helper.Rtspsources.Sources).Address);
            Assert.Equal(1, helper.Rtspsources.Sources[0].Transport);
            Assert.Equal("10,20,30,40", helper.Themecolour.OutputString());
            Assert.True(helper.LiveVideoPermission);
        }

        [Fact]
        public void ImportAndGenerateConfigXmlRoundTrip()
        {
            MobileEncoderConfigHelper helper = new MobileEncoderConfigHelper();
            helper.ImportConfigFromXml(Xml);
            AssertImported(helper);

            string generated = helper.GenerateConfigXml();
            Assert.Contains("<vendorNote>keep me</vendorNote>", generated);
            MobileEncoderConfigHelper again = new MobileEncoderConfigHelper();
            again.ImportConfigFromXml(generated);
            AssertImported(again);
        }

        [Fact]
        public void ExportToJSONCarriesTheConfiguration()
        {
            JsonElement root = JsonDocument.Parse(MobileEncoderConfigHelper.ExportToJSON(Xml)).RootElement[0];

            Assert.True(root.GetProperty("btMic").GetBoolean());
            Assert.Equal(2500, root.GetProperty("archivemaxsize").GetInt32());
            Assert.Equal("10,20,30,40", root.GetProperty("themecolour").GetString());
            Assert.Equal("High \"HD\"", root.GetProperty("profiles")[1].GetProperty("name").GetString());
            Assert.Equal(8554, root.GetProperty("servers")[1].GetProperty("port").GetInt32());
            Assert.Equal("cam1&hd", root.GetProperty("servers")[0].GetProperty("streamid").GetString());
            Assert.Equal(1, root.GetProperty("rtspsources")[0].GetProperty("transport").GetInt32());
            Assert.True(root.GetProperty("liveVideoPermission").GetBoolean());
        }

        [Fact]
        public void ArchivemaxsizeIsAtLeast1000AndCutToWholeNumber()
        {
            MobileEncoderConfigHelper helper = new MobileEncoderConfigHelper();
            // 500 is below the floor, so the import raises it to 1000.
            helper.ImportConfigFromXml("<archivemaxsize>500</archivemaxsize>");
            Assert.Equal(1000, helper.Archivemaxsize);

            // 1500.7 is above the floor and is cut to 1500, not rounded.
            helper.ImportConfigFromXml("<archivemaxsize>1500.7</archivemaxsize>");
            Assert.Equal(1500, helper.Archivemaxsize);

            // The floor also applies when writing: a value of 10 set directly comes out as 1000 in
            // the generated XML.
            helper.Archivemaxsize = 10;
            Assert.Contains("<archivemaxsize>1000</archivemaxsize>", helper.GenerateConfigXml());
        }

        [Fact]
        public void IntSettingThatIsNotANumberKeepsDefault()
        {
            MobileEncoderConfigHelper helper = new MobileEncoderConfigHelper();
            // Layout holds x, which does not parse as an integer. The elements after it must still
            // be read, so one bad value does not stop the import.
            helper.ImportConfigFromXml("<layout>x</layout><preeventBufferDuration>25</preeventBufferDuration><defaulttorch>True</defaulttorch>");

            // Layout stays at 0, the value a new helper holds.
            Assert.Equal(0, helper.Layout);
            Assert.Equal(25, helper.PreeventBufferDuration);
            Assert.True(helper.Defaulttorch);
        }
    }
}
