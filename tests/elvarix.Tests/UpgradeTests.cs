using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace elvarix.Tests
{
    /// <summary>Upgrade as Form1 joins it: a unit with Polnav6 (EL-828-FL) and a card of the same model.</summary>
    [Trait("Process", "Simulator")]
    public class UpgradeTests : Tree
    {
        public UpgradeTests()
        {
            Write(Store + "pinfo.txt", "Model=EL-828-FL\r\nDeviceID=STORE01\r\n");
            Write(Flash + "pinfo.txt", "Model=EL-828-FL\r\nDeviceID=FLASH01\r\n");
            Package(Flash, "2026.2");
            Write(Home + "Config/Model.ini", "Name=EL-828-FL01\r\n");
        }

        [Fact]
        public void NoPackagePutsTheUnitPinfoOnTheCard()
        {
            Directory.Delete(Home, true);
            Assert.Equal(SD_STATUS.NoPackage, Simulator().check_sd_status());
            Assert.Equal(File.ReadAllText(Store + "pinfo.txt"), File.ReadAllText(Card + "pinfo.txt"));
        }

        [Fact]
        public void NewerCardMapWithoutKeyIsKeyExpired()
        {
            Package(Home, "2026.3");
            Assert.Equal(SD_STATUS.KeyExpired, Simulator().check_sd_status());
        }

        [Fact]
        public void OlderCardMapIsNoNeedUpgrade()
        {
            Package(Home, "2026.1");
            Assert.Equal(SD_STATUS.NoNeedUpgrade, Simulator().check_sd_status());
        }

        [Fact]
        public void SdMapVersionIsLineTwosEntry()
        {
            Upgrade upgrade = Simulator();
            Write(Home + "package.lst", "ELMAP,2026.1\r\nMAP2026Q1+1\r\n");
            Assert.Equal("MAP2026Q1", upgrade.getSdMapVersion());
            Write(Home + "package.lst", "ELMAP,2026.1\r\nMAP2026Q1\r\n");
            Assert.Equal("", upgrade.getSdMapVersion());
        }

        [Fact]
        public void DeviceIdComesFromStaticStoreBeforeTheFlash()
        {
            Upgrade upgrade = Simulator();
            Assert.Equal("STORE01", upgrade.getDeviceId());
            File.Delete(Store + "pinfo.txt");
            Assert.Equal("FLASH01", upgrade.getDeviceId());
        }
    }

    /// <summary>A card whose model is another than the unit's: a process of its own, as SD and Flash cache the models.</summary>
    [Trait("Process", "OtherModel")]
    public class OtherModelTests : Tree
    {
        [Fact]
        public void CardOfAnotherModelIsIncorrectModel()
        {
            Write(Flash + "pinfo.txt", "DeviceID=FLASH01\r\nModel=EL-828-FL\r\n");
            Package(Flash, "2026.1");
            Package(Home, "2026.2");
            // Only the first line keyed exactly "Name" counts.
            Write(Home + "Config/Model.ini", "name=EL-828-FL\r\nName=EL-907-W001\r\nName=EL-828-FL\r\n");

            Upgrade upgrade = Simulator();
            Assert.Equal(SD_STATUS.IncorrectModel, upgrade.check_sd_status());
            Assert.Equal("EL-828-FL-Pro", upgrade.getModelName());
            Assert.Equal("EL-907-W001-Pro", SD.Instance().getModel());

            // The screen offers only Close, and Close ends the program.
            Form1 form = Show();
            ((Button)Find(form, "button_close")).PerformClick();
            Assert.True(form.IsDisposed);
        }
    }

    /// <summary>A unit without Polnav6: the card's device-id tool (the stand-in) gives the id.</summary>
    [Trait("Process", "WithoutPolnav6")]
    public class WithoutPolnav6Tests : Tree
    {
        [Fact]
        public void DeviceIdToolGivesTheIdAndTheKeyDecides()
        {
            Write(Flash + "pinfo.txt", "DeviceID=UNUSED\r\n");
            Package(Flash, "2026.1");
            Directory.CreateDirectory(Card + "tools");
            File.Copy(Path.Combine(Stubs, "deviceid.exe"), Card + "tools/deviceid.exe");

            Upgrade upgrade = Simulator();
            Assert.Equal(SD_STATUS.NoPackage, upgrade.check_sd_status());
            Assert.Equal(Environment.MachineName, upgrade.getDeviceId());

            Package(Home, "2026.2");
            Assert.Equal(SD_STATUS.KeyExpired, upgrade.check_sd_status());
        }
    }
}
