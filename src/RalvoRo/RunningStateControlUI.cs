namespace RalvoRo
{
    /// <summary>
    /// The bottom bar's running-state part (run, pause, time).
    /// </summary>
    public class RunningStateControlUI : MirrorPanel
    {
    }
}
