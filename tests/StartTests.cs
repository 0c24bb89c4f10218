using Avatar_3D_Adventure;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashForThreeSecondsThenPressStartLoadsScoresAndOpensTheMenu()
        {
            Game1 game = Play.Game;
            Assert.Equal("Menus/splash", Play.BootLines[0]);
            int pressStartAt = Play.BootLines.FindIndex(line => line.Contains("PressStart_PressStart"));
            Assert.InRange(pressStartAt, 180, 240);

            Play.ShowPressStart();
            Play.Type("3 start");
            Assert.True(Play.Until(() => Play.Line == "Menus/Logo_BG | Menus/All_Selector@726,300 | Menus/Menu_MenuItems | Menus/Menu_Purchase"));
            // The pad that pressed start becomes the menu player.
            Assert.Equal(Microsoft.Xna.Framework.PlayerIndex.Three, Game1.MenuPlayer);
        }
    }
}
