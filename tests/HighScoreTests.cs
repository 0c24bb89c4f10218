/*
 * Drives the one shared game through Play to check the high-score table: it is loaded from the
 * save file at the press-start screen, ranked against team scores after game over or a win,
 * written back, and handled when the file cannot be read or written. Row, SetTable and SetScores
 * put known values into the table and the four players' scores before a test acts.
 * PressStartToMenu goes from the press-start screen to the main menu, which is where the load
 * happens. All tests share one game and one save file, so each sets the state it relies on first.
 */
using System.IO;
using Avatar_3D_Adventure;
using Xunit;

namespace Tests
{
    public class HighScoreTests
    {
        /// <summary>AVSZ in the one folder under SavedGames/: the container the game opens, here by a press-start load.</summary>
        static string SaveFile
        {
            // Pressing start at the press-start screen makes the game open its container, which
            // creates SavedGames/<name>. So when that folder is missing, the getter presses start
            // first and then takes the first subfolder found.
            get
            {
                string saves = Path.Combine(Directory.GetCurrentDirectory(), "SavedGames");
                if (!Directory.Exists(saves)) PressStartToMenu(Play.Game);
                return Path.Combine(Directory.GetDirectories(saves)[0], "AVSZ");
            }
        }
        /// <summary>
        /// The main menu with the selector on item 0, the y of 300 that MenuTests.Selector gives
        /// for item 0; Menu_Purchase is drawn only in trial mode.
        /// </summary>
        const string MenuLine = "Menus/Logo_BG | Menus/All_Selector@726,300 | Menus/Menu_MenuItems | Menus/Menu_Purchase";
        /// <summary>
        /// The table expected when no save file is found: three rows of names, wave and score in
        /// draw order. Terminal joins the frame's items with " | " and keeps each distinct string
        /// once.
        /// </summary>
        const string SeededLine = "Menus/HighScores_BG | \"Ranger - Rookie - Scout - Ace\" | \"WAVE: 12\" | \"SCORE: 10000\" | " +
            "\"Plucky - Prisoner 13 - Spaceman - Pixel\" | \"WAVE: 7\" | \"SCORE: 5000\" | " +
            "\"Santa - Runner - Shooter - Killer\" | \"WAVE: 3\" | \"SCORE: 1000\"";

        /// <summary>
        /// Every row has wave 2 and filler names after the given first name, so rows are told apart
        /// by PlayerNames[0] and by score.
        /// </summary>
        static SaveGameData Row(int score, string name)
        {
            SaveGameData row = new SaveGameData();
            row.PlayerNames = new string[] { name, "b", "c", "d" };
            row.Wave = 2;
            row.Score = score;
            return row;
        }

        /// <summary>
        /// Replaces the whole array, so no row is shared with earlier state; callers pass scores
        /// highest first, as the table is ranked.
        /// </summary>
        static void SetTable(Game1 game, int first, int second, int third)
        {
            game.HighScores = new SaveGameData[] { Row(first, "first"), Row(second, "second"), Row(third, "third") };
        }

        /// <summary>
        /// Players 3 and 4 are zeroed so that only the first two scores make the team total; for
        /// example, 100 and 50 give the 150 that the win test expects.
        /// </summary>
        static void SetScores(int one, int two)
        {
            Game1.Player1.Score = one;
            Game1.Player2.Score = two;
            Game1.Player3.Score = 0;
            Game1.Player4.Score = 0;
        }

        /// <summary>
        /// Until stops after 1200 steps by default, so the test fails rather than hangs if the menu
        /// never shows.
        /// </summary>
        static void PressStartToMenu(Game1 game)
        {
            Play.ShowPressStart();
            Play.Type("start");
            Assert.True(Play.Until(() => Play.Line == MenuLine));
        }

        [Fact]
        public void PressStartLoadsTheSavedTable()
        {
            Game1 game = Play.Game;
            SetTable(game, 900, 800, 700);
            // The saved table differs from the one left in memory, so the asserts pass only if
            // pressing start reads the file back; the name check shows that names load as well as
            // scores.
            game.SaveGame.Save();
            SetTable(game, 3, 2, 1);

            PressStartToMenu(game);

            Assert.Equal(new[] { 900, 800, 700 }, new[] { game.HighScores[0].Score, game.HighScores[1].Score, game.HighScores[2].Score });
            Assert.Equal("second", game.HighScores[1].PlayerNames[0]);
        }

        [Fact]
        public void WithNoSaveFileTheSeededTableShowsAndAButtonReturnsToTheFirstMenuItem()
        {
            Game1 game = Play.Game;
            // With the file gone, the next press-start load has nothing to read, and the test
            // expects the seeded table from it.
            File.Delete(SaveFile);
            PressStartToMenu(game);

            Play.Type("down");
            Play.Type("a");
            Assert.True(Play.Until(() => Play.Line == SeededLine));

            // Y leaves the table; the menu is expected back on item 0, not on item 1, which opened
            // it.
            Play.Type("y");
            Assert.True(Play.Until(() => Play.Line == MenuLine));
            Assert.Equal(0, GameState_Menu.GetInstance(game).selectedItem);
        }

        [Fact]
        public void GameOverRanksTheTeamSavesAndShowsHighScores()
        {
            Game1 game = Play.Game;
            Play.Show(GameState_Menu.GetInstance(game));
            GameState_Menu.GetInstance(game).selectedItem = 0;
            Play.Type("a");
            Play.Steps(40);
            Play.Type("start");
            Play.Type("start");
            // Game over is awaited for up to 3000 steps, more than the default 1200.
            Assert.True(Play.Until(() => Play.Line == "Menus/GameOver_BG", 3000));

            // The table and scores are set only once game over shows, so play cannot change them.
            // A team of 250 then ranks second under 300, as Guest with wave 1, and the file must
            // hold it.
            SetTable(game, 300, 200, 100);
            SetScores(250, 0);
            Play.Type("b");
            Assert.True(Play.Until(() => Play.Line.StartsWith("Menus/HighScores_BG | \"first - b - c - d\" | \"WAVE: 2\" | \"SCORE: 300\" | \"Guest - --- - --- - ---\" | \"WAVE: 1\" | \"SCORE: 250\"")));
            Assert.Contains("<Score>250</Score>", File.ReadAllText(SaveFile));
        }

        [Fact]
        public void WinRanksTheTeamSavesAndShowsHighScores()
        {
            Game1 game = Play.Game;
            // SavingCompleted is cleared because an earlier test may leave it set; start then
            // comes from pad 4, not from the menu pad that Show set.
            GameState_Win.GetInstance(game).SavingCompleted = false;
            Play.Show(GameState_Win.GetInstance(game));
            SetTable(game, 300, 200, 100);
            SetScores(100, 50);

            Play.Type("4 start");

            Assert.True(Play.Until(() => Play.Line.StartsWith("Menus/HighScores_BG") && Play.Line.Contains("\"SCORE: 150\"")));
            // 150 falls between 200 and 100, so it takes the third row and 100 drops out.
            Assert.Equal(150, game.HighScores[2].Score);
            Assert.Contains("<Score>150</Score>", File.ReadAllText(SaveFile));
        }

        [Fact]
        public void AnUnreadableSaveShowsCorruptAfterThreeTriesAndTheNextSaveOverwritesIt()
        {
            Game1 game = Play.Game;
            // Text that is not XML makes loading fail: after 110 steps press-start still shows,
            // and the corrupt notice is expected within 200 more.
            File.WriteAllText(SaveFile, "not a table");
            Play.ShowPressStart();
            Play.Type("start");
            Play.Steps(110);
            Assert.Equal(Play.PressStartLine, Play.Line);

            Assert.True(Play.Until(() => Play.Line == "Menus/Corrupt_Corrupt", 200));
            Play.Type("2 x");
            Assert.True(Play.Until(() => Play.Line == MenuLine));

            // After the notice, a save writes a fresh XML document over the unreadable text.
            game.SaveGame.Save();
            Assert.StartsWith("<?xml", File.ReadAllText(SaveFile));
        }

        [Fact]
        public void SavingGivesUpOnTheThirdFailureInARow()
        {
            Game1 game = Play.Game;
            Play.Show(GameState_Win.GetInstance(game));
            // While this handle is open with FileShare.None, the game cannot open the file, so
            // each Save inside fails; two failures leave SavingCompleted false, and the third
            // Save, after the handle closes, sets it.
            using (File.Open(SaveFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
            {
                game.SaveGame.Save();
                game.SaveGame.Save();
                Assert.False(GameState_Win.GetInstance(game).SavingCompleted);
            }
            game.SaveGame.Save();
            Assert.True(GameState_Win.GetInstance(game).SavingCompleted);
            GameState_Win.GetInstance(game).SavingCompleted = false;

            // Three failures in a row still set SavingCompleted, and 40 steps later the corrupt
            // notice shows.
            using (File.Open(SaveFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
            {
                game.SaveGame.Save();
                game.SaveGame.Save();
                game.SaveGame.Save();
            }
            Assert.True(GameState_Win.GetInstance(game).SavingCompleted);
            Play.Steps(40);
            Assert.Equal("Menus/Corrupt_Corrupt", Play.Line);
        }

        [Fact]
        public void RankingKeepsTiesAndShiftsLowerRowsAsCopies()
        {
            Game1 game = Play.Game;
            // The team total 150 + 50 = 200 ties the second row; the new row goes below it, so
            // "second" keeps index 1 and 100 drops off.
            SetTable(game, 300, 200, 100);
            SetScores(150, 50);
            game.RefreshHighScores();
            Assert.Equal(new[] { 300, 200, 200 }, new[] { game.HighScores[0].Score, game.HighScores[1].Score, game.HighScores[2].Score });
            Assert.Equal("second", game.HighScores[1].PlayerNames[0]);

            // When 400 pushes the rows down, the row at index 1 must be a new object with the old
            // first row's content.
            SaveGameData oldFirst = game.HighScores[0];
            SetScores(400, 0);
            game.RefreshHighScores();
            Assert.Equal(new[] { 400, 300, 200 }, new[] { game.HighScores[0].Score, game.HighScores[1].Score, game.HighScores[2].Score });
            Assert.NotSame(oldFirst, game.HighScores[1]);
            Assert.Equal("first", game.HighScores[1].PlayerNames[0]);

            // 100 + 100 = 200 ties the third row, and that row stays 200.
            SetScores(100, 100);
            game.RefreshHighScores();
            Assert.Equal(200, game.HighScores[2].Score);
        }
    }
}
