using System;
using System.IO;

namespace elvarix
{
    /// <summary>
    /// Joins the unit (Flash), the card (SD) and the licence rules (License) for Form1.
    /// </summary>
    public class Upgrade
    {
        private string m_polnavRoot;

        public void setMountedDrive(string polnavRoot, string sdDrive, string staticStore)
        {
            // The card root goes first: Flash's constructor reads it.
            SD.Instance().setRoot(sdDrive);
            m_polnavRoot = polnavRoot;
            Flash.Instance().setRoot(polnavRoot);
            Flash.Instance().setStaticStore(staticStore);
        }

        public SD_STATUS check_sd_status()
        {
            int installed = Flash.Instance().isPolnav6Installed();
            string sdPkgFile = SD.Instance().getPkgHome() + "package.lst";

            if (!File.Exists(sdPkgFile))
            {
                // Without Polnav6, Flash has already left deviceid.txt for the PC step.
                if (installed == 1)
                {
                    string pinfo = Flash.Instance().getStaticStore() + "\\pinfo.txt";
                    if (!File.Exists(pinfo))
                        pinfo = m_polnavRoot + "\\pinfo.txt";
                    File.Copy(pinfo, SD.Instance().getRoot() + "\\pinfo.txt", true);
                }
                return SD_STATUS.NoPackage;
            }

            string keyFile = "\\Map\\" + Flash.Instance().getDeviceId() + ".key";
            return License.Instance().verify(installed, Flash.Instance().getModel(), SD.Instance().getModel(),
                m_polnavRoot + keyFile, SD.Instance().getPkgHome() + keyFile,
                m_polnavRoot + "\\package.lst", sdPkgFile);
        }

        public string getModelName()
        {
            return Flash.Instance().getModel();
        }

        public string getSdMapVersion()
        {
            return SD.Instance().getMapVersion();
        }

        public string getDeviceId()
        {
            return Flash.Instance().getDeviceId();
        }

        public string getSdPkgFolder()
        {
            return SD.Instance().getPkgHome();
        }
    }
}
