/*
 * Defines a 3D scene entity whose constructor only forwards to Entity3D and whose per-frame
 * customUpdate adds no behavior.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_3D_Adventure
{
    public class Detail : Entity3D
    {
        public Detail(Vector3 position, Model model, Vector3 dimensions, Game1 game)
            : base(position, model, dimensions, game)
        {

        }

        public override void customUpdate(GameTime gameTime)
        {

        }
    }
}
