/*
 * Splash screen that shows a single image for three seconds of game time. It then hands over to
 * the press-start screen and starts the menu music.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_3D_Adventure
{
    public class GameState_Splash : GameState
    {
        #region Singleton
        static GameState_Splash instance;
        /// <summary>
        /// The one instance is created lazily on the first call; later calls ignore the game
        /// argument.
        /// </summary>
        public static GameState_Splash GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_Splash(game);
            return instance;
        }
        #endregion

        Texture2D splash;
        /// <summary>
        /// customUpdate counts this down in milliseconds and nothing resets it, so the singleton
        /// splash runs only once.
        /// </summary>
        float countDownTimer = 3000;

        private GameState_Splash(Game1 game)
            : base(game)
        { }

        #region Abstract Method Implementations
        public override void customLoadContent()
        { 
            splash = game.Content.Load<Texture2D>("Menus/splash");
        }
        public override void customUpdate(GameTime gameTime)
        {
            countDownTimer -= gameTime.ElapsedGameTime.Milliseconds;
            if (countDownTimer <= 0)
            {
                game.ChangeGameState(GameState_PressStart.GetInstance(game));
                game.setMusic("m_menu");
            }
        }
        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            spriteBatch.Draw(splash, Vector2.Zero, Color.White);
        }
        #endregion

    }
}
