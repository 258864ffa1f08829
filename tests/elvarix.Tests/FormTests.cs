using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace elvarix.Tests
{
    /// <summary>Form1 on the simulator's tree: a unit with Polnav6 (EL-828-FL) and a card of the same model.</summary>
    [Trait("Process", "Simulator")]
    public class FormTests : Tree
    {
        const string NoNeedUpdate = "Map is the latest version \r\n No need to update";

        public FormTests()
        {
            Write(Flash + "pinfo.txt", "Model=EL-828-FL\r\nDeviceID=UNIT01\r\n");
        }

        static void CardPackage(string version)
        {
            Package(Home, version);
            Write(Home + "Config/Model.ini", "Name=EL-828-FL01\r\n");
        }

        [Fact]
        public void StartShowsTheCardStatus()
        {
            using (Form1 form = Show())
            {
                Assert.Equal("Copy device information to SD card completely", Find(form, "label_status").Text);
            }
        }

        [Fact]
        public void UpdateMapInstallsTheCardPackageAndCleansTheCard()
        {
            Package(Flash, "2026.2");
            Write(Flash + "Map/old.map", "old");
            Write(Flash + "Image/old.img", "old");
            CardPackage("2026.1");
            Write(Home + "Map/new.map", "new");
            Write(Home + "Image/new.img", "new");
            Write(Home + "Config/Preference.ini", "new");
            Write(Home + "Config/Poi.ini", "new");
            Write(Store + "Config/Preference.ini", "old");

            using (Form1 form = Show())
            {
                Assert.Equal(NoNeedUpdate, Find(form, "label_status").Text);
                Control result = Find(form, "label_result");

                // A clock tick while the copy thread still reads the device id does not end the
                // copy: the id is read from a pipe that is written only after the tick.
                Process.Start("mkfifo", Store + "pinfo.txt").WaitForExit();
                ((Button)Find(form, "button_upgrade")).PerformClick();
                typeof(Form1).GetMethod("timer_copying_Tick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.False(result.Visible);
                using (StreamWriter pipe = new StreamWriter(Store + "pinfo.txt"))
                {
                    File.Delete(Store + "pinfo.txt");
                    pipe.Write("DeviceID=UNIT01\r\n");
                }
                Assert.True(Wait(() => result.Visible), "the copy did not end");
                Assert.Equal("Completed", result.Text);
            }

            Assert.Equal(new[] { "new.map" }, Directory.GetFiles(Flash + "Map").Select(Path.GetFileName));
            Assert.Equal(new[] { "new.img" }, Directory.GetFiles(Flash + "Image").Select(Path.GetFileName));
            Assert.Equal("new", File.ReadAllText(Store + "Config/Preference.ini"));
            Assert.False(File.Exists(Store + "Config/Poi.ini"));
            Assert.False(Directory.Exists(Home));
        }

        [Fact]
        public void ContinueChecksTheCardAgain()
        {
            Package(Flash, "2026.2");
            using (Form1 form = Show())
            {
                Button next = (Button)Find(form, "button_continue");
                Assert.True(next.Visible);
                CardPackage("2026.1");

                // The handler first shows a message box: close it when it comes.
                Timer closer = new Timer();
                closer.Interval = 200;
                closer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToArray())
                        open.Close();
                };
                closer.Start();
                next.PerformClick();
                closer.Stop();

                Assert.Equal(NoNeedUpdate, Find(form, "label_status").Text);
                Assert.False(next.Visible);
            }
        }
    }
}
