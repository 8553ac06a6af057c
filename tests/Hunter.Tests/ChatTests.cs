using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using GameServer;
using T2PChat;
using T2PChat.Data;
using T2PChat.Data.Configs;
using T2PChat.Data.Messages;
using UnityEngine;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>
    /// The client's chat library (T2PChat.ChatClient) against the stand-in chat server: sign-in, channels, whispers,
    /// messages handed to the listeners in the player's frames. The engine stand-in's player is one per process: tests
    /// that run it share the "Player" collection, so that they don't run at the same time.
    /// </summary>
    [Collection("Player")]
    public class ChatTests
    {
        private class Root : MonoBehaviour
        {
        }

        private class Chat : ChatClient
        {
            public readonly List<string> Seen = new List<string>();
            public readonly HashSet<int> Threads = new HashSet<int>();

            protected override void OnInitialize()
            {
                AddListener<LoginResponse>(m => { see("login"); Send(new JoinChannelRequest { ChannelName = "chat_world" }); });
                AddListener<JoinChannelSucceedResponse>(m => see("joined " + m.ChannelName));
                AddListener<ChannelMessageResponse>(m => see(m.FromUserName + "@" + m.ToUserName + ": " + m.Content));
                AddListener<WhisperMessageResponse>(m => see(m.FromUserName + ">" + m.ToUserName + ": " + m.Content));
                AddListener<ChatErrorResponse>(m => see("error " + m.ErrorCode));
            }

            private void see(string text)
            {
                Seen.Add(text);
                Threads.Add(Thread.CurrentThread.ManagedThreadId);
            }
        }

        private static Chat connect(StandInServer server, string id, string name)
        {
            var chat = new Chat();
            chat.Initialize(new ChatConfig { Host = "127.0.0.1", Port = server.ChatPort, UserId = id, Nickname = name, HeartbeatInterval = 0.1f });
            Assert.True(chat.Connect());
            return chat;
        }

        private static void frames(Player player, Func<bool> until)
        {
            var clock = Stopwatch.StartNew();
            while (!until() && clock.ElapsedMilliseconds < 5000)
            {
                player.Frames(1);
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void ChannelAndWhisperMessagesReachTheOthers()
        {
            var server = new StandInServer();
            server.Start();
            try
            {
                var player = new Player(typeof(Root));
                Chat ann = connect(server, "1", "Ann");
                Chat bob = connect(server, "2", "Bob");
                frames(player, () => ann.Seen.Contains("joined chat_world") && bob.Seen.Contains("joined chat_world"));

                ann.Send(new ChannelMessageRequest { ChannelName = "chat_world", Content = "hello", MessageType = ChatMessageType.Channel });
                bob.Send(new WhisperMessageRequest { ToUserId = "1", Content = "psst" });
                bob.Send(new WhisperMessageRequest { ToUserId = "9", Content = "anyone?" });
                frames(player, () => bob.Seen.Contains("error TargetOffLine") && ann.Seen.Contains("Bob>Ann: psst")
                    && bob.Seen.Contains("Ann@chat_world: hello") && ann.Seen.Contains("Ann@chat_world: hello"));

                Assert.Contains("Ann@chat_world: hello", bob.Seen);
                Assert.Contains("Ann@chat_world: hello", ann.Seen);
                Assert.Contains("Bob>Ann: psst", ann.Seen);
                Assert.Contains("error TargetOffLine", bob.Seen);
                Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId }, ann.Threads);

                // A third client of Ann: the older connection is told, the newer one is in.
                Chat ann2 = connect(server, "1", "Ann");
                frames(player, () => ann.Seen.Contains("error LoginDuplicated") && ann2.Seen.Contains("joined chat_world"));
                Assert.Contains("error LoginDuplicated", ann.Seen);
                Assert.Contains("login", ann2.Seen);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
