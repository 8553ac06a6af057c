using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Issue 11: the hero screens opened from the main screen.</summary>
    [Collection("Player")]
    public class HeroJobsTests
    {
        const string Hud = "M6Main/Canvas/HUDLayer/HUDLayer/";
        const string Attr = "M6Main/Canvas/SceneLayer/AttributeView";
        const string Titles = "M6Main/Canvas/DialogLayer/TitleDialog";

        static string OpenAttributes(GameSession game)
        {
            game.EnterMainScreen();
            game.Do("click " + Hud + "Btn_Attribut");
            game.Do("wait 2");
            return game.Dump(Attr);
        }

        /// <summary>A click on the n-th of the title dialog's rows (all of one name).</summary>
        static void ClickTitle(int n)
        {
            GameObject.Find(Titles + "/TitleGrid").transform.GetChild(n).GetComponent<Button>().onClick.Invoke();
        }

        [Fact]
        public void AttributesShowTheHerosStatsPowerAndEquipmentSlots()
        {
            using (var game = new GameSession())
            {
                string screen = OpenAttributes(game);
                var user = game.Server.Player["user"];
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
                Assert.Contains("EquipButton Button (disabled)", game.Dump(Titles)); // nothing chosen yet

                ClickTitle(2); // title 2: not owned (player.titles holds 1 only), the button stays off
                Assert.Contains("GetWayText Text \"title 2\"", game.Dump(Titles));
                Assert.StartsWith("error: not interactable", game.Player.Command("click " + Titles + "/EquipButton"));

                ClickTitle(1); // title 1: owned
                Assert.Contains("GetWayText Text \"title 1\"", game.Dump(Titles));
                game.Do("click " + Titles + "/EquipButton");
                game.Do("wait 2");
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
                Assert.Contains("Txt_Fighting Text \"20\"", game.Dump(Art)); // the next artifact's attack (conf.artifact sid 2)

                int diamonds = (int)game.Server.Player["user"]["diamond"];
                game.Do("click " + Art + "/Btn_DiamondAdvance");
                game.Do("wait 1");
                game.Do("click M6Main/Canvas/DialogLayer/AffirmDialog/ItemTips/btns/useItem/ok_btn");
                game.Do("wait 2");
                Assert.Equal(2, (int)game.Server.Player["user"]["likewise"]);
                Assert.True((int)game.Server.Player["user"]["diamond"] < diamonds);
            }
        }
    }
}
