// Stand-in for the chemistry reaction engine: it keeps its database folder; there is no chemistry behind it, so
// there are no components to remove and no reaction to stop.
namespace RalvoRo.ChemistryEngine.Interface
{
    public class ChemistryEngineMgr
    {
        public static ChemistryEngineMgr Instance { get; } = new ChemistryEngineMgr();

        /// <summary>Where the reaction database lies; set once, from a worker thread, at start.</summary>
        public static volatile string DatabaseRoot;

        public void RemoveAllComponents() { }

        public void StopReaction() { }
    }
}
