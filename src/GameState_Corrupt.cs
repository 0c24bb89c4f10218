/*
 * Game state that draws one full-screen background image at the origin and, on any update where a
 * pad for players One through Four has Start, A, B, X or Y held, switches the game to the menu
 * state. A single instance is created on the first GetInstance call and reused afterwards.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_3D_Adventure
{
	/// <summary>
	/// Shows a notice screen and returns to the menu when any player presses Start, A, B, X or Y.
	/// </summary>
    public class GameState_Corrupt : GameState
    {
        private static GameState_Corrupt instance;
        
        private Texture2D bg;

        public static GameState_Corrupt GetInstance(Game1 game)
        {
            if (instance == null)
                instance = new GameState_Corrupt(game);
            return instance;
        }

        private GameState_Corrupt(Game1 game)
            : base(game)
        {
        }

        public override void customLoadContent()
        {
            bg = game.Content.Load<Texture2D>("Menus/Corrupt_Corrupt");
        }

        public override void customUpdate(GameTime gameTime)
        {
            // PlayerIndex.One is 0, so the loop polls all four pad slots, and if several are
            // pressed in the same update each one requests the menu change.
            for (PlayerIndex p = 0; p <= PlayerIndex.Three; p++)
            {
                if (GamePad.GetState(p).Buttons.Start == ButtonState.Pressed || GamePad.GetState(p).Buttons.Y == ButtonState.Pressed || GamePad.GetState(p).Buttons.X == ButtonState.Pressed || GamePad.GetState(p).Buttons.B == ButtonState.Pressed || GamePad.GetState(p).Buttons.A == ButtonState.Pressed)
                {
                    game.ChangeGameState(GameState_Menu.GetInstance(game));
                }

            }
        }

        public override void customDraw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            spriteBatch.Draw(bg, Vector2.Zero, Color.White);
        }
    }
}
