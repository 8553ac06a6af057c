using Xunit;

namespace Hunter.Tests
{
    /// <summary>Issue 11: the hero screens opened from the main screen.</summary>
    [Collection("Player")]
    public class HeroJobsTests
    {
        const string Hud = "M6Main/Canvas/HUDLayer/HUDLayer/";
        const string Attr = "M6Main/Canvas/SceneLayer/AttributeView";

        [Fact]
        public void AttributesShowTheHerosStatsPowerAndEquipmentSlots()
        {
            using (var game = new GameSession())
            {
                game.EnterMainScreen();
                game.Do("click " + Hud + "Btn_Attribut");
                game.Do("wait 2");
                string screen = game.Dump(Attr);
                var user = game.Server.Player["user"];
                Assert.Contains("Txt_Fighting Text \"" + (int)user["attack"] + "\"", screen);
                Assert.Contains("Txt_Defense Text \"" + (int)user["armor"] + "\"", screen);
                Assert.Contains("Txt_Life Text \"" + (int)user["hp"] + "\"", screen);
                Assert.Contains("helmet", screen);
                Assert.Contains("LevelText Text \"Lv.1\"", screen); // the weapon worn
            }
        }
    }
}
