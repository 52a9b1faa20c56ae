namespace RalvoRo.LabFramework
{
    /// <summary>
    /// The cameras asked for by name. The player has three: the scene camera (Main, MainCamera,
    /// FreeCamera, FREE_CAMERA, Camera, Normal, IDE_3D), the UI camera (UI, UICamera, GlobalUI,
    /// E_UITOP, windows, OrthographicUI, UI3Dto2D, ObserveThingCamera, ExplorationAndOSD) and the
    /// intro window's model camera (Model3D_ForAPP).
    /// </summary>
    public enum LabCameraType
    {
        Main,
        MainCamera,
        FreeCamera,
        FREE_CAMERA,
        Camera,
        Normal,
        IDE_3D,
        UI,
        UICamera,
        GlobalUI,
        E_UITOP,
        windows,
        OrthographicUI,
        UI3Dto2D,
        ObserveThingCamera,
        ExplorationAndOSD,
        Model3D_ForAPP
    }
}
