/*
 * Bullet type that adds no behaviour of its own: the constructor and SetParameters hand their
 * arguments straight to PlayerBullet. Any difference from the other bullet types comes from the
 * model and dimensions its creator passes in.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_3D_Adventure
{
    public class Bullet_Rapid : PlayerBullet
    {
        public Bullet_Rapid(Vector3 position, Model model, Vector3 dimensions, Game1 game, PlayerIndex pIndex)
            : base(position, model, dimensions, game, pIndex)
        {}

        /// <summary>
        /// Overridden only to forward to the base, so velocity and player index are handled
        /// entirely by PlayerBullet.
        /// </summary>
        public override void SetParameters(Vector3 velocity, PlayerIndex pIndex)
        {
            base.SetParameters(velocity, pIndex);
        }
    }
}
