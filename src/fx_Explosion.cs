/*
 * Explosion effect object: the constructor sets its fade and scale rates, and SetParameters
 * readies it for display with the impact model, explosion texture, a random rotation, 0.8 opacity
 * and scale 2.5.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_3D_Adventure
{
    public class fx_Explosion : fxObject
    {
        public fx_Explosion(Vector3 position, Model model, Vector3 dimensions, Game1 game, PlayerIndex pIndex)
            : base(position, model, dimensions, game, pIndex)
        {
            FadeSpeed = 0.075f;
            ScaleSpeed = 1.075f;
        }

        public override void SetParameters(PlayerIndex Owner)
        {
            model = game.PlayerImpactModel;
            // Next(1, 100) yields 1 to 99, so after dividing by 100 the rotation lies between 0.01
            // and 0.99.
            rotationY = Game1.RandomNumber.Next(1, 100);
            rotationY /= 100;
            Alive = true;
            Opacity = 0.8f;
            Scale = 2.5f;
            Texture = game.explosion;
        }
    }
}
