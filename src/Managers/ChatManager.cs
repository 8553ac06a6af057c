/*
 * Sorts incoming chat messages into per-channel caches. OnNewChatMessage files world, league and
 * system messages into their caches. It files every whisper into a combined cache and also into a
 * per-peer cache from GetWisperUserById, then calls the base handler for every message. A
 * name-to-id map, learned from incoming whispers, lets outgoing whispers, which carry only the
 * receiver's name, be filed under the right peer.
 */
using System.Collections.Generic;
using T2PChat.SimpleChat;

namespace Galletor.Hunter.Managers
{
    /// <summary>
    /// 游戏的聊天客户端：按频道（世界、联盟、系统/邀请、私聊对象）分开缓存消息。
    /// </summary>
    public class ChatManager : SimpleChatClient
    {
        private static readonly ChatManager mInstance = new ChatManager();

        private readonly MessageCache mWorldChatCache = new MessageCache();
        private readonly MessageCache mLeagueChatCache = new MessageCache();
        private readonly MessageCache mInviteChatCache = new MessageCache();
        private readonly MessageCache mWhisperChatCache = new MessageCache();
        private readonly Dictionary<string, MessageCache> mWhisperByUser = new Dictionary<string, MessageCache>();
        private readonly Dictionary<string, string> mUserIdByName = new Dictionary<string, string>();

        public static ChatManager Instance
        {
            get { return mInstance; }
        }

        public MessageCache WorldChatCache
        {
            get { return mWorldChatCache; }
        }

        public MessageCache LeagueChatCache
        {
            get { return mLeagueChatCache; }
        }

        public MessageCache InviteChatCache
        {
            get { return mInviteChatCache; }
        }

        /// <summary>
        /// 与某个玩家的私聊；userId为null时为全部私聊。
        /// </summary>
        public MessageCache GetWisperUserById(string userId)
        {
            if (userId == null)
            {
                return mWhisperChatCache;
            }
            MessageCache cache;
            // Creates the peer cache on first request, so later calls and incoming whispers for
            // the same id share one instance.
            if (!mWhisperByUser.TryGetValue(userId, out cache))
            {
                cache = new MessageCache();
                mWhisperByUser.Add(userId, cache);
            }
            return cache;
        }

        protected override void OnNewChatMessage(ChatMessage message)
        {
            switch (message.Channel)
            {
                case ChatChannel.World:
                    mWorldChatCache.Add(message);
                    break;
                case ChatChannel.League:
                    mLeagueChatCache.Add(message);
                    break;
                case ChatChannel.System:
                    mInviteChatCache.Add(message);
                    break;
                case ChatChannel.Whisper:
                    mWhisperChatCache.Add(message);
                    string other = message.SenderId;
                    // For a whisper the local user sent, the peer is looked up by receiver name;
                    // if that name has not whispered in yet, TryGetValue sets other to null and
                    // the message stays only in the combined cache.
                    if (message.SenderId == Config.UserId)
                    {
                        // Dictionary keys cannot be null, hence the empty-string substitute here
                        // and the SenderName check below.
                        mUserIdByName.TryGetValue(message.ReceiverName ?? string.Empty, out other);
                    }
                    else if (message.SenderName != null)
                    {
                        mUserIdByName[message.SenderName] = message.SenderId;
                    }
                    if (other != null)
                    {
                        GetWisperUserById(other).Add(message);
                    }
                    break;
            }
            // Messages on any other channel are not cached but still reach the base handler.
            base.OnNewChatMessage(message);
        }
    }
}
