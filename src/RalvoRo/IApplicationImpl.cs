namespace RalvoRo
{
    /// <summary>
    /// What the host application does for the player: set up the scene, read the lab's equipment units,
    /// load the lab into the scene and clear it.
    /// </summary>
    public interface IApplicationImpl
    {
        void InitLoadScene(bool IsPlayer);
        void SaveLocalLabObjUnitFromEleFile();
        void LoadScene();
        void ClearLabData();
    }
}
