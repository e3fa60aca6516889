/*
 * Checks the built-in profile set and how profiles are parsed. A new Profiles holds seven entries,
 * including the default name. Its exported XML loads back with the same values in the same order,
 * and an unnamed profile gets a name built from its values.
 */
using Xunit;

namespace Melledor.StreamingServer.Common.Tests
{
    public class ProfilesTests
    {
        [Fact]
        public void StandardProfilesHoldTheDefaultAndExportLoadsBack()
        {
            Profiles profiles = new Profiles();
            Assert.Equal(7, profiles.ProfileList.Count);
            Assert.Contains(profiles.ProfileList, p => p.Name == Profiles.GetDefaultProfileName());

            Profiles loaded = new Profiles(profiles.ExportAsXmlString());
            Assert.Equal(
                profiles.ProfileList.ConvertAll(p => (p.Name, p.Bitrate, p.Frames, p.Resolution)),
                loaded.ProfileList.ConvertAll(p => (p.Name, p.Bitrate, p.Frames, p.Resolution)));
        }

        [Fact]
        public void ProfileWithoutNameIsNamedFromItsValues()
        {
            Profiles profiles = new Profiles("<profile><bitrate>500</bitrate><frames>15</frames><resolution>800*600</resolution></profile>");

            // The built name joins the resolution, the frame rate with fps and the bitrate with
            // kbps, separated by spaces.
            Assert.Equal("800*600 15fps 500kbps", Assert.Single(profiles.ProfileList).Name);
        }
    }
}
