using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using GameServer;
using T2PChat;
using T2PChat.Data.Configs;
using T2PChat.Data.Messages;
using UnityEngine;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>
    /// The client's chat library (T2PChat.ChatClient) against the stand-in chat server: what the chat job's test
    /// (MainScreenJobsTests) can't see, that received messages are handed to the listeners in the player's frames.
    /// The engine stand-in's player is one per process: tests that run it share the "Player" collection.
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
                AddListener<LoginResponse>(m => see("login"));
                AddListener<WhisperMessageResponse>(m => see(m.FromUserName + ">" + m.ToUserName + ": " + m.Content));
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
            // The sleeps between frames leave the reader time to receive. After 5 s the loop gives
            // up, and the assertions report what was seen.
            while (!until() && clock.ElapsedMilliseconds < 5000)
            {
                player.Frames(1);
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void MessagesReachTheListenersInThePlayersFrames()
        {
            var server = new StandInServer();
            server.Start();
            try
            {
                // The player is made before the clients connect, because its frames are where
                // received messages reach the listeners.
                var player = new Player(typeof(Root));
                Chat ann = connect(server, "1", "Ann");
                Chat bob = connect(server, "2", "Bob");
                // Both logins are answered before the whisper, so Ann is on the server when Bob
                // sends it.
                frames(player, () => ann.Seen.Contains("login") && bob.Seen.Contains("login"));

                bob.Send(new WhisperMessageRequest { ToUserId = "1", Content = "psst" });
                frames(player, () => ann.Seen.Contains("Bob>Ann: psst"));

                Assert.Contains("Bob>Ann: psst", ann.Seen);
                Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId }, ann.Threads); // the main thread's, not the reader's
            }
            finally
            {
                // The server is stopped even when an assertion fails, so its connections don't
                // outlive the test.
                server.Stop();
            }
        }
    }
}
