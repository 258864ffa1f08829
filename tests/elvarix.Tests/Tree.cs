using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace elvarix.Tests
{
    /// <summary>
    /// The folders the program sees through the Windows CE host stand-in, the forms it shows and
    /// the serial stand-ins behind their ptys. Each test class lays its tree anew and removes it.
    /// </summary>
    public class Tree : IDisposable
    {
        public const string Card = "/EL/SDMMC/";
        public const string Flash = "/EL/ResidentFlash/Navngo/";
        public const string Store = "/EL/StaticStore/";
        public const string Home = Card + "Jaltevel6/";

        public Tree()
        {
            Dispose();
            Directory.CreateDirectory(Card);
            Directory.CreateDirectory(Flash);
            Directory.CreateDirectory(Store);
        }

        public void Dispose()
        {
            foreach (string root in new[] { "/EL", "/SDMMC", "/ResidentFlash", "/StaticStore" })
                if (Directory.Exists(root))
                    Directory.Delete(root, true);
        }

        public static void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>package.lst: version on line 1, the map version as line 2's entry.</summary>
        public static void Package(string folder, string version)
        {
            Write(folder + "package.lst", "ELMAP," + version + "\r\nMAP" + version + "+1\r\nPOI+2\r\n");
        }

        /// <summary>The simulator's roots, as Form1 hands them to Upgrade.</summary>
        public static Upgrade Simulator()
        {
            Upgrade upgrade = new Upgrade();
            upgrade.setMountedDrive(@"D:\EL\ResidentFlash\Navngo\", @"d:\EL\SDMMC\", @"d:\EL\StaticStore\");
            return upgrade;
        }

        public static string Stubs
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, "stubs")))
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                return Path.Combine(dir, "stubs");
            }
        }

        public static bool Wait(Func<bool> done, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        public static Form1 Show()
        {
            Form1 form = new Form1();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true)[0];
        }

        /// <summary>A serial stand-in behind a pty linked as the port name in the working folder.</summary>
        public sealed class Port : IDisposable
        {
            readonly string m_name;
            readonly Process m_socat;

            public Port(string name, string standIn)
            {
                m_name = name;
                ProcessStartInfo info = new ProcessStartInfo("socat",
                    "PTY,link=" + name + ",raw,echo=0,wait-slave \"EXEC:" + Path.Combine(Stubs, standIn) + "\"");
                info.UseShellExecute = false;
                m_socat = Process.Start(info);
                Wait(() => File.Exists(name), 10);
            }

            public void Dispose()
            {
                if (!m_socat.WaitForExit(3000))
                    m_socat.Kill();
                m_socat.WaitForExit();
                File.Delete(m_name);
            }
        }
    }
}
