namespace RalvoRo
{
    /// <summary>
    /// The lab's stage in the scene: loading it makes the current scene's objects under the lab node.
    /// </summary>
    public class GameStage
    {
        /// <summary>
        /// Whether lab objects come from the equipment packages' asset bundles.
        /// </summary>
        public bool IsUseAssetBundle;

        public void Load()
        {
            RaldeDor.LoadLab2Scene(LabEnv.NodeLab.transform);
        }
    }
}
