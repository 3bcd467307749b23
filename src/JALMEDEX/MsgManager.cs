/*
 * Name-keyed publish and subscribe. A Message carries named arguments; SendMessage runs every
 * handler registered under its Name at once, in registration order, and PostMessage queues it for
 * the next Update. Update dispatches the whole queue in order and then empties it.
 */
using System.Collections.Generic;

namespace JALMEDEX
{
    public class Message
    {
        public Message(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        /// <summary>
        /// AddArg uses Dictionary.Add, so adding the same argument name twice throws; GetArg
        /// returns null both for a missing name and for a stored null.
        /// </summary>
        private Dictionary<string, object> mArgHash = new Dictionary<string, object>();

        public void AddArg(string name, object arg)
        {
            mArgHash.Add(name, arg);
        }

        public object GetArg(string name)
        {
            object obj = null;
            if (mArgHash.TryGetValue(name, out obj))
            {
                return obj;
            }
            return null;
        }
    }
    public sealed class MsgManager : Singleton<MsgManager>
    {
        public MsgManager()
        {

        }

        /// <summary>
        /// Drops all handlers and all pending messages.
        /// </summary>
        public void Destroy()
        {
            mMsgHandlerHash.Clear();
            mMsgQueue.Clear();
        }



        public void SendMessage(Message msg)
        {
            List<DelegateMsgHandler> list = null;
            // A message with no registered handlers is silently ignored. Handlers run
            // synchronously, and the list is walked with foreach, so handlers must not register or
            // unregister under the same name while being called.
            if (mMsgHandlerHash.TryGetValue(msg.Name, out list))
            {
                foreach (DelegateMsgHandler handler in list)
                {
                    handler(msg);
                }
            }
        }

        public void PostMessage(Message msg)
        {
            mMsgQueue.Enqueue(msg);
        }

        public void Update(float fTick)
        {
            // Messages posted from a handler during this loop would change the queue while it is
            // being enumerated, which Queue's enumerator rejects, so handlers run here should send
            // rather than post.
            foreach (var msg in mMsgQueue)
            {
                SendMessage(msg);
            }
            mMsgQueue.Clear();
        }

        /// <summary>
        /// The handler list is created on first use; registering the same handler twice makes it
        /// run twice, and Unregister removes one occurrence while leaving the possibly empty list
        /// in place.
        /// </summary>
        public void Register(string name, DelegateMsgHandler handler)
        {
            List<DelegateMsgHandler> list = null;
            if (!mMsgHandlerHash.TryGetValue(name, out list))
            {
                list = new List<DelegateMsgHandler>();
                mMsgHandlerHash.Add(name, list);
            }
            list.Add(handler);
        }

        public void Unregister(string name, DelegateMsgHandler handler)
        {
            List<DelegateMsgHandler> list = null;
            if (mMsgHandlerHash.TryGetValue(name, out list))
            {
                list.Remove(handler);
            }
        }

        private Dictionary<string, List<DelegateMsgHandler>> mMsgHandlerHash = new Dictionary<string, List<DelegateMsgHandler>>();
        private Queue<Message> mMsgQueue = new Queue<Message>();
    }
}
