/*
 * Drives a GameSession through the activity, gift and guild screens with text commands: click,
 * wait, type and frames. Each test then checks both sides: the screen, as the text tree Dump
 * returns, and the server's player data under game.Server.Player. Each test makes its own session
 * and disposes it through using. OpenActivity is a helper that edits server data before the login,
 * enters the main screen and opens one activity tab. Assertions read the server's stored values
 * after each step, so each award is checked where the server keeps it.
 */
using Xunit;

namespace Hunter.Tests
{
    /// <summary>The seven-day login of the activity screen (Btn_Activity).</summary>
    [Collection("Player")]
    public class ActivityJobsTests
    {
        /// <summary>
        /// Dumped to read which day's intro the seven-day login view shows, and used as the root of
        /// its button paths.
        /// </summary>
        const string Seven = "M6Main/Canvas/SceneLayer/ActivityView/SevenLoginView";
        /// <summary>
        /// The layer where award, confirm and refusal dialogs appear; dumping it checks their
        /// texts.
        /// </summary>
        const string Dialogs = "M6Main/Canvas/DialogLayer";

        /// <summary>
        /// A new player starts at 10000 gold and 1000 diamonds, which the later asserts show.
        /// Receiving day 1 adds 100 gold and 10 diamonds, giving 10100 and 1010.
        /// </summary>
        [Fact]
        public void SevenDayLoginGivesTodaysAwardAndHoldsTomorrows()
        {
            using var game = new GameSession();
            game.EnterMainScreen();
            // Each click is followed by a one-second wait, so the screen's reply is in place
            // before the next dump or click.
            game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/ActivityBtn"); game.Do("wait 1");
            Assert.Contains("ItemIntro Text \"login 1\"", game.Dump(Seven));
            game.Do("click " + Seven + "/GetItemBtn"); game.Do("wait 1");
            var user = game.Server.Player["user"];
            Assert.Equal(10100, (long)user["gold"]);
            Assert.Equal(1010, (long)user["diamond"]);

            // day 2 isn't reached yet: the code answers "not yet" and asks nothing
            game.Do("click " + Seven + "/BtnList/2"); game.Do("wait 1");
            Assert.Contains("ItemIntro Text \"login 2\"", game.Dump(Seven));
            game.Do("click " + Seven + "/GetItemBtn"); game.Do("wait 1");
            // The refusal shows as a dialog text, and gold still at 10100 proves nothing was given
            // for day 2.
            Assert.Contains("主宰别着急，来日方长~~", game.Dump(Dialogs));
            Assert.Equal(10100, (long)user["gold"]);
        }

        [Fact]
        public void SevenDayLoginGivesTheChosenDay()
        {
            using var game = new GameSession();
            game.Server.Player["gifts"]["1"][1]["status"] = 1; // day 2 reached too, day 1 still to receive
            // The session enters the main screen only after the gift status is set, so the login's
            // data already holds day 2 as reached.
            game.EnterMainScreen();
            game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/ActivityBtn"); game.Do("wait 1");
            game.Do("click " + Seven + "/BtnList/1"); game.Do("wait 1");
            game.Do("click " + Seven + "/GetItemBtn"); game.Do("wait 1");
            Assert.Equal(10100, (long)game.Server.Player["user"]["gold"]); // day 1's 100, not day 2's 200
            // Status 2 marks an award as received: day 1 moved from 0 (still to receive) to 2. Day
            // 2 was left reached but not taken.
            Assert.Equal(2, (int)game.Server.Player["gifts"]["1"][0]["status"]);
        }

        /// <summary>
        /// Day 2 is today and day 1 was missed. Today's award is 100 gold and 5 diamonds (10100,
        /// 1005). The missed day is re-signed for 50 gold (10150).
        /// </summary>
        [Fact]
        public void MonthlySignInGivesTodaysAwardAndReSignsAMissedDay()
        {
            using var game = new GameSession();
            game.EnterMainScreen();
            string view = "M6Main/Canvas/SceneLayer/ActivityView/MonthDateLoginView";
            string days = view + "/WeekIconGrid";
            game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/ActivityBtn"); game.Do("wait 1");
            game.Do("click M6Main/Canvas/SceneLayer/ActivityView/MonthLoginBtn"); game.Do("wait 1");
            Assert.Contains("0 Text \"日\"", game.Dump(view + "/TopWeekText"));
            Assert.Contains("Choose", game.Dump(days + "/2")); // today, to receive
            var user = game.Server.Player["user"];

            game.Do("click " + days + "/2"); game.Do("wait 1");
            Assert.Equal(10100, (long)user["gold"]);
            Assert.Equal(1005, (long)user["diamond"]);
            Assert.Contains("HitText Text \"恭喜你！获得了\"", game.Dump(Dialogs + "/GetItemDialog"));
            Assert.Contains("2 Button (disabled)", game.Dump(days));
            // The award dialog is closed first, so the next click reaches the day grid and not the
            // dialog.
            game.Do("click " + Dialogs + "/GetItemDialog/OKBtn"); game.Do("wait 1");

            // day 1 was missed: one re-sign left, asked first, then given with its item
            game.Do("click " + days + "/1"); game.Do("wait 1");
            // The re-sign dialog shows the ×50 that reaches gold after the confirm.
            Assert.Contains("Text Text \"×50\"", game.Dump(Dialogs + "/LoginAddDialog"));
            game.Do("click " + Dialogs + "/LoginAddDialog/ItemTips/btns/useItem/ok_btn"); game.Do("wait 1");
            Assert.Equal(10150, (long)user["gold"]);
            // Gifts list "2" holds the monthly days; its first entry, day 1, reads 2 (received)
            // after the re-sign.
            Assert.Equal(2, (int)game.Server.Player["gifts"]["2"][0]["status"]);
            Assert.Contains("1 Button (disabled)", game.Dump(days));
        }

        [Fact]
        public void QuickGiftsListTheAwardsToReceiveAndGiveOne()
        {
            using var game = new GameSession();
            game.EnterMainScreen();
            game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/GO_Gift"); game.Do("wait 1");
            string grid = Dialogs + "/GiftInfoDialog/GiftItemGrid";
            string shown = game.Dump(grid);
            Assert.Contains("TitleText Text \"七日登录 第1天\"", shown);
            // The title is built from the current month, so the assertion holds whatever month the
            // test runs in.
            Assert.Contains($"TitleText Text \"每日签到 {System.DateTime.Now.Month}月2日\"", shown);

            // the first (seven-day login, day 1): received, it leaves the list, the month's stays
            game.Do("click " + grid + "/GiftItemInfo(Clone)/AwardButton"); game.Do("wait 1");
            Assert.Equal(10100, (long)game.Server.Player["user"]["gold"]);
            Assert.Equal(1010, (long)game.Server.Player["user"]["diamond"]);
            // Once received, the seven-day login's entry under quickGift "1" is removed and not
            // merely marked.
            Assert.Empty(game.Server.Player["quickGift"]["1"]);
            shown = game.Dump(grid);
            Assert.DoesNotContain("七日登录", shown);
            Assert.Contains("每日签到", shown);
        }

        const string Activity = "M6Main/Canvas/SceneLayer/ActivityView";

        /// <summary>
        /// The before hook runs on the new session ahead of EnterMainScreen, so changes to the
        /// server's player data reach the login. The caller owns the returned session and must
        /// dispose it.
        /// </summary>
        static GameSession OpenActivity(string tab, System.Action<GameSession> before = null)
        {
            var game = new GameSession();
            before?.Invoke(game);
            game.EnterMainScreen();
            game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/ActivityBtn"); game.Do("wait 1");
            // The tab is named by its button under the activity view, for example "RedBagBtn".
            game.Do("click " + Activity + "/" + tab); game.Do("wait 1");
            return game;
        }

        [Fact]
        public void ArtifactReturnGivesTheAwardOfTheArtifactsLevelOnce()
        {
            using var game = OpenActivity("ArtifactReturnBtn");
            string detail = Activity + "/ArtifactReturnView/Grid/ArtifactReturnDetail(Clone)";
            Assert.Contains("AdvanceText Text \"坐骑 进阶至\"", game.Dump(detail));
            game.Do("click " + detail + "/AwardBtn"); game.Do("wait 1");
            Assert.Contains("GetItemIcon(Clone)", game.Dump(Dialogs + "/GetItemDialog"));
            // The award is checked in the bag (item 20002), not only in the dialog.
            Assert.Contains(game.Server.Player["bag"]["bagInfo"], e => (int)e["itemId"] == 20002);
            game.Do("click " + Dialogs + "/GetItemDialog/OKBtn"); game.Do("wait 1");
            // After the OK the detail's button is disabled, and the server's entry for the level
            // reads status 1.
            Assert.Contains("AwardBtn Button (disabled)", game.Dump(detail));
            Assert.Equal(1, (int)game.Server.Player["artifactLv"]["list"][0]["status"]);
        }

        [Fact]
        public void DestinyChestTakesTwoCoinsADrawAndRefusesWithoutThem()
        {
            // the new player's two destiny coins (item 30301): one draw
            using var game = OpenActivity("DestinyChestBtn");
            string view = Activity + "/DestinyChestView";
            // The chest's grid shows seven item icons.
            Assert.Equal(7, System.Text.RegularExpressions.Regex.Matches(game.Dump(view + "/Grid"), "ItemIcon\\(Clone\\)").Count);
            // Ten draws need more than the player's two coins: a refusal dialog shows and the coin
            // stays in the bag.
            game.Do("click " + view + "/UseTenBtn"); game.Do("wait 1");
            Assert.Contains("命运币不足", game.Dump(Dialogs));
            Assert.Contains(game.Server.Player["bag"]["bagInfo"], e => (int)e["itemId"] == 30301);
            // The refusal dialog is closed so that the one-draw click reaches the view.
            game.Do("click " + Dialogs + "/ConfirmDialog/Button"); game.Do("wait 1");

            // One draw spends both coins, opens the award dialog and adds exactly one entry to the
            // destiny log.
            game.Do("click " + view + "/UseOneBtn"); game.Do("wait 1");
            Assert.DoesNotContain(game.Server.Player["bag"]["bagInfo"], e => (int)e["itemId"] == 30301);
            Assert.Contains("ShopChestAwardDialog", game.Dump(Dialogs));
            Assert.Single(game.Server.Player["destiny"]["logList"]);
        }

        [Fact]
        public void RedBagsSaveDiamondsGivenAtTheEndOnceAndARobbedBagPays()
        {
            using var game = OpenActivity("RedBagBtn");
            string panel = game.Dump(Activity + "/RedBagPanel/TopGrid");
            Assert.Contains("DiamondNum Text \"10钻石\"", panel);
            Assert.Contains("DiamondNum Text \"50钻石\"", panel);

            // the chat server announces the red bags: their dialog opens; robbing one pays its diamonds
            game.Server.Chat.Broadcast("chat_world", (int)T2PChat.Data.ChatMessageType.RedBagStart, string.Empty);
            // Two seconds gives the broadcast time to arrive and be handled in a frame before the
            // dialog is dumped.
            game.Do("wait 2");
            string dialog = Dialogs + "/RedPackctDlg";
            Assert.Contains("土豪玩家<color=#57F10B>Grey Fang</color>发了个大红包！", game.Dump(dialog));
            Assert.Contains("RedBagButton", game.Dump("M6Main/Canvas/HUDLayer/HUDLayer"));
            game.Do("click " + dialog + "/PackctGrid/PacketDetail(Clone)/RobRedPackctButton"); game.Do("frames 3");
            Assert.Contains("抢到 10 钻", game.Dump("M6Main/Canvas/TopMsgLayer"));
            // Robbing pays 10 diamonds, 1000 to 1010, and empties the server's list of bags to
            // rob.
            Assert.Equal(1010, (long)game.Server.Player["user"]["diamond"]);
            Assert.Empty(game.Server.Player["redbag"]["redbagList"]);
            game.Do("click " + dialog + "/CloseMask"); game.Do("wait 1"); // the dialog stops asking for the bags
            Assert.DoesNotContain("RedPackctDlg", game.Dump(Dialogs));

            // the saving days are over: the panel gives what was saved, once
            game.Server.Player["redbag"]["lastTime"] = 0;
            game.Do("click " + Activity + "/RedBagBtn"); game.Do("wait 1");
            // The saved 10, 20 and 50 add 80 to the 1010 held after the robbed bag, giving 1090.
            game.Do("click " + Activity + "/RedBagPanel/GetDiamondBtn"); game.Do("wait 1");
            Assert.Equal(1090, (long)game.Server.Player["user"]["diamond"]); // 10 + 20 + 50
            Assert.Contains("Content Text \"领取成功\"", game.Dump(Dialogs));
            game.Do("click " + Dialogs + "/ConfirmDialog/Button"); game.Do("wait 1");
            game.Do("click " + Activity + "/RedBagPanel/GetDiamondBtn"); game.Do("wait 1"); // greyed: asks nothing
            Assert.Equal(1090, (long)game.Server.Player["user"]["diamond"]);
        }

        [Fact]
        public void RebatesShowTheirTiersAndGiveAReachedOneOnce()
        {
            // 10 diamonds recharged: the first single-recharge tier is reached
            using var game = OpenActivity("SingleRebateBtn", g =>
            {
                // Both values are set in the before hook, so the login already carries the
                // recharge and the reached tier.
                g.Server.Player["user"]["recharge"] = 10;
                g.Server.Player["recharge"]["rechargeList"][0]["status"] = 1;
            });
            string grid = Activity + "/SingleRebateView/Grid";
            // Carriage returns are dropped so "RewardBtn Button\n" matches only an enabled button;
            // a disabled one reads "Button (disabled)".
            Assert.Contains("RewardBtn Button\n", game.Dump(grid + "/SingleRebateDetail(Clone)").Replace("\r", ""));
            int potions = 0;
            // Counts are summed over every bag entry of item 20001, so the before and after totals
            // compare even if the potions sit in several entries.
            foreach (var e in game.Server.Player["bag"]["bagInfo"]) { if ((int)e["itemId"] == 20001) potions += (int)e["num"]; }
            game.Do("click " + grid + "/SingleRebateDetail(Clone)/RewardBtn"); game.Do("wait 1");
            int now = 0;
            foreach (var e in game.Server.Player["bag"]["bagInfo"]) { if ((int)e["itemId"] == 20001) now += (int)e["num"]; }
            Assert.Equal(potions + 1, now);
            game.Do("click " + Dialogs + "/GetItemDialog/OKBtn"); game.Do("wait 1");
            Assert.DoesNotContain("RewardBtn Button\n", game.Dump(grid).Replace("\r", "")); // received: both tiers disabled
            // The tier's status goes from 1 (reached) to 2 (received).
            Assert.Equal(2, (int)game.Server.Player["recharge"]["rechargeList"][0]["status"]);

            // the consume rebate's tier (100 diamonds spent) isn't reached: shown, not to receive
            game.Do("click " + Activity + "/ConsumeRebateBtn"); game.Do("wait 1");
            string consume = game.Dump(Activity + "/ConsumeRebateView/Grid");
            Assert.Contains("RebateDetail(Clone)", consume);
            // The consume tier is listed, but its button is disabled.
            Assert.Contains("Button (disabled)", consume);
        }

        [Fact]
        public void RankActivityShowsTheRunningRaceAndItsAwards()
        {
            using var game = new GameSession();
            game.EnterMainScreen();
            // its button is on the combat screen, which needs the combat scene (not shipped): opened as that button does
            Galletor.Hunter.Framework.Dialog.DialogSystem.Instance.ShowRankActiviDlg(); game.Do("wait 1");
            string dialog = game.Dump(Dialogs + "/RankActiviDlg");
            Assert.Contains("TitleText Text \"冲级排行\"", dialog); // activity type 1: levels
            Assert.Contains("NumText Text \"×2\"", dialog); // the second places' two forge stones
            // The dialog shows three award icons.
            Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(dialog, "ItemIcon\\(Clone\\)").Count);
        }

        [Fact]
        public void GuildSignInDialogSignsTheDay()
        {
            using var game = new GameSession();
            var user = game.Server.Player["user"];
            user["lv"] = 30; user["viplv"] = 1; user["gold"] = 3000000; // may found a guild (a new member may sign the day)
            game.EnterMainScreen();
            string society = "M6Main/Canvas/SceneLayer/SocietyView/";
            game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/FactionBtn"); game.Do("wait 2");
            game.Do("click " + society + "SocietyBtns/CreateSocietyBtns/CreateBtn"); game.Do("wait 1");
            // The type command fills the guild name input before the create button is clicked.
            game.Do("type " + society + "CreateSociety/Input Hawks");
            game.Do("click " + society + "CreateSociety/CreateBtn"); game.Do("wait 1");
            // The creation is confirmed with a two-second wait, and the sign-in dialog then opens
            // on its own.
            game.Do("click " + Dialogs + "/ConfirmDialog/Button"); game.Do("wait 2");
            string sign = Dialogs + "/SocietySignDialog";
            Assert.Contains("已连续签到", game.Dump(sign));
            // Contribution is read before signing, so the check is a rise of 100 whatever the
            // starting value.
            long contribution = (long)user["contribution"];
            game.Do("click " + sign + "/SignBtn"); game.Do("wait 1");
            Assert.Equal(contribution + 100, (long)user["contribution"]);
            Assert.Contains("签到成功", game.Dump(Dialogs));
            // After a successful sign the dialog closes.
            Assert.DoesNotContain("SocietySignDialog", game.Dump(Dialogs));
        }
    }
}
