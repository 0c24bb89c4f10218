/*
 * Runs the pause menu: each update it polls all four gamepads, moves a two-item selection, and
 * either resumes play or goes back to the main menu by switching state through the game object.
 * The selector sprite pulses its alpha between 128 and 255, and a move sound plays whenever the
 * selection differs from the one left by the previous update. One instance is shared through
 * GetInstance, so the selection and stored pad states carry over between pauses.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Avatar_3D_Adventure
{
    class GameState_Pause : GameState
    {
        private static GameState_Pause instance;
        private Texture2D bg, selector, menuItems;

        public static GameState_Pause GetInstance(Game1 game){
            if (instance == null) instance = new GameState_Pause(game);
            return instance;
        }

        public int selectedItem = 0;
        /// <summary>
        /// Pad state from the previous update, indexed by the int value of PlayerIndex; it feeds
        /// the Start check and is refreshed at the end of each pad's pass.
        /// </summary>
        public GamePadState[] pgps = new GamePadState[4];
        private int previousSelectedItem = 0;   //For SFX
        private int selectorAlpha = 255;
        private bool selectorFadeOut = true;

        #region Initialization
        private GameState_Pause(Game1 game)
            : base(game)
        {
        }

        public override void customLoadContent()
        {
            bg = game.Content.Load<Texture2D>("Menus/Pause_BG");
            selector = game.Content.Load<Texture2D>("Menus/All_Selector");
            menuItems = game.Content.Load<Texture2D>("Menus/Pause_MenuItems");
        }
        #endregion

        #region Update/Draw
        public override void customUpdate(GameTime gameTime)
        {
            for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
            {
                // Start counts only on its press edge, so the press that paused does not unpause.
                if (GamePad.GetState(p).Buttons.Start == ButtonState.Pressed && pgps[(int)p].Buttons.Start != ButtonState.Pressed)  //Unpause
                {
                    game.ChangeGameState(GameState_Playing.GetInstance(game));
                }

                // The stick counts on every update it is held past 0.25, not once per push, and
                // pads are handled in turn, so several held sticks can each move the selection in
                // one update; the clamp below keeps it at 0 or 1.
                if (GamePad.GetState(p).ThumbSticks.Left.Y <= -0.25f) { selectedItem++; }
                if (GamePad.GetState(p).ThumbSticks.Left.Y >= 0.25f) { selectedItem--; }

                if (selectedItem < 0) selectedItem = 0;
                else if (selectedItem > 1) selectedItem = 1;

                // A is read as held rather than newly pressed: item 0 resumes, item 1 plays the
                // confirm sound, switches to the main menu and changes its music.
                if (GamePad.GetState(p).Buttons.A == ButtonState.Pressed)
                {
                    if (selectedItem == 0) game.ChangeGameState(GameState_Playing.GetInstance(game));
                    else if (selectedItem == 1) 
                    { 
                        game.playSound("menuOK");
                        game.ChangeGameState(GameState_Menu.GetInstance(game));
                        game.setMusic("m_menu");
                    }
                }
                // Stored after all checks for this pad, so the next update compares against this
                // update's buttons.
                pgps[(int)p] = GamePad.GetState(p);
            }

            // Alpha moves by 4 per update, so one sweep between 255 and 128 takes about 32
            // updates.
            if (selectorFadeOut)
            {
                selectorAlpha -= 4;
                if (selectorAlpha <= 128)
                {
                    selectorAlpha = 128;
                    selectorFadeOut = false;
                }
            }
            else
            {
                selectorAlpha += 4;
                if (selectorAlpha >= 255)
                {
                    selectorAlpha = 255;
                    selectorFadeOut = true;
                }
            }

            // Compared once after all pads are read, so any change in this update plays a single
            // move sound.
            if (previousSelectedItem != selectedItem)
            {
                game.playSound("menuMOVE");
            }

            previousSelectedItem = selectedItem;
        }

        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            spriteBatch.Draw(bg, Vector2.Zero, Color.White);
            // The selector sits at y 356 for item 0 and 441 for item 1, 85 pixels apart; it is
            // drawn before the item text so the text stays on top.
            spriteBatch.Draw(selector, new Vector2(465f, 356 + (selectedItem * 85)),
                new Color(Color.White,(byte)selectorAlpha));
            spriteBatch.Draw(menuItems, Vector2.Zero, Color.White);
        }

        #endregion
    }
}
