using System.Linq;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Issue 13: the social screens opened from the main screen's buttons, as a player uses them.</summary>
    [Collection("Player")]
    public class SocialJobsTests
    {
        private const string Hud = "M6Main/Canvas/HUDLayer/HUDLayer/";
        private const string Scene = "M6Main/Canvas/SceneLayer/";
        private const string Dialogs = "M6Main/Canvas/DialogLayer/";

        private static int bagNum(GameSession game, int itemId)
        {
            return game.Server.Player["bag"]["bagInfo"].Where(i => (int)i["itemId"] == itemId).Sum(i => (int)i["num"]);
        }

        [Fact]
        public void Mail_ListReadAndTakeTheAttachmentsIntoTheBag()
        {
            using (var game = new GameSession())
            {
                game.EnterMainScreen();
                game.Do("click " + Hud + "Btn_Email"); game.Do("wait 2");
                string list = game.Dump(Scene + "MailView");
                Assert.Contains("MailName Text \"Welcome, hunter\"", list);
                Assert.Contains("MailName Text \"Arena reward\"", list);
                Assert.Contains("MailNum Text \"2\"", list);

                int gold = (int)game.Server.Player["user"]["gold"], potions = bagNum(game, 20001);
                game.Do("click " + Scene + "MailView/GridPanel/MailDetail(Clone)/GetBtn"); game.Do("wait 1");
                string read = game.Dump(Dialogs + "MailDetailDialog");
                Assert.Contains("InfoText Text \"A gift to start your hunt.\"", read);
                Assert.Contains("NumText Text \"×500\"", read);

                game.Do("click " + Dialogs + "MailDetailDialog/AwardBtn"); game.Do("wait 2");
                list = game.Dump(Scene + "MailView");
                Assert.DoesNotContain("Welcome, hunter", list);
                Assert.Contains("MailNum Text \"1\"", list);
                Assert.DoesNotContain("MailDetailDialog", game.Dump(Dialogs.TrimEnd('/')));
                Assert.Equal(gold + 500, (int)game.Server.Player["user"]["gold"]);
                Assert.Equal(potions + 2, bagNum(game, 20001));
                Assert.Single(game.Server.Player["mails"]);
            }
        }
    }
}
