/*
 * Keeps one TCP connection to a chat server. Send writes each Message as a JSON line through
 * MessageFrame, while a background thread reads lines, parses them and queues them under a lock.
 * Each frame the pump component, made on the first successful Connect, calls DispatchMessages on
 * the main thread. That method drains the queue into the handlers registered for each message's
 * exact type, then sends a heartbeat once HeartbeatInterval seconds pass without a send.
 * Initialize has to come first: Connect reads the config, and with none it only logs a warning and
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using T2PChat.Data.Configs;
using T2PChat.Data.Datas;
using T2PChat.Data.Messages;
using UnityEngine;

namespace T2PChat
{
    /// <summary>
    /// 聊天客户端：TCP连接聊天服务器（ChatConfig.Host/Port），连接后登录，按ChatConfig.HeartbeatInterval发送心跳；
    /// 收到的消息先排队，在主线程（ChatClientPump.Update）分发给AddListener注册的处理器。
    /// </summary>
    public abstract class ChatClient
    {
        /// <summary>
        /// Keyed by the exact runtime type, so a handler for a base class never sees subclass
        /// messages; each entry wraps a typed handler in a cast.
        /// </summary>
        private readonly Dictionary<Type, List<Action<Message>>> mListeners = new Dictionary<Type, List<Action<Message>>>();
        /// <summary>
        /// Shared by the reader thread and the main thread; both lock on the queue itself.
        /// </summary>
        private readonly Queue<Message> mReceived = new Queue<Message>();
        private readonly object mSendLock = new object();
        /// <summary>
        /// Not started until the first send, so Elapsed stays zero before then.
        /// </summary>
        private readonly Stopwatch mSinceSent = new Stopwatch();
        private ChatConfig mConfig;
        private TcpClient mTcp;
        private StreamWriter mWriter;
        private ChatClientPump mPump;

        protected ChatConfig Config
        {
            get { return mConfig; }
        }

        public bool IsConnected
        {
            get { return mTcp != null && mTcp.Connected; }
        }

        public void Initialize(ChatConfig config)
        {
            // Closes any old connection before the config changes and clears handlers so
            // OnInitialize registers them anew; the pump object is kept.
            Disconnect();
            mConfig = config;
            mListeners.Clear();
            OnInitialize();
        }

        protected abstract void OnInitialize();

        /// <summary>
        /// 连接并登录；连不上返回false。
        /// </summary>
        public bool Connect()
        {
            Disconnect();
            TcpClient tcp = new TcpClient();
            try
            {
                // Allows three seconds. Errors from the task come wrapped in an
                // AggregateException, which is why GetBaseException is used below.
                if (!tcp.ConnectAsync(mConfig.Host, mConfig.Port).Wait(3000))
                {
                    tcp.Close();
                    return false;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("Chat connect failed: " + e.GetBaseException().Message);
                tcp.Close();
                return false;
            }
            mTcp = tcp;
            NetworkStream stream = tcp.GetStream();
            // No byte order mark, so the first line starts with the JSON itself; AutoFlush sends
            // each line at once.
            mWriter = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
            new Thread(() => receive(tcp, reader)) { IsBackground = true, Name = "ChatClient" }.Start();
            // Creating a GameObject must happen on Unity's main thread, so Connect must be called
            // from there; DontDestroyOnLoad keeps dispatching across scene loads.
            if (mPump == null)
            {
                GameObject go = new GameObject("ChatClient");
                UnityEngine.Object.DontDestroyOnLoad(go);
                mPump = go.AddComponent<ChatClientPump>();
                mPump.Client = this;
            }
            Send(new LoginRequest { UserId = mConfig.UserId, Nickname = mConfig.Nickname, ServerKey = mConfig.ServerKey });
            return true;
        }

        public void Disconnect()
        {
            // Fields are cleared before Close, which also ends the reader thread by making its
            // blocking ReadLine fail.
            TcpClient tcp = mTcp;
            mTcp = null;
            mWriter = null;
            if (tcp != null)
            {
                tcp.Close();
            }
        }

        public void Send(Message message)
        {
            // A local copy, so a Disconnect on another thread cannot null it mid-call; a closed
            // writer throws and is caught below.
            StreamWriter writer = mWriter;
            if (writer == null)
            {
                return;
            }
            try
            {
                lock (mSendLock)
                {
                    writer.WriteLine(MessageFrame.ToLine(message));
                }
                // Restarted only after a write that did not throw, so the heartbeat counts from
                // the last real send.
                mSinceSent.Restart();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("Chat send failed: " + e.GetBaseException().Message);
                Disconnect();
            }
        }

        public void AddListener<T>(MessageHandler<T> handler) where T : Message
        {
            List<Action<Message>> list;
            if (!mListeners.TryGetValue(typeof(T), out list))
            {
                list = new List<Action<Message>>();
                mListeners.Add(typeof(T), list);
            }
            // Duplicates are allowed: adding the same handler twice calls it twice per message.
            list.Add(message => handler((T)message));
        }

        /// <summary>
        /// 主线程调用：分发已收到的消息，到时发送心跳。
        /// </summary>
        public void DispatchMessages()
        {
            while (true)
            {
                Message message;
                // The lock covers only the dequeue, so handlers run without blocking the reader
                // thread.
                lock (mReceived)
                {
                    if (mReceived.Count == 0)
                    {
                        break;
                    }
                    message = mReceived.Dequeue();
                }
                List<Action<Message>> list;
                if (mListeners.TryGetValue(message.GetType(), out list))
                {
                    // Iterates a copy so a handler can call AddListener during dispatch.
                    foreach (Action<Message> handler in list.ToArray())
                    {
                        handler(message);
                    }
                }
            }
            // With HeartbeatInterval 30, the first frame 30 s or more after the last send sends a
            // heartbeat, and that send restarts the clock; 0 or less turns heartbeats off.
            if (IsConnected && mConfig.HeartbeatInterval > 0 && mSinceSent.Elapsed.TotalSeconds >= mConfig.HeartbeatInterval)
            {
                Send(new HeartbeatRequest());
            }
        }

        private void receive(TcpClient tcp, StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Message message = MessageFrame.FromLine(line);
                    if (message == null)
                    {
                        continue;
                    }
                    lock (mReceived)
                    {
                        mReceived.Enqueue(message);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            // Only tears down the connection this thread served; after a reconnect, the old thread
            // ending must not close the new one.
            if (mTcp == tcp)
            {
                Disconnect();
            }
        }
    }

    /// <summary>
    /// 在主线程的Update里驱动ChatClient。
    /// </summary>
    public class ChatClientPump : MonoBehaviour
    {
        public ChatClient Client;

        void Update()
        {
            if (Client != null)
            {
                Client.DispatchMessages();
            }
        }
    }
}
