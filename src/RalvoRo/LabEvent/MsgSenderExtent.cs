/*
 * Extension methods that forward to MsgReceiverExtent's internal Send; the sender argument is
 * never read, it only limits the call to IMsgSender types.
 */
namespace RalvoRo.LabEvent
{
    /// <summary>
    /// Sends messages on the bus of MsgReceiverExtent.
    /// </summary>
    public static class MsgSenderExtent
    {
        public static void SendMsgByChannel(this IMsgSender sender, MsgChannel channel, string msgName, object content)
        {
            MsgReceiverExtent.Send(channel, msgName, content);
        }

        public static void SendMsgLabAction(this IMsgSender sender, string msgName, object content)
        {
            MsgReceiverExtent.SendLabAction(msgName, content);
        }
    }
}
