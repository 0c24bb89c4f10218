/*
 * Checks the pre-game lobby through the shared game: which pads join and leave, how sign-in
 * changes the names shown, how many lives a new game gives, and what the trial-over screen does in
 * trial and in full mode. Tests reach the lobby through Play.ShowMenu or Play.ShowLobby and
 * compare the screen line that Terminal builds each frame; a leading number in a typed command
 * picks the pad, and pad 1 is used when there is none.
 */
using Avatar_3D_Adventure;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Tests
{
    public class LobbyTests
    {
        [Fact]
        public void PlayEmptiesTheLobbyWhereStartJoinsBLeavesAndBOnAnEmptyPadGoesBack()
        {
            Play.ShowMenu(0);
            // Player 2 is put in game before Play is chosen, yet every slot then shows PressA, so
            // choosing Play empties the lobby.
            Game1.Player2.InGame = true;
            Play.Type("a", 40);
            Assert.Equal("Menus/PreGame_BG | Menus/PreGame_PressA@203,153 | Menus/PreGame_PressA@738,153 | Menus/PreGame_PressA@203,465 | Menus/PreGame_PressA@738,465", Play.Line);

            // Start on pad 3 replaces its PressA slot with a frame, an unknown avatar and "Guest",
            // and the PressStart prompt appears once somebody has joined.
            Play.Type("3 start");
            Assert.Equal("Menus/PreGame_BG | Menus/PreGame_PressA@203,153 | Menus/PreGame_PressA@738,153 | fade@341,513,70x70 | Menus/PreGame_UnknownAvatar@344,516 | \"Guest\" | Menus/PreGame_PressA@738,465 | Menus/PreGame_PressStart", Play.Line);
            Play.Type("3 b");
            Assert.False(Game1.Player3.InGame);
            Assert.DoesNotContain("Guest", Play.Line);

            // B on a pad that is not in the lobby goes back to the menu; the 40 steps wait out the
            // fade.
            Play.Type("3 b", 40);
            Assert.StartsWith("Menus/Logo_BG | Menus/All_Selector", Play.Line);
        }

        [Fact]
        public void SignInReadsTheNamesAgainHalfASecondLater()
        {
            Play.ShowLobby();
            Play.Type("4 start");
            // Signing in through Terminal alone leaves "Guest" shown. X on pad 4 prints the
            // sign-in prompt and drops Guest at once, and "Bob" appears only between 20 and 26
            // steps later, about half a second at 60 steps per second.
            Play.Type("4 signin Bob");
            Assert.Contains("\"Guest\"", Play.Line);

            Assert.Contains("sign-in:", Play.Printed(() => Play.Type("4 x")));
            Assert.DoesNotContain("\"Guest\"", Play.Line);
            Play.Steps(20);
            Assert.DoesNotContain("\"Bob\"", Play.Line);
            Play.Steps(6);
            Assert.Contains("\"Bob\"", Play.Line);
        }

        [Fact]
        public void StartFromAJoinedPadStartsANewGameWithThreeLivesAloneAndNoneInCompany()
        {
            Play.ShowLobby();
            // The first start joins pad 1 and the second starts the game; the HUD then shows score
            // 0 and x3 lives.
            Play.Type("start");
            Play.Type("start");
            Assert.True(Play.Until(() => Play.Line == "Menus/Loading_BG"));
            Assert.True(Play.Until(() => Play.Line.StartsWith("Sprites/hud@126,70 | \"0\" | \"x3\"")));
            Assert.Equal(1, Game1.Wave);
            Assert.Equal(3, Game1.Player1.Lives);

            Play.ShowLobby();
            // With pads 1 and 3 joined, the asserts expect both players to start with 0 lives.
            Play.Type("start");
            Play.Type("3 start");
            Play.Type("3 start");
            Assert.True(Play.Until(() => Play.Line.StartsWith("Sprites/hud@126,70 | \"0\" | Sprites/hud@126,573")));
            Assert.Equal(0, Game1.Player1.Lives);
            Assert.Equal(0, Game1.Player3.Lives);
        }

        [Fact]
        public void InTrialTheFifthWaveShowsTrialOverWhoseItemsPurchaseOrGoBackToTheMenu()
        {
            Game1 game = Play.ShowLobby();
            GameState_Playing playing = GameState_Playing.GetInstance(game);
            Play.Type("start");
            Play.Type("start");
            Assert.True(Play.Shows("Sprites/hud@126,70"));

            // GameTimer at 1 makes the current mode end within the next steps: after wave 4 play
            // goes on to Attack, but Load at wave 5 brings trial-over within 60 steps.
            Game1.Wave = 4;
            playing.GameTimer = 1;
            Play.Steps(2);
            Assert.Equal(GameMode.Attack, playing.GameMode);

            Game1.Wave = 5;
            playing.GameMode = GameMode.Load;
            playing.GameTimer = 1;
            Assert.True(Play.Until(() => Play.Line == "Menus/TrialOver_BG | Menus/All_Selector@465,437 | Menus/TrialOver_MenuItems", 60));
            Assert.Contains("sign-in:", Play.Printed(() => Play.Type("a")));

            // The stick is held down for 2 steps and then let go, so the selector moves one item;
            // A there returns to the menu with its music.
            Play.Type("lstick 0 -1", 2);
            Play.Type("lstick 0 0");
            Play.Type("a", 40);
            Assert.StartsWith("Menus/Logo_BG | Menus/All_Selector", Play.Line);
            Assert.Equal("m_menu", game.CurrentMusic.Name);
        }

        [Fact]
        public void InFullModeTrialOverResumesPlay()
        {
            Game1 game = Play.ShowLobby();
            Play.Type("start");
            Play.Type("start");
            Assert.True(Play.Shows("Sprites/hud@126,70"));
            // Guide.IsTrialMode is static and shared by every test, so the finally block turns
            // trial mode back on even when an assert fails.
            Guide.IsTrialMode = false;
            try
            {
                Play.Show(GameState_TrialOver.GetInstance(game));
                Assert.True(Play.Shows("Sprites/hud@126,70", 40));
            }
            finally { Guide.IsTrialMode = true; }
        }
    }
}
