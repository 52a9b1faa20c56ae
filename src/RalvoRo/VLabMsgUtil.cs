using RalvoRo.LabEvent;

namespace RalvoRo
{
    /// <summary>
    /// Sends UI messages: the ones heard on MsgChannel.UI and with MsgReceiverExtent.RegisterMsgUI.
    /// </summary>
    public static class VLabMsgUtil
    {
        public static void SendMsgUI(string msgName, object content)
        {
            MsgReceiverExtent.Send(MsgChannel.UI, msgName, content);
        }
    }
}
