using System;

using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace BriteTix
{
    public static class WinCE32API
    {
        public const int SPIF_UPDATEINIFILE = 0x0001;
        public const Int32 SPI_SETWORKAREA = 47;     // 0x002F
        public const Int32 SPI_GETWORKAREA = 48;     // 0x0030

        public const int SW_HIDE = 0x0000;     // Hides the window and activates another window.
        public const int SW_SHOW = 0x0001;     // Activates and displays a window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when displaying the window for the first time.

        //for CreateProcess
        public const int CREATE_NEW_CONSOLE = 0x10;

        public const int WM_CLOSE = 0x10;

        public const uint GENERIC_READ = 0x80000000;
        public const uint GENERIC_WRITE = 0x40000000;
        public const uint OPEN_EXISTING = 3;
        public static readonly IntPtr INVALID_HANDLE_VALUE = (IntPtr)(-1);
        public const uint METHOD_BUFFERED = 0;
        public const uint OEM_HAL_IO_CODE_START = 0x800;

        public const uint FILE_SHARE_READ = 0x00000001;
        public const uint FILE_SHARE_WRITE = 0x00000002;
        public const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;

        public const uint FILE_DEVICE_DISK = 0x00000007;
        public const uint FILE_DEVICE_HAL = 0x00000101;
        public const uint FILE_READ_ACCESS = 0x00000001;
        public const uint FILE_WRITE_ACCESS = 0x00000002;
        public const uint FILE_ANY_ACCESS = 0;
        public const uint FILE_DEVICE_UNKNOWN = 0x00000022;


        public const uint FILE_PANEL_TYPE = 0x00008000;


        public const uint MOUSE_MOVE = 0x0001;// 0x0001 
        public const uint MOUSE_LEFTDOWN = 0x0002; //0x0002 
        public const uint MOUSE_LEFTUP = 0x0004;// 0x0004 

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern IntPtr FindWindow(string ClassName, string WindowName);
       
        //win7中不能再使用 showwindow了，此处仅适用于xp,win2000部分windows
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool ShowWindow(IntPtr hwnd, int CmdShow);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern Int32 SystemParametersInfo(Int32 Action, Int32 Param, ref Rectangle vParam, Int32 fuWinIni);

        //  WinCE-Specific
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool GetFileVersionInfo(string filename, int handle, int len, IntPtr buffer);
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int GetFileVersionInfoSize(string filename, out int handle);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool VerQueryValue(IntPtr buffer, string subblock, ref IntPtr blockbuffer, ref int len);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int TouchCalibrate();

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern IntPtr CreateFile(string FileName, uint DesiredAccess, uint ShareMode, IntPtr SecurityAttributes, uint CreationDisposition, uint FlagsAndAttributes, IntPtr TemplateFile);

         [DllImport("coredll.dll",  SetLastError = true)]
        public static extern bool CloseHandle(IntPtr Object);

         [DllImport("coredll.dll", EntryPoint = "DeviceIoControl", SetLastError = true)]
         public static extern bool DeviceIoControl(IntPtr Device, uint IoControlCode, IntPtr InBuffer, int BufferSize, IntPtr OutBuffer, int OutBufferSize, ref uint BytesReturned, IntPtr Overlapped);

         [DllImport("coredll.dll", EntryPoint = "KernelIoControl", SetLastError = true)]
         public static extern bool KernelIoControl(uint IoControlCode, IntPtr inBuf, int inBufSize, IntPtr outBuf, int outBufSize, ref uint bytesReturned);

         [DllImport("coredll.dll", EntryPoint = "CreateProcess", SetLastError = true)]
         public static extern bool CreateProcess(string ApplicationName, string CommandLine,IntPtr ProcessAttributes,IntPtr ThreadAttributes, Int32 InheritHandles,Int32 CreationFlags,IntPtr Environment,IntPtr CurrentDirectory,IntPtr StartupInfo,out ProcessInfo ProcessInformation);

         [DllImport("coredll.dll", EntryPoint = "OpenProcess", SetLastError = true)]
         public static extern IntPtr OpenProcess(int flags, bool fInherit, int PID);

         [DllImport("coredll.dll", EntryPoint = "TerminateProcess", SetLastError = true)]
         public static extern bool TerminateProcess(IntPtr hProcess,uint ExitCode);

         [DllImport("toolhelp.dll", EntryPoint = "CreateToolhelp32Snapshot", SetLastError = true)]
         public static extern IntPtr CreateToolhelp32Snapshot(uint flags, uint processid);

         [DllImport("toolhelp.dll", EntryPoint = "CloseToolhelp32Snapshot", SetLastError = true)]
         public static extern int CloseToolhelp32Snapshot(IntPtr handle);

         [DllImport("toolhelp.dll", EntryPoint = "Process32First", SetLastError = true)]
         public static extern int Process32First(IntPtr handle, byte[] pe);

         [DllImport("toolhelp.dll", EntryPoint = "Process32Next", SetLastError = true)]
         public static extern int Process32Next(IntPtr handle, byte[] pe);

         [DllImport("coredll.dll", EntryPoint = "ReadFile", SetLastError = true)]
         public static extern bool ReadFile(IntPtr handle, ref byte[] RBuffer, int ReadLen, ref uint BytesReturned, IntPtr Overlapped);

         [DllImport("coredll.dll", EntryPoint = "SetCursorPos", SetLastError = true)]
         public static extern bool SetCursorPos(int X, int Y);

         [DllImport("coredll.dll", EntryPoint = "mouse_event", SetLastError = true)]
         public static extern void mouse_event(UInt32 dwFlags, UInt32 dx, UInt32 dy, UInt32 dwData, IntPtr dwExtraInfo);

        public static void ShowTaskbar(bool isshow)
        {

            IntPtr Shellhandle = FindWindow("HHTaskBar", "");

            if (isshow == true)
            {
                ShowWindow(Shellhandle, SW_SHOW);
            }
            else
            {
                ShowWindow(Shellhandle, SW_HIDE);
            }
        }

        public static void MiniMize(IntPtr handle)
        {
            ShowWindow(handle, SW_HIDE);
        }

        //把工作区改为全屏模式
        private static Rectangle rectFull = Screen.PrimaryScreen.Bounds;
        public static void FullScreen()
        {
            SystemParametersInfo(SPI_SETWORKAREA, 0, ref rectFull, SPIF_UPDATEINIFILE);
        }

        //isGet = true:get and set;
        public static void GetOldScreen(bool isGet, ref Rectangle rectOld)
        {
            if (isGet == true)
            {

                //get the current work screen area
                SystemParametersInfo(SPI_GETWORKAREA, 0, ref rectOld, SPIF_UPDATEINIFILE);

                //set the work area to a full screen
                SystemParametersInfo(SPI_SETWORKAREA, 0, ref rectFull, SPIF_UPDATEINIFILE);

            }
            else
            {
                SystemParametersInfo(SPI_SETWORKAREA, 0, ref rectOld, SPIF_UPDATEINIFILE);
            }

        }

        public static bool StartWindow(string ExplorerName, string FileName)
        {
            ProcessInfo pInfo ;
            return CreateProcess(ExplorerName, FileName, IntPtr.Zero, IntPtr.Zero, 0,
                CREATE_NEW_CONSOLE, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, out pInfo);
        }


        public static uint CTLCODE(uint DeviceType, uint Function, uint Method, uint Access)
        {
            return ((DeviceType) << 16 | (Access) << 14 | (Function) << 2 | (Method));
        }

        /// <summary>
        /// 获取指定程序的文件版本信息.
        /// </summary>
        /// <param name="fileName">需要获得版本信息的程序名.</param>
        /// <returns>返回一个字符串,表示文件的版本信息.失败返回"Null".</returns>
        public static string GetVersionInfo(string fileName)
        {
            string strVInfo = string.Empty;
            if (System.IO.File.Exists(fileName))
            {
                int temp;
                int len = GetFileVersionInfoSize(fileName, out temp);
                if (len > 0)
                {

                    IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(len);
                    if (GetFileVersionInfo(fileName, temp, len, buffer))
                    {
                        IntPtr pVersionInfo = IntPtr.Zero;
                        int length = 0;
                        if (VerQueryValue(buffer, "\\", ref pVersionInfo, ref length))
                        {
                            byte[] bVInfo = new byte[length];
                            System.Runtime.InteropServices.Marshal.Copy(pVersionInfo, bVInfo, 0, length);
                            string v1 = BitConverter.ToInt16(bVInfo, 10).ToString();
                            string v2 = BitConverter.ToInt16(bVInfo, 8).ToString();
                            string v3 = BitConverter.ToInt16(bVInfo, 14).ToString();
                            string v4 = BitConverter.ToInt16(bVInfo, 12).ToString();
                            strVInfo = v1 + "." + v2 + "." + v3 + "." + v4;
                        }
                        else
                        {
                            strVInfo = "Null";
                        }
                    }
                    else
                    {
                        strVInfo = "Null";
                    }
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                }
                else
                {
                    strVInfo = "Null";
                }
            }
            else
            {
                strVInfo = "Null";
            }
            return strVInfo;
        }
    }
}
