// Stand-in for the chemistry reaction engine: it keeps its database folder, the reacting components and whether
// a reaction runs; there is no chemistry behind it.
using System.Collections.Generic;

namespace RalvoRo.ChemistryEngine.Interface
{
    public class ChemistryEngineMgr
    {
        public static ChemistryEngineMgr Instance { get; } = new ChemistryEngineMgr();

        /// <summary>Where the reaction database lies; set once, from a worker thread, at start.</summary>
        public static volatile string DatabaseRoot;

        public readonly List<string> Components = new List<string>();
        public bool Reacting { get; set; }

        public void RemoveAllComponents() => Components.Clear();

        public void StopReaction() => Reacting = false;
    }
}
