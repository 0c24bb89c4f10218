/*
 * Provides a short-lived visual effect that grows and fades, tinted per owning player through its
 * texture. Its update skips the base physics, so it never moves, falls or collides. It only lowers
 * opacity by FadeSpeed and multiplies Scale by ScaleSpeed until opacity reaches 0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_3D_Adventure
{
    public class fxObject : Entity3D
    {
        public float Scale = 1f;
        public float FadeSpeed = .15f;           // How quickly it fades each frame
        public float ScaleSpeed = 1.15f;
        public fxObject(Vector3 position, Model model, Vector3 dimensions, Game1 game, PlayerIndex pIndex) :
            base(position, model, dimensions, game)
        {
            SetParameters(pIndex);
        }

        public virtual void SetParameters(PlayerIndex Owner)
        {
            // Next(1, 100) gives 1 to 99, so the starting rotation is 0.01 to 0.99.
            rotationY = Game1.RandomNumber.Next(1, 100);
            rotationY /= 100;

            Alive = true;
            Opacity = 1f;
            Scale = 1f;
            if (Owner == PlayerIndex.One)
                Texture = game.bullet_1;
            else if (Owner == PlayerIndex.Two)
                Texture = game.bullet_2;
            else if (Owner == PlayerIndex.Three)
                Texture = game.bullet_3;
            else
                Texture = game.bullet_4;
        }

        public override void customUpdate(GameTime gameTime)
        {
            if (!Alive)
                return;
            
            // With the default speeds, opacity reaches 0.1 after six updates and the seventh kills
            // the effect. By then Scale has been multiplied seven times, to about 2.66.
            Opacity -= FadeSpeed;

            if (Opacity <= 0f)
            {
                Opacity = 0f;
                Alive = false;
            }

            Scale *= ScaleSpeed;
        }

        public override void customDraw()
        {
            game.DrawWithRimLight(this, Scale);
        }
    }
}
