/*
 * Exercises the shop scene opened from the HUD store button: goods bought for diamonds, exchange
 * shops paid in smelt points or contribution, gold bought for diamonds at a rising price, gold and
 * diamond treasure draws, month cards and the growth fund. Most steps are UI commands on a
 * GameSession followed by a wait, with results read both from the rendered dump and from the fake
 * server's player JSON through the User and Count helpers. The exchange-shop cases call
 * ShopController.Instance directly and pick goods from StaticHttpData by id, inside the session
 * that OpenShop started. OpenShop leaves the returned session open, and each test disposes it with
 * using var.
 */
using System;
using System.Linq;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Util;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>The shop (Btn_Store), its exchange shops, buying gold and the treasure draws.</summary>
    [Collection("Player")]
    public class ShopJobsTests
    {
        const string Hud = "M6Main/Canvas/HUDLayer/HUDLayer";
        const string Shop = "M6Main/Canvas/SceneLayer/ShopView";
        const string Dialogs = "M6Main/Canvas/DialogLayer";

        /// <summary>
        /// Reads one numeric field of the server's user object as a long; diamonds, gold and
        /// contribution are all compared through it.
        /// </summary>
        static long User(GameSession game, string key) { return (long)game.Server.Player["user"][key]; }

        /// <summary>
        /// Sums num over every bag entry with the given itemId, so stacks split across entries add
        /// up and an item not in the bag counts 0.
        /// </summary>
        static int Count(GameSession game, int itemId)
        {
            int n = 0;
            foreach (var e in game.Server.Player["bag"]["bagInfo"]) { if ((int)e["itemId"] == itemId) n += (int)e["num"]; }
            return n;
        }

        /// <summary>
        /// Starts a session, enters the main screen and opens the store, whose goods panel is shown
        /// without further clicks; the caller owns the session and must dispose it.
        /// </summary>
        static GameSession OpenShop()
        {
            var game = new GameSession();
            game.EnterMainScreen();
            game.Do("click " + Hud + "/Bottom/StoreBtn"); game.Do("wait 1");
            return game;
        }

        [Fact]
        public void ShopBuysForDiamondsAndExchangeShopsCheckTheirCurrency()
        {
            using var game = OpenShop();
            string item = Shop + "/ButtonPanel/ShopPanel(Clone)/SpecialItemMask/Rect/Grid/SpecialItem(Clone)";
            Assert.Contains("Name Text \"Healing Potion\"", game.Dump(item));
            // Potions are counted before buying so the check after the purchase allows for any the
            // starting bag already holds.
            int potions = Count(game, 20001);
            game.Do("click " + item); game.Do("wait 1");
            string buy = Dialogs + "/ShopBuyItemView";
            // Typing 2 into the quantity field updates the total: 2 × 100 = 200 diamonds.
            game.Do("type " + buy + "/IFNum 2"); game.Do("wait 1");
            Assert.Contains("ItemBuyPriceText Text \"200\"", game.Dump(buy));
            game.Do("click " + buy + "/BuyBtn"); game.Do("wait 1");
            // The buy spends 200 of the starting 1000 diamonds and closes the buy dialog.
            Assert.Equal(800, User(game, "diamond"));
            Assert.Equal(potions + 2, Count(game, 20001));
            Assert.Contains("Txt_Diamond Text \"800\"", game.Dump(Hud));
            Assert.DoesNotContain("ShopBuyItemView", game.Dump(Dialogs));

            // the second good: a forge stone for 200
            int stones = Count(game, 39001);
            // The #2 path picks the second good; 800 − 200 = 600 diamonds after one forge stone.
            game.Do("click " + item + "#2"); game.Do("wait 1");
            game.Do("type " + buy + "/IFNum 1"); game.Do("wait 1");
            game.Do("click " + buy + "/BuyBtn"); game.Do("wait 1");
            Assert.Equal(600, User(game, "diamond"));
            Assert.Equal(stones + 1, Count(game, 39001));

            // 99 potions cost 9900 diamonds: the dialog answers "no diamond" and sends nothing
            game.Do("click " + item); game.Do("wait 1");
            game.Do("type " + buy + "/IFNum 99"); game.Do("wait 1");
            game.Do("click " + buy + "/BuyBtn"); game.Do("wait 1");
            Assert.Contains("钻石不足", game.Dump(Dialogs));
            // 9900 is above the 600 held, so the server's diamonds are untouched.
            Assert.Equal(600, User(game, "diamond"));

            // the smelting shop: no smelt points, refused before asking the server
            ShopController.Instance.InitShop(ShopController.ShopType.Smelt); game.Do("wait 1");
            // bought starts null so that the assertions fail if the callback never runs: xUnit's
            // Assert.False and Assert.True on a null bool? both fail.
            bool? bought = null;
            ShopController.Instance.BuyExcItem(StaticHttpData.Instance.GetExcShopBySid(4), ok => bought = ok); game.Do("wait 1");
            Assert.False(bought);
            Assert.Contains("主宰您熔炼值不够啊！", game.Dump(Dialogs));
            // the contribution shop: 500 contribution pays 100
            ShopController.Instance.InitShop(ShopController.ShopType.Contribute); game.Do("wait 1");
            bought = null;
            ShopController.Instance.BuyExcItem(StaticHttpData.Instance.GetExcShopBySid(6), ok => bought = ok); game.Do("wait 1");
            Assert.True(bought);
            // Good 6 costs 100 contribution: 500 − 100 = 400, and the sixth excShop entry shows 4
            // buys left.
            Assert.Equal(400, User(game, "contribution"));
            Assert.Equal(4, (int)game.Server.Player["excShop"][5]["remainNum"]);
        }

        [Fact]
        public void BuyGoldPaysDiamondsForGold()
        {
            using var game = OpenShop();
            game.Do("click " + Shop + "/BuyGoldBtn"); game.Do("wait 1");
            string panel = Shop + "/ButtonPanel/BuyGoldPanel(Clone)";
            // The first purchase of gold is priced at 10 diamonds.
            Assert.Contains("DiamondPriceText Text \"10钻石\"", game.Dump(panel));
            game.Do("click " + panel + "/BuyGoldBtn"); game.Do("wait 1");
            // Nothing is spent until the confirm dialog's ok button; then 10 diamonds buy 1000
            // gold, leaving 990 diamonds and 11000 gold.
            game.Do("click " + Dialogs + "/AffirmDialog/ItemTips/btns/useItem/ok_btn"); game.Do("wait 1");
            Assert.Equal(990, User(game, "diamond"));
            Assert.Equal(11000, User(game, "gold"));
            Assert.Contains("购买成功", game.Dump(Dialogs));
            // After one buy the shown price rises to 15, and the second buy is charged that: 990 −
            // 15 = 975.
            Assert.Contains("DiamondPriceText Text \"15钻石\"", game.Dump(panel));
            Assert.Contains("Txt_Coin Text \"11000\"", game.Dump(Hud));
            game.Do("click " + panel + "/BuyGoldBtn"); game.Do("wait 1"); // the second buy: the 15 shown
            game.Do("click " + Dialogs + "/AffirmDialog/ItemTips/btns/useItem/ok_btn"); game.Do("wait 1");
            Assert.Equal(975, User(game, "diamond"));
        }

        [Fact]
        public void TreasureDrawsForGoldAndDiamondsAndCountsTheGoldDrawsLeft()
        {
            using var game = OpenShop();
            game.Do("click " + Shop + "/TreasureIconBtn"); game.Do("wait 1");
            string panel = Shop + "/ButtonPanel/TresurePanel(Clone)";
            // A single gold draw costs 1000, leaving 9000 of the starting 10000 gold.
            Assert.Contains("LeftOneText Text \"1000\"", game.Dump(panel));
            int potions = Count(game, 20001);
            game.Do("click " + panel + "/LeftOneBtn"); game.Do("wait 1");
            Assert.Equal(9000, User(game, "gold"));
            Assert.Equal(potions + 1, Count(game, 20001));
            // the chest opens (its animation's end shows the items one by one), then the award button closes the dialog
            game.Do("wait 2");
            string award = Dialogs + "/ShopChestAwardDialog";
            Assert.Contains("Name Text \"Healing Potion\"", game.Dump(award + "/ItemGrid/AwardItem(Clone)"));
            game.Do("click " + award + "/AwardPanel/Button"); game.Do("wait 1");
            Assert.DoesNotContain("ShopChestAwardDialog", game.Dump(Dialogs));

            // ten gold draws with 4 left: "time not enough", nothing sent
            game.Do("click " + panel + "/LeftTenBtn"); game.Do("wait 1");
            Assert.Contains("剩余次数不足", game.Dump(Dialogs));
            // The server's chest remainNum is still 4 after the refused ten-draw.
            Assert.Equal(4, (int)game.Server.Player["chest"]["remainNum"]);

            // the one diamond draw is free, then counts down to the next free one and costs its 20
            Assert.Contains("RightOneText Text \"免费抽取\"", game.Dump(panel));
            // The free draw leaves diamonds at 1000, after which the button shows the 20-diamond
            // price.
            game.Do("click " + panel + "/RightOneBtn"); game.Do("wait 1");
            Assert.Equal(1000, User(game, "diamond"));
            Assert.Contains("RightOneText Text \"20\"", game.Dump(panel));
            game.Do("click " + panel + "/RightOneBtn"); game.Do("wait 1");
            Assert.Equal(980, User(game, "diamond"));

            game.Do("click " + panel + "/RightTenBtn"); game.Do("wait 1");
            // Ten diamond draws cost 180 here: 980 − 180 = 800, leaving 7 of item 20002 in the
            // bag.
            Assert.Equal(800, User(game, "diamond"));
            Assert.Equal(7, Count(game, 20002));
        }

        [Fact]
        public void MonthCardAndGrowthFundGiveTheirDiamondsOnceAndABuyIsAnOrder()
        {
            using var game = new GameSession();
            game.EnterMainScreen();
            // a player who bought the growth fund (no payment can be made here) with 200 diamonds to receive
            game.Server.Player["growth"]["user_growth_money"] = 158;
            game.Server.Player["growth"]["diamond"] = 200;
            game.Do("click " + Hud + "/Bottom/StoreBtn"); game.Do("wait 1");

            game.Do("click " + Shop + "/MonthCardBtn"); game.Do("wait 1");
            string cards = Shop + "/ButtonPanel/MonthCardPanel(Clone)";
            // the 88 card is held: its button receives the day's diamonds, then greys out
            game.Do("click " + cards + "/RightCard/ButtonInfo/BuyBtn"); game.Do("wait 1");
            // Receiving adds the day's 300 to the 1000 diamonds and sets the second monthAward
            // entry's status to 2.
            Assert.Equal(1300, User(game, "diamond"));
            Assert.Equal(2, (int)game.Server.Player["recharge"]["monthAward"][1]["status"]);
            game.Do("click " + Dialogs + "/ConfirmDialog/Button"); game.Do("wait 1");
            Assert.Contains("BuyBtn Button (disabled)", game.Dump(cards + "/RightCard"));
            // the 28 card isn't: its button orders it (type 0 of the recharge table), unpaid
            game.Do("click " + cards + "/LeftCard/ButtonInfo/BuyBtn"); game.Do("wait 1");
            // Single() requires this click to have created exactly one order; its id field is 4.
            var order = ((Newtonsoft.Json.Linq.JObject)game.Server.Data["orders"]).PropertyValues().Single();
            Assert.Equal(4, (int)order["id"]);
            // No payment is made, so diamonds stay at 1300.
            Assert.Equal(1300, User(game, "diamond"));

            game.Do("click " + Shop + "/GrowthBtn"); game.Do("wait 1");
            string growth = Shop + "/ButtonPanel/GrowthPanel(Clone)";
            // GetImg marks the fund's diamonds as ready to take; taking them adds 200 (1300 →
            // 1500) and zeroes the server's growth diamond.
            Assert.Contains("GetImg", game.Dump(growth));
            game.Do("click " + growth + "/BuyBtn"); game.Do("wait 1");
            Assert.Equal(1500, User(game, "diamond"));
            Assert.Equal(0, (long)game.Server.Player["growth"]["diamond"]);
            game.Do("click " + Dialogs + "/ConfirmDialog/Button"); game.Do("wait 1");
            // Once taken, the fund's button is disabled.
            Assert.Contains("BuyBtn Button (disabled)", game.Dump(growth));
        }
    }
}
