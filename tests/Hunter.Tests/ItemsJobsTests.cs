using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Issue 9, items: the bag, equipment, forge, smelt and weapon lists, played from the main screen.</summary>
    [Collection("Player")]
    public class ItemsJobsTests
    {
        const string Grid = "M6Main/Canvas/SceneLayer/PackageView/Center/ScrollRect/Grid/";
        const string Dialogs = "M6Main/Canvas/DialogLayer";

        static int BagNum(GameSession g, int itemId)
        {
            var row = g.Server.Player["bag"]["bagInfo"].FirstOrDefault(e => (int)e["itemId"] == itemId);
            return row == null ? 0 : (int)row["num"];
        }

        [Fact]
        public void BagListsItemsOpensLockedGridsUsesAndSellsItemsAndShowsTips()
        {
            using var g = new GameSession();
            g.EnterMainScreen();
            g.Do("click M6Main/Canvas/HUDLayer/HUDLayer/Btn_Package"); g.Do("wait 2");
            string bag = g.Dump("M6Main/Canvas/SceneLayer/PackageView");
            Assert.Contains("Count Text \"3/6\"", bag);
            Assert.Contains("Num Text \"Lv.1\"", bag); // equipment first, then material ×3, props ×5
            Assert.True(bag.IndexOf("\"×3\"") < bag.IndexOf("\"×5\""));

            // a locked grid: the diamonds of grids 6 and 7 (20 + 30), then paid
            g.Do("click " + Grid + "7"); g.Do("wait 1");
            Assert.Contains("Num Text \"50\"", g.Dump(Dialogs + "/PackageDialog"));
            g.Do("click " + Dialogs + "/PackageDialog/Ok"); g.Do("wait 1");
            Assert.Contains("Count Text \"3/8\"", g.Dump("M6Main/Canvas/SceneLayer/PackageView"));
            Assert.Equal(8, (int)g.Server.Player["bag"]["slot"]);
            Assert.Equal(950, (int)g.Server.Player["user"]["diamond"]);

            // tips of the props item, used
            g.Do("click " + Grid + "2"); g.Do("wait 1");
            string tips = g.Dump(Dialogs + "/PropsView");
            Assert.Contains("name Text \"Healing Potion\"", tips);
            Assert.Contains("ItemNum Text \"5\"", tips);
            g.Do("click " + Dialogs + "/PropsView/ItemTips/btns/useItem/use_btn"); g.Do("wait 1");
            Assert.Contains("TopNameText Text \"使用成功\"", g.Dump(Dialogs + "/GetItemDialog"));
            Assert.Equal(4, BagNum(g, 20001));

            // the material sold: 3 forge stones at 40
            g.Do("click " + Grid + "1"); g.Do("wait 1");
            g.Do("click " + Dialogs + "/PropsView/ItemTips/btns/material/sell_btn"); g.Do("wait 1");
            Assert.Contains("Content Text \"您本次出售获得120金币\"", g.Dump(Dialogs + "/ConfirmDialog"));
            Assert.Equal(0, BagNum(g, 39001));
            Assert.Equal(10120, (int)g.Server.Player["user"]["gold"]);

            // the equipment's tips: one gem slot a quality level
            g.Do("click " + Grid + "0"); g.Do("wait 1");
            tips = g.Dump(Dialogs + "/PropsView");
            Assert.Contains("name Text \"Leather Armour\"", tips);
            Assert.Contains("equip_Btn Button", tips);

            // the bag's Build button opens the forge, asking for an equipment to choose
            g.Do("click M6Main/Canvas/SceneLayer/PackageView/Bottom/Build"); g.Do("wait 2");
            Assert.Contains("IntroduceTxt Text \"forge - streng tips1\"", g.Dump("M6Main/Canvas/SceneLayer/ForgeView"));
        }
    }
}
