namespace RalvoRo.LabEvent
{
    /// <summary>
    /// The channels a message travels on. UI carries the messages sent with VLabMsgUtil.SendMsgUI.
    /// </summary>
    public enum MsgChannel
    {
        UI,
        Data,
        Event,
        Stage,
        UIEHS
    }
}
