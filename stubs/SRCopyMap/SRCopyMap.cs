// Stand-in for the copy-map player and its VLab adapter: entering a copy map reads the map folder's files and
// then reports the load finished.
using System;
using System.Collections.Generic;
using System.IO;
using Autofac;

namespace SRVLAdapterVLab
{
    public static class LuaAgentSystem
    {
        public static string LabObjPackagePath;
    }

    public class CCopyMapManager
    {
        public readonly List<string> Files = new List<string>();
        public string Root { get; internal set; }
    }
}

namespace SRCopyMapPlayer
{
    public interface ISRCopyMapPlayer
    {
        SRVLAdapterVLab.CCopyMapManager CopyMapManager { get; set; }

        void EnterCopyMap(string root, Action onFinished);
    }

    [Register(Singleton = true)]
    public class CopyMapPlayer : ISRCopyMapPlayer
    {
        public SRVLAdapterVLab.CCopyMapManager CopyMapManager { get; set; }

        public void EnterCopyMap(string root, Action onFinished)
        {
            CopyMapManager.Root = root;
            CopyMapManager.Files.Clear();
            if (Directory.Exists(root)) CopyMapManager.Files.AddRange(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
            onFinished?.Invoke();
        }
    }
}
