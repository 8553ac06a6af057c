/*
 * Plain settings for a chat connection. As a struct, it is copied on every assignment.
 */
using LitJson;

namespace T2PChat.Data.Configs
{
    public struct ChatConfig
    {
        public float HeartbeatInterval;
        public string Host;
        public string Nickname;
        public int Port;
        public string ServerKey;
        public string UserId;
    }
}
