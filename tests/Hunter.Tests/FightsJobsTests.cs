using Galletor.Hunter.Controller.CombatUI;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>
    /// Fights and adventures (issue 10), played from the main screen. The combat scene (scene 1 of the build: map,
    /// combat HUD, log player) is not shipped, so the fights' playback does not run; the adventure screens do.
    /// </summary>
    [Collection("Player")]
    public class FightsJobsTests
    {
        const string Adventure = "M6Main/Canvas/SceneLayer/AdventureView";

        private static GameSession enterMainScreen()
        {
            var game = new GameSession();
            game.LogIn("test", "test");
            game.Do("click M6Main/Canvas/SceneLayer/CreateNickView/btn_create"); game.SkipOpening(); game.Player.Command("wait 5");
            // a fight of an earlier session stopped where the combat scene was needed: the controller is one per process
            CombatUIController.Instance.CurCombatType = CombatType.Normal;
            return game;
        }

        [Fact]
        public void TowerShowsTheFloorAndItsRankingAndAChallengeClimbsAFloor()
        {
            using (var game = enterMainScreen())
            {
                game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/Btn_Adventure");
                Assert.Contains("Adventure - Tower", game.Dump(Adventure + "/SBar"));

                game.Do("click " + Adventure + "/SBar/Tower");
                string tower = game.Dump(Adventure + "/TowerView");
                Assert.Contains("Txt_Title Text \"深渊宝藏 第1层\"", tower);
                Assert.Contains("Grey Fang</color>", tower);
                Assert.Contains("<color=#4FDD09>待定</color>", tower); // a third place nobody holds
                Assert.Equal(1, (int)game.Server.Player["tower"]["currTowerId"]);

                game.Do("click " + Adventure + "/TowerView/Btn_Challenge"); // the jump dialog counts down, then fights
                game.Do("wait 10");
                Assert.Equal(2, (int)game.Server.Player["tower"]["currTowerId"]);
            }
        }

        [Fact]
        public void EndlessShowsTheCurrentFloorsMonsterAndAFightGoesUpAFloor()
        {
            using (var game = enterMainScreen())
            {
                game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/Btn_Adventure");
                game.Do("click " + Adventure + "/SBar/Endless");
                string endless = game.Dump(Adventure + "/EndlessView");
                Assert.Contains("Monster3", endless);          // the floor's monster
                Assert.DoesNotContain("Monster1", endless);    // floor 1: no floors below it to show
                Assert.Contains("Txt_Title Text", endless);
                Assert.Equal(1, (int)game.Server.Player["unlimited"]["currFloor"]);

                game.Do("click " + Adventure + "/EndlessView/Btn_Fight"); // the jump dialog counts down, then fights
                game.Do("wait 10");
                Assert.Equal(2, (int)game.Server.Player["unlimited"]["currFloor"]);
            }
        }

        [Fact]
        public void WorldBossShowsItsViewAndAnInspireConfirmedIsCounted()
        {
            using (var game = enterMainScreen())
            {
                game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/Btn_Adventure");
                game.Do("click " + Adventure + "/SBar/WorldBoss");
                string boss = game.Dump(Adventure + "/WorldBossView");
                Assert.Contains("Btn_Inspire Button", boss);
                Assert.Contains("Btn_Fight Button", boss);

                game.Do("click " + Adventure + "/WorldBossView/Btn_Inspire");
                Assert.Contains("AffirmDialog", game.Dump("M6Main/Canvas/DialogLayer"));
                Assert.Equal(0, (int)game.Server.Player["worldBoss"]["inspire_succ_count"]);
                game.Do("click M6Main/Canvas/DialogLayer/AffirmDialog/ItemTips/btns/useItem/ok_btn");
                Assert.Equal(1, (int)game.Server.Player["worldBoss"]["inspire_succ_count"]);
            }
        }

        [Fact]
        public void AbattoirShowsTheServersAwardsAndNoTeamButtonOutsideItsHours()
        {
            using (var game = enterMainScreen())
            {
                game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/Btn_Adventure");
                game.Do("click " + Adventure + "/SBar/Abattoir");
                string abattoir = game.Dump(Adventure + "/AbattoirView");
                Assert.Contains("NumText Text \"×2\"", abattoir);          // award 20001_2 of Abattoir.main
                Assert.Contains("Text Text \"Abattoir - no member\"", abattoir);
                Assert.DoesNotContain("Btn_CreateTeam Button", abattoir);  // no start/end time given: not open
            }
        }
    }
}
