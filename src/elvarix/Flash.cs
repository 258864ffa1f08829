using System;
using System.Threading;
using System.IO;
using System.Windows.Forms;

namespace elvarix
{
    public sealed class Flash
    {
        static Flash m_FlashSingleton = null;
        public static Flash Instance()
        {
            if (m_FlashSingleton == null)
            {
                System.Threading.Mutex mt = new System.Threading.Mutex();
                mt.WaitOne();
                m_FlashSingleton = new Flash();
                mt.Close();
            }
            return m_FlashSingleton;
        }

        private int m_polnav6Existed = -1; //-1: not yet detect, 1:exist, 0:not exist
        public Flash()
        {
             exec_DetectI2C();
        }

        private bool m_simulatecPC = false;
        private bool isSimulate()
        {
            if (Directory.Exists("d:\\EL\\SDMMC\\"))
            {
                m_simulatecPC = true;
            }
            return m_simulatecPC;
        }

        public int isPolnav6Installed()
        {
            if (m_polnav6Existed == -1)
                checkPolnav6Installed();
            return m_polnav6Existed;
        }
      
        private int checkPolnav6Installed()
        {
            if (!String.IsNullOrEmpty(getModel()))
            {
                m_polnav6Existed = 1;

                //try to remove DeviceID
                string deviceIdFile = SD.Instance().getRoot() + ".\\deviceid.txt";
                if (File.Exists(deviceIdFile)) 
                    File.Delete(deviceIdFile);
            }
            else
            {
                //delete old verison
                MyCopy copy = new MyCopy();
                copy.deleteFolder(SD.Instance().getRoot() + "\\carpc");

                m_polnav6Existed = 0;
                exec_getDeviceId();
                if (File.Exists(SD.Instance().getRoot() + "\\tools\\deviceid.txt"))
                {
                    File.Copy(SD.Instance().getRoot() + "\\tools\\deviceid.txt", SD.Instance().getRoot() + "\\deviceid.txt", true);
                    File.Delete(SD.Instance().getRoot() + "\\tools\\deviceid.txt");
                }
                else if (!isSimulate())
                    MessageBox.Show("Failed to read device id");
            }
            return m_polnav6Existed;

        }

       public string getModel()
        {
            if (m_model == null)
            {
                string file = Instance().getStaticStore() + "\\pinfo.txt";
                if (!File.Exists(file))
                    file = Instance().getRoot() + "\\pinfo.txt";
                m_model = Model_Mapping.Instance().model(getModel(file));
            }
            return m_model;

        }
       string m_staticStore = null;
       string m_model = null;

       string m_root = null;
       public string getRoot()
       {
           return m_root;
       }

       public string setRoot(string drive)
       {
           m_root = drive;
           return m_root;
       }

       public string getStaticStore()
       {
           return m_staticStore;
       }
       public string setStaticStore(string staticStore)
       {
           m_staticStore = staticStore;
           return m_staticStore;
       }

       public string getDeviceId()
        {
            if (isPolnav6Installed() == 1)
            {
                StreamReader r = null;
                string temp, deviceId = "";
                string file = Instance().getStaticStore() + "\\pinfo.txt";
                if (!File.Exists(file))
                    file = Instance().getRoot() + "\\pinfo.txt";
                try
                {
                    r = new StreamReader(file);
                    while ((temp = r.ReadLine()) != null)
                    {
                        string[] pinfos = temp.Split(new char[] { '=' });
                        if (pinfos.Length > 1)
                        {
                            if (pinfos[0].Equals("DeviceID"))
                            {
                                deviceId = pinfos[1];
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    if (r != null)
                    {
                        r.Close();
                    }
                }
                return deviceId;
            }
           
            else return getDeviceIdFromSD();
        }

        private string getDeviceIdFromSD()
        {
            StreamReader r = null;
            string deviceId = "";
            string file = SD.Instance().getRoot() + ".\\deviceid.txt";
            if (isSimulate())
                file = ".\\deviceid.txt";
            try
            {
                r = new StreamReader(file);
                deviceId= r.ReadLine();
            }
            catch(Exception ex)
            {
            }
            finally
            {
                if (r != null)
                {
                    r.Close();
                }
            }
            return deviceId;
        }
        private string getModel(String fileName)
        {
            StreamReader r = null;
            string temp, model = "";
            try
            {
                r = new StreamReader(fileName);
                while ((temp = r.ReadLine()) != null)
                {
                    string[] pinfos = temp.Split(new char[] { '=' });
                    if (pinfos.Length > 1)
                    {
                        if (pinfos[0].Equals("Model"))
                        {
                            model = pinfos[1];
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (r != null)
                {
                    r.Close();
                }
            }
            return model;
        }
        public void exec_getDeviceId()
        {
            readDeviceIdThread();
            Thread.Sleep(1000);
        }

        private void readDeviceIdThread()
        {
            string fileName;
            if (isSimulate())
                fileName = SD.Instance().getRoot() + "\\tools\\deviceid.exe";
            else
                fileName = SD.Instance().getRoot() + "\\tools\\polnav_output_deviceid.exe";
            if (!File.Exists(fileName))
            {
                MessageBox.Show("File not found:  " + fileName);
                return;
            }
            System.Diagnostics.Process process = new System.Diagnostics.Process();

            process.StartInfo.WorkingDirectory = ".";
            process.StartInfo.FileName = fileName;//file Name and id

            process.Start();
            process.WaitForExit();
        }
        public void exec_DetectI2C()
        {
            if (isSimulate())
                return;

            string fileName;
            fileName = SD.Instance().getRoot() + "\\tools\\DetectI2C\\DetectI2C.exe";

            if (!File.Exists(fileName))
            {
                return;
            }
            System.Diagnostics.Process process = new System.Diagnostics.Process();

            process.StartInfo.WorkingDirectory = ".";
            process.StartInfo.FileName = fileName;//file Name and id

            process.Start();
            process.WaitForExit();


        }
    }
}
