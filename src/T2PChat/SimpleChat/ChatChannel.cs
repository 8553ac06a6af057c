/*
 * Chat channels, numbered explicitly from System = 0 to League = 3.
 */
using LitJson;
using T2PChat;

namespace T2PChat.SimpleChat
{
    public enum ChatChannel
    {
        System = 0,
        World = 1,
        Whisper = 2,
        League = 3,
    }
}
