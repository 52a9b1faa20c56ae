namespace RalvoRo.LabFramework
{
    /// <summary>
    /// The controller of the scene camera.
    /// </summary>
    public interface ICameraControl
    {
    }
}
