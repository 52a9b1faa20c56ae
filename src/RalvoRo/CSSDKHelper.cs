using System;
using System.Text;
using System.Threading;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
namespace RalvoRo
{
    public static class CSSDKHelper
    {
        /// <summary>
        /// Native entry points are matched by name in the CSSDKWrapper library, and strings are
        /// passed as StringBuilder buffers.
        /// </summary>
        [DllImport("CSSDKWrapper", EntryPoint = "UploadFile")]
        private static extern bool UploadFile(StringBuilder localfilepath, StringBuilder wsfilename);

        [DllImport("CSSDKWrapper", EntryPoint = "Init")]
        private static extern bool Init(StringBuilder sdkpath, StringBuilder appver,
            StringBuilder path, StringBuilder configs);

        private static string _AppDataPath = Application.dataPath;

        /// <summary>
        /// initialize sdk
        /// </summary>
        /// <param name="appver">version name</param>
        /// <param name="filepath">working path</param>
        /// <param name="configs">other properties configs</param>
        /// <returns></returns>
        public static bool InitCSSDK( string appver, string filepath, string configs )
        {
            string sdkpath = string.Empty;
            //for windows editor, sdk folder in Plugins\x86
            if(Application.platform == RuntimePlatform.WindowsEditor)
            {
                // In the Windows editor the native SDK sits under Plugins/x86, while a player
                // build has it directly under Plugins.
                sdkpath = Application.dataPath + "/Plugins/x86";
            }
            else
            {
                sdkpath = Application.dataPath + "/Plugins";
            }
            // Application.dataPath is cached so the upload thread can build the dump folder path
            // without calling Unity from off the main thread.
            _AppDataPath = Application.dataPath;
            return Init(new StringBuilder(sdkpath), new StringBuilder(appver), 
                new StringBuilder(filepath), new StringBuilder(configs));
        } 

        /// <summary>
        /// Start a thread to upload files once
        /// </summary>
        public static void UploadDumpFile()
        {
            // The thread is neither joined nor made a background thread, and it uploads at most
            // one file per call.
            Thread uploadThread = new Thread(UploadFiles);
            uploadThread.Start();
        }

        /// <summary>
        /// upload a dump file
        /// </summary>
        /// <param name="localfilepath">the full path of DMP file</param>
        /// <param name="filename">the file name of DMP file</param>
        private static void UploadFile(string localfilepath, string filename)
        {
            StringBuilder slpath = new StringBuilder(localfilepath);
            StringBuilder wsname = new StringBuilder(filename);
            UploadFile(slpath, wsname);
        }

        /// <summary>
        /// upload dump file, it will get one dump file and start communication with dump server
        /// it is a async message process,
        /// if succeed to asyc message, the file will be delete
        /// if failed, the file will be left
        /// </summary>
        public static void UploadFiles()
        {
            // Only the first non-empty .dmp file found is uploaded. The others wait for later
            // calls, and empty files are skipped.
            DirectoryInfo d = new DirectoryInfo(GetDumpList());
            foreach (var file in d.GetFiles())
            {
                if (file.Name.EndsWith("dmp") && file.Length > 0)
                {
                    UploadFile(file.FullName, file.Name);
                    return;
                }
            }
        }

        /// <summary>
        /// get dump file folder, if not exist, create one
        /// </summary>
        /// <returns></returns>
        private static string GetDumpList()
        {
            // The dump folder is one level above the data folder, beside the executable in a
            // player build.
            string result = _AppDataPath + "/../DumpFiles";
            if ( !Directory.Exists(result) )
            {
                Directory.CreateDirectory(result);
            }
            return result;
        }

        /// <summary>
        /// generate a dump file name for this time
        /// the file format is : folder + name
        /// where folder is final result of GetDumpList()
        /// and the name has format: name_time
        /// example : ../xx/DumpFiles/Vlab_Dump_File_Time.dmp
        /// </summary>
        /// <returns></returns>
        public static string GetDumpFileName()
        {
            // The date and the time to the millisecond, so a dump does not overwrite one not yet
            // uploaded. For example, 2024-03-01 14:05:09.250 gives
            // Vlab_Dump_File_2024_03_01_14_05_09_250.dmp.
            string date = DateTime.Now.ToString(@"yyyy_MM_dd_HH_mm_ss_fff", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            return GetDumpList() + "/" + "Vlab_Dump_File_" + date + ".dmp";
        }
    }
}
