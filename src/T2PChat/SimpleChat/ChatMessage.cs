/*
 * A plain field holder for one chat line to display; it has no behavior, so its values are only
 * what the code filling it sets.
 */
using System;
using T2PChat.Data;

namespace T2PChat.SimpleChat
{
    /// <summary>
    /// 一条显示用的聊天消息。
    /// </summary>
    public class ChatMessage
    {
        public ChatChannel Channel;
        public ChatMessageType Type;
        public string SenderId;
        public string SenderName;
        public string ReceiverName;
        public string Content;
        public DateTime Time;
        public bool IsSystem;
    }
}
