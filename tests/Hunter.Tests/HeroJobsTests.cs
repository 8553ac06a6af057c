/*
 * Drives the hero screens opened from the main screen (attributes, titles, artifact, martial
 * skills, acupoints, god sacrifice and godheads) through a fresh GameSession per test. A test may
 * first edit the server's player JSON, then signs in, clicks paths under M6Main and checks both
 * the dumped screen text and the server-side player record. The helpers build on one another:
 * OpenAttributes signs in, so server edits must come before it, and OpenArtifact and OpenGodHeads
 * start from it. ClickInLastDialog clicks straight on scene objects, WaitFor polls in game time,
 * and BagCount and ListAt read the server's bag and lists back. Being in the "Player" collection,
 * these tests never run in parallel with the fights tests, which share the same client singletons.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>The hero screens opened from the main screen.</summary>
    [Collection("Player")]
    public class HeroJobsTests
    {
        /// <summary>
        /// Ends with a slash, so callers append "Bottom/..." straight after it.
        /// </summary>
        const string Hud = "M6Main/Canvas/HUDLayer/HUDLayer/";
        const string Attr = "M6Main/Canvas/SceneLayer/AttributeView";
        const string Titles = "M6Main/Canvas/DialogLayer/TitleDialog";

        /// <summary>
        /// Signs in as the default account through EnterMainScreen, so any change to the server's
        /// player must already be made. Opens the attribute screen from the bottom bar, waits 2 s
        /// of game time for its answers and returns the dump of the whole AttributeView.
        /// </summary>
        static string OpenAttributes(GameSession game)
        {
            game.EnterMainScreen();
            game.Do("click " + Hud + "Bottom/AttributBtn");
            game.Do("wait 2");
            return game.Dump(Attr);
        }

        /// <summary>
        /// A click on a button of the newest dialog of that name (the world boss's start, 12:00, 18:00 and 21:00 for half
        /// an hour, opens an AffirmDialog of its own at the sign-in).
        /// </summary>
        static void ClickInLastDialog(GameSession game, string dialog, string path)
        {
            // Reads the live scene rather than going through a player command. Children are walked
            // from the last back to the first, so when several dialogs share a name the newest one
            // is taken.
            var layer = GameObject.Find("M6Main/Canvas/DialogLayer").transform;
            for (int i = layer.childCount - 1; i >= 0; i--)
            {
                if (layer.GetChild(i).name == dialog)
                {
                    // onClick.Invoke runs the listeners directly, whatever the button's
                    // interactable state. One frame then lets the handlers' requests and redraws
                    // go through before the caller waits or dumps.
                    layer.GetChild(i).Find(path).GetComponent<Button>().onClick.Invoke();
                    game.Do("frames 1");
                    return;
                }
            }
            // Reached only when no child of the dialog layer has that name.
            Assert.Fail("no " + dialog);
        }

        [Fact]
        public void AttributesShowTheHerosStatsPowerAndEquipmentSlots()
        {
            using (var game = new GameSession())
            {
                string screen = OpenAttributes(game);
                var user = game.Server.Player["user"];
                // Expected numbers come from the server's user record, so the test follows
                // whatever attack, armor and hp the server's player holds.
                Assert.Contains("Txt_Fighting Text \"" + (int)user["attack"] + "\"", screen);
                Assert.Contains("Txt_Defense Text \"" + (int)user["armor"] + "\"", screen);
                Assert.Contains("Txt_Life Text \"" + (int)user["hp"] + "\"", screen);
                Assert.Contains("helmet", screen);
                Assert.Contains("LevelText Text \"Lv.1\"", screen); // the weapon worn
            }
        }

        [Fact]
        public void TitlesListTheOwnedOnesAndChangeTheWornOne()
        {
            using (var game = new GameSession())
            {
                OpenAttributes(game);
                game.Do("click " + Attr + "/TitleButton");
                game.Do("wait 2");
                // No title is picked when the dialog opens, so equipping is off.
                Assert.Contains("EquipButton Button (disabled)", game.Dump(Titles)); // nothing chosen yet

                // "#3" addresses the third TitleDetail(Clone) among siblings of the same name: "no
                // title", title 1, then title 2.
                game.Do("click " + Titles + "/TitleGrid/TitleDetail(Clone)#3"); // after "no title", title 1: title 2: not owned (player.titles holds 1 only), the button stays off
                Assert.Contains("GetWayText Text \"title 2\"", game.Dump(Titles));
                // Sent through game.Player.Command rather than game.Do, because Do would fail the
                // test on the error answer that is expected here.
                Assert.StartsWith("error: not interactable", game.Player.Command("click " + Titles + "/EquipButton"));

                game.Do("click " + Titles + "/TitleGrid/TitleDetail(Clone)#2"); // title 1: owned
                Assert.Contains("GetWayText Text \"title 1\"", game.Dump(Titles));
                game.Do("click " + Titles + "/EquipButton");
                game.Do("wait 2");
                // The server's currTitle changes only after the 2 s wait lets the request be
                // answered. After that the dialog is closed.
                Assert.Equal(1, (int)game.Server.Player["user"]["currTitle"]);
                Assert.DoesNotContain("TitleDialog", game.Dump("M6Main/Canvas/DialogLayer"));
            }
        }

        [Fact]
        public void ArtifactAdvancesByDiamonds()
        {
            using (var game = new GameSession())
            {
                const string Art = "M6Main/Canvas/SceneLayer/ArtifactView";
                OpenAttributes(game);
                game.Do("click " + Attr + "/Top/SB_TopBar/ArtifactBtn");
                game.Do("click " + Attr + "/Btn_Advance");
                game.Do("wait 2");
                // The artifact view shows the next artifact's attack next to the current one.
                Assert.Contains("Txt_Fighting Text \"20\"", game.Dump(Art)); // the next artifact's attack (conf.artifact sid 2)

                int diamonds = (int)game.Server.Player["user"]["diamond"];
                game.Do("click " + Art + "/Btn_DiamondAdvance");
                game.Do("wait 1");
                // The diamond confirmation is clicked in the newest AffirmDialog, in case another
                // dialog of that name is already open.
                ClickInLastDialog(game, "AffirmDialog", "ItemTips/btns/useItem/ok_btn");
                game.Do("wait 2");
                // likewise goes from 1 to 2: the diamond advance reaches the next artifact at
                // once. Only a drop in diamonds is checked, not its amount.
                Assert.Equal(2, (int)game.Server.Player["user"]["likewise"]);
                Assert.True((int)game.Server.Player["user"]["diamond"] < diamonds);
            }
        }

        /// <summary>
        /// Same value as the local constant in ArtifactAdvancesByDiamonds, which hides this one
        /// inside that test.
        /// </summary>
        const string Art = "M6Main/Canvas/SceneLayer/ArtifactView";

        /// <summary>
        /// Same steps as the start of ArtifactAdvancesByDiamonds: sign in, attributes, artifact
        /// tab, then the Advance button opens the artifact view.
        /// </summary>
        static void OpenArtifact(GameSession game)
        {
            OpenAttributes(game);
            game.Do("click " + Attr + "/Top/SB_TopBar/ArtifactBtn");
            game.Do("click " + Attr + "/Btn_Advance");
            game.Do("wait 2");
        }

        /// <summary>Lets game time pass until the screen under path shows text (at most 5 seconds); the screen then.</summary>
        static string WaitFor(GameSession game, string path, string text)
        {
            // Up to 50 rounds of 0.1 s game time, so at most 5 s. The last dump is returned even
            // if the text never shows up, so callers still assert on it. GameSession.Until, by
            // contrast, sleeps in real time.
            string screen = game.Dump(path);
            for (int i = 0; i < 50 && !screen.Contains(text); i++)
            {
                game.Do("wait 0.1");
                screen = game.Dump(path);
            }
            return screen;
        }

        static int BagCount(GameSession game, int itemId)
        {
            int n = 0;
            // Adds up num over every stack with that itemId, so split stacks count together. An
            // item with no stack gives 0.
            foreach (var e in game.Server.Player["bag"]["bagInfo"]) { if ((int)e["itemId"] == itemId) { n += (int)e["num"]; } }
            return n;
        }

        [Fact]
        public void ArtifactTabShowsItsSkill()
        {
            using (var game = new GameSession())
            {
                OpenAttributes(game);
                game.Do("click " + Attr + "/Top/SB_TopBar/ArtifactBtn");
                // The skill button of the artifact tab opens a TipsDialog. Its text holds the
                // name, the level, the description and the next level's effect, joined by a
                // literal \n in the dump.
                game.Do("click " + Attr + "/SkillBtn"); // artifact 1's skill 101, then its next level
                game.Do("wait 1");
                Assert.Contains("TipsText Text \"<color=#E30BFD>Slash</color>  <color=#57F10B>Lv 1</color>\\n技能说明：Hits one foe for 120% attack\\n下级效果：Hits one foe for 140% attack\"",
                    game.Dump("M6Main/Canvas/DialogLayer/TipsDialog"));
            }
        }

        [Fact]
        public void ArtifactAdvancesByItemsBoughtInTheBuyDialog()
        {
            using (var game = new GameSession())
            {
                OpenArtifact(game);
                // The bag's count over what one try wants: 5 of 10.
                Assert.Contains("Txt_Consume Text \"消耗Healing Potion：5/10\"", game.Dump(Art));
                // artifact 1 wants 10 of item 20001, the bag holds 5: the buy dialog offers the 5 missing, no request
                game.Do("click " + Art + "/Btn_Advance");
                game.Do("wait 1");
                string dialog = game.Dump("M6Main/Canvas/DialogLayer/AttriBuyItemView");
                Assert.Contains("ItemNameText Text \"Healing Potion\"", dialog);
                // The quantity offered is only the shortfall, 10 − 5 = 5. The price of 500 for 5
                // items makes 100 diamonds each.
                Assert.Contains("IFNum InputField \"5\"", dialog);
                Assert.Contains("ItemBuyPriceText Text \"500\"", dialog);
                // likewisesch stays 0, so opening the buy dialog sent no advance request.
                Assert.Equal(0, (int)game.Server.Player["advance"]["likewisesch"]);

                game.Do("click M6Main/Canvas/DialogLayer/AttriBuyItemView/BuyBtn");
                game.Do("wait 2");
                Assert.Equal(10, BagCount(game, 20001));
                // 1000 − 500 = 500 diamonds, and the bag now holds the 10 that one try needs.
                Assert.Equal(500, (int)game.Server.Player["user"]["diamond"]);
                Assert.Contains("Txt_Consume Text \"消耗Healing Potion：10/10\"", game.Dump(Art));

                game.Do("click " + Art + "/Btn_Advance"); // the 10 items go, the blessing rises by 10 of 30
                game.Do("wait 2");
                Assert.Equal(0, BagCount(game, 20001));
                Assert.Equal(10, (int)game.Server.Player["advance"]["likewisesch"]);
                Assert.Equal(1, (int)game.Server.Player["user"]["likewise"]);
                // 10 of a 30 blessing, shown as 10 / 30 ≈ 0.33.
                Assert.Contains("Slider_Progress Slider 0.33", game.Dump(Art));
            }
        }

        [Fact]
        public void ArtifactAutoAdvanceBuysWhatIsShortUntilTheDiamondsRunOut()
        {
            using (var game = new GameSession())
            {
                OpenArtifact(game);
                // With auto-buy on, each automatic try buys the missing items before it advances.
                game.Do("toggle " + Art + "/Toggle_AutoBuy");
                game.Do("click " + Art + "/Btn_AutoAdvance");
                // The refusal message appears in the top-message layer, and WaitFor returns that
                // layer's dump.
                Assert.Contains("not enough diamond", WaitFor(game, "M6Main/Canvas/TopMsgLayer", "not enough diamond"));
                // first try: the 5 items and 5 bought (100 diamonds each); the second wants 10 bought, 1000 diamonds: refused
                Assert.Equal(0, BagCount(game, 20001));
                // The 5 items bought at 100 each took 1000 − 500. The second try would need all 10
                // bought, 1000 diamonds, which is more than 500.
                Assert.Equal(500, (int)game.Server.Player["user"]["diamond"]);
                Assert.Equal(10, (int)game.Server.Player["advance"]["likewisesch"]);
                // The refused purchase leaves auto-advance on: the stop button still shows.
                Assert.Contains("Btn_StopAutoAdvance Button", game.Dump(Art));
            }
        }

        [Fact]
        public void ArtifactAutoAdvanceRunsToTheNextArtifactOrStops()
        {
            using (var game = new GameSession())
            {
                OpenArtifact(game);
                // Raised after sign-in straight on the server's record. The purchases are charged
                // against the server's count.
                game.Server.Player["user"]["diamond"] = 100000; // enough for every try
                game.Do("toggle " + Art + "/Toggle_AutoBuy");
                game.Do("click " + Art + "/Btn_AutoAdvance");
                // the first try answered (each command waits for the answers), the next one is 0.3 s away:
                game.Do("click " + Art + "/Btn_StopAutoAdvance"); // it still goes, then no more
                game.Do("wait 3");
                // Two tries of 10 each reached the server: the one answered before the stop, and
                // the one already scheduled 0.3 s later.
                Assert.Equal(20, (int)game.Server.Player["advance"]["likewisesch"]);
                // 20 of 30 does not yet complete the blessing, so the artifact stays at 1.
                Assert.Equal(1, (int)game.Server.Player["user"]["likewise"]);

                // 20 + 10 = 30 fills the blessing. The artifact moves to 2, the blessing resets to
                // 0 and the view returns to the attributes with the AdvanceDialog shown.
                game.Do("click " + Art + "/Btn_AutoAdvance"); // the third try fills the blessing: artifact 2, back to the attributes
                game.Do("wait 3");
                Assert.Equal(0, (int)game.Server.Player["advance"]["likewisesch"]);
                Assert.Equal(2, (int)game.Server.Player["user"]["likewise"]);
                Assert.Contains("AdvanceDialog", game.Dump("M6Main/Canvas/DialogLayer"));
                Assert.Contains("AttributeView", game.Dump("M6Main/Canvas/SceneLayer"));
            }
        }

        const string Martial = "M6Main/Canvas/SceneLayer/MartialView/bottom/MartialDetail";

        /// <summary>
        /// Splits "section.field" at the dots and uses only the first two parts. Compact JSON makes
        /// the result comparable to literals such as "[102,301]". A name without a dot throws
        /// IndexOutOfRangeException.
        /// </summary>
        static string ListAt(GameSession game, string list)
        {
            var parts = list.Split('.');
            return game.Server.Player[parts[0]][parts[1]].ToString(Newtonsoft.Json.Formatting.None);
        }

        [Fact]
        public void MartialSkillsLevelUpMountAndUnload()
        {
            using (var game = new GameSession())
            {
                game.EnterMainScreen();
                game.Do("click " + Hud + "Bottom/MartialBtn");
                game.Do("wait 2");
                // The martial view opens with the first worn skill chosen, showing the cost of its
                // next level.
                string screen = game.Dump(Martial); // the first worn skill chosen: its next level's price and points
                Assert.Contains("martialName Text \"Slash\"", screen);
                Assert.Contains("PriceNum Text \"200\"", screen);
                Assert.Contains("消耗技能点:<color=lime>2</color>", screen);
                // "#2" picks the second object named LastPointText: the one that holds the value,
                // next to the one that holds the caption.
                Assert.Contains("LastPointText#2 Text \"10(点数已满)\"", screen); // the field's own, beside the object that holds its caption

                game.Do("click " + Martial + "/martialState/martialUpBtn");
                game.Do("wait 3");
                // 102 has taken 101's place in the worn list after the level-up.
                Assert.Equal("[102,301]", ListAt(game, "user.skills"));
                // The 10 points less the 2 spent.
                Assert.Equal(8, (int)game.Server.Player["user"]["spoints"]);
                // 10000 − 200, the price shown before the click.
                Assert.Equal(9800, (int)game.Server.Player["user"]["gold"]); // the price shown
                screen = game.Dump(Martial);
                // The two capture groups are minutes and seconds. For example, 09:57 becomes 9 ×
                // 60 + 57 = 597.
                var left = System.Text.RegularExpressions.Regex.Match(screen, "LastPointText#2 Text \"8 \\((\\d\\d):(\\d\\d)\\)\""); // the max less the 2, and the next point's countdown
                Assert.True(left.Success, screen);
                // The countdown restarts from the level-up, so after about 3 s it lies between 590
                // and 600 seconds.
                Assert.InRange(int.Parse(left.Groups[1].Value) * 60 + int.Parse(left.Groups[2].Value), 590, 600); // the clock started at the level-up, 3 s ago: at most skill_point_recover_time
                Assert.Contains("PriceNum Text \"300\"", screen); // level 3 next, at hero level 30
                Assert.Contains("需要等级:<color=red>30级</color>", screen);

                // "#3" is the first empty slot. Clicking it lists the skills that are not worn.
                game.Do("click " + Martial + "/BringSkillList/MartialItem(Clone)#3"); // the first empty slot (Thunder, worn second, opens at level 10): the skills not worn
                game.Do("wait 1");
                Assert.Contains("Name Text \"Whirlwind\"", game.Dump(Martial + "/NoEquipSkillGrid"));
                game.Do("click " + Martial + "/NoEquipSkillGrid/MartialItem(Clone)");
                game.Do("wait 2");
                // Whirlwind (201) leaves skill.skills, the unworn list, and is added at the end of
                // the worn list.
                Assert.Equal("[102,301,201]", ListAt(game, "user.skills"));
                Assert.Equal("[]", ListAt(game, "skill.skills"));

                game.Do("click " + Martial + "/Btn_Exchange"); // the chosen slot's skill: take it off
                game.Do("click " + Martial + "/Btn_Unload");
                game.Do("wait 2");
                Assert.Equal("[102,301]", ListAt(game, "user.skills"));
                // Unloading moves 201 back: the worn list is as before, and the unworn list holds
                // it again.
                Assert.Equal("[201]", ListAt(game, "skill.skills"));
            }
        }

        [Fact]
        public void MartialPointsCountDownToTheNextAndFillUp()
        {
            using (var game = new GameSession())
            {
                game.Server.Player["user"]["spoints"] = 9; // one short of the 10, the next in 5 minutes
                // spoints_ct is compared on the server's clock, so ClockOffset is added to UTC now
                // before the 300 s.
                game.Server.Player["user"]["spoints_ct"] = (int)System.DateTimeOffset.UtcNow.Add(game.Server.ClockOffset).ToUnixTimeSeconds() + 300;
                game.EnterMainScreen();
                game.Do("click " + Hud + "Bottom/MartialBtn");
                game.Do("wait 2");
                string screen = game.Dump(Martial);
                var left = System.Text.RegularExpressions.Regex.Match(screen, "LastPointText#2 Text \"9 \\((\\d\\d):(\\d\\d)\\)\"");
                Assert.True(left.Success, screen);
                // The countdown is the seconds left until spoints_ct, so it must stay at or under
                // the 300 s set above, less the time spent signing in.
                Assert.InRange(int.Parse(left.Groups[1].Value) * 60 + int.Parse(left.Groups[2].Value), 200, 300); // the seconds left, not the time the point comes
                // 330 s of game time runs past the 300 s with some margin, so the point arrives
                // and the countdown ends.
                game.Do("wait 330"); // a tick a second and a frame
                // Full at 10, the text shows no countdown.
                Assert.Contains("LastPointText#2 Text \"10(点数已满)\"", game.Dump(Martial)); // the last point counted
            }
        }

        [Fact]
        public void MartialSkillLevelUpWithTooLittleGoldIsRefusedByTheView()
        {
            using (var game = new GameSession())
            {
                // 150 is above level 1's 100 but below the 200 the view asks for, so the view's
                // own check refuses the level-up.
                game.Server.Player["user"]["gold"] = 150; // the price shown is level 2's 200, level 1's row says 100
                game.EnterMainScreen();
                game.Do("click " + Hud + "Bottom/MartialBtn");
                game.Do("wait 2");
                game.Do("click " + Martial + "/martialState/martialUpBtn");
                game.Do("wait 2");
                Assert.Contains("主宰没钱不好办事啊！", game.Dump("M6Main/Canvas/DialogLayer/ConfirmDialog"));
                Assert.Equal("[101,301]", ListAt(game, "user.skills"));
                // The gold and the worn list are unchanged: no level-up request reached the
                // server.
                Assert.Equal(150, (int)game.Server.Player["user"]["gold"]);
            }
        }

        [Fact]
        public void MartialSkillLevelUpWithTooFewPointsBuysThemForDiamonds()
        {
            using (var game = new GameSession())
            {
                game.Server.Player["user"]["spoints"] = 1; // the level wants 2, the next point comes later
                game.Server.Player["user"]["spoints_ct"] = 2000000000;
                game.EnterMainScreen();
                game.Do("click " + Hud + "Bottom/MartialBtn");
                game.Do("wait 2");
                // The cost is drawn in red when the points held are fewer than the level needs.
                Assert.Contains("消耗技能点:<color=red>2</color>", game.Dump(Martial));
                game.Do("click " + Martial + "/martialState/martialUpBtn");
                game.Do("wait 1");
                // Accepting the offer buys the missing point and levels up in one step.
                ClickInLastDialog(game, "AffirmDialog", "ItemTips/btns/useItem/ok_btn"); // 20 diamonds a missing point
                game.Do("wait 3");
                Assert.Equal("[102,301]", ListAt(game, "user.skills"));
                // One missing point at 20 diamonds: 1000 − 20 = 980. The single point held is
                // spent too, which leaves 0.
                Assert.Equal(980, (int)game.Server.Player["user"]["diamond"]);
                Assert.Equal(0, (int)game.Server.Player["user"]["spoints"]);
                Assert.Contains("PriceNum Text \"300\"", game.Dump(Martial));
            }
        }

        const string Regulating = "M6Main/Canvas/SceneLayer/MartialView/bottom/RegulatingDetail";

        static void OpenRegulating(GameSession game)
        {
            game.EnterMainScreen();
            game.Do("click " + Hud + "Bottom/MartialBtn");
            game.Do("wait 2");
            game.Do("click M6Main/Canvas/SceneLayer/MartialView/RegulatingBtn");
            game.Do("wait 2");
        }

        [Fact]
        public void AcupointsChargeInTurnForGoldAndRaiseTheHero()
        {
            using (var game = new GameSession())
            {
                OpenRegulating(game);
                // Meridian 1's acupoints are listed, and the first one, not yet charged, costs 100
                // gold.
                string screen = game.Dump(Regulating); // meridian 1's three acupoints, the first to charge for 100 gold
                Assert.Contains("PointName Text \"Baihui\"", screen);
                Assert.Contains("PointName Text \"Yintang\"", screen);
                Assert.Contains("PriceText Text \"100\"", screen);
                Assert.Contains("CurrentInfoText Text \"Baihui（未激活）", screen);

                game.Do("click " + Regulating + "/LevelUpBtn");
                game.Do("wait 3");
                Assert.Equal("[1001]", ListAt(game, "acupoint.sids"));
                // 10000 − 100 = 9900, and the charge also raises attack to 52.
                Assert.Equal(9900, (int)game.Server.Player["user"]["gold"]);
                Assert.Equal(52, (int)game.Server.Player["user"]["attack"]);
                Assert.Contains("PriceText Text \"200\"", game.Dump(Regulating)); // then Shenting

                game.Do("click " + Regulating + "/LevelUpBtn");
                game.Do("wait 3");
                Assert.Equal("[1001,1002]", ListAt(game, "acupoint.sids"));
                // The second acupoint costs 200, so 9900 − 200 = 9700. sids keeps the order of
                // charging.
                Assert.Equal(9700, (int)game.Server.Player["user"]["gold"]);
            }
        }

        [Fact]
        public void AcupointChargeWithTooLittleGoldOffersTheGoldShop()
        {
            using (var game = new GameSession())
            {
                game.Server.Player["user"]["gold"] = 50;
                OpenRegulating(game);
                game.Do("click " + Regulating + "/LevelUpBtn");
                game.Do("wait 2");
                // With 50 gold, the 100 charge is refused and the gold-shop prompt is shown. No
                // acupoint is added.
                Assert.Contains("主宰，咱钱不够了，去点石成金吧！", game.Dump("M6Main/Canvas/DialogLayer"));
                Assert.Equal("[]", ListAt(game, "acupoint.sids"));
            }
        }

        /// <summary>Puts a stack into the stand-in server's bag before the sign-in (the player starts without it).</summary>
        static void GiveBeforeSignIn(GameSession game, int userItemId, int itemId, int num)
        {
            ((Newtonsoft.Json.Linq.JArray)game.Server.Player["bag"]["bagInfo"]).Add(new Newtonsoft.Json.Linq.JObject
            {
                ["userItemId"] = userItemId, ["itemId"] = itemId, ["level"] = 0, ["num"] = num, ["et"] = 0, ["gem"] = null, ["reforge"] = 0
            });
        }

        [Fact]
        public void GodSacrificeFeedsTheBagsJadeToAStoneThatRisesALevel()
        {
            using (var game = new GameSession())
            {
                const string Dialog = "M6Main/Canvas/DialogLayer/GodSacrifactDialog";
                game.EnterMainScreen();
                game.Do("click " + Hud + "Bottom/MartialBtn");
                game.Do("wait 2");
                game.Do("click M6Main/Canvas/SceneLayer/MartialView/UnderstandBtn");
                game.Do("wait 2");
                // The god body's stone starts at Lv.0.
                Assert.Contains("LevelText Text \"Lv.0\"", game.Dump("M6Main/Canvas/SceneLayer/MartialView/bottom/GodBody"));
                game.Do("click M6Main/Canvas/SceneLayer/MartialView/bottom/GodBody/GodSacrificeGo/GodStoneGO(Clone)/GodStoneImg");
                game.Do("wait 1");
                Assert.Contains("TopNameText Text \"Stone of Might <color=#57F10B>Lv.0</color>\"", game.Dump(Dialog));

                // full_btn fills the slot with jade from the bag, and sacrifice_btn spends it.
                game.Do("click " + Dialog + "/Btns/full_btn"); // the jade fills the first slot
                game.Do("click " + Dialog + "/Btns/sacrifice_btn");
                game.Do("wait 2");
                Assert.Equal(0, BagCount(game, 30201));
                // Raising the stone changes its record's id, here to 2, which is shown as Lv.1.
                Assert.Equal(2, (int)game.Server.Player["sacrifices"][0]["id"]); // Lv.1
                string dialog = game.Dump(Dialog);
                Assert.Contains("TopNameText Text \"Stone of Might <color=#57F10B>Lv.1</color>\"", dialog);
                // The new level starts with 0 exp of its 3.
                Assert.Contains("ExpText Text \"0/3\"", dialog);
                Assert.Contains("LevelText Text \"Lv.1\"", game.Dump("M6Main/Canvas/SceneLayer/MartialView/bottom/GodBody"));

                game.Do("click " + Dialog + "/Btns/full_btn"); // nothing left to feed
                // Once the bag has no jade left, filling is refused with a ConfirmDialog.
                Assert.Contains("主宰包内没有符合条件的装备", game.Dump("M6Main/Canvas/DialogLayer/ConfirmDialog"));
            }
        }

        const string GodHead = Attr + "/Center/GodHead";
        const string GodHeadView = "M6Main/Canvas/SceneLayer/GodHeadView";

        /// <summary>
        /// Sign-in, attributes, then the godhead tab, so bag gifts must be made before calling it.
        /// </summary>
        static void OpenGodHeads(GameSession game)
        {
            OpenAttributes(game);
            game.Do("click " + Attr + "/Top/SB_TopBar/GodHeadBtn");
            game.Do("wait 2");
        }

        [Fact]
        public void GodHeadsUnlockAndSwitch()
        {
            using (var game = new GameSession())
            {
                // Added before sign-in because the client reads the bag while signing in.
                GiveBeforeSignIn(game, 91, 30102, 1); // a godhead seal
                OpenGodHeads(game);
                string screen = game.Dump(Attr);
                Assert.Contains("EquipBtn Button (disabled)", screen); // godhead 1001, the one worn
                Assert.Contains("Txt_Fighting Text \"10\"", screen);

                game.Do("click " + GodHead + "/RightBtn"); // godhead 2001, sealed: the seal in the bag unseals it
                game.Do("click " + GodHead + "/UnlockGO/UnlockBtn");
                game.Do("wait 2");
                // The second godhead's ttl becomes −1 once it is unsealed, and the seal is used
                // up.
                Assert.Equal(-1, (int)game.Server.Player["godhoods"][1]["godHood"]["ttl"]);
                Assert.Equal(0, BagCount(game, 30102));
                screen = game.Dump(GodHead);
                Assert.Contains("EquipBtn Button", screen);
                Assert.DoesNotContain("EquipBtn Button (disabled)", screen);

                game.Do("click " + GodHead + "/UseGO/EquipBtn");
                game.Do("wait 2");
                // Wearing it changes init.godHood.ini_id. The button of the godhead now worn turns
                // off again, and a ConfirmDialog reports the change.
                Assert.Equal(2001, (int)game.Server.Player["init"]["godHood"]["ini_id"]);
                Assert.Contains("EquipBtn Button (disabled)", game.Dump(GodHead));
                Assert.Contains("ConfirmDialog", game.Dump("M6Main/Canvas/DialogLayer"));
            }
        }

        [Fact]
        public void GodHeadStarsUpToTenThenAdvances()
        {
            using (var game = new GameSession())
            {
                GiveBeforeSignIn(game, 91, 30102, 1);
                // Four stones, two for each star-up, and the first godhead set to star 9.
                GiveBeforeSignIn(game, 92, 30101, 4); // two star-ups' stones
                game.Server.Player["godhoods"][0]["godHood"]["star"] = 9;
                OpenGodHeads(game);
                game.Do("click " + GodHead + "/UseGO/Advance");
                game.Do("wait 2");
                Assert.Contains("Btn_StarUp Button", game.Dump(GodHeadView));

                // A star-up adds 10 of a star's 20 exp: 10 / 20 = 0.5 on the slider. 4 − 2 = 2
                // stones are left, still enough for one more star-up.
                game.Do("click " + GodHeadView + "/Btn_StarUp"); // half the star's exp
                game.Do("wait 2");
                var god = game.Server.Player["godhoods"][0]["godHood"];
                Assert.Equal(10, (int)god["exp"]);
                Assert.Equal(2, BagCount(game, 30101));
                string view = game.Dump(GodHeadView);
                Assert.Contains("Slider_Progress Slider 0.5", view);
                Assert.Contains("Txt_Progress Text \"升星进度 10/20\"", view);
                Assert.Contains("Txt_Consume Text \"消耗Godhead Stone：2/2\"", view);

                // 20 of 20 completes star 10. Attack rises from 10 to 12, and the star-up button
                // gives way to the advance button.
                game.Do("click " + GodHeadView + "/Btn_StarUp"); // the tenth star: the advance is offered
                game.Do("wait 2");
                god = game.Server.Player["godhoods"][0]["godHood"];
                Assert.Equal(10, (int)god["star"]);
                Assert.Equal(12, (int)god["attack"]);
                string screen = game.Dump(GodHeadView);
                Assert.Contains("Btn_Advance Button", screen);
                Assert.DoesNotContain("Btn_StarUp", screen);
                Assert.Contains("Txt_AdvanceText Text \"进阶成功率80%\"", screen);
                Assert.Contains("Txt_Consume Text \"消耗Godhead Seal：1/1\"", screen);

                game.Do("click " + GodHeadView + "/Btn_Advance");
                game.Do("wait 2");
                god = game.Server.Player["godhoods"][0]["godHood"];
                // A successful advance raises the level to 2, sets stars back to 0 and uses the
                // seal, then the view returns to the attributes.
                Assert.Equal(2, (int)god["lv"]);
                Assert.Equal(0, (int)god["star"]);
                Assert.Equal(0, BagCount(game, 30102));
                Assert.Contains("AttributeView", game.Dump("M6Main/Canvas/SceneLayer"));

                // With no stones left, the first star-up of level 2 opens the buy dialog instead
                // of sending a request.
                game.Do("click " + GodHead + "/UseGO/Advance"); // no stones left for level 2's first star: the buy dialog
                game.Do("click " + GodHeadView + "/Btn_StarUp");
                game.Do("wait 1");
                Assert.Contains("ItemNameText Text \"Godhead Stone\"", game.Dump("M6Main/Canvas/DialogLayer/AttriBuyItemView"));
            }
        }

        [Fact]
        public void GodHeadStarUpThatCompletesAStarShowsItsAttack()
        {
            using (var game = new GameSession())
            {
                GiveBeforeSignIn(game, 92, 30101, 2); // one star-up's stones
                // Half of the first star's 20 exp is already held, so one star-up of 10 completes
                // it.
                game.Server.Player["godhoods"][0]["godHood"]["exp"] = 10; // half the first star
                OpenGodHeads(game);
                game.Do("click " + GodHead + "/UseGO/Advance");
                game.Do("wait 2");
                Assert.Contains("Txt_Fighting Text \"10\"", game.Dump(GodHeadView));
                game.Do("click " + GodHeadView + "/Btn_StarUp"); // the star's need reached: the godhead redrawn with its new attack
                game.Do("wait 2");
                Assert.Equal(1, (int)game.Server.Player["godhoods"][0]["godHood"]["star"]);
                // After the star is completed, the view is redrawn with the new attack, 12.
                Assert.Contains("Txt_Fighting Text \"12\"", game.Dump(GodHeadView));
            }
        }

        [Fact]
        public void GodHeadFitsUpAWeaponFromTheBag()
        {
            using (var game = new GameSession())
            {
                OpenGodHeads(game);
                // The weapon slot's effect opens a list of the bag's weapons that fit a godhead.
                game.Do("click " + GodHead + "/UseGO/weapon/Effect");
                game.Do("wait 1");
                Assert.Contains("WeaponName Text \"Godhead Blade +0\"", game.Dump("M6Main/Canvas/DialogLayer/WeaponListView"));
                game.Do("click M6Main/Canvas/DialogLayer/WeaponListView/WeaponTips/forge_Choose/ChooseForge/ScrollRect/Grid/WeaponDetail(Clone)/Detail/chooseBtn");
                game.Do("wait 2");
                // The chosen weapon moves out of the bag into the first godhead's equipment, and
                // the list closes.
                Assert.Equal(50001, (int)game.Server.Player["godhoods"][0]["equip"]["weapon"]["itemId"]);
                Assert.Equal(0, BagCount(game, 50001));
                Assert.DoesNotContain("WeaponListView", game.Dump("M6Main/Canvas/DialogLayer"));
            }
        }
    }
}
