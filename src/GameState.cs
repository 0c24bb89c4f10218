/*
 * Base for screen states that holds the Game1 reference; its constructor stores game and then
 * calls the overridable customLoadContent before any subclass constructor body runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_3D_Adventure
{
	public class GameState
	{
		protected Game1 game;

		public GameState(Game1 game)
		{
			this.game = game;

			customLoadContent();
		}

		public virtual void customLoadContent() { }

		public virtual void customUpdate(GameTime gameTime) { }

		public virtual void customDraw(SpriteBatch spriteBatch, GameTime gameTime) { }
	}
}
