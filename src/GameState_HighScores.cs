/*
 * High-score screen that draws the top three stored entries over a background and returns to the
 * main menu on a new press of A, B, X, Y or Start by the menu player. Edge detection compares this
 * frame's pad state with pgps. Screens that switch here set pgps beforehand, so a button held
 * during the switch is not taken as a press. Each line of text is drawn five times, as four black
 * copies offset around one white copy, to give an outline.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Avatar_3D_Adventure
{
    class GameState_HighScores : GameState
    {
        //static persistant instance of this gamestate
        private static GameState_HighScores instance;
        /// <summary>
        /// This frame's state of the menu player's pad. It is copied into pgps at the end of each
        /// update.
        /// </summary>
        GamePadState gps;
        /// <summary>
        /// Creates the instance lazily. Later calls ignore the argument and return the existing
        /// one.
        /// </summary>
        public static GameState_HighScores GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_HighScores(game);

            return instance;
        }

        /// <summary>
        /// Public so that the calling state can seed it on entry. Otherwise it holds the pad state
        /// from the previous update.
        /// </summary>
        public GamePadState pgps;
        Texture2D bg;

        /// <summary>
        /// Private, so GetInstance is the only way to obtain the state.
        /// </summary>
        private GameState_HighScores(Game1 game)
            : base(game)
        { }

        public override void customLoadContent()
        {
            bg = game.Content.Load<Texture2D>("Menus/HighScores_BG");
        }

        public override void customUpdate(GameTime gameTime)
        {
            gps = GamePad.GetState(Game1.MenuPlayer);

            // A button counts only when it is pressed now and was released in pgps, so holding one
            // down triggers just once.
            if (gps.Buttons.A == ButtonState.Pressed && pgps.Buttons.A == ButtonState.Released ||
                gps.Buttons.B == ButtonState.Pressed && pgps.Buttons.B == ButtonState.Released ||
                gps.Buttons.X == ButtonState.Pressed && pgps.Buttons.X == ButtonState.Released ||
                gps.Buttons.Y == ButtonState.Pressed && pgps.Buttons.Y == ButtonState.Released ||
                gps.Buttons.Start == ButtonState.Pressed && pgps.Buttons.Start == ButtonState.Released)
            {
                game.ChangeGameState(GameState_Menu.GetInstance(game));
                // The menu's previous pad state is seeded as well, and the menu selection is reset
                // to the first item.
                GameState_Menu.GetInstance(game).pgps = gps;
                GameState_Menu.GetInstance(game).selectedItem = 0;
            }

            // Updated on every frame, including the one that switches away.
            pgps = gps;
        }

        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            spriteBatch.Draw(bg, Vector2.Zero, Color.White);

            // Indexes entries 0 to 2 and names 0 to 3, so HighScores needs at least three entries,
            // each holding at least four names.
            for (int i = 0; i < 3; i++)
            {
                // The black copies sit 3 pixels left or right and 3 pixels above or below the
                // white copy. Example for i = 1: white at y 408, with black at 405 and 411.
                game.DrawStringCentered(game.HighScores[i].PlayerNames[0] + " - " + game.HighScores[i].PlayerNames[1] + " - " + game.HighScores[i].PlayerNames[2] + " - " + game.HighScores[i].PlayerNames[3],
                    new Vector2(Game1.GAME_WIDTH / 2 - 3, 250 + i * 150 + 5), Color.Black);
                game.DrawStringCentered(game.HighScores[i].PlayerNames[0] + " - " + game.HighScores[i].PlayerNames[1] + " - " + game.HighScores[i].PlayerNames[2] + " - " + game.HighScores[i].PlayerNames[3],
                    new Vector2(Game1.GAME_WIDTH / 2 + 3, 250 + i * 150 + 11), Color.Black);
                game.DrawStringCentered(game.HighScores[i].PlayerNames[0] + " - " + game.HighScores[i].PlayerNames[1] + " - " + game.HighScores[i].PlayerNames[2] + " - " + game.HighScores[i].PlayerNames[3],
                    new Vector2(Game1.GAME_WIDTH / 2 - 3, 250 + i * 150 + 11), Color.Black);
                game.DrawStringCentered(game.HighScores[i].PlayerNames[0] + " - " + game.HighScores[i].PlayerNames[1] + " - " + game.HighScores[i].PlayerNames[2] + " - " + game.HighScores[i].PlayerNames[3],
                    new Vector2(Game1.GAME_WIDTH / 2 + 3, 250 + i * 150 + 5), Color.Black);
                game.DrawStringCentered(game.HighScores[i].PlayerNames[0] + " - " + game.HighScores[i].PlayerNames[1] + " - " + game.HighScores[i].PlayerNames[2] + " - " + game.HighScores[i].PlayerNames[3],
                    new Vector2(Game1.GAME_WIDTH / 2, 250 + i * 150 + 8), Color.White);

                // The wave label's white copy is at x 530, y 314 + 150i, with black copies 3
                // pixels off on each axis. Rows are 150 pixels apart, matching the name lines.
                game.DrawStringCentered("WAVE: " + game.HighScores[i].Wave.ToString(), new Vector2(425 + 102, 50 + 5 + 250 + 150 * i + 6), Color.Black);
                game.DrawStringCentered("WAVE: " + game.HighScores[i].Wave.ToString(), new Vector2(425 + 102 + 6, 50 + 5 + 250 + 150 * i + 12), Color.Black);
                game.DrawStringCentered("WAVE: " + game.HighScores[i].Wave.ToString(), new Vector2(425 + 102, 50 + 5 + 250 + 150 * i + 12), Color.Black);
                game.DrawStringCentered("WAVE: " + game.HighScores[i].Wave.ToString(), new Vector2(425 + 102 + 6, 50 + 5 + 250 + 150 * i + 6), Color.Black);
                game.DrawStringCentered("WAVE: " + game.HighScores[i].Wave.ToString(), new Vector2(425 + 102 + 3, 50 + 5 + 250 + 150 * i + 9), Color.White);
                
                // Same outline pattern as the wave label, with the white copy at x 840 and black
                // copies at 837 and 843.
                game.DrawStringCentered("SCORE: " + game.HighScores[i].Score.ToString(), new Vector2(725 + 112, 50 + 5 + 250 + 150 * i + 6), Color.Black);
                game.DrawStringCentered("SCORE: " + game.HighScores[i].Score.ToString(), new Vector2(725 + 112 + 6, 50 + 5 + 250 + 150 * i + 12), Color.Black);
                game.DrawStringCentered("SCORE: " + game.HighScores[i].Score.ToString(), new Vector2(725 + 112 + 6, 50 + 5 + 250 + 150 * i + 6), Color.Black);
                game.DrawStringCentered("SCORE: " + game.HighScores[i].Score.ToString(), new Vector2(725 + 112, 50 + 5 + 250 + 150 * i + 12), Color.Black);
                game.DrawStringCentered("SCORE: " + game.HighScores[i].Score.ToString(), new Vector2(725 + 112 + 3, 50 + 5 + 250 + 150 * i + 9), Color.White);
            }
        }
    }
}
