// Stand-in of the game's chat server (the transport of the client's T2PChat library), on 127.0.0.1 only.
// Framing: one JSON object per line (UTF-8, '\n'), its "type" the message's class name, the other keys its members:
//   client -> server: LoginRequest {UserId, Nickname, ServerKey}, HeartbeatRequest, JoinChannelRequest {ChannelName},
//                     QueryHistoryMessageRequest {ChannelName}, ChannelMessageRequest {ChannelName, Content, MessageType},
//                     WhisperMessageRequest {ToUserId, Content}
//   server -> client: LoginResponse {UserId}, HeartbeatResponse, JoinChannelSucceedResponse / JoinChannelFailedResponse {ChannelName},
//                     ChannelMessageResponse / WhisperMessageResponse {FromUserId, FromUserName, ToUserName, Content, MessageType},
//                     ChatErrorResponse {ErrorCode: 1 signed in elsewhere (to the older connection), 2 not logged in, 3 target offline}, BanResponse
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class ChatServer
    {
        private const int ChannelMessageType = 101;
        private readonly int mHistorySize;
        private readonly object mLock = new object();
        private readonly List<Session> mSessions = new List<Session>();
        private readonly Dictionary<string, List<JObject>> mHistory = new Dictionary<string, List<JObject>>();
        private TcpListener mListener;

        public ChatServer(int historySize = 20) { mHistorySize = historySize; }

        public int Port { get; private set; }

        public void Start(int port = 0)
        {
            mListener = new TcpListener(IPAddress.Loopback, port);
            mListener.Start();
            Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
            Task.Run(AcceptLoop);
        }

        public void Stop()
        {
            var l = mListener;
            mListener = null;
            if (l != null) { l.Stop(); }
            lock (mLock)
            {
                foreach (var s in mSessions.ToList()) { s.Close(); }
                mSessions.Clear();
            }
        }

        /// <summary>The users logged in now.</summary>
        public string[] OnlineUsers
        {
            get { lock (mLock) { return mSessions.Where(s => s.UserId != null).Select(s => s.UserId).ToArray(); } }
        }

        /// <summary>A message to a channel's members (from the system unless a sender is given), kept in its history.</summary>
        public void Broadcast(string channel, int messageType, string content, string fromId = "0", string fromName = "system")
        {
            ToChannel(channel, Message("ChannelMessageResponse", fromId, fromName, channel, content, messageType));
        }

        /// <summary>A whisper to each of the users given who is online (from the system unless a sender is given).</summary>
        public void Whisper(IEnumerable<string> toIds, int messageType, string content, string fromId = "0", string fromName = "system")
        {
            lock (mLock)
            {
                foreach (var s in mSessions.Where(o => o.UserId != null && toIds.Contains(o.UserId)).ToList())
                {
                    s.Send(Message("WhisperMessageResponse", fromId, fromName, s.Name, content, messageType));
                }
            }
        }

        private async Task AcceptLoop()
        {
            while (mListener != null)
            {
                TcpClient client;
                try { client = await mListener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                var session = new Session(client);
                lock (mLock) { mSessions.Add(session); }
                _ = Task.Run(() => Serve(session));
            }
        }

        private void Serve(Session s)
        {
            try
            {
                string line;
                while ((line = s.Reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) { continue; }
                    JObject m;
                    try { m = JObject.Parse(line); }
                    catch (JsonException) { continue; }
                    lock (mLock) { Receive(s, m); }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                lock (mLock) { mSessions.Remove(s); }
                s.Close();
            }
        }

        private void Receive(Session s, JObject m)
        {
            string type = (string)m["type"];
            if (type == "LoginRequest")
            {
                string uid = (string)m["UserId"];
                if (string.IsNullOrEmpty(uid)) { s.Send(Error(2)); return; }
                foreach (var old in mSessions.Where(o => o != s && o.UserId == uid).ToList())
                {
                    // The newest sign-in wins; the older connection is told and closed.
                    old.Send(Error(1));
                    old.UserId = null;
                    old.Close();
                }
                s.UserId = uid;
                s.Name = (string)m["Nickname"] ?? uid;
                s.Send(new JObject { ["type"] = "LoginResponse", ["UserId"] = uid });
                return;
            }
            if (s.UserId == null) { s.Send(Error(2)); return; }
            switch (type)
            {
                case "HeartbeatRequest":
                    s.Send(new JObject { ["type"] = "HeartbeatResponse" });
                    break;
                case "JoinChannelRequest":
                    {
                        string channel = (string)m["ChannelName"];
                        if (string.IsNullOrEmpty(channel)) { s.Send(new JObject { ["type"] = "JoinChannelFailedResponse", ["ChannelName"] = channel }); break; }
                        if (!s.Channels.Add(channel)) { break; } // already in: nothing new (no second history)
                        s.Send(new JObject { ["type"] = "JoinChannelSucceedResponse", ["ChannelName"] = channel });
                        break;
                    }
                case "QueryHistoryMessageRequest":
                    {
                        List<JObject> history; // a channel's history goes to its members only
                        if (s.Channels.Contains((string)m["ChannelName"] ?? string.Empty) && mHistory.TryGetValue((string)m["ChannelName"], out history))
                        {
                            foreach (var h in history) { s.Send(h); }
                        }
                        break;
                    }
                case "ChannelMessageRequest":
                    {
                        string channel = (string)m["ChannelName"];
                        if (!s.Channels.Contains(channel)) { s.Send(new JObject { ["type"] = "JoinChannelFailedResponse", ["ChannelName"] = channel }); break; }
                        ToChannel(channel, Message("ChannelMessageResponse", s.UserId, s.Name, channel, (string)m["Content"], (int?)m["MessageType"] ?? ChannelMessageType));
                        break;
                    }
                case "WhisperMessageRequest":
                    {
                        string to = (string)m["ToUserId"];
                        var targets = mSessions.Where(o => o.UserId == to).ToList();
                        if (targets.Count == 0) { s.Send(Error(3)); break; }
                        var msg = Message("WhisperMessageResponse", s.UserId, s.Name, targets[0].Name, (string)m["Content"], (int?)m["MessageType"] ?? ChannelMessageType);
                        foreach (var t in targets) { t.Send(msg); }
                        if (!targets.Contains(s)) { s.Send(msg); }
                        break;
                    }
            }
        }

        private void ToChannel(string channel, JObject msg)
        {
            lock (mLock)
            {
                List<JObject> history;
                if (!mHistory.TryGetValue(channel, out history)) { mHistory[channel] = history = new List<JObject>(); }
                history.Add(msg);
                if (history.Count > mHistorySize) { history.RemoveAt(0); }
                foreach (var o in mSessions.Where(o => o.Channels.Contains(channel))) { o.Send(msg); }
            }
        }

        private static JObject Message(string type, string fromId, string fromName, string toName, string content, int messageType)
        {
            return new JObject
            {
                ["type"] = type, ["FromUserId"] = fromId, ["FromUserName"] = fromName, ["ToUserName"] = toName,
                ["Content"] = content ?? string.Empty, ["MessageType"] = messageType,
            };
        }

        private static JObject Error(int code)
        {
            return new JObject { ["type"] = "ChatErrorResponse", ["ErrorCode"] = code };
        }

        private class Session
        {
            private readonly TcpClient mClient;
            private readonly StreamWriter mWriter;
            public readonly StreamReader Reader;
            public readonly HashSet<string> Channels = new HashSet<string>();
            public string UserId;
            public string Name;

            public Session(TcpClient client)
            {
                mClient = client;
                var stream = client.GetStream();
                Reader = new StreamReader(stream, new UTF8Encoding(false));
                mWriter = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            }

            public void Send(JObject m)
            {
                try { lock (mWriter) { mWriter.WriteLine(m.ToString(Formatting.None)); } }
                catch (Exception) { }
            }

            public void Close()
            {
                try { mClient.Close(); } catch (Exception) { }
            }
        }
    }
}
