/*
 * Keeps the most recent chat messages in arrival order, oldest at index 0.
 */
using System.Collections.Generic;

namespace T2PChat.SimpleChat
{
    /// <summary>
    /// 最近的聊天消息（最多Capacity条，旧的先丢弃）。
    /// </summary>
    public class MessageCache
    {
        private readonly List<ChatMessage> mMessages = new List<ChatMessage>();

        private const int Capacity = 50;

        public List<ChatMessage> Messages
        {
            get { return mMessages; }
        }

        public void Add(ChatMessage message)
        {
            mMessages.Add(message);
            // With Capacity 50, the 51st Add removes index 0 so the count stays 50. Messages
            // returns the live list, so callers who add to it directly bypass the cap.
            if (mMessages.Count > Capacity)
            {
                mMessages.RemoveAt(0);
            }
        }
    }
}
