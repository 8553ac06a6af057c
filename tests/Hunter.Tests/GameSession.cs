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

        private static readonly string ConfiguredPlatform, ConfiguredSdkLabel;

        static GameSession() { ConfiguredPlatform = UpgradeConfig.PlatForm; ConfiguredSdkLabel = UpgradeConfig.PlatFormSdkLabel; } // read before any session sets them

        /// <param name="channel">keep the configured platform (channel SDK sign-in) instead of the account screen</param>
        /// <param name="platform">or build for this platform (UpgradeConfig.PlatForm and PlatFormSdkLabel, e.g. ANDROID_TENGXUN)</param>
        /// <param name="server">a second client: the servers of another session</param>
        public GameSession(bool channel = false, string platform = null, StandInServer server = null)
        {
            Server = server ?? StandInServer.StartForClient();
            Server.ClockOffset = DateTime.Today.AddHours(10) - DateTime.Now; // 10 o'clock: no world boss opens while a test plays
            string root = Server.BaseUrl;
            Galletor.Hunter.Framework.Config.Config.HTTPROOT = root;
            Galletor.Hunter.Framework.Config.Config.CHATHOST = "127.0.0.1";
            Galletor.Hunter.Framework.Config.Config.CHATPORT = Server.ChatPort;
            UpgradeConfig.PlatForm = platform ?? (channel ? ConfiguredPlatform : "DEFAULT"); // else the account and password screen (no channel SDK)
            UpgradeConfig.PlatFormSdkLabel = platform ?? ConfiguredSdkLabel;
            // A start is a new process: the platform controller is chosen anew from PlatForm (an earlier start in
            // this process may have made it for the channel SDK).
            typeof(Galletor.Hunter.Platform.MpassportController).GetField("controller",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            Galletor.Hunter.Model.Login.LoginModel.Instance.Puinfo = null; // and no one is signed in yet
            typeof(Galletor.Hunter.Controller.Activity.ActivityController).GetField("_index", // the activity screen opens on its first tab
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Galletor.Hunter.Controller.Activity.ActivityController.Instance, 0);
            // a fight or the offline award of an earlier start waits for the combat scene for ever (not shipped): no combat is showing
            typeof(Galletor.Hunter.Controller.CombatUI.CombatUIController).GetField("isShowingCombat",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Galletor.Hunter.Controller.CombatUI.CombatUIController.Instance, false);
            // and no quiz (the views of an earlier start are gone with its player, their handlers with them)
            var quiz = Galletor.Hunter.Model.Adventure.Question.QuestionsModel.Instance;
            quiz.QuestionsVO = null;
            quiz.Init();
            typeof(Galletor.Hunter.Model.Adventure.Question.QuestionsModel).GetField("ChangedEvent",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(quiz, null);
            typeof(Galletor.Hunter.Model.Adventure.AbattoirModel).GetField("ChangedEvent", // nor an abattoir view's
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Galletor.Hunter.Model.Adventure.AbattoirModel.Instance, null);
            Galletor.Hunter.Managers.ChatManager.Instance.WorldChatCache.Messages.Clear(); // nor the world chat an earlier start received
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

        /// <summary>The screen under path once it shows text, at most 2 s of real time (a chat message is read in a frame after it arrives).</summary>
        public string Until(string path, string text)
        {
            string screen = Dump(path);
            for (int i = 0; i < 100 && !screen.Contains(text); i++)
            {
                System.Threading.Thread.Sleep(20);
                Do("frames 1");
                screen = Dump(path);
            }
            return screen;
        }

        /// <summary>Account and password typed on the login screen, then "enter game".</summary>
        public void LogIn(string account, string password)
        {
            Do("type " + Login + "/Panel/NameInput " + account);
            Do("type " + Login + "/Panel/PwdInput " + password);
            Do("click " + Login + "/Panel/Button");
            Do("wait 1");
        }

        /// <summary>Logs in, keeps the offered nickname and waits for the main screen (HUD).</summary>
        public void EnterMainScreen(string account = "test", string password = "test")
        {
            LogIn(account, password);
            Do("click M6Main/Canvas/SceneLayer/CreateNickView/btn_create");
            SkipOpening();
            Player.Command("wait 5");
        }

        /// <summary>A new player's opening story (after the nickname): one click shows all its text, a second ends it.</summary>
        public void SkipOpening()
        {
            Do("click M6Main/Canvas/DialogLayer/Mask");
            Do("click M6Main/Canvas/DialogLayer/Mask");
        }

        public void Dispose()
        {
            Server.Stop();
            try { Directory.Delete(mDataPath, true); } catch (IOException) { }
        }
    }
}
