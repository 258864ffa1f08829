using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;

namespace elvarix
{
    class MyCopy
    {
        public int m_copyingCount = 0;
        public Form m_form;
        public Control m_progress;
        public Control m_copyFile;
        public int m_totalCount;
        public string m_copyingFile = "";
        private bool m_copyStatus = true;
        public delegate void ProgressDlgt(int nowcount);

        public MyCopy()
        {
        }

        public MyCopy(Form form, Label copyFileLabel, ProgressBar progress)
        {
            m_form = form;
            m_copyFile = copyFileLabel;
            m_progress = progress;

        }

        public int Count(string src)
        {
            m_copyingCount = 0;
            int totalCount = 0;
            string[] dirs = Directory.GetDirectories(src);
            for (int i = 0; i < dirs.Length; i++)
            {
                totalCount += Count(dirs[i]);// 
            }
            string[] files = Directory.GetFiles(src);
            totalCount += files.Length;
            return totalCount;
        }

        public bool copyFolder(string src, string dest)
        {
            bool copyStatus = true;
            if (!Directory.Exists(src))
            {
                return false;
            }
            try
            {
                m_totalCount = Count(src);
                copyStatus = copyDir(src, dest);
            }
            catch (IOException ex)
            {
                m_copyStatus = false;
                throw new IOException(ex.Message);
            }
            return copyStatus;
        }
        /// <summary>
        /// copy Directory
        /// </summary>
        /// <param name="src"></param> source folder
        /// <param name="dest"></param> destination folder
        /// <returns >true success;false fail </returns>
        private bool copyDir(string src, string dest)
        {
            if (!m_copyStatus)
            {
                return m_copyStatus;
            }
            string filename = "";
            try
            {
                // 根据 字符串提供的路径， 创建   文件夹   
                // 如果 字符串 提供的目录已经存在， 该方法并不会回滚任何的已经存在的目录并返回null   
                Directory.CreateDirectory(dest);

                //先来复制文件夹 
                string[] dirs = Directory.GetDirectories(src);
                for (int i = 0; i < dirs.Length; i++)
                {
                    string dirname = Path.GetFileName(dirs[i]);
                    copyDir(dirs[i], dest + "\\" + dirname);// 注意 ： 这里使用递归方式
                }
                //来复制文件 
                string[] files = Directory.GetFiles(src);
                for (int i = 0; i < files.Length; i++)
                {
                    Thread.Sleep(10);
                    filename = Path.GetFileName(files[i]);
                    if (filename.IndexOf('.') != 0)
                    {
                        ProgressDlgt progressDlg = new ProgressDlgt(showDlgt);
                        m_copyingCount++;
                        m_form.BeginInvoke(progressDlg, new object[] { m_copyingCount });
                        FileInfo info = new FileInfo(files[i]);
                        Int64 fsize = info.Length;
                        m_copyingFile = files[i] + " (" + fsize + ")";

                        File.Copy(files[i], dest + "\\" + filename, true); // true ，表示覆盖同名文件
                    }
                }
            }
            catch (IOException ex)
            {
                m_copyStatus = false;
                throw new IOException(ex.Message);
            }
            catch (Exception ex) //silent打开时会有“samba拒绝访问”
            {
                if (m_copyStatus == true)
                {
                    MessageBox.Show("copyDir(2)\r\n" + ex.Message + ",file:" + filename + ",src=" + src + ",dst=" + dest);
                }
                m_copyStatus = false;
            }

            return m_copyStatus;

        }

        public void showDlgt(int nowcount)
        {
            ProgressBar progress = (ProgressBar)m_progress;
            if (progress != null)
            {
                progress.Maximum = m_totalCount;
                progress.Value = nowcount;
            }
            m_copyFile.Text = string.Format(Lang.Instance().TR(NAME.COPYING_MSG), nowcount, m_totalCount, m_copyingFile);
        }
        public bool deleteFolder(String dir)
        {
            bool status = false;
            int retry = 0;
            while (status == false)
            {
                try
                {
                    if (Directory.Exists(dir))
                    {
                        Thread.Sleep(10);
                        Directory.Delete(dir, true);
                        status = true;
                    }
                    else break;

                }
                catch (Exception ex)
                {
                    status = false;
                }
                Thread.Sleep(100);
                if (retry++ > 100)
                    break;
            }
            if (retry > 100)
            {
                MessageBox.Show("deleteOutput() fail");
                return false;
            }
            return true;
        }
    }
}
