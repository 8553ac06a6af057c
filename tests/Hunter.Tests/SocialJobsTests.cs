/*
 * Exercises the game's social screens the way a player uses them: each test seeds the fake
 * server's player JSON, signs in with EnterMainScreen, drives the client with text commands
 * ("click", "type", "wait", "frames") addressed by hierarchy paths, then checks two things. One is
 * the text that Dump gives for a UI subtree; the other is the server-side JSON the actions
 * changed. The seeding must come before EnterMainScreen, because the client reads that state when
 * it signs in; later edits are used only to set up a following server check. Each test owns its
 * GameSession inside a using block, and the xUnit "Player" collection keeps these tests from
 * running in parallel with others in that collection.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>The social screens opened from the main screen's buttons, as a player uses them.</summary>
    [Collection("Player")]
    public class SocialJobsTests
    {
        /// <summary>
        /// Each prefix ends with '/' so a child path can be appended directly; where a test dumps
        /// the node itself, TrimEnd('/') strips that slash again.
        /// </summary>
        private const string Hud = "M6Main/Canvas/HUDLayer/HUDLayer/";
        private const string Scene = "M6Main/Canvas/SceneLayer/";
        private const string Dialogs = "M6Main/Canvas/DialogLayer/";

        /// <summary>
        /// Sums "num" over every bag row with the given itemId, so an item split across stacks is
        /// counted once in total (rows of 3 and 2 give 5), and an absent item gives 0.
        /// </summary>
        private static int bagNum(GameSession game, int itemId)
        {
            return game.Server.Player["bag"]["bagInfo"].Where(i => (int)i["itemId"] == itemId).Sum(i => (int)i["num"]);
        }

        /// <summary>The player leads the guild "Hawks" (Luna a member, two applicants waiting) before signing in.</summary>
        private static JObject leadAGuild(GameSession game)
        {
            // The cast keeps a reference to the live server list, so the Add below changes what
            // the client will load at sign-in.
            var guilds = (JArray)game.Server.Player["sociaties"];
            // DeepClone keeps the edits below off the original row at index 1; the new guild
            // inherits that row's other fields, including its need for applications.
            var hawks = (JObject)guilds[1].DeepClone(); // Silver Moon's row: Luna a member, applications needed
            // 10001 is the player's uid (it comes back as the manor team leader when the player
            // creates a team), and memberNum 2 counts the leader plus Luna; id 3 avoids the
            // existing guild ids 1 and 2.
            hawks["sociatyId"] = 3; hawks["name"] = "Hawks"; hawks["leader"] = 10001; hawks["memberNum"] = 2;
            guilds.Add(hawks);
            var user = game.Server.Player["user"];
            // The user's guild id and name must match the new row to make the player its member.
            // The 3,000,000 gold covers a 200,000 gold contribution, leaving the 2,800,000 the
            // contribution test expects.
            user["sociatyId"] = 3; user["sociatyName"] = "Hawks"; user["gold"] = 3000000;
            ((JArray)game.Server.Player["applyInfos"]).Add(new JObject { ["uid"] = "20004", ["name"] = "Drifter", ["lv"] = 5, ["career"] = 1, ["viplv"] = 0, ["sex"] = 1 });
            // The returned row is the one left in the server's list, so tests read it after their
            // clicks to see what the server changed.
            return hawks;
        }

        /// <summary>
        /// Reading the first mail and taking its attachments should add 500 gold and two of item
        /// 20001, then drop the mail from both the list and the server.
        /// </summary>
        [Fact]
        public void Mail_ListReadAndTakeTheAttachmentsIntoTheBag()
        {
            using (var game = new GameSession())
            {
                game.EnterMainScreen();
                // Every click that opens a screen is followed by a wait, so the next Dump sees the
                // loaded view rather than the previous one.
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/EmailBtn"); game.Do("wait 2");
                string list = game.Dump(Scene + "MailView");
                Assert.Contains("MailName Text \"Welcome, hunter\"", list);
                Assert.Contains("MailName Text \"Arena reward\"", list);
                Assert.Contains("MailNum Text \"2\"", list);

                // Gold and potion counts are captured before the claim, so the later checks are
                // relative to whatever the seeded player already holds.
                int gold = (int)game.Server.Player["user"]["gold"], potions = bagNum(game, 20001);
                // GetBtn on a mail row opens the detail dialog; the checks below show it is the
                // welcome mail's row that opens.
                game.Do("click " + Scene + "MailView/GridPanel/MailDetail(Clone)/GetBtn"); game.Do("wait 1");
                string read = game.Dump(Dialogs + "MailDetailDialog");
                Assert.Contains("InfoText Text \"A gift to start your hunt.\"", read);
                Assert.Contains("NumText Text \"×500\"", read);

                // Taking the award closes the dialog and removes the mail, so the count drops from
                // 2 to 1 and the welcome title disappears.
                game.Do("click " + Dialogs + "MailDetailDialog/AwardBtn"); game.Do("wait 2");
                list = game.Dump(Scene + "MailView");
                Assert.DoesNotContain("Welcome, hunter", list);
                Assert.Contains("MailNum Text \"1\"", list);
                // The whole dialog layer is dumped (prefix without its trailing slash) to prove
                // the detail dialog was closed, not just emptied.
                Assert.DoesNotContain("MailDetailDialog", game.Dump(Dialogs.TrimEnd('/')));
                Assert.Equal(gold + 500, (int)game.Server.Player["user"]["gold"]);
                // The dialog showed only the ×500 line, yet two potions of item 20001 are expected
                // too, so the attachment carries both.
                Assert.Equal(potions + 2, bagNum(game, 20001));
                // Single also fails if the claimed mail is still on the server alongside the other
                // one.
                Assert.Single(game.Server.Player["mails"]);
            }
        }

        /// <summary>
        /// The search dialog ignores an empty name; a typed name lists the matching player under
        /// his uid, and confirming sends a friend application stored on the server.
        /// </summary>
        [Fact]
        public void Friends_SearchByNameAndAskToBeFriends_AnEmptyNameSendsNothing()
        {
            using (var game = new GameSession())
            {
                game.EnterMainScreen();
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FriendsBtn"); game.Do("wait 2");
                // The friend count starts at 0 of a 50 cap for the seeded player.
                Assert.Contains("FriendNumText Text \"好友列表：<color=#57F10B>0/50</color>\"", game.Dump(Scene + "SocialView"));
                game.Do("click " + Scene + "SocialView/BottomGO/FriendsView(Clone)/SearchFriendBtn"); game.Do("wait 1");
                string search = Dialogs + "SearchUserDialog/";

                game.Do("click " + search + "SearchBtn"); game.Do("wait 1"); // empty name: the dialog returns, no request
                // Result rows carry "Lv." in their text, so its absence shows the empty search
                // listed nobody.
                Assert.DoesNotContain("Lv.", game.Dump(search + "NameGrid"));

                game.Do("type " + search + "InputNameField Grey Fang");
                game.Do("click " + search + "SearchBtn"); game.Do("wait 1");
                // The result row is named by the player's uid (20001), which is why the next click
                // addresses NameGrid/20001.
                Assert.Contains("20001 Text \"<color=#57F10B>Lv.12 Grey Fang</color>  <color=#E30BFD>【Iron Wolves】</color>\"", game.Dump(search + "NameGrid"));

                game.Do("click " + search + "NameGrid/20001"); game.Do("wait 1");
                game.Do("click " + Dialogs + "AffirmDialog/ItemTips/btns/useItem/ok_btn"); game.Do("wait 1");
                Assert.Contains("Content Text \"好友申请已发送\"", game.Dump(Dialogs + "ConfirmDialog"));
                // Single proves exactly one application exists, so the earlier empty search sent
                // none; the uid is stored as a string.
                Assert.Equal("20001", (string)game.Server.Player["friendApplies"].Single());
            }
        }

        /// <summary>
        /// Searching filters guilds by name; creating with an empty name only shows a prompt, while
        /// a typed name creates a one-member guild for 100 diamonds.
        /// </summary>
        [Fact]
        public void Guild_SearchThenCreateWithATypedName_AnEmptyNameIsAsked()
        {
            using (var game = new GameSession())
            {
                var user = game.Server.Player["user"]; user["lv"] = 30; user["viplv"] = 1; user["gold"] = 3000000; // the creation's conditions
                game.EnterMainScreen();
                string society = Scene + "SocietyView/";
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FactionBtn"); game.Do("wait 2");

                game.Do("click " + society + "SocietyBtns/CreateSocietyBtns/SearchBtn"); game.Do("wait 1");
                game.Do("type " + society + "SearchSociety/Input Wolves");
                game.Do("click " + society + "SearchSociety/SearchBtn"); game.Do("wait 1");
                string found = game.Dump(society + "SearchSociety/List");
                // "Wolves" matches Iron Wolves but not Silver Moon, so the search filters by name
                // rather than listing every guild.
                Assert.Contains("SocietyName Text \"[Iron Wolves]\"", found);
                Assert.DoesNotContain("Silver Moon", found);

                game.Do("click " + society + "SocietyBtns/CreateSocietyBtns/CreateBtn"); game.Do("wait 1");
                game.Do("click " + society + "CreateSociety/CreateBtn"); game.Do("wait 1");
                Assert.Contains("Content Text \"请输入公会名称\"", game.Dump(Dialogs + "ConfirmDialog"));
                game.Do("click " + Dialogs + "ConfirmDialog/Button");
                // user is a live reference to the server JSON, so 0 here means the empty-name
                // attempt created no guild.
                Assert.Equal(0, (int)user["sociatyId"]);

                // Diamonds are read after the refused attempt, so the 100 deducted below belongs
                // to the successful creation alone.
                int diamond = (int)user["diamond"];
                game.Do("type " + society + "CreateSociety/Input Hawks");
                game.Do("click " + society + "CreateSociety/CreateBtn"); game.Do("wait 1");
                Assert.Contains("Content Text \"创建成功\"", game.Dump(Dialogs + "ConfirmDialog"));
                game.Do("click " + Dialogs + "ConfirmDialog/Button"); game.Do("wait 2");
                string info = game.Dump(society + "SocietyMember");
                Assert.Contains("SocietyNameText Text \"Hawks\"", info);
                // A new guild holds just its creator, out of a cap of 100.
                Assert.Contains("MemberText Text \"1/100\"", info);
                Assert.Equal("Hawks", (string)user["sociatyName"]);
                Assert.Equal(diamond - 100, (int)user["diamond"]);
            }
        }
            /// <summary>
            /// The leaderboard opens on the challenge tab; buying an outbreak costs 10 diamonds and
            /// raises the server's outBreak to 1, and the total-list tab hides the challenge parts
            /// and pages its list.
            /// </summary>
            [Fact]
        public void Leaderboard_ChallengeTabThenTotalList_OutbreakCostsDiamonds()
        {
            using (var game = new GameSession())
            {
                game.EnterMainScreen();
                string board = Scene + "LeaderboardView/Center/";
                game.Do("click " + Hud + "Bottom/LeaderboardBtn"); game.Do("wait 2");
                string challenge = game.Dump(board + "Content");
                // Quotes inside a text value appear backslash-escaped in the dump, so the literal
                // spells each one as \\\"; the check ends before the closing quote, so any text
                // after </color> still matches.
                Assert.Contains("RankText Text \"当前排名：<color=\\\"#57f10b\\\">第3名</color>", challenge);
                Assert.Contains("TimeText Text \"今日剩余挑战次数: <color=\\\"#57f10b\\\">5/5</color>\"", challenge);
                Assert.Contains("Name Text \"Grey Fang\"", challenge);
                Assert.Contains("Level Text \"LV.8\"", challenge);
                // The challenge button is expected to exist on the opponent's row before any
                // cooldown is set.
                Assert.Contains("Btn_Challenge Button", challenge);

                var user = game.Server.Player["user"];
                // Diamonds are read just before the outbreak click so the 10 deducted can be
                // checked exactly.
                int diamond = (int)user["diamond"];
                game.Do("click " + board + "Content/Challenge/Btns/OutburstBtn"); game.Do("wait 1");
                Assert.Contains("OutbreakText Text \"X1\"", game.Dump(board + "Content/Challenge/Info"));
                Assert.Equal(diamond - 10, (int)user["diamond"]);
                Assert.Equal(1, (int)game.Server.Player["arena"]["outBreak"]);

                game.Do("click " + board + "SelectBar/TotalListBtn"); game.Do("wait 1");
                string total = game.Dump(board + "Content");
                // Neither the rank line nor the challenge button may remain in the content once
                // the total list is shown.
                Assert.DoesNotContain("RankText", total); // the challenge tab is hidden
                Assert.DoesNotContain("Btn_Challenge", total);
                Assert.Contains("Name Text \"Luna\"", total);
                Assert.Contains("Page Text \"1\"", total);
                game.Do("click " + board + "Content/TotalList/NextBtn"); game.Do("wait 1"); // the second page is empty: the first stays
                // Paging forward to an empty page is refused, so the page number stays at 1.
                Assert.Contains("Page Text \"1\"", game.Dump(board + "Content"));
            }
        }

        /// <summary>
        /// With a 600-second cooldown and only 5 diamonds, a challenge first asks to clear the
        /// cooldown for 10 diamonds, then asks to recharge, leaving both the cooldown and the
        /// diamonds unchanged.
        /// </summary>
        [Fact]
        public void Leaderboard_AChallengeInItsCooldownAsksToClearItForDiamonds()
        {
            using (var game = new GameSession())
            {
                var arena = game.Server.Player["arena"]; arena["cd"] = 600; // ten minutes before the next challenge
                var user = game.Server.Player["user"]; user["diamond"] = 5; // fewer than the 10 the clearing costs
                game.EnterMainScreen();
                string board = Scene + "LeaderboardView/Center/Content/Challenge/";
                game.Do("click " + Hud + "Bottom/LeaderboardBtn"); game.Do("wait 2");
                // Only the opening of the cooldown line is matched, since the remaining time
                // inside the red span keeps counting down.
                Assert.Contains("CDText Text \"挑战冷却时间：<color=red>", game.Dump(board + "Info/CDText"));

                game.Do("click " + board + "List/ItemList/ChallengeItem(Clone)/Btn_Challenge"); game.Do("wait 1");
                // A challenge during a cooldown does not start a fight; it opens this clearing
                // prompt instead.
                Assert.Contains("Content Text \"清除CD将消耗10钻石\"", game.Dump(Dialogs + "AffirmDialog"));
                game.Do("click " + Dialogs + "AffirmDialog/ItemTips/btns/useItem/ok_btn"); game.Do("wait 1");
                // Confirming with 5 of the 10 diamonds swaps the prompt for the recharge question
                // in the same dialog.
                Assert.Contains("Content Text \"您的钻石不足，是否需要进行充值？\"", game.Dump(Dialogs + "AffirmDialog"));
                Assert.Equal(600, (int)arena["cd"]);
                Assert.Equal(5, (int)user["diamond"]);
            }
        }

        /// <summary>
        /// Worshipping a ranked player pays 100 gold, disables that player's button and counts 1 of
        /// 10 for today; a second session seeded with ten worships is refused and adds nothing.
        /// </summary>
        [Fact]
        public void Worship_ARankedPlayerOnce_TenADayAtMost()
        {
            using (var game = new GameSession())
            {
                game.EnterMainScreen();
                string worship = Scene + "SocialView/BottomGO/WorshipView(Clone)/";
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FriendsBtn"); game.Do("wait 2");
                game.Do("click " + Scene + "SocialView/WorshipBtn"); game.Do("wait 2");
                string list = game.Dump(worship + "RankListGrid");
                Assert.Contains("UserInfo Text \"<color=#57F10B>LV12</color> Grey Fang\"", list);
                Assert.Contains("RankInfo Text \"<color=#57F10B>公会</color> <color=#E30BFD>Silver Moon</color>\"", list);

                int gold = (int)game.Server.Player["user"]["gold"];
                game.Do("click " + worship + "RankListGrid/WorshipRankDetail(Clone)/WorshipBtn"); game.Do("wait 1");
                string after = game.Dump(worship.TrimEnd('/'));
                // The count shown rises to 4 after this worship, so the seeded player had been
                // worshipped three times.
                Assert.Contains("Worship Text \"<color=#F8C888>被膜拜:</color><color=#57F10B>4次</color>\"", after);
                Assert.Contains("WorshipBtn Button (disabled)", after);
                Assert.Contains("WorshipTime Text \"今日膜拜次数：<color=#57F10B>1/10</color>\"", after);
                // The server records the worshipped uid in ranking.worship, one entry per worship.
                Assert.Equal(20001, (int)game.Server.Player["ranking"]["worship"].Single());
                Assert.Equal(gold + 100, (int)game.Server.Player["user"]["gold"]);
            }
            // A fresh session starts again from the seeded state, where the worship list is empty,
            // as the Single check in the first session requires.
            using (var game = new GameSession())
            {
                var done = (Newtonsoft.Json.Linq.JArray)game.Server.Player["ranking"]["worship"];
                // Ten uids other than the listed player's 20001 fill the day's limit, so the count
                // reads 10/10 without that player having been worshipped.
                for (int uid = 30001; uid <= 30010; uid++) done.Add(uid); // ten worships today already
                game.EnterMainScreen();
                string worship = Scene + "SocialView/BottomGO/WorshipView(Clone)/";
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FriendsBtn"); game.Do("wait 2");
                game.Do("click " + Scene + "SocialView/WorshipBtn"); game.Do("wait 2");
                // At the limit the count is drawn in a red colour instead of the usual green.
                Assert.Contains("WorshipTime Text \"今日膜拜次数：<color=#E41401>10/10</color>\"", game.Dump(worship + "WorshipTime"));
                game.Do("click " + worship + "RankListGrid/WorshipRankDetail(Clone)/WorshipBtn"); game.Do("wait 1");
                Assert.Contains("Content Text \"今日膜拜次数已用完\"", game.Dump(Dialogs + "ConfirmDialog"));
                // The refused click leaves exactly the ten seeded entries.
                Assert.Equal(10, game.Server.Player["ranking"]["worship"].Count());
            }
        }
            /// <summary>
            /// Silver Moon needs an application, so applying only marks it as applied; Iron Wolves
            /// needs none, so adding joins it at once.
            /// </summary>
            [Fact]
        public void Guild_ApplyToOneThatAsksForApplications_JoinOneThatDoesNot()
        {
            using (var game = new GameSession())
            {
                var user = game.Server.Player["user"]; user["lv"] = 30; // guilds take hunters from level 30
                game.EnterMainScreen();
                string society = Scene + "SocietyView/";
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FactionBtn"); game.Do("wait 2");
                game.Do("click " + society + "SocietyBtns/CreateSocietyBtns/SearchBtn"); game.Do("wait 1");
                game.Do("type " + society + "SearchSociety/Input Silver");
                game.Do("click " + society + "SearchSociety/SearchBtn"); game.Do("wait 1");
                // The search row says applications are needed, which decides that it shows
                // ApplyBtn rather than an add button.
                Assert.Contains("needApplyText Text \"需要申请\"", game.Dump(society + "SearchSociety/List"));
                game.Do("click " + society + "SearchSociety/List/SocietyDetail(Clone)/ApplyBtn"); game.Do("wait 1");
                Assert.Contains("Content Text \"确定申请加入公会【Silver Moon】吗？\"", game.Dump(Dialogs + "AffirmDialog"));
                game.Do("click " + Dialogs + "AffirmDialog/ItemTips/btns/useItem/ok_btn"); game.Do("wait 1");
                Assert.Contains("Content Text \"申请已发送\"", game.Dump(Dialogs + "ConfirmDialog"));
                game.Do("click " + Dialogs + "ConfirmDialog/Button");
                string applied = game.Dump(society + "SearchSociety/List");
                Assert.Contains("hasApplyBtn", applied);
                Assert.DoesNotContain("ApplyBtn Button", applied);
                // Index 1 of the seeded guild list is Silver Moon; isApply set to 1 is what turns
                // its button into the applied marker.
                Assert.Equal(1, (int)game.Server.Player["sociaties"][1]["isApply"]);
                Assert.Equal(0, (int)user["sociatyId"]); // not a member until the guild agrees

                game.Do("click " + society + "SocietyBtns/CreateSocietyBtns/ListBtn"); game.Do("wait 1");
                Assert.Contains("SocietyName Text \"[Iron Wolves]\"", game.Dump(society + "SocietyList/List"));
                // The add path goes through the same confirm dialog as applying, but ends in
                // membership instead of a pending application.
                game.Do("click " + society + "SocietyList/List/SocietyDetail(Clone)/AddBtn"); game.Do("wait 1"); // Iron Wolves: no application needed
                game.Do("click " + Dialogs + "AffirmDialog/ItemTips/btns/useItem/ok_btn"); game.Do("wait 2");
                string info = game.Dump(society + "SocietyMember");
                Assert.Contains("SocietyNameText Text \"Iron Wolves\"", info);
                Assert.Contains("Info_NoticeText Text \"Hunt together.\"", info);
                Assert.Contains("Name Text \"Grey Fang\"", info);
                // Joining sets the user's guild id to Iron Wolves' id, 1.
                Assert.Equal(1, (int)user["sociatyId"]);
            }
        }

        /// <summary>
        /// Signing in the guild pays 600 personal contribution; gold and item contributions then
        /// raise both the player's and the guild's totals, enough to level the guild up, and a
        /// contribution the player's gold can't cover is refused.
        /// </summary>
        [Fact]
        public void Guild_SignContributeAndLevelUp_TooLittleGoldIsRefused()
        {
            using (var game = new GameSession())
            {
                var hawks = leadAGuild(game);
                var user = game.Server.Player["user"];
                // With sign at 1 the sign dialog opens by itself when the guild screen is entered.
                user["sign"] = 1; // the guild's sign dialog opens while UserModel.canSign is false
                game.EnterMainScreen();
                string info = Scene + "SocietyView/SocietyInfo/";
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FactionBtn"); game.Do("wait 2");
                Assert.Contains("签到后可获得", game.Dump(Dialogs + "SocietySignDialog/TipsText"));
                game.Do("click " + Dialogs + "SocietySignDialog/SignBtn"); game.Do("wait 1");
                Assert.Contains("Content Text \"签到成功\"", game.Dump(Dialogs + "ConfirmDialog"));
                game.Do("click " + Dialogs + "ConfirmDialog/Button");
                // Signing resets sign to 0, so the dialog won't open again the same day.
                Assert.Equal(0, (int)user["sign"]); // signed for the day
                Assert.Equal(600, (int)user["contribution"]);

                game.Do("click " + Scene + "SocietyView/SocietyBtns/HasSocietyBtns/ManageBtn"); game.Do("wait 1");
                game.Do("click " + info + "Btn_GoldContribute"); game.Do("wait 1"); // 20w gold
                game.Do("click " + info + "Btn_ItemContribute"); game.Do("wait 1"); // one guild token
                string panel = game.Dump(info.TrimEnd('/'));
                // Personal contribution goes from 600 after signing to 602 after the two
                // contributions.
                Assert.Contains("SingleNowContri Text \"602\"", panel);
                Assert.Contains("Num Text \"Forge Stone <color=#57F10B>×2</color>\"", panel);
                // The gold contribution takes 200,000: 3,000,000 seeded by leadAGuild minus
                // 200,000 gives 2,800,000.
                Assert.Equal(2800000, (int)user["gold"]);
                Assert.Equal(2, bagNum(game, 39001));
                Assert.Equal(200000, (int)hawks["contribution_gold"]);
                // The guild's own total and its gold total are separate fields on the guild row,
                // and both are checked after the two clicks.
                Assert.Equal(102, (int)hawks["contribution"]);

                game.Do("click " + info + "Btn_SocietyLvUp"); game.Do("wait 1");
                string lvUp = game.Dump(Dialogs + "SocietyLvUpDlg");
                // The level-up dialog shows the guild's 102 against a requirement of 10, and Guild
                // Token II at 0 of 10 in red.
                Assert.Contains("ContributeText Text \"<color=#57F10B>102/10</color>\"", lvUp);
                Assert.Contains("Item2Text Text \"<color=#E30BFD>Guild Token II</color> <color=#E41401>0/10</color>\"", lvUp);
                game.Do("click " + Dialogs + "SocietyLvUpDlg/LvupBtn"); game.Do("wait 1");
                // After levelling, the info panel's description text is expected to show the new
                // level.
                Assert.Contains("LvUpDscText Text \"gulid 2\"", game.Dump(info + "LvUpDscText"));
                Assert.Equal(2, (int)hawks["level"]);

                // Gold is set straight on the server below the 200,000 a contribution takes, so
                // the next click is expected to fail.
                user["gold"] = 10000;
                // The refusal is read from the top message layer a few frames after the click,
                // rather than after a timed wait.
                game.Do("click " + info + "Btn_GoldContribute"); game.Do("frames 5");
                Assert.Contains("TopMsg Text \"not enough gold\"", game.Dump("M6Main/Canvas/TopMsgLayer"));
                Assert.Equal(10000, (int)user["gold"]);
                // The guild's gold total is 100 below the earlier 200,000 and the user's gold is
                // unchanged, so the refused click added nothing.
                Assert.Equal(200000 - 100, (int)hawks["contribution_gold"]);
            }
        }

        /// <summary>
        /// The guild list dialog shows ten guilds per page, so twelve guilds make two pages with
        /// two on the second.
        /// </summary>
        [Fact]
        public void Guild_ListOfGuildsShowsTenAPage()
        {
            using (var game = new GameSession())
            {
                leadAGuild(game);
                var guilds = (JArray)game.Server.Player["sociaties"];
                // Nine clones of the first guild with ids 4 to 12 join the three rows from
                // leadAGuild: 12 guilds, so 10 go on page one and 2 on page two.
                for (int id = 4; id <= 12; id++) { var row = (JObject)guilds[0].DeepClone(); row["sociatyId"] = id; row["name"] = "Guild " + id; guilds.Add(row); }
                game.EnterMainScreen();
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FactionBtn"); game.Do("wait 2");
                game.Do("click " + Scene + "SocietyView/SocietyBtns/HasSocietyBtns/ManageBtn"); game.Do("wait 1");
                game.Do("click " + Scene + "SocietyView/SocietyInfo/Btn_SocietyList"); game.Do("wait 1");
                // No wait follows the page turn; the next dump is expected to show the second page
                // at once.
                game.Do("click " + Dialogs + "SocietyListDialog/RightBtn");
                string page = game.Dump(Dialogs + "SocietyListDialog");
                Assert.Contains("PageText Text \"2/2\"", page);
                // Every listed guild contributes one "Name Text" entry, so counting them gives the
                // rows on the page: 12 − 10 = 2.
                Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(page, "Name Text").Count); // the 11th and 12th guilds only
            }
        }

        /// <summary>
        /// The leader agrees to the first applicant and refuses the second, then turns applications
        /// off and posts a recruiting message.
        /// </summary>
        [Fact]
        public void Guild_ApplicantsAgreedAndRefused_RecruitAndApplicationsOff()
        {
            using (var game = new GameSession())
            {
                var hawks = leadAGuild(game);
                game.EnterMainScreen();
                string apply = Dialogs + "ApplyListView/";
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FactionBtn"); game.Do("wait 2");
                game.Do("click " + Scene + "SocietyView/SocietyBtns/HasSocietyBtns/ManageBtn"); game.Do("wait 1");
                game.Do("click " + Scene + "SocietyView/SocietyInfo/Btn_ApplySociety"); game.Do("wait 1");
                string list = game.Dump(apply + "Grid");
                Assert.Contains("NameText Text \"Newcomer\"", list);
                Assert.Contains("NameText Text \"Drifter\"", list);

                // Agreeing to the first row (Newcomer) adds that player to the guild and removes
                // the row.
                game.Do("click " + apply + "Grid/ApplyDetail(Clone)/AgreeBtn"); game.Do("wait 1");
                Assert.Contains("Content Text \"Newcomer 加入了公会\"", game.Dump(Dialogs + "ConfirmDialog"));
                game.Do("click " + Dialogs + "ConfirmDialog/Button");
                // After Newcomer's row is gone the first row is Drifter's, so this refuses
                // Drifter.
                game.Do("click " + apply + "Grid/ApplyDetail(Clone)/RejectBtn"); game.Do("wait 1");
                Assert.DoesNotContain("ApplyDetail", game.Dump(apply + "Grid"));
                Assert.Empty(game.Server.Player["applyInfos"]);
                // members lists everyone except the leader: Luna (20002) plus Newcomer (20003),
                // while memberNum 3 counts the leader too.
                Assert.Equal(new[] { "20002", "20003" }, hawks["members"].Select(m => (string)m["uid"]));
                Assert.Equal(3, (int)hawks["memberNum"]);

                game.Do("click " + apply + "ApplyOpenBtn"); game.Do("wait 1");
                // The cloned row needed applications; this button switches needApply to 0.
                Assert.Equal(0, (int)hawks["needApply"]);

                game.Do("click " + apply + "RecruitBtn"); game.Do("wait 1");
                // The recruit dialog is pre-filled with the guild's level and name.
                Assert.Contains("Content Text \"Lv.1 公会【Hawks】招募成员，欢迎加入！\"", game.Dump(Dialogs + "InputDialog"));
                game.Do("click " + Dialogs + "InputDialog/Info/btns/useItem/ok_btn"); game.Do("wait 1");
                Assert.Contains("Content Text \"招募信息已发送\"", game.Dump(Dialogs + "ConfirmDialog"));
            }
        }

        /// <summary>
        /// The leader sorts members by office, edits the notice, promotes and then kicks Luna, and
        /// finally leaves the guild.
        /// </summary>
        [Fact]
        public void Guild_MembersNoticeOfficeKickAndQuit()
        {
            using (var game = new GameSession())
            {
                var hawks = leadAGuild(game);
                game.EnterMainScreen();
                string members = Scene + "SocietyView/SocietyMember/";
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FactionBtn"); game.Do("wait 2");
                // Column 5 sorts by office; clicked without a wait, the order is expected to
                // change at once, placing Luna's row before the leader's.
                game.Do("click " + members + "MiddlePanel/column/5"); // by office, reversed: Luna first
                string list = game.Dump(members + "Info_MiddleGrid");
                Assert.Contains("Post Text \"会长\"", list);
                Assert.True(list.IndexOf("Name Text \"Luna\"") < list.IndexOf("Post Text \"会长\""));
                // A guild with no notice shows a placeholder text until one is saved.
                Assert.Contains("Info_NoticeText Text \"暂无公告\"", game.Dump(members + "Info_NoticeText"));

                game.Do("click " + members + "Info_AlterBtn"); game.Do("wait 1");
                game.Do("type " + Dialogs + "InputDialog/Info/Input Hawks hunt at dawn");
                game.Do("click " + Dialogs + "InputDialog/Info/btns/useItem/ok_btn"); game.Do("wait 1");
                game.Do("click " + Dialogs + "ConfirmDialog/Button");
                Assert.Contains("Info_NoticeText Text \"Hawks hunt at dawn\"", game.Dump(members + "Info_NoticeText"));
                // The notice typed into the input dialog is saved on the guild row as well as
                // shown.
                Assert.Equal("Hawks hunt at dawn", (string)hawks["notice"]);

                game.Do("click " + members + "Info_MiddleGrid/MemberDetail(Clone)"); game.Do("wait 1");
                game.Do("click " + Dialogs + "MemberBtnList/UpPostBtn"); game.Do("wait 1");
                Assert.Contains("OfficeAfterTxt Text \"精英\"", game.Dump(Dialogs + "SocietyOfficeDlg"));
                game.Do("click " + Dialogs + "SocietyOfficeDlg/OKbtn"); game.Do("wait 1");
                Assert.Contains("Post Text \"精英\"", game.Dump(members + "Info_MiddleGrid"));
                // The elite list holds uids as numbers, while members holds them as strings.
                Assert.Equal(20002, (int)hawks["elite"].Single());

                game.Do("click " + members + "Info_MiddleGrid/MemberDetail(Clone)"); game.Do("wait 1");
                game.Do("click " + Dialogs + "MemberBtnList/KickBtn"); game.Do("wait 1");
                Assert.Contains("Content Text \"确定将 Luna 踢出公会吗？\"", game.Dump(Dialogs + "AffirmDialog"));
                game.Do("click " + Dialogs + "AffirmDialog/ItemTips/btns/useItem/ok_btn"); game.Do("wait 1");
                Assert.Contains("Content Text \"Luna 已被踢出公会\"", game.Dump(Dialogs + "ConfirmDialog"));
                game.Do("click " + Dialogs + "ConfirmDialog/Button"); game.Do("wait 1");
                // Kicking Luna leaves no one in members, and memberNum 1 is the leader alone.
                Assert.Empty(hawks["members"]);
                Assert.Equal(1, (int)hawks["memberNum"]);

                game.Do("click " + Scene + "SocietyView/SocietyBtns/HasSocietyBtns/ManageBtn"); game.Do("wait 1");
                game.Do("click " + Scene + "SocietyView/SocietyInfo/Btn_ExitSociety"); game.Do("wait 1");
                Assert.Contains("Content Text \"确定要退出公会吗？\"", game.Dump(Dialogs + "AffirmDialog"));
                game.Do("click " + Dialogs + "AffirmDialog/ItemTips/btns/useItem/ok_btn"); game.Do("wait 2");
                // Once the player has left, the guild buttons switch back to the create and search
                // set.
                Assert.Contains("CreateSocietyBtns", game.Dump(Scene + "SocietyView/SocietyBtns"));
                Assert.Equal(0, (int)game.Server.Player["user"]["sociatyId"]);
            }
        }
            /// <summary>
            /// The guild dungeon pages through floors, each showing its first clearer and reward;
            /// floor 2 is shown but can't be fought by a level 1 guild.
            /// </summary>
            [Fact]
        public void GuildDungeon_FloorsWithTheirFirstClearAndRewards_AHigherFloorNeedsAHigherGuild()
        {
            using (var game = new GameSession())
            {
                leadAGuild(game);
                game.EnterMainScreen();
                string sence = Scene + "SocietyView/SocietySence/";
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FactionBtn"); game.Do("wait 2");
                game.Do("click " + Scene + "SocietyView/SocietyBtns/HasSocietyBtns/DupBtn"); game.Do("wait 1");
                string floor = game.Dump(sence.TrimEnd('/'));
                Assert.Contains("TitleText Text \"第1层\"", floor);
                Assert.Contains("PassNameText Text \"Grey Fang\"", floor);
                Assert.Contains("NumText Text \"×100\"", floor);
                // The newline after "Button" ensures no " (disabled)" suffix follows, so floor 1
                // can be fought.
                Assert.Contains("BattleBtn Button\n", floor);

                game.Do("click " + sence + "RightBtn"); game.Do("wait 1");
                floor = game.Dump(sence.TrimEnd('/'));
                Assert.Contains("TitleText Text \"第2层\"", floor);
                // The floor can still be viewed; only the fight button is disabled.
                Assert.Contains("BattleBtn Button (disabled)", floor); // floor 2 needs a level 2 guild
                Assert.Contains("NumText Text \"×200\"", floor);
            }
        }

        /// <summary>
        /// Only the holding guild claims a manor's reward, and only once; the detail dialog also
        /// ranks the competing guilds and their team scores.
        /// </summary>
        [Fact]
        public void Manor_TheHoldersTakeItsRewardOnce_RanksAndTeamScores()
        {
            using (var game = new GameSession())
            {
                // The player joins Iron Wolves (id 1) by editing user fields directly, without
                // leadAGuild, since that guild holds the manor.
                var user = game.Server.Player["user"]; user["lv"] = 30; user["sociatyId"] = 1; user["sociatyName"] = "Iron Wolves";
                game.EnterMainScreen();
                string manor = Scene + "SocietyView/SocietyManor/", detail = Dialogs + "ManorDetailDialog/";
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FactionBtn"); game.Do("wait 2");
                game.Do("click " + Scene + "SocietyView/SocietyBtns/HasSocietyBtns/ManorBtn"); game.Do("wait 1");
                Assert.Contains("HoldText Text \"<color=#E30BFD>[Iron Wolves]</color>\"", game.Dump(manor + "ScrollGO"));
                game.Do("click " + manor + "ScrollGO/SocietyManorItem(Clone)"); game.Do("wait 1");
                string info = game.Dump(detail.TrimEnd('/'));
                Assert.Contains("SocietyName Text \"[Iron Wolves]\"", info);
                Assert.Contains("HoldTime Text \"2026-12-01\"", info);
                Assert.Contains("SocietyNameText Text \"Lv.1 [Silver Moon]\"", info);

                game.Do("click " + detail + "SocietyGrid/ManorDlgRankDetail(Clone)/DetailBtn"); game.Do("wait 1");
                // DetailBtn on a guild's rank row opens its team scores, led here by Grey Fang.
                Assert.Contains("LeaderText Text \"<color=#57F10B>LV12</color> Grey Fang", game.Dump(Dialogs + "ManorScoreDlg/Grid"));

                int gold = (int)user["gold"];
                game.Do("click " + detail + "UseBtn"); game.Do("wait 1");
                Assert.Contains("Text Text \"×100\"", game.Dump(Dialogs + "GetItemDialog"));
                Assert.Equal(gold + 100, (int)user["gold"]);
                // The claim is stored under claimed.manor, and Single proves it was stored once.
                Assert.Equal(1, (int)game.Server.Player["claimed"]["manor"].Single());

                // The detail dialog is opened again from the list before the second claim is
                // tried.
                game.Do("click " + manor + "ScrollGO/SocietyManorItem(Clone)"); game.Do("wait 1");
                game.Do("click " + detail + "UseBtn"); game.Do("frames 5");
                // A repeated claim is refused with a top message and pays nothing more.
                Assert.Contains("TopMsg Text \"already received\"", game.Dump("M6Main/Canvas/TopMsgLayer"));
                Assert.Equal(gold + 100, (int)user["gold"]);
            }
        }

        /// <summary>
        /// While the guild fight is on, the manor button leads to its teams; joining, leaving and
        /// creating a team each change the server's team data.
        /// </summary>
        [Fact]
        public void Manor_WhileTheFightIsOn_JoinATeamLeaveItAndCreateOne()
        {
            using (var game = new GameSession())
            {
                var user = game.Server.Player["user"]; user["lv"] = 30; user["sociatyId"] = 1; user["sociatyName"] = "Iron Wolves";
                // A window from 0 to a far-off end keeps the current time inside the fight, which
                // turns the manor's button into the way to its battle.
                game.Server.Player["init"]["gulidFight"] = new JObject { ["startTime"] = 0, ["endTime"] = 2000000000 }; // the fight is on
                game.EnterMainScreen();
                string manor = Scene + "SocietyView/SocietyManor/";
                game.Do("click " + Hud + "HUDTopBtns/TopGrid/FactionBtn"); game.Do("wait 2");
                game.Do("click " + Scene + "SocietyView/SocietyBtns/HasSocietyBtns/ManorBtn"); game.Do("wait 1");
                game.Do("click " + manor + "ScrollGO/SocietyManorItem(Clone)"); game.Do("wait 1");
                game.Do("click " + Dialogs + "ManorDetailDialog/UseBtn"); game.Do("wait 1"); // to the battle: the teams of this manor
                Assert.Contains("Txt_Name Text \"<color=#57F10B>Lv.12</color> Grey Fang\"", game.Dump(manor + "TeamListGO/TeamGrid"));

                game.Do("click " + manor + "TeamListGO/TeamGrid/ManorTeamItem(Clone)"); game.Do("wait 1");
                string team = game.Dump(manor + "MyTeamGO");
                Assert.Contains("NameText Text \"Grey Fang\"", team);
                Assert.Contains("NameText Text \"" + (string)user["name"] + "\"", team);
                // A member who isn't the team leader gets no start button.
                Assert.DoesNotContain("StartBattleBtn", team); // only the leader starts the match
                // Joining appends the player's uid 10001 after the leader's 20001 in the first
                // team's member list.
                Assert.Equal(new[] { 20001, 10001 }, game.Server.Player["manor"]["teams"][0]["members"].Select(m => (int)m));

                game.Do("click " + manor + "MyTeamGO/ExitTeamBtn"); game.Do("wait 1");
                Assert.Contains("CreateTeamBtn", game.Dump(manor + "TeamListGO"));
                // Leaving removes only the player, and the create button appears again.
                Assert.Equal(new[] { 20001 }, game.Server.Player["manor"]["teams"][0]["members"].Select(m => (int)m)); // out of the team
                game.Do("click " + manor + "TeamListGO/CreateTeamBtn"); game.Do("wait 1");
                game.Do("type " + Dialogs + "ManorTeamCreateDialog/Input_Power 1000");
                game.Do("click " + Dialogs + "ManorTeamCreateDialog/Btn_Create"); game.Do("wait 1");
                team = game.Dump(manor + "MyTeamGO");
                // The creator leads the new team, so the start button now shows.
                Assert.Contains("StartBattleBtn Button", team);
                Assert.Contains("SociatyInfoText Text \"[Iron Wolves]会长\"", team);
                var mine = game.Server.Player["manor"]["teamInfo"];
                // The power typed into the create dialog becomes the team's fightVal, and the
                // player's uid becomes teamLeader.
                Assert.Equal(1000, (int)mine["fightVal"]);
                Assert.Equal(10001, (int)mine["teamLeader"]);
            }
        }
    }
}
