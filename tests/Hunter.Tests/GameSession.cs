using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>
    /// The stand-in servers in-process on free loopback ports, and the client started from M6Main by the player,
    /// its settings pointed at them; the test types and clicks as a player would and reads the screen (dump).
    /// </summary>
    public sealed class GameSession : IDisposable
    {
        public const string Login = "M6Main/Canvas/SceneLayer/LoginView";

        public readonly StandInServer Server;
        public readonly Player Player;
        private readonly string mDataPath;

        public GameSession()
        {
            Server = StandInServer.StartForClient();
            string root = Server.BaseUrl;
            Galletor.Hunter.Framework.Config.Config.HTTPROOT = root;
            Galletor.Hunter.Framework.Config.Config.CHATHOST = "127.0.0.1";
            Galletor.Hunter.Framework.Config.Config.CHATPORT = Server.ChatPort;
            UpgradeConfig.PlatForm = "DEFAULT"; // the account and password screen (no channel SDK)
            mDataPath = Path.Combine(Path.GetTempPath(), "hunter-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mDataPath);
            Player = new Player(typeof(Galletor.Hunter.M6Main), mDataPath);
            Player.Settle();
        }

        /// <summary>A player's command; fails the test on an error answer.</summary>
        public string Do(string command)
        {
            string result = Player.Command(command);
            Assert.False(result.StartsWith("error"), command + " -> " + result);
            return result;
        }

        public string Dump(string path = null)
        {
            return Player.Command(path == null ? "dump" : "dump " + path);
        }

        /// <summary>Account and password typed on the login screen, then "enter game".</summary>
        public void LogIn(string account, string password)
        {
            Do("type " + Login + "/Panel/NameInput " + account);
            Do("type " + Login + "/Panel/PwdInput " + password);
            Do("click " + Login + "/Panel/Button");
            Do("wait 1");
        }

        /// <summary>Logs in as test/test, creates the nickname offered and waits for the main screen (HUD).</summary>
        public void EnterMainScreen()
        {
            LogIn("test", "test");
            Do("click M6Main/Canvas/SceneLayer/CreateNickView/btn_create");
            Player.Command("wait 5");
        }

        public void Dispose()
        {
            Server.Stop();
            try { Directory.Delete(mDataPath, true); } catch (IOException) { }
        }
    }
}
