/*
 * Drives login, account and channel sign-in from the login screen to the main screen and back,
 * using the player's click, type and wait commands and checking both the dumped UI and the
 * server's data. Each test opens its own GameSession, sometimes built for a given platform label
 * or channel, and a few alter the server's data or call Server.Handle directly to put the server
 * into a state (another sign-in, an ended session, maintenance, a newer version) that the next
 * client request will hit. The status cases all run the same way: a request from the HUD gets the
 * status, a ConfirmDialog explains it, and its button returns to LoginView. OpenMonthCalendar
 * builds the session the re-sign dialog tests share and leaves its disposal to the caller.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Galletor.Hunter.Model.Systemsetting;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>
    /// Login, loading and account jobs, each from M6Main through the player's commands against the
    /// stand-in servers: server list and login screen, account login to the main screen, a new player's nickname and
    /// opening story, log out and the status handlers (maintenance, a newer version), channel sign-in (the configured one,
    /// its logout, Tencent's QQ/WeChat buttons, the other Plat_ANDROID_* branches, AnySDK), the notice, and the month
    /// calendar's re-sign dialog (LoginAddDialog).
    /// </summary>
    [Collection("Player")]
    public class LoginJobsTests
    {
        /// <summary>
        /// Path of the login view, shared with GameSession so the two agree on where the login
        /// screen lives.
        /// </summary>
        private const string Login = GameSession.Login;
        private const string Hud = "M6Main/Canvas/HUDLayer/HUDLayer";
        private const string Dialogs = "M6Main/Canvas/DialogLayer";

        [Fact]
        public void ServerListIsShownAndTheChosenServerIsShown()
        {
            using (var game = new GameSession())
            {
                // The default server shown before any choice is the first in the list.
                Assert.Contains("Text \"1区 Local 1\"", game.Dump(Login + "/Panel/Server"));
                game.Do("click " + Login + "/Panel/Server");
                string list = game.Dump(Login + "/ChooseSeverPanel");
                Assert.Contains("1 Text \"1区 Local 1\" Button", list);
                Assert.Contains("2 Text \"2区 Local 2\" Button", list);
                // Choosing a server replaces the shown name and closes the choose panel.
                game.Do("click " + Login + "/ChooseSeverPanel/AllServerList/2");
                Assert.Contains("Text \"2区 Local 2\"", game.Dump(Login + "/Panel/Server"));
                Assert.DoesNotContain("ChooseSeverPanel", game.Dump(Login));
            }
        }

        [Fact]
        public void AccountLoginKeepsIdAndPasswordAndReachesTheMainScreen()
        {
            using (var game = new GameSession())
            {
                // No account typed: refused on the client, nothing sent.
                game.Do("click " + Login + "/Panel/Button");
                Assert.Contains("TipsText Text \"账号或密码不能为空\"", game.Dump(Dialogs));
                Assert.Null(game.Server.Data["accounts"][""]);
                Assert.Contains("LoginView", game.Dump("M6Main/Canvas/SceneLayer"));
                game.Do("click " + Dialogs + "/Mask"); // the tip closes on a click beside it
                Assert.DoesNotContain("TipsDialog", game.Dump(Dialogs));

                // A known account with the wrong password gets the server's message and stays on
                // the login view.
                game.LogIn("test", "wrong");
                Assert.Contains("Text \"wrong password\"", game.Dump(Dialogs));
                Assert.Contains("LoginView", game.Dump("M6Main/Canvas/SceneLayer"));

                game.EnterMainScreen();
                string hud = game.Dump(Hud);
                Assert.Contains("PakageBtn Button", hud);
                Assert.Contains("Txt_Coin Text \"10000\"", hud);
                Assert.Contains("Txt_PlayerName Text \"" + (string)game.Server.Player["user"]["name"] + "\"", hud);
                // Reaching the main screen records server 1 as the last login server and keeps the
                // typed id and password in SystemSettingModel.
                Assert.Equal(1, (int)game.Server.Data["lastLoginServerId"]);
                Assert.Equal("test", SystemSettingModel.Instance.lastId);
                Assert.Equal("test", SystemSettingModel.Instance.lastPwd);
            }
        }

        [Fact]
        public void NewAccountCreatesItsNicknameThenSeesTheOpeningStory()
        {
            using (var game = new GameSession())
            {
                // Logging in with an unknown id creates the account on the server with the typed
                // password, then asks for a nickname.
                game.LogIn("newbie", "pw9");
                Assert.Equal("pw9", (string)game.Server.Data["accounts"]["newbie"]["password"]);
                Assert.Contains("btn_create Button", game.Dump("M6Main/Canvas/SceneLayer/CreateNickView"));
                game.Do("type M6Main/Canvas/SceneLayer/CreateNickView/input_name Hunter7");
                game.Do("click M6Main/Canvas/SceneLayer/CreateNickView/btn_create");
                // The opening story types itself out (16 s) before the game starts; a click shows all of it at once.
                game.Do("wait 5");
                string opening = game.Dump(Dialogs + "/OpeningDialog");
                Assert.Contains("Text_Words Text \"来自烈焰地狱的大魔王", opening);
                Assert.DoesNotContain("这一时刻终将来临……", opening);
                Assert.DoesNotContain("PakageBtn", game.Dump("M6Main/Canvas/HUDLayer"));
                // A click on the mask completes the text at once, including its last line.
                game.Do("click " + Dialogs + "/Mask");
                Assert.Contains("这一时刻终将来临……\"", game.Dump(Dialogs + "/OpeningDialog"));
                game.Do("wait 4"); // shown 3 s more, then it fades out and the game starts
                Assert.DoesNotContain("OpeningDialog", game.Dump(Dialogs));
                // The player command waits without the session's own handling, leaving time for
                // the main screen to load before the name is read.
                game.Player.Command("wait 5");
                Assert.Contains("Txt_PlayerName Text \"Hunter7\"", game.Dump(Hud));
                Assert.Equal("Hunter7", (string)game.Server.Player["user"]["name"]);
            }
        }

        [Fact]
        public void LogoutFromTheVipDialogReturnsToLogin()
        {
            using (var game = new GameSession())
            {
                game.EnterMainScreen();
                game.Do("click " + Hud + "/Btn_Head");
                game.Do("wait 1");
                game.Do("click " + Dialogs + "/VIPView/LogoutBtn");
                game.Do("wait 1");
                Assert.Contains("LoginView", game.Dump("M6Main/Canvas/SceneLayer"));
                Assert.DoesNotContain("PakageBtn", game.Dump("M6Main/Canvas/HUDLayer"));
                // A request made after logout gets code 1, showing the server ended the session.
                Assert.Equal(1, (int)game.Server.Handle("Package.getBag", new Dictionary<string, string>())["code"]); // session ended
            }
        }

        [Fact]
        public void StatusCodesOfTheServerAreHandled()
        {
            using (var game = new GameSession())
            {
                game.EnterMainScreen();

                // 2 the same account signed in elsewhere: SameIdLogin asks, then back to login.
                game.Server.Handle("Index.login", new Dictionary<string, string> { ["pname"] = "test", ["password"] = "test", ["ServerId"] = "1" });
                game.Do("click " + Hud + "/HUDTopBtns/TopGrid/EmailBtn");
                game.Do("wait 1");
                Assert.Contains("Content Text \"您的账号已在其他设备登录\"", game.Dump(Dialogs));
                game.Do("click " + Dialogs + "/ConfirmDialog/Button");
                game.Do("wait 1");
                Assert.Contains("LoginView", game.Dump("M6Main/Canvas/SceneLayer"));

                // 1 session expired: SessionExpired asks, then back to login.
                game.LogIn("test", "test");
                // The wait lets the main screen finish loading before the server ends the session
                // with Index.logout, so the next request gets status 1.
                game.Do("wait 15");
                game.Server.Handle("Index.logout", new Dictionary<string, string>());
                game.Do("click " + Hud + "/HUDTopBtns/TopGrid/EmailBtn");
                game.Do("wait 1");
                Assert.Contains("Content Text \"登录已失效，请重新登录\"", game.Dump(Dialogs));
                game.Do("click " + Dialogs + "/ConfirmDialog/Button");
                game.Do("wait 1");
                Assert.Contains("LoginView", game.Dump("M6Main/Canvas/SceneLayer"));
            }
        }

        [Fact]
        public void MaintenanceAsksThenReturnsToTheStart()
        {
            using (var game = new GameSession())
            {
                // Status 2 on the first server makes login answer 888, the maintenance notice;
                // after it the client holds no Puinfo.
                game.Server.Data["servers"][0]["status"] = 2; // 888: ServerIsUnderMaintenance asks, then back to login
                game.LogIn("test", "test");
                Assert.Contains("Content Text \"服务器正在维护，请稍后再进入游戏\"", game.Dump(Dialogs));
                game.Do("click " + Dialogs + "/ConfirmDialog/Button");
                game.Do("wait 1");
                Assert.Contains("LoginView", game.Dump("M6Main/Canvas/SceneLayer"));
                Assert.Null(Galletor.Hunter.Model.Login.LoginModel.Instance.Puinfo);
            }
        }

        [Fact]
        public void ANewerVersionOfTheServerAsksForTheUpdateThenReturnsToTheStart()
        {
            using (var game = new GameSession())
            {
                game.EnterMainScreen(); // the server's version (its data file's) is the app's: nothing asked
                Assert.DoesNotContain("ConfirmDialog", game.Dump(Dialogs));
                // Any server version newer than the app's makes the next request return the update
                // notice, which leads back to login.
                game.Server.Data["version"] = "1.0.1.0"; // newer than UpgradeConfig.AppVersion 1.0.0.2
                game.Do("click " + Hud + "/HUDTopBtns/TopGrid/EmailBtn");
                game.Do("wait 1");
                Assert.Contains("Content Text \"发现新版本，请更新后再进入游戏\"", game.Dump(Dialogs));
                game.Do("click " + Dialogs + "/ConfirmDialog/Button");
                game.Do("wait 1");
                Assert.Contains("LoginView", game.Dump("M6Main/Canvas/SceneLayer"));
                Assert.DoesNotContain("PakageBtn", game.Dump("M6Main/Canvas/HUDLayer"));
            }
        }

        [Fact]
        public void ChannelLogoutAndSameIdReturnToTheLoginScreen()
        {
            // The channel session signs in through the SDK instead of the account panel.
            using (var game = new GameSession(channel: true))
            {
                game.Do("click " + Login + "/Panel/Button"); // the SDK signs in its local user
                game.Do("wait 1");
                // The second click enters the game with the SDK's user, which is new and so goes
                // to nickname creation.
                game.Do("click " + Login + "/Panel/Button");
                game.Do("wait 1");
                game.Do("click M6Main/Canvas/SceneLayer/CreateNickView/btn_create");
                game.SkipOpening();
                game.Player.Command("wait 5");
                game.Do("click " + Hud + "/Btn_Head");
                game.Do("wait 1");
                game.Do("click " + Dialogs + "/VIPView/LogoutBtn"); // the SDK's logout callback: back to login, no dialog left
                game.Do("wait 1");
                Assert.Contains("LoginView", game.Dump("M6Main/Canvas/SceneLayer"));
                // The trimmed dump being only the layer's own name proves no dialog is left open.
                Assert.Equal("DialogLayer", game.Dump(Dialogs).Trim());
                Assert.DoesNotContain("PakageBtn", game.Dump("M6Main/Canvas/HUDLayer"));

                game.Do("click " + Login + "/Panel/Button"); // signed in again by the SDK: enter (the tables load from the cache)
                // The wait lets the main screen load before a second platform sign-in of the same
                // user on the server makes the next request answer with the same-id status.
                game.Do("wait 15");
                game.Server.Handle("Index.loginByPlatUid", new Dictionary<string, string> { ["plat"] = "PLATFORM_YIJIE", ["platUid"] = "10001" });
                game.Do("click " + Hud + "/HUDTopBtns/TopGrid/EmailBtn");
                game.Do("wait 1");
                game.Do("click " + Dialogs + "/ConfirmDialog/Button"); // "您的账号已在其他设备登录"
                game.Do("wait 1");
                Assert.Contains("LoginView", game.Dump("M6Main/Canvas/SceneLayer"));
            }
        }

        [Fact]
        public void AnySdkSignInEntersTheGame()
        {
            // The AnySDK build's first click signs in and fills the name field; the second enters,
            // reaching nickname creation for the new user.
            using (var game = new GameSession(platform: "ANDROID_ANYSDK"))
            {
                game.Do("click " + Login + "/Panel/Button"); // AnySDK's puinfo, then Index.stat opens its session
                game.Do("wait 1");
                Assert.Contains("NameInput InputField \"local\"", game.Dump(Login + "/Panel"));
                game.Do("click " + Login + "/Panel/Button");
                game.Do("wait 1");
                Assert.Contains("btn_create Button", game.Dump("M6Main/Canvas/SceneLayer/CreateNickView"));
            }
        }

        [Fact]
        public void NoticeButtonShowsTheServersNoticeAndCloses()
        {
            using (var game = new GameSession())
            {
                game.Do("click " + Login + "/NoticeButton");
                game.Do("wait 1");
                string notice = game.Dump(Dialogs + "/NoticeDialog");
                // Title, content and date are read from the server's notice data, so the dialog
                // must show them unchanged.
                Assert.Contains("TitleText Text \"" + (string)game.Server.Data["notice"]["title"] + "\"", notice);
                Assert.Contains("content Text \"" + (string)game.Server.Data["notice"]["content"] + "\"", notice);
                Assert.Contains("EndText Text \"" + (string)game.Server.Data["notice"]["date"] + "\"", notice);
                game.Do("click " + Dialogs + "/NoticeDialog/BG/CloseBtn");
                Assert.DoesNotContain("NoticeDialog", game.Dump(Dialogs));
            }
        }

        [Fact]
        public void TencentQqAndWeChatButtonsSignInAndEnterTheGame()
        {
            // The ANDROID_TENGXUN build shows QQButton and WXButton and no name field.
            using (var game = new GameSession(platform: "ANDROID_TENGXUN"))
            {
                // The Tencent build hides the account panel: QQ and WeChat are the way in.
                string login = game.Dump(Login);
                Assert.Contains("QQButton Button", login);
                Assert.Contains("WXButton Button", login);
                Assert.DoesNotContain("NameInput", login);
                game.Do("click " + Login + "/QQButton"); // SDK sign-in (QQ), loginByPlatUid, then the chosen server
                game.Do("wait 1");
                // The account created by the QQ sign-in is keyed ANDROID_TENGXUN:10001, and its
                // puid must be the one the client holds.
                Assert.Equal((string)game.Server.Data["accounts"]["ANDROID_TENGXUN:10001"]["puid"],
                    Galletor.Hunter.Model.Login.LoginModel.Instance.Puinfo.puid.ToString());
                game.Do("click M6Main/Canvas/SceneLayer/CreateNickView/btn_create");
                game.SkipOpening();
                game.Player.Command("wait 5");
                Assert.Contains("Txt_PlayerName Text \"" + (string)game.Server.Player["user"]["name"] + "\"", game.Dump(Hud));
            }
            // A fresh session for the second button, as the first has already entered the game.
            using (var game = new GameSession(platform: "ANDROID_TENGXUN"))
            {
                game.Do("click " + Login + "/WXButton"); // WeChat signs in as the Tencent passport channel
                game.Do("wait 1");
                // WXButton signs in under a separate ANDROID_TENGXUN_PASSPORT account key.
                Assert.NotNull(game.Server.Data["accounts"]["ANDROID_TENGXUN_PASSPORT:10001"]);
                Assert.Contains("CreateNickView", game.Dump("M6Main/Canvas/SceneLayer"));
            }
        }

        [Fact]
        public void EachChannelBranchSignsInItsLocalUser()
        {
            // build label (UpgradeConfig.PlatForm/PlatFormSdkLabel) -> name shown after the SDK sign-in, account of the channel (its start)
            var branches = new Dictionary<string, string[]>
            {
                ["ANDROID_YIJIE"] = new[] { "local10001", "PLATFORM_YIJIE:10001" }, // the configured one
                ["ANDROID_QIHOO"] = new[] { "360用户", "PLATFORM_360CHENGLONG:10001" },
                ["ANDROID_456"] = new[] { "456用户local", "ANDROID_MoHe:10001" },
                ["ANDROID_HUAWEI"] = new[] { "local", "ANDROID_HUAWEI:10001" },
                ["ANDROID_LENOVO"] = new[] { "联想用户", "ANDROID_LENOVO:10001" },
                ["ANDROID_BAIDUGAME"] = new[] { "百度用户10001", "ANDROID_BAIDU:10001" },
                ["ANDROID_AMIGO"] = new[] { "金立用户", "ANDROID_AMIGO:10001" },
                ["ANDROID_DM"] = new[] { "DM用户local", "ANDROID_DM:local" },
                ["ANDROID_VIVO"] = new[] { "local", "ANDROID_VIVO:10001" },
                ["ANDROID_UCGAME"] = new[] { "UC用户", "ANDROID_UCGAME:10001" },
                ["ANDROID_OPPO"] = new[] { "local", "ANDROID_OPPO:10001" },
                ["ANDROID_QIANBAO"] = new[] { "10001", "SPP:v" }, // the SDK is handed the account service's (visitor) session
                ["ANDROID_THARN"] = new[] { "local", "ANDROID_THARN:10001" },
                ["ANDROID_XIAOMI"] = new[] { "local", "ANDROID_XIAOMI:10001" },
            };
            // Each branch runs in its own session, so one platform's sign-in cannot leak into the
            // next.
            foreach (var branch in branches)
            {
                using (var game = new GameSession(platform: branch.Key))
                {
                    // Every channel build hides the password field.
                    Assert.DoesNotContain("PwdInput", game.Dump(Login + "/Panel"));
                    game.Do("click " + Login + "/Panel/Button");
                    game.Do("wait 1");
                    Assert.Contains("NameInput InputField \"" + branch.Value[0] + "\"", game.Dump(Login + "/Panel"));
                    string puid = Galletor.Hunter.Model.Login.LoginModel.Instance.Puinfo.puid.ToString();
                    // Finds the single server account whose puid matches the client's Puinfo and
                    // checks its key begins with the branch's expected channel prefix; Single also
                    // fails if two accounts share that puid.
                    Assert.StartsWith(branch.Value[1], ((JObject)game.Server.Data["accounts"]).Properties().Single(a => (string)a.Value["puid"] == puid).Name);
                    game.Do("click " + Login + "/Panel/Button");
                    game.Do("wait 1");
                    Assert.Contains("btn_create Button", game.Dump("M6Main/Canvas/SceneLayer/CreateNickView"));
                }
            }
        }

        [Fact]
        public void LoginAddDialogCancelTakesNothingAndAFullBagIsAskedForRoom()
        {
            // The month calendar's missed day 1 (one re-sign left) asks LoginAddDialog first (its OK: ActivityJobsTests).
            const string day1 = "M6Main/Canvas/SceneLayer/ActivityView/MonthDateLoginView/WeekIconGrid/1";
            // The re-sign dialog's buttons, shared by the cancel and OK cases.
            const string buttons = Dialogs + "/LoginAddDialog/ItemTips/btns/useItem/";
            // Bag left with room: cancel is checked here, since OK is covered elsewhere.
            using (var game = OpenMonthCalendar(bagFull: false))
            {
                game.Do("click " + day1);
                // The day's rewards list three entries, shown as ×50, ×5 and X1.
                string items = game.Dump(Dialogs + "/LoginAddDialog/ItemTips/ItemList"); // what the day gives
                Assert.Contains("Text Text \"×50\"", items);
                Assert.Contains("Text Text \"×5\"", items);
                Assert.Contains("Text Text \"X1\"", items);
                game.Do("click " + buttons + "cancel_btn"); // cancel: closed, nothing taken, the day still to re-sign
                Assert.DoesNotContain("LoginAddDialog", game.Dump(Dialogs));
                // Status 3 of the first entry of gift group 2 is left as it was, so the day is
                // still unsigned, and gold stays 10000.
                Assert.Equal(3, (int)game.Server.Player["gifts"]["2"][0]["status"]);
                Assert.Equal(10000, (long)game.Server.Player["user"]["gold"]);
                // Clicking the day again reopens the dialog with its OK button, showing cancel did
                // not use the re-sign.
                game.Do("click " + day1);
                Assert.Contains("ok_btn Button", game.Dump(Dialogs + "/LoginAddDialog"));
            }
            // A second session whose bag has no slots, to check the full-bag branch of OK.
            using (var game = OpenMonthCalendar(bagFull: true))
            {
                // no room in the bag for the day's item: OK asks for room and sends nothing
                game.Do("click " + day1);
                // OK is refused on the client: it closes the dialog, shows the full-bag notice and
                // leaves the gift status 3.
                game.Do("click " + buttons + "ok_btn");
                Assert.Contains("Content Text \"背包已满，请先清理背包\"", game.Dump(Dialogs + "/ConfirmDialog"));
                Assert.DoesNotContain("LoginAddDialog", game.Dump(Dialogs));
                Assert.Equal(3, (int)game.Server.Player["gifts"]["2"][0]["status"]);
            }
        }

        /// <summary>
        /// Starts a session, optionally with zero bag slots set before login so the bag counts as
        /// full, and opens the month login calendar from the activity view; the caller must dispose
        /// the returned session.
        /// </summary>
        private static GameSession OpenMonthCalendar(bool bagFull)
        {
            var game = new GameSession();
            if (bagFull) { game.Server.Data["player"]["bag"]["slot"] = 0; }
            game.EnterMainScreen();
            game.Do("click " + Hud + "/HUDTopBtns/TopGrid/ActivityBtn");
            game.Do("click M6Main/Canvas/SceneLayer/ActivityView/MonthLoginBtn");
            return game;
        }
    }
}
