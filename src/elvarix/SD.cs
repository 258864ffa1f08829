/*
 * Gives one shared SD object that holds the card's root and reads package data from under it.
 * setRoot stores the root, and getPkgHome builds the package folder from it. getModel reads
 * Model.ini from that folder once and caches the mapped model, and getMapVersion reads package.lst
 * on each call. This means setRoot has to come before the first getModel call.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;//needed for MessageBox

namespace elvarix
{
    public sealed class SD
    {
        public static SD Instance()
        {
            if (null == m_sdSingleton)
            {
                Mutex lock_ = new Mutex();
                lock_.WaitOne();
                m_sdSingleton = new SD();
                lock_.Close();
            }

            return m_sdSingleton;
        }

        public string getPkgHome()
        {
            // m_root is null until setRoot is called, and then this yields "\Jaltevel6\" relative
            // to the current drive.
            return m_root + "\\Jaltevel6\\";
        }

        private string m_model;
        public string getModel()
        {
            // The cache is never reset. Once set, even to "" after a failed read, a later setRoot
            // does not cause Model.ini to be read again.
            if (null == m_model)
            {
                m_model = Model_Mapping.Instance().model(getModel(getPkgHome() + "\\Config" + "\\Model.ini"));
            }

            return m_model;
        }

        private string getModel(string fileName)
        {
            StreamReader reader = null;
            try
            {
                reader = new StreamReader(fileName);
                String line;
                while ((line = reader.ReadLine()) != null)
                {
                    String[] s = line.Split('=');
                    // The first line whose key is exactly "Name" wins, and only the text up to the
                    // next '=' is kept. "Name=A=B" gives "A". A missing file or no such line gives
                    // "".
                    if (s.Length > 1 && s[0].Equals("Name") != false)
                    {
                        return s[1];
                    }
                }
            }
            catch (Exception) {
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

            return "";
        }

        public string getRoot()
        {
            return m_root;
        }

        private string m_root;
        public string setRoot(string drive)
        {
            m_root = drive;

            return m_root;
        }

        public string getMapVersion()
        {
            StreamReader reader = null;
            String line;
            String fileName = getPkgHome() + "\\package.lst";
            String ver = "";
            try
            {
                reader = new StreamReader(fileName);

                line = reader.ReadLine();
                String[] s = line.Split(',');

                // The version comes from the second line, taking the text before its first '+'.
                // "2.1+x" gives "2.1". A line with no '+' leaves ver empty. If the file has fewer
                // than two lines, Split is called on null and throws, so the catch shows a message
                // and "" is returned.
                line = reader.ReadLine();
                String[] k = line.Split('+');
                if (k.Length > 1)
                {
                    ver = k[0];
                }

            }
            catch (Exception e)
            {
                MessageBox.Show("getMapVersion(sd)" + e.Message);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

            return ver;
        }

        private static SD m_sdSingleton;
    }
}
