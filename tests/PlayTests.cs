/*
 * Plays the game end to end through the Play harness by typing pad, button and stick input,
 * stepping it forward, and checking the draw line it renders. StartGame is the shared entry that
 * every test here calls first: it joins the listed pads in the lobby and waits for the playing
 * HUD. The tests read and set static game state such as Game1.RandomNumber, Game1.Wave, Player1
 * and Guide.IsTrialMode, so a value changed in one test is still there for the next unless it is
 * restored.
 */
using System;
using Avatar_3D_Adventure;
using Microsoft.Xna.Framework.GamerServices;
using StandIn;
using Xunit;

namespace Tests
{
    public class PlayTests
    {
        /// <summary>Joins the given pads in the lobby and starts, up to the first wave's play.</summary>
        public static Game1 StartGame(params int[] pads)
        {
            Game1 game = Play.ShowLobby();
            foreach (int pad in pads) Play.Type(pad + " start");
            // After every listed pad has pressed start once, the first pad presses start again. An
            // empty pads array throws at pads[0].
            Play.Type(pads[0] + " start");
            Assert.True(Play.Shows("Sprites/hud"));
            return game;
        }

        [Fact]
        public void AWaveSpawnsInBatchesAndHitsWithTheRightStickScore()
        {
            // A fixed seed makes the spawns and hits in this test repeatable.
            Game1.RandomNumber = new Random(7);
            Game1 game = StartGame(1);
            Assert.Equal("Sprites/hud@126,70 | \"0\" | \"x3\" | backbuffer | \"WAVE 1\"", Play.Line);
            Assert.Equal(1, Terminal.Avatars);

            Assert.True(Play.Until(() => EntityFactory.HowManyActiveEnemies() > 0));
            // Enemies arrive in batches: five are active out of a wave of twenty.
            Assert.Equal(5, EntityFactory.HowManyActiveEnemies());
            Assert.Equal(20, GameState_Playing.GetInstance(game).currentWave.Count);

            // Each turn aims the right stick along (sin, cos) of the turn number, sweeping the aim
            // around until a hit scores or forty turns pass.
            for (int turn = 0; turn < 40 && Game1.Player1.Score == 0; turn++)
                Play.Type("rstick " + Math.Sin(turn) + " " + Math.Cos(turn), 30);
            Assert.True(Game1.Player1.Score > 0);
            Assert.Contains("\"" + Game1.Player1.Score + "\"", Play.Line);
        }

        [Fact]
        public void StartPausesAndStartResumesOrTheSecondItemQuitsToTheMenu()
        {
            Game1 game = StartGame(2);
            for (int step = 0; step < 60; step++) Play.Type("2 start", 1);
            Play.Steps(8);
            Assert.Equal("Menus/Pause_BG | Menus/All_Selector@465,356 | Menus/Pause_MenuItems", Play.Line);
            // Pad three never joined, yet its start still resumes, so the pause menu accepts start
            // from other pads.
            Play.Type("3 start");
            Assert.True(Play.Shows("Sprites/hud@890,70"));

            Play.Type("2 start");
            Assert.True(Play.Shows("Menus/Pause_BG"));
            Play.Type("a");
            Assert.True(Play.Shows("Sprites/hud@890,70"));

            Play.Type("2 start");
            Assert.True(Play.Shows("Menus/Pause_BG"));
            // Pushing down moves the selector from y 356 to 441, the second item. The stick is
            // then released.
            Play.Type("lstick 0 -1", 2);
            Play.Type("lstick 0 0");
            Assert.Equal("Menus/Pause_BG | Menus/All_Selector@465,441 | Menus/Pause_MenuItems", Play.Line);
            Play.Type("a");
            Assert.True(Play.Shows("Menus/Logo_BG | Menus/All_Selector"));
            Assert.Equal("m_menu", game.CurrentMusic.Name);
        }

        [Fact]
        public void ClearingTheLastWaveShowsTheWinScreen()
        {
            Game1 game = StartGame(1);
            GameState_Playing playing = GameState_Playing.GetInstance(game);
            // The win screen is tested with trial mode off. The finally block sets it back, since
            // the value is static.
            Guide.IsTrialMode = false;
            try
            {
                // Setting wave 29 with an emptied wave and no enemies makes a single step advance
                // to wave 30, which holds 150 entries.
                Game1.Wave = 29;
                playing.GameMode = GameMode.Attack;
                playing.GameTimer = 1;
                playing.currentWave.Clear();
                EntityFactory.clearEnemies();
                Play.Steps(1);
                Assert.Equal(30, Game1.Wave);
                Assert.Equal(150, playing.currentWave.Count);

                // Clearing the last wave the same way leads to the win screen within 60 steps and
                // switches the music to silence.
                playing.GameMode = GameMode.Attack;
                playing.GameTimer = 1;
                playing.currentWave.Clear();
                EntityFactory.clearEnemies();
                Assert.True(Play.Shows("Menus/Win_BG", 60));
                Assert.Equal("Silence", game.CurrentMusic.Name);
            }
            finally { Guide.IsTrialMode = true; }
        }
    }
}
