namespace RalvoRo.LabEvent
{
    /// <summary>
    /// Marks a class that registers for messages.
    /// </summary>
    public interface IMsgReceiver
    {
    }
}
