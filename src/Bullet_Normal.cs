/*
 * Bullet type that adds no behaviour of its own: the constructor and SetParameters pass every
 * argument unchanged to PlayerBullet, so it acts exactly as its base does.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_3D_Adventure
{
    public class Bullet_Normal : PlayerBullet
    {
        public Bullet_Normal(Vector3 position, Model model, Vector3 dimensions, Game1 game, PlayerIndex pIndex)
            : base(position, model, dimensions, game, pIndex)
        {}

        public override void SetParameters(Vector3 velocity, PlayerIndex pIndex)
        {
            base.SetParameters(velocity, pIndex);
        }
    }
}
