using Galletor.Hunter.Controller.CombatUI;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>
    /// Fights and adventures, played from the main screen. The combat scene (scene 1 of the build: map,
    /// combat HUD, log player) is not shipped, so the fights' playback does not run; the adventure screens do.
    /// </summary>
    [Collection("Player")]
    public class FightsJobsTests
    {
        const string Adventure = "M6Main/Canvas/SceneLayer/AdventureView";

        const string Dialogs = "M6Main/Canvas/DialogLayer";

        /// <param name="player">the stand-in server's player state to set before the login (path, value)</param>
        private static GameSession enterMainScreen(params (string path, object value)[] player)
        {
            var game = new GameSession();
            foreach (var (path, value) in player)
            {
                game.Server.Player.SelectToken(path).Replace(Newtonsoft.Json.Linq.JToken.FromObject(value));
            }
            game.EnterMainScreen();
            // a fight of an earlier session stopped where the combat scene was needed: the controller is one per process
            CombatUIController.Instance.CurCombatType = CombatType.Normal;
            return game;
        }

        [Fact]
        public void TowerShowsTheFloorAndItsRankingAndAChallengeClimbsAFloor()
        {
            using (var game = enterMainScreen())
            {
                game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/AdventureBtn");
                Assert.Contains("龙穴", game.Dump(Adventure + "/SBar"));

                game.Do("click " + Adventure + "/SBar/Tower");
                string tower = game.Dump(Adventure + "/TowerView");
                Assert.Contains("Txt_Title Text \"深渊宝藏 第1层\"", tower);
                Assert.Contains("Grey Fang</color>", tower);
                Assert.Contains("<color=#4FDD09>待定</color>", tower); // a third place nobody holds
                Assert.Equal(1, (int)game.Server.Player["tower"]["currTowerId"]);

                game.Do("click " + Adventure + "/TowerView/Btn_Challenge"); // the jump dialog counts down from 3 s, then fights
                game.Do("wait 1.2");
                Assert.Contains("秒后跳转", game.Dump("M6Main/Canvas/DialogLayer/CombatJumpDialog")); // still counting after a second
                game.Do("wait 10");
                Assert.Equal(2, (int)game.Server.Player["tower"]["currTowerId"]);
            }
        }

        [Fact]
        public void EndlessShowsTheCurrentFloorsMonsterAndAFightGoesUpAFloor()
        {
            using (var game = enterMainScreen(("unlimited.remainNum", 0)))
            {
                game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/AdventureBtn");
                game.Do("click " + Adventure + "/SBar/Endless");
                string endless = game.Dump(Adventure + "/EndlessView");
                Assert.Contains("Monster3", endless);          // the floor's monster
                Assert.DoesNotContain("Monster1", endless);    // floor 1: no floors below it to show
                Assert.Contains("Txt_Title Text", endless);
                Assert.Equal(1, (int)game.Server.Player["unlimited"]["currFloor"]);

                game.Do("click " + Adventure + "/EndlessView/Btn_MobUp"); // nothing cleared yet: refused, no sweep dialog
                Assert.Contains("TopMsg Text \"no floor cleared to sweep\"", game.Dump("M6Main/Canvas/TopMsgLayer"));
                Assert.DoesNotContain("TowerWinDialog", game.Dump(Dialogs));

                game.Do("click " + Adventure + "/EndlessView/Btn_Reset"); // no free reset left: offered for the resetDiamond 20
                game.Do("click " + Dialogs + "/AffirmDialog/ItemTips/btns/useItem/ok_btn");
                Assert.Equal(980, (int)game.Server.Player["user"]["diamond"]);

                game.Do("click " + Adventure + "/EndlessView/Btn_Fight"); // the jump dialog counts down, then fights
                game.Do("wait 10");
                Assert.Equal(2, (int)game.Server.Player["unlimited"]["currFloor"]);

                // the climb goes on until a loss ends it, in the combat scene (not shipped): ended here, floor 1 is swept
                Galletor.Hunter.Model.Adventure.EndlessModel.Instance.continueEndlessFight = false;
                long gold = (long)game.Server.Player["user"]["gold"];
                game.Do("click " + Adventure + "/EndlessView/Btn_MobUp");
                Assert.Contains("累积获得金钱：<color=#4FDD09>100</color>", game.Dump(Dialogs + "/TowerWinDialog")); // the gold of floors 1 to 1
                Assert.Equal(gold + 100, (long)game.Server.Player["user"]["gold"]);
            }
        }

        [Fact]
        public void EndlessShowsTheFloorsAroundTheCurrentOneAndARefusedFightLeavesTheSweep()
        {
            using (var game = enterMainScreen(("unlimited.currFloor", 2)))
            {
                game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/AdventureBtn");
                game.Do("click " + Adventure + "/SBar/Endless");
                string monsters = game.Dump(Adventure + "/EndlessView/Monsters");
                Assert.Contains("Monster2", monsters);       // floor 1, below
                Assert.Contains("Monster4", monsters);       // floor 3, the next
                Assert.DoesNotContain("Monster5", monsters); // no floor 4

                CombatUIController.Instance.CurCombatType = CombatType.SenceCopy; // another fight underway: this one is refused
                game.Do("click " + Adventure + "/EndlessView/Btn_Fight");
                game.Do("wait 10");
                game.Do("click " + Adventure + "/EndlessView/Btn_MobUp"); // not held as climbing: floor 1 is swept
                Assert.Contains("TowerWinDialog", game.Dump(Dialogs));
            }
        }

        [Fact]
        public void WorldBossShowsItsViewAndAnInspireConfirmedIsCounted()
        {
            using (var game = enterMainScreen())
            {
                game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/AdventureBtn");
                game.Do("click " + Adventure + "/SBar/WorldBoss");
                string boss = game.Dump(Adventure + "/WorldBossView");
                Assert.DoesNotContain("Btn_Inspire", boss); // before its hour: no fight, the awards of the places
                Assert.DoesNotContain("Btn_Fight", boss);
                Assert.Contains("Award3\n      AwardItem(Clone) Button\n        Item\n        Num Text \"×1\"", boss);

                game.Server.ClockOffset = System.DateTime.Today.AddHours(12).AddMinutes(10) - System.DateTime.Now; // 12:10, in its half hour
                game.Do("click " + Adventure + "/SBar/Tower");
                game.Do("click " + Adventure + "/SBar/WorldBoss");
                boss = game.Dump(Adventure + "/WorldBossView");
                Assert.Contains("Btn_Fight Button", boss);
                Assert.DoesNotContain("Go_FightOver", boss);
                game.Do("click " + Adventure + "/WorldBossView/Fighting/Btn_Inspire");
                // over the boss's start notice (its hour came while the screen was open), the inspire's confirmation
                Assert.Contains("AffirmDialog#2\n    ItemTips\n      TopName Text \"鼓舞\"", game.Dump(Dialogs));
                Assert.Equal(0, (int)game.Server.Player["worldBoss"]["inspire_succ_count"]);
                game.Do("click " + Dialogs + "/AffirmDialog#2/ItemTips/btns/useItem/ok_btn");
                Assert.Equal(1, (int)game.Server.Player["worldBoss"]["inspire_succ_count"]);
                Assert.Equal(9990, (int)game.Server.Player["user"]["gold"]); // inspire_type 1: the 10 are gold, as the dialog says
                Assert.Equal(1000, (int)game.Server.Player["user"]["diamond"]);
            }
        }

        [Fact]
        public void AbattoirShowsTheServersAwardsAndNoTeamButtonOutsideItsHours()
        {
            using (var game = enterMainScreen())
            {
                game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/AdventureBtn");
                game.Do("click " + Adventure + "/SBar/Abattoir");
                string abattoir = game.Dump(Adventure + "/AbattoirView");
                Assert.Contains("NumText Text \"×2\"", abattoir);          // award 20001_2 of Abattoir.main
                Assert.Contains("Text Text \"邀请队员\"", abattoir);
                Assert.DoesNotContain("Btn_CreateTeam Button", abattoir);  // no start/end time given: not open
            }
        }
        [Fact]
        public void AbattoirMatchStartedOpensTheMatchDialogThenTheBattleDialog()
        {
            using (var game = enterMainScreen(("init.abattoir", new { startTime = 0, endTime = 2000000000 }))) // open
            {
                string view = Adventure + "/AbattoirView";
                game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/AdventureBtn");
                game.Do("click " + Adventure + "/SBar/Abattoir");
                game.Do("click " + view + "/Btn_CreateTeam"); // the teams, then one of the player's own
                game.Do("click " + view + "/AbattoirCreateBtn");
                game.Do("click " + Dialogs + "/AbattoirTeamCreateDialog/Btn_Create");
                game.Do("click " + view + "/Btn_StartBattle"); // the server whispers "start find" (309) to the team
                Assert.Contains("TopName\n      name Text \"屠宰场\"", game.Until(Dialogs, "AbattoirMatchDialog"));
                System.Threading.Thread.Sleep(2500); // a match found two seconds later: the fight (311), its teams shown before the playback
                Assert.Contains("NameText Text \"Demon King\"", game.Until(Dialogs, "AbattoirBattleDlg"));
            }
        }

        [Fact]
        public void QuestionsShowTheRulesSignUpAndAnswerOnceDuringTheQuiz()
        {
            using (var game = enterMainScreen())
            {
                game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/AdventureBtn"); // the questions are the first tab
                string q = Adventure + "/QuestionsView/Content";
                string main = game.Dump(q);
                Assert.Contains("全服答题规则", main);
                Assert.Contains("Num Text \"×1\"", main);                 // the award of the first place
                Assert.Contains("Txt_Name Text \"Grey Fang\"", main);      // the ranking
                Assert.Contains("Txt_Name Text \"虚位以待\"", main);

                game.Do("click " + q + "/Main/Btn_SignUp");
                Assert.DoesNotContain("Btn_SignUp", game.Dump(q));
                Assert.True((bool)game.Server.Player["questions"]["signUp"]);

                // the quiz began two seconds ago: the current question, its answers in the server's order, a countdown
                long now = (System.DateTimeOffset.UtcNow + game.Server.ClockOffset).ToUnixTimeSeconds(); // the server's clock
                game.Server.Player["questions"]["st"] = now - 2;
                game.Server.Player["questions"]["et"] = now + 600;
                game.Do("click " + Adventure + "/SBar/Tower");
                game.Do("click " + Adventure + "/SBar/Questions");
                string quiz = game.Dump(q);
                Assert.Contains("Txt_Center Text \"1: Question 1?\"", quiz);
                Assert.Contains("Txt_Time Text \"倒计时：", quiz);
                Assert.Contains("Btn_Answer1 Button\n      Text Text \"Answer 2\"", quiz);

                game.Do("click " + q + "/Answers/Btn_Answer2");
                Assert.Contains("Mine\n      Txt_Name Text \"" + (string)game.Server.Player["user"]["name"] + "\"\n      Txt_Rank Text \"10\"", game.Dump(q));
                Assert.Equal(10, (int)game.Server.Player["questions"]["score"]);
                // one answer a question: the buttons take no second click
                Assert.StartsWith("error", game.Player.Command("click " + q + "/Answers/Btn_Answer1"));
                Assert.Equal(10, (int)game.Server.Player["questions"]["score"]);
            }
        }

        [Fact]
        public void SenceCopyJoinsOrCreatesATeamInvitesFightsAndMopsUp()
        {
            using (var game = enterMainScreen(("user.lv", 10)))
            {
                game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/AdventureBtn");
                game.Do("click " + Adventure + "/SBar/SenceCopy");
                string c = Adventure + "/SenceCopyView/Content";
                string list = game.Dump(c);
                Assert.Contains("Txt_Title Text \"Sence Copy 1\"", list);
                Assert.Contains("Txt_Title Text \"<color=#777777>Sence Copy 2</color>\"", list); // level 20: greyed

                game.Do("click " + c + "/Sence/Btn_MopUp");
                game.Do("click " + Dialogs + "/AffirmDialog/ItemTips/btns/useItem/ok_btn");
                Assert.Contains("Text Text \"×300\"", game.Dump(Dialogs + "/GetItemDialog"));
                Assert.Equal(990, (int)game.Server.Player["user"]["diamond"]);
                game.Do("click " + Dialogs + "/GetItemDialog/OKBtn");

                game.Do("click " + c + "/Sence/List/SenceItem(Clone)");
                string teams = game.Dump(c + "/Team");
                Assert.Contains("Txt_TeamTitle Text \"Sence Copy 1-队伍\"", teams);
                Assert.Contains("Txt_Name Text \"Grey Fang\"", teams);
                Assert.Contains("Txt_Num Text \"（1/3）\"", teams);

                game.Do("click " + c + "/Team/List/SenceCopyTeamItem(Clone)");
                string members = game.Dump(c + "/Member");
                Assert.Contains("Txt_Name Text \"Grey Fang\"\n      Txt_Power Text \"战斗力：2000\"\n      Txt_Captain Text \"队长\"", members);
                Assert.Contains("Txt_Captain Text \"队员\"", members);
                Assert.Equal(1, (int)game.Server.Player["senceCopy"]["sid"]); // a fight from here is copy 1's

                game.Do("click " + c + "/Member/Btn_Quit");
                game.Do("click " + c + "/Team/Btn_CreateTeam");
                Assert.Contains("Txt_5 Text \"Sence Copy 1\"", game.Dump(Dialogs + "/SenceCopyTeamCreateDialog"));
                game.Do("type " + Dialogs + "/SenceCopyTeamCreateDialog/Content/Input_Power 1200");
                game.Do("type " + Dialogs + "/SenceCopyTeamCreateDialog/Content/Input_Pswd 1234");
                game.Do("click " + Dialogs + "/SenceCopyTeamCreateDialog/Content/Btn_Create");
                Assert.Contains("Txt_Captain Text \"队长\"", game.Dump(c + "/Member"));
                Assert.Equal(1, (int)game.Server.Player["senceCopy"]["sid"]);
                Assert.Contains(game.Server.Player["senceCopy"]["teams"], t => (int)t["fightVal"] == 1200);

                game.Do("click " + c + "/Member/Btn_Invite");
                Assert.Contains("TopMsg Text \"邀请已发送\"", game.Dump("M6Main/Canvas/TopMsgLayer"));

                game.Do("click " + c + "/Member/Btn_Fight"); // the jump dialog, then the fight
                game.Do("wait 5");
                Assert.Equal(1, (int)game.Server.Player["senceCopy"]["list"][0]["count"]);
            }
        }

        [Fact]
        public void VipSenceShowsItsDropsAsksForTheVipLevelAndFights()
        {
            using (var game = enterMainScreen())
            {
                game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/HUDTopBtns/TopGrid/AdventureBtn");
                game.Do("click " + Adventure + "/SBar/VipSence");
                string item = Adventure + "/VipSenceView/SenceGrid/VipSenceItem(Clone)";
                string vip = game.Dump(Adventure + "/VipSenceView");
                Assert.Contains("SenceName Text \"Vip Sence 1 <color=#E41401>(0/10)</color>\"", vip);
                Assert.Contains("SenceStatue Text \"<color=#E41401>今日未通关</color>\"", vip);

                game.Do("click " + item + "/ViewDropBtn"); // drop_id 20001;39001
                Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(game.Dump(Dialogs + "/VipSenceDropDlg"), "ItemIcon\\(Clone\\)").Count);
                game.Do("click " + Dialogs + "/Mask");

                game.Do("click " + item); // VIP 10 wanted, the player has 0
                Assert.Contains("主宰VIP等级不够", game.Dump(Dialogs + "/ConfirmDialog"));
                game.Do("click " + Dialogs + "/ConfirmDialog/Button");

                // the server raises the VIP level; the next answer that changes the user carries it (the offline award)
                game.Server.Player["user"]["viplv"] = 10;
                game.Do("click " + Dialogs + "/offLineFightDialog/CloseBtn");
                long gold = (long)game.Server.Player["user"]["gold"];
                game.Do("click " + item);
                Assert.Equal(gold + 150, (long)game.Server.Player["user"]["gold"]); // the stage fight's award
                game.Do("click " + Adventure + "/SBar/Tower");
                game.Do("click " + Adventure + "/SBar/VipSence"); // the day's runs as the server counts them
                Assert.Contains("SenceName Text \"Vip Sence 1 <color=#E41401>(1/10)</color>\"", game.Dump(Adventure + "/VipSenceView"));
            }
        }

        [Fact]
        public void OfflineFightAtLoginShowsItsDropsAndTheDoubleAwardCostsDiamondsForTwiceTheAward()
        {
            using (var game = enterMainScreen())
            {
                string offline = game.Dump(Dialogs + "/offLineFightDialog");
                Assert.Contains("<color=white>白色物品x 1</color>", offline); // item 20001, quality 0
                Assert.Contains("<color=#00ff00>绿色物品x 0</color>", offline);

                game.Do("click " + Dialogs + "/offLineFightDialog/DoubleBtn");
                Assert.DoesNotContain("offLineFightDialog", game.Dump(Dialogs));
                Assert.Equal(990, (int)game.Server.Player["user"]["diamond"]);
                Assert.Equal(11200, (int)game.Server.Player["user"]["gold"]); // twice the 600 of the award
                Assert.Contains("Txt_Coin Text \"11200\"", game.Dump("M6Main/Canvas/HUDLayer/HUDLayer"));
                Assert.Equal(7, (int)game.Server.Player["bag"]["bagInfo"][1]["num"]); // 5 + twice the dropped 20001

                // then the gifts to receive; a click closes them ("点击任意位置关闭") and the first-recharge gift follows
                Assert.Contains("TipsText Text \"点击任意位置关闭\"", game.Dump(Dialogs + "/GiftInfoDialog"));
                game.Do("click " + Dialogs + "/Mask");
                string shown = game.Dump(Dialogs);
                Assert.DoesNotContain("GiftInfoDialog", shown);
                Assert.Contains("WeaponItemName Text \"+1 Iron Sword\"", shown);
            }
        }
    }
}
