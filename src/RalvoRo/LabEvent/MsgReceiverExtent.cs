/*
 * Every listener is stored in one static dictionary keyed "kind/name", where kind is a channel
 * name or the lab-action kind, so channel and lab-action registrations share the same store.
 * Register appends to the list for a key and creates the list when it is missing. UnRegister drops
 * a receiver's entries under a single key. Send gathers the exact-name list and the "*" list,
 * prunes destroyed Unity receivers, and then invokes the handlers it gathered.
 */
using System;
using System.Collections.Generic;

namespace RalvoRo.LabEvent
{
    /// <summary>
    /// The message bus. A receiver registers a handler for a message name on a channel, or for a lab
    /// action; the name "*" hears every message of its kind. Handlers get the message name and its
    /// content.
    /// </summary>
    public static class MsgReceiverExtent
    {
        // The kind of the lab actions, beside the channels.
        private const string LabAction = "LabAction";

        /// <summary>
        /// The receiver is kept with its handler so that UnRegister can remove entries by receiver
        /// and Send can detect destroyed Unity objects.
        /// </summary>
        private class Listener
        {
            public IMsgReceiver receiver;
            public Action<string, object> handler;
        }

        private static readonly Dictionary<string, List<Listener>> _listeners = new Dictionary<string, List<Listener>>();

        private static string Key(string kind, string msgName)
        {
            // For example, channel UI with "Open" gives "UI/Open", and the lab action
            // "CameraViewChanged" gives "LabAction/CameraViewChanged".
            return kind + "/" + msgName;
        }

        private static void Register(IMsgReceiver receiver, string kind, string msgName, Action<string, object> handler)
        {
            List<Listener> list;
            if (!_listeners.TryGetValue(Key(kind, msgName), out list))
            {
                list = new List<Listener>();
                _listeners[Key(kind, msgName)] = list;
            }
            // There is no duplicate check, so registering the same receiver twice for a key runs
            // its handler twice on each send.
            list.Add(new Listener { receiver = receiver, handler = handler });
        }

        private static void UnRegister(IMsgReceiver receiver, string kind, string msgName)
        {
            List<Listener> list;
            if (_listeners.TryGetValue(Key(kind, msgName), out list))
            {
                // This removes all of the receiver's entries under this key, duplicates included;
                // other receivers and other keys are untouched.
                list.RemoveAll(l => l.receiver == receiver);
            }
        }

        public static void RegisterMsgByChannel(this IMsgReceiver receiver, MsgChannel channel, string msgName, Action<string, object> handler)
        {
            Register(receiver, channel.ToString(), msgName, handler);
        }

        public static void UnRegisterMsgByChannel(this IMsgReceiver receiver, MsgChannel channel, string msgName)
        {
            UnRegister(receiver, channel.ToString(), msgName);
        }

        public static void RegisterMsgLabAction(this IMsgReceiver receiver, string msgName, Action<string, object> handler)
        {
            Register(receiver, LabAction, msgName, handler);
        }

        public static void UnRegisterMsgLabAction(this IMsgReceiver receiver, string msgName)
        {
            UnRegister(receiver, LabAction, msgName);
        }

        /// <summary>
        /// Unlike the other registration methods this is not an extension method; otherwise it
        /// matches RegisterMsgByChannel with MsgChannel.UI.
        /// </summary>
        public static void RegisterMsgUI(IMsgReceiver receiver, string msgName, Action<string, object> handler)
        {
            Register(receiver, MsgChannel.UI.ToString(), msgName, handler);
        }

        internal static void Send(MsgChannel channel, string msgName, object content)
        {
            Send(channel.ToString(), msgName, content);
        }

        internal static void SendLabAction(string msgName, object content)
        {
            Send(LabAction, msgName, content);
        }

        // Handlers of the name, then those of "*"; a receiver destroyed without unregistering is dropped.
        private static void Send(string kind, string msgName, object content)
        {
            // Handlers are copied into this list first, so a handler that registers or unregisters
            // during the send does not change a list that is being enumerated.
            var calls = new List<Listener>();
            List<Listener> list;
            foreach (var key in new[] { Key(kind, msgName), Key(kind, "*") })
            {
                if (_listeners.TryGetValue(key, out list))
                {
                    // Unity's overloaded == treats destroyed objects as null, so this removes
                    // destroyed receivers; receivers that are not Unity objects are never pruned
                    // here.
                    list.RemoveAll(l => l.receiver is UnityEngine.Object o && o == null);
                    calls.AddRange(list);
                }
            }
            foreach (var l in calls)
            {
                // Handlers registered under "*" also receive the real msgName, so they can tell
                // messages apart; an exception thrown by a handler stops the handlers after it.
                l.handler(msgName, content);
            }
        }
    }
}
