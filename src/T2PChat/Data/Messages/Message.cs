/*
 * Declares the messages exchanged as JSON lines: requests are written by the client and responses
 * are read from the server. Each public field maps to a JSON key of the same name. These classes
 * are concrete and in this namespace, which is what lets MessageFrame find them by class name; a
 * class with no fields carries only its type. Json.NET writes enum fields as numbers by default.
 */
using T2PChat.Data;

namespace T2PChat.Data.Messages
{
    /// <summary>
    /// 聊天消息的基类：在线路上是一行JSON，"type"为类名，其余为成员（见 T2PChat.Data.Datas.MessageFrame）。
    /// </summary>
    public abstract class Message
    {
    }

    /// <summary>
    /// Built by ChatClient.Connect from the ChatConfig values and sent as the first message on a
    /// new connection.
    /// </summary>
    public class LoginRequest : Message
    {
        public string UserId;
        public string Nickname;
        public string ServerKey;
    }

    /// <summary>
    /// Sent by DispatchMessages when the heartbeat interval has passed since the last send.
    /// </summary>
    public class HeartbeatRequest : Message
    {
    }

    public class HeartbeatResponse : Message
    {
    }

    public class JoinChannelRequest : Message
    {
        public string ChannelName;
    }

    public class QueryHistoryMessageRequest : Message
    {
        public string ChannelName;
    }

    public class ChannelMessageRequest : Message
    {
        public string ChannelName;
        public string Content;
        public ChatMessageType MessageType;
    }

    public class WhisperMessageRequest : Message
    {
        public string ToUserId;
        public string Content;
    }

    public class LoginResponse : Message
    {
    }

    public class ChatErrorResponse : Message
    {
        public ChatErrorCode ErrorCode;
    }

    public class BanResponse : Message
    {
    }

    public class JoinChannelSucceedResponse : Message
    {
        public string ChannelName;
    }

    public class JoinChannelFailedResponse : Message
    {
    }

    public class ChannelMessageResponse : Message
    {
        public string FromUserId;
        public string FromUserName;
        public string ToUserName;
        public string Content;
        public ChatMessageType MessageType;
    }

    public class WhisperMessageResponse : Message
    {
        public string FromUserId;
        public string FromUserName;
        public string ToUserName;
        public string Content;
        public ChatMessageType MessageType;
    }
}
