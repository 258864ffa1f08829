using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BriteTix;
using Xunit;

namespace elvarix.Tests
{
    [Trait("Process", "Simulator")]
    public class McuTests
    {
        [Fact]
        public void McuGivesItsVersionResetsAndCloses()
        {
            using (new Tree.Port("COM2", "mcu 1 5 12"))
            {
                ELMCU mcu = new ELMCU();
                Assert.True(mcu.Open());
                Assert.Equal("010512", mcu.FWVersion);
                Assert.True(mcu.Reset());
                Assert.True(mcu.Close());
                Assert.False(mcu.isConnect);
            }
        }

        [Fact]
        public void SilentMcuFailsAfterTheReadTimeout()
        {
            // Silent from the start, then silent after the boot stream instead of the version reply.
            File.WriteAllText("boot.sh", "printf '\\020\\242\\001\\020\\000\\000\\000'; exec sleep 30\n");
            foreach (string unit in new[] { "/bin/sleep 30", "/bin/sh boot.sh" })
                using (new Tree.Port("COM2", unit))
                {
                    bool opened = true;
                    Thread open = new Thread(() => opened = new ELMCU().Open()) { IsBackground = true };
                    open.Start();
                    Assert.True(open.Join(20000), unit + ": Open still waits");
                    Assert.False(opened);
                }
        }

        [Fact]
        public void MissingMcuFailsWithAMessage()
        {
            ELMCU mcu = new ELMCU();
            string message = null;
            mcu.ErrorMessage += m => message = m;
            Assert.False(mcu.Open());
            Assert.NotNull(message);
        }
    }

    /// <summary>The unit: no /EL/SDMMC, the card at /SDMMC, the touch panel on COM1.</summary>
    [Trait("Process", "UnitMode")]
    public class UnitModeTests : Tree
    {
        public UnitModeTests()
        {
            Directory.Delete("/EL", true);
        }

        [Fact]
        public void TouchPanelGivesATap()
        {
            using (new Port("COM1", "touch 399 319"))
            {
                MTouch touch = new MTouch();
                while (!touch.GetTouch()) { }
                Assert.True(touch.TouchDown);
                Assert.Equal(new Point(399, 319), touch.TP);
                Assert.Equal(0x41, touch.PlayerID);
                while (!touch.GetTouch()) { }
                Assert.False(touch.TouchDown);
                touch.Close();
            }
        }

        [Fact]
        public void TapOnUpdateMapInstallsTheMap()
        {
            Write("/StaticStore/pinfo.txt", "Model=EL-828-FL\r\nDeviceID=UNIT01\r\n");
            Package("/ResidentFlash/Navngo/", "2026.2");
            Package("/SDMMC/Jaltevel6/", "2026.1");
            Write("/SDMMC/Jaltevel6/Config/Model.ini", "Name=EL-828-FL\r\n");
            Write("/SDMMC/Jaltevel6/Map/new.map", "new");

            // The middle of Update Map on the 800x480 screen.
            using (new Port("COM1", "touch 399 319"))
            {
                Form1 form = Show();
                Assert.Equal("Map is the latest version \r\n No need to update", Find(form, "label_status").Text);
                Control result = Find(form, "label_result");
                Assert.True(Wait(() => result.Visible), "no tap reached Update Map");
                Assert.Equal("Completed", result.Text);
                form.Close();
            }
            Assert.True(File.Exists("/ResidentFlash/Navngo/Map/new.map"));
        }
    }
}
