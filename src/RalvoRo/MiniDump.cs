using System;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Diagnostics;
using RalvoRo.UI;
namespace RalvoRo
{
    public static class MiniDump
    {
        //The type of Dump writing enumeration
        public enum MiniDumpType
        {
            /// <summary>
            /// These values are bit flags that can be combined with OR. None has its own bit and is
            /// not zero.
            /// </summary>
            None = 0x00010000,

            Normal = 0x00000000,
            WithDataSegs = 0x00000001,
            WithFullMemory = 0x00000002,
            WithHandleData = 0x00000004,
            FilterMemory = 0x00000008,
            ScanMemory = 0x00000010,
            WithUnloadedModules = 0x00000020,
            WithIndirectlyReferencedMemory = 0x00000040,
            FilterModulePaths = 0x00000080,
            WithProcessThreadData = 0x00000100,
            WithPrivateReadWriteMemory = 0x00000200,
            WithoutOptionalData = 0x00000400,
            WithFullMemoryInfo = 0x00000800,
            WithThreadInfo = 0x00001000,
            WithCodeSegs = 0x00002000,
        }



        //define dump exception structure
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct MiniDumpExceptionInformation
        {
            public uint ThreadId;
            public IntPtr ExceptioonPointers;
            [MarshalAs(UnmanagedType.Bool)]
            public bool ClientPointers;
        }


        /// <summary>
        /// Dump writing of desktop application
        /// You need to manually load the DbgHelp from assembly, and dynamically link the MiniDumpWriteDump method in the DbgHelp
        ///Here is a simple encapsulation: min uint MiniDumpWriteDump (x, int processId, x, uint dumptype, x, x, x);
        /// x represents the IntPtr type.
        /// </summary>
        [DllImport("dbghelp.dll",
             EntryPoint = "MiniDumpWriteDump",
             CallingConvention = CallingConvention.StdCall,
             CharSet = CharSet.Unicode, ExactSpelling = true,
             SetLastError = true)]
        private static extern bool
                             MiniDumpWriteDump(
                             IntPtr hProcess,
                             Int32 processId,
                             IntPtr fileHandle,
                             MiniDumpType dumpType,
                             ref MiniDumpExceptionInformation excepInfo,
                             IntPtr userInfo,
                             IntPtr extInfo);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        /// <summary>
        /// Dump writing of desktop application
        /// </summary>
        /// <param name="dmpPath"></param>
        /// <param name="dmpType"></param>
        public static bool TryDump(string dmpPath, MiniDumpType dmpType)
        {
            // FileMode.Create overwrites any existing dump at this path.
            using (FileStream fs = new FileStream(dmpPath, FileMode.Create))
            {
                Process current = Process.GetCurrentProcess();
                MiniDumpExceptionInformation exp;
                exp.ThreadId = GetCurrentThreadId();
                exp.ClientPointers = false;
                // Outside an exception filter or catch this gives IntPtr.Zero, and the dump then
                // carries no exception context.
                exp.ExceptioonPointers = System.Runtime.InteropServices.Marshal.GetExceptionPointers();
                // The export function to call Dump, the specific parameters refer to the MSDN document
                bool result = MiniDump.MiniDumpWriteDump(
                    current.Handle,
                    current.Id,
                    fs.SafeFileHandle.DangerousGetHandle(),
                    dmpType,
                    ref exp,
                    IntPtr.Zero,
                    IntPtr.Zero);
                fs.Flush();
                fs.Close();
                return result;
            }
        }
    }
}
