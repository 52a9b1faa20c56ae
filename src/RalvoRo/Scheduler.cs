namespace RalvoRo
{
    /// <summary>
    /// Runs coroutines for code that is not a MonoBehaviour.
    /// </summary>
    public class Scheduler : MonoSingleton<Scheduler>
    {
    }
}
