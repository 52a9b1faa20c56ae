namespace RalvoRo
{
    /// <summary>
    /// The bottom bar's motion trail part.
    /// </summary>
    public class TrajectoryDisplay : MirrorPanel
    {
    }
}
