/*
 * Decides whether map data on an SD card should be installed on a device, returning an SD_STATUS
 * from verify. verify compares the device and SD model strings, then the version field from the
 * first line of each package list, then whether a key file lists every package named in the SD
 * package list. The six-argument verify passes 1 as the install flag; any other value skips the
 * model and version checks. A single shared instance comes from Instance, and pcDebug turns on
 * message boxes that show each decision taken.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Windows.Forms;

namespace elvarix
{
    public class License
    {
        private static License m_Singleton = null;
        /// <summary>
        /// When true, set through pcDebug, each decision step is shown in a message box; it is
        /// false by default.
        /// </summary>
        private bool m_pc_test = false;
        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static License Instance()
        {
            if (m_Singleton == null)
            {
                Mutex m_Mutex = new Mutex();
                m_Mutex.WaitOne();
                m_Singleton = new License();
                m_Mutex.Close();
            }
            return m_Singleton;
        }

        /// <summary>
        /// Returns true only if both files exist and every '+'-separated line of the package file
        /// has a first field that matches a first field in the key file. Example: key lines "A+x"
        /// and "B+y" with package lines "A+1" and "C+2" give false because "C" is not listed.
        /// </summary>
        private bool isKeyValidForPackage(String keyFile, String packageFile)
        {
            bool bRet = true;
            List<String> sdLicLst = new List<String>();
            if (File.Exists(keyFile))
            {
                StreamReader sd_license_f = null;
                try
                {
                    sd_license_f = new StreamReader(keyFile);
                    String sd_licenLine;
                    while ((sd_licenLine = sd_license_f.ReadLine()) != null)
                    {
                        // Lines with no '+' are ignored, in both the key file and the package
                        // file.
                        String[] splitData = sd_licenLine.Split(new Char[] { '+' });
                        if (splitData.Length > 1)
                        {
                            sdLicLst.Add(splitData[0]);
                        }
                    }
                }
                finally
                {
                    if (sd_license_f != null)
                        sd_license_f.Close();
                }
            }
            else
            {
                return false;
            }

            // A package file that exists but has no '+' lines returns true, since no name can fail
            // to match.
            if (File.Exists(packageFile))
            {
                StreamReader SD_mapPkgLstF = null;
                try
                {
                    SD_mapPkgLstF = new StreamReader(packageFile);
                    String SD_mapPkgLstLine;
                    while ((SD_mapPkgLstLine = SD_mapPkgLstF.ReadLine()) != null)
                    {
                        String[] splitData = SD_mapPkgLstLine.Split(new Char[] { '+' });
                        if (splitData.Length > 1)
                        {
                            bool bMatch = false;
                            for (int i = 0; i < sdLicLst.Count; i++)
                            {
                                if (splitData[0].Equals(sdLicLst[i]))
                                {
                                    bMatch = true;
                                    break;
                                }
                            }
                            if (!bMatch)
                            {
                                bRet = false;
                                break;
                            }

                        }
                    }
                }
                finally
                {
                    if (SD_mapPkgLstF != null)
                        SD_mapPkgLstF.Close();
                }

            }
            else
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Reads only the first line of each file, takes its second comma-separated field as the
        /// version and returns the sign of comparing the SD version with the flash one.
        /// </summary>
        private int compareSDwithFlashPkgLst(String sdPkgFile, String avnPkgFile)
        {
            int numForVersionComparing = 0;
            StreamReader rFile = null;
            String SD_mapPkgLstLine;
            String sVersion_Flash = "";
            String sVersion_sd = "";

            //read from flash
            try
            {
                rFile = new StreamReader(avnPkgFile);
                SD_mapPkgLstLine = rFile.ReadLine();
                // If the file is missing or empty, the exception (from opening it, or from Split
                // on a null line) is caught and the version stays an empty string.
                String[] splitData = SD_mapPkgLstLine.Split(new Char[] { ',' });
                if (splitData.Length > 1)
                {
                    sVersion_Flash = splitData[1];
                }                    
            }
            catch (System.Exception ex)
            {
                if (m_pc_test)
                {
                    MessageBox.Show("compareSDwithFlashPkgLst(flash)\r\n" + ex.Message);
                }
            }
            finally
            {
                if (rFile != null)
                    rFile.Close();
            }

            try
            {                
                // read from SD card
                rFile = new System.IO.StreamReader(sdPkgFile);
                SD_mapPkgLstLine = rFile.ReadLine();

                String[] splitData = SD_mapPkgLstLine.Split(new Char[] { ',' });
                if (splitData.Length > 1)
                {
                    sVersion_sd = splitData[1];
                }                
            }
            catch (System.Exception ex)
            {
                if (m_pc_test)
                {
                    MessageBox.Show("compareSDwithFlashPkgLst(sd)\r\n" + ex.Message);
                }
            }
            finally
            {
                if (rFile != null)
                    rFile.Close();
            }

            // Versions are compared as text, not numbers: SD "1.2" against flash "1.1" is
            // positive, and an empty SD version against any non-empty flash version is negative.
            numForVersionComparing = String.Compare(sVersion_sd, sVersion_Flash);
            if (numForVersionComparing > 0)
            {
                if (m_pc_test)
                {
                    MessageBox.Show("sd:" + sVersion_sd + " > flash:" + sVersion_Flash);
                }
            }
            else if (numForVersionComparing < 0)
            {
                if (m_pc_test)
                {
                    MessageBox.Show("sd:" + sVersion_sd + " <= flash:" + sVersion_Flash);
                }
            }
            else
            {
                if (m_pc_test)
                {
                    MessageBox.Show("sd:" + sVersion_sd + " == flash:" + sVersion_Flash);
                }
            }
            
            return numForVersionComparing;
        }

        public void pcDebug(bool pcDbg)
        {
            this.m_pc_test = pcDbg;
        }

        /// <summary>
        /// Passes 1 as the install flag, so the full model, version and key checks run.
        /// </summary>
        public SD_STATUS verify(String avnModel, String sdModel, String avnKeyFile, String sdKeyFile, String avnPkgFile, String sdPkgFile)
        {
            int isPolnav6Installed = 1;
            return verify(isPolnav6Installed, avnModel, sdModel, avnKeyFile, sdKeyFile, avnPkgFile, sdPkgFile);
        }

        public SD_STATUS verify(int isPolnav6Installed, String avnModel, String sdModel, String avnKeyFile, String sdKeyFile, String avnPkgFile, String sdPkgFile)
        {

            SD_STATUS retVal = SD_STATUS.Unknown;
            if (m_pc_test)
            {
                MessageBox.Show("model:flash=" + avnModel + ", sd=" + sdModel);
            }
            // Any flag other than 1 checks only the SD key file against the SD package list,
            // giving UpgradeMap or KeyExpired.
            if (1 != isPolnav6Installed)
            {
                if (isKeyValidForPackage(sdKeyFile, sdPkgFile))
                {
                    if (m_pc_test)
                    {
                        MessageBox.Show("verify(1)");
                    }
                    retVal = SD_STATUS.UpgradeMap;
                }
                else
                {
                    if (m_pc_test)
                    {
                        MessageBox.Show("verify(2)");
                    }
                    retVal = SD_STATUS.KeyExpired;
                }
            }
            else
            {
                // Exact, case-sensitive model match; on a mismatch no file is read.
                if (!avnModel.Equals(sdModel))
                {
                    if (m_pc_test)
                    {
                        MessageBox.Show("verify(3)");
                    }
                    return SD_STATUS.IncorrectModel;
                }

                int FlashSdPkgComp = compareSDwithFlashPkgLst(sdPkgFile, avnPkgFile);
                if (m_pc_test)
                {
                    MessageBox.Show("compareSDwithFlashPkgLst() return=" + FlashSdPkgComp);
                }
                // Newer SD version: either key file covering the SD package list allows the
                // upgrade.
                if (FlashSdPkgComp > 0)
                {
                    if (isKeyValidForPackage(sdKeyFile, sdPkgFile) || isKeyValidForPackage(avnKeyFile, sdPkgFile))
                    {
                        if (m_pc_test)
                        {
                            MessageBox.Show("verify(4)");
                        }
                        retVal = SD_STATUS.UpgradeMap;
                    }
                    else
                    {
                        if (m_pc_test)
                        {
                            MessageBox.Show("verify(5)");
                        }
                        retVal = SD_STATUS.KeyExpired;
                    }
                }
                else if (FlashSdPkgComp == 0)
                {
                    // Same version: if the device key already covers the SD packages, the result
                    // depends only on whether an SD key file exists; otherwise an SD key that
                    // covers them allows the upgrade.
                    if (isKeyValidForPackage(avnKeyFile, sdPkgFile))
                    {
                        if (File.Exists(sdKeyFile))
                        {
                            if (m_pc_test)
                            {
                                MessageBox.Show("verify(6)");
                            }
                            retVal = SD_STATUS.NoNeedUpgrade;
                        }
                        else
                        {
                            if (m_pc_test)
                            {
                                MessageBox.Show("verify(6b)");
                            }
                            retVal = SD_STATUS.IncorrectDevice;
                        }

                    }
                    else if (isKeyValidForPackage(sdKeyFile, sdPkgFile))
                    {
                        if (m_pc_test)
                        {
                            MessageBox.Show("verify(7)");
                        }
                        retVal = SD_STATUS.UpgradeMap;
                        
                    }
                    else
                    {
                        if (m_pc_test)
                        {
                            MessageBox.Show("verify(8) sdkey=" + sdKeyFile + ", sdPkgFile=" + sdPkgFile);
                        }
                        retVal = SD_STATUS.KeyExpired;
                    }
                }
                else
                {
                    // An older SD version returns NoNeedUpgrade without checking any key file.
                    if (m_pc_test)
                    {
                        MessageBox.Show("verify(9)");
                    }
                    retVal = SD_STATUS.NoNeedUpgrade;
                }
            }
            // Every branch above assigns or returns a status, so Unknown is never the result.
            return retVal;
        }
    }
}
