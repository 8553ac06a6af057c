using System;
using System.IO;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Issue 8: the main screen (HUD), its chat, settings and gift code, dialogs, guide and log window.</summary>
    [Collection("Player")]
    public class MainScreenJobsTests
    {
        private const string Hud = "M6Main/Canvas/HUDLayer/HUDLayer/";

        /// <summary>Runs the job with the engine's printed output captured (exceptions are printed there).</summary>
        private static string Run(Action<GameSession> job)
        {
            var log = new StringWriter();
            var old = Console.Out;
            Console.SetOut(log);
            try
            {
                using var game = new GameSession();
                game.EnterMainScreen();
                job(game);
            }
            finally
            {
                Console.SetOut(old);
            }
            return log.ToString();
        }

        [Fact]
        public void HudShowsThePlayerFromTheServerAndItsButtonsOpenTheirScreens()
        {
            string log = Run(game =>
            {
                var user = game.Server.Player["user"];
                string bar = game.Dump(Hud.TrimEnd('/'));
                Assert.Contains("Txt_PlayerName Text \"" + user["name"] + "\"", bar);
                Assert.Contains("Txt_Level Text \"Lv" + user["lv"] + "\"", bar);
                Assert.Contains("Txt_Coin Text \"" + user["gold"] + "\"", bar);
                Assert.Contains("Txt_Diamond Text \"" + user["diamond"] + "\"", bar);

                game.Do("click " + Hud + "Btn_Email"); game.Do("wait 2");
                Assert.Contains("MailName Text \"Welcome, hunter\"", game.Dump("M6Main/Canvas/SceneLayer"));
                game.Do("click " + Hud + "Btn_Package"); game.Do("wait 2");
                Assert.Contains("PackageView", game.Dump("M6Main/Canvas/SceneLayer"));
            });
            Assert.DoesNotContain("at Galletor.Hunter.View.HUD.HUDView", log); // the HUD shows and binds its buttons without an exception
        }

        [Fact]
        public void SettingsTurnTheMusicOffAndKeepItInPlayerPrefs()
        {
            Run(game =>
            {
                game.Do("click " + Hud + "Btn_Head"); game.Do("wait 1");
                game.Do("click M6Main/Canvas/DialogLayer/VIPView/OptionBtn"); game.Do("wait 1");
                Assert.Equal("true", UnityEngine.PlayerPrefs.GetString("isOpenMusic", "true").ToLowerInvariant());
                game.Do("click M6Main/Canvas/DialogLayer/SettingDialog/MusicOpenBtn");
                Assert.Equal("false", UnityEngine.PlayerPrefs.GetString("isOpenMusic", "true").ToLowerInvariant());
            });
        }

        [Fact]
        public void ActivityScreenOpensAndAGiftCodeGivesItsItemsOnce()
        {
            const string Gift = "M6Main/Canvas/SceneLayer/ActivityView/ExchangeGiftView/";
            string log = Run(game =>
            {
                var bag = game.Server.Player["bag"]["bagInfo"];
                Func<int> count = () => { int n = 0; foreach (var e in bag) { if ((int)e["itemId"] == 39001) n += (int)e["num"]; } return n; };
                int before = count();
                game.Do("click " + Hud + "Btn_Activity"); game.Do("wait 1");
                game.Do("click M6Main/Canvas/SceneLayer/ActivityView/ExchangeGiftBtn"); game.Do("wait 1");
                game.Do("type " + Gift + "Input HUNT-ER20-26GI-FT01");
                game.Do("click " + Gift + "GetGiftBtn"); game.Do("wait 1");
                Assert.Contains("TopNameText Text \"领取成功\"", game.Dump("M6Main/Canvas/DialogLayer"));
                Assert.Equal(before + 2, count());

                game.Do("click " + Gift + "GetGiftBtn"); game.Do("frames 2"); // a code gives once
                Assert.Contains("TopMsg Text \"already received\"", game.Dump("M6Main/Canvas/TopMsgLayer"));
                Assert.Equal(before + 2, count());
                game.Do("click M6Main/Canvas/SceneLayer/ActivityView/SevenLoginBtn"); // the controller keeps its tab for the next start in this process
            });
            Assert.DoesNotContain("at Galletor.Hunter.View.Activity.MonthDateLoginView", log); // the month login panel wakes without an exception
        }
    }
}
