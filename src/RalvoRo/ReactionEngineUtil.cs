/*
 * Initialise sets the chemistry engine's database root to streamingAssets/DataBase/ on a new
 * thread and signals an AutoResetEvent, and WaitInitialiseComplete blocks on that event. Each Set
 * releases one WaitOne, so each Initialise lets one wait return.
 */
using RalvoRo.ChemistryEngine.Interface;
using System.Threading;
using UnityEngine;

namespace RalvoRo
{
    public static class ReactionEngineUtil
    {
        static AutoResetEvent autoEvent = new AutoResetEvent(false);

        public static void Initialise()
        {
            string dbPath = Application.streamingAssetsPath + "/DataBase/";
            var thread = new Thread(() => {
                RalvoRo.ChemistryEngine.Interface.ChemistryEngineMgr.DatabaseRoot = dbPath;
                autoEvent.Set();
            });
            thread.Start();
        }

        public static void WaitInitialiseComplete()
        {
            autoEvent.WaitOne();
        }
    }
}
