// Stand-in for the copy-map player and its VLab adapter: entering a copy map keeps the map folder and reports
// the load finished.
using System;
using Autofac;

namespace SRVLAdapterVLab
{
    public static class LuaAgentSystem
    {
        public static string LabObjPackagePath;
    }

    public class CCopyMapManager
    {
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
            onFinished?.Invoke();
        }
    }
}
