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
            game.Do("click M6Main/Canvas/SceneLayer/CreateNickView/btn_create"); game.Player.Command("wait 5");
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
    }
}
