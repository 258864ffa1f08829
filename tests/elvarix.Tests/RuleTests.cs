using System.IO;
using Xunit;

namespace elvarix.Tests
{
    [Trait("Process", "Simulator")]
    public class RuleTests : Tree
    {
        [Theory]
        [InlineData("EL-825-FL02", "EL-825-FL02-Pro")]
        [InlineData("EL-828C-GCC8", "EL-829C-GCC8")]
        [InlineData("NAL-NAV9180-4", "NAL-NAV9180-MapUpdate")]
        [InlineData("EL-000-NEW", "EL-000-NEW")]
        public void ModelNamesMapToPackageNames(string model, string packageModel)
        {
            Assert.Equal(packageModel, Model_Mapping.Instance().model(model));
        }

        // No key file here is one that the licence accepts.
        static SD_STATUS Verify(int installed, string sdVersion, string sdModel = "M")
        {
            Package(Flash, "2026.2");
            Package(Home, sdVersion);
            return License.Instance().verify(installed, "M", sdModel, Flash + "Map/K.key", Home + "Map/K.key",
                Flash + "package.lst", Home + "package.lst");
        }

        [Fact]
        public void LicenceRefusesWithoutKeyFiles()
        {
            Assert.Equal(SD_STATUS.KeyExpired, Verify(1, "2026.2"));
        }

        [Fact]
        public void LicenceRefusesAKeyThatMissesAPackageEntry()
        {
            Write(Home + "Map/K.key", "MAP2026.3+1\r\n");
            Assert.Equal(SD_STATUS.KeyExpired, Verify(1, "2026.3"));
        }

        [Fact]
        public void LicenceForAUnitWithoutPolnav6LooksOnlyAtTheCardKey()
        {
            // No model check and no version check: the card key alone decides.
            Assert.Equal(SD_STATUS.KeyExpired, Verify(0, "2026.1", "OTHER"));
        }

        [Fact]
        public void CopyOfAMissingFolderFails()
        {
            Assert.False(new MyCopy().copyFolder(Card + "missing", Flash + "copy"));
            Assert.False(Directory.Exists(Flash + "copy"));
        }
    }
}
