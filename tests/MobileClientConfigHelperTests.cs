/*
 * Checks that the mobile client configuration helper reads a flat XML fragment of settings and a
 * server list, writes it back out, and converts it to JSON. The round-trip test imports the shared
 * fragment, generates XML, and imports that output into a fresh helper. Both passes must satisfy
 * the same AssertImported checks, and an unrecognised element must survive generation. The JSON
 * test converts the raw fragment directly, without a helper instance.
 */
using System.Text.Json;
using Xunit;

namespace Melledor.StreamingServer.Common.Tests
{
    public class MobileClientConfigHelperTests
    {
        /// <summary>
        /// The fragment has no root element. The second username holds an escaped ampersand and
        /// quotes. vendorNote is an element no assertion reads as a property, and only the
        /// round-trip test expects it to reappear.
        /// </summary>
        private const string Xml =
            "<PauseButton>True</PauseButton><layout>3</layout><ptzLockDuration>9</ptzLockDuration>" +
            "<themecolour>1,2,3,4</themecolour><defaultServer>1</defaultServer>" +
            "<servers><server><host>video.example</host><username>alice</username><port>554</port><encryption>1</encryption></server>" +
            "<server><host>backup.example</host><username>bob &amp; \"co\"</username><port>8554</port><encryption>0</encryption></server></servers>" +
            "<ptzProtectionPermission>False</ptzProtectionPermission><showRecordButton>True</showRecordButton><vendorNote>keep me</vendorNote>";

        private static void AssertImported(MobileClientConfigHelper helper)
        {
            Assert.True(helper.PauseButton);
            Assert.Equal(3, helper.Layout);
            Assert.Equal(9, helper.PtzLockDuration);
            Assert.Equal("1,2,3,4", helper.Themecolour.OutputString());
            Assert.Equal(1, helper.DefaultServer);
            Assert.Equal(2, helper.Servers.ServerList.Count);
            // Index 1 is the backup entry, so this also checks that the server list keeps document
            // order.
            ClientServer server = helper.Servers.ServerList[1];
            Assert.Equal(("backup.example", "bob & \"co\"", 8554, 0), (server.Host, server.Username, server.Port, server.Encryption));
            Assert.Equal(1, helper.Servers.ServerList[0].Encryption);
            Assert.False(helper.PtzProtectionPermission);
            Assert.True(helper.ShowRecordButton);
        }

        [Fact]
        public void ImportAndGenerateConfigXmlRoundTrip()
        {
            MobileClientConfigHelper helper = new MobileClientConfigHelper();
            helper.ImportConfigFromXml(Xml);
            AssertImported(helper);

            string generated = helper.GenerateConfigXml();
            Assert.Contains("<vendorNote>keep me</vendorNote>", generated);
            MobileClientConfigHelper again = new MobileClientConfigHelper();
            again.ImportConfigFromXml(generated);
            AssertImported(again);
        }

        [Fact]
        public void ExportToJSONCarriesTheConfiguration()
        {
            // ExportToJSON returns a JSON array whose first element holds the configuration. Its
            // keys are lower camel case, and showRecordButton appears under the key recordButton.
            JsonElement root = JsonDocument.Parse(MobileClientConfigHelper.ExportToJSON(Xml)).RootElement[0];

            Assert.True(root.GetProperty("pauseButton").GetBoolean());
            Assert.Equal(9, root.GetProperty("ptzLockDuration").GetInt32());
            Assert.Equal("1,2,3,4", root.GetProperty("themecolour").GetString());
            Assert.Equal("bob & \"co\"", root.GetProperty("servers")[1].GetProperty("username").GetString());
            Assert.Equal(554, root.GetProperty("servers")[0].GetProperty("port").GetInt32());
            Assert.False(root.GetProperty("ptzProtectionPermission").GetBoolean());
            Assert.True(root.GetProperty("recordButton").GetBoolean());
        }
    }
}
