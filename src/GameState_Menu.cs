/*
 * Runs the title menu as a game state: a single shared instance loads four menu textures, reads
 * the menu player's gamepad each update, moves a row index up or down and acts on the chosen row.
 * Each press is detected by comparing the current pad state with the one kept from the previous
 * update, so holding a button or stick acts only once. Confirming a row switches to another state,
 * starts a purchase or exits the game. Drawing layers the background, a pulsing selector and the
 * item text, plus a purchase overlay in trial mode.
 */
#region User usings
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

#region Sytem usings
#endregion

namespace Avatar_3D_Adventure
{
    class GameState_Menu : GameState
    {
        #region singleton

        private static GameState_Menu instance;
        /// <summary>
        /// Lazily builds the one instance on first call. Later calls ignore the game argument and
        /// return the same object, so its selection and fade state carry over between visits to the
        /// menu.
        /// </summary>
        public static GameState_Menu GetInstance(Game1 game)
        {
            if (instance == null) instance = new GameState_Menu(game);
            return instance;
        }

        #endregion

        #region vars

        /// <summary>
        /// pgps is the pad state from the previous update. Every press test below needs it to tell
        /// a new press from a held one.
        /// </summary>
        private GamePadState gps;
        public GamePadState pgps;

        private Texture2D bg;
        private Texture2D selector;
        private Texture2D menuItems;
        private Texture2D purchase;

        /// <summary>
        /// Row index: 0 starts pre-game, 1 high scores, 2 other games, 4 purchase, and any other
        /// confirmed value (in practice 3) exits.
        /// </summary>
        public int selectedItem = 0;
        /// <summary>
        /// Pulses between 128 and 255. selectorFadeOut says which direction it is moving now.
        /// </summary>
        private int selectorAlpha = 255;
        private bool selectorFadeOut = true;

        #endregion

        private GameState_Menu(Game1 game)
            : base(game)
        {
        }

        public override void customLoadContent()
        {
            bg = game.Content.Load<Texture2D>("Menus/Logo_BG");
            selector = game.Content.Load<Texture2D>("Menus/All_Selector");
            menuItems = game.Content.Load<Texture2D>("Menus/Menu_MenuItems");
            purchase = game.Content.Load<Texture2D>("Menus/Menu_Purchase");
        }

        public override void customUpdate(GameTime gameTime)
        {
            gps = GamePad.GetState(Game1.MenuPlayer);

            // The stick counts only on the update it crosses -0.25, so holding it down moves one
            // row, not one row per frame.
            if (gps.ThumbSticks.Left.Y <= -0.25f && pgps.ThumbSticks.Left.Y > -0.25f || gps.DPad.Down == ButtonState.Pressed && pgps.DPad.Down != ButtonState.Pressed)
            {
                game.playSound("menuMOVE");
                selectedItem++;
            }
            if (gps.ThumbSticks.Left.Y >= 0.25f && pgps.ThumbSticks.Left.Y < 0.25f || gps.DPad.Up == ButtonState.Pressed && pgps.DPad.Up != ButtonState.Pressed)
            {
                game.playSound("menuMOVE");
                selectedItem--;
            }

            // Trial mode opens a fifth row (4) for purchasing. The full game stops at row 3.
            // Out-of-range moves are clamped rather than wrapped.
            if (Guide.IsTrialMode)
            {
                if (selectedItem < 0) selectedItem = 0;
                else if (selectedItem > 4) selectedItem = 4;
            }
            else
            {
                if (selectedItem < 0) selectedItem = 0;
                else if (selectedItem > 3) selectedItem = 3;
            }

            // A or Start confirms, again only on the update the button goes down.
            if ((gps.Buttons.A == ButtonState.Pressed && pgps.Buttons.A != ButtonState.Pressed) || (gps.Buttons.Start == ButtonState.Pressed && pgps.Buttons.Start != ButtonState.Pressed))
            {
                game.playSound("menuOK");


                if (selectedItem == 0)
                {
                    // Starting a new game clears InGame for all four players, so each must join
                    // again in the pre-game state.
                    game.ChangeGameState(GameState_PreGame.GetInstance(game));

                    Game1.Player1.InGame = false;
                    Game1.Player2.InGame = false;
                    Game1.Player3.InGame = false;
                    Game1.Player4.InGame = false;
                }
                else if (selectedItem == 1)
                {
                    game.ChangeGameState(GameState_HighScores.GetInstance(game));
                    // Passing this update's pad state on means the high-score screen sees the
                    // confirming button as already held and does not act on it again.
                    GameState_HighScores.GetInstance(game).pgps = gps;
                }
                else if (selectedItem == 2)
                {
                    // The music change and the Selection reset both happen before the switch, so
                    // the other-games screen always opens on its first entry.
                    game.setMusic("m_break");

                    GameState_OtherGames.GetInstance(game).Selection = 0;
                    game.ChangeGameState(GameState_OtherGames.GetInstance(game));
                }
                else if (selectedItem == 4)
                {
                    game.PurchaseGame(Game1.MenuPlayer);
                    // Back on row 0 after the purchase call, since row 4 exists only while trial
                    // mode lasts.
                    selectedItem = 0;
                }
                else
                    game.Exit();
            }

            // Saved after all press tests so that the next update compares against this one.
            pgps = gps;

            // Moves 4 per update. From 255 it takes 32 updates to reach 127, which is clamped to
            // 128. Then it takes 32 updates back up to 256, clamped to 255.
            if (selectorFadeOut)
            {
                selectorAlpha -= 4;
                if (selectorAlpha <= 128) { selectorAlpha = 128; selectorFadeOut = false; }
            }
            else
            {
                selectorAlpha += 4;
                if (selectorAlpha >= 255) { selectorAlpha = 255; selectorFadeOut = true; }
            }
        }

        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Draw order matters: the selector lies between the background and the item text, so
            // the text stays readable over the highlight.
            spriteBatch.Draw(bg, Vector2.Zero, Color.White);

            //Selector
            spriteBatch.Draw(selector, new Vector2(725 + 1, 300 + (selectedItem * 59)), new Color(Color.White, (byte)selectorAlpha));

            // Rows are 59 pixels apart from y = 300, e.g. row 2 puts the selector at y = 418.
            spriteBatch.Draw(menuItems, Vector2.Zero, Color.White);

            // The purchase overlay appears only in trial mode, matching the extra selectable row.
            if (Guide.IsTrialMode) spriteBatch.Draw(purchase, Vector2.Zero, Color.White);
        }
    }
}
