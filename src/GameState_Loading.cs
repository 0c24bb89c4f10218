/*
 * Loading screen state. Its first update empties the entity factory, creates ten spread bullets
 * and marks each one dead, then switches straight to the playing state; it draws only its
 * background.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_3D_Adventure
{
    public class GameState_Loading : GameState
    {
        //singleton
        private static GameState_Loading instance;

        Texture2D bg;

        /// <summary>
        /// Lazily created singleton, so every call returns the same instance and its loaded
        /// texture.
        /// </summary>
        public static GameState_Loading GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_Loading(game);
            return instance;
        }

        //constructor
        private GameState_Loading(Game1 game)
            : base(game)
        {
        }

        public override void customLoadContent()
        {
            bg = game.Content.Load<Texture2D>("Menus/Loading_BG");
        }

        public override void customUpdate(GameTime gameTime)
        {
            EntityFactory.clearEntities();

            for (int i = 0; i < 10; i++)
            {
                // Each is built with zero position and velocity and marked not alive right away.
                Bullet_Spread temp = EntityFactory.getInstance().makePlayerBullet_Spread(Vector3.Zero, Vector3.Zero, PlayerIndex.One);
                temp.Alive = false;
            }

            game.ChangeGameState(GameState_Playing.GetInstance(game));
        }

        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            spriteBatch.Draw(bg, Vector2.Zero, Color.White);
        }
    }
}
