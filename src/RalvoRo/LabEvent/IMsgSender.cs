namespace RalvoRo.LabEvent
{
    /// <summary>
    /// Marks a class that sends messages.
    /// </summary>
    public interface IMsgSender
    {
    }
}
