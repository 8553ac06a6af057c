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

        [Fact]
        public void MonthlySignInGivesTodaysAwardAndReSignsAMissedDay()
        {
            using var game = new GameSession();
            game.EnterMainScreen();
            string view = "M6Main/Canvas/SceneLayer/ActivityView/MonthDateLoginView";
            string days = view + "/WeekIconGrid";
            game.Do("click M6Main/Canvas/HUDLayer/HUDLayer/Btn_Activity"); game.Do("wait 1");
            game.Do("click M6Main/Canvas/SceneLayer/ActivityView/MonthLoginBtn"); game.Do("wait 1");
            Assert.Contains("0 Text \"activity - data1\"", game.Dump(view + "/TopWeekText"));
            Assert.Contains("Choose", game.Dump(days + "/2")); // today, to receive
            var user = game.Server.Player["user"];

            game.Do("click " + days + "/2"); game.Do("wait 1");
            Assert.Equal(10100, (long)user["gold"]);
            Assert.Equal(1005, (long)user["diamond"]);
            Assert.Contains("HitText Text \"恭喜你！获得了\"", game.Dump(Dialogs + "/GetItemDialog"));
            Assert.Contains("2 Button (disabled)", game.Dump(days));
            game.Do("click " + Dialogs + "/GetItemDialog/OKBtn"); game.Do("wait 1");

            // day 1 was missed: one re-sign left, asked first, then given with its item
            game.Do("click " + days + "/1"); game.Do("wait 1");
            Assert.Contains("Text Text \"×50\"", game.Dump(Dialogs + "/LoginAddDialog"));
            game.Do("click " + Dialogs + "/LoginAddDialog/OKBtn"); game.Do("wait 1");
            Assert.Equal(10150, (long)user["gold"]);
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
            Assert.Contains("TitleText Text \"GiftItem - seven_gift\"", shown);
            Assert.Contains("TitleText Text \"GiftItem - login_gift\"", shown);

            // the first (seven-day login, day 1): received, it leaves the list, the month's stays
            game.Do("click " + grid + "/GiftItemInfo(Clone)/AwardButton"); game.Do("wait 1");
            Assert.Equal(10100, (long)game.Server.Player["user"]["gold"]);
            Assert.Equal(1010, (long)game.Server.Player["user"]["diamond"]);
            Assert.Empty(game.Server.Player["quickGift"]["1"]);
            shown = game.Dump(grid);
            Assert.DoesNotContain("seven_gift", shown);
            Assert.Contains("login_gift", shown);
        }
    }
}
