/*
 * Game-side chat client built on ChatClient. It builds join, history and send requests for the
 * world channel, for per-league channels and for whispers, and it turns incoming server responses
 * into ChatMessage records or game actions. OnInitialize gives each response type its own handler.
 * The channel and whisper handlers map each ChatMessageType either to a ChatMessage, which is
 * cached in MessageCache and then raised through NewMessageReceived, or to side effects on the
 * HUD, the dialogs and the singleton models. Logging in triggers a world history query, and each
 * successful channel join triggers a history query for that channel.
 */
using System;
using System.Collections.Generic;
using LitJson;
using T2PChat.Data;
using T2PChat.Data.Messages;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.View.Attribute;
using Galletor.Hunter.View.Dialog;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework;

namespace T2PChat.SimpleChat
{
    /// <summary>
    /// Maps a user id to the latest display name seen for it in channel messages.
    /// </summary>
    public class UserNameCache
    {
        private readonly Dictionary<string, string> mCache = new Dictionary<string, string>();

        public UserNameCache()
        {
        }

        public void Add(string userId, string userName)
        {
            // A pair with a null or empty id or name is dropped, so a stored name is never
            // replaced by a blank one.
            if ((string.IsNullOrEmpty(userId) == true) || (string.IsNullOrEmpty(userName) == true))
            {
                return;
            }

            // If the id is already stored, its name is overwritten, so the cache always holds the
            // most recent name.
            if (mCache.ContainsKey(userId))
            {
                mCache[userId] = userName;
            }
            else
            {
                mCache.Add(userId, userName);
            }
        }

        /// <summary>
        /// For an unknown id this returns false and sets userName to null; a null userId makes the
        /// Dictionary throw ArgumentNullException.
        /// </summary>
        public bool TryGetUserName(string userId, out string userName)
        {
            if (mCache.TryGetValue(userId, out userName))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public class SimpleChatClient : ChatClient
    {
        /// <summary>
        /// Every ChatMessage built by the handlers is added here before NewMessageReceived is
        /// raised.
        /// </summary>
        private readonly MessageCache mMessageCache = new MessageCache();

        private readonly UserNameCache mUserNameCache = new UserNameCache();

        public SimpleChatClient()
        {
        }

        /// <summary>
        /// Raised after the message is already in MessageCache, so subscribers can find it there as
        /// well.
        /// </summary>
        public event Action<ChatMessage> NewMessageReceived;

        public MessageCache MessageCache
        {
            get { return mMessageCache; }
        }

        public UserNameCache UserNameCache
        {
            get { return mUserNameCache; }
        }

        /// <summary>
        /// A league id of "42" gives "Legion_42". OnChannelMessage tests ToUserName for this same
        /// prefix to tell league chat from world chat, so an override has to keep it.
        /// </summary>
        public virtual string GetLeagueChannelName(string leagueId)
        {
            return "Legion_" + leagueId;
        }

        /// <summary>
        /// This is also the channel whose history is requested straight after login.
        /// </summary>
        public virtual string GetWorldChannelName()
        {
            return "chat_world";
        }

        /// <summary>
        /// When the server answers with JoinChannelSucceedResponse, OnJoinChannelSucceed asks for
        /// this channel's history.
        /// </summary>
        public void JoinWorldChannel()
        {
            var channelName = GetWorldChannelName();
            var message = new JoinChannelRequest
            {
                ChannelName = channelName,
            };
            Send(message);
        }

        public void JoinLeagueChannel(string leagueId)
        {
            var channelName = GetLeagueChannelName(leagueId);
            var message = new JoinChannelRequest
            {
                ChannelName = channelName,
            };
            Send(message);
        }

        public void QueryHistoryMessages(string channelName)
        {
            var message = new QueryHistoryMessageRequest
            {
                ChannelName = channelName,
            };
            Send(message);
        }

        /// <summary>
        /// The text is wrapped by MsgJsonData.GetJsonString, as in SendToUser and SendToWorld;
        /// voice sends use GetVoiceJson instead.
        /// </summary>
        public void SendToLeague(string leagueId, string content)
        {
            var message = new ChannelMessageRequest
            {
                ChannelName = GetLeagueChannelName(leagueId),
                Content = MsgJsonData.GetJsonString(content),
                MessageType = ChatMessageType.Channel
            };
            Send(message);
        }

        /// <summary>
        /// A whisper goes to a user id and has no channel name.
        /// </summary>
        public void SendToUser(string userId, string content)
        {
            var message = new WhisperMessageRequest
            {
                ToUserId = userId,
                Content = MsgJsonData.GetJsonString(content)
            };

            Send(message);
        }

        public void SendToWorld(string content)
        {
            var message = new ChannelMessageRequest
            {
                ChannelName = GetWorldChannelName(),
                Content = MsgJsonData.GetJsonString(content),
                MessageType = ChatMessageType.Channel
            };

            Send(message);
        }

        /// <summary>
        /// 发送语音内容
        /// </summary>
        /// <param name="current"></param>
        /// <param name="url"></param>
        /// <param name="fileName"></param>
        /// <param name="len"></param>
        public void SendVoiceMsg(ChatChannel current, string url, string fileName, int len, string leagueId = "")
        {
            // The name starts as the world channel, so any ChatChannel other than League (for
            // example Whisper) is sent to world. Choosing League with the default empty leagueId
            // gives the channel name "Legion_".
            var chanel = GetWorldChannelName();

            switch (current)
            {
                case ChatChannel.World:
                    chanel = GetWorldChannelName();
                    break;
                case ChatChannel.League:
                    chanel = GetLeagueChannelName(leagueId);
                    break;
            }
            // On receipt, OnChannelMessage sends UserVoice to League or to World by the "Legion_"
            // prefix, just as it does for text.
            var message = new ChannelMessageRequest()
                      {
                          ChannelName = chanel, 
                          Content = MsgJsonData.GetVoiceJson(url, fileName, len),
                          MessageType = ChatMessageType.UserVoice
                      };

            Send(message);
        }

        /// <summary>
        /// 发送私聊语音内容
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="url"></param>
        /// <param name="fileName"></param>
        /// <param name="len"></param>
        public void SendPrivateVoiceMsg(string userId, string url, string fileName, int len)
        {
            var message = new WhisperMessageRequest()
            {
                ToUserId = userId, 
                Content = MsgJsonData.GetVoiceJson(url, fileName, len)
            };

            Send(message);
        }

        /// <summary>
        /// Routes each server response type to its own virtual handler; a response type not listed
        /// here reaches no handler in this class.
        /// </summary>
        protected override void OnInitialize()
        {
            AddListener<LoginResponse>(OnLoginSuccess);
            AddListener<ChatErrorResponse>(OnChatError);
            AddListener<ChannelMessageResponse>(OnChannelMessage);
            AddListener<WhisperMessageResponse>(OnWhisperMessage);
            AddListener<BanResponse>(OnBan);
            AddListener<JoinChannelSucceedResponse>(OnJoinChannelSucceed);
            AddListener<JoinChannelFailedResponse>(OnJoinChannelFailed);
        }

        /// <summary>
        /// Every displayable message passes through here: it is cached first and then raised. The
        /// null check skips raising the event when nobody is subscribed.
        /// </summary>
        protected virtual void OnNewChatMessage(ChatMessage message)
        {
            mMessageCache.Add(message);

            if (NewMessageReceived != null)
            {
                NewMessageReceived(message);
            }
        }
        
        protected virtual void OnBan(BanResponse message)
        {
        }

        /// <summary>
        /// Only the world history is requested here; league history follows from
        /// OnJoinChannelSucceed once a league channel has been joined.
        /// </summary>
        protected virtual void OnLoginSuccess(LoginResponse message)
        {
            var channelName = GetWorldChannelName();
            QueryHistoryMessages(channelName);
        }

        protected virtual void OnChannelMessage(ChannelMessageResponse message)
        {
            // The sender name is recorded for every channel message type, including types that
            // produce no ChatMessage.
            mUserNameCache.Add(message.FromUserId, message.FromUserName);
            // This stays null for notice-only types, so their side effects in the switch run but
            // nothing reaches the cache.
            ChatMessage chatMessage = null;
            switch (message.MessageType)
            {
                case ChatMessageType.System:
                    HUDController.Instance.AddNotice(message.Content);
                    break;
                case ChatMessageType.Channel:
    				chatMessage = new ChatMessage();
                    // ToUserName holds the channel name here. A "Legion_" prefix marks league chat
                    // and anything else counts as world; for example, "Legion_42" goes to League
                    // and "chat_world" goes to World.
                    if (message.ToUserName.StartsWith("Legion_"))
                        chatMessage.Channel = ChatChannel.League;
                    else 
                        chatMessage.Channel = ChatChannel.World;
                    break;
                case ChatMessageType.BossStartNotice:
                    break;
                case ChatMessageType.BossComingNotice:
                    break;
                case ChatMessageType.BossHpNotice:
                    break;
                case ChatMessageType.BossAwardNotice:
                    break;
                case ChatMessageType.Recruit:
                    chatMessage = new ChatMessage { Channel = ChatChannel.World };
                    break;
                case ChatMessageType.FormTeam:
                case ChatMessageType.SenceCopyInvite:
                    chatMessage = new ChatMessage { Channel = ChatChannel.World };
                    break;
                case ChatMessageType.LeagueChannelMessage:
                    chatMessage = new ChatMessage { Channel = ChatChannel.League };
                    break;

                case ChatMessageType.LeagueBattleEnd:
                    break;
                case ChatMessageType.CheckInLeagueBattleEnding:
                    break;
                // A BigHorn message appears in world chat and is also set as the HUD notice.
                case ChatMessageType.BigHorn:
                    chatMessage = new ChatMessage{ Channel =ChatChannel.World}; 
                    HUDController.Instance.SetNotice(message.Content);
                    break;
                case ChatMessageType.UserVoice:
                    chatMessage = new ChatMessage();
                    if(message.ToUserName.StartsWith("Legion_"))
                        chatMessage.Channel = ChatChannel.League;
                    else
                        chatMessage.Channel = ChatChannel.World;
                    break;
                case ChatMessageType.RedBagStart:
                    // The red-bag dialog opens only while the flag is false, so a repeated
                    // RedBagStart just keeps the icon shown until RedBagEnd clears the flag.
                    if (!HUDController.Instance.isRedBagTime)
                    {
                        DialogSystem.Instance.ShowRedBagDialog();
                    }
                    HUDController.Instance.isRedBagTime = true;
                    HUDController.Instance.ShowRedBagIcon(true);
                    break;
                case ChatMessageType.RedBagEnd:
                    HUDController.Instance.isRedBagTime = false;
                    HUDController.Instance.ShowRedBagIcon(false);
                    break;
                default:
                    Debug.LogWarning("Unresolved message type -> " + message.MessageType);
                    break;
            }

            // System, boss, league-battle and red-bag types, as well as unknown types, leave
            // chatMessage null and stop here.
            if (chatMessage == null)
            {
                return;
            }

            chatMessage.Type = message.MessageType;
            chatMessage.SenderId = message.FromUserId;
            chatMessage.SenderName = message.FromUserName;
			chatMessage.ReceiverName = message.ToUserName;
            chatMessage.Content = message.Content;
            // Time is stamped with the local clock when the message is handled.
            chatMessage.Time = DateTime.Now;
            OnNewChatMessage(chatMessage);
        }

        protected virtual void OnChatError(ChatErrorResponse message)
        {
        }

        protected virtual void OnJoinChannelFailed(JoinChannelFailedResponse message)
        {
        }

        /// <summary>
        /// Each successful join, world or league, is followed by a history request for that
        /// channel.
        /// </summary>
        protected virtual void OnJoinChannelSucceed(JoinChannelSucceedResponse message)
        {
            QueryHistoryMessages(message.ChannelName);
        }

        protected virtual void OnWhisperMessage(WhisperMessageResponse message)
        {
            ChatMessage chatMessage = null;
            // A leading "~" is removed in temMsg, so "~hi" becomes "hi". Most of the game-action
            // cases below test the raw Content for "~" and skip their action when it is present.
            string temMsg = message.Content;
            if (message.Content.StartsWith("~"))
            {
                temMsg = temMsg.Substring(1);
            }
            switch (message.MessageType)
            {
                case ChatMessageType.System:
                    OnSystemNotification(message);
                    break;
                case ChatMessageType.Channel:
                    chatMessage = new ChatMessage { Channel = ChatChannel.Whisper };
                    break;
                case ChatMessageType.LeagueChannelSystemMessage:
                    chatMessage = new ChatMessage { Channel = ChatChannel.League, IsSystem = true };
                    break;
                case ChatMessageType.AllChannelSystemMessage:
                    chatMessage = new ChatMessage { Channel = ChatChannel.System, IsSystem = true };
                    break;
                case ChatMessageType.LeagueBattleMessage:
                    break;
                case ChatMessageType.TeamChange:
                    if (message.Content.StartsWith("~"))
                        break;
                    if (!message.Content.StartsWith("~"))
                    {
                        string content;
                        // Content wrapped in braces is parsed as JSON with isKick and Content
                        // fields; any other text is shown as it is. On a kick, open dialogs are
                        // cleared and user info is requested again before the confirm dialog is
                        // shown.
                        if (temMsg.StartsWith("{") && temMsg.EndsWith("}"))
                        {
                            var json = LitJson.JsonParse.decode(temMsg);
                            //踢出队伍
                            bool isKick = (bool)json["isKick"];
                            if (isKick)
                            {
                                DialogSystem.Instance.Clear();
                                Singleton<UserModel>.Instance.RequestUserInfo();
                            }
                            content = json["Content"].GetType<string>();
                        }
                        else
                            content = temMsg;
                        DialogSystem.Instance.ShowConfirmDialog(content);
                    }
                    break;
                case ChatMessageType.SenceCopyJoin://加入副本队伍
                    if (message.Content.StartsWith("~"))
                        break;
                    var js = LitJson.JsonParse.decode(temMsg);
                    // The payload has to carry an int Content and the bool fields isFull and
                    // isLeader.
                    Singleton<SenceCopyModel>.Instance.NewJoin((int)js["Content"], (bool)js["isFull"], (bool)js["isLeader"]);
                    break;
                case ChatMessageType.SenceCopyFight://开始战斗
                    {
                        if (message.Content.StartsWith("~"))
                            break;
                        // The raw payload is logged before it is parsed.
                        MLogger.Log(temMsg);
                        var jsFight = LitJson.JsonParse.decode(temMsg);
                        string fightId = jsFight["FightId"].ToString();
                        bool isContinue = (bool)jsFight["isContinue"];
                        Singleton<SenceCopyModel>.Instance.NewFight(fightId, isContinue);
                        break;
                    }
                case ChatMessageType.AbattoirInvite:
                    if (message.Content.StartsWith("~"))
                        break;
                    var jsInvite = LitJson.JsonParse.decode(temMsg);
                    int teamId = (int)jsInvite["TeamId"];
                    string content2 = jsInvite["Content"].GetType<string>();
                    DialogSystem.Instance.ShowAbattoirInviteDlg(teamId,content2);
                    break;
                // Leaving and joining an abattoir team both show the text and then ask
                // AbattoirModel for fresh main data.
                case ChatMessageType.AbattoirExit://退出屠场队伍
                    if (message.Content.StartsWith("~"))
                        break;
                    DialogSystem.Instance.ShowConfirmDialog(temMsg);
                    Singleton<AbattoirModel>.Instance.RequestMain();
                    break;
                case ChatMessageType.AbattoirJoin://加入屠场队伍
                    if (message.Content.StartsWith("~"))
                        break;
                    DialogSystem.Instance.ShowConfirmDialog(temMsg);
                    Singleton<AbattoirModel>.Instance.RequestMain();
                    break;
                case ChatMessageType.AbattoirStartFind:
                    if (message.Content.StartsWith("~"))
                        break;
                    // The abattoir and the manor share the same match dialog, told apart by
                    // MathDlgType.
                    DialogSystem.Instance.ShowAbattoirMatchDlg(AbattoirMatchDialog.MathDlgType.Abattoir);
                    break;
                case ChatMessageType.AbattoirEndFind:
                    if (message.Content.StartsWith("~"))
                        break;
                    DialogSystem.Instance.Clear();
                    break;
                case ChatMessageType.AbattoirFight://开始屠场战斗
                    {
                        if (message.Content.StartsWith("~"))
                        {
                            break;
                        }

                        MLogger.Log(temMsg);
                        // Open dialogs are cleared before AbattoirModel is handed the fight.
                        DialogSystem.Instance.Clear();
                        var jsFightAbattoir = LitJson.JsonParse.decode(temMsg);
                        string fightId = jsFightAbattoir["FightId"].ToString();
                        bool isContinue = (bool)jsFightAbattoir["isContinue"];
                        Singleton<AbattoirModel>.Instance.NewFight(fightId, isContinue);
                        break;
                    }
                case ChatMessageType.AddFriendMsg:
                    {
                        if (message.Content.StartsWith("~"))
                        {
                            break;
                        }
                        var js1 = LitJson.JsonParse.decode(temMsg);
                        // A fixed line is added under the request text: a grey hint saying that
                        // teaming up with friends raises personal combat power, followed by "5%"
                        // in red.
                        var str = js1["Content"] + "\n\n<color=#B8B8B8>提示：与好友组队，个人战力增加</color><color=#E41401>5%</color>";
                        long uid = (long)js1["UID"];
                        // Both callbacks use the UID from the payload, so agreeing or refusing
                        // answers this particular request through FriendModel.
                        DialogSystem.Instance.ShowAffirmDialog(str, "提示信息", () =>
                                                                                {
                                                                                    Singleton<FriendModel>.Instance.AgreeAddFriend(uid);
                                                                                },
                                                                                () =>
                                                                                {
                                                                                    Singleton<FriendModel>.Instance.RefuseAddFriend(uid);
                                                                                }, false);
                        break;
                    }
                // This case does not test for "~", so a "~"-prefixed success text is still shown,
                // without the prefix.
                case ChatMessageType.AddFriendSuccess:
                    DialogSystem.Instance.ShowConfirmDialog(temMsg);
                    break;
                case ChatMessageType.ManorExit://退出庄园队伍
                    if (message.Content.StartsWith("~"))
                        break;
                    DialogSystem.Instance.ShowConfirmDialog(temMsg);
                    // Leaving and joining a manor team both show the text and then ask
                    // SocietyManorModel for team info again.
                    Singleton<SocietyManorModel>.Instance.GetTeamInfo();
                    break;
                case ChatMessageType.ManorJoin://加入庄园队伍
                    if (message.Content.StartsWith("~"))
                        break;
                    DialogSystem.Instance.ShowConfirmDialog(temMsg);
                    Singleton<SocietyManorModel>.Instance.GetTeamInfo();
                    break;
                case ChatMessageType.ManorStartFind:
                    if (message.Content.StartsWith("~"))
                        break;
                    DialogSystem.Instance.ShowAbattoirMatchDlg(AbattoirMatchDialog.MathDlgType.ManorFight);
                    break;
                case ChatMessageType.ManorEndFind:
                    if (message.Content.StartsWith("~"))
                        break;
                    DialogSystem.Instance.Clear();
                    break;
                case ChatMessageType.ManorFight://开始庄园战斗
                    {
                        if (message.Content.StartsWith("~"))
                        {
                            break;
                        }

                        MLogger.Log(temMsg);
                        // Open dialogs are cleared here too, before SocietyManorModel is handed
                        // the fight.
                        DialogSystem.Instance.Clear();
                        var jsFightAbattoir = LitJson.JsonParse.decode(temMsg);
                        string fightId = jsFightAbattoir["FightId"].ToString();
                        bool isContinue = (bool)jsFightAbattoir["isContinue"];
                        Singleton<SocietyManorModel>.Instance.NewFight(fightId, isContinue);
                        break;
                    }

                default:
                    Debug.LogWarning("Unknown message type -> " + message.MessageType);
                    break;
            }

            // In this handler only Channel, LeagueChannelSystemMessage and AllChannelSystemMessage
            // create a ChatMessage; every other type stops here once its side effects have run.
            if (chatMessage == null)
            {
                return;
            }

            chatMessage.SenderId = message.FromUserId;
            chatMessage.SenderName = message.FromUserName;
            chatMessage.ReceiverName = message.ToUserName;
            // The stored content is temMsg, the text without its leading "~".
            chatMessage.Content = temMsg;
            chatMessage.Time = DateTime.Now;
            OnNewChatMessage(chatMessage);
        }

        /// <summary>
        /// Receives system notifications.
        /// </summary>
        /// <param name="message"></param>
        protected virtual void OnSystemNotification(WhisperMessageResponse message)
        {
            // Content is matched exactly against these five keywords, and any other text is
            // ignored without a warning. Because the System case passes the raw message, "~gift"
            // matches nothing.
            switch (message.Content)
            {
                case "gift": OnNewGift(); break;
                case "mail": OnNewMail(); break;
                case "pay": OnPay(); break;
                case "league_approve": OnLeagueApproved(); break;
                case "league_kick": OnLeagueKickedOut(); break;
            }
        }

        /// <summary>
        /// These notification hooks are empty here and do something only when a subclass overrides
        /// them.
        /// </summary>
        protected virtual void OnNewGift()
        {
        }

        protected virtual void OnNewMail()
        {
        }

        protected virtual void OnPay()
        {
        }

        protected virtual void OnLeagueApproved()
        {
        }

        protected virtual void OnLeagueKickedOut()
        {
        }

    }
}
