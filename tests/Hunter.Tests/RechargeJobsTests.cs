using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Issue 12: recharge (Btn_Recharge): the list with the VIP progress; a payment is left unpaid.</summary>
    [Collection("Player")]
    public class RechargeJobsTests
    {
        const string Hud = "M6Main/Canvas/HUDLayer/HUDLayer";

        [Fact]
        public void RechargeListsThePacksAndAnOrderStaysUnpaid()
        {
            using var game = new GameSession();
            game.EnterMainScreen();
            game.Do("click " + Hud + "/Btn_Recharge"); game.Do("wait 1");
            string view = "M6Main/Canvas/SceneLayer/RechargeView";
            string shown = game.Dump(view);
            Assert.Contains("diamondText2 Text \"Vip - next recharge2VIP1\"", shown);
            Assert.Contains("Text Text \"0/20\"", shown);
            Assert.Contains("DiamondText Text \"30common - diamond\"", shown);

            game.Do("click " + view + "/Grid/RechargeDetail(Clone)"); game.Do("wait 5");
            var orders = (JObject)game.Server.Data["orders"];
            Assert.Single(orders.Properties());
            Assert.Equal(10, (int)orders.Properties().First().Value["diamond"]);
            // no payment made: the diamonds and the recharge total stay as they were
            Assert.Equal(1000, (long)game.Server.Player["user"]["diamond"]);
            Assert.Equal(0, (long)game.Server.Player["user"]["recharge"]);
            Assert.Contains("Txt_Diamond Text \"1000\"", game.Dump(Hud));
        }

        [Fact]
        public void FirstRechargeGiftShowsItsItemsAndHoldsThemUntilARecharge()
        {
            using var game = new GameSession();
            game.EnterMainScreen();
            game.Do("click " + Hud + "/FirstRechargeBtn"); game.Do("wait 1");
            string dialog = "M6Main/Canvas/DialogLayer/RechargePackageDialog";
            Assert.Contains("WeaponItemName Text \"+1 Iron Sword\"", game.Dump(dialog));
            // nothing recharged yet: the button takes no click and nothing is given
            game.Do("click " + dialog + "/GetPackageBtn"); game.Do("wait 1");
            Assert.Null(game.Server.Player["claimed"]["firstGift"]);
            Assert.Equal(10000, (long)game.Server.Player["user"]["gold"]);
        }
    }
}
