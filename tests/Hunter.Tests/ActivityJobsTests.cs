using Xunit;

namespace Hunter.Tests
{
    /// <summary>Issue 12: the seven-day login of the activity screen (Btn_Activity).</summary>
    [Collection("Player")]
    public class ActivityJobsTests
    {
        const string Seven = "M6Main/Canvas/SceneLayer/ActivityView/SevenLoginView";
        const string Dialogs = "M6Main/Canvas/DialogLayer";

        [Fact]
        public void SevenDayLoginGivesTodaysAwardAndHoldsTomorrows()
        {
            using var game = new GameSession();
            game.EnterMainScreen();
            game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/Btn_Activity"); game.Do("wait 1");
            Assert.Contains("ItemIntro Text \"login 1\"", game.Dump(Seven));
            game.Do("click " + Seven + "/GetItemBtn"); game.Do("wait 1");
            var user = game.Server.Player["user"];
            Assert.Equal(10100, (long)user["gold"]);
            Assert.Equal(1010, (long)user["diamond"]);

            // day 2 isn't reached yet: the code answers "not yet" and asks nothing
            game.Do("click " + Seven + "/BtnList/2"); game.Do("wait 1");
            Assert.Contains("ItemIntro Text \"login 2\"", game.Dump(Seven));
            game.Do("click " + Seven + "/GetItemBtn"); game.Do("wait 1");
            Assert.Contains("主宰别着急，来日方长~~", game.Dump(Dialogs));
            Assert.Equal(10100, (long)user["gold"]);
        }
    }
}
