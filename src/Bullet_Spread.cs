/*
 * Defines the spread-shot player bullet, which adds no behavior of its own: construction and
 * SetParameters pass straight to PlayerBullet, so it differs only by type, which keeps it in its
 * own pool.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Avatar_3D_Adventure
{
    public class Bullet_Spread : PlayerBullet
    {
        public Bullet_Spread(Vector3 position, Model model, Vector3 dimensions,
            Game1 game, PlayerIndex pIndex)
            : base(position, model, dimensions, game, pIndex)
        {

        }

        public override void SetParameters(Vector3 velocity, PlayerIndex pIndex)
        {
            base.SetParameters(velocity, pIndex);
        }
    }
}
