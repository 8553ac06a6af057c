/*
 * Drives the item screens (bag, attribute panel, forge, smelt furnace, weapon lists) through the
 * same player session a person would use, clicking UI paths and reading back both the dumped UI
 * text and the server's player JSON. Each test starts a fresh GameSession, seeds or edits the
 * server's player data before EnterMainScreen when it needs a special starting state, and then
 * alternates clicks with short waits so dialogs can open before they are dumped. BagNum and Worn
 * read the server's copy of the bag and the worn equipment, so every assertion on them checks what
 * the server kept rather than what the client shows. ForgeChooseWeapon is the shared step that
 * picks the worn weapon inside whichever forge tab is open.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Items: the bag, equipment, forge, smelt and weapon lists, played from the main screen.</summary>
    [Collection("Player")]
    public class ItemsJobsTests
    {
        /// <summary>
        /// Root of the bag's item grid; a child is addressed by its index, so "Grid/11" is the
        /// twelfth cell and "Grid/2" the third.
        /// </summary>
        const string Grid = "M6Main/Canvas/SceneLayer/PackageView/Center/ScrollRect/Grid/";
        /// <summary>
        /// Every popup (tips, buy, confirm, lists) is created under this layer, so dumps of it
        /// catch whichever dialog is open.
        /// </summary>
        const string Dialogs = "M6Main/Canvas/DialogLayer";

        /// <summary>
        /// Counts one item id in the server's bag by taking the first bagInfo row with that id and
        /// reading its num; an id with no row gives 0, so a fully used or sold stack reads the same
        /// as one never held.
        /// </summary>
        static int BagNum(GameSession g, int itemId)
        {
            var row = g.Server.Player["bag"]["bagInfo"].FirstOrDefault(e => (int)e["itemId"] == itemId);
            return row == null ? 0 : (int)row["num"];
        }

        /// <summary>
        /// Attribute panel, reached from the HUD's AttributBtn; its children are the equipment
        /// parts such as clothe and weapon.
        /// </summary>
        const string Attr = "M6Main/Canvas/SceneLayer/AttributeView/";
        const string Forge = "M6Main/Canvas/SceneLayer/ForgeView/";
        /// <summary>
        /// The choose list inside WeaponListView; clicking the chooseBtn of its first
        /// WeaponDetail(Clone) picks the first offered item.
        /// </summary>
        const string WeaponList = Dialogs + "/WeaponListView/WeaponTips/forge_Choose/ChooseForge/ScrollRect/Grid/";

        /// <summary>
        /// Reads one field of a worn part from the server with a JSON path such as
        /// equip.weapon.level or equip.weapon.gem[0]; a part with nothing worn yields null, which
        /// is what the take-off step checks with Assert.Null.
        /// </summary>
        static JToken Worn(GameSession g, string part, string field = "itemId")
        {
            return g.Server.Player.SelectToken("equip." + part + "." + field);
        }

        /// <summary>The forge from the HUD (bag, Build), its weapon list (worn equipment) and the weapon chosen.</summary>
        static void ForgeChooseWeapon(GameSession g, string chooseView = "ChooseEquip(Clone)/TopItem")
        {
            // The list is only checked against the worn weapon's current level, so the helper
            // expects the Iron Sword to still be worn; chooseView picks the slot to click for the
            // strengthen, mosaic or reforge tab.
            g.Do("click " + Forge + "ButtomPanel/" + chooseView); g.Do("wait 1");
            Assert.Contains("WeaponName Text \"Iron Sword +" + Worn(g, "weapon", "level") + "\"", g.Dump(Dialogs + "/WeaponListView"));
            g.Do("click " + WeaponList + "WeaponDetail(Clone)/Detail/chooseBtn"); g.Do("wait 1");
        }

        [Fact]
        public void EquipmentDialogEquipsAndTakesOffByPart()
        {
            // Gold 10000 and an empty clothe part with one Leather Armour (10002) in the bag are
            // the starting state these steps rely on.
            using var g = new GameSession();
            g.EnterMainScreen();
            g.Do("click M6Main/Canvas/HUDLayer/HUDLayer/Bottom/AttributBtn"); g.Do("wait 2");

            // the empty clothe part: the bag's armour offered, chosen, worn
            g.Do("click " + Attr + "clothe"); g.Do("wait 1");
            // An empty part opens EquipmentDialog listing bag items that fit it, here the single
            // Leather Armour with its power of 2040.
            string dialog = g.Dump(Dialogs + "/EquipmentDialog");
            Assert.Contains("Name Text \"Leather Armour\"", dialog);
            Assert.Contains("Power Text \"2040\"", dialog);
            // Choosing it moves the armour from the bag to the part: the bag's stack drops from 1
            // to 0 and the part's Add marker disappears.
            g.Do("click " + Dialogs + "/EquipmentDialog/Attr_Choose/ChooseAttr/ScrollRect/Grid/EquipmentDialogItem(Clone)/ChooseBtn"); g.Do("wait 1");
            Assert.Equal(10002, (int)Worn(g, "clothe"));
            Assert.Equal(0, BagNum(g, 10002));
            Assert.DoesNotContain("Add", g.Dump(Attr + "clothe"));

            // taken off from its tips: back into the bag
            g.Do("click " + Attr + "clothe"); g.Do("wait 1");
            // A filled part opens the item's tips (PropsView) instead of the choose dialog.
            Assert.Contains("name Text \"Leather Armour\"", g.Dump(Dialogs + "/PropsView"));
            g.Do("click " + Dialogs + "/PropsView/WeaponTips/btns/AttrUser/disboard_Btn"); g.Do("wait 1");
            // Taking it off reverses the equip: the part is empty again (null on the server), the
            // stack is back to 1 and Add returns.
            Assert.Null(Worn(g, "clothe"));
            Assert.Equal(1, BagNum(g, 10002));
            Assert.Contains("Add", g.Dump(Attr + "clothe"));

            // the worn weapon's change shows it as the one worn now
            g.Do("click " + Attr + "weapon"); g.Do("wait 1");
            // change_Btn reopens EquipmentDialog with the currently worn item shown in EquipNow
            // above the choices.
            g.Do("click " + Dialogs + "/PropsView/WeaponTips/btns/AttrUser/change_Btn"); g.Do("wait 1");
            Assert.Contains("Name Text \"Iron Sword\"", g.Dump(Dialogs + "/EquipmentDialog/Attr_Choose/EquipNow"));

            // and its forge button opens the forge's level up of that weapon
            g.Do("click " + Dialogs + "/EquipmentDialog/Btn_Close"); g.Do("wait 1");
            g.Do("click " + Attr + "weapon"); g.Do("wait 1");
            g.Do("click " + Dialogs + "/PropsView/WeaponTips/btns/AttrUser/forge_Btn"); g.Do("wait 2");
            // The forge opens on the level-up tab with the weapon already chosen, showing the next
            // level +1 as the result.
            string forge = g.Dump(Forge + "ButtomPanel");
            Assert.Contains("Name Text \"Iron Sword\"", forge);
            Assert.Contains("plusAfter Text \"+1\"", forge);
        }

        [Fact]
        public void ForgeLevelsUpTheChosenWeaponAfterBuyingTheMissingStones()
        {
            using var g = new GameSession();
            g.EnterMainScreen();
            // The forge is entered through the bag's Build button rather than the attribute panel.
            g.Do("click M6Main/Canvas/HUDLayer/HUDLayer/Bottom/PakageBtn"); g.Do("wait 2");
            g.Do("click M6Main/Canvas/SceneLayer/PackageView/Bottom/Build"); g.Do("wait 2");
            ForgeChooseWeapon(g);
            // At level 0 the next level is +1 and its gold price shows as 1500.
            string show = g.Dump(Forge + "ButtomPanel");
            Assert.Contains("plusAfter Text \"+1\"", show);
            Assert.Contains("priceText Text \"<color=#FF7800>1500</color>\"", show);

            // no strengthen stones: the buy dialog asks for the 3 missing, bought with diamonds
            g.Do("click " + Forge + "ButtomPanel/ShowEquip(Clone)/UseBtn"); g.Do("wait 1");
            string buy = g.Dump(Dialogs + "/AttriBuyItemView");
            Assert.Contains("ItemNameText Text \"Strengthen Stone\"", buy);
            Assert.Contains("IFNum InputField \"3\"", buy);
            // Buying 3 stones takes 30 of the starting 1000 diamonds, leaving 970.
            g.Do("click " + Dialogs + "/AttriBuyItemView/BuyBtn"); g.Do("wait 1");
            Assert.Equal(3, BagNum(g, 30001));
            Assert.Equal(970, (int)g.Server.Player["user"]["diamond"]);

            // The level-up uses all 3 stones and 1500 gold: 10000 − 1500 = 8500, and the tips now
            // show +1 with the next price 4500.
            g.Do("click " + Forge + "ButtomPanel/ShowEquip(Clone)/UseBtn"); g.Do("wait 3");
            Assert.Equal(1, (int)Worn(g, "weapon", "level"));
            Assert.Equal(0, BagNum(g, 30001));
            Assert.Equal(8500, (int)g.Server.Player["user"]["gold"]);
            show = g.Dump(Forge + "ButtomPanel");
            Assert.Contains("Plus Text \"+1\"", show);
            Assert.Contains("priceText Text \"<color=#FF7800>4500</color>\"", show);
            // Level +2 needs 6 stones, again all missing, so the buy dialog asks for 6.
            g.Do("click " + Forge + "ButtomPanel/ShowEquip(Clone)/UseBtn"); g.Do("wait 1"); // +2 wants 6 stones
            Assert.Contains("IFNum InputField \"6\"", g.Dump(Dialogs + "/AttriBuyItemView"));
            g.Do("click " + Dialogs + "/AttriBuyItemView/BuyBtn"); g.Do("wait 1");
            g.Do("click " + Forge + "ButtomPanel/ShowEquip(Clone)/UseBtn"); g.Do("wait 3");
            // The second level-up costs 4500: 8500 − 4500 = 4000 gold.
            Assert.Equal(2, (int)Worn(g, "weapon", "level"));
            Assert.Equal(4000, (int)g.Server.Player["user"]["gold"]);

            // advance: the player's level is under the equipment's level + 10
            g.Do("click " + Forge + "TopButton/Grid/Advance_Btn"); g.Do("wait 1");
            ForgeChooseWeapon(g);
            g.Do("click " + Forge + "ButtomPanel/ShowEquip(Clone)/UseBtn"); g.Do("wait 1");
            Assert.Contains("到达11级后装备可以进阶", g.Dump(Dialogs + "/ConfirmDialog"));
            Assert.Equal(10001, (int)Worn(g, "weapon"));
        }

        [Fact]
        public void ForgeAnswersTooLittleGoldWithTheAffirmDialogAndAdvancesWhenLevelAndMaterialsSuffice()
        {
            using var g = new GameSession();
            // Gold is cut to 1000 so the 1500 level-up cannot be paid, and the player level is
            // raised to 11 so advance is allowed; both must be set before EnterMainScreen loads
            // the player.
            g.Server.Player["user"]["gold"] = 1000;
            g.Server.Player["user"]["lv"] = 11;
            g.EnterMainScreen();
            g.Do("click M6Main/Canvas/HUDLayer/HUDLayer/Bottom/PakageBtn"); g.Do("wait 2");
            g.Do("click M6Main/Canvas/SceneLayer/PackageView/Bottom/Build"); g.Do("wait 2");
            ForgeChooseWeapon(g);
            g.Do("click " + Forge + "ButtomPanel/ShowEquip(Clone)/UseBtn"); g.Do("wait 1");
            // Too little gold shows the AffirmDialog asking the player to go make gold, and the
            // weapon level stays 0.
            Assert.Contains("Content Text \"主宰，咱钱不够了，去点石成金吧！\"", g.Dump(Dialogs + "/AffirmDialog"));
            Assert.Equal(0, (int)Worn(g, "weapon", "level"));

            // advance to the next sword: 2 forge stones and 200 gold
            g.Do("click " + Forge + "TopButton/Grid/Advance_Btn"); g.Do("wait 1");
            ForgeChooseWeapon(g);
            // The advance tab shows the required player level LV.11 as its result label.
            Assert.Contains("plusAfter Text \"LV.11\"", g.Dump(Forge + "ButtomPanel"));
            g.Do("click " + Forge + "ButtomPanel/ShowEquip(Clone)/UseBtn"); g.Do("wait 3");
            // Advancing swaps the worn Iron Sword for the Steel Sword (10003), spending 2 of the 3
            // forge stones (39001) and 200 gold: 1000 − 200 = 800.
            Assert.Equal(10003, (int)Worn(g, "weapon"));
            Assert.Equal(1, BagNum(g, 39001));
            Assert.Equal(800, (int)g.Server.Player["user"]["gold"]);
            Assert.Contains("Name Text \"Steel Sword\"", g.Dump(Forge + "ButtomPanel"));
        }

        [Fact]
        public void ForgeInlaysAndUnloadsAGemReforgesAndComposesGems()
        {
            using var g = new GameSession();
            // The bag is edited in place before login: 10 Healing Potions (20001) are exactly one
            // reforge's worth.
            var bag = (JArray)g.Server.Player["bag"]["bagInfo"];
            bag.First(e => (int)e["itemId"] == 20001)["num"] = 10;
            g.EnterMainScreen();
            g.Do("click M6Main/Canvas/HUDLayer/HUDLayer/Bottom/PakageBtn"); g.Do("wait 2");
            g.Do("click M6Main/Canvas/SceneLayer/PackageView/Bottom/Build"); g.Do("wait 2");

            // inlay: the weapon chosen, a ruby into its first hole, then unloaded
            g.Do("click " + Forge + "TopButton/Grid/Mosaic_Btn"); g.Do("wait 1");
            // The mosaic tab chooses its weapon through MainItemBtn, then hole 0 of MaterialsGo
            // opens the gem list.
            ForgeChooseWeapon(g, "MosaicView(Clone)/MainItemBtn/Effect");
            g.Do("click " + Forge + "ButtomPanel/MosaicView(Clone)/MaterialsGo/0/Effect"); g.Do("wait 1");
            Assert.Contains("Name Text \"Ruby\"", g.Dump(Dialogs + "/GemListView"));
            g.Do("click " + Dialogs + "/GemListView/emptyChooseGrid/GemDetail(Clone)/Detail/chooseBtn"); g.Do("wait 1");
            // Inlaying moves one ruby from the bag into gem[0]: 3 rubies become 2.
            Assert.Equal(40001, (int)Worn(g, "weapon", "gem[0]"));
            Assert.Equal(2, BagNum(g, 40001));
            g.Do("click " + Forge + "ButtomPanel/MosaicView(Clone)/MaterialsGo/0/Effect"); g.Do("wait 1");
            // Clicking a filled hole shows the current gem; its ChooseBtn unloads it, setting
            // gem[0] back to 0 and the bag back to 3 rubies.
            g.Do("click " + Dialogs + "/GemListView/currentGem/ChooseBtn"); g.Do("wait 1");
            Assert.Equal(0, (int)Worn(g, "weapon", "gem[0]"));
            Assert.Equal(3, BagNum(g, 40001));

            // reforge: 10 potions and 100 gold; a second time the potions are missing
            g.Do("click " + Forge + "TopButton/Grid/Change_Btn"); g.Do("wait 1");
            ForgeChooseWeapon(g, "Sophistication(Clone)/TopItem/Effect");
            // The material line is green when held meets needed (10/10) and turns red after the
            // reforge leaves 0/10.
            Assert.Contains("marterialNum Text \"<color=#57F10B>10/10</color>\"", g.Dump(Forge + "ButtomPanel"));
            g.Do("click " + Forge + "ButtomPanel/Sophistication(Clone)/SophistBtn"); g.Do("wait 1");
            // One reforge raises the weapon's reforge count to 1 and gives 1 attack, taking all 10
            // potions.
            Assert.Equal(1, (int)Worn(g, "weapon", "reforge"));
            Assert.Equal(0, BagNum(g, 20001));
            string reforge = g.Dump(Forge + "ButtomPanel");
            Assert.Contains("attackNum Text \"1\"", reforge);
            Assert.Contains("marterialNum Text \"<color=#E41401>0/10</color>\"", reforge);
            // A second reforge is refused on the client with the not-enough-items tip, and the
            // reforge count stays 1.
            g.Do("click " + Forge + "ButtomPanel/Sophistication(Clone)/SophistBtn"); g.Do("wait 1");
            Assert.Contains("道具不足！", g.Dump(Dialogs));
            Assert.Equal(1, (int)Worn(g, "weapon", "reforge"));

            // compose: two rubies into a big ruby
            g.Do("click " + Forge + "TopButton/Grid/Compound_Btn"); g.Do("wait 1");
            // The compose tab's chooser lists the rubies; choosing one shows its result, Big Ruby,
            // and the held/needed count 3/2.
            g.Do("click " + Forge + "ButtomPanel/CompoundView(Clone)/ChooseCompoundGemView/ChooseItemIV/Effect"); g.Do("wait 1");
            g.Do("click " + Dialogs + "/GemListView/emptyChooseGrid/GemDetail(Clone)/Detail/chooseBtn"); g.Do("wait 1");
            string compose = g.Dump(Forge + "ButtomPanel");
            Assert.Contains("NameText Text \"Big Ruby\"", compose);
            Assert.Contains("MaterialText Text \"Ruby<color=#57F10B>（3/2）</color>\"", compose);
            // Composing takes 2 of the 3 rubies and gives one Big Ruby (40002), leaving 1 ruby.
            g.Do("click " + Forge + "ButtomPanel/CompoundView(Clone)/CompoundGemView/UseBtn"); g.Do("wait 3");
            Assert.Equal(1, BagNum(g, 40002));
            Assert.Equal(1, BagNum(g, 40001));
            // one ruby left (shown red): the server refuses, its message shown on top
            Assert.Contains("MaterialText Text \"Ruby<color=#E41401>（1/2）</color>\"", g.Dump(Forge + "ButtomPanel"));
            // With 1 of 2 rubies the compose still goes to the server, whose refusal arrives as a
            // TopMsg and changes nothing in the bag.
            g.Do("click " + Forge + "ButtomPanel/CompoundView(Clone)/CompoundGemView/UseBtn"); g.Do("wait 1");
            Assert.Contains("TopMsg Text \"not enough items\"", g.Dump("M6Main/Canvas/TopMsgLayer"));
            Assert.Equal(1, BagNum(g, 40002));
            // Gold ends at 9800 from the 10000 start, 100 of which is the reforge's.
            Assert.Equal(9800, (int)g.Server.Player["user"]["gold"]);
        }

        [Fact]
        public void WeaponListsOfferTheEquipmentThePlayerCanUseAndTheOneWornNow()
        {
            using var g = new GameSession();
            g.EnterMainScreen();
            // Builds a bag entry with num 1; uid is the user item id and id the item table id.
            static Galletor.Hunter.Model.Package.PackageInfoVO Item(int uid, int id) { return new Galletor.Hunter.Model.Package.PackageInfoVO { userItemId = uid, itemId = id, num = 1 }; }
            // The bag mixes an armour the player can wear (10002), a potion (20001) and the
            // level-11 Steel Sword (10003), to show which ones the list filters out.
            var bag = new[] { Item(2, 10002), Item(3, 20001), Item(9, 10003) };
            Galletor.Hunter.Model.Package.PackageInfoVO chosen = null;

            // the attribute list: equipment only, none above the player's level (the level-11 sword)
            Galletor.Hunter.Framework.Dialog.DialogSystem.Instance.ShowAttrWeaponList(bag, c => chosen = c); g.Do("wait 1");
            string list = g.Dump(Dialogs + "/WeaponListView");
            Assert.Contains("WeaponName Text \"Leather Armour +0\"", list);
            Assert.DoesNotContain("Steel Sword", list);
            Assert.DoesNotContain("Healing Potion", list);
            g.Do("click " + WeaponList + "WeaponDetail(Clone)/Detail/chooseBtn"); g.Do("wait 1");
            // The choose button hands back the offered armour's own bag entry.
            Assert.Equal(10002, chosen.itemId);

            // with the one worn now above the list
            Galletor.Hunter.Framework.Dialog.DialogSystem.Instance.ShowAttrHasWeaponList(bag, Item(1, 10001), c => chosen = c); g.Do("wait 1");
            list = g.Dump(Dialogs + "/WeaponListView/WeaponTips/Attr_Choose");
            Assert.Contains("WeaponName Text \"Iron Sword +0\"", list);
            Assert.Contains("BattleNum Text \"1020\"", list);
            Assert.Contains("WeaponName Text \"Leather Armour +0\"", list);
        }

        [Fact]
        public void SmeltTurnsTheChosenBagEquipmentIntoSmeltingPointsAndAutoSmeltingIsSet()
        {
            using var g = new GameSession();
            ((JArray)g.Server.Player["bag"]["bagInfo"]).Add(JObject.Parse("{\"userItemId\":9,\"itemId\":10001,\"level\":0,\"num\":1,\"et\":0,\"gem\":[0,0],\"reforge\":0}"));
            g.EnterMainScreen();
            g.Do("click M6Main/Canvas/HUDLayer/HUDLayer/Bottom/PakageBtn"); g.Do("wait 2");
            g.Do("click M6Main/Canvas/SceneLayer/PackageView/Bottom/Smelting"); g.Do("wait 2");
            const string Slots = "M6Main/Canvas/SceneLayer/SmeltView/SmeltMartialPanel/";
            // both bag equipments fill the furnace; one taken out and chosen again from the bag's weapon list
            g.Do("click " + Slots + "SmeltMartialDetail(Clone)"); g.Do("wait 1");
            g.Do("click " + Slots + "SmeltMartialDetail(Clone)"); g.Do("wait 1");
            string list = g.Dump(Dialogs + "/WeaponListView");
            // Only the item taken out is offered, since the other is still in the furnace: exactly
            // one WeaponName entry.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(list, "WeaponName Text"));
            g.Do("click " + WeaponList + "WeaponDetail(Clone)/Detail/chooseBtn"); g.Do("wait 1");

            // Both pieces smelt for 2 points in all, which the result, the view's counter and the
            // server's smelting value all show.
            g.Do("click M6Main/Canvas/SceneLayer/SmeltView/SmeltButton"); g.Do("wait 2");
            Assert.Contains("InfoLabe Text \"获得了熔炼值:2\"", g.Dump("M6Main/Canvas/SceneLayer/SmeltView/SmeltResult"));
            Assert.Contains("SmeltNumText Text \"2\"", g.Dump("M6Main/Canvas/SceneLayer/SmeltView"));
            Assert.Equal(2, (int)g.Server.Player["user"]["smelting"]);
            Assert.Equal(0, BagNum(g, 10002) + BagNum(g, 10001));
            // The bag holds no equipment afterwards, so the furnace reports the empty bag in a
            // ConfirmDialog that must be closed before the HUD can be used.
            Assert.Contains("Content Text \"主宰背包已空，请改日再来！\"", g.Dump(Dialogs + "/ConfirmDialog"));

            // auto smelting of white equipment, from the settings
            g.Do("click " + Dialogs + "/ConfirmDialog/Button"); g.Do("wait 1");
            g.Do("click M6Main/Canvas/HUDLayer/HUDLayer/Btn_Head"); g.Do("wait 1");
            g.Do("click " + Dialogs + "/VIPView/OptionBtn"); g.Do("wait 1");
            // SmeltOpenBtn turns auto smelting on and S_WhiteBtn picks white quality, which the
            // server keeps as is_auto_smelting 1 and smelting_quality "0".
            g.Do("click " + Dialogs + "/SettingDialog/SmeltOpenBtn");
            g.Do("click " + Dialogs + "/SettingDialog/S_WhiteBtn");
            g.Do("click " + Dialogs + "/SettingDialog/OK_Btn"); g.Do("wait 1");
            Assert.Contains("Content Text \"设置修改成功\"", g.Dump(Dialogs + "/ConfirmDialog"));
            Assert.Equal(1, (int)g.Server.Player["settings"]["is_auto_smelting"]);
            Assert.Equal("0", (string)g.Server.Player["settings"]["smelting_quality"]);
        }

        [Fact]
        public void BagListsItemsOpensLockedGridsUsesAndSellsItemsAndShowsTips()
        {
            using var g = new GameSession();
            g.EnterMainScreen();
            g.Do("click M6Main/Canvas/HUDLayer/HUDLayer/Bottom/PakageBtn"); g.Do("wait 2");
            string bag = g.Dump("M6Main/Canvas/SceneLayer/PackageView");
            // The bag shows 7 used of 10 open cells.
            Assert.Contains("Count Text \"7/10\"", bag);
            Assert.Contains("Num Text \"Lv.1\"", bag); // the better quality first: jade, blade, equipment, material ×3, gems ×3, coins, props ×5
            // Order check by position in the dump: the level-tagged equipment comes before the ×3
            // stacks, and those before the ×5 stack.
            Assert.True(bag.IndexOf("Num Text \"Lv.1\"") < bag.IndexOf("\"×3\"") && bag.IndexOf("\"×3\"") < bag.IndexOf("\"×5\""));

            // a locked grid: the diamonds of grids 10 and 11 (20 + 30), then paid
            g.Do("click " + Grid + "11"); g.Do("wait 1");
            Assert.Contains("Num Text \"50\"", g.Dump(Dialogs + "/PackageDialog"));
            g.Do("click " + Dialogs + "/PackageDialog/Ok"); g.Do("wait 1");
            // Paying opens both: slots go from 10 to 12 and diamonds from 1000 to 950.
            Assert.Contains("Count Text \"7/12\"", g.Dump("M6Main/Canvas/SceneLayer/PackageView"));
            Assert.Equal(12, (int)g.Server.Player["bag"]["slot"]);
            Assert.Equal(950, (int)g.Server.Player["user"]["diamond"]);

            // tips of the props item, used
            g.Do("click " + Grid + "6"); g.Do("wait 1");
            string tips = g.Dump(Dialogs + "/PropsView");
            Assert.Contains("name Text \"Healing Potion\"", tips);
            Assert.Contains("ItemNum Text \"5\"", tips);
            g.Do("click " + Dialogs + "/PropsView/ItemTips/btns/useItem/use_btn"); g.Do("wait 1");
            Assert.Contains("TopNameText Text \"使用成功\"", g.Dump(Dialogs + "/GetItemDialog"));
            Assert.Equal(4, BagNum(g, 20001));

            // the material sold: 3 forge stones at 40
            g.Do("click " + Grid + "3"); g.Do("wait 1");
            g.Do("click " + Dialogs + "/PropsView/ItemTips/btns/material/sell_btn"); g.Do("wait 1");
            Assert.Contains("Content Text \"您本次出售获得120金币\"", g.Dump(Dialogs + "/ConfirmDialog"));
            Assert.Equal(0, BagNum(g, 39001));
            Assert.Equal(10120, (int)g.Server.Player["user"]["gold"]);

            // the equipment's tips: one gem slot a quality level
            g.Do("click " + Grid + "2"); g.Do("wait 1");
            tips = g.Dump(Dialogs + "/PropsView");
            Assert.Contains("name Text \"Leather Armour\"", tips);
            Assert.Contains("equip_Btn Button", tips);

            // the bag's Build button opens the forge, asking for an equipment to choose
            g.Do("click M6Main/Canvas/SceneLayer/PackageView/Bottom/Build"); g.Do("wait 2");
            // Opening the forge from the bag without a weapon shows the prompt to choose the
            // equipment to strengthen.
            Assert.Contains("IntroduceTxt Text \"请选择要强化的装备\"", g.Dump("M6Main/Canvas/SceneLayer/ForgeView"));
        }
    }
}
