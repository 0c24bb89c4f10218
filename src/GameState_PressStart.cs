/*
 * Title screen that waits for any gamepad's Start, remembers that pad as the menu player and asks
 * the save system to load. It switches to the menu once the save system sets LoadingCompleted, and
 * meanwhile it pulses a selector highlight.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_3D_Adventure
{
    public class GameState_PressStart : GameState
    {
        const int LOAD_TIME = 1000;
        #region Singleton
        static GameState_PressStart instance;
        public static GameState_PressStart GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_PressStart(game);
            return instance;
        }
        #endregion

        Texture2D bg, selector, menuItems;
        int selectorAlpha = 255;
        bool selectorFadeOut = true;

        public bool LoadingCompleted = false;
        /// <summary>
        /// loadTimer is -100 while idle. After Start it counts down from 100 before the first load
        /// request, then from LOAD_TIME between repeated load requests until loading completes.
        /// </summary>
        float loadTimer = -100;

        private GameState_PressStart(Game1 game)
            : base(game)
        { }

        #region Abstract Method Implementations
        public override void customLoadContent()
        {
            bg = game.Content.Load<Texture2D>("Menus/Logo_BG");
            selector = game.Content.Load<Texture2D>("Menus/All_Selector");
            menuItems = game.Content.Load<Texture2D>("Menus/PressStart_PressStart");
        }
        public override void customUpdate(GameTime gameTime)
        {
            // Pads are checked from One upward and the first with Start held wins. Holding Start
            // resets the 100 ms delay every frame, so the delay effectively runs once Start is
            // released.
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                if (GamePad.GetState(index).Buttons.Start == ButtonState.Pressed)
                {
                    Game1.MenuPlayer = index;
                    GameState_Menu.GetInstance(game).pgps = GamePad.GetState(Game1.MenuPlayer);
                    loadTimer = 100;
                    break;
                }
            }
            if (LoadingCompleted)
            {
                game.ChangeGameState(GameState_Menu.GetInstance(game));
                // These are reset before leaving, so a later return to this screen starts idle
                // again.
                LoadingCompleted = false;
                loadTimer = -100;
            }
            else if (loadTimer > 0)
            {
                loadTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (loadTimer <= 0)
                {
                    game.SaveGame.Load();
                    // If no completion arrives within LOAD_TIME, Load is requested again.
                    loadTimer = LOAD_TIME;
                }
            }

            // Alpha moves by 4 per update between 128 and 255, which takes about 32 updates each
            // way.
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
        }
        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            spriteBatch.Draw(bg, Vector2.Zero, Color.White);
            spriteBatch.Draw(selector, new Vector2(726, 448), new Color(Color.White, (byte)selectorAlpha));
            spriteBatch.Draw(menuItems, Vector2.Zero, Color.White);
        }
        #endregion

    }
}
