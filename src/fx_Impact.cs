/*
 * An effect object built on fxObject. SetParameters resets it for reuse: it applies the shared
 * impact model, a random Y rotation, full opacity and scale, and a bullet texture picked by the
 * owning player.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_3D_Adventure
{
    public class fx_Impact : fxObject
    {
        public fx_Impact(Vector3 position, Model model, Vector3 dimensions, Game1 game, PlayerIndex pIndex)
            : base(position, model, dimensions, game, pIndex)
        {
        }

        public override void SetParameters(PlayerIndex Owner)
        {
            model = game.PlayerImpactModel;

            // Next(1, 100) yields 1 to 99, so after dividing by 100 rotationY lies between 0.01
            // and 0.99.
            rotationY = Game1.RandomNumber.Next(1, 100);
            rotationY /= 100f;

            Alive = true;
            Opacity = 1f;
            Scale = 1f;

            // Players One to Three each get their own texture; every other index uses bullet_4.
            if (Owner == PlayerIndex.One)
                Texture = game.bullet_1;
            else if (Owner == PlayerIndex.Two)
                Texture = game.bullet_2;
            else if (Owner == PlayerIndex.Three)
                Texture = game.bullet_3;
            else
                Texture = game.bullet_4;

        }
    }
}
