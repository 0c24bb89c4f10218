/*
 * Static level piece with no per-frame behaviour. Setting Hide skips its drawing, while everything
 * else is left to Entity3D.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_3D_Adventure
{
    public class Platform : Entity3D
    {
        public bool Hide = false;

        public Platform(Vector3 position, Model model, Vector3 dimensions, Game1 game)
            : base(position, model, dimensions, game)
        {}

        public override void customUpdate(GameTime gameTime)
        {
           
        }

        public override void customDraw()
        {
            // Hide affects only drawing, so a hidden platform is still updated like any other
            // entity.
            if (Hide) return;
            base.customDraw();
        }
    }
}
