/*
 * Checks the main menu of the shared game: how the selector moves, how many items trial and full
 * mode have, and where Exit, Other Games and Purchase lead. ShowMenu shows the menu with a chosen
 * item selected and returns the game, and Selector gives the position at which the selector is
 * expected to be drawn for an item.
 */
using System;
using Avatar_3D_Adventure;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Items are 59 pixels apart from y 300; for example, item 4 gives
        /// Menus/All_Selector@726,536.
        /// </summary>
        static string Selector(int item) { return "Menus/All_Selector@726," + (300 + item * 59); }

        static Game1 ShowMenu(int item)
        {
            Play.ShowMenu(item);
            return Play.Game;
        }

        [Fact]
        public void TheSelectorMovesOncePerPushAndStopsAtTheFifthItemInTrial()
        {
            ShowMenu(0);
            // Holding the stick for 30 steps moves the selector by one item only; once it is let
            // go, five downs stop at item 4, the last item in trial.
            Play.Type("lstick 0 -1", 30);
            Assert.StartsWith("Menus/Logo_BG | " + Selector(1) + " |", Play.Line);
            Play.Type("lstick 0 0");
            for (int i = 0; i < 5; i++) Play.Type("down");
            Assert.Equal("Menus/Logo_BG | " + Selector(4) + " | Menus/Menu_MenuItems | Menus/Menu_Purchase", Play.Line);
            Play.Type("up");
            Assert.StartsWith("Menus/Logo_BG | " + Selector(3) + " |", Play.Line);
        }

        [Fact]
        public void InFullModeTheMenuHasFourItems()
        {
            ShowMenu(2);
            // Full mode is set after the menu shows; from item 2, two downs stop at item 3, and
            // Menu_Purchase is no longer drawn.
            Guide.IsTrialMode = false;
            try
            {
                Play.Type("down");
                Play.Type("down");
                Assert.Equal("Menus/Logo_BG | " + Selector(3) + " | Menus/Menu_MenuItems", Play.Line);
            }
            finally { Guide.IsTrialMode = true; }
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            Game1 game = ShowMenu(3);
            bool exited = false;
            EventHandler exiting = (sender, e) => exited = true;
            game.Exiting += exiting;
            Play.Type("start");
            // The handler is removed again because the same game object serves every later test.
            game.Exiting -= exiting;
            Assert.True(exited);
        }

        [Fact]
        public void OtherGamesBrowsesWithFadingPreviewsAndItsLastEntryReturnsToTheMenu()
        {
            Game1 game = ShowMenu(2);
            Play.Type("a", 40);
            Assert.Equal("Menus/otherGames_BG | Menus/game_Frequency | Menus/otherGames_GameList | Menus/otherGames_Selector@150,539", Play.Line);

            // Right moves the selector within 4 steps, but the preview image changes only after 30
            // more steps.
            Play.Type("right", 4);
            Assert.Equal("Menus/otherGames_BG | Menus/game_Frequency | Menus/otherGames_GameList | Menus/otherGames_Selector@250,539", Play.Line);
            Play.Steps(30);
            Assert.Equal("Menus/otherGames_BG | Menus/game_Plucky | Menus/otherGames_GameList | Menus/otherGames_Selector@250,539", Play.Line);

            Play.Type("right");
            Play.Type("right");
            // The last entry shows no preview image.
            Play.Type("right", 30);
            Assert.Equal("Menus/otherGames_BG | Menus/otherGames_GameList | Menus/otherGames_Selector@450,539", Play.Line);

            // Another track is set first so that the last assert proves leaving Other Games
            // restores m_menu.
            game.setMusic("m_break");
            Play.Type("a", 40);
            Assert.Equal("Menus/Logo_BG | " + Selector(0) + " | Menus/Menu_MenuItems | Menus/Menu_Purchase", Play.Line);
            Assert.Equal("m_menu", game.CurrentMusic.Name);
        }

        [Fact]
        public void PurchaseOpensSignInForNobodyAndTheMarketplaceLeavesTheGameInTrial()
        {
            Game1 game = ShowMenu(4);
            // With nobody signed in, A on Purchase prints the sign-in prompt, and the menu goes
            // back to item 0.
            Assert.Contains("sign-in:", Play.Printed(() => Play.Type("a")));
            Assert.Equal(0, GameState_Menu.GetInstance(game).selectedItem);

            Play.Type("2 signin Alice");
            // With pad 2 signed in, purchasing for player two goes straight to the marketplace,
            // and trial mode is still on afterwards.
            string printed = Play.Printed(() => game.PurchaseGame(Microsoft.Xna.Framework.PlayerIndex.Two));
            Assert.Contains("marketplace:", printed);
            Assert.DoesNotContain("sign-in:", printed);
            Assert.True(Guide.IsTrialMode);
        }
    }
}
