using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_3D_Adventure
{
    /// <summary>
    /// Bloom pass over what is on the back buffer: the back buffer is resolved to a texture and
    /// drawn back over the screen additively through the bloom effect. Nothing adds it to
    /// Components, so its sprite batch, effect and texture are made on the first Draw.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        Effect bloomEffect;
        ResolveTexture2D resolveTarget;

        public BloomComponent(Game game)
            : base(game)
        { }

        public override void Draw(GameTime gameTime)
        {
            if (spriteBatch == null)
            {
                spriteBatch = new SpriteBatch(GraphicsDevice);
                bloomEffect = Game.Content.Load<Effect>(@"Shaders\Bloom");
                resolveTarget = new ResolveTexture2D(GraphicsDevice, Game1.GAME_WIDTH, 720, 1, GraphicsDevice.DisplayMode.Format);
            }

            GraphicsDevice.ResolveBackBuffer(resolveTarget);

            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            bloomEffect.Begin();
            bloomEffect.CurrentTechnique.Passes[0].Begin();
            spriteBatch.Draw(resolveTarget, Vector2.Zero, Color.White);
            bloomEffect.CurrentTechnique.Passes[0].End();
            bloomEffect.End();
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
