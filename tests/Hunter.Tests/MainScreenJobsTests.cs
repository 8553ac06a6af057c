/*
 * Drives a game session through its main screen: each test enters it, sends text commands such as
 * click, type, press, wait and frames through Do, reads the UI tree back with Dump or Until, and
 * checks the rendered text against the player JSON held by the session's server. Run wraps that
 * sequence and captures everything printed to Console, so a test can assert that no stack frame
 * from a given view appeared. The "Player" collection keeps xUnit from running these tests in
 * parallel with others in it, since they swap the process-wide Console.Out, write PlayerPrefs and
 * touch static state such as MLogger.Logs.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>The main screen (HUD), its chat, settings and gift code, dialogs, guide and log window.</summary>
    [Collection("Player")]
    public class MainScreenJobsTests
    {
        /// <summary>
        /// Ends in '/' so child names can be appended directly; TrimEnd('/') turns it back into the
        /// HUD node itself for a Dump.
        /// </summary>
        private const string Hud = "M6Main/Canvas/HUDLayer/HUDLayer/";

        /// <summary>Runs the job with the engine's printed output captured (exceptions are printed there).</summary>
        private static string Run(Action<GameSession> job, Action<GameSession> before = null)
        {
            // Everything the engine prints during the job, including exception traces, lands in
            // this writer.
            var log = new StringWriter();
            var old = Console.Out;
            Console.SetOut(log);
            try
            {
                // Disposed at the end of the try block, so the session is torn down while output
                // is still captured.
                using var game = new GameSession();
                // Runs before EnterMainScreen, so any server state seeded here is what the main
                // screen loads on entry.
                before?.Invoke(game);
                game.EnterMainScreen();
                job(game);
            }
            finally
            {
                // Restored in finally so a failing assertion inside the job does not leave later
                // tests writing into this writer.
                Console.SetOut(old);
            }
            return log.ToString();
        }

        [Fact]
        public void HudShowsThePlayerFromTheServerAndItsButtonsOpenTheirScreens()
        {
            string log = Run(game =>
            {
                // The server's live player object: the HUD's text fields are compared against its
                // values as they print.
                var user = game.Server.Player["user"];
                string bar = game.Dump(Hud.TrimEnd('/'));
                Assert.Contains("Txt_PlayerName Text \"" + user["name"] + "\"", bar);
                Assert.Contains("Txt_Level Text \"Lv" + user["lv"] + "\"", bar);
                Assert.Contains("Txt_Coin Text \"" + user["gold"] + "\"", bar);
                Assert.Contains("Txt_Diamond Text \"" + user["diamond"] + "\"", bar);

                // Each click is followed by a wait so the opened screen has time to build before
                // it is dumped.
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/EmailBtn"); game.Do("wait 2");
                Assert.Contains("MailName Text \"Welcome, hunter\"", game.Dump("M6Main/Canvas/SceneLayer"));
                game.Do("click " + Hud + "Bottom/PakageBtn"); game.Do("wait 2");
                Assert.Contains("PackageView", game.Dump("M6Main/Canvas/SceneLayer"));
            });
            // A stack trace printed from HUDView would contain this namespace prefix, so its
            // absence means the HUD bound without throwing.
            Assert.DoesNotContain("at Galletor.Hunter.View.HUD.HUDView", log); // the HUD shows and binds its buttons without an exception
        }

        [Fact]
        public void SettingsTurnTheMusicOffAndKeepItInPlayerPrefs()
        {
            Run(game =>
            {
                game.Do("click " + Hud + "Btn_Head"); game.Do("wait 1");
                game.Do("click M6Main/Canvas/DialogLayer/VIPView/OptionBtn"); game.Do("wait 1");
                // A missing key reads as "true", so music counts as on before the first toggle;
                // lowering the case accepts "True" as well.
                Assert.Equal("true", UnityEngine.PlayerPrefs.GetString("isOpenMusic", "true").ToLowerInvariant());
                game.Do("click M6Main/Canvas/DialogLayer/SettingDialog/MusicOpenBtn");
                // A single click on the music button is enough to store "false".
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
                // Sums num over every bag entry with item 39001, since the item may sit in several
                // entries; each call walks the bag token captured above.
                Func<int> count = () => { int n = 0; foreach (var e in bag) { if ((int)e["itemId"] == 39001) n += (int)e["num"]; } return n; };
                int before = count();
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/ActivityBtn"); game.Do("wait 1");
                game.Do("click M6Main/Canvas/SceneLayer/ActivityView/ExchangeGiftBtn"); game.Do("wait 1");
                // Types the code into the gift view's input field before the claim button is
                // pressed.
                game.Do("type " + Gift + "Input HUNT-ER20-26GI-FT01");
                game.Do("click " + Gift + "GetGiftBtn"); game.Do("wait 1");
                Assert.Contains("TopNameText Text \"领取成功\"", game.Dump("M6Main/Canvas/DialogLayer"));
                // This code adds two of item 39001, so the total rises by exactly 2 from the count
                // taken before.
                Assert.Equal(before + 2, count());

                // The second claim is checked after two frames, and the unchanged count at the end
                // proves nothing was added again.
                game.Do("click " + Gift + "GetGiftBtn"); game.Do("frames 2"); // a code gives once
                Assert.Contains("TopMsg Text \"already received\"", game.Dump("M6Main/Canvas/TopMsgLayer"));
                Assert.Equal(before + 2, count());
            });
            // Opening the activity screen also wakes this view; its namespace in the log would
            // mean it threw.
            Assert.DoesNotContain("at Galletor.Hunter.View.Activity.MonthDateLoginView", log); // the month login panel wakes without an exception
        }

        [Fact]
        public void LoginGiftFromTheHudThenLevelAndVipUpDialogs()
        {
            const string Dialogs = "M6Main/Canvas/DialogLayer/";
            Run(game =>
            {
                var user = game.Server.Player["user"];
                // Dumping the gift icon shows it carries a Button, meaning the login gift is
                // available to claim.
                Assert.Contains("GO_Gift Button", game.Dump(Hud + "GO_Gift")); // a seven-day login gift waits: the gift icon waves
                // The offline-fight dialog opens on entry and has to be closed before the gift
                // dialog is reached.
                game.Do("click " + Dialogs + "offLineFightDialog/CloseBtn"); game.Do("wait 1");
                string gift = Dialogs + "GiftInfoDialog/GiftItemGrid/GiftItemInfo(Clone)/";
                // The gift's item shows ×100, which is the 100 gold the claim below is expected to
                // add.
                Assert.Contains("NumText Text \"×100\"", game.Dump(gift + "ItemGrid"));

                // the stand-in has no level rules: as if a fight and a recharge had raised them, the next answer carries them
                user["lv"] = 10; user["viplv"] = 1;
                // Gold is read before the claim so the award can be checked as a difference.
                int gold = (int)user["gold"];
                game.Do("click " + gift + "AwardButton"); game.Do("wait 3");
                Assert.Equal(gold + 100, (int)user["gold"]);
                // After the claim, the server holds no more entries under quickGift "1".
                Assert.Empty(game.Server.Player["quickGift"]["1"]);
                Assert.Contains("Txt_Level Text \"Lv10\"", game.Dump(Hud.TrimEnd('/')));
                // One dump of the dialog layer shows that both level-up and VIP-up dialogs were
                // opened by the same answer.
                string shown = game.Dump(Dialogs.TrimEnd('/'));
                Assert.Contains("GetItemDialog", shown);
                Assert.Contains("VIPLvUpDialog", shown);
                Assert.Contains("FunctionText Text \"开启新功能：bag\"", shown); // a module opens at level 10 ...

                // Clicking through the level-up dialog moves it from the module it opened to the
                // skill it unlocked.
                game.Do("click " + Dialogs + "LvUpDialog/BackClick"); game.Do("wait 2");
                Assert.Contains("FunctionText Text \"解锁新技能：Thunder\"", game.Dump(Dialogs + "LvUpDialog")); // ... then skill 1 (unlock 10)
                // The VIP-up dialog's check button leads on to the VIP view.
                game.Do("click " + Dialogs + "VIPLvUpDialog/CheckBtn"); game.Do("wait 1");
                Assert.Contains("VIPView", game.Dump(Dialogs.TrimEnd('/')));
            });
        }

        [Fact]
        public void ChatFromAFriendsWhisperButton_WhisperWorldAndThePrivateList()
        {
            const string View = "M6Main/Canvas/SceneLayer/MainInterFaceView/";
            // The second argument to Run broadcasts one world message before the main screen
            // opens, so it arrives as channel history.
            Run(game =>
            {
                // Luna's uid 20002 matches the UserId she logs into the chat server with below,
                // which links the friend entry to that socket.
                game.Server.Player["friends"] = JArray.Parse("[{'uid':20002,'name':'Luna','lv':8,'viplv':0,'fightVal':1500,'loginct':1700000000}]");
                // Luna, a friend, is online: another client of the chat server (one JSON object a line)
                using var luna = new System.Net.Sockets.TcpClient("127.0.0.1", game.Server.ChatPort) { ReceiveTimeout = 5000 };
                // AutoFlush sends each written line straight away; the chat server reads one JSON
                // object per line.
                var toLuna = new StreamWriter(luna.GetStream()) { AutoFlush = true };
                var fromLuna = new StreamReader(luna.GetStream());
                toLuna.WriteLine(new JObject { ["type"] = "LoginRequest", ["UserId"] = "20002", ["Nickname"] = "Luna" }.ToString(Formatting.None));

                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FriendsBtn"); game.Do("wait 2");
                Assert.Contains("LastLoginText Text \"上次登录：2023年11月", game.Dump("M6Main/Canvas/SceneLayer/SocialView/BottomGO")); // loginct 1700000000
                game.Do("click M6Main/Canvas/SceneLayer/SocialView/BottomGO/FriendsView(Clone)/FriendGrid/FriendDetail(Clone)/PrivateChatButton"); game.Do("wait 1");
                Assert.Contains("Txt_ChatTitle Text \"Luna\"", game.Dump(View + "Txt_ChatTitle"));
                game.Do("type " + View + "Input_Chat hi Luna");
                game.Do("click " + View + "Btn_Send"); game.Do("wait 1");
                string line;
                // Other messages may arrive first, so lines are skipped until the whisper response
                // that carries the sent text.
                do { line = fromLuna.ReadLine(); } while (!line.Contains("WhisperMessageResponse"));
                Assert.Contains("hi Luna", line);
                var reply = new JObject { ["UID"] = "20002", ["UName"] = "Luna", ["Content"] = "hello hunter" }; // as the client writes it (MsgJsonData)
                // The content field is itself a JSON string, addressed to the player's own uid so
                // the chat server routes it back to this client.
                toLuna.WriteLine(new JObject { ["type"] = "WhisperMessageRequest", ["ToUserId"] = (string)game.Server.Player["user"]["uid"], ["Content"] = reply.ToString(Formatting.None) }.ToString(Formatting.None));
                // Returns the dump of the message area once it shows the reply, which also holds
                // the earlier sent line.
                string whisper = game.Until(View + "Txt_Content", "hello hunter"); // the reply comes over the socket, in real time
                Assert.Contains("Txt_Content Text \"hi Luna\"", whisper);
                Assert.Contains("Txt_Name Text \"Luna\"", whisper);
                Assert.Contains("Txt_Content Text \"hello hunter\"", whisper);

                game.Do("click " + View + "Btn_World"); game.Do("wait 1");
                game.Do("type " + View + "Input_Chat hello all");
                game.Do("click " + View + "Btn_Send"); game.Do("wait 1");
                string world = game.Until(View + "Txt_Content", "hello all"); // sent back over the socket, in real time
                // Exactly one match means the message sent on the world channel is shown once, not
                // added locally and again when it comes back.
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(world, "Txt_Content Text \"hello all\""));
                // The history message broadcast before entry appears once, not twice, after
                // switching channels.
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(world, "Txt_Content Text \"welcome, hunters\"")); // the channel's history, once
                // The whisper reply stays out of the world channel's view.
                Assert.DoesNotContain("hello hunter", world);

                game.Do("click " + View + "Btn_Whisper"); game.Do("wait 1");
                // The whisper tab lists Luna as entry 1 of the private list, and opening it shows
                // her earlier reply.
                Assert.Contains("Text Text \"Luna\"", game.Dump(View + "Go_PrivateList/1"));
                game.Do("click " + View + "Go_PrivateList/1"); game.Do("wait 1");
                Assert.Contains("Txt_Content Text \"hello hunter\"", game.Dump(View + "Txt_Content"));

                // Without a guild, sending on the league channel shows a top message instead of
                // reaching the server.
                game.Do("click " + View + "Btn_League"); game.Do("wait 1"); // no guild yet: nothing is sent
                game.Do("type " + View + "Input_Chat anyone?");
                game.Do("click " + View + "Btn_Send"); game.Do("frames 2");
                Assert.Contains("TopMsg Text \"还没有加入公会\"", game.Dump("M6Main/Canvas/TopMsgLayer"));
            }, game => game.Server.Chat.Broadcast("chat_world", 101, "{\"UID\":\"20001\",\"UName\":\"Grey Fang\",\"Content\":\"welcome, hunters\"}", "20001", "Grey Fang"));
        }

        [Fact]
        public void AVoiceHeldOnOneClientShowsOnAnothersWorldChatAndPlaysThere()
        {
            const string View = "M6Main/Canvas/SceneLayer/MainInterFaceView/";
            Action<GameSession> worldChat = game =>
            {
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FriendsBtn"); game.Do("wait 2");
                game.Do("click M6Main/Canvas/SceneLayer/SocialView/BottomGO/FriendsView(Clone)/FriendGrid/FriendDetail(Clone)/PrivateChatButton"); game.Do("wait 1");
                game.Do("click " + View + "Btn_World"); game.Do("wait 1");
            };
            // Two sessions share one server below, so a voice sent from the first client shows on
            // the second's world channel.
            using var first = new GameSession();
            // The friend is seeded before entry, since worldChat reaches the chat view through
            // that friend's private-chat button.
            first.Server.Player["friends"] = JArray.Parse("[{'uid':20002,'name':'Luna','lv':8,'viplv':0,'fightVal':1500,'loginct':1700000000}]");
            first.EnterMainScreen();
            worldChat(first);
            // Switches the input to voice mode so the microphone button can be pressed and held.
            first.Do("click " + View + "ChangeToVoiceBtn");
            // Held for two seconds of waiting between press and release.
            first.Do("press " + View + "_microPhone"); first.Do("wait 2");
            first.Do("release " + View + "_microPhone"); first.Do("wait 1");

            // Reusing the first server means the second client sees the same player and the same
            // chat channels.
            using var second = new GameSession(server: first.Server); // the same player on another device: no saved voice there
            // Logging in and waiting five seconds brings the second client to its main screen
            // before the chat is opened.
            second.LogIn("test", "test"); second.Do("wait 5");
            worldChat(second);
            const string Voice = View + "Txt_Content/MessageItemSelf(Clone)/Btn_Voice";
            Assert.Contains("Text Text \"3\\\"\"", second.Dump(Voice)); // held 2 s: MicroPhoneBtn sends the seconds begun
            second.Do("click " + Voice); second.Do("wait 1");
            // Playing the voice on the second client loads a clip whose length matches the 3
            // seconds shown on its button.
            Assert.Equal(3f, Galletor.Hunter.Controller.MainInterface.MainInterfaceController.Instance.View._microPhone.AudioS.clip.length);
        }

        [Fact]
        public void NewPlayerGuideStartsAtItsFirstStepAndCanBeSkipped()
        {
            // The layer's inner node; children are appended with a leading '/'.
            const string Guide = "M6Main/Canvas/NewHandLayer/NewHandLayer";
            Run(game =>
            {
                var user = game.Server.Player["user"];
                // One wait lets the guide show its first step after entry.
                game.Do("wait 1");
                Assert.Contains("TipsText Text \"主宰，欢迎来到这片大陆！接下来由我带您熟悉一下冒险之路吧。\"", game.Dump(Guide));
                // While the guide is running, the offline award dialog does not open.
                Assert.DoesNotContain("offLineFightDialog", game.Dump("M6Main/Canvas/DialogLayer")); // no offline award during the guide

                // Clicking the background advances the guide by one step, and the server's newHand
                // records the new step as 2.
                game.Do("click " + Guide + "/BG1"); game.Do("wait 1");
                string step = game.Dump(Guide);
                Assert.Contains("TipsText Text \"前方出现了怪物，点击开始战斗！\"", step); // the guide table's step 2 is the view's Step3
                Assert.Contains("NewHandPoint(Clone)", step);
                Assert.Equal(2, (int)user["newHand"]);

                game.Do("click " + Guide + "/SkipBtn"); game.Do("wait 1");
                // The dump trimmed to the bare layer name means the layer has no children left.
                Assert.Equal("NewHandLayer", game.Dump("M6Main/Canvas/NewHandLayer").Trim()); // the guide is gone
                // Skipping stores 0 on the server, so the guide does not restart.
                Assert.Equal(0, (int)user["newHand"]);
            }, game => game.Server.Player["user"]["newHand"] = 1); // a new player: the server starts the guide at step 1
        }

        [Fact]
        public void LogWindowShowsTheLogLinesInTheirColoursAndTheXClosesIt()
        {
            // The log window has no entry in the game: only the test scene's TestLog logs into it, so it is the root here.
            var testLog = typeof(Galletor.Hunter.M6Main).Assembly.GetType("Galletor.Test.TestLog.TestLog");
            // The global logger list is saved and restored in finally, since the TestLog scene
            // adds a window logger to it.
            var logs = Galletor.Framework.Log.MLogger.Logs;
            var old = Console.Out;
            // Console output from this scene is discarded; only the window contents are checked.
            Console.SetOut(new StringWriter());
            try
            {
                // Runs the TestLog scene as the root in its own player, separate from a
                // GameSession.
                var player = new UnityEngine.Player(testLog);
                player.Settle();
                // Each button logs at its own level; the window then lists the lines in white for
                // info and red for errors.
                player.Command("click GUI/info");
                player.Command("click GUI/error");
                string window = player.Command("dump GUI");
                // The window's header row carries minus, plus and x buttons, in that order.
                Assert.Contains("  UnityWindowLog\n    - Button\n    + Button\n    x Button\n", window);
                Assert.Contains("Label \"<color=white>info</color>\\n<color=red>error</color>\\n<color=red>error2</color>\\n\"", window);

                // Clicking x returns no output and removes the window from the GUI dump.
                Assert.Equal("", player.Command("click GUI/UnityWindowLog/x"));
                Assert.DoesNotContain("UnityWindowLog", player.Command("dump GUI"));
                Assert.DoesNotContain(Galletor.Framework.Log.MLogger.Logs, l => l.GetType().Name == "UnityWindowLog"); // the console log stays
                // Once the window is closed, exactly one logger remains in the list.
                Assert.Single(Galletor.Framework.Log.MLogger.Logs);
            }
            finally
            {
                Console.SetOut(old);
                Galletor.Framework.Log.MLogger.Logs = logs;
            }
        }

        [Fact]
        public void GuildButtonRecordsItsFirstVisitGuideOnTheServer()
        {
            Run(game =>
            {
                // Kept as a reference to the live server object, so the update made by the click
                // shows through it.
                var guide = game.Server.Player["init"]["guide"];
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FactionBtn"); game.Do("wait 2");
                Assert.Contains("SocietyView", game.Dump("M6Main/Canvas/SceneLayer"));
                // The first visit to the guild screen sets the guild guide flag on the server from
                // 0 to 1.
                Assert.Equal(1, (int)guide["sociaty_guide"]); // User.updateGuide: seen
            }, game => game.Server.Player["init"]["guide"]["sociaty_guide"] = 0); // the guild's guide not seen yet
        }

        [Fact]
        public void TipsDialogExplainsTheLeaderboardsOutbreakWithTheServersCount()
        {
            Run(game =>
            {
                // The leaderboard's challenge section carries an outbreak image whose click opens
                // the tips dialog.
                game.Do("click " + Hud + "Bottom/LeaderboardBtn"); game.Do("wait 2");
                game.Do("click M6Main/Canvas/SceneLayer/LeaderboardView/Center/Content/Challenge/Info/OutbreakImg"); game.Do("wait 1");
                string tips = game.Dump("M6Main/Canvas/DialogLayer/TipsDialog");
                Assert.Contains("潜力爆发</color> <color=#57F10B>120%</color>", tips);
                // The count shown comes from the outBreak value of 2 seeded before entry.
                Assert.Contains("当前爆发次数：<color=#57F10B>2次</color>", tips);
            }, game => game.Server.Player["arena"]["outBreak"] = 2);
        }
    }
}
