/*
 * Drives the recharge, first-recharge and VIP screens through a GameSession the way a player
 * would: each step clicks a scene path with Do, lets the game run for a while, then reads the
 * rendered UI with Dump and the fake server's JSON through game.Server. The tests check that
 * picking a pack only creates an order on the server, and that diamonds change only once that
 * order is marked paid. They also check that the first-recharge gift and the VIP pages follow the
 * player's recharge state. Because of the xUnit "Player" collection, these tests never run in
 * parallel with others in that collection, which matters because the paid flag is set on
 * AllSdkPlatform itself rather than on one session.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Recharge (Btn_Recharge): the list with the VIP progress; a payment is left unpaid.</summary>
    [Collection("Player")]
    public class RechargeJobsTests
    {
        /// <summary>
        /// HUD root path without a trailing slash, so every use adds its own "/" before the child
        /// name.
        /// </summary>
        const string Hud = "M6Main/Canvas/HUDLayer/HUDLayer";

        [Fact]
        public void RechargeListsThePacksAndAnOrderStaysUnpaid()
        {
            using var game = new GameSession();
            game.EnterMainScreen();
            // Each action is followed by a wait so that the click's request and the view it opens
            // have run before anything is read.
            game.Do("click " + Hud + "/HUDTopBtns/TopGrid/RechargeBtn"); game.Do("wait 1");
            string view = "M6Main/Canvas/SceneLayer/RechargeView";
            string shown = game.Dump(view);
            Assert.Contains("diamondText2 Text \"钻石即可成为VIP1\"", shown);
            // VIP progress starts at 0 of the 20 diamonds VIP1 needs, since the fresh player has
            // recharged nothing.
            Assert.Contains("Text Text \"0/20\"", shown);
            Assert.Contains("DiamondText Text \"30钻石\"", shown);

            // Clicking the first pack row asks the server for an order; the 5-second wait covers
            // that round trip.
            game.Do("click " + view + "/Grid/RechargeDetail(Clone)"); game.Do("wait 5");
            // The server keeps orders in a JObject keyed by order id, so its property count is the
            // number of orders created.
            var orders = (JObject)game.Server.Data["orders"];
            Assert.Single(orders.Properties());
            // The one order records 10 diamonds for the pack that was clicked.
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
            // claimed.firstGift stays null and gold stays at the starting 10000, so the refused
            // click neither marked the gift taken nor paid out its items.
            Assert.Null(game.Server.Player["claimed"]["firstGift"]);
            Assert.Equal(10000, (long)game.Server.Player["user"]["gold"]);
        }

        [Fact]
        public void AnUnpaidOrderShowsAsAFailedPaymentAndAPaidOneAsDone()
        {
            using var game = new GameSession(channel: true); // the channel SDK pays (the account screen's platform has none)
            // A channel session signs in by hand instead of with EnterMainScreen: two clicks on
            // the login panel's button, creating the nickname, skipping the opening and letting
            // the player run 5 seconds.
            game.Do("click " + GameSession.Login + "/Panel/Button"); game.Do("wait 1");
            game.Do("click " + GameSession.Login + "/Panel/Button"); game.Do("wait 1");
            game.Do("click M6Main/Canvas/SceneLayer/CreateNickView/btn_create"); game.SkipOpening(); game.Player.Command("wait 5");
            string pack = "M6Main/Canvas/SceneLayer/RechargeView/Grid/RechargeDetail(Clone)";
            string dialogs = "M6Main/Canvas/DialogLayer";
            game.Do("click " + Hud + "/HUDTopBtns/TopGrid/RechargeBtn"); game.Do("wait 1");
            game.Do("click " + pack); game.Do("wait 5");
            // With the paid flag off, the SDK answers this first try as failed: the failure dialog
            // shows and diamonds stay at 1000.
            Assert.Contains("Content Text \"充值失败\"", game.Dump(dialogs));
            Assert.Equal(1000, (long)game.Server.Player["user"]["diamond"]);
            game.Do("click " + dialogs + "/ConfirmDialog/Button"); game.Do("wait 1");

            // only the test's own calls pay: the SDK answers paid and the server marks the order paid
            allSdk.AllSdkPlatform.SetPaidForTest(true);
            // The finally block turns the flag off again even when an assertion inside fails, so
            // later tests in the collection never meet a paying SDK.
            try
            {
                // Only two frames run after the click: enough for the new order to reach the
                // server, which has to be marked paid before the 5-second wait lets the client
                // finish the purchase.
                game.Do("click " + pack); game.Do("frames 2");
                var orders = (JObject)game.Server.Data["orders"];
                // JObject keeps insertion order, so the last property is the newest order;
                // Assert.True requires SetOrderPaid to report success.
                Assert.True(game.Server.SetOrderPaid(orders.Properties().Last().Name));
                game.Do("wait 5");
            }
            finally { allSdk.AllSdkPlatform.SetPaidForTest(false); }
            Assert.Contains("Content Text \"充值成功\"", game.Dump(dialogs));
            // 1000 + the pack's 10 diamonds = 1010, both on the server and in the HUD text.
            Assert.Equal(1010, (long)game.Server.Player["user"]["diamond"]);
            Assert.Contains("Txt_Diamond Text \"1010\"", game.Dump(Hud));
        }

        [Fact]
        public void VipViewShowsTheNextLevelsNeedAndEachLevelsGifts()
        {
            using var game = new GameSession();
            game.EnterMainScreen();
            // The head button opens the VIP view at the player's current level, VIP0, with 20
            // diamonds needed for the next.
            game.Do("click " + Hud + "/Btn_Head"); game.Do("wait 1");
            string vip = "M6Main/Canvas/DialogLayer/VIPView";
            string shown = game.Dump(vip);
            Assert.Contains("VipLvText Text \"VIP0\"", shown);
            Assert.Contains("DiamondNumText Text \"20\"", shown);
            Assert.Contains("Text Text \"0/20\"", shown);
            Assert.Contains("Text Text \"Healing Potion\"", shown); // VIP0's gift
            Assert.DoesNotContain("LeftButton", shown); // no level below 0

            // RightButton pages to VIP1's gifts; from then on a LeftButton exists to page back.
            game.Do("click " + vip + "/RightButton"); game.Do("wait 1");
            shown = game.Dump(vip);
            Assert.Contains("Text Text \"Forge Stone\"", shown); // VIP1's gift
            Assert.Contains("LeftButton Button", shown);

            // The view's recharge button closes the VIP dialog and opens the recharge scene, whose
            // VIP1 hint shows it loaded.
            game.Do("click " + vip + "/RechargeBtn"); game.Do("wait 1");
            Assert.DoesNotContain("VIPView", game.Dump("M6Main/Canvas/DialogLayer"));
            Assert.Contains("diamondText2 Text \"钻石即可成为VIP1\"", game.Dump("M6Main/Canvas/SceneLayer/RechargeView"));
        }
    }
}
