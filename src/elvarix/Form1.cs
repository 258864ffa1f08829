/*
 * Drives a full-screen map-upgrade screen. The constructor lays out the controls and picks desktop
 * or device folder roots. Load asks the Upgrade object for the SD card's state and shows one
 * action button for each known status. The upgrade button starts a background copy from the SD
 * package into the resident map folder, and a half-second UI timer polls the shared
 * m_isCopyingToFlash flag, shows elapsed time and calls finish with m_copyResult once the worker
 * clears the flag. On the device, a separate thread turns raw touch reports into synthetic mouse
 * clicks, and closing the form aborts it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.IO;


namespace elvarix
{
    public class Form1 : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel panel1;

        private System.Windows.Forms.Button button_upgrade;
        private System.Windows.Forms.Button button_close;
        private System.Windows.Forms.Label label_copyFile;
        private System.Windows.Forms.Timer timer_copying;
        private System.Windows.Forms.Label label_copyTime;
        private System.Windows.Forms.Label label_result;
        private System.Windows.Forms.Label label_copyingTitle;
        private System.Windows.Forms.Button button_continue;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label_status;
        private System.Windows.Forms.Label label_message;

        #region for TouchPanel
        private System.Windows.Forms.Label label_warning;
        private System.Windows.Forms.Label label_version;
        private System.Threading.Thread MTouchThread;
        /// <summary>
        /// Gates whether Form1_Load creates the touch reader and its thread; it only matters when
        /// m_winSimulator is false.
        /// </summary>
        bool MTouchflag = true;
        private BriteTix.MTouch mtouch;
        /// <summary>
        /// Set to true only by the touch thread itself; Form1_Closed uses it to decide whether
        /// there is a thread to abort and a reader to close.
        /// </summary>
        private bool MTouchThreadAlive;
        #endregion

        /// <summary>
        /// Starts true with the desktop folder layout below. my_init clears it and replaces all
        /// three roots when d:\EL\SDMMC\ is missing, and Form1_Load starts the touch thread only
        /// when it is false.
        /// </summary>
        bool m_winSimulator = true;
        /// <summary>
        /// Target of the map copy in upgradeThread; the Map and Image folders under it are deleted
        /// first.
        /// </summary>
        string m_polnavRoot = @"D:\EL\ResidentFlash\Navngo\";
        /// <summary>
        /// Used after a successful copy to remove the device-id file and the carpc and key folders
        /// from the card.
        /// </summary>
        string m_sdDrive = @"d:\EL\SDMMC\";
        /// <summary>
        /// Receives copies of the config files named in upgradeThread.
        /// </summary>
        string m_staticStore = @"d:\EL\StaticStore\";

        /// <summary>
        /// Base of the elapsed time that timer_copying_Tick shows; set when the upgrade button is
        /// clicked.
        /// </summary>
        DateTime m_startCopyTime;
        Thread m_copyThread;
        /// <summary>
        /// Shared between threads: the click handler sets it, the worker clears it when done, and
        /// the timer reads it to detect the end.
        /// </summary>
        bool m_isCopyingToFlash = false;
        /// <summary>
        /// Written by the worker in every path before it clears m_isCopyingToFlash, so the timer
        /// reads the final outcome.
        /// </summary>
        bool m_copyResult = true;

        /// <summary>
        /// Its folders are set in Form1_Load before any status check, so every query after that
        /// uses the chosen roots.
        /// </summary>
        Upgrade m_upgrade = new Upgrade();


        /// <summary>
        /// Creates the controls with fixed positions. my_init later moves and resizes the three
        /// buttons and the result label, and setItemName replaces the button texts on load.
        /// </summary>
        private void InitializeComponent()
        {
            panel1 = new System.Windows.Forms.Panel();
            label_version = new System.Windows.Forms.Label();
            button_close = new System.Windows.Forms.Button();
            button_upgrade = new System.Windows.Forms.Button();
            label_result = new System.Windows.Forms.Label();
            button_continue = new System.Windows.Forms.Button();
            label_copyingTitle = new System.Windows.Forms.Label();
            label_copyTime = new System.Windows.Forms.Label();
            label_copyFile = new System.Windows.Forms.Label();
            progressBar1 = new System.Windows.Forms.ProgressBar();
            label_message = new System.Windows.Forms.Label();
            timer_copying = new System.Windows.Forms.Timer();
            panel2 = new System.Windows.Forms.Panel();
            label_warning = new System.Windows.Forms.Label();
            label_status = new System.Windows.Forms.Label();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            //
            // panel1
            //
            panel1.BackColor = System.Drawing.SystemColors.ControlLight;
            panel1.Controls.Add(label_version);
            panel1.Controls.Add(button_close);
            panel1.Controls.Add(button_upgrade);
            panel1.Controls.Add(label_result);
            panel1.Controls.Add(button_continue);
            panel1.Controls.Add(label_copyingTitle);
            panel1.Controls.Add(label_copyTime);
            panel1.Controls.Add(label_copyFile);
            panel1.Controls.Add(progressBar1);
            panel1.Controls.Add(label_message);
            panel1.Location = new System.Drawing.Point(3, 109);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(792, 343);
            //
            // label_version
            //
            label_version.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            label_version.ForeColor = System.Drawing.Color.Blue;
            label_version.Location = new System.Drawing.Point(18, 309);
            label_version.Name = "label_version";
            label_version.Size = new System.Drawing.Size(401, 26);
            label_version.Text = "Map Update with Papaya4 (r04)";
            label_version.ParentChanged += label_version_ParentChanged;
            //
            // button_close
            //
            button_close.BackColor = System.Drawing.SystemColors.Window;
            button_close.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
            button_close.ForeColor = System.Drawing.Color.Black;
            button_close.Location = new System.Drawing.Point(502, 120);
            button_close.Name = "button_close";
            button_close.Size = new System.Drawing.Size(121, 60);
            button_close.TabIndex = 5;
            button_close.Text = "結束";
            button_close.Click += button_close_Click;
            //
            // button_upgrade
            //
            button_upgrade.BackColor = System.Drawing.SystemColors.Window;
            button_upgrade.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
            button_upgrade.ForeColor = System.Drawing.Color.Black;
            button_upgrade.Location = new System.Drawing.Point(447, 97);
            button_upgrade.Name = "button_upgrade";
            button_upgrade.Size = new System.Drawing.Size(141, 60);
            button_upgrade.TabIndex = 1;
            button_upgrade.Text = "開始更新";
            button_upgrade.Click += button_upgrade_Click;
            //
            // label_result
            //
            label_result.Font = new System.Drawing.Font("Tahoma", 48F, System.Drawing.FontStyle.Regular);
            label_result.ForeColor = System.Drawing.Color.Green;
            label_result.Location = new System.Drawing.Point(174, 95);
            label_result.Name = "label_result";
            label_result.Size = new System.Drawing.Size(434, 173);
            label_result.Text = "成功";
            label_result.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // button_continue
            //
            button_continue.BackColor = System.Drawing.SystemColors.Window;
            button_continue.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            button_continue.ForeColor = System.Drawing.Color.Black;
            button_continue.Location = new System.Drawing.Point(467, 121);
            button_continue.Name = "button_continue";
            button_continue.Size = new System.Drawing.Size(141, 67);
            button_continue.TabIndex = 6;
            button_continue.Text = "從 Banana 回來後, 再按我";
            button_continue.Click += button_continue_Click;
            //
            // label_copyingTitle
            //
            label_copyingTitle.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            label_copyingTitle.Location = new System.Drawing.Point(18, 16);
            label_copyingTitle.Name = "label_copyingTitle";
            label_copyingTitle.Size = new System.Drawing.Size(141, 46);
            label_copyingTitle.Text = "Copying Files : ";
            //
            // label_copyTime
            //
            label_copyTime.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            label_copyTime.ForeColor = System.Drawing.Color.Blue;
            label_copyTime.Location = new System.Drawing.Point(18, 210);
            label_copyTime.Name = "label_copyTime";
            label_copyTime.Size = new System.Drawing.Size(123, 26);
            label_copyTime.Text = "00:00:00";
            //
            // label_copyFile
            //
            label_copyFile.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            label_copyFile.Location = new System.Drawing.Point(165, 16);
            label_copyFile.Name = "label_copyFile";
            label_copyFile.Size = new System.Drawing.Size(611, 101);
            label_copyFile.Text = "Delete old map ...";
            //
            // progressBar1
            //
            progressBar1.Location = new System.Drawing.Point(18, 271);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(758, 35);
            //
            // label_message
            //
            label_message.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            label_message.Location = new System.Drawing.Point(18, 60);
            label_message.Name = "label_message";
            label_message.Size = new System.Drawing.Size(758, 176);
            label_message.Text = "Message";
            //
            // timer_copying
            //
            timer_copying.Interval = 500;
            timer_copying.Tick += timer_copying_Tick;
            //
            // panel2
            //
            panel2.BackColor = System.Drawing.SystemColors.ControlLightLight;
            panel2.Controls.Add(label_warning);
            panel2.Controls.Add(label_status);
            panel2.Location = new System.Drawing.Point(3, 3);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(792, 103);
            //
            // label_warning
            //
            label_warning.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            label_warning.ForeColor = System.Drawing.Color.Red;
            label_warning.Location = new System.Drawing.Point(18, 69);
            label_warning.Name = "label_warning";
            label_warning.Size = new System.Drawing.Size(605, 26);
            label_warning.Text = "Dont Power Off";
            //
            // label_status
            //
            label_status.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
            label_status.ForeColor = System.Drawing.Color.Blue;
            label_status.Location = new System.Drawing.Point(111, 13);
            label_status.Name = "label_status";
            label_status.Size = new System.Drawing.Size(565, 82);
            label_status.Text = "UPGRADE MAP";
            label_status.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // Form1
            //
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScroll = true;
            BackColor = System.Drawing.SystemColors.ControlDarkDark;
            ClientSize = new System.Drawing.Size(798, 455);
            Controls.Add(panel2);
            Controls.Add(panel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            MinimizeBox = false;
            Name = "Form1";
            Text = "Map Update for Papaya4";
            Load += Form1_Load;
            Closed += Form1_Closed;
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// my_init must come after InitializeComponent because it reads panel1.Size and moves
        /// controls created there.
        /// </summary>
        public Form1()
        {
            //
            // Windows Form 設計工具支援的必要項
            //
            InitializeComponent();

            my_init();
        }

        /// <summary>
        /// Fills the button texts from the language table at load time.
        /// </summary>
        void setItemName()
        {
            button_close.Text = Lang.Instance().TR(NAME.CLOSE);
    	    button_continue.Text = Lang.Instance().TR(NAME.AFTER_MANGO_PRESS_ME);
    	    button_upgrade.Text = Lang.Instance().TR(NAME.START_UPGRADE);

            // The result label is preset to failure in red and stays hidden until finish sets the
            // real outcome.
            label_result.Text = "Failed";
            label_result.ForeColor = System.Drawing.Color.Red;
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // The MCU is initialised on every load, on the desktop and on the device alike.
            BriteTix.ELMCU elmcu = new BriteTix.ELMCU();
            elmcu.MCUInit();
            if (!m_winSimulator)
            {
                if (MTouchflag)
                {
                    mtouch = new BriteTix.MTouch();
                    MTouchThread = new System.Threading.Thread(MTouchAlgorithm);
                    MTouchThread.Start();
                    BriteTix.WinCE32API.ShowTaskbar(false);
                }
            }

            // Must precede check_sd_status so the Upgrade object looks in the folders my_init
            // chose.
            m_upgrade.setMountedDrive(m_polnavRoot, m_sdDrive, m_staticStore);

            // Copy-progress controls stay hidden until an upgrade starts.
            label_result.Visible = false;
            label_copyFile.Visible = false;
            label_copyingTitle.Visible = false;
            progressBar1.Visible = false;
            label_copyTime.Visible = false;
            label_message.Visible = false;

            check_sd_status();

            setItemName();
        }

        void my_init()
        {
            // x is overwritten below. With the 792-pixel panel and w = 400, the buttons are
            // centred at x = (792 - 400) / 2 = 196.
            int x = 120;
            int y = 80;
            int w = 400;
            int h = 130;

            Size size = panel1.Size;

            x = (size.Width - w) / 2;

            // The desktop framework places a form itself unless told to keep its Location.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = new System.Drawing.Point(0, 0);

            // The continue button at y 80, 130 high, overlaps the close and upgrade buttons at y
            // 160, and those two share one spot. check_sd_status never makes two of them visible
            // at once.
            button_continue.Location = new System.Drawing.Point(x, y);
            button_close.Location = new System.Drawing.Point(x, y+(80));
            button_upgrade.Location = new System.Drawing.Point(x, y+(80) );

            button_continue.Size = new Size(w, h);
            button_close.Size = new Size(w, h-30);
            button_upgrade.Size = new Size(w, h-30);

            size = panel1.Size;
            // Centres the 434-wide result label: (792 - 434) / 2 = 179.
            x = (size.Width - label_result.Size.Width) / 2;

            label_result.Location = new System.Drawing.Point(x, y);


            // A missing desktop SD folder is taken to mean the program runs on the device, so
            // every root switches to device paths.
            if (!Directory.Exists(@"d:\EL\SDMMC\"))
            {
                // An existing Polnav folder is preferred; otherwise Navngo is used and created if
                // absent, so the copy has a target.
                if (Directory.Exists(@"\ResidentFlash\Polnav\"))
                {
                    m_polnavRoot = @"\ResidentFlash\Polnav\";
                }
                else
                {
                    m_polnavRoot = @"\ResidentFlash\Navngo\";

                    if (!Directory.Exists(m_polnavRoot))
                    {
                        Directory.CreateDirectory(m_polnavRoot);
                    }
                }

                m_sdDrive = @"\SDMMC\";
            	m_staticStore = @"\StaticStore\";

                m_winSimulator = false;
            }

        }

        private void updateStatusMsg(string msg)
        {
            label_status.Text = msg;
            label_status.Visible = true;
        }

        /// <summary>
        /// Hides all buttons and messages first, then shows the status text and exactly one button
        /// for the case reported. A status not handled here leaves every button hidden.
        /// </summary>
        private SD_STATUS check_sd_status()
        {
            button_continue.Visible = false;
            button_upgrade.Visible = false;
            button_close.Visible = false;
            label_message.Visible = false;
            label_warning.Visible = false;

            SD_STATUS status = m_upgrade.check_sd_status();

            switch (status)
            {
                case SD_STATUS.NoPackage:
                    updateStatusMsg( Lang.Instance().TR(NAME.NO_PACKAGE));
                    // No package or an expired key offers the continue button, so the user can fix
                    // the card and re-check without restarting.
                    button_continue.Visible = true;
                    label_message.Visible = true;
                    label_message.Text = Lang.Instance().TR(NAME.REMOVE_SD_AND_GET_KEY);
                    break;

                case SD_STATUS.IncorrectModel:
                    updateStatusMsg(Lang.Instance().TR(NAME.UNKNOWN_MODEL) + m_upgrade.getModelName());
                    button_close.Visible = true;
                    label_message.Visible = true;
                    label_message.Text = Lang.Instance().TR(NAME.BAD_MODEL);
                    break;

                case SD_STATUS.UpgradeMap:
    		        updateStatusMsg(Lang.Instance().TR(NAME.START_TO_INSTALL_MAP_NL) + m_upgrade.getSdMapVersion() );
                    button_upgrade.Visible = true;
                    label_message.Visible = false;
                    break;

                case SD_STATUS.KeyExpired:
                    updateStatusMsg(Lang.Instance().TR(NAME.KEY_EXPIRED));
                    button_continue.Visible = true;
                    label_message.Visible = true;
                    label_message.Text = Lang.Instance().TR(NAME.REMOVE_SD_AND_GET_KEY);
                    break;

                case SD_STATUS.NoNeedUpgrade:
                    updateStatusMsg(Lang.Instance().TR(NAME.NO_NEED_UPDATE));
                    // Even when no upgrade is needed, the upgrade button is offered, with a
                    // message about reinstalling.
                    button_upgrade.Visible = true;
                    label_message.Visible = true;
                    label_message.Text = Lang.Instance().TR(NAME.RE_INSTALL);
                    break;

                case SD_STATUS.IncorrectDevice:
                    updateStatusMsg( Lang.Instance().TR(NAME.BAD_SD) );
                    button_close.Visible = true;
                    label_message.Visible = true;
                    // Shows the key path that was expected: the SD package home, then Map\, then
                    // the device id with a .key extension.
                    label_message.Text = "File not found: " + SD.Instance().getPkgHome() + "Map\\" + m_upgrade.getDeviceId() + ".key";
                    break;
            }

            return status;
        }

        private void button_start_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs on a background thread started by button_upgrade_Click. It replaces the map on
        /// flash, pushes config files into the static store, and clears the package from the SD
        /// card only on success.
        /// </summary>
        void upgradeThread()
        {
            // MyCopy receives the form, the file label and the progress bar, and performs the
            // deletes and the folder copy below.
            MyCopy my_copy = new MyCopy(this, label_copyFile, progressBar1);

            string key_file = m_polnavRoot + @"\Map\" + m_upgrade.getDeviceId() + ".key";
            string alt_key_file = m_polnavRoot + @"\" + m_upgrade.getDeviceId() + ".key";

            try
            {
                // Each old folder is deleted only when it exists, and always before the package is
                // copied in.
                if ( Directory.Exists( m_polnavRoot + @"\Map" )) {
                    my_copy.deleteFolder(m_polnavRoot + @"\Map");
                }

                if ( Directory.Exists( m_polnavRoot + @"\Image" )) {
    	            my_copy.deleteFolder(m_polnavRoot + @"\Image");
                }

                // A false result skips all the config and SD cleanup below, and finish later shows
                // failure.
                m_copyResult = my_copy.copyFolder(m_upgrade.getSdPkgFolder(), m_polnavRoot);
                if (m_copyResult)
                {
                    string relPath;


                    // Each config file is copied from the map root to the static store only when
                    // both copies already exist, so files there are overwritten but never created.
                    if (m_staticStore.Length > 0)
                    {
                        relPath = @"\Config\Preference.ini";
                        if (File.Exists(m_polnavRoot + relPath) && File.Exists(m_staticStore + relPath)) {
                            System.IO.File.Copy(m_polnavRoot + relPath, m_staticStore + relPath, true);    // copy from the folder of map to the StaticStore
                        }

                        relPath = @"\Config\RouteOption.ini";
                        if (File.Exists(m_polnavRoot + relPath) && File.Exists(m_staticStore + relPath)) {
                            System.IO.File.Copy(m_polnavRoot + relPath, m_staticStore + relPath, true);    // copy from the folder of map to the StaticStore
                        }

                        relPath = @"\Config\Poi.ini";
                        if (File.Exists(m_polnavRoot + relPath) && File.Exists(m_staticStore + relPath)) {
                            System.IO.File.Copy(m_polnavRoot + relPath, m_staticStore + relPath, true);    // copy from the folder of map to the StaticStore
                        }

                        relPath = @"\Config\TmcChannel.ini";
                        if (File.Exists(m_polnavRoot + relPath) && File.Exists(m_staticStore + relPath)) {
                            System.IO.File.Copy(m_polnavRoot + relPath, m_staticStore + relPath, true);    // copy from the folder of map to the StaticStore
                        }

                        relPath = @"\Config\User.ini";
                        if (File.Exists(m_polnavRoot + relPath) && File.Exists(m_staticStore + relPath)) {
                            System.IO.File.Copy(m_polnavRoot + relPath, m_staticStore + relPath, true);    // copy from the folder of map to the StaticStore
                        }

                        relPath = @"\ISTTS\Setting.ini";
                        if (File.Exists(m_polnavRoot + relPath) && File.Exists(m_staticStore + relPath)) {
                            System.IO.File.Copy(m_polnavRoot + relPath, m_staticStore + relPath, true);    // copy from the folder of map to the StaticStore
                }
                    }

                    // SD cleanup runs only after a successful copy, so a failed copy leaves the
                    // package on the card for another try.
                    string device_id_file = m_sdDrive + @"\tools\deviceid.txt";
                    if (File.Exists(device_id_file))
                    {
                        File.Delete(device_id_file);
                    }

                    my_copy.deleteFolder(m_sdDrive + @"\carpc");
                    my_copy.deleteFolder(m_sdDrive + @"\key");
                    my_copy.deleteFolder(m_upgrade.getSdPkgFolder());
                }
            }
            catch (System.IO.IOException ex)
            {
                // I/O errors are reported as a card problem. Any other exception shows its full
                // text. Both mark the copy as failed.
                MessageBox.Show(ex.Message + "\r\n\r\nIt seems SD card is not good. " +
                    "\r\nIt is better to change another SD card then do it again.");
                m_copyResult = false;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("upgradeThread() " + ex.ToString());
                m_copyResult = false;
            }

            // Cleared last, after every path has set m_copyResult; the timer then calls finish.
            m_isCopyingToFlash = false;
        }

        private void button_upgrade_Click(object sender, EventArgs e)
        {
            // The flag is set before the timer starts, so an early tick cannot take the copy as
            // already finished.
            updateStatusMsg(Lang.Instance().TR(NAME.INSTALLING_MAP));
            button_upgrade.Visible = false;

            // The timer drives the elapsed-time display and also detects the end of the copy. It
            // must be running before the worker starts, so the copy is marked as running first: a
            // tick that comes before the worker runs must not see it as ended.
            m_isCopyingToFlash = true;
            timer_copying.Enabled = true;

            label_copyTime.Visible = true;
            m_startCopyTime = DateTime.Now;
            label_copyTime.Text = "00:00:00";

            label_copyFile.Visible = true;
            label_copyingTitle.Visible = true;
            label_message.Visible = false;
            progressBar1.Visible = true;

            label_warning.Visible = true;
            label_warning.Text = Lang.Instance().TR(NAME.BE_PATIENT); // "Be Patient!!";

            m_copyThread = new Thread(upgradeThread);
            // As a background thread, the copy does not keep the process alive once the form
            // closes.
            m_copyThread.IsBackground = true;
            m_copyThread.Start();
        }


        /// <summary>
        /// Reads pinfo.txt from the map root line by line, joining lines with "\n\r", and shows the
        /// text.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {

            StreamReader reader = null;
            string str;
            string file = m_polnavRoot + @"\pinfo.txt";

            string text = "";

            try
            {
                reader = new StreamReader(file);

                while ( (str=reader.ReadLine()) != null) {
                    text += str + "\n\r";
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("getModel()" + ex.Message);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                // Shown from finally, so it also appears after a read error, with whatever lines
                // were read before it.
                MessageBox.Show("pinfo.txt = " + text);
            }
        }

        private void button_close_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs on the UI thread from the timer tick. It stops the timer first, so it is called
        /// only once per upgrade.
        /// </summary>
        void finish( bool success )
        {
            timer_copying.Enabled = false;

            label_copyFile.Visible = false;
            // The elapsed-time label stays visible to show the total copy time.
            label_copyTime.Visible = true;
            label_copyingTitle.Visible = false;
            progressBar1.Visible = false;
            label_message.Visible = false;
            label_warning.Visible = false;
            label_result.Visible = true;

            // updateStatusMsg also makes the status visible, so the blinking ends in the shown
            // state whatever the last tick did.
            updateStatusMsg(Lang.Instance().TR(NAME.RESTART));


            if (success)
            {
                label_result.Text = Lang.Instance().TR(NAME.SUCCESS);
                label_result.ForeColor = System.Drawing.Color.Green;
            }
            else
            {
                label_result.Text = "Failed";
                label_result.ForeColor = System.Drawing.Color.Red;
            }

        }

        /// <summary>
        /// Runs every 500 ms while a copy is in progress, on the UI thread.
        /// </summary>
        private void timer_copying_Tick(object sender, EventArgs e)
        {
            TimeSpan span = DateTime.Now.Subtract(m_startCopyTime);

            // Example: 3725 seconds gives hour 1, min (3725 % 3600) / 60 = 2 and ss 5, shown as
            // "01:02:05".
            int sec = (int)span.TotalSeconds;
            int hour = sec / (60 * 60);
            int min = (sec % (60 * 60)) / (60);
            int ss = (sec % (60));


            label_copyTime.Text = hour.ToString("00") + ":" + min.ToString("00") + ":" + ss.ToString("00");

            // Alternates each tick, so the status is hidden for 500 ms and shown for 500 ms, a
            // one-second blink.
            if ((flash_toggle++ % 2)==0)
            {
                label_status.Visible = false;
            }
            else
            {
                label_status.Visible = true;
            }

            // The last tick still updates the time before finish runs.
            if (!m_isCopyingToFlash)
            {
                finish(m_copyResult);
            }
        }

        private void button_continue_Click(object sender, EventArgs e)
        {
            MessageBox.Show("button_continue_Click()");
            // Re-checks the card only when the package home folder exists; otherwise the current
            // screen stays and a message is shown.
            if (Directory.Exists(SD.Instance().getPkgHome()))
            {
                check_sd_status();
            }
            else
            {
                MessageBox.Show(Lang.Instance().TR(NAME.NO_MAP_IN_SD));
            }
        }

        /// <summary>
        /// Only its parity is used, by the blink in timer_copying_Tick.
        /// </summary>
        int flash_toggle = 0;

        #region TouchPanel

        /// <summary>
        /// Polls the touch reader in an endless loop. First-contact points go to DownPointList and
        /// second-contact points to MovePointList. On release, a one-contact gesture is replayed as
        /// a left-button press, moves and release, and any gesture that had a second contact is
        /// dropped.
        /// </summary>
        private void MTouchAlgorithm()
        {
            try
            {
                MTouchThreadAlive = true;

                // The capacity of 100 matches the full checks at the top of the loop.
                System.Collections.Generic.Queue<System.Drawing.Point> DownPointList = new System.Collections.Generic.Queue<System.Drawing.Point>(100);
                System.Collections.Generic.Queue<System.Drawing.Point> MovePointList = new System.Collections.Generic.Queue<System.Drawing.Point>(100);

                Point MTouchDownPoint = new Point(0, 0);
                Point MTouchMovePoint = new Point(0, 0);

                while (true)
                {
                    Point p;
                    bool Pointflag = false;
                    // A full queue skips reading the touch and falls through to the discard paths
                    // below.
                    if (DownPointList.Count == 100)
                        Pointflag = true;
                    else if (MovePointList.Count == 100)
                        Pointflag = true;
                    else
                    {
                        // Without a new report the loop polls again at once.
                        if (!mtouch.GetTouch()) continue;

                        // Reports with ID 128 go to the single-touch branch below; any other ID is
                        // handled here.
                        if (mtouch.PlayerID != 128) //mutil touch
                        {
                            if (mtouch.TouchDown)
                            {
                                // A point is kept when the first-contact ID is reported and there
                                // is no previous point at (0,0) yet or the touch moved more than 5
                                // pixels on either axis. MTouchDownPoint is never reset, so later
                                // gestures compare against the last point kept.
                                if ((mtouch.PlayerID == 0x41) && MTouchDownPoint.Equals(new Point(0, 0)) | mtouch.TP.X > MTouchDownPoint.X + 5 | mtouch.TP.X < MTouchDownPoint.X - 5 | mtouch.TP.Y > MTouchDownPoint.Y + 5 | mtouch.TP.Y < MTouchDownPoint.Y - 5) //PlayerID==1
                                {
                                    MTouchDownPoint = mtouch.TP;
                                    DownPointList.Enqueue(mtouch.TP);
                                }

                                if (mtouch.PlayerID == 0x42) //PlayerID==2
                                {
                                    // The same 5-pixel filter applies to the second contact, with
                                    // its own last point.
                                    if (MTouchMovePoint.Equals(new Point(0, 0)) | mtouch.TP.X > MTouchMovePoint.X + 5 | mtouch.TP.X < MTouchMovePoint.X - 5 | mtouch.TP.Y > MTouchMovePoint.Y + 5 | mtouch.TP.Y < MTouchMovePoint.Y - 5)
                                    {
                                        MTouchMovePoint = mtouch.TP;
                                        MovePointList.Enqueue(mtouch.TP);
                                    }
                                }

                                continue;
                            }

                            else
                            {
                                // Once a second contact has been seen, only its release ends the
                                // gesture.
                                if (MovePointList.Count > 0)
                                {
                                    if (mtouch.PlayerID != 0x42)
                                        continue;
                                }
                            }
                        }
                        else //single touch
                        {
                            // In single touch only the release reaches the replay below;
                            // touch-down reports are ignored.
                            if (mtouch.TouchDown)
                            {
                                continue;
                            }
                        }
                    }

                    // Any second-contact point discards the whole gesture without sending a mouse
                    // event.
                    if (MovePointList.Count > 0)
                    {
                        if (!Pointflag)
                        {
                            DownPointList.Clear();
                            MovePointList.Clear();
                        }
                        else
                        {
                            DownPointList.Clear();
                            MovePointList.Clear();
                            Pointflag = false;
                        }
                        continue;
                    }
                    else if (!Pointflag)
                    {
                        // Example: with points p1, p2 and p3 queued, this sends a left-down at p1,
                        // moves to p2 and p3, then a left-up. An empty queue sends only the
                        // left-up.
                        if (DownPointList.Count > 0)
                        {
                            p = DownPointList.Dequeue();
                            BriteTix.WinCE32API.SetCursorPos(p.X, p.Y);
                            BriteTix.WinCE32API.mouse_event(BriteTix.WinCE32API.MOUSE_LEFTDOWN, 0, 0, 0, IntPtr.Zero);
                        }

                        for (int i = DownPointList.Count; i > 0; i--)
                        {
                            p = DownPointList.Dequeue();
                            BriteTix.WinCE32API.SetCursorPos(p.X, p.Y);
                            BriteTix.WinCE32API.mouse_event(BriteTix.WinCE32API.MOUSE_MOVE, 0, 0, 0, IntPtr.Zero);
                        }
                        BriteTix.WinCE32API.mouse_event(BriteTix.WinCE32API.MOUSE_LEFTUP, 0, 0, 0, IntPtr.Zero);
                        continue;
                    }
                    else
                    {
                        // A full first-contact queue with no second contact is dropped without a
                        // click.
                        DownPointList.Clear();
                        MovePointList.Clear();
                        Pointflag = false;
                        continue;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Form1_Closed ends the thread this way: that is no error to show.
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "MTouchAlgorithm Exception");
            }
        }

        /// <summary>
        /// Aborts the touch thread and closes its reader only if that thread has started running.
        /// </summary>
        private void Form1_Closed(object sender, EventArgs e)
        {
            if (MTouchThreadAlive)
            {
                MTouchThread.Abort();
                mtouch.Close();
            }
        }

        private void label_version_ParentChanged(object sender, EventArgs e)
        {

        }
        #endregion


    }
}
