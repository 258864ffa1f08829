using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace BriteTix 
{
    /// <summary>
    /// Snapshot information about one of the processes. 
    /// </summary>
    [StructLayout(LayoutKind.Sequential,
        CharSet = CharSet.Unicode)]
    public struct ProcessEntry32
    {
        /// <summary>
        /// Size of structure 
        /// </summary>
        public uint dwSize;
        /// <summary>
        /// No longer used 
        /// </summary>
        public uint cntUsage;
        /// <summary>
        /// Process identifier 
        /// </summary>
        public uint th32ProcessID;
        /// <summary>
        /// Ignored 
        /// </summary>
        public IntPtr th32DefaultHeapID;
        /// <summary>
        /// Module identifier 
        /// </summary>
        public uint th32ModuleID;
        /// <summary>
        /// Number of active threads 
        /// </summary>
        public uint cntThreads;
        /// <summary>
        /// Identifier of the parent process 
        /// </summary>
        public uint th32ParentProcessID;
        /// <summary>
        /// Process's base priority level 
        /// </summary>
        public int pcPriClassBase;
        /// <summary>
        /// Ignored 
        /// </summary>
        public uint dwFlags;
        /// <summary>
        /// Path to the executable for the process 
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szExeFile; 
    };
    /// <summary>
    /// Information about a newly created process and its primary thread. 
    /// </summary>
    [StructLayout(LayoutKind.Sequential,
        CharSet = CharSet.Unicode)]
    public struct ProcessInfo
    {
        /// <summary>
        /// Process handle 
        /// </summary>
        public int hProcess;
        /// <summary>
        /// Thread handle 
        /// </summary>
        public int hThread;
        /// <summary>
        /// Process identifier 
        /// </summary>
        public int ProcessId;
        /// <summary>
        /// Thread identifier 
        /// </summary>
        public int ThreadId;
    }
}
